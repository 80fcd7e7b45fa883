// Stand-in for the Unity engine: AssetBundle and Caching. Bundles hold no art here: a bundle is a blank
// placeholder whose main asset is an empty object of the bundle's name, and an asset loaded from it by name an
// empty object of that name, unless a test gives the bundle's contents (Application.BundleContents).
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Object _mainAsset;
        readonly Object[] _all;
        readonly System.Collections.Generic.Dictionary<string, Object> _assets = new System.Collections.Generic.Dictionary<string, Object>();

        internal AssetBundle(string bundleName)
        {
            name = bundleName;
            Object[] given = Application.BundleContents == null ? null : Application.BundleContents(bundleName);
            _all = given != null && given.Length > 0 ? given : new[] { new Object { name = bundleName } };
            _mainAsset = _all[0];
            foreach (Object asset in _all) _assets[asset.name] = asset;
        }

        public Object mainAsset { get { return _mainAsset; } }

        public Object[] LoadAll() { return (Object[])_all.Clone(); }

        /// <summary>The asset of that name: an empty object of the name (the same one each time it is asked for).</summary>
        public Object Load(string name)
        {
            Object asset;
            if (!_assets.TryGetValue(name, out asset)) _assets[name] = asset = new Object { name = name };
            return asset;
        }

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
