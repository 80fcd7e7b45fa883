/*
 * Runs the evolve, sell, item-box and monster-list screens of the monster box as state functions
 * driven by a StateStack. Each screen moves _sceneId from FadeIn to MainLoop to a fade-out branch.
 * Fade-in waits for _monsterData.ServerLoaded, shows the screen's root object and tweens its parts
 * in according to _monsterbox_bef_root_id. The main loop waits for root_id to name a destination,
 * and fade-out waits for every tween to stop before it swaps state or loads HomeMenu. The shared
 * _main* fields are pointed at the active screen's children each time, and root_id goes back to
 * NONE after every hand-off.
 */
using System;
using UnityEngine;
using Pluto;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Model;
using Dalledex.Menu;
using Color = UnityEngine.Color;

namespace Pluto.Menu {
	/// <summary>
	/// モンスター進化画面
	/// </summary>
	public partial class SceneMonsterBox : ScenePlutoBase
		, ChangeMonsterFlagListener.IEventListener
		, ChangePartyListener.IEventListener
		, EvolveMonsterListener.IEventListener
		, GetMonsterGrowthListener.IEventListener
		, GetMonsterLibraryListener.IEventListener
		, SellMonsterListener.IEventListener
		, StrengthenMonsterListener.IEventListener
		, StrengthenSkillListener.IEventListener
		, TutorialListener.IEventListener
		, IGetMonsterListener
		, IGetMonsterListListener
		, IGetQuickMonsterListener
		, IGetPartyListener
		, IGetItemListener
		, IGetItemListListener
		, IGetEventInfoListener 
	{
		#region 進化
		/// <summary>
		/// 進化の素体選択画面
		/// </summary>
		private StateStack.Result StateEvolveBaseSel_() {
			// Yield is returned unless this call finishes a hand-off or a push, which return
			// Continue so the stack moves on at once.
			var result = StateStack.Result.Yield;
			
			// On the first call, a reported push returns Continue so the pushed state runs before
			// this screen. Otherwise setup falls through to the fade-in in the same call.
			if(State.Begin) {
				// 最初に階層プッシュ.
				if(PushStateNewReset_()) {
					return StateStack.Result.Continue;
				}
			}
			
			// Nothing is built until server data has loaded, so this branch can repeat over many
			// calls.
			if(_sceneId == SceneMode.FadeIn) {
				if(_monsterData.ServerLoaded) {
					_monsterData.SortPlace = SortPlaceMode.EvolveBase;
                    
					NowRootId = MONSTERBOX_ROOT_ID.EVOLVE_BASESEL;
					
					_evolvebasesel_root.SetActive(true);
					
					// The helpers are looked up by child name on every entry. If a child is
					// renamed, FindChild returns null and the .gameObject access throws.
					_mainContent = _evolvebasesel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _evolvebasesel_root.transform.FindChild ("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent> ();
                    _mainSortBtn = _evolvebasesel_root.transform.FindChild ("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent> ();

					_mainContent.StartMainContent();
					
					// 前に戻るボタンの管理
					switch(_monsterbox_bef_root_id) {
						case MONSTERBOX_ROOT_ID.EVOLVE_RESULT: 
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
							_mainBackBtn.StartMainContent(); 
							_mainSortBtn.StartMainContent();
							SetMonsterDetailsIn();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU: 
							_mainBackBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							break;
						case MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM:
							_mainSortBtn.StartMainContent();
							break;
					}
                    
					_sceneId = SceneMode.MainLoop;
					
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				// A non-NONE root_id starts the fade-out. The switch ends only the parts that
				// leave with this screen: going to the menu ends the back and sort buttons but
				// keeps the home button and header.
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
				
					_mainContent.EndMainContent();
					
					// 前に戻るボタンやヘッダーの管理
					switch(root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.EndMainContent();
							_mainBackBtn.EndMainContent();
							_mainSortBtn.EndMainContent();
							_mainHeader.EndMainContent();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU:
							_mainBackBtn.EndMainContent();
							_mainSortBtn.EndMainContent();
							break;
						case MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM:
							_mainSortBtn.EndMainContent();
							break;
					}
				} else {
					ObjInCheck();
				}
				
			} else if(
				!_mainContent.TweenMoveFlag &&
				!_mainHomeBtn.TweenMoveFlag &&
				!_mainBackBtn.TweenMoveFlag &&
				!_mainSortBtn.TweenMoveFlag &&
				!_mainHeader.TweenMoveFlag
				) {
				// This point is reached only once all five tweens have stopped, including parts
				// that were never ended. The current screen is recorded as previous before the
				// swap, so the next state's fade-in switch can read it.
				_sceneId = SceneMode.FadeIn;
				
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.EVOLVE_BASESEL;
				// A root_id with no case here still resets to FadeIn and NONE, so this screen's
				// fade-in runs again in the same state.
				switch (root_id) {
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:
						_evolvebasesel_root.SetActive(false);
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM:
						_evolvebasesel_root.SetActive(false);
						State.Swap(StateEvolveConfirm_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_evolvebasesel_root.SetActive(false);
						// Details are handed to SetMonsterDetailsOut, and no State.Swap happens in
						// this case.
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						// Going home hides the shared home and header objects, starts loading the
						// HomeMenu level and pulls this state off the stack.
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
						State.Pull();
						break;
				}
				// root_id must be cleared here, or the next screen's main loop would see a
				// destination and fade out at once.
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		
		/// <summary>
		/// 進化の確認画面
		/// </summary>
		private StateStack.Result StateEvolveConfirm_() {
			var result = StateStack.Result.Yield;
			
			if(State.Begin) {
				// 最初に階層プッシュ.
				if(PushStateNewReset_()) {
					return StateStack.Result.Continue;
				}
			}
			
			if(_sceneId == SceneMode.FadeIn) {
				if(_monsterData.ServerLoaded) {
                    // The sort mode is not changed here, so the list keeps the mode set by the
                    // previous screen.
                    NowRootId = MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM;

					_evolveconfirm_root.SetActive(true);
					
					_mainContent = _evolveconfirm_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _evolveconfirm_root.transform.FindChild ("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainContent.StartMainContent();
					
					// 前に戻るボタンの管理
					switch(_monsterbox_bef_root_id) {
						// モンスター詳細から来た時のみ前に戻るボタンのインスタを用意.
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS: 
							_mainBackBtn.StartMainContent(); 
							SetMonsterDetailsIn();
							break;
						default:
							// Other arrivals, such as from the base selection, place the back
							// button with SetViewPosition instead of tweening it in.
							_mainBackBtn.SetViewPosition();
							break;
					}
					
					_sceneId = SceneMode.MainLoop;
					
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
					
					// 前に戻るボタンやヘッダーの管理
					switch(root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.EVOLVE_DIRECT:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.EndMainContent();
							_mainBackBtn.EndMainContent();
							_mainHeader.EndMainContent();
							break;
					}
					
				} else {
					ObjInCheck();
				}
				
			} else if(
				!_mainContent.TweenMoveFlag &&
				!_mainHomeBtn.TweenMoveFlag &&
				!_mainBackBtn.TweenMoveFlag &&
				!_mainHeader.TweenMoveFlag
				) {
				// The previous-screen id is set before the switch, so the base selection's fade-in
				// takes its confirm case and starts only the sort button.
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM;
				_sceneId = SceneMode.FadeIn;
				
				switch (root_id) {
					case MONSTERBOX_ROOT_ID.EVOLVE_BASESEL:
						// The navigation icon is destroyed before leaving for either evolve
						// screen.
						_naviEvolve.DestroyNaviIcon();
						_evolveconfirm_root.SetActive(false);
						State.Swap(StateEvolveBaseSel_);
						break;
					case MONSTERBOX_ROOT_ID.EVOLVE_DIRECT:
						// The animation path also turns the header off before swapping.
						SetHeadaerOff();
						_naviEvolve.DestroyNaviIcon();
						_evolveconfirm_root.SetActive(false);
						State.Swap(StateEvolveDirect_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_evolveconfirm_root.SetActive(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
						State.Pull();
						break;
				}
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		
		#region se
		/// <summary>
		/// 進化の演出
		/// </summary>
		private StateStack.Result StateEvolveDirect_() {
			var result = StateStack.Result.Yield;
			
			// On the first call the evolve-monster state is pushed and Continue returned, so it
			// runs before this state waits for data.
			if(State.Begin) {
				// 最初にモンスター進化を１行挿入.
				PushStateEvolveMonster_();
				return StateStack.Result.Continue;
			}
			
			if(_sceneId == SceneMode.FadeIn) {
				if (_monsterData.ServerLoaded) {
					NowRootId = MONSTERBOX_ROOT_ID.EVOLVE_DIRECT;
					
					// This state shows no screen itself. Once data has loaded, control swaps
					// straight to the animation state and root_id is cleared.
					State.Swap(StateEvolveDirectMain);
					
					result = StateStack.Result.Continue;
					root_id = MONSTERBOX_ROOT_ID.NONE;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// 進化の演出 メイン
		/// </summary>
		private StateStack.Result StateEvolveDirectMain() {
			var result = StateStack.Result.Yield;
			
			if(State.Begin) {
				// Both the selected and old monster are needed. The old model id and its evolution
				// model id are added to _monsterIdList, MonsterObjLoad is called and Yield
				// returned, so the fade-in is not reached in this call.
				if(_monsterData.SelectMonster != null && _monsterData.OldMonster != null) {
					_monsterIdList.Add(_monsterData.OldMonster.MonsterModelId);
					_monsterIdList.Add(_monsterData.OldMonster.EvolutionMonsterModelId);
					MonsterObjLoad();
					return result;
				}
				else {	// どちらか納得いかなったら、
					_monsterLoadFlag = true; 	// モンスターのインスタ作成を回避する
				}
			}
			
			if(_sceneId == SceneMode.FadeIn) {
                // The animation root starts only when _monsterLoadFlag is true, which the fallback
                // above sets at once.
                if (_monsterLoadFlag)
                {
                    _evolvedirect_root.SetActive(true);
					_evolvedirect_root.GetComponent<EvolveDirectCreate>().SetStart();
					_sceneId = SceneMode.MainLoop;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				// Any destination starts the fade-out, and no parts are ended here.
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
				}
			} else {
				// This fade-out does not wait on tweens. The animation root is hidden and the
				// result screen always follows, whatever root_id held.
				_sceneId = SceneMode.FadeIn;
				_evolvedirect_root.SetActive(false);
				State.Swap(StateEvolveResult_);
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		#endregion
		
		/// <summary>
		/// 進化の結果画面
		/// </summary>
		private StateStack.Result StateEvolveResult_() {
			var result = StateStack.Result.Yield;
			
			// No state is pushed on entry; setup goes straight to the fade-in.
			if(_sceneId == SceneMode.FadeIn) {
				if (_monsterData.ServerLoaded) {
					NowRootId = MONSTERBOX_ROOT_ID.EVOLVE_RESULT;
					
					_evolveresult_root.SetActive(true);
					
					// This screen takes its single content component from the root object itself,
					// not from a named child.
					_mainContent = _evolveresult_root.GetComponent<MonsterBoxMainContent>();
					
					_mainContent.StartMainContent();
					
					_sceneId = SceneMode.MainLoop;
						
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
				} else {
					ObjInCheck();
				}
			}
			else if (!_mainContent.TweenMoveFlag) {
				
				_sceneId = SceneMode.FadeIn;
				
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.EVOLVE_RESULT;
				// Only the base selection is handled. For another root_id the root stays active
				// and the fade-in runs again in this same state.
				switch(root_id) {
					case MONSTERBOX_ROOT_ID.EVOLVE_BASESEL:
						_evolveresult_root.SetActive(false);
						State.Swap(StateEvolveBaseSel_);
						break;
				}
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		#endregion
		#region 売却
		/// <summary>
		/// 売却モンスターを選択
		/// </summary>
		private StateStack.Result StateSellMonster_() {
			var result = StateStack.Result.Yield;
			
			if(State.Begin) {
				// 最初に階層プッシュ.
				if(PushStateNewReset_()) {
					return StateStack.Result.Continue;
				}
			}

			if(_sceneId == SceneMode.FadeIn) {
				if(_monsterData.ServerLoaded) {
					// The list sorts in sell mode while this screen is shown.
					_monsterData.SortPlace = SortPlaceMode.Sell;
                    
					NowRootId = MONSTERBOX_ROOT_ID.SELL_MONSTER;
					
					_sellmonster_root.SetActive(true);
					
					_mainContent = _sellmonster_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _sellmonster_root.transform.FindChild ("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainEnterBtn = _sellmonster_root.transform.FindChild ("MainEnterBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainSortBtn = _sellmonster_root.transform.FindChild ("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();

					_mainContent.StartMainContent();
					
					// 前に戻るボタンの管理
					switch(_monsterbox_bef_root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS: 
							_mainBackBtn.StartMainContent(); 
							_mainEnterBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							SetMonsterDetailsIn();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU: 
							_mainBackBtn.StartMainContent();
							_mainEnterBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							break;
					}
					
					// The sell info panel's slide position is reset on each entry.
					_sellPanelObj.GetComponent<SellMonsterInfo>().SlidInfoResetPos();
					
					_sceneId = SceneMode.MainLoop;
					
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					// Confirming a sale does not leave the screen. PushStateSellMonster_ pushes a
					// state on top, and root_id is cleared so this main loop keeps waiting
					// afterwards.
					if(root_id == MONSTERBOX_ROOT_ID.SellMonsterDecided) {
						PushStateSellMonster_();
						root_id = MONSTERBOX_ROOT_ID.NONE;
						return StateStack.Result.Yield;
					} else {
						_sceneId = SceneMode.FadeOut;
						
						_mainContent.EndMainContent();
						
						// 前に戻るボタンやヘッダーの管理
						switch(root_id) {
							case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
							case MONSTERBOX_ROOT_ID.HOME:
								_mainHomeBtn.EndMainContent();
								_mainBackBtn.EndMainContent();
								_mainEnterBtn.EndMainContent();
								_mainSortBtn.EndMainContent();
								_mainHeader.EndMainContent();
								break;
							case MONSTERBOX_ROOT_ID.MONSTER_MENU:
								_mainBackBtn.EndMainContent();
								_mainEnterBtn.EndMainContent();
								_mainSortBtn.EndMainContent();
								break;
						}
					}
				} else {
					ObjInCheck();
				}
				
			} else if(
				!_mainContent.TweenMoveFlag &&
				!_mainHomeBtn.TweenMoveFlag &&
				!_mainBackBtn.TweenMoveFlag &&
				!_mainEnterBtn.TweenMoveFlag &&
				!_mainSortBtn.TweenMoveFlag &&
				!_mainHeader.TweenMoveFlag
				) {
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.SELL_MONSTER;
				_sceneId = SceneMode.FadeIn;

				switch (root_id) {
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:
						_sellmonster_root.SetActive(false);
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_sellmonster_root.SetActive(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
						State.Pull();
						break;
				}
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		#endregion
		#region もっと見る
		/// <summary>
		/// もっと見る画面
		/// </summary>
		private StateStack.Result StateEvolveItemBox_() {
			var result = StateStack.Result.Yield;
			
			// Like the result screen, this one pushes nothing on its first call.
			if(_sceneId == SceneMode.FadeIn) {
				if(_monsterData.ServerLoaded) {
                    NowRootId = MONSTERBOX_ROOT_ID.EVOLVE_ITEMBOX;

					_evolveitembox_root.SetActive(true);
					
					_mainContent = _evolveitembox_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _evolveitembox_root.transform.FindChild ("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					
					_mainContent.StartMainContent();
					
					// 前に戻るボタンの管理
					switch(_monsterbox_bef_root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS: 
							_mainBackBtn.StartMainContent();
							SetMonsterDetailsIn();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU: 
							_mainBackBtn.StartMainContent();
							break;
					}
					
					_sceneId = SceneMode.MainLoop;
					
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
					
					// 前に戻るボタンやヘッダーの管理
					switch(root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.EndMainContent();
							_mainBackBtn.EndMainContent();
							_mainHeader.EndMainContent();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU:
							_mainBackBtn.EndMainContent();
							break;
					}
					
				} else {
					ObjInCheck();
				}
				
			} else if(
				!_mainContent.TweenMoveFlag &&
				!_mainHomeBtn.TweenMoveFlag &&
				!_mainBackBtn.TweenMoveFlag &&
				!_mainHeader.TweenMoveFlag
				) {
				_sceneId = SceneMode.FadeIn;
				
				// The previous-screen id is recorded so the menu or details fade-in can choose its
				// buttons.
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.EVOLVE_ITEMBOX;
				
				switch (root_id) {
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:
						_evolveitembox_root.SetActive(false);
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_evolveitembox_root.SetActive(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
						State.Pull();
						break;
				}
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		
		#endregion
		#region モンスター図鑑
		/// <summary>
		/// モンスター図鑑を選択
		/// </summary>
		private StateStack.Result StateMonsterList_() {
			var result = StateStack.Result.Yield;
			
			// The first call may push a reset state and return Continue before any setup.
			if(State.Begin) {
				// 最初に階層プッシュ.
				if(PushStateNewReset_()) {
					return StateStack.Result.Continue;
				}
			}

			if(_sceneId == SceneMode.FadeIn) {
				if(_monsterData.ServerLoaded) {
					// The list sorts in monster-list mode while this screen is shown.
					_monsterData.SortPlace = SortPlaceMode.MonsterList;
                    
                    NowRootId = MONSTERBOX_ROOT_ID.MONSTER_LIST;
					
					_monsterlist_root.SetActive(true);
					
					_mainContent = _monsterlist_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainBackBtn = _monsterlist_root.transform.FindChild ("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
					_mainSortBtn = _monsterlist_root.transform.FindChild ("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();


					_mainContent.StartMainContent();
					
					// 前に戻るボタンの管理
					switch(_monsterbox_bef_root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS: 
							_mainBackBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							SetMonsterDetailsIn();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU: 
							_mainBackBtn.StartMainContent();
							_mainSortBtn.StartMainContent();
							break;
					}
					
					_sceneId = SceneMode.MainLoop;
					
					// 戻るボタンの時のシーン作成管理
					_objInCheck = true;
				}
			} else if(_sceneId == SceneMode.MainLoop) {
				if(root_id != MONSTERBOX_ROOT_ID.NONE) {
					_sceneId = SceneMode.FadeOut;
					
					_mainContent.EndMainContent();
					
					// 前に戻るボタンやヘッダーの管理
					switch(root_id) {
						case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						case MONSTERBOX_ROOT_ID.HOME:
							_mainHomeBtn.EndMainContent();
							_mainBackBtn.EndMainContent();
							_mainSortBtn.EndMainContent();
							_mainHeader.EndMainContent();
							break;
						case MONSTERBOX_ROOT_ID.MONSTER_MENU:
							_mainBackBtn.EndMainContent();
							_mainSortBtn.EndMainContent();
							break;
					}
					
				} else {
					ObjInCheck();
				}
				
			} else if(
				!_mainContent.TweenMoveFlag &&
				!_mainHomeBtn.TweenMoveFlag &&
				!_mainBackBtn.TweenMoveFlag &&
				!_mainSortBtn.TweenMoveFlag &&
				!_mainHeader.TweenMoveFlag
				) {
				_sceneId = SceneMode.FadeIn;
				
				// The state is recorded as previous, then swapped or pulled according to the
				// destination.
				_monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.MONSTER_LIST;
				switch (root_id) {
					case MONSTERBOX_ROOT_ID.MONSTER_MENU:
						_monsterlist_root.SetActive(false);
						State.Swap(StateMonsterBoxMenu_);
						break;
					case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
						_monsterlist_root.SetActive(false);
						SetMonsterDetailsOut();
						break;
					case MONSTERBOX_ROOT_ID.HOME:
						_homeBtnObj.SetActive(false);
						_headerBtnObj.SetActive(false);
						Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
						State.Pull();
						break;
				}
				result = StateStack.Result.Continue;
				root_id = MONSTERBOX_ROOT_ID.NONE;
			}
			
			return result;
		}
		#endregion
	}
}
