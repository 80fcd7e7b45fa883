/*
 * Plays one background track at a time on a single looping AudioSource, which is added to this
 * GameObject on first use. RequestAssetBundle loads clips through a ResourceCache that Update
 * pumps while loading. The completion callback copies each AudioClip into a dictionary keyed by
 * item name. Play looks a track up by its lower-cased name, so a clip stored under a name with
 * upper-case letters is never found. Update reapplies the volume every frame so that changes to
 * the master and BGM options take effect.
 */
using System.Collections.Generic;
using UnityEngine;

// BGMの再生役: 曲をアセットバンドルから読み込み、一度に一曲を名前で流す
public class MusicManager : MonoBehaviour
{
    // テーマBGMを流すときの音量
    private const float ThemeVolume = 1.0f;

    /// <summary>
    /// Created lazily by Source, so access it through Source rather than directly.
    /// </summary>
    private AudioSource _source;
    private ResourceCache _cache = new ResourceCache();
    /// <summary>
    /// Keyed by cache item name; entries are overwritten on reload and never removed.
    /// </summary>
    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Play compares against this to avoid restarting the same track.
    /// </summary>
    private string _playing = string.Empty;
    private bool _isLoading;
    private bool _isError;
    /// <summary>
    /// Logical volume before the master and BGM option multipliers are applied.
    /// </summary>
    private float _volume = ThemeVolume;

    private AudioSource Source
    {
        get
        {
            if (_source == null) {
                _source = gameObject.AddComponent<AudioSource>();
                _source.loop = true;
            }
            return _source;
        }
    }

    // 流している曲の名前 (なければ空)
    public string Playing
    {
        get { return _playing; }
    }

    // 曲が鳴っている
    public bool IsPlaying
    {
        get { return Source.isPlaying; }
    }

    // 曲の音量 (流すときは全体とオプションのBGM音量をかける)
    public float Volume
    {
        get { return _volume; }
        set {
            _volume = value;
            // Worked example: volume 0.5, master 0.8 and BGM 0.5 give 0.2 on the source.
            Source.volume = _volume * Director.GameData.MasterVolume * Director.GameData.BGMVolume;
        }
    }

    // 読み込みが終わって流せる
    public bool IsReady
    {
        get { return !_isLoading && !_isError; }
    }

    // 読み込みに失敗した
    public bool IsError
    {
        get { return _isError; }
    }

    // 曲のアセットバンドルを読み込む (一覧にないものは飛ばす)
    public void RequestAssetBundle(List<string> bgms)
    {
        List<GameData.AssetInfo> infos = Director.GameData.CollectAssetInfoWithStrings(bgms.ToArray());
        // With no matching asset info, the loading and error flags keep their previous values.
        if (infos.Count <= 0) {
            return;
        }
        _isLoading = true;
        _isError = false;
        // The callback walks every item in TotalItems and keeps only those whose data is an
        // AudioClip.
        _cache.RequestAssetBundle(infos, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool success) => {
            _isLoading = false;
            _isError = !success;
            foreach (ResourceCache.AssetItem item in _cache.TotalItems) {
                AudioClip clip = item.Data as AudioClip;
                if (clip != null) {
                    _clips[item.Name] = clip;
                }
            }
        });
    }

    private void Update()
    {
        // The cache is only advanced while a request is pending.
        if (_isLoading) {
            _cache.Update();
        }
        // オプションで変えた音量を反映
        Volume = _volume;
    }

    // テーマBGM (タイトル) を流す設定にする: 音量を戻して繰り返し再生
    public void SetThemeBGM()
    {
        Volume = ThemeVolume;
        Source.loop = true;
    }

    // 指定の曲に切り替える (流している曲ならそのまま)
    public void Play(string bgm)
    {
        // The name comparison is case-sensitive while the lookup is not, so Play("Title") after
        // Play("title") restarts the same clip.
        if (_playing == bgm) {
            return;
        }
        _playing = bgm;
        AudioClip clip = null;
        // For an unknown name, clip stays null and the source plays nothing, but _playing still
        // records the name.
        _clips.TryGetValue(bgm.ToLower(), out clip);
        Source.clip = clip;
        Source.Play();
        GameHelper.Log("BGM " + bgm);
    }

    // 繰り返すかと音量を決めて、指定の曲に切り替える
    public void Play(string bgm, bool loop, float volume)
    {
        // loop and volume are applied even when the Play call below returns early because the
        // track is already playing.
        Source.loop = loop;
        Volume = volume;
        Play(bgm);
    }

    // 音量を指定の秒数をかけて変える
    public void MoveVolume(float volume, float time)
    {
        // Fades start from the current logical volume. Calls are not cancelled, so overlapping
        // fades each write Volume every frame.
        StartCoroutine(CoroutineMoveVolume_(Volume, volume, time));
    }

    private System.Collections.IEnumerator CoroutineMoveVolume_(float from, float to, float time)
    {
        // Example: time 2 at 60 fps runs about 120 frames with t/time rising from 0 toward 1. A
        // time of 0 or less skips the loop entirely.
        for (float t = 0f; t < time; t += Time.deltaTime) {
            Volume = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        // Sets the exact target after the last fractional step.
        Volume = to;
    }

    // 次の曲に切り替える (空なら止める)
    public void Enqueue(string bgm, bool loop = true)
    {
        // Switches at once, the same way Play does; nothing is queued.
        Source.loop = loop;
        Play(bgm);
    }
}
