/*
 * Opens the monster details view after an icon is held for _IntervalAction seconds without its
 * scroll view moving. OnPress records the press, a deadline and the scroll position. Update fires
 * once the deadline passes, and cancels the hold if the scroll view moves more than one unit.
 * Presses are ignored during the tutorial. MonsterData can be set before Start; otherwise Start
 * finds it, and each unassigned serialized reference falls back to a component on this object.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		[RequireComponent (typeof (UIButton))]
		public class WhHoldPressBtn : MonoBehaviour { 

			[SerializeField] private MonsterIconData _iconData;
			[SerializeField] private TapReaction _tapReaction;
			[SerializeField] private UIDragScrollView _drag;
			/// <summary>
			/// Measured against Time.realtimeSinceStartup, so Time.timeScale does not affect it.
			/// </summary>
			[SerializeField] private float _IntervalAction = 0.5f; 
			[SerializeField] private string _seName = string.Empty;

			private SceneMonsterBox _monsterData;
			private float _nextTime;
			private bool _pressed;
			private bool _pressNotScroll = true;
			private Vector3 _scrollPos = Vector3.zero;

			public SceneMonsterBox MonsterData {
				get { return _monsterData;}
				set { _monsterData = value; }
			}

			public bool Pressed {
				get { return _pressed; }
			}
			
			void Start() {
				if(_monsterData == null) {
					_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				}
				
				if(_iconData == null) {
					_iconData = GetComponent<MonsterIconData>();
				}
				
				if(_tapReaction == null) {
					_tapReaction = GetComponent<TapReaction>();
				}

				if(_drag == null) {
					_drag = GetComponent<UIDragScrollView>();
				}
			}

			void Update() {
				// _pressed is cleared before the call, so a hold fires once per press. A press at
				// 10.0 with the default 0.5 fires on the first frame after 10.5.
				if (_pressed && _pressNotScroll && _nextTime < Time.realtimeSinceStartup) {
					_nextTime = Time.realtimeSinceStartup + _IntervalAction;
					_pressed = false;
					ReturnMonsterDetailsBtnClickHp();
				}
				// This check runs after the deadline test, so movement in the same frame the
				// deadline passes does not cancel the hold.
				if(_pressed && _pressNotScroll && _drag != null && _drag.scrollView != null) {
					if((_drag.scrollView.transform.localPosition - _scrollPos).magnitude > 1.0f) {
						_pressNotScroll = false;
					}
				}
			}

			void OnPress(bool pressed) {
				if(_monsterData.TutorialFlag) {
					_pressed = false;
					return;
				}
				// A release leaves _pressed and _pressNotScroll false, so Update will not fire
				// even though the deadline is reset below.
				_pressNotScroll = false;
				if(pressed) {
					_pressNotScroll = true;
					if(_drag != null && _drag.scrollView != null) {
						_scrollPos = _drag.scrollView.transform.localPosition;
					}
				}
				_pressed = pressed;
				_nextTime = Time.realtimeSinceStartup + _IntervalAction;
			}

			public void ReturnMonsterDetailsBtnClickHp() {
				if(_tapReaction != null) {
					_tapReaction.SetRelease();
				}

				TweenScale tween = _monsterData.SetBtnClickAnime(gameObject, true);
				// Restarts the scale tween from its start, so the click animation replays on each
				// hold.
				tween.ResetToBeginning();
				tween.PlayForward();
				
				if(_iconData.BaseMonster != null) {
					_monsterData.SePlay(_seName);
				}
				_monsterData.SetMaskDisp(false);
				
				//アイコンタップから遷移してきたときのみ表示
				if(_iconData.BaseMonster != null) {
					// Without a BaseMonster, only the tap release, the tween and the mask removal
					// happen.
					_monsterData.DetaileMonsterIconObj = gameObject;
					_monsterData.DetailsMonster = _iconData.BaseMonster;
					_monsterData.PowerUpResultFlag = true;
					_monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS;
				}
			}
		}
	}
}
