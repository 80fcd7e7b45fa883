using UnityEngine;

// ゲーム全体の進行役: シーンをまたいで持つデータと資源
public class Director : SingletonBase<Director>
{
    // 通信・読み込みの待ち時間の上限 (秒)
    public const float TimeOutSeconds = 30.0f;

    private static GameData _gameData = new GameData();
    private static UserData _userData = new UserData();
    private static ResourceCache _iconResource = new ResourceCache();

    public static GameData GameData
    {
        get { return _gameData; }
    }

    public static UserData UserData
    {
        get { return _userData; }
    }

    public static ResourceCache IconResource
    {
        get { return _iconResource; }
    }

    // アセットバンドルのサーバー上の場所
    public static string RelativeToAssetBundlePath( string path )
    {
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

    // 1フレームの経過時間 (ゲームの時間の速さを掛けたもの)
    public static float DeltaTime
    {
        get { return Time.deltaTime; }
    }

    // 1フレームの実時間 (時間の速さに左右されない)
    public static float RealTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    // 物理演算の回数 (FixedUpdate ごとに進む)
    public static int FixedCount { get; private set; }

    private void FixedUpdate()
    {
        ++FixedCount;
    }

    private static SoundManager _soundManager;

    // 効果音の再生役: シーンをまたいで残るオブジェクトに一つだけ持つ
    public static SoundManager SoundManager
    {
        get
        {
            if (_soundManager == null) {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                _soundManager = go.AddComponent<SoundManager>();
            }
            return _soundManager;
        }
    }

    private static string _thisScene = string.Empty;
    private static string _prevScene = string.Empty;

    // 今のシーンの名前
    public static string ThisScene
    {
        get { TrackScene_(); return _thisScene; }
    }

    // ひとつ前のシーンの名前
    public static string PrevScene
    {
        get { TrackScene_(); return _prevScene; }
    }

    private static void TrackScene_()
    {
        string now = Application.loadedLevelName;
        if (now != _thisScene) {
            _prevScene = _thisScene;
            _thisScene = now;
        }
    }
}
