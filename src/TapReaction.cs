/*
 * Plays scale tweens as press feedback on a UI object. Start clones three template TweenScale
 * setups onto new components tagged Tap, Hold and Release. Pressing plays Tap, and when Tap
 * finishes it switches to the looping-capable Hold tween. Releasing or dragging out stops both and
 * plays Release. _tapMode records the last phase so a second release does not restart the Release
 * tween. Press events can be redirected to another object, which is then expected to drive
 * SetPressCheck or SetDragOut.
 */
using UnityEngine;
using System.Collections.Generic;


public class TapReaction : MonoBehaviour
{
    /// <summary>
    /// These values are stored in TweenScale.tweenGroup and are the only key used to find each
    /// tween again.
    /// </summary>
    public enum TapReactionId
    {
        Tap = 10,
        Hold = 11,
        Release = 12,
    }

    /// <summary>
    /// Templates only: their settings are copied onto new components in Start, and the copies are
    /// the ones that run.
    /// </summary>
    [SerializeField]
    private TweenScale _tapTween;

    [SerializeField]
    private TweenScale _holdTween;

    [SerializeField]
    private TweenScale _releaseTween;

    /// <summary>
    /// When set, press and drag-out events are forwarded here by message instead of being handled
    /// on this object.
    /// </summary>
    [SerializeField]
    private GameObject _noTapSignalObj = null;

    private List<TweenScale> _tweens = new List<TweenScale>();
    private TapReactionId _tapMode = TapReactionId.Tap;

    /// <summary>
    /// Fills the cache once with every TweenScale on this GameObject. As long as the list is
    /// non-empty it is never refreshed, so components added after the first access are not
    /// included.
    /// </summary>
    private List<TweenScale> Tweens
    {
        get
        {
            if( _tweens.Count <= 0 )
            {
                var tcs = gameObject.GetComponents<TweenScale>();
                _tweens.AddRange(tcs);
            }

            return _tweens;
        }
    }
    /// <summary>
    /// Returns the first cached TweenScale tagged Release, or null if there is none.
    /// </summary>
    public TweenScale ReleaseTween
    {
        get
        {
            return Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        }
    }

    public GameObject NoTapSignalObj { get { return _noTapSignalObj; } set { _noTapSignalObj = value; } }

    /// <summary>
    /// Each clone starts disabled so nothing plays until a press. Only the Tap and Release clones
    /// get finish callbacks; Hold has none.
    /// </summary>
    void Start()
    {
        var tws1 = gameObject.AddComponent("TweenScale") as TweenScale;
        SetTweenParam(tws1, _tapTween);
        tws1.ignoreTimeScale = _tapTween.ignoreTimeScale;
        tws1.tweenGroup = (int)TapReactionId.Tap;
        EventDelegate.Set(tws1.onFinished, IconTapPressEnd);
        tws1.enabled = false;

        var tws2 = gameObject.AddComponent("TweenScale") as TweenScale;
        SetTweenParam(tws2, _holdTween);
        tws2.tweenGroup = (int)TapReactionId.Hold;
        tws2.enabled = false;

        var tws3 = gameObject.AddComponent("TweenScale") as TweenScale;
        SetTweenParam(tws3, _releaseTween);
        tws3.tweenGroup = (int)TapReactionId.Release;
        EventDelegate.Set(tws3.onFinished, IconTapReleaseEnd);
        tws3.enabled = false;
    }

    /// <summary>
    /// Copies playback settings field by field. Any field not listed here keeps the new component's
    /// default value.
    /// </summary>
    private void SetTweenParam(TweenScale tws, TweenScale data)
    {
        tws.from = data.from;
        tws.to = data.to;
        tws.animationCurve = data.animationCurve;
        tws.style = data.style;
        tws.duration = data.duration;
        tws.method = data.method;
        tws.delay = data.delay;
        tws.ignoreTimeScale = data.ignoreTimeScale;
    }

    /// <summary>
    /// Press message handler: it either forwards the pressed state or applies it locally, never
    /// both.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (_noTapSignalObj != null)
        {
            _noTapSignalObj.SendMessage("OnNoTapCheck", isPressed);
        }
        else
        {
            SetPressCheck(isPressed);
        }
    }

    /// <summary>
    /// The forwarded argument is this object, not the dragged object that was received.
    /// </summary>
    private void OnDragOut(GameObject draggedObject)
    {
        if (_noTapSignalObj != null)
        {
            _noTapSignalObj.SendMessage("OnNoGragOutCheck", gameObject);
        }
        else
        {
            SetDragOut();
        }
    }

    /// <summary>
    /// Called when Tap finishes: it stops Tap, restarts Hold from its beginning and records the
    /// Hold phase.
    /// </summary>
    private void IconTapPressEnd()
    {
        var tap = _tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
        tap.enabled = false;

        tap = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Hold);
        if (tap != null)
        {
            tap.enabled = true;
            tap.ResetToBeginning();
        }

        _tapMode = TapReactionId.Hold;
    }

    private void IconTapReleaseEnd()
    {
        var tap = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        if (tap != null)
        {
            tap.enabled = false;
        }
    }

    /// <summary>
    /// Stops Tap and Hold, and plays Release only when the last phase was not Release already, so
    /// repeated calls do not restart it.
    /// </summary>
    public void SetRelease()
    {
        var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
        if (release != null)
        {
            release.enabled = false;
        }

        release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Hold);
        if (release != null)
        {
            release.enabled = false;
        }


        if (_tapMode != TapReactionId.Release)
        {
            release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
            if (release != null)
            {
                release.enabled = true;
                release.ResetToBeginning();
            }

            _tapMode = TapReactionId.Release;
        }
    }

    public void SetTap()
    {
        var tap = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
        if (tap != null)
        {
            tap.enabled = true;
            tap.ResetToBeginning();
        }

        var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        // EventDelegate.Set leaves IconTapReleaseEnd as the only callback, which drops any extra
        // callbacks that other code attached through ReleaseTween.
        if (release.onFinished.Count > 1)
        {
            release.onFinished.Clear();
            EventDelegate.Set(release.onFinished, IconTapReleaseEnd);
        }
        _tapMode = TapReactionId.Tap;
    }

    public void ReleaseFinishedInit()
    {
        var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        if (release.onFinished.Count > 1)
        {
            release.onFinished.Clear();
            EventDelegate.Set(release.onFinished, IconTapReleaseEnd);
        }
    }
    

    /// <summary>
    /// Stops all three tweens and marks the phase as Release, so a later release does not replay
    /// the Release tween.
    /// </summary>
    public void SetAllEnable()
    {
        var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
        if (release != null) { release.enabled = false; }

        release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Hold);
        if (release != null) { release.enabled = false; }

        release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        if (release != null) { release.enabled = false; }

        _tapMode = TapReactionId.Release;
    }

    /// <summary>
    /// Pressed gives the same result as SetTap. Released gives the same result as SetRelease.
    /// </summary>
    public void SetPressCheck(bool isPressed)
    {
        if (isPressed)
        {
            var tap = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
            if (tap != null)
            {
                tap.enabled = true;
                tap.ResetToBeginning();
            }

            var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
            if (release.onFinished.Count > 1)
            {
                release.onFinished.Clear();
                EventDelegate.Set(release.onFinished, IconTapReleaseEnd);
            }

            _tapMode = TapReactionId.Tap;
        }
        else 
        {
            var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
            if (release != null)
            {
                release.enabled = false;
            }

            release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Hold);
            if (release != null)
            {
                release.enabled = false;
            }

            if (_tapMode != TapReactionId.Release)
            {
                release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
                if (release != null)
                {
                    release.enabled = true;
                    release.ResetToBeginning();
                }

                _tapMode = TapReactionId.Release;
            }
        }
    }


    /// <summary>
    /// Unlike a normal release, this always restarts the Release tween, whatever the current phase
    /// is.
    /// </summary>
    public void SetDragOut()
    {
        var release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Tap);
        if (release != null) { release.enabled = false; }

        release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Hold);
        if (release != null) { release.enabled = false; }

        release = Tweens.Find(item => item.tweenGroup == (int)TapReactionId.Release);
        if (release != null)
        {
            release.enabled = true;
            release.ResetToBeginning();
        }

        _tapMode = TapReactionId.Release;
    }
}
