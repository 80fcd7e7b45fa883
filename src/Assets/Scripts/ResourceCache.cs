/*
 * Keeps assets taken from Unity asset bundles in memory. They are indexed by lower-cased name,
 * with at most one entry per exact runtime type, and each bundle requested through
 * RequestAssetBundle is tracked in a registry by its AssetInfo name and load state. The Request
 * methods load nothing themselves: they wrap coroutine-style loaders in IteratorTask objects and
 * append them to a runner. Update forwards to that runner, and IsDone reports when it has
 * finished. Each loader fetches a bundle with WWW and copies its main asset or all of its assets
 * in through AddResource. With Dependencies.No it then unloads the bundle; with Dependencies.Yes
 * it keeps the bundle open on a shared stack until a final task unloads every bundle of the
 * request. Success or failure reaches the caller through Action<bool> callbacks.
 */
using System;
using System.IO;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceCache
{
    /// <summary>
    /// Yes keeps every bundle of one request open on a stack until the whole request has loaded,
    /// then unloads them together. No unloads each bundle as soon as its assets are copied.
    /// </summary>
    public enum Dependencies
    {
        No,
        Yes
    }

    /// <summary>
    /// Main copies only the bundle's mainAsset; All copies every object LoadAll returns.
    /// </summary>
    public enum LoadTypes
    {
        Main,
        All,
    }

    
    public class AssetItem
    {
        /// <summary>
        /// Reads data.name, so a null asset throws here. The name is lower-cased to match the
        /// dictionary keys.
        /// </summary>
        public AssetItem( UnityEngine.Object data )
        {
            Data = data;
            Name = data.name.ToLower();
            Type = data.GetType();
        }

        public UnityEngine.Object Data
        {
            set;
            get;
        }
        
        public string Name
        {
            set;
            get;
        }
        
        public Type Type
        {
            set;
            get;
        }
    }
    
    private const string _logColor = "#ffdfdf";

    /// <summary>
    /// When true, LoadAssetBundle_ reads bundles from a local folder with a plain WWW instead of
    /// the versioned download cache. Because it is static, the setting is shared by every instance.
    /// </summary>
    private static bool m_loadLocalFiles = false;

    public static bool loadLocalFiles
    {
        get
        {
            return m_loadLocalFiles;
        }
        set
        {
            m_loadLocalFiles = value ;
        }
    }

    /// <summary>
    /// Maps each lower-cased name to its stored items. AddResource keeps at most one item per exact
    /// type in each list, in the order the items were added.
    /// </summary>
    private Dictionary<string, List<AssetItem>> _mapPool = new Dictionary<string, List<AssetItem>>();
    /// <summary>
    /// Holds only the GameObject items, in insertion order, alongside _mapPool.
    /// </summary>
    private List<AssetItem> _pool = new List<AssetItem>();

    private IteratorTaskRunner _runner = new IteratorTaskRunner();

    /// <summary>
    /// Registry of bundles by AssetInfo.Name. Its values are the AssetInfo objects whose State the
    /// loaders update.
    /// </summary>
    private Dictionary<string, GameData.AssetInfo> _cached = new Dictionary<string, GameData.AssetInfo>();
        
    public List<AssetItem> Items
    {
        get
        {
            // Returns the internal list itself, not a copy, so changes made by a caller change the
            // cache.
            return _pool;
        }
    }
    
    public List<AssetItem> TotalItems
    {
        // Builds a new flat list on every read by walking all names and types.
        get
        {
            List<AssetItem> items = new List<AssetItem>();
            foreach (KeyValuePair<string, List<AssetItem>> pair in _mapPool) {
                foreach (AssetItem item in pair.Value) {
                    items.Add(item);
                }
            }
            
            return items;
        }
    }

    public bool IsEmpty
    {
        // Counts asset names only, so bundles that are registered but not yet loaded still leave
        // the cache empty.
        get { return (_mapPool.Count <= 0); }
    }

    public bool IsDone
    {
        // True once the runner reports it has finished the tasks appended to it.
        get { return _runner.IsFinished; }
    }

    public void Update()
    {
        _runner.Update();
    }

    public string DumpString
    {
        get
        {
            // Concatenates one string per entry, so the cost grows with the number of assets. Dump
            // prints the result.
            string resultStr = "--- assets\n";

            foreach (KeyValuePair<string, List<AssetItem>> pair in _mapPool) {
                foreach (AssetItem item in pair.Value) {
                    resultStr += item.Name + "(" + item.Type.Name + ")\n";
                }
            }

            if (_cached.Count > 0) {
                resultStr += "--- asset bundle\n";

                foreach (GameData.AssetInfo info in _cached.Values) {
                    resultStr += info.Name + " " + info.Version + "\n";
                }
            }

            return resultStr ;
        }
    }
    
    public void Dump()
    {
        GameHelper.LogWithColor(DumpString, _logColor);
    }

    public float GetPercenteage()
    {
        // Returns the share of registered bundles that report IsLoaded, e.g. 4 registered with 3
        // loaded gives 0.75. Before anything is registered it returns 0.
        if (_cached.Count <= 0) {
            return 0.0f;
        }
        
        int max = _cached.Count;
        float recive = 0;
        foreach (GameData.AssetInfo info in _cached.Values) {
            if (IsLoadedAsset(info)) {
                recive += 1;
            }
        }
       
        return max > 0 ? recive / max : 0.0f;
    }

    public bool IsLoaded()
    {
        // An empty registry counts as not loaded, so this is false until at least one bundle has
        // been requested.
        if (_cached.Count <= 0) {
            return false;
        }

        foreach (GameData.AssetInfo info in _cached.Values) {
            if (!IsLoadedAsset(info)) {
                return false;
            }
        }
        
        return true;
    }
    
    public void AddResource (UnityEngine.Object asset)
    {
        // Keys are lower-cased, which makes lookups case-insensitive: "Hero" and "hero" share one
        // list.
        string key = asset.name.ToLower() ;
        AssetItem item = null;
        List<AssetItem> items = null;

        _mapPool.TryGetValue(key, out items);
        if (items == null) {
            item = new AssetItem(asset);

            items = new List<AssetItem>();
            items.Add(item);
            _mapPool.Add(key, items);

            if (asset is GameObject) {
                _pool.Add(item);
            }
        } else {
            // An asset whose name and exact type match an existing item is dropped, so the first
            // one added wins. A GameObject and a Texture2D both named "hero" are both kept under
            // the one key.
            bool newItem = true;
            foreach (AssetItem i in items) {
                if (i.Type == asset.GetType()) {
                    newItem = false;
                    break;
                }
            }

            if (newItem) {
                item = new AssetItem(asset);
                items.Add(item);

                if (asset is GameObject) {
                    _pool.Add(item);
                }
            }
        }
    }

    public GameData.AssetInfo FindCachedAsset( string unity3d )
    {
        GameData.AssetInfo info = null;
        // Returns null when no bundle of this name is registered.
        return _cached.TryGetValue(unity3d, out info) ? info : null;
    }

    public void CopyCachedAsset( GameData.AssetInfo info )
    {
        // Stores the given instance itself, unlike EntryCachedAsset_, which stores a clone. A name
        // already registered is ignored, and so is a null info, because IsCachedAsset treats null
        // as present.
        if (IsCachedAsset(info)) {
            return;
        }

        _cached.Add(info.Name, info);
    }

    private GameData.AssetInfo EntryCachedAsset_( GameData.AssetInfo info )
    {
        // Returns null when the name is already registered, so callers fetch the entry through
        // FindCachedAsset instead of using this result. A new entry is a clone with State reset to
        // None, and the loaders update the clone's State.
        if (IsCachedAsset(info)) {
            return null;
        }

        GameData.AssetInfo newInfo = info.Clone();
        newInfo.State = GameData.AssetInfo.Status.None;
        _cached.Add(newInfo.Name, newInfo);

        return newInfo;
    }
    
    public bool IsCachedAsset( GameData.AssetInfo info )
    {
        // Null counts as already registered, which makes CopyCachedAsset and EntryCachedAsset_
        // skip it.
        if (info == null) {
            return true;
        }

        return _cached.ContainsKey(info.Name);
    }
    
    public bool IsLoadedAsset( string unity3d )
    {
        GameData.AssetInfo info = null;
        // Names that are not registered count as not loaded.
        return _cached.TryGetValue(unity3d, out info) ? info.IsLoaded : false;
    }
    
    public bool IsLoadedAsset( GameData.AssetInfo info )
    {
        // A null info counts as loaded, so RequestAssetBundle filters it out.
        if (info == null) {
            return true;
        }

        return IsLoadedAsset(info.Name);
    }
    
    public void ClearResources()
    {
        // Leaves the runner untouched, so queued tasks keep running and may add assets back after
        // the clear.
        _mapPool.Clear();
        _pool.Clear();
        _cached.Clear();
    }
    
    public UnityEngine.Object GetResource(string name)
    {
        name = name.ToLower() ;

        List<AssetItem> items = null;
        _mapPool.TryGetValue(name, out items);

        if (items != null) {
            // Returns the first item stored under the name, which is the first type added for it.
            return items[0].Data;
        }

        return null;
    }

    public List<UnityEngine.Object> GetResources(string name)
    {
        name = name.ToLower() ;

        // Returns an empty list, not null, when the name is unknown.
        List<UnityEngine.Object> results = new List<UnityEngine.Object>() ;
        List<AssetItem> items = null ;

        _mapPool.TryGetValue(name, out items) ;
        if (items != null) {
            foreach( AssetItem item in items ){
                results.Add(item.Data);
            }
        }

        return results ;
    }
    
    public UnityEngine.Object GetResource( string name, Type type )
    {
        // Compares Type.Name, the short name without namespace, against each item's exact runtime
        // type. Asking for a base type such as UnityEngine.Object therefore does not match a
        // stored Texture2D.
        return GetResource(name, type.Name);
    }

    public T GetResource<T>( string name ) where T : UnityEngine.Object
    {
        // Returns null when no item matches, since casting null succeeds.
        T obj = (T)GetResource(name, typeof(T));
        return obj;
    }
    
    public UnityEngine.Object GetResource( string name, string type )
    {
        name = name.ToLower() ;

        List<AssetItem> items = null;
        _mapPool.TryGetValue(name, out items);

        if (items != null) {
            foreach (AssetItem i in items) {
                if (i.Type.Name == type) {
                    return i.Data;
                }
            }
        }
        
        return null;
    }

    public bool RequestAssetBundle( List<GameData.AssetInfo> assets, LoadTypes loadType, Dependencies depend, Action<bool> callback, bool safeMode = false )
    {
        List<GameData.AssetInfo> list = new List<GameData.AssetInfo>();
        
        // Drops bundles that are already loaded and names repeated in the input, so each bundle is
        // requested at most once per call.
        foreach (GameData.AssetInfo i in assets) {
            GameData.AssetInfo item = i;
            
            if (IsLoadedAsset(item) || list.Find(a => a.Name == item.Name) != null) {
                continue;
            }
            
            list.Add(item);
        }
        
        Stack<WWW> requireStack = null;
        GameData.AssetInfo info = null;
        GameData.AssetInfo cachedInfo = null;
        bool failed = false;
        // track records any failed load in the captured failed flag. done ignores the value Done_
        // passes in and reports !failed, so only this request's loads decide the callback value.
        Action<bool> track = ok => { if (!ok) failed = true; };
        Action<bool> done = callback == null ? null : (Action<bool>)(ok => callback(!failed));

        // Without safeMode, each load and the final Done_ are appended to the runner as separate
        // tasks. With safeMode they all go into one IteratorTaskQueue, which is appended as a
        // single task.
        if (!safeMode) {
            if (list.Count > 0) {
                if (depend == Dependencies.Yes) {
                    requireStack = new Stack<WWW>();
                }
                
                for (int i = 0, imax = list.Count; i < imax; i++) {
                    info = list[i];
                    
                    if (!IsLoadedAsset(info)) {
                        // Suppose a bundle is registered but not loaded, for instance left in
                        // Error state by an earlier attempt. EntryCachedAsset_ then returns null
                        // and the existing entry is reused, and resetting its State to None lets
                        // it load again.
                        EntryCachedAsset_(info);
                        
                        cachedInfo = FindCachedAsset(info.Name);
                        cachedInfo.State = GameData.AssetInfo.Status.None;            
                        
                        _runner.Append(new IteratorTask(LoadAssetBundle_(cachedInfo, loadType, requireStack, track)));
                    }
                }
            }
            
            // Appended even when nothing needed loading, so the callback still runs.
            _runner.Append(new IteratorTask(Done_(requireStack, done)));
        } else {
            IteratorTaskQueue task = new IteratorTaskQueue("RequestAssetBundle");
            
            if (list.Count > 0) {
                if (depend == Dependencies.Yes) {
                    requireStack = new Stack<WWW>();
                }
                
                for (int i = 0, imax = list.Count; i < imax; i++) {
                    info = list[i];
                    
                    if (!IsLoadedAsset(info)) {
                        EntryCachedAsset_(info);
                        
                        cachedInfo = FindCachedAsset(info.Name);
                        cachedInfo.State = GameData.AssetInfo.Status.None;            
                        
                        task.Append(new IteratorTask(LoadAssetBundle_(cachedInfo, loadType, requireStack, track)));
                    }
                }
            }
            
            task.Append(new IteratorTask(Done_(requireStack, done)));
            _runner.Append(task) ;
        }
        
        // True when at least one bundle needed loading. False means every requested bundle was
        // already loaded or the list was empty.
        return list.Count > 0;
    }

    public void RequestStreamingAssets( string unity3d, LoadTypes loadType, Action<bool> callback )
    {
        // No stack is passed, so the bundle is unloaded right after its assets are copied, and
        // callback receives the loader's result directly.
        IteratorTask task = new IteratorTask(LoadStreamingAssets_(unity3d, loadType, null, callback));
        _runner.Append(task);
    }

    public void RequestStreamingAssets( List<string> bundles, LoadTypes loadType, Dependencies depend, Action<bool> callback )
    {
        Stack<WWW> requireStack = null;

        if (depend == Dependencies.Yes) {
            requireStack = new Stack<WWW>();
        }

        IteratorTaskQueue queue = new IteratorTaskQueue("RequestStreamingAssets");
        // All loaders of this request share failed through track. Report_ reads it through a
        // lambda when it runs, so the callback sees every failure queued before it. An empty list
        // reports true.
        bool failed = false;
        Action<bool> track = ok => { if (!ok) failed = true; };

        for (int i = 0, imax = bundles.Count; i < imax; i++) {
            string unity3d = bundles[i];
            if(i == (imax - 1) && requireStack == null) {
                queue.Append(new IteratorTask(LoadStreamingAssets_(unity3d, loadType, requireStack, track)));
            } else {
                queue.Append(new IteratorTask(LoadStreamingAssets_(unity3d, loadType, requireStack, track)));
            }
        }
        
        // With dependencies, RemoveWWW_ runs after all loaders and unloads every bundle kept open
        // on the stack.
        if (requireStack != null) {
            queue.Append(new IteratorTask(RemoveWWW_(requireStack, null)));
        }
        queue.Append(new IteratorTask(Report_(() => failed, callback)));
        
        _runner.Append(queue);
    }

    public void RequestStreamingAssets( string[] bundles, LoadTypes loadType, Dependencies depend, Action<bool> callback )
    {
        // Copies the array into a list and defers to the list overload.
        List<string> unity3ds = new List<string>();
        foreach (string bundle in bundles) {
            unity3ds.Add(bundle);
        }

        RequestStreamingAssets(unity3ds, loadType, depend, callback);
    }

    public void RequestDocumentAssets( string unity3d, LoadTypes loadType, Action<bool> callback )
    {
        // Same as the single streaming request, but reads from the path
        // Director.RelativeToDocumentUri gives.
        IteratorTask task = new IteratorTask(LoadDocumentAssets_(unity3d, loadType, null, callback));
        _runner.Append(task);
    }
    
    public void RequestDocumentAssets( List<string> bundles, LoadTypes loadType, Dependencies depend, Action<bool> callback )
    {
        Stack<WWW> requireStack = null;
        
        if (depend == Dependencies.Yes) {
            requireStack = new Stack<WWW>();
        }
        
        IteratorTaskQueue queue = new IteratorTaskQueue("RequestDocumentAssets");
        // Same flow as the list form of RequestStreamingAssets: a shared failure flag, an optional
        // RemoveWWW_, then Report_.
        bool failed = false;
        Action<bool> track = ok => { if (!ok) failed = true; };
        
        for (int i = 0, imax = bundles.Count; i < imax; i++) {
            string unity3d = bundles[i];
            if(i == (imax - 1) && requireStack == null) {
                queue.Append(new IteratorTask(LoadDocumentAssets_(unity3d, loadType, requireStack, track)));
            } else {
                queue.Append(new IteratorTask(LoadDocumentAssets_(unity3d, loadType, requireStack, track)));
            }
        }
        
        if (requireStack != null) {
            queue.Append(new IteratorTask(RemoveWWW_(requireStack, null)));
        }
        queue.Append(new IteratorTask(Report_(() => failed, callback)));
        
        _runner.Append(queue);
    }
    
    public void RequestDocumentAssets( string[] bundles, LoadTypes loadType, Dependencies depend, Action<bool> callback )
    {
        List<string> unity3ds = new List<string>();
        foreach (string bundle in bundles) {
            unity3ds.Add(bundle);
        }

        RequestDocumentAssets(unity3ds, loadType, depend, callback);
    }
    
    private IEnumerator LoadAssetBundle_( GameData.AssetInfo info, LoadTypes loadType, Stack<WWW> stack, Action<bool> callback = null )
    {
        // The timeout below is measured from here in real time, so time spent waiting for
        // Caching.ready counts toward it.
        float startTime = Time.realtimeSinceStartup;

        // The Loading state is what lets Done_ wait for this bundle.
        info.State = GameData.AssetInfo.Status.Loading;

        while (!Caching.ready) {
            yield return null ;
        }

        string url = string.Empty ;
        string path = info.Path.ToLower();

        WWW www = null ;

        if (loadLocalFiles) {
            // Local mode builds a file URL to ../asset-bundles/android/<path> relative to the
            // working directory and skips version caching.
            string dir = Directory.GetCurrentDirectory();
            url = "file:///" + Path.GetFullPath(dir + "/../asset-bundles/android/" + path);
            www = new WWW(url);
        } else {
            url = Director.RelativeToAssetBundlePath(path);
            // LoadFromCacheOrDownload reuses a cached copy when one exists for this URL and
            // version, and downloads otherwise.
            www = WWW.LoadFromCacheOrDownload(url, info.Version);
        }

        while (!www.isDone) {
            float pastTime = Time.realtimeSinceStartup - startTime;

            // Once Director.TimeOutSeconds has passed, the entry is marked Error, the callback
            // gets false and the request is disposed. The entry stays registered, so a later
            // request can retry it.
            if (pastTime >= Director.TimeOutSeconds) {
                info.State = GameData.AssetInfo.Status.Error;

                GameHelper.Error(url + " timed out\n");
                if (callback != null) {
                    callback(false);
                }

                www.Dispose();
                yield break;
            }

            yield return null;
        }

        // A finished request with an error takes the same failure path as a timeout.
        if (www.error != null) {
            info.State = GameData.AssetInfo.Status.Error;
            
            GameHelper.Error(url + " error.\n" + www.error);
            if (callback != null) {
                callback(false);
            }
            
            www.Dispose();
            yield break;
        }

        // Without a stack, Unload(false) frees the bundle but keeps the objects already copied
        // into the cache usable. With a stack the WWW is kept, so the bundle stays loaded until
        // Done_ or RemoveWWW_ unloads it.
        if (stack == null) {
            if (loadType == LoadTypes.All) {
                UnityEngine.Object[] objects = www.assetBundle.LoadAll();
                foreach (UnityEngine.Object item in objects) {
                    AddResource(item);
                }
            } else {
                AddResource(www.assetBundle.mainAsset);
            }
            
            www.assetBundle.Unload(false);
            www.Dispose();
        } else {
            if (loadType == LoadTypes.All) {
                UnityEngine.Object[] objects = www.assetBundle.LoadAll();
                foreach (UnityEngine.Object item in objects) {
                    AddResource(item);
                }
            } else {
                AddResource(www.assetBundle.mainAsset);
            }
            stack.Push(www);
        }

        // Done is set before the callback, so the callback runs with the entry already in Done
        // state.
        info.State = GameData.AssetInfo.Status.Done;

        float loadTime = Time.realtimeSinceStartup - startTime;

        GameHelper.LogWithColor("Asset bundle load done..." + url + "\ntime " + loadTime, _logColor);
        if (callback != null) {
            callback(true);
        }
    }
    
    private IEnumerator LoadStreamingAssets_( string unity3d, LoadTypes loadType, Stack<WWW> stack, Action<bool> callback = null )
    {
        // The streaming and document loaders have no timeout and update no registry entry, so they
        // never count toward IsLoaded, GetPercenteage or Done_.
        while (!Caching.ready) {
            yield return null;
        }
        
        string path = Director.RelativeToStreamingAssetsUri(unity3d.ToLower());

        GameHelper.LogWithColor("Streaming asset load from..." + path, _logColor);

        WWW www = new WWW(path);
        while (!www.isDone) {
            yield return null;
        }

        // On error nothing is added to the cache and the callback receives false.
        if (www.error != null) {
            GameHelper.Error(path + " error.\n" + www.error);
            if (callback != null) {
                callback(false);
            }
            
            yield break;
        }

        if (loadType == LoadTypes.All) {
            UnityEngine.Object[] objects = www.assetBundle.LoadAll();
            foreach (UnityEngine.Object item in objects) {
                AddResource(item);
            }
        } else {
            AddResource(www.assetBundle.mainAsset);
        }
        
        // Depending on Dependencies, the bundle is unloaded now or kept open for RemoveWWW_.
        if (stack == null) {
            www.assetBundle.Unload(false);
            www.Dispose();
        } else {
            stack.Push(www);
        }

        if (callback != null) {
            callback(true);
        }
    }
    
    private IEnumerator LoadDocumentAssets_( string unity3d, LoadTypes laodType, Stack<WWW> stack, Action<bool> callback = null )
    {
        while (!Caching.ready) {
            yield return null;
        }
        
        // Reads from the path Director.RelativeToDocumentUri returns for the lower-cased name.
        string path = Director.RelativeToDocumentUri(unity3d.ToLower());
        
        GameHelper.LogWithColor("Document load from..." + path, _logColor);
        
        WWW www = new WWW(path);
        while (!www.isDone) {
            yield return null;
        }
        
        if (www.error != null) {
            GameHelper.Error(path + " error.\n" + www.error);
            if (callback != null) {
                callback(false);
            }
            yield break;
        }

        if (laodType == LoadTypes.All) {
            UnityEngine.Object[] objects = www.assetBundle.LoadAll();
            foreach (UnityEngine.Object item in objects) {
                AddResource(item);
            }
        } else {
            AddResource(www.assetBundle.mainAsset);
        }
        
        if (stack == null) {
            www.assetBundle.Unload(false);
            www.Dispose();
        } else {
            stack.Push(www);
        }
        
        if (callback != null) {
            callback(true);
        }
    }
    
    private IEnumerator RemoveWWW_( Stack<WWW> stack, Action<bool> callback = null )
    {
        // Pops in reverse load order, unloading each bundle while keeping the assets already
        // copied from it.
        while (stack.Count > 0) {
            WWW www = stack.Pop();
            www.assetBundle.Unload(false);
            www.Dispose();
        }
        
        if (callback != null) {
            callback(true);
        }
        
        yield return null;
    }
    
    private IEnumerator Report_( Func<bool> failed, Action<bool> callback )
    {
        // failed is called now rather than when the task was queued, so it reflects every loader
        // that ran before this task.
        if (callback != null) {
            callback(!failed());
        }
        yield break;
    }

    private IEnumerator Done_( Stack<WWW> stack, Action<bool> callback )
    {
        bool loopFlag = false ;

        // Yields before the first check, so at least one runner step passes. It then keeps waiting
        // while any registered bundle, from this request or another, is still Loading.
        while (true) {
            yield return null;
            
            loopFlag = false;

            foreach (GameData.AssetInfo item in _cached.Values) {
                if (item.IsLoading) {
                    loopFlag = true ;
                }
            }

            if (!loopFlag) {
                break;
            }
        }
        
        // Bundles kept open for Dependencies.Yes are unloaded only after all loading has settled.
        if (stack != null) {
            while (stack.Count > 0) {
                WWW www = stack.Pop();
                www.assetBundle.Unload(false);
                www.Dispose();
            }
        }

        // The result is false if any registered bundle is in Error, including failures from
        // earlier requests. RequestAssetBundle's wrapper discards this value and reports its own
        // flag instead.
        bool result = true;
        
        foreach (GameData.AssetInfo item in _cached.Values) {
            if (item.IsError) {
                result = false;
                break;
            }
        }
        
        if (callback != null) {
            callback(result);
        }
    }
}
