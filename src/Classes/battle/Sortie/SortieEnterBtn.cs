/*
 * Handles the sortie enter button. A tap plays the shared click-scale tween and sound effect. When
 * the tween finishes, the chosen party and helper are written into the mission info and the sortie
 * menu is routed to the battle check, or a box-full warning is shown instead. _btnOn is set at tap
 * time and cleared at the end of the callback, so taps that arrive during the tween are dropped.
 * Taps are also ignored while the party scroll view is missing or its SpringPanel is still
 * running, and the two check methods pass press and drag-out events to TapReaction under those
 * same conditions.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;


	public class SortieEnterBtn : MonoBehaviour {
		private SortieData _sortieData;
		private bool _btnOn = false;
		private GameObject _scrollViewObj = null;

		[SerializeField]
		private GameObject _naviIconObj;	// ナビアイコンのオブジェクト

		[SerializeField]
		private string _seName;				// タップしたときになるSEの名前


		private void Start()
		{
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
		}

		public void OnEnterBtn()
		{
			// SortieData is looked up again on every tap instead of relying only on the reference
			// cached in Start.
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			_scrollViewObj = GameObject.Find("PartyScrollView");		// Scroll View

			if(_scrollViewObj == null)
			{
				return;
			}

			if(_btnOn)
			{
				return;
			}


			// Party View
			if(_scrollViewObj.GetComponent<SpringPanel>() == null || !_scrollViewObj.GetComponent<SpringPanel>().enabled)
			{
				// The tap only counts when the scroll view has no SpringPanel or it is disabled,
				// that is, when the party list is not still sliding into place.
				TweenScale btnScale = _sortieData.SetBtnClickAnime(this.gameObject);
				btnScale.ResetToBeginning();
				btnScale.PlayForward();

				// OnEnterBtnEnd runs when the scale tween finishes. It checks _btnOn, so a
				// callback with no pending tap does nothing.
				EventDelegate.Add(btnScale.onFinished, this.OnEnterBtnEnd);
				_sortieData.SePlay(_seName);
				_btnOn = true;
			}
		}

		private void OnEnterBtnEnd()
		{
			if(!_btnOn)
			{
				return;
			}


			if(_naviIconObj != null)
			{
				NaviIconCreate naviIconCreate = _naviIconObj.GetComponent<NaviIconCreate>();
				naviIconCreate.SetNaviIconEnd();
			}

			// Sortie goes ahead only while the owned monster count is below MaxMonsterBoxCount.
			// For example, with 100 slots and 100 monsters, the else branch shows the
			// WarningBoxExcess dialog, whose buttons are handled by WarningBtnBoxExcess.
			if(Director.GameData.Monsters.Count < UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount)
			{
				if(Director.PrevScene == "RaidMenu")
				{
					// レイドならここで送信値確定
					Director.GameData.MissionInfo.PartyNo = _sortieData.SelectPartyId;
					// SelectAssistant must be set at this point, because its baseData.UserId is
					// read to fill FriendUserId.
					Director.GameData.MissionInfo.FriendUserId = _sortieData.SelectAssistant.baseData.UserId;

					SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
					sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.BATTLE_CHECK;
				}
				else
				{
					// RaidでもNormalでも送信値は同じ
					Director.GameData.MissionInfo.PartyNo = _sortieData.SelectPartyId;
					Director.GameData.MissionInfo.FriendUserId = _sortieData.SelectAssistant.baseData.UserId;
					SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
					sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.BATTLE_CHECK;
				}
			}
			else
			{
				SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
				sortie.WarningDisp(true, "WarningBoxExcess");
				_sortieData.SetMaskDisp(false);
			}

			// Cleared on both the sortie and the warning path, so the button accepts a new tap
			// after the warning closes.
			_btnOn = false;
		}


		/**
		 * ボタンタップしたら他の部分はタップしてません(_ev_058)※ホールドアイコンによってP押し判定が発生した時用
		 */
		public void OnNoTapCheck(bool isPressed)
		{
			TapReaction btnTapReaction = this.GetComponent<TapReaction>();		// P呼び出しの場所を作るために、ボタンにもTAPリアクションを付けました

			// Party View
			_scrollViewObj = GameObject.Find("PartyScrollView");		// Scroll View
			// The press state is left alone while the scroll view is absent or its SpringPanel is
			// still enabled, the same conditions OnEnterBtn uses to reject a tap.
			if(_scrollViewObj == null)
			{
				return;
			}
			if(_scrollViewObj.GetComponent<SpringPanel>() != null && _scrollViewObj.GetComponent<SpringPanel>().enabled)
			{
				return;
			}



			btnTapReaction.SetPressCheck(isPressed);
		}

		/**
		 * ボタンをドラッグアウトしてたら、他の部分はタップしてません(_ev_058)※ドラッグアウトしてもOnpressが呼ばれる(Releaseが呼ばれない)問題対策
		 */
		public void OnNoGragOutCheck()
		{
			TapReaction btnTapReaction = this.GetComponent<TapReaction>();		// P呼び出しの場所を作るために、ボタンにもTAPリアクションを付けました

			// Party View
			_scrollViewObj = GameObject.Find("PartyScrollView");		// Scroll View
			// Same scroll-view conditions as OnNoTapCheck, applied to the drag-out notice.
			if(_scrollViewObj == null)
			{
				return;
			}
			if(_scrollViewObj.GetComponent<SpringPanel>() != null && _scrollViewObj.GetComponent<SpringPanel>().enabled)
			{
				return;
			}


			btnTapReaction.SetDragOut();
		}
	}
}
