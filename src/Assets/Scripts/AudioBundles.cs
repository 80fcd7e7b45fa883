using System.Collections.Generic;

// 音のアセットバンドルの読み込み (MusicManager, SoundManager が使う)
public class AudioBundles
{
    private ResourceCache _cache = new ResourceCache();
    private bool _requesting = false;
    private bool _error = false;

    public ResourceCache Cache
    {
        get { return _cache; }
    }

    // 読み込みの要求が済んだか
    public bool IsReady
    {
        get { return !_requesting && !_error; }
    }

    public bool IsError
    {
        get { return _error; }
    }

    // 名前のアセットバンドルを読み込む
    public void Request(List<string> names)
    {
        _error = false;
        _requesting = true;
        List<GameData.AssetInfo> assets = Director.GameData.CollectAssetInfoWithStrings(names.ToArray());
        _cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) => {
            _requesting = false;
            _error = !r;
        });
    }

    public void Update()
    {
        _cache.Update();
    }
}
