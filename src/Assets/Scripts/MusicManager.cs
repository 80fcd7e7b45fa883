using System.Collections.Generic;
using UnityEngine;

// BGMの再生 (一度に一曲)
public class MusicManager : MonoBehaviour
{
    // テーマBGMを流すときの音量
    private const float ThemeVolume = 1.0f;

    private string _playing = string.Empty;
    private AudioBundles _bundles = new AudioBundles();

    // 再生中の曲名 (なければ空)
    public string Playing
    {
        get { return _playing; }
    }

    public float Volume { get; set; }

    public bool Loop { get; set; }

    public bool IsReady { get { return _bundles.IsReady; } }

    public bool IsError { get { return _bundles.IsError; } }

    // 曲のアセットバンドルを読み込む
    public void RequestAssetBundle(List<string> bgms)
    {
        _bundles.Request(bgms);
    }

    void Update()
    {
        _bundles.Update();
    }

    // テーマBGM (タイトル) を流す設定にする: 音量を戻して繰り返し再生
    public void SetThemeBGM()
    {
        Volume = ThemeVolume;
        Loop = true;
    }

    // 指定の曲に切り替える (再生中の曲ならそのまま)
    public void Play(string bgm)
    {
        if (_playing == bgm) {
            return;
        }
        _playing = bgm;
        GameHelper.Log("BGM " + bgm);
    }
}
