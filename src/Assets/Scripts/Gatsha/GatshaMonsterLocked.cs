/*
 * Handles a click on a lock button by playing the scale tween from GatshaData and the configured
 * sound. When the tween finishes, it clears the mask, records this object as LockedBtnObj and
 * calls OnServerChangeMonsterFlag.
 */
using UnityEngine;


using Pluto.Model;
using Pluto.Menu;
using Pluto.Engine;

public class GatshaMonsterLocked : MonoBehaviour {
	private	GatshaData	_gatshaData;

	[SerializeField]
	private	string		_seName;

	private void Start() {
		_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	//ボタンクリック
	public void OnBtnClick() {
		TweenScale	tween = _gatshaData.SetBtnClickAnime( gameObject );
		tween.ResetToBeginning();
		tween.PlayForward();

		EventDelegate.Add( tween.onFinished , this.OnBtnClickEnd );

		_gatshaData.SePlay( _seName );
	}

	//ボタンクリック終了
	private void OnBtnClickEnd() {
		_gatshaData.SetMaskDisp( false );
		_gatshaData.LockedBtnObj = gameObject;

		_gatshaData.OnServerChangeMonsterFlag();
	}
}
