/*
 * Handles the Home button of the monster box and its cost-over and new-flag variants. A tap plays
 * a scale animation, and the real handling runs in the tween's onFinished callback. Party-editing
 * screens first sum the selected party's cost and, if it exceeds the player's cost, show a warning
 * and re-enable the button. Otherwise the switch to HOME either happens at once or is deferred
 * through _goHomeFlag until Update sees ServerLoaded. _btnOn blocks repeat taps while a click is
 * being handled.
 */
using UnityEngine;

namespace Pluto
{
namespace Menu
{
	public class MonsterHomeBtn : MonoBehaviour
	{
		[SerializeField] private string _seName;
		
		private SceneMonsterBox _monsterData;
		
		private bool _btnOn = false;
		
		private bool _goHomeFlag = false;
		
		void Start ()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}

		void Update ()
		{
			// This is the deferred path. Home is entered only after the scene reports
			// ServerLoaded, and the flag is cleared first so it fires once.
			if (_goHomeFlag == true && _monsterData.ServerLoaded == true)
			{
				_goHomeFlag = false;
				_monsterData.SetMaskDisp(true);
				_monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.HOME;
			}
		}
		
		public void OnHomeBtnClick()
		{
			if (_monsterData.TutorialFlag == true){return;}

			if (_btnOn == true){return;}

			_btnOn = true;
			TweenScale ts = _monsterData.SetBtnClickAnime(this.gameObject, true);
			EventDelegate.Add(ts.onFinished, OnHomeBtnClickEnd);
			_monsterData.SePlay(_seName);
			GameHelper.Log("push home start");
		}
		
		void OnHomeBtnClickEnd()
		{
			if (_btnOn != true){return;}

			GameHelper.Log("push home end");
			_monsterData.SetMaskDisp(false);

			SceneMonsterBox monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			if (monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS)
			{
				long totalCost;
				
				// Sums the Cost of slots 0–4 of team SelectPartyId, where empty (null) slots add
				// nothing. For example, costs 10, 15, empty, 20, 5 give 50, which is over a player
				// cost of 45 and shows the WarningCostOver warning.
				for (int i = 0; i <= 2; i++)
				{
					totalCost = 0;
					
					for (int j = 0; j < 5; j++)
					{
						Pluto.Model.Monster partyMonster = Director.GameData.GetTeamMonsterAt(_monsterData.SelectPartyId, j);
						
						if (partyMonster != null)
						{
							totalCost += partyMonster.Cost;
						}
					}
					
					if (totalCost > UniqueComponent<gv>.Instance.My.Cost)
					{
						_btnOn = false;
						monsterData.WarningDisp(true, "WarningCostOver");
						return;
					}
				}
			}
			else if (monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_SEL)
			{
				long totalCost;

				for (int i = 0; i <= 2; i++)
				{
					totalCost = 0;
					
					for (int j = 0; j < 5; j++)
					{
						Pluto.Model.Monster partyMonster = Director.GameData.GetTeamMonsterAt(_monsterData.SelectPartyId, j);
						
						if (partyMonster != null)
						{
							totalCost += partyMonster.Cost;
						}
					}
					
					
					if (totalCost > UniqueComponent<gv>.Instance.My.Cost)
					{
						_btnOn = false;
						monsterData.WarningDisp(true, "WarningCostOver");
						return;
					}
				}
				// _btnOn is left true on the deferred paths, so further taps stay ignored.
				_goHomeFlag = true;
				return;
			}
			else if (monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL ||
					 monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_BASESEL ||
					 monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_BASESEL ||
					 monsterData.NowRootId == SceneMonsterBox.MONSTERBOX_ROOT_ID.SELL_MONSTER)
			{
				_goHomeFlag = true;
				return;
			}
			// This path is reached by PARTY_DETAILS within cost and by any root not listed above;
			// both switch to HOME at once.
			_btnOn = false;
			_monsterData.SetMaskDisp(true);
			monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.HOME;
		}
		
		public void OnCostOverHomeBtnClick()
		{
			if (_btnOn == true){return;}

			TweenScale ts = _monsterData.SetBtnClickAnime(this.gameObject, true);
			EventDelegate.Add(ts.onFinished, OnCostOverHomeBtnClickEnd);
			_btnOn = true;
		}

		void OnCostOverHomeBtnClickEnd()
		{
			if (_btnOn != true){return;}

			_monsterData.SetMaskDisp(false);
			SceneMonsterBox monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			long totalCost;
			// Same cost rule as in OnHomeBtnClickEnd. Passing it switches to HOME immediately,
			// without waiting for ServerLoaded.
			for (int i = 0; i < 3; i++)
			{
				totalCost = 0;
				
				for (int j = 0; j < 5; j++)
				{
					Pluto.Model.Monster partyMonster = Director.GameData.GetTeamMonsterAt(_monsterData.SelectPartyId, j);
					
					if (partyMonster != null)
					{
						totalCost += partyMonster.Cost;
					}
				}
				
				
				if (totalCost > UniqueComponent<gv>.Instance.My.Cost)
				{
					_btnOn = false;
					monsterData.WarningDisp(true, "WarningCostOver");
					return;
				}
			}

			_btnOn = false;
			_monsterData.SetMaskDisp(true);
			monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.HOME;
		}
		
		public void OnCostOverMemberSelHomeBtnClick()
		{
			if (_btnOn == true){return;}

			TweenScale ts = _monsterData.SetBtnClickAnime(this.gameObject, true);
			EventDelegate.Add(ts.onFinished, OnCostOverMemberSelHomeBtnClickEnd);
			_btnOn = true;
		}
		
		void OnCostOverMemberSelHomeBtnClickEnd()
		{
			if (_btnOn != true){return;}

			_monsterData.SetMaskDisp(false);
			SceneMonsterBox monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

			long totalCost;
			
			for (int i = 0; i < 3; i++)
			{
				totalCost = 0;
				
				for (int j = 0; j < 5; j++)
				{
					Pluto.Model.Monster partyMonster = Director.GameData.GetTeamMonsterAt(_monsterData.SelectPartyId, j);
					
					if (partyMonster != null)
					{
						totalCost += partyMonster.Cost;
					}
				}
				
				
				if (totalCost > UniqueComponent<gv>.Instance.My.Cost)
				{
					_btnOn = false;
					monsterData.WarningDisp(true, "WarningCostOver");
					return;
				}
			}

			// Unlike the other cost-over handler, passing here defers the switch through
			// _goHomeFlag and re-enables the button.
			_btnOn = false;
			_goHomeFlag = true;
		}
		
		public void OnNewFlagHomeBtnClick()
		{
			if (_btnOn == true){return;}

			TweenScale ts = _monsterData.SetBtnClickAnime(this.gameObject, true);
			EventDelegate.Add(ts.onFinished, OnNewFlagHomeBtnClickEnd);
			_btnOn = true;
		}

		void OnNewFlagHomeBtnClickEnd()
		{
			if (_btnOn != true){return;}

			_monsterData.SetMaskDisp(false);
			// The new-flag path does no cost check and always waits for ServerLoaded.
			_goHomeFlag = true;
			_btnOn = false;
		}
		
		public void OnNoTapCheck(bool isPressed)
		{
			TapReaction tr = GetComponent<TapReaction>();

			// In the tutorial, the TapReaction is fully enabled instead of receiving press
			// tracking. After a click is accepted, presses are no longer forwarded.
			if (_monsterData.TutorialFlag == true)
			{
				tr.SetAllEnable();
				return;
			}

			if (_btnOn == true){return;}

			tr.SetPressCheck(isPressed);
		}
		
		public void OnNoGragOutCheck()
		{
			TapReaction tr = GetComponent<TapReaction>();

			if (_monsterData.TutorialFlag == true)
			{
				tr.SetAllEnable();
				return;
			}

			if (_btnOn == true){return;}
			
			// Drag-out is forwarded only outside the tutorial and while no click is pending, the
			// same gating as OnNoTapCheck.
			tr.SetDragOut();
		}
		
	}
}
}
