/*
 * Slides the panel that holds this button between two local positions, and resets the chosen
 * skill-up materials. Both actions run only after the click scale tween from SetBtnClickAnime
 * finishes. Each slide flips _btnFlag, so successive clicks alternate direction, set the button's
 * z rotation to 270 or 90, and hide or show the sibling RecommendBtn. Reset clears the selection
 * state on the SceneMonsterBox found in Start and raises its update flags.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class SkillUpMatSelInfoBtn : MonoBehaviour {
			[SerializeField] private string _seName;
			
			/// <summary>
			/// Starts false, so the first click takes the else branch: the panel snaps to
			/// _endSlidPos and tweens to _startSlidPos.
			/// </summary>
			private bool _btnFlag;
			private SceneMonsterBox _monsterData;
			/// <summary>
			/// Added to both y targets only when Director.ScreenHeight is exactly 768; on any other
			/// height the offset is 0.
			/// </summary>
			private float _ipadOfsY = -60.0f;
			[SerializeField] private Vector3 _startSlidPos = new Vector3(0.0f, 0.0f, 0.0f);
			[SerializeField] private Vector3 _endSlidPos = new Vector3(0.0f, 0.0f, 0.0f);

			void Start () {
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
			
			public void SlidInfoBtnClick() {
				TweenScale tween = _monsterData.SetBtnClickAnime(gameObject, true);
				
				// EventDelegate.Set replaces the handlers on onFinished rather than appending, so
				// only this end callback runs when the tween completes.
				EventDelegate.Set(tween.onFinished, SlidInfoBtnClickEnd);
			}
			
			private void SlidInfoBtnClickEnd() {
				_monsterData.SetMaskDisp(false);
				
				GameObject parentObj = transform.parent.gameObject;
				Vector3 pos = parentObj.transform.localPosition;
				Vector3 angle = transform.localEulerAngles;
				
				if(_btnFlag == true) {
					parentObj.transform.FindChild("RecommendBtn").gameObject.SetActive(false);
					// The panel is snapped to the tween's start first, and the tween's from reads
					// that snapped position. For example, a start y of 100 on a 768-high screen
					// jumps the panel to 40 before it moves toward the end point.
					pos = _startSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0.0f;
					parentObj.transform.localPosition = pos;
					angle.z = 270;
					transform.localEulerAngles = angle;
					pos = _endSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0.0f;
					TweenPosition tween = TweenPosition.Begin(parentObj, 0.2f, pos);
					tween.from = parentObj.transform.localPosition;
					tween.method = UITweener.Method.EaseIn;
					_btnFlag = false;
				} else {
					parentObj.transform.FindChild("RecommendBtn").gameObject.SetActive(true);
					pos = _endSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0.0f;
					parentObj.transform.localPosition = pos;
					angle.z = 90;
					transform.localEulerAngles = angle;
					pos = _startSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0.0f;
					TweenPosition tween = TweenPosition.Begin(parentObj, 0.2f, pos);
					tween.from = parentObj.transform.localPosition;
					tween.method = UITweener.Method.EaseIn;
					_btnFlag = true;
				}
				
			}

			public void ResetInfoBtnClick() {
				TweenScale tween = _monsterData.SetBtnClickAnime(gameObject, true);
				
				EventDelegate.Set(tween.onFinished, ResetInfoBtnClickEnd);
				
				_monsterData.SePlay(_seName);
			}
			
			private void ResetInfoBtnClickEnd() {
				_monsterData.SetMaskDisp(false);
				
				MonsterBoxCommon common = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();

				// Each material icon gets its default look and a TargetListId of -1 before
				// SelectNumObj is cleared, because that list is the only path to the icons here.
				foreach(GameObject obj in _monsterData.SelectNumObj) {
					common.MonsterIconSetDefault(obj);
					obj.GetComponent<SkillUpMatSelSetIcon>().TargetListId = -1;
				}
					
				_monsterData.MonsterMatUpdateFlag = true;
				_monsterData.SelectMonsters.Clear();
				_monsterData.SelectNumObj.Clear();
				_monsterData.NeedCoinNum = 0;
				_monsterData.GetHpUp = _monsterData.GetAtkUp = 0;
				_monsterData.GetHpAdd = _monsterData.GetAtkAdd = 0;
				_monsterData.PowerUpMatUpdateFlag = true;
			}
		}
	}
}
