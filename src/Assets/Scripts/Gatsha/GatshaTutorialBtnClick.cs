/*
 * Forwards press and drag-out events to a TapReaction, except during the tutorial before
 * TutorialGatshaFlag is set, when every tap is enabled instead. The press handler uses _btnObj's
 * TapReaction and the drag-out handler uses this object's own. Without one, nothing happens.
 */
using UnityEngine;


public class GatshaTutorialBtnClick : MonoBehaviour {

	[SerializeField]
	private	GameObject	_btnObj;

	private GatshaData _gatshaData;

	private void Start() {
		_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	//基本的に押せる
	public void OnNoTapCheck( bool isPressed ) {
		TapReaction tapData = _btnObj.GetComponent<TapReaction>();
		if( tapData == null ) {

			return;
		}
        
		if( _gatshaData.TutorialFlag == true && _gatshaData.TutorialGatshaFlag == false ) {
			tapData.SetAllEnable();
		}
		else {
			tapData.SetPressCheck( isPressed );
		}
	}

	//基本的に押せる
	public void OnNoGragOutCheck() {
		TapReaction tapData = GetComponent<TapReaction>();
		if( tapData == null ) {
			return;
		}
        
		if( _gatshaData.TutorialFlag == true && _gatshaData.TutorialGatshaFlag == false ) {
			tapData.SetAllEnable();
		}
		else {
			tapData.SetDragOut();
		}
	}
}
