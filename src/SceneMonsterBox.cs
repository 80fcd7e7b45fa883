/*
 * Runs the monster box menu screens as handlers on a state stack, each moving through the FadeIn,
 * MainLoop and FadeOut values of _sceneId on repeated calls. FadeIn waits for its load flags,
 * shows the screen's root object and starts its content tweens; MainLoop waits for root_id to name
 * a destination other than NONE, then starts the closing tweens. FadeOut waits for the tweens to
 * stop, hides the root, stores the screen in _monsterbox_bef_root_id, resets _sceneId to FadeIn
 * and swaps to the handler for root_id. The next screen reads _monsterbox_bef_root_id to decide
 * which shared header and buttons to start, and the loader handlers push a loader on Begin and
 * pull themselves once resumed.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto;
using Pluto.Menu;
using Pluto.Engine;
using Pluto.Network.DB;

namespace Pluto.Menu
{
	/**
	 * モンスター図鑑用シーン
	 */
	public partial class SceneMonsterBox : ScenePlutoBase,
								   Network.ChangeMonsterFlagListener.IEventListener,
								   Network.ChangePartyListener.IEventListener,
								   Network.EvolveMonsterListener.IEventListener,
								   Network.GetMonsterGrowthListener.IEventListener,
								   Network.GetMonsterLibraryListener.IEventListener,
								   Network.SellMonsterListener.IEventListener,
								   Network.StrengthenMonsterListener.IEventListener,
								   Network.StrengthenSkillListener.IEventListener,
								   Network.TutorialListener.IEventListener,
								   IGetMonsterListener,
								   IGetMonsterListListener,
								   IGetQuickMonsterListener,
								   IGetPartyListener,
								   IGetItemListener,
								   IGetItemListListener,
								   IGetEventInfoListener
	{
		/// <summary>
		/// Shows the home and header button objects and starts their intro tweens; screens call it
		/// when entering from MONSTER_DETAILS (and the menu also after the initial data load),
		/// because the header is closed only on the way to details or home.
		/// </summary>
		private void SetMonsterDetailsIn()
		{
			_homeBtnObj.SetActive(true);
			_headerBtnObj.SetActive(true);

			_mainHomeBtn.StartMainContent();
			_mainHeader.StartMainContent();
		}
		
		private void SetMonsterDetailsOut()
		{
			//詳細モードは読み込み元二種類あるので終了時にリセット
			if(_monsterData.DetaileMonsterIconObj != null)
			{
				// Finishes the tap reaction on the detail icon before the reference is dropped, so
				// the next details entry starts with no icon recorded.
				_monsterData.DetaileMonsterIconObj.GetComponent<TapReaction>().ReleaseFinishedInit();
				_monsterData.DetaileMonsterIconObj = null;
			}
			
			_homeBtnObj.SetActive(false);
			_headerBtnObj.SetActive(false);

			// Hands control to the details handler in place of the current screen; the loading
			// display is then switched on.
			State.Swap(StateMonsterDetails_, 0, 0, 0, null);
			
			LoadingActivate();
		}

		/// <summary>
		/// Hides both header objects at once without running any closing tween and without changing
		/// state.
		/// </summary>
		private void SetHeadaerOff()
		{
			_homeBtnObj.SetActive(false);
			_headerBtnObj.SetActive(false);
		}
			
		/**
		 * 進化スキルアップのチュートリアル生成。
		 */
		private void SkillUpTutorialCheck()
		{
			// Starts by clearing both tutorial flags and assuming skill-up is open. Level below 5
			// closes it, e.g. level 4 gives SkillUpOpenFlag false and TutorialFlag false.
			// Otherwise an entry with key 111 and value false also sets TutorialFlag, e.g. level
			// 10 with {111: false} gives both true; value true, or no key 111 at all, leaves
			// skill-up open with no tutorial.
			_monsterData.TutorialFlag = _monsterData.TutorialEndFlag = false;
			_monsterData.SkillUpOpenFlag = true;
			
			//Lv5以下のプレイヤーは普通に弾く。
			if(UniqueComponent<gv>.Instance.My.Level < 5)
			{
				_monsterData.SkillUpOpenFlag = false;
				return;
			}
			
			// Only the first entry whose key is 111 matters; every other key is skipped and the
			// loop stops at that entry.
			foreach(KeyValuePair<long, bool> tu in UniqueComponent<gv>.Instance.My.TutorialFlag)
			{
				//チュートリアルのID+フラグ
				if(tu.Key == 111 && tu.Value == false)
				{
					_monsterData.TutorialFlag = true;
					_monsterData.SkillUpOpenFlag = true;
					break;
				}
				else if(tu.Key == 111 && tu.Value == true)
				{
					_monsterData.SkillUpOpenFlag = true;
					break;
				}
			}
		}
		
		// ゲーム画面フェードアウトの管理用
		private void ObjInCheck()
		{
			// Runs once per screen entry: the handlers set _objInCheck at the end of FadeIn, and
			// each MainLoop call polls here until the current content stops tweening, then hides
			// the mask and clears the flag. With no content bound the flag is cleared without
			// touching the mask.
			if (_objInCheck)
			{
				if (_mainContent != null)
				{
					if(!_mainContent.TweenMoveFlag)
					{
						_monsterData.SetMaskDisp(false);
						_objInCheck = false;
					}
				}
				else
				{
					_objInCheck = false;
				}
			}
		}
		
		private StateStack.Result StateGoHome_()
		{
			var result = StateStack.Result.Continue;

			if (State.Begin)
			{
				// When PushStateNewReset_ reports true, the handler returns before asking for the
				// transition; on every other call PushStateTransition to HomeMenu is requested.
				if (PushStateNewReset_()) return result;
			}

			PushStateTransition("HomeMenu");
			
			return result;
		}
		


		//	---------------------	//
		//	サーバーロード処理用。	//
		//	---------------------	//

		
		private StateStack.Result StateMonsterLoadServer()
		{
			// Two-call pattern: on Begin the loader is pushed and Yield returned; when the stack
			// comes back here, the loaded units are moved into the pool and this handler pulls
			// itself.
			var result = StateStack.Result.Yield;
			
			if (State.Begin)
			{
				_stateCache.ClearResources();
				
				State.Push(StateMonsterLoader);
				
				
			}
			else
			{
				//コントロール部に保存
				_assetsPool.MonsterPrefabs.Clear();
				// The pool's list is replaced, not merged; AddRange copies the references, so
				// clearing CachedUnits right after leaves the pool intact.
				_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
				
				CachedUnits.Clear();
				_monsterLoadFlag = true;
				
				_monsterIdList.Clear();
				
				State.Pull();
				
			}
			
			return result;
		}
		

		private StateStack.Result StateSceneMonsterBoxLoad()
		{
			var result = StateStack.Result.Yield;

			if (_sceneId == SceneMode.FadeIn)
			{
				// Keeps returning Yield each call until the login has completed.
				if (!Director.IsLoggedIn) return result;

				// The asset bundle and dialog flags are set true here at once; the MainLoop branch
				// still waits for the server data and the monster bundle load.
				_assetbundleLoadFlag = true;
				_dialogLoadFlag = true;
				_monsterData.MonsterBundle.SetData();
				
				_sceneId = SceneMode.MainLoop;
			}
			else if (_sceneId == SceneMode.MainLoop)
			{
				if (_assetbundleLoadFlag && _dialogLoadFlag &&
					_monsterData.ServerLoaded && _monsterData.MonsterBundle.GetLoadFlg())
				{
					_sceneId = SceneMode.FadeIn;
					// DataLoad makes the menu's FadeIn call SetMonsterDetailsIn, so the header
					// appears on first entry.
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.DataLoad;
					State.Swap(StateMonsterBoxMenu_, 0, 0, 0, null);

					_homeBtnObj.SetActive(true); //ヘッダーのオン（ひらいたオブジェクトの下から表示可
					_headerBtnObj.SetActive(true);
					
					Director.MusicManager.Enqueue(_bgmMenu, true);
					result = StateStack.Result.Continue;

					// Clearing root_id keeps the menu's first MainLoop call from leaving straight
					// away.
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		
		private StateStack.Result StateBGMLoader_()
		{
			var result = StateStack.Result.Yield;
					
			if (State.Begin)
			{
				// The BGM request must be queued before the loader is pushed; once the loader
				// returns, the same BGM is enqueued for play and this handler pulls itself.
				AddRequestBGM(_bgmMenu);
				State.Push(StateBGMLoader);
			}
			else
			{
				Director.MusicManager.Enqueue(_bgmMenu, true);
				State.Pull();
			}
			return result;
		}
		
		private StateStack.Result StateSELoader_()
		{
			var result = StateStack.Result.Yield;
					
			if (State.Begin)
			{
				// Every sound effect the screens use is requested before the single loader push,
				// so all are loaded before this handler is resumed and pulls.
				AddRequestSE(_seButtonCancel);
				AddRequestSE(_seButtonDecide);
				AddRequestSE(_seButtonSelect);
				AddRequestSE(_seCountUp);
				AddRequestSE(_seMboxCompStart);
				AddRequestSE(_seMboxCompNow);
				AddRequestSE(_seMboxBall1);
				AddRequestSE(_seMboxBall2);
				AddRequestSE(_seMboxBall3);
				AddRequestSE(_seMboxBall4);
				AddRequestSE(_seMboxBall5);
				AddRequestSE(_seMboxBall6);
				AddRequestSE(_seMboxSuccess01);
				AddRequestSE(_seMboxSuccess02);
				AddRequestSE(_seMboxSuccess03);
				AddRequestSE(_seMboxEvolve);
				AddRequestSE(_seMboxWazalv);
				AddRequestSE(_jingleLevelUp);
				State.Push(StateSELoader);
			}
			else
			{
				State.Pull();
			}
			return result;
		}
		
		private StateStack.Result StateTutorialLoader_()
		{
			var result = StateStack.Result.Yield;
					
			if (State.Begin)
			{
				// Same push-then-pull pattern as the other loaders, with nothing requested first.
				State.Push(StateTutorialLoader);
			}
			else
			{
				State.Pull();
			}
			return result;
		}
		
		private StateStack.Result StateMonsterBoxMenu_()
		{
			var result = StateStack.Result.Yield;
			//state.begin がポップバック等初回以外をはじきます。
			if (State.Begin)
			{
				bool pushFlag = false;

				// Both helpers are called even when the first returns true; if either does, the
				// handler returns Continue and is reentered later with Begin false.
				if (PushStateChangePartyMonster_()) pushFlag = true;
				if (PushStateNewReset_()) pushFlag = true;

				if (pushFlag) return StateStack.Result.Continue;
			}

			if (_sceneId == SceneMode.FadeIn)
			{
				// FadeIn keeps yielding until all four load conditions hold, so the menu never
				// opens on partial data.
				if(_assetbundleLoadFlag &&
					_dialogLoadFlag && _monsterData.ServerLoaded &&
					_monsterData.MonsterBundle.GetLoadFlg())
				{
					_monsterbox_root.SetActive(true);
					NowRootId = MONSTERBOX_ROOT_ID.MONSTER_MENU;
					
					// _mainContent is rebound to this screen's content; the MainLoop and FadeOut
					// branches check and close whatever it points at.
					_mainContent = _monsterbox_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
						
					_mainContent.StartMainContent();
					
					//ヘッダーのオン（ひらいたオブジェクトの下から表示され
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.DataLoad:
						SetMonsterDetailsIn();
						break;
					}

					//チュートリアル初回Check
					if(_monsterData.TutorialFlag)
					{
						// For the tutorial the loading display is hidden and the navigation dialog
						// scaled back to full size before a one-page message is pushed.
						LoadingDeactivate();
						_naviDialog.transform.localScale = Vector3.one;
						
						List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page >();
						pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialComposition00", "UI_OK", "UI_CANCEL"));
						State.Phase = 0; //初回をここでreset
						State.Phase++; //fadein枠で+したいのだけど
						PushStateNaviMessage(pages, true);
					}
					

					
					//イントロ処理はtrueの時で行う。
					_objInCheck = true;

					root_id = MONSTERBOX_ROOT_ID.NONE;
					
					_sceneId = SceneMode.MainLoop;
				}
				
			}
			else if (_sceneId == SceneMode.MainLoop)
			{
				// Any destination other than NONE starts the closing tweens; the header is closed
				// only when leaving for details or home, since the other screens keep it.
				if (root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
					
					//ヘッダー等のオフ（とじる時は即時、↑はひらく時に時間かかるように
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.HOME:
						_mainHomeBtn.EndMainContent();
						_mainHeader.EndMainContent();
						break;
					}
				}
				else
				{
					// While no destination is set, the mask is cleared once the intro ends, and
					// the tutorial arrow is shown when the tutorial is on, the arrow exists and
					// the dialog was not cancelled.
					ObjInCheck();
						
					//NaviMessageだけチュートリアルが終わったでゲーム画面に飛べます。
					if(_monsterData.TutorialFlag && 
						_monsterData.ArrowTuObj != null &&
						_naviDialog.Result != NaviDialog.Results.Cancel)
					{
						_monsterData.SetMaskDisp(false);
						
						if(_monsterData.ArrowTuObj != null)
						{ _monsterData.ArrowTuObj.SetActive(true); }
					}
				}
			}
			else
			{
				// FadeOut waits for the content tween to stop before hiding the root, so the
				// closing animation can finish.
				if(!_mainContent.TweenMoveFlag)
				{
					_monsterbox_root.SetActive(false);
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.MONSTER_MENU;
					
					_sceneId = SceneMode.FadeIn;

					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
						State.Swap(StateMonsterBoxPartyDetails_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MEMBER_SEL:
						State.Swap(StateMonsterBoxMemberSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.POWERUP_SEL:
						State.Swap(StatePowerUpBaseSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_BASESEL:
						State.Swap(StateEvolveBaseSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.SELL_MONSTER:
						State.Swap(StateSellMonster_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_ITEMBOX:
						State.Swap(StateEvolveItemBox_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_LIST:
						State.Swap(StateMonsterList_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.SKILLUP_BASESEL:
						State.Swap(StateSkillUpBaseSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
						State.Swap(StateSkillUpConfirm_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL:
						State.Swap(StateIllustratedSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);	//図鑑HomeでDetailのHomeオブジェクトに繋げてたらオフ
						_headerBtnObj.SetActive(false);
						// Leaving for home loads the HomeMenu level and pulls this handler off the
						// stack instead of swapping.
						Director.TransitionBase.LoadLevel("HomeMenu");
						
						State.Pull();
						break;
						
					case MONSTERBOX_ROOT_ID.MEMBER_CHANGE:
						break;
					}
					
					// Continue is returned only on the call that hands off; all waiting calls
					// return Yield.
					result = StateStack.Result.Continue;
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			
			return result;
		}
		
		private StateStack.Result StateMonsterBoxPartyDetails_()
		{
			var result = StateStack.Result.Yield;
			
			//state.begin がポップバック等初回以外をはじきます。
			if (State.Begin)
			{
				if (PushStateNewReset_()) return StateStack.Result.Continue;
			}
			
			if (_sceneId == SceneMode.FadeIn)
			{
				// Unlike the menu, this screen only waits for the server data.
				if(_monsterData.ServerLoaded)
				{
					_partydetails_root.SetActive(true);
					
					
					_mainContent = _partydetails_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainContent.StartMainContent();
					
					NowRootId = MONSTERBOX_ROOT_ID.PARTY_DETAILS;
					
					// The header is started only when coming back from details; from the other
					// screens it is still shown.
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						SetMonsterDetailsIn();
						break;
					}

					//パパって図鑑からたまに呼んじゃうけど、
					if(_monsterData.PartyChangeFlag)
					{
						_partydetails_root.transform.FindChild("MainEnterBtn").gameObject.SetActive(true);
						_partydetails_root.transform.FindChild("MainBackBtn").gameObject.SetActive(false);
						
						_mainEnterBtn = _partydetails_root.transform.FindChild("MainEnterBtn").gameObject.GetComponent<MonsterBoxMainContent>();
				
						_mainEnterBtn.StartMainContent();
					}
					else
					{
						_partydetails_root.transform.FindChild("MainEnterBtn").gameObject.SetActive(false);
						_partydetails_root.transform.FindChild("MainBackBtn").gameObject.SetActive(true);
					
						_mainBackBtn = _partydetails_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
				
						//memberselから戻ってきた時は即座に配置
						if(_monsterbox_bef_root_id != MONSTERBOX_ROOT_ID.MEMBER_SEL)
						{ _mainBackBtn.StartMainContent(); }
						else
						{ _mainBackBtn.SetViewPosition(); }
					}
					
					_sceneId = SceneMode.MainLoop;

					_objInCheck = true;
				}
				
			}
			else if (_sceneId == SceneMode.MainLoop)
			{
				if (root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
					
					//ヘッダー等のオフ（とじる時は即時、↑はひらく時に時間かかるように
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.HOME:
						_mainHomeBtn.EndMainContent();
						_mainHeader.EndMainContent();
						break;
					}
					
					//パパって図鑑からたまに呼んじゃうけど、
					if(_monsterData.PartyChangeFlag)
					{
						_mainEnterBtn.EndMainContent();
					}
					else if(root_id != MONSTERBOX_ROOT_ID.MEMBER_SEL)
					{
						_mainBackBtn.EndMainContent();
					}
				}
				else
				{
					ObjInCheck();
				}
			}
			else
			{
				if(!_mainContent.TweenMoveFlag)
				{
					_sceneId = SceneMode.FadeIn;
					
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.PARTY_DETAILS;
					_partydetails_root.SetActive(false);

					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:
						// Returning to the menu clears PartyChangeFlag, so the next party details
						// entry shows the back button unless the flag is set again.
						_monsterData.PartyChangeFlag = false;
							State.Swap(StateMonsterBoxMenu_, 0, 0, 0, null);
							break;
					case MONSTERBOX_ROOT_ID.MEMBER_SEL:
						State.Swap(StateMonsterBoxMemberSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);	//図鑑HomeでDetailのHomeオブジェクトに繋げてたらオフ
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu");
						
						State.Pull();
						break;
					}
					result = StateStack.Result.Continue;
					
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		
		private StateStack.Result StateMonsterBoxMemberSel_()
		{
			var result = StateStack.Result.Yield;
			
			//state.begin がポップバック等初回以外をはじきます。
			if (State.Begin)
			{
				if (PushStateNewReset_()) return StateStack.Result.Continue;
			}
			
			if (_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					_membersel_root.SetActive(true);
					
					// The sort mode is switched to party selection whenever this screen opens.
					_monsterData.SortPlace = SortPlaceMode.PartySel;
					
					NowRootId = MONSTERBOX_ROOT_ID.MEMBER_SEL;
					
					_mainContent = _membersel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainBackBtn = _membersel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainSortBtn = _membersel_root.transform.FindChild("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					
					//MemberChange行って戻ってきたときに引っかからないようにする。
					if(_monsterbox_bef_root_id != MONSTERBOX_ROOT_ID.MEMBER_CHANGE)
					{
						_mainContent.StartMainContent();
						
						switch(_monsterbox_bef_root_id)
						{
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
							SetMonsterDetailsIn();
							_mainBackBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							break;
						case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
							//パパって図鑑からたまに呼んじゃうけど、明らかに来た時Backボタン出すとバグるよね・・・
							if(_monsterData.PartyChangeFlag)
							{
								_mainBackBtn.StartMainContent();
							}
							_mainSortBtn.StartMainContent();
							break;
						default:
							_mainSortBtn.StartMainContent();
							_mainBackBtn.StartMainContent();
							break;
						}
					}
					
					_sceneId = SceneMode.MainLoop;

					_objInCheck = true;
				}
			}
			else if (_sceneId == SceneMode.MainLoop)
			{
				if (root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId = SceneMode.FadeOut;
					
					//メンバー変更に行くときは即時に全部しまう
					if(root_id != MONSTERBOX_ROOT_ID.MEMBER_CHANGE)
					{
						_mainContent.EndMainContent();
						_mainSortBtn.EndMainContent();
						
						//ヘッダー等のオフ（とじる時は即時、↑はひらく時に時間かかるように
						switch(root_id)
						{
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.EndMainContent();
							_mainHeader.EndMainContent();
							_mainBackBtn.EndMainContent();
							break;
						case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
							//パパって図鑑からたまに呼んじゃうけど、明らかに来た時Backボタン出すとバグるよね・・・
							if(_monsterData.PartyChangeFlag)
							{
								_mainBackBtn.EndMainContent();
							}
							break;
						}
					}
				}
				else
				{
					ObjInCheck();
				}
			}
			else
			{
				// FadeOut here waits for the content, back and sort tweens alike, since all three
				// may be closing.
				if(!_mainContent.TweenMoveFlag && !_mainBackBtn.TweenMoveFlag && !_mainSortBtn.TweenMoveFlag)
				{
					_membersel_root.SetActive(false);
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.MEMBER_SEL;
					
					_sceneId = SceneMode.FadeIn;
					
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
						State.Swap(StateMonsterBoxPartyDetails_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MEMBER_CHANGE:
						// The root is reactivated right after being hidden so the member list
						// stays visible while member change runs.
						State.Swap(StateMonsterBoxMemberChange_);
						
						_membersel_root.SetActive(true);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);	//図鑑HomeでDetailのHomeオブジェクトに繋げてたらオフ
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu");
						
						State.Pull();
						break;
					}
					result = StateStack.Result.Continue;
					
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		
		private StateStack.Result StateMonsterBoxMemberChange_()
		{
			// Has no Begin check, so no reset or party push runs on entry; the icons are prepared
			// before the member-select root is shown.
			var result = StateStack.Result.Yield;

			if (_sceneId == SceneMode.FadeIn)
			{
				if(_monsterData.ServerLoaded)
				{
					_partyMemberChangeInfo.MonsterIconStart();
					_partyMemberChangeInfo.MonsterIconUpdate();
					
					_membersel_root.SetActive(true);
					
					NowRootId = MONSTERBOX_ROOT_ID.MEMBER_CHANGE;
					
					_mainContent = _membersel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainBackBtn = _membersel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainSortBtn = _membersel_root.transform.FindChild("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					
					// Only an arrival from details starts the content and buttons; from member
					// select they are still open.
					switch(_monsterbox_bef_root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_mainContent.StartMainContent();
						_mainBackBtn.StartMainContent();
						_mainSortBtn.StartMainContent();
						
						SetMonsterDetailsIn();
						break;
					}
					
					
					_sceneId = SceneMode.MainLoop;

					_objInCheck = true;
				}
			}
			else if (_sceneId == SceneMode.MainLoop)
			{
				// Once the content tween has stopped, the change overlay and its background are
				// shown; checking activeSelf makes this happen once per entry.
				if (_mainContent.TweenMoveFlag == false &&
					_memberchange_root.activeSelf == false)
				{
					_memberchange_root.SetActive(true);
					_memberbackbg_root.SetActive(true);
				}
				
				if (root_id != MONSTERBOX_ROOT_ID.NONE)
				{
					_sceneId = SceneMode.FadeOut;
					
					//フラグの下げものはすぐに全部
					_memberchange_root.SetActive(false);
					_memberbackbg_root.SetActive(false);
					
					// The content, back and sort buttons are closed for details, home and party
					// details, with the header also closed for details and home; heading back to
					// member select closes nothing.
					switch(root_id)
					{
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
					case MONSTERBOX_ROOT_ID.HOME:
						
						_mainContent.EndMainContent();
						_mainHomeBtn.EndMainContent();
						_mainBackBtn.EndMainContent();
						_mainSortBtn.EndMainContent();
						_mainHeader.EndMainContent();
						break;
					case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
						_mainContent.EndMainContent();
						_mainBackBtn.EndMainContent();
						_mainSortBtn.EndMainContent();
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
				// Only the main content tween is waited on here, unlike member select, which waits
				// for all three.
				if(!_mainContent.TweenMoveFlag)
				{
					_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.MEMBER_CHANGE;
					
					_sceneId = SceneMode.FadeIn;
					
					switch(root_id)
					{
					// The member-select root is left active for member select, while the other
					// destinations hide it before moving on.
					case MONSTERBOX_ROOT_ID.MEMBER_SEL:
						State.Swap(StateMonsterBoxMemberSel_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.PARTY_DETAILS:
						_membersel_root.SetActive(false);
						State.Swap(StateMonsterBoxPartyDetails_, 0, 0, 0, null);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_membersel_root.SetActive(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);	//図鑑HomeでDetailのHomeオブジェクトに繋げてたらオフ
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu");
						
						State.Pull();
						break;
						
					}
					result = StateStack.Result.Continue;
					
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			return result;
		}
		
	}
}
