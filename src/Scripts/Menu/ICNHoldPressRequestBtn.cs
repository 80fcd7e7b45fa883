/*
 * Turns a press held without scrolling into a details action for one friend request cell. OnPress
 * records the scroll view position and arms a timer; Update fires ReturnMonsterDetailsBtnClick
 * once the interval passes, unless the press ended or the scroll view moved. That method plays the
 * shared click tween, and when it finishes ReturnMonsterDetailsBtnClickEnd copies the matching
 * request from SortFriendRequestList into FriendMenuData's Info fields and sets the scene's
 * root_id.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Network;
namespace Pluto.Menu
{
	[RequireComponent(typeof(UIButton))]
	public class ICNHoldPressRequestBtn : MonoBehaviour {

		private GameObject parent;
		private FriendMenuData _friendmenuData;

		/// <summary>
		/// Seconds the press must last before the action fires, measured on real time so
		/// Time.timeScale does not affect it.
		/// </summary>
		[SerializeField] private float _IntervalAction = 0.5f;
		[SerializeField] string _seName;

		private float _NextTime;
		private bool  _Pressed;
		/// <summary>
		/// Cleared on release or once the scroll view moves during a press, which cancels the
		/// pending hold action.
		/// </summary>
		private bool  _pressNotScroll = true;
		private Vector3 _scrollPos = new Vector3();

		void Awake()
		{
			parent = this.transform.parent.gameObject;
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		// アクセサ
		public bool Pressed
		{
			get { return _Pressed; }
		}
		void Update()
		{
			if (_Pressed && _pressNotScroll && _NextTime < Time.realtimeSinceStartup)
			{
				// Example: with the default 0.5 interval, a press at 10.0 s fires on the first
				// frame after 10.5 s.
				_NextTime = Time.realtimeSinceStartup + _IntervalAction;
				
				// Down判定を取らないため、一度離した扱いにして
				// もう一度押してこなければいけない状況を作る
				_Pressed = false;

				ReturnMonsterDetailsBtnClick();
			}

			if (_Pressed && _pressNotScroll)
			{
				UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();
				if (dragScrollView != null && dragScrollView.scrollView != null)
				{
					// Only X and Y are compared; any change from the position saved on press
					// counts as a scroll.
					if (_scrollPos.x != dragScrollView.scrollView.transform.localPosition.x || _scrollPos.y != dragScrollView.scrollView.transform.localPosition.y)
					{
						_pressNotScroll = false;
					}
				}
			}
		}
		private void OnPress(bool pressed)
		{
			UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();

			if (pressed)
			{
				if (dragScrollView != null && dragScrollView.scrollView != null)
				{
					_pressNotScroll = true;
					_scrollPos.x = dragScrollView.scrollView.transform.localPosition.x;
					_scrollPos.y = dragScrollView.scrollView.transform.localPosition.y;
				}
				else
				{
					// Without a scroll view there is nothing to compare against, so the press can
					// only be cancelled by release.
					_pressNotScroll = true;
				}
			}
			else
			{
				_pressNotScroll = false;
			}

			_Pressed = pressed;
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
		}

		public void ReturnMonsterDetailsBtnClick()
		{
			TapReaction _tapReaction = GetComponent<TapReaction>();
			if (_tapReaction != null) {
				_tapReaction.SetRelease();
			}
			_friendmenuData.DetailUpdateFlag = true;

			TweenScale _tweenscale = _friendmenuData.SetBtnClickAnime(this.gameObject);
			_tweenscale.ResetToBeginning();
			_tweenscale.PlayForward();	//アニメ再生(順再生)
			EventDelegate.Add(_tweenscale.onFinished,ReturnMonsterDetailsBtnClickEnd);
		}

		public void ReturnMonsterDetailsBtnClickEnd()
		{
			//　Maskを非表示にする
			_friendmenuData.SetMaskDisp(false);
			//効果音再生	
			_friendmenuData.SePlay(_seName);
			// CreateCell names cells FriendRequestCell plus an index; skipping those 17 characters
			// leaves the index, e.g. FriendRequestCell3 gives 3, which must still match the sorted
			// list's order.
			string tmpName = parent.name.Substring(17);
			int tmpNameInt = int.Parse(tmpName);

			_friendmenuData.InfoFriendCode       = _friendmenuData.SortFriendRequestList[tmpNameInt].FriendCode;
			_friendmenuData.InfoFriendName       = _friendmenuData.SortFriendRequestList[tmpNameInt].Name;
			_friendmenuData.InfoFriendMessage    = _friendmenuData.SortFriendRequestList[tmpNameInt].Message;
			_friendmenuData.InfoFriendLevel      = _friendmenuData.SortFriendRequestList[tmpNameInt].Level;
			_friendmenuData.InfoFriendRank       = _friendmenuData.SortFriendRequestList[tmpNameInt].PartyRank;
			_friendmenuData.InfoFriendIsFriend   = _friendmenuData.SortFriendRequestList[tmpNameInt].IsFriend;
			
			_friendmenuData.InfoLeaderMonsterModelId = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderMonsterModelId;
			_friendmenuData.InfoLeaderName           = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderName;
			_friendmenuData.InfoLeaderLevel          = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderLevel;
			_friendmenuData.InfoLeaderRarity         = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderRarity;
			_friendmenuData.InfoLeaderType           = (long)_friendmenuData.SortFriendRequestList[tmpNameInt].LeaderType;
			_friendmenuData.InfoLeaderHp             = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderHp;
			_friendmenuData.InfoLeaderAtk            = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderAttack;
			_friendmenuData.InfoLeaderCost           = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderCost;
			_friendmenuData.InfoLeaderAttackSkillId = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderSkillName;
			_friendmenuData.InfoLeaderAttackDescription = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderSkillDescription;
			_friendmenuData.Infoleader_tapskill_id = _friendmenuData.SortFriendRequestList[tmpNameInt].TapSkillId;
			_friendmenuData.Infoleader_LeaderSkillEffectValue = _friendmenuData.SortFriendRequestList[tmpNameInt].LeaderSkillEffectValue;
			
			SceneFriendMenu _scenefriendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			_scenefriendmenu.root_id = 0x04;
		}
	}
}
