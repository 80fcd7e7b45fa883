/*
 * Base component for NGUI panels that slide in and out using UITweener components on the same
 * GameObject. Awake places the object either on screen or at awakePosition and caches the tweeners
 * by type. enter and leave play the tweeners tagged "Enter" or "Leave", and isViewFlg stops
 * repeated calls from replaying an animation. Update advances a StateStack that subclasses drive.
 */
using UnityEngine;

public class TweenBasicEnterLeave : MonoBehaviour {
	[SerializeField] protected bool	isAwakeEnter = false;
	/// <summary>
	/// Off-screen start position used when the panel does not begin visible.
	/// </summary>
	[SerializeField] protected Vector3 awakePosition = new Vector3( 1500, 0, 0 );

	[SerializeField] 
    protected UITweener.Method	leaveMethod;  
    [SerializeField]
    protected UITweener.Method enterMethod = UITweener.Method.BounceIn;

	protected UITweener[] tweeners = null;
	protected TweenPosition[] tweenPos = null;
	protected TweenScale[] tweenScale = null;
	protected TweenColor[] tweenColor = null;
	protected TweenAlpha[] tweenAlpha = null;
	protected bool isViewFlg = false;
	protected StateStack _stateStack = new StateStack();
	protected StateStack State { get { return _stateStack; } }

	public bool IsEnter { get { return isViewFlg; }}

	protected virtual void Awake () {
		if( isAwakeEnter == true )
		{
			this.transform.localPosition = new Vector3( 0, 0, 0 );
			isViewFlg = true;
		} else {
			this.transform.localPosition = awakePosition;
		}
		
		// The arrays are filled once here, so tweeners added to the object later are not seen by
		// the lookups below.
		tweeners = gameObject.GetComponents<UITweener>();
		tweenPos = gameObject.GetComponents<TweenPosition>();
		tweenScale = gameObject.GetComponents<TweenScale>();
		tweenColor = gameObject.GetComponents<TweenColor>();
		tweenAlpha = gameObject.GetComponents<TweenAlpha>();
	}

    protected virtual void Update()
    {
        State.Update();
    }

	/// <summary>
	/// Reports finished when no cached tweener is still enabled. An object with no tweeners counts
	/// as finished.
	/// </summary>
	public bool IsFinished () {
		bool allAct = true;
		foreach ( UITweener tweener in tweeners ){
			if ( tweener.enabled == true ) {
				allAct = false;
				break;
			}
		}
		return allAct;
	}

	/// <summary>
	/// Plays every tweener in the given group, rewinding each one first unless reset is false.
	/// </summary>
	protected void PlayTween( int group, bool reset = true )
	{
		foreach ( UITweener tweener in tweeners ){
			if( tweener.tweenGroup == group )
			{
				if ( reset == true ) {
					tweener.ResetToBeginning();
				}
				
				tweener.enabled = true;
				tweener.PlayForward();
			}
		}
	}

	/// <summary>
	/// Unlike PlayTween, this does not rewind by default, and it overwrites each matching tweener's
	/// easing method with playMethod.
	/// </summary>
	protected void PlayTweenWithTagId( string tagId, bool reset = false, UITweener.Method playMethod = UITweener.Method.Linear )
	{
		foreach ( UITweener tweener in tweeners ){
			if( tweener.tweenTagId == tagId )
			{
				if ( reset == true ) {
					tweener.ResetToBeginning();
				}

				tweener.enabled = true;
				tweener.method = playMethod;
				tweener.PlayForward();
			}
		}
	}

	protected TweenPosition GetPosTweenTagId( string tagId )
	{
		// Returns the first position tweener with the tag, or null if none matches; the three
		// lookups below work the same way.
		foreach ( TweenPosition tweener in tweenPos ){
			if( tweener.tweenTagId == tagId )
			{
				return tweener;
			}
		}
		return null;
	}

	protected TweenScale GetScaleTweenTagId( string tagId ) {
		foreach ( TweenScale tweener in tweenScale ) {
			if ( tweener.tweenTagId == tagId ) {
				return tweener;
			}
		}
		return null;
	}

	protected TweenColor GetColorTweenTagId( string tagId ) {
		foreach ( TweenColor tweener in tweenColor ) {
			if ( tweener.tweenTagId == tagId ) {
				return tweener;
			}
		}
		return null;
	}

	protected TweenAlpha GetAlphaTweenTagId( string tagId ) {
		foreach ( TweenAlpha tweener in tweenAlpha ) {
			if ( tweener.tweenTagId == tagId ) {
				return tweener;
			}
		}
		return null;
	}

	/// <summary>
	/// Logs an "Aborted" error only when State.Begin is true, then always returns Yield.
	/// </summary>
	protected StateStack.Result StateAbort()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if( State.Begin == true ) {
			GameHelper.Error( "Aborted" );
		}
		return result;
	}
	
	public void enter() {
		// Enter plays only while hidden; both enter and leave rewind their tweeners before
		// playing.
		if ( isViewFlg == false ) {
			PlayTweenWithTagId( "Enter", true, enterMethod );
			isViewFlg = true;
		}
	}

	public void leave() {
		if( isViewFlg == true ) {
			PlayTweenWithTagId( "Leave", true, leaveMethod );
			isViewFlg = false;
		}
	}
}
