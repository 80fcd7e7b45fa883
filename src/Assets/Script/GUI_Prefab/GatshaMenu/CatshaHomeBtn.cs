/*
 * Handles the gatsha home button. A click plays a scale tween and a sound, and when the tween
 * finishes the scene's root_id is set to HOME. _btnOn blocks repeat clicks between the click and
 * the end of the tween, and tutorial flags in GatshaData limit when the button responds.
 */
using UnityEngine;

namespace Pluto.Gatsha
{
	/// <summary>
	/// ガチャホームボタン処理.
	/// </summary>
	public class CatshaHomeBtn : MonoBehaviour 
	{

		private GatshaData		_gatshaData;
		private	bool			_btnOn;
		
		[SerializeField]
		private string _seName;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		}
	
		/// <summary>
		/// ホームボタンをクリックした際の処理
		/// トップ画面へ戻る
		/// </summary>
		public void OnHomeBtnClick()
		{
			// During the home tutorial a click does nothing. During the general tutorial a click
			// is accepted only on the GATSHA_TOP screen.
			if(_gatshaData.TutorialHomeFlag){
				return;
			}
			
			if(_gatshaData.TutorialFlag){
				SceneGatsha gatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
				
				if(gatsha.root_now_id != SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP){
					return;
				}
			}
			
			if(_btnOn){
				return;
			}
			
			TweenScale tween = _gatshaData.SetBtnClickAnime(gameObject);
			
			tween.ResetToBeginning();
			tween.PlayForward();
			// OnHomeBtnClickEnd is registered on the tween's onFinished, so the screen change
			// waits for the click animation.
			EventDelegate.Add(tween.onFinished, OnHomeBtnClickEnd);
			
			_gatshaData.SePlay(_seName);
			
			_btnOn = true;
		}
		
		/// <summary>
		/// ホームボタンをクリックした後の処理.
		/// </summary>
		private void OnHomeBtnClickEnd(){
			// Acts only while a click is pending, then clears _btnOn so the next click is
			// accepted.
			if(_btnOn){
				_gatshaData.SetMaskDisp(true);
				SceneGatsha gatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
				
				//トップ画面に戻る
				gatsha.root_id = SceneGatsha.GATSHA_ROOT_ID.HOME;
			
				_btnOn = false;
			}
		}
		
		/// <summary>
		/// タップリアクション切り分け
		/// </summary>
		public void OnNoTapCheck(bool isPressed)
		{
			TapReaction tapReaction = gameObject.GetComponent<TapReaction>();
			
			// In the home tutorial, taps only re-enable the tap reactions when the screen is not
			// GATSHA_TOP. Otherwise press and drag-out are forwarded unless a click is pending.
			if(_gatshaData.TutorialHomeFlag){
				SceneGatsha	scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
				
				if(scene.root_now_id != SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP){
					tapReaction.SetAllEnable();
				}
				return;
			}
			
			if(_btnOn){
				return;
			}
			
			tapReaction.SetPressCheck(isPressed);
		}
		
		/// <summary>
		/// タップ状態解除.
		/// </summary>
		public void OnNoGragOutCheck(){
			TapReaction tapReaction = gameObject.GetComponent<TapReaction>();
			
			if(_gatshaData.TutorialHomeFlag){
				SceneGatsha	scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
				
				if(scene.root_now_id != SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP){
					tapReaction.SetAllEnable();
				}
				return;
			}
			
			if(_btnOn){
				return;
			}
			tapReaction.SetDragOut();
		}
	}
}
