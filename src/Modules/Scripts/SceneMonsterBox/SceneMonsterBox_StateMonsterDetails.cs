/*
 * Runs the monster-box screens for monster details, power-up base selection, its confirm overlay,
 * power-up confirmation, material selection, direct power-up and the power-up result, as state
 * functions called repeatedly by a state stack. Most of them step the shared _sceneId through
 * FadeIn (wait for server data, activate a root object, look up its MainContent and button
 * children and start their tweens), MainLoop (wait for root_id to leave NONE) and FadeOut (wait
 * for tweens, then Swap to the state root_id names). _monsterbox_bef_root_id records the screen
 * just left, so the next state can choose which buttons to animate in. root_id is reset to NONE
 * after each transition.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public partial class SceneMonsterBox :
		Pluto.Network.ChangeMonsterFlagListener.IEventListener	,
		Pluto.Network.ChangePartyListener.IEventListener		,	
		Pluto.Network.EvolveMonsterListener.IEventListener		,
		Pluto.Network.GetMonsterGrowthListener.IEventListener	,
		Pluto.Network.GetMonsterLibraryListener.IEventListener  ,
		Pluto.Network.SellMonsterListener.IEventListener        ,
		Pluto.Network.StrengthenMonsterListener.IEventListener  ,
		Pluto.Network.StrengthenSkillListener.IEventListener    ,
		Pluto.Network.TutorialListener.IEventListener   		,				
		Pluto.Network.DB.IGetMonsterListener   					,
		Pluto.Network.DB.IGetMonsterListListener 				,
		Pluto.Network.DB.IGetQuickMonsterListener 				,
		Pluto.Network.DB.IGetPartyListener 						,
		Pluto.Network.DB.IGetItemListener 						,
		Pluto.Network.DB.IGetItemListListener					,
		Pluto.Network.DB.IGetEventInfoListener					
	{
		#region 詳細
		/// <summary>
		/// On entry, loads the model of the detailed monster if there is one, and pushes a library
		/// fetch when arriving from the illustrated list. Fade-in waits for both server data and
		/// _monsterLoadFlag. On exit it swaps back to whichever state _monsterbox_bef_root_id
		/// names, so details returns to its caller.
		/// </summary>
		StateStack.Result StateMonsterDetails_()
		{
			StateStack.Result result = StateStack.Result.Yield;

			if(State.Begin)
			{
				// Records whether a load or a push was started on this entry; if so, the method
				// returns before the fade-in checks run.
				bool flag = false;

				if(_monsterData.DetailsMonster !=null)
				{
					_monsterIdList.Add(_monsterData.DetailsMonster.MonsterModelId);
					MonsterObjLoad();
					flag = true;
				}
				else
				{
					// With no monster to show, nothing is loaded, so the flag is set here directly
					// and the fade-in check can pass on server data alone.
					_monsterLoadFlag = true;
				}

				// Only this path returns Continue. A non-null DetailsMonster reached from
				// MONSTER_MENU returns Yield after starting the load, while from ILLUSTRATED_SEL
				// the result is Continue after the push.
				if (_monsterbox_bef_root_id == MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL)
				{
					PushStateGetDetailsMonsterLibrary_();	
					flag = true;
					result = StateStack.Result.Continue;
				}

				if (flag)
				{
					return result;
				}
			}

			if(_sceneId == SceneMode.FadeIn)
			{
				// Both conditions must hold; _monsterLoadFlag is already true when no monster was
				// given.
				if(_monsterData.ServerLoaded && _monsterLoadFlag)
				{
					LoadingDeactivate();
					NowRootId					= MONSTERBOX_ROOT_ID.MONSTER_DETAILS;
					_monsterdetails_root.SetActive(true);										
					_mainContent				= _monsterdetails_root.transform.FindChild	("MainContent")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainBackBtn				= _monsterdetails_root.transform.FindChild	("MainBackBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();					
					_mainContent.						StartMainContent();					
					_mainBackBtn.						StartMainContent();					
					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				// Any non-NONE root_id is a request from the UI. Toggling the lock pushes the
				// flag-change state and keeps this screen up; every other request starts the
				// fade-out.
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{	
					if (root_id == MONSTERBOX_ROOT_ID.LockMonsterToggled)
					{
						PushStateChangeMonsterFlag_();
					}
					else
					{
						_sceneId				= SceneMode.FadeOut;
						_mainContent.			EndMainContent();					
						_mainBackBtn.			EndMainContent();	
					}
					// Clearing root_id after handling stops the same request from being processed
					// again on the next pass.
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
				else
				{
					ObjInCheck();
				}
			}
			else
			{
				// Empty branch: the fade-out waits until both the content and the back button
				// report their tweens finished.
				if(_mainContent.TweenMoveFlag || _mainBackBtn.TweenMoveFlag)
				{
				}
				else
				{
					_monsterdetails_root.SetActive(false);
					_sceneId = SceneMode.FadeIn;				
					
					// Goes back to the state recorded before details opened. A recorded id with no
					// case here leaves the current state unswapped, but the reset below is still
					// pushed.
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:					
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
						State.Swap(StateMonsterBoxPartyDetails_);
						break;
					case MONSTERBOX_ROOT_ID.MEMBER_SEL:
						State.Swap(StateMonsterBoxMemberSel_);
						break;
					case MONSTERBOX_ROOT_ID.MEMBER_CHANGE:
						State.Swap(StateMonsterBoxMemberChange_);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_SEL:
						State.Swap(StatePowerUpBaseSel_);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM:
						State.Swap(StatePowerUpSelConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						State.Swap(StatePowerUpConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_MATSEL:
						State.Swap(StatePowerUpMatSel_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_BASESEL:
						State.Swap(StateEvolveBaseSel_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM:
						State.Swap(StateEvolveConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_RESULT:
						State.Swap(StateEvolveResult_);
						break;
					case MONSTERBOX_ROOT_ID.SELL_MONSTER:
						State.Swap(StateSellMonster_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_ITEMBOX:
						State.Swap(StateEvolveItemBox_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_LIST:
						State.Swap(StateMonsterList_);
						break;
					case MONSTERBOX_ROOT_ID.SKILLUP_BASESEL:
						State.Swap(StateSkillUpBaseSel_);
						break;
					case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
						State.Swap(StateSkillUpConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.SKILLUP_MATSEL:
						State.Swap(StateSkillUpMatSel_);
						break;						
					case MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL:
						State.Swap(StateIllustratedSel_);
						break;
					}
					// The previous id is set to MONSTER_DETAILS so that the state swapped in knows
					// it came from details. For example, StatePowerUpBaseSel_ then restarts its
					// back and sort buttons and calls SetMonsterDetailsIn.
					PushStateNewReset_();
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
					_monsterbox_bef_root_id		= MONSTERBOX_ROOT_ID.MONSTER_DETAILS;
				}
			}
			return result;
		}
		#endregion
		#region 進化合成ベースキャラ選択
		/// <summary>
		/// Base selection for power-up. On first entry, when PushStateNewReset_ reports true, this
		/// pass ends with Continue before any fade logic runs.
		/// </summary>
		StateStack.Result StatePowerUpBaseSel_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			if(State.Begin && PushStateNewReset_()){
				return StateStack.Result.Continue;
			}
			
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_SEL;
					// Switches the shared monster data to the base-selection sort before the list
					// is shown.
					_monsterData.				SortPlace	= SortPlaceMode.PowerUpBase;
					_powerupsel_root.			SetActive	(true);
					_mainContent				= _powerupsel_root	.transform	.FindChild	("MainContent")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainBackBtn				= _powerupsel_root	.transform	.FindChild	("MainBackBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainSortBtn				= _powerupsel_root	.transform	.FindChild	("MainSortBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					// When returning from the confirm overlay, this screen's content and buttons
					// were never ended, so none of them are restarted.
					if(_monsterbox_bef_root_id != MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM)
					{					
						_mainContent			.				StartMainContent();
						// The buttons that slide in depend on the previous screen. From
						// POWERUP_CONFIRM only the sort button restarts, and the back button is
						// left as it is.
						switch(_monsterbox_bef_root_id)
						{
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:					
							_mainBackBtn.			StartMainContent();
							_mainSortBtn.			StartMainContent();
							SetMonsterDetailsIn();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU:					
							_mainBackBtn.			StartMainContent();
							_mainSortBtn.			StartMainContent();
							break;
						case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
							_mainSortBtn.						StartMainContent();
							break;
						}
					}
					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					// Opening the confirm overlay keeps this screen's content in place. Any other
					// target ends the main content; details and home also end the shared home,
					// back, sort and header tweens.
					if(root_id != MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM)
					{
						_mainContent.			EndMainContent();
						switch(root_id)
						{
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.			EndMainContent();
							_mainBackBtn.			EndMainContent();
							_mainSortBtn.			EndMainContent();
							_mainHeader.			EndMainContent();
							
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU:							
							_mainBackBtn.			EndMainContent();
							_mainSortBtn.			EndMainContent();
							break;								
						}
					}
					_sceneId					= SceneMode.FadeOut;				
				}
				else
				{
					ObjInCheck();	
				}
			}
			else
			{
				// Fade-out waits only on the main content and home button tweens.
				if(_mainContent.TweenMoveFlag)
				{
				}
				else if(_mainHomeBtn.TweenMoveFlag)
				{
				}
				else
				{
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.POWERUP_SEL;
					_sceneId = SceneMode.FadeIn;	
					
					// For POWERUP_SELCONFIRM the root stays active, because the overlay state
					// reuses it. For MONSTER_DETAILS no Swap is made here, and
					// SetMonsterDetailsOut is called instead.
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:					
					_powerupsel_root.			SetActive	(false);
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM:
						State.Swap(StatePowerUpSelConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:						
					_powerupsel_root.SetActive	(false);
						SetMonsterDetailsOut();
						break;
					// Hides the home and header buttons, starts loading the HomeMenu level with
					// these timing arguments, and pulls this state off the stack.
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel		("HomeMenu", 0.5f, 1.0f, true);
						State.					Pull			();
					break;								
					}
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		#endregion
		#region 進化合成ベースキャラ選択確認
		/// <summary>
		/// Confirm overlay for the chosen base monster. It reuses the base-selection root and its
		/// children, and once the content tween has stopped it shows the confirm panel and a
		/// backing background over them. It has no State.Begin branch, so fade-in starts on the
		/// first call.
		/// </summary>
		StateStack.Result StatePowerUpSelConfirm_()
		{			
			StateStack.Result result = StateStack.Result.Yield;
			
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					_powerUpSelConSetIcon.	   MonsterIconStart	();
					_powerUpSelConSetIcon.	   MonsterIconUpdate();
					_powerupsel_root			.SetActive	(true);
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM;
					_mainContent				= _powerupsel_root	.transform	.FindChild	("MainContent")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainBackBtn				= _powerupsel_root	.transform	.FindChild	("MainBackBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainSortBtn				= _powerupsel_root	.transform	.FindChild	("MainSortBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();

					// Only a return from details animates the list and buttons in; from base
					// selection they are still on screen.
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:					
						_mainContent.		StartMainContent();
						_mainBackBtn.		StartMainContent();
						_mainSortBtn.		StartMainContent();
						SetMonsterDetailsIn();
						break;
					default:
						break;
					}
					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				// The activeSelf check makes this fire once: the panel opens when the content
				// stops moving and then stays open until a request arrives.
				if(_mainContent.TweenMoveFlag == false && _powerupselconfirm_root.activeSelf == false )
				{
					_memberbackbg_root	.SetActive(true);
					_powerupselconfirm_root	.SetActive(true);
				}
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId	= SceneMode.FadeOut;
					// The overlay and its background close immediately on any request, before any
					// fade-out tween finishes.
					_powerupselconfirm_root	.SetActive(false);
					_memberbackbg_root	.SetActive(false);
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.HOME:
						_mainContent.		EndMainContent();
						_mainHomeBtn.		EndMainContent();
						_mainBackBtn.		EndMainContent();
						_mainSortBtn.		EndMainContent();
						_mainHeader.		EndMainContent();
					break;
					// Toward POWERUP_CONFIRM the back button is not ended; StatePowerUpConfirm_
					// then places it with SetViewPosition instead of sliding it in.
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						_mainContent.					EndMainContent					();
						_mainSortBtn.					EndMainContent					();
						break;								
					}
				}
				else
				{
					ObjInCheck();	
				}
			}
			else
			{				
				// Only the main content tween is awaited here.
				if(_mainContent.TweenMoveFlag == false )
				{
					_monsterbox_bef_root_id	= MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM;
					_sceneId	= SceneMode.FadeIn;	
					switch(root_id)
					{
					// Back to base selection, the root is reactivated. StatePowerUpBaseSel_ skips
					// restarting its tweens because the previous id is POWERUP_SELCONFIRM.
					case MONSTERBOX_ROOT_ID.POWERUP_SEL:
						_powerupsel_root	.SetActive	(true);
						State.Swap(StatePowerUpBaseSel_);																
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						_powerupsel_root	.SetActive	(false);
						State.Swap(StatePowerUpConfirm_);						
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_powerupsel_root	.SetActive	(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
                        {
                            _homeBtnObj.SetActive(false);
                            _headerBtnObj.SetActive(false);
                            Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1.0f, true);
                            State.Pull();
                        }
						break;								
					}
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
					
				}
			}
			return result;
		}
		#endregion
		#region 進化合成確認
		/// <summary>
		/// Power-up confirmation. On first entry it places MainContent at x = 2000, activates the
		/// root, pushes the growth fetch and returns Continue. Later passes run the usual fade-in,
		/// main loop and fade-out.
		/// </summary>
		StateStack.Result StatePowerUpConfirm_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			if(State.Begin)
			{

				Transform _tween	= _powerupconfirm_root.transform.FindChild	("MainContent");
				// The offset is set before the root is activated and before StartMainContent runs
				// on a later pass.
				_tween.localPosition = new Vector3(2000,0,0);

				_powerupconfirm_root	  .SetActive(true);				
				PushStateGetMonsterGrowthPowerUp_();
				return StateStack.Result.Continue;
			}
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;
					_mainContent				= _powerupconfirm_root	.transform	.FindChild	("MainContent")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();					
					_mainBackBtn				= _powerupconfirm_root	.transform	.FindChild	("MainBackBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();					
					_mainContent.				StartMainContent();
					
					// From details or the result screen the back button slides in. From any other
					// screen, such as POWERUP_SELCONFIRM or POWERUP_MATSEL where it was not ended,
					// it is placed with SetViewPosition instead.
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.POWERUP_RESULT:
						_mainBackBtn.		StartMainContent();
						SetMonsterDetailsIn();
						break;
					default:
						_mainBackBtn.		SetViewPosition();
						break;
					}
					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId					= SceneMode.FadeOut;	
					_mainContent.				EndMainContent();
					// The mask is shown for the whole fade-out and turned off once every tween has
					// stopped.
					_monsterData.				SetMaskDisp(true);
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.POWERUP_DIRECT:
					case MONSTERBOX_ROOT_ID.HOME:
						_mainHomeBtn.		EndMainContent();
						_mainBackBtn.		EndMainContent();
						_mainHeader.		EndMainContent();

						break;
					}
				}
				else
				{
					ObjInCheck();	
				}
			}
			else
			{
				// Each empty branch yields while that tween is still moving. All four of content,
				// home, back and header must be idle before the transition.
				if(_mainContent.TweenMoveFlag)
				{
				}
				else if(_mainHomeBtn.TweenMoveFlag)
				{
				}
				else if(_mainBackBtn.TweenMoveFlag)
				{
				}
				else if(_mainHeader.TweenMoveFlag)
				{
				}
				else
				{
					_monsterbox_bef_root_id		= MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;
					_powerupconfirm_root						.SetActive(false);
					_sceneId									= SceneMode.FadeIn;	
					_monsterData.				SetMaskDisp(false);

					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.POWERUP_SEL:
						// Returning to base selection first destroys the power-up navi icon.
						_naviPowerUp.					DestroyNaviIcon					();
						State.Swap(StatePowerUpBaseSel_);						
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_MATSEL:
						State.Swap(StatePowerUpMatSel_);						
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_DIRECT:
						// Before the direct power-up, SetHeadaerOff is called and the state is
						// swapped in. _sceneId is already FadeIn, which StatePowerUpDirect_ relies
						// on.
						SetHeadaerOff();
						State.Swap(StatePowerUpDirect_);						
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:						
						SetMonsterDetailsOut	();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel		("HomeMenu", 0.5f, 1.0f, true);
						State.					Pull			();
						break;								
					}
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
					
				}
			}
			return result;
		}
		#endregion
		#region 進化合成マテリアル選択
		/// <summary>
		/// Material selection. It has no Begin branch. Content, enter and sort always slide in; the
		/// back button slides in only when returning from details, since from POWERUP_CONFIRM it
		/// was never ended.
		/// </summary>
		StateStack.Result StatePowerUpMatSel_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{					
					// Switches the shared monster data to the material sort for this list.
					_monsterData.				SortPlace	= SortPlaceMode.PowerUpMat;					
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_MATSEL;
					_powerupmatsel_root.		SetActive	(true);
					_mainContent				= _powerupmatsel_root.transform	.FindChild	("MainContent")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainBackBtn				= _powerupmatsel_root.transform	.FindChild	("MainBackBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainEnterBtn				= _powerupmatsel_root.transform	.FindChild	("MainEnterBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();
					_mainSortBtn				= _powerupmatsel_root.transform	.FindChild	("MainSortBtn")	.gameObject.GetComponent<Pluto.Menu.MonsterBoxMainContent>();

					_mainContent.				StartMainContent();
					_mainEnterBtn.				StartMainContent();
					_mainSortBtn.				StartMainContent();

					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:						
						_mainBackBtn.			StartMainContent();
						SetMonsterDetailsIn();
						break;
					default:
						break;
					}

					// The info panel's slide position is reset on every fade-in.
					_powerUpMatPanelObj.GetComponent<PowerUpMatSelInfo>().SlidInfoResetPos();

					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId					= SceneMode.FadeOut;	
					_mainContent				.EndMainContent();

					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:						
					case MONSTERBOX_ROOT_ID.HOME:
						_mainHomeBtn.			EndMainContent();
						_mainBackBtn.			EndMainContent();
						_mainEnterBtn.			EndMainContent();
						_mainSortBtn.			EndMainContent();
						_mainHeader.			EndMainContent();
						break;
					// Toward confirmation the back button keeps running while content, enter and
					// sort end; StatePowerUpConfirm_ then places it without a slide.
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						_mainEnterBtn.			EndMainContent();
						_mainSortBtn.			EndMainContent();
						break;								
					}
				}
				else
				{
					ObjInCheck();	
				}
			}
			else
			{
				// The fade-out waits until all six tweens are idle: content, home, back, enter,
				// sort and header.
				if(_mainContent.TweenMoveFlag)
				{
				}
				else if(_mainHomeBtn.TweenMoveFlag)
				{
				}
				else if(_mainBackBtn.TweenMoveFlag)
				{
				}
				else if(_mainEnterBtn.TweenMoveFlag)
				{
				}
				else if(_mainSortBtn.TweenMoveFlag)
				{
				}
				else if(_mainHeader.TweenMoveFlag)
				{
				}
				else
				{
					// The root is hidden before the switch, so every outgoing path leaves it
					// inactive.
					_powerupmatsel_root.SetActive(false);
					_monsterbox_bef_root_id	= MONSTERBOX_ROOT_ID.POWERUP_MATSEL;
					
					_sceneId	= SceneMode.FadeIn;	
					
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						State.Swap(StatePowerUpConfirm_);						
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:						
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel		("HomeMenu", 0.5f, 1.0f, true);
						State.					Pull			();								
						break;
					}
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		#endregion
		#region 直接強化
		/// <summary>
		/// Entry step for the direct power-up. It pushes the strengthen request on first entry,
		/// then swaps to StatePowerUpDirectMain once server data is loaded. _sceneId is left
		/// unchanged, so the main state starts in FadeIn.
		/// </summary>
		StateStack.Result StatePowerUpDirect_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			if(State.Begin)
			{
				PushStateStrengthenMonster_();
				return StateStack.Result.Continue;
			}
			else if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_DIRECT;

					State.Swap(StatePowerUpDirectMain);
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		/// <summary>
		/// On entry it loads the selected monster's model. Fade-in waits only on _monsterLoadFlag,
		/// not on server data. The main loop has no ObjInCheck, and the fade-out neither waits on
		/// tweens nor reads root_id: any request leads to the result state.
		/// </summary>
		StateStack.Result StatePowerUpDirectMain()
		{
			StateStack.Result result = StateStack.Result.Yield;
			if(State.Begin)
			{
				if(_monsterData.SelectMonster != null)
				{
					_monsterIdList.Add(_monsterData.SelectMonster.MonsterModelId);
					MonsterObjLoad();
					// Returns Yield right after starting the load, so the first fade-in check
					// happens on a later pass.
					return result;
				}
				else
				{
					_monsterLoadFlag = true;
				}
			}
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterLoadFlag)
				{
					_powerupdirect_root			.SetActive	(true);
					// SetStart is called after activation, so it runs on an active object.
					_powerupdirect_root			.GetComponent<PowerUpDirectCreate>().	SetStart		();
					_sceneId					= SceneMode.MainLoop;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId					= SceneMode.FadeOut;
				}
			}
			else
			{
				_sceneId = SceneMode.FadeIn;	
				
				_powerupdirect_root.SetActive(false);

				// Every request from the direct screen ends here, whatever root_id held.
				State.Swap(StatePowerUpResult_);						
				
				result						= StateStack.Result.Continue;
				root_id						= MONSTERBOX_ROOT_ID.NONE;
			}
			return result;
		}
		/// <summary>
		/// Power-up result. While it is shown, UICamera.fallThrough points at the result root, so
		/// NGUI sends events that hit no other collider there. It is cleared on exit.
		/// </summary>
		StateStack.Result StatePowerUpResult_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			if(_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					NowRootId					= MONSTERBOX_ROOT_ID.POWERUP_RESULT;
					_powerupresult_root			.SetActive	(true);
					
					UICamera.					fallThrough	= _powerupresult_root;
					
					_mainContent				= _powerupresult_root.GetComponent<MonsterBoxMainContent>();
					_mainContent				.StartMainContent();
					
					_sceneId					= SceneMode.MainLoop;
					_objInCheck					= true;
				}
			}
			else if(_sceneId == SceneMode.MainLoop)
			{
				if(root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId					= SceneMode.FadeOut;	
					
					_mainContent				.EndMainContent();
				}
				else
				{
					ObjInCheck();	
				}
			}
			else
			{
				if(_mainContent.TweenMoveFlag)
				{
				}
				else
				{
					_sceneId = SceneMode.FadeIn;
					
					_powerupresult_root.SetActive(false);
					
					// Recording POWERUP_RESULT makes StatePowerUpConfirm_ slide its back button in
					// and call SetMonsterDetailsIn on return.
					_monsterbox_bef_root_id		= MONSTERBOX_ROOT_ID.POWERUP_RESULT;
					
					UICamera.					fallThrough	= null;
					
					// Only confirmation and home are handled. Unlike the other screens, HOME here
					// does not hide the home and header button objects before loading the level.
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.POWERUP_CONFIRM:
						State.Swap(StatePowerUpConfirm_);						
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						Director.TransitionBase.LoadLevel		("HomeMenu", 0.5f, 1.0f, true);
						State.					Pull			();								
						break;
					}					
					result						= StateStack.Result.Continue;
					root_id						= MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		#endregion
	}
}
