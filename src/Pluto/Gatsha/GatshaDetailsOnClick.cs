/*
 * Handles three button clicks through the GatshaData object found in Start, which must run before
 * any click; each click plays a scale tween on this button and a sound effect. The back button
 * waits for its tween to end, then sets the SceneGatsha root id to DETAILS, destroys the detail
 * monster object and raises the icon update flag. Redraw does the same immediately, using
 * GATSHA_DIRECT.
 */
using UnityEngine;

namespace Pluto.Gatsha{
	public class GatshaDetailsOnClick : MonoBehaviour {

		private GatshaData _gatshaData;
		[SerializeField] string _seName;

		/// <summary>
		/// Set by a back click and cleared when its tween ends, so clicks during the animation are
		/// ignored.
		/// </summary>
		private bool _btnOn = false;
			
		// Use this for initialization
		void Start () {
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		}
		
		public void OnBackBtnClick(){
			if ( _btnOn ){ return; }
			TweenScale tw = _gatshaData.SetBtnClickAnime( gameObject );
			tw.ResetToBeginning();
			tw.PlayForward();
			// The scene change waits until the tween finishes.
			EventDelegate.Add(tw.onFinished, OnBackBtnClickEnd);
			_gatshaData.SePlay( _seName );
			_btnOn = true;
		}

		private void OnBackBtnClickEnd(){
			if ( !_btnOn ){ return; }
			SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
			scene.root_id = SceneGatsha.GATSHA_ROOT_ID.DETAILS;
			if( _gatshaData.DetaileMonsterObj != null ){
				GameObject.DestroyImmediate( _gatshaData.DetaileMonsterObj, true );
				_gatshaData.DetaileMonsterObj = null;
			}
			_gatshaData.IconUpdateFlag = true;
			_btnOn = false;
		}

		public void OnDrawDecisionBtnClick(){
			// The flag blocks repeat clicks and is not reset here.
			if ( _gatshaData.TutorialDrawDecision ) { return; }
			TweenScale tw = _gatshaData.SetBtnClickAnime( gameObject );
			tw.ResetToBeginning();
			tw.PlayForward();
			_gatshaData.TutorialDrawDecision = true;
			_gatshaData.SePlay( _seName );
		}

		public void OnReDrawBtnClick(){
			SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
			// Acts only while no route is pending, so a second click after the root id is set does
			// nothing.
			if ( scene.root_id != SceneGatsha.GATSHA_ROOT_ID.NONE ){ return; }
			TweenScale tw = _gatshaData.SetBtnClickAnime( gameObject );
			tw.ResetToBeginning();
			tw.PlayForward();
			scene.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_DIRECT;
			if( _gatshaData.DetaileMonsterObj != null ){
				GameObject.DestroyImmediate( _gatshaData.DetaileMonsterObj, true );
				_gatshaData.DetaileMonsterObj = null;
			}
			_gatshaData.IconUpdateFlag = true;
			_gatshaData.SePlay( _seName );
		}
	}
}
