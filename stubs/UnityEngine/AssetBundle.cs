// Stand-in for the Unity engine: AssetBundle and Caching. Bundles hold no art here: a bundle is a blank
// placeholder whose main asset is an empty object of the bundle's name.
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Object _mainAsset;

        internal AssetBundle(string bundleName)
        {
            name = bundleName;
            _mainAsset = new Object { name = bundleName };
        }

        public Object mainAsset { get { return _mainAsset; } }

        public Object[] LoadAll() { return new[] { _mainAsset }; }

        /// <summary>Frees the bundle; the stand-in holds nothing to free.</summary>
        public void Unload(bool unloadAllLoadedObjects) { Destroyed = true; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        /// <summary>Deletes the cached bundles: the stand-in caches none. True, as when the cache was cleaned.</summary>
        public static bool CleanCache() { return true; }
    }
}
