/*
 * Singleton base for scene transitions. LoadLevel and LoadLevelWithCallback are virtual, and in
 * this class both only store the target scene in NextScene. WakeUpFlag is a plain property that
 * callers set and read.
 */
using UnityEngine;
using System;

// シーン遷移の基底. 遷移先は Application.LoadLevel で読み込む.
public class TransitionBase : SingletonBase<TransitionBase>
{
    // 遷移先のシーンの準備ができたか (falseの間は画面を明けない)
    public bool WakeUpFlag { get; set; }

    // 遷移中のシーン名
    public string NextScene { get; private set; }

    // 指定のシーンへ遷移する関数.
    public virtual void LoadLevel(string nextScene, float transTime = 0.5f, float alphaRatio = 1.0f, bool wakeUpFlag = true) {
        NextScene = nextScene;
    }

    // 指定のシーンへ遷移する関数 (callbackはシーン読み込み開始時に実行される).
    public virtual void LoadLevelWithCallback(string nextScene, float transTime = 0.5f, float alphaRatio = 1.0f, Action callback = null) {
        NextScene = nextScene;
    }
}
