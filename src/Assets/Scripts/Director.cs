/*
 * Director is the game-wide controller. Its data (GameData, UserData) and six resource caches are
 * static fields, so they live apart from any Director object. Everything else is reached through
 * Self, which finds the Director or creates one on a new GameObject kept across scenes. Scene
 * loads go through TransitionBase, with PrepareTransition_ choosing the fade colour and how much
 * of the screen it covers first. Update advances the static caches each frame. The home and quest
 * caches and the locked objects belong to the Director object itself. Reboot replaces only
 * GameData and UserData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Pluto.Network;

// ゲーム全体の進行役: シーンの遷移、シーンをまたいで持つデータと資源、音
// シーンに置かれていなければ、最初に使われたときに自分のオブジェクトを作る (シーンをまたいで残る)
public class Director : SingletonBase<Director>
{
    // シーン遷移の見せ方
    public enum TransitionModes
    {
        None,           // 黒でフェード
        Transparent,    // 画面を隠さない
        WhiteFade,      // 白でフェード
    }

    // Bootシーンからやり直す理由
    public enum RebootReasons
    {
        None,
        AppUpdate,
        AccountLock,
        Maintenance,
        FatalError,
        DataTakeover,   // データ引継ぎを終えた
    }

    // アプリを開いたURL (URLスキームで起動されたとき、端末が PlayerPrefs の "URLScheme" に置く)
    public static string URLScheme
    {
        get { return PlayerPrefs.GetString("URLScheme", string.Empty); }
        set { PlayerPrefs.SetString("URLScheme", value); }
    }

    // URLスキームで渡されたキャンペーンコード (URLの code=... 、なければ空)
    public static string CampaignCode
    {
        get
        {
            string url = URLScheme;
            int query = url.IndexOf('?');
            if (query < 0) {
                return string.Empty;
            }
            foreach (string pair in url.Substring(query + 1).Split('&')) {
                if (pair.StartsWith("code=")) {
                    return System.Uri.UnescapeDataString(pair.Substring(5));
                }
            }
            return string.Empty;
        }
    }

    public static bool IsValidCampaignCode
    {
        get { return !string.IsNullOrEmpty(CampaignCode); }
    }

    // 通信・読み込みの待ち時間の上限 (秒)
    public const float TimeOutSeconds = 30.0f;

    // UIの基準の大きさ (NGUIのUIRootの高さ)
    public const int UIWidth = 640;
    public const int UIHeight = 1136;

    /// <summary>
    /// These are replaced by new objects in Reboot, so a caller that keeps an old reference goes on
    /// holding the previous data.
    /// </summary>
    private static GameData _gameData = new GameData();
    private static UserData _userData = new UserData();
    private static ResourceCache _iconResource = new ResourceCache();
    private static ResourceCache _effectResource = new ResourceCache();
    private static ResourceCache _textResource = new ResourceCache();
    private static ResourceCache _tutorialResource = new ResourceCache();
    private static ResourceCache _stageResource = new ResourceCache();
    private static ResourceCache _materialResource = new ResourceCache();

    /// <summary>
    /// Instance fields, unlike the static caches above: they belong to whichever Director object
    /// Self returns.
    /// </summary>
    private List<GameObject> _lockedObjects = new List<GameObject>();

    private Dictionary<string, ResourceCache> _questMenuResourceCache = new Dictionary<string, ResourceCache>();
    private Dictionary<string, ResourceCache> _homeResourceCache = new Dictionary<string, ResourceCache>();

    // 自分 (なければ作る)
    private static Director Self
    {
        get
        {
            // AddComponent runs Awake, where SingletonBase registers the new component, so
            // Instance below finds it. A Director placed in a scene is found instead and is not
            // marked DontDestroyOnLoad here.
            if (Instance == null) {
                GameObject go = new GameObject("Director");
                DontDestroyOnLoad(go);
                go.AddComponent<Director>();
            }
            return Instance;
        }
    }

    public static GameData GameData { get { return _gameData; } }
    public static UserData UserData { get { return _userData; } }

    public static ResourceCache IconResource { get { return _iconResource; } }
    public static ResourceCache EffectResource { get { return _effectResource; } }
    public static ResourceCache TextResource { get { return _textResource; } }
    public static ResourceCache TutorialResource { get { return _tutorialResource; } }
    public static ResourceCache StageResource { get { return _stageResource; } }
    public static ResourceCache MaterialResource { get { return _materialResource; } }

    public static RebootReasons RebootReason { get; set; }

    // ボタンから画面の上に開くもの (eventId: ガチャ 1、ジェムショップ、ビンゴ...) を始めてよいか: シーンの遷移中は不可
    public static bool RequestEvent(int eventId)
    {
        // Reading TransitionBase may itself add a FadeTransition. When the transition is not a
        // FadeTransition, every request is allowed.
        FadeTransition fade = TransitionBase as FadeTransition;
        bool allowed = fade == null || !fade.IsBusy();
        if (!allowed) {
            GameHelper.Log("RequestEvent " + eventId + " refused during the transition to " + fade.NextScene);
        }
        return allowed;
    }

    // 画面の大きさ (UIの基準の大きさ)
    public static Vector2 ScreenSize
    {
        get { return new Vector2(UIWidth, UIHeight); }
    }

    // サーバーと同期するシーンか
    public static bool IsServerSync { get; set; }

    // ログインしてユーザー情報を受け取ったか
    public static bool IsLoggedIn
    {
        // Reboot sets My to null, so this becomes false after a reboot.
        get { return UniqueComponent<gv>.Instance.My != null; }
    }

    public static int ScreenWidth { get { return Screen.width; } }
    public static int ScreenHeight { get { return Screen.height; } }

    // ゲームの速さ
    public static float TimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    // ゲーム内の経過時間 (TimeScaleがかかる)
    public static float DeltaTime { get { return Time.deltaTime; } }

    // 実際の経過時間
    public static float RealTime { get { return Time.unscaledDeltaTime; } }

    public static TransitionBase TransitionBase
    {
        get
        {
            TransitionBase transition = SingletonBase<TransitionBase>.Instance;
            if (transition == null) {
                // Once added, later calls find this component through Instance's search and do not
                // add another.
                transition = Self.gameObject.AddComponent<FadeTransition>();
            }
            return transition;
        }
    }

    public static MusicManager MusicManager
    {
        // The component is added on first use and the same one is returned afterwards.
        get { return Self.GetComponent<MusicManager>() ?? Self.gameObject.AddComponent<MusicManager>(); }
    }

    public static SoundManager SoundManager
    {
        get { return Self.GetComponent<SoundManager>() ?? Self.gameObject.AddComponent<SoundManager>(); }
    }

    // シーン遷移
    public static void LoadLevel(string scene, TransitionModes mode = TransitionModes.None, float transTime = 0.5f, bool wakeUpFlag = true)
    {
        // TransitionBase is read before PrepareTransition_ runs, so a fade added by the getter
        // already gets its colour.
        TransitionBase.LoadLevel(scene, transTime, PrepareTransition_(scene, mode), wakeUpFlag);
    }

    // 遷移の色を決めて、画面を隠す割合を返す
    private static float PrepareTransition_(string scene, TransitionModes mode)
    {
        GameHelper.Log("LoadLevel " + ThisScene + " -> " + scene);

        FadeTransition fade = TransitionBase as FadeTransition;
        if (fade != null) {
            // The colour is set only on a FadeTransition. Transparent and None both set black.
            fade.BaseColor = (mode == TransitionModes.WhiteFade) ? Color.white : Color.black;
        }
        // Transparent returns 0, meaning the screen is not covered. Every other mode returns 1,
        // meaning it is fully covered.
        return (mode == TransitionModes.Transparent) ? 0.0f : 1.0f;
    }

    public static void LoadLevel(string scene, float transTime, bool wakeUpFlag = true)
    {
        LoadLevel(scene, TransitionModes.None, transTime, wakeUpFlag);
    }

    // 次のシーンへ持ち越すオブジェクト (ステージやアセットを読み直さないため): シーンから外して残す
    public static void LockObject(GameObject go)
    {
        if (go == null) {
            return;
        }
        // Unity keeps only root objects with DontDestroyOnLoad, so the object is detached from its
        // parent first.
        go.transform.parent = null;
        DontDestroyOnLoad(go);
        // Nothing here prevents the same object from being added twice.
        Self._lockedObjects.Add(go);
    }

    // 持ち越したオブジェクトを捨てる
    public static void RemoveLockedObjects()
    {
        foreach (GameObject go in Self._lockedObjects) {
            // Objects already destroyed elsewhere compare equal to null and are skipped.
            if (go != null) {
                Destroy(go);
            }
        }
        Self._lockedObjects.Clear();
    }

    // シーン遷移 (callbackはシーン読み込み開始時に実行される)
    public static void LoadLevelWithCallback(string scene, TransitionModes mode, float transTime, Action callback)
    {
        TransitionBase.LoadLevelWithCallback(scene, transTime, PrepareTransition_(scene, mode), callback);
    }

    public static void LoadLevelWithCallback(string scene, float transTime, Action callback)
    {
        LoadLevelWithCallback(scene, TransitionModes.None, transTime, callback);
    }

    // Bootからやり直すために、ログイン状態と受け取ったデータを捨てる (RebootReasonは残す)
    public static void Reboot()
    {
        // RebootReason, the resource caches, the locked objects and the home and quest caches are
        // all left untouched.
        UniqueComponent<gv>.Instance.My = null;
        UniqueComponent<gv>.Instance.SessionId = null;
        _gameData = new GameData();
        _userData = new UserData();
    }

    // アセットバンドルのサーバー上の場所
    public static string RelativeToAssetBundlePath( string path )
    {
        // Example: "ui/icons" gives AssetBundlesUrl + "/ui/icons". A path that starts with "/"
        // ends up with a double slash.
        return NetworkConfig.AssetBundlesUrl + "/" + path;
    }

    // アプリに同梱したファイルの場所
    public static string RelativeToStreamingAssetsUri( string path )
    {
        return "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, path);
    }

    // 端末に保存したファイルの場所
    public static string RelativeToDocumentUri( string path )
    {
        return "file://" + System.IO.Path.Combine(Application.persistentDataPath, path);
    }

    // クエスト画面の資源
    public void ClearQuestMenuResourceCache()
    {
        foreach (ResourceCache cache in _questMenuResourceCache.Values) {
            cache.ClearResources();
        }
        _questMenuResourceCache.Clear();
    }

    // クエスト画面の資源 (なければnull)
    public ResourceCache GetQuestMenuResourceCache(string name)
    {
        ResourceCache cache;
        return _questMenuResourceCache.TryGetValue(name, out cache) ? cache : null;
    }

    public void AppendQuestMenuResourceCache(string name, ResourceCache cache)
    {
        // A cache already stored under this name is replaced without ClearResources being called
        // on it.
        _questMenuResourceCache[name] = cache;
    }

    // ホーム画面の資源 (なければnull)
    public ResourceCache GetHomeResourceCache(string name)
    {
        ResourceCache cache;
        return _homeResourceCache.TryGetValue(name, out cache) ? cache : null;
    }

    public void AppendHomeResourceCache(string name, ResourceCache cache)
    {
        _homeResourceCache[name] = cache;
    }

    // プレハブひとつを資源として持つ
    public void AppendHomeResourceCache(string name, GameObject prefab)
    {
        ResourceCache cache = new ResourceCache();
        cache.AddResource(prefab);
        _homeResourceCache[name] = cache;
    }

    // ホーム画面の資源の名前すべて
    public List<string> GetHomeResoucesKey()
    {
        // A copy, so callers can clear entries while walking the keys.
        return new List<string>(_homeResourceCache.Keys);
    }

    // ホーム画面の資源 (名前を省くとすべて)
    public void ClearHomeResourceCache(string name = "")
    {
        // Null and "" both clear every cache. A name that is not stored changes nothing.
        if (string.IsNullOrEmpty(name)) {
            foreach (ResourceCache cache in _homeResourceCache.Values) {
                cache.ClearResources();
            }
            _homeResourceCache.Clear();
        } else if (_homeResourceCache.ContainsKey(name)) {
            _homeResourceCache[name].ClearResources();
            _homeResourceCache.Remove(name);
        }
    }

    // 読み込みを進める
    void Update()
    {
        // Only the six static caches are advanced here. The home and quest caches are not.
        _iconResource.Update();
        _effectResource.Update();
        _textResource.Update();
        _tutorialResource.Update();
        _stageResource.Update();
        _materialResource.Update();
    }

    // 物理演算の回数 (FixedUpdate ごとに進む)
    public static int FixedCount { get; private set; }

    private void FixedUpdate()
    {
        ++FixedCount;
    }

    // この Director が見たシーン (今とひとつ前)
    private string _thisScene = string.Empty;
    /// <summary>
    /// Both start as empty, so after the first tracked load PrevScene is "".
    /// </summary>
    private string _prevScene = string.Empty;

    // 今のシーンの名前
    public static string ThisScene
    {
        get { TrackScene_(); return Self._thisScene; }
    }

    // ひとつ前のシーンの名前
    public static string PrevScene
    {
        get { TrackScene_(); return Self._prevScene; }
    }

    // シーンが読み込まれるたびに記録する (どの遷移で読み込まれても)
    private void OnLevelWasLoaded(int level)
    {
        // Records every load, including loads not made through LoadLevel.
        TrackScene_();
    }

    private static void TrackScene_()
    {
        Director self = Self;
        string now = Application.loadedLevelName;
        // Reloading the current scene changes nothing. For example, after Boot then Title,
        // ThisScene is "Title" and PrevScene is "Boot", and reloading Title keeps both.
        if (now != self._thisScene) {
            self._prevScene = self._thisScene;
            self._thisScene = now;
        }
    }
}
