/*
 * Base for quest list items that play NGUI tweens by group number or tag and run a state stack.
 * Start caches every UITweener and TweenPosition under the object. The play methods use that
 * cache, so Start must run before them. Playing anything clears the tween-end flag, and only
 * TweenEnd sets it again. Update advances the state stack on every frame.
 */
using UnityEngine;

/// <summary>
/// 大枠の情報を保存するドンだよ
/// </summary>
public class QuestTweenBase : MonoBehaviour
{
    private UITweener[] _tweeners = null;
    private TweenPosition[] _tweenPos = null;

    /// <summary>
    /// True until a tween is played; readable through TweenEndFlg.
    /// </summary>
    private bool _isTweenEnd = true;    // 初期値として終了させる

    // ステートのスタック
    protected StateStack _stateStack = new StateStack();
    protected StateStack State { get { return _stateStack; } }
    protected bool TweenEndFlg { get { return _isTweenEnd; } }

    protected virtual void Start()
    {
        _tweeners = base.gameObject.GetComponentsInChildren<UITweener>();
        _tweenPos = base.gameObject.GetComponentsInChildren<TweenPosition>();
    }

    protected virtual void Update()
    {
        State.Update();
    }

    protected void PlayTween(int group, bool reset = true)
    {
        // Every tweener in the group is played, and reset first when reset is true.
        foreach (var tween in _tweeners)
        {
            if (tween.tweenGroup == group)
            {
                if (reset)
                {
                    tween.ResetToBeginning();
                }
                _isTweenEnd = false;
                tween.enabled = true;
                tween.PlayForward();

            }
        }
    }

    /// <summary>
    /// Unlike PlayTween, this does not reset by default.
    /// </summary>
    protected void PlayTweenWithTagId(string tagId, bool reset = false)
    {
        foreach (var tween in _tweeners)
        {
            if (tween.tweenTagId == tagId)
            {
                if (reset)
                {
                    tween.ResetToBeginning();
                }
                _isTweenEnd = false;
                tween.enabled = true;
                tween.PlayForward();
            }
        }
    }

    protected TweenPosition GetPosTweenTagId(string tagId)
    {
        // Returns the first match and null when no tween has the tag; it searches only the tweens
        // collected in Start.
        foreach (var tween in _tweenPos)
        {
            if (tween.tweenTagId == tagId)
            {
                return tween;
            }
        }
        return null;
    }

    protected StateStack.Result StateAbort()
    {
        var result = StateStack.Result.Yield;
        // Logs only on the first step of a state; it always returns Yield.
        if (State.Begin)
        {
            GameHelper.Error("Aborted");
        }
        return result;
    }

    public void TweenEnd()
    {
        _isTweenEnd = true;
    }
}
