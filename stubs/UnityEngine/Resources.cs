// Stand-in for the Unity engine: Resources. The game's resources (art) are missing: loads give blank placeholders.
namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Frees assets nothing uses: the stand-in holds none apart from live objects.</summary>
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine
{
    /// <summary>An asset made of a script's data (as a bundle holds it).</summary>
    public class ScriptableObject : Object
    {
    }
}
