using System.Collections.Generic;
using UnityEngine;

// 効果音の再生
public class SoundManager : MonoBehaviour
{
    private AudioBundles _bundles = new AudioBundles();

    public bool IsReady { get { return _bundles.IsReady; } }

    public bool IsError { get { return _bundles.IsError; } }

    // 効果音のアセットバンドルを読み込む
    public void RequestAssetBundle(List<string> ses)
    {
        _bundles.Request(ses);
    }

    void Update()
    {
        _bundles.Update();
    }
}
