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
}
