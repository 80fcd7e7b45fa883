/// <summary>
/// The application's build information.
/// </summary>
public static class AppInfo
{
	public const string bundleVersion = "3.5.0";

	// The application's package name (as the store links in Urls name it).
	public const string packageName = "APP_PACKAGE_ID";

	public static string GetPackageName()
	{
		return packageName;
	}
}
