/*
 * Fades the screen to a tinted overlay, loads the requested scene, then fades back in. LoadLevel
 * or LoadLevelWithCallback starts a coroutine that raises _alpha over the transition time, loads
 * the scene asynchronously, waits for WakeUpFlag to be true, and then lowers _alpha again. OnGUI
 * draws a white texture over _rect, tinted with BaseColor at _alpha times _alphaRatio. When
 * _isOwner is set, the object is kept across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;

public class FadeTransition : TransitionBase
{
    [SerializeField]
    private bool _isOwner;
    private Color _baseColor = new Color (0.0f, 0.0f, 0.0f, 0.0f);
    private float _alpha = 0.0f;
    private Texture2D _texture;
    private Rect _rect = default(Rect);

    // NOTE: レベル間を移動する際に遷移するα値.
    private float _alphaRatio = 1.0f;

    public Color BaseColor {
        // The alpha of the assigned color is discarded and replaced by the current _alpha; OnGUI
        // recomputes the alpha on every draw anyway.
        set {
            _baseColor = value;
            _baseColor.a = _alpha;
        }

        get {
            return _baseColor;
        }
    }

    public FadeTransition() : base() {}

    // Use this for initialization
    protected override void Awake () {
        if (_isOwner) {
            // When CheckInstance fails, this returns before the texture is built.
            if (!CheckInstance()) {
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        // The texture is white, so GUI.color alone sets the overlay's color and opacity.
        _texture = new Texture2D(8, 8, TextureFormat.RGB24, false);
        for (int y = 0; y < _texture.height; ++y) {
            for (int x = 0; x < _texture.width; ++x) {
                _texture.SetPixel(x, y, Color.white);
            }
        }
        _texture.Apply();
    }

    void Start () {
        UpdateRect_();
    }

    private void Update () {
    }

    private void OnGUI() {
        // Nothing is drawn while _alpha is below Single.Epsilon, that is, before fade-out starts
        // and after fade-in ends.
        if (!IsBusy()) {
            return;
        }
        // For example, _alpha 0.5 with _alphaRatio 0.8 draws the overlay at opacity 0.4.
        _baseColor.a = _alpha * _alphaRatio;
        GUI.color = _baseColor;
        GUI.DrawTexture(_rect, _texture);
    }

    // 遷移中か.
    public bool IsBusy() {
        return _alpha >= Single.Epsilon;
    }

    // 指定のシーンへ遷移する関数.
    // 事前に指定の時間をかけてフェードアウト処理を入れる。
    public override void LoadLevel(string nextScene, float transTime = 0.5f, float alphaRatio = 1.0f, bool wakeUpFlag = true) {
        base.LoadLevel(nextScene, transTime, alphaRatio, wakeUpFlag);

        // 透明度
        _alphaRatio = alphaRatio;

        // WakeUpフラグ
        WakeUpFlag = wakeUpFlag;

        // A time of one 60 fps frame (about 0.0167 s) or less skips the fade and loads
        // synchronously.
        if (transTime > (1.0f / 60.0f)) {
            StartCoroutine(CoroutineFade_(nextScene, transTime));
        } else {
            Application.LoadLevel(nextScene);
        }
    }

    // 指定のシーンへ遷移する関数.
    // 事前に指定の時間をかけてフェードアウト処理を入れる。
    // 第4引数に与えられた関数はシーン読み込み開始時に実行される.
    public override void LoadLevelWithCallback(string nextScene, float transTime = 0.5f, float alphaRatio = 1.0f, Action callback = null) {
        base.LoadLevelWithCallback(nextScene, transTime, alphaRatio);

        // 透明度
        _alphaRatio = alphaRatio;

        // WakeUpフラグ
        WakeUpFlag = true;

        if (transTime > (1.0f / 60.0f)) {
            StartCoroutine(CoroutineFade_(nextScene, transTime, callback));
        } else {
            // Without a fade, the callback still runs just before the synchronous load.
            if (callback != null) { callback(); }
            Application.LoadLevel(nextScene);
        }
    }

    // 矩形情報を更新する.
    private void UpdateRect_() {
        // The rect is set only from Start, so it keeps the screen size of that moment.
        _rect.Set(0.0f, 0.0f, Screen.width, Screen.height);
    }

    // 指定時間をかけてフェードアウトを行うコルーチン.
    private IEnumerator CoroutineFade_(string nextScene, float transTime, Action callback = null) {
        // リソースアンロード用GCの呼び出し.
        Action cleanMemory = () => {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        };

        // α値を0.0～1.0へ遷移する
        if (_alphaRatio > Single.Epsilon) {
            float startTime = Time.time;
            float deltaTime = 0;
            do {
                deltaTime = Time.time - startTime;
                // For example, with transTime 0.5 and 0.25 s elapsed, _alpha is 0.5. The loop runs
                // once more after the time is reached, so _alpha ends at exactly 1.
                _alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.Clamp01((deltaTime) / transTime));
                yield return null;
            } while (deltaTime < transTime);
        }
        
        // シーンを非同期読み込みする
        var async = Application.LoadLevelAsync (nextScene);
        // Activation is held back while the callback runs and is allowed right after.
        async.allowSceneActivation = false;
        if (callback != null){
            callback();
        }
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return async;
        }

        // WakeUp確認
        while (!WakeUpFlag) {
            yield return null;
        }

        // α値を1.0～0.0へ遷移する
        if (_alphaRatio > Single.Epsilon) {
            float startTime = Time.time;
            float deltaTime = 0;
            do {
                deltaTime = Time.time - startTime;
                _alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.Clamp01((deltaTime) / transTime));
                yield return null;
            } while (deltaTime < transTime);
        }

        // Runs only after the fade-in has finished.
        cleanMemory();
    }
}
