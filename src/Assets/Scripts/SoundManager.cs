/*
 * Loads sound-effect asset bundles through a ResourceCache and plays the resulting AudioClips by
 * name, matched in lowercase. RequestAssetBundle skips names that are already loaded or missing
 * from the asset list, then sets the loading flag. Update advances the cache only while loading,
 * and the completion callback records success and copies each AudioClip from the cache into the
 * name table. Play uses one shared source, or a second source added on demand when the pitch is
 * not 1, while AppendSource and RemoveSource manage dedicated sources. Volumes are the product of
 * master, SE and per-call values.
 */
using System.Collections.Generic;
using UnityEngine;

// 効果音の再生役: 効果音をアセットバンドルから読み込み、名前で鳴らす
public class SoundManager : MonoBehaviour
{
    private AudioSource _mainSource;
    private AudioSource _pitchSource;
    /// <summary>
    /// Holds the sources made by AppendSource; RemoveSource takes them out again.
    /// </summary>
    private List<AudioSource> _sources = new List<AudioSource>();
    private ResourceCache _cache = new ResourceCache();
    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    private bool _isLoading;
    private bool _isError;

    // 音程を変えずに鳴らす共通の音源
    public AudioSource MainSource
    {
        get
        {
            if (_mainSource == null) {
                _mainSource = gameObject.AddComponent<AudioSource>();
            }
            return _mainSource;
        }
    }

    // 読み込みが終わって鳴らせる
    public bool IsReady
    {
        get { return !_isLoading && !_isError; }
    }

    // 読み込みに失敗した
    public bool IsError
    {
        get { return _isError; }
    }

    // 効果音のアセットバンドルを読み込む (一覧にないものは飛ばす)
    public void RequestAssetBundle(List<string> names)
    {
        List<GameData.AssetInfo> infos = new List<GameData.AssetInfo>();
        foreach (string name in names) {
            // Names are looked up in lowercase, and a clip already in the table is not requested
            // again.
            if (_clips.ContainsKey(name.ToLower())) {
                continue;
            }
            GameData.AssetInfo info = Director.GameData.FindAssetInfoWithName(name);
            if (info == null) {
                GameHelper.Warning("SoundManager: " + name + " is not in the asset bundle list.");
                continue;
            }
            infos.Add(info);
        }
        // If every name was skipped, no request is made and the loading and error flags stay as
        // they were.
        if (infos.Count <= 0) {
            return;
        }
        _isLoading = true;
        _isError = false;
        _cache.RequestAssetBundle(infos, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool success) => {
            _isLoading = false;
            _isError = !success;
            // Collect_ runs whether the load succeeded or not.
            Collect_();
        });
    }

    private void Update()
    {
        if (_isLoading) {
            // The cache is advanced only while a request is pending; once the callback clears
            // _isLoading, it is no longer updated.
            _cache.Update();
        }
    }

    // 読み込んだ音を名前の表に入れる
    private void Collect_()
    {
        foreach (ResourceCache.AssetItem item in _cache.TotalItems) {
            AudioClip clip = item.Data as AudioClip;
            if (clip != null) {
                // A later item with the same name replaces the earlier clip.
                _clips[item.Name] = clip;
            }
        }
    }

    private AudioClip Find_(string name)
    {
        AudioClip clip = null;
        if (!string.IsNullOrEmpty(name)) {
            // An empty or unknown name gives null, and Play then returns without sound.
            _clips.TryGetValue(name.ToLower(), out clip);
        }
        return clip;
    }

    private float Volume_(float volume)
    {
        GameData data = Director.GameData;
        // For example, master 0.8, SE 0.5 and volume 1.0 give 0.4.
        return data.MasterVolume * data.SEVolume * volume;
    }

    // 効果音を一度鳴らす
    public void Play(string name, float volume = 1.0f, float pitch = 1.0f)
    {
        AudioClip clip = Find_(name);
        if (clip == null) {
            return;
        }
        AudioSource source = MainSource;
        // PlayOneShot takes no pitch, so any pitch other than 1 goes through a separate source
        // whose pitch is set before each play, and MainSource keeps its own pitch.
        if (pitch != 1.0f) {
            if (_pitchSource == null) {
                _pitchSource = gameObject.AddComponent<AudioSource>();
            }
            source = _pitchSource;
            source.pitch = pitch;
        }
        source.PlayOneShot(clip, Volume_(volume));
    }

    // 効果音を専用の音源で鳴らし続ける (RemoveSource で止める)
    public AudioSource AppendSource(string name, bool loop, float volume)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        // An unknown name leaves the clip null; the source is still added, played and tracked.
        source.clip = Find_(name);
        source.loop = loop;
        // The volume is fixed when the source is made; later changes to master or SE volume do not
        // reach it.
        source.volume = Volume_(volume);
        source.Play();
        _sources.Add(source);
        return source;
    }

    public void RemoveSource(AudioSource source)
    {
        if (source == null) {
            return;
        }
        source.Stop();
        _sources.Remove(source);
        // Destroy removes only the AudioSource component, not the GameObject.
        Destroy(source);
    }
}
