/// <summary>
/// The application's build information.
/// </summary>
public static class AppInfo
{
	public const string bundleVersion = "3.5.0";
}
