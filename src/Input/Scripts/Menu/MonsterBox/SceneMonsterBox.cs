/*
 * Part of the monster box scene that holds the sort and filter settings for several monster lists,
 * and runs each server request of the scene as a state on a shared state stack. Each Push method
 * first decides whether a request is needed, shows the loading indicator and pushes a state
 * function. That state starts a coroutine in phase 0 and waits in phase 1 until the coroutine's
 * callback moves it to phase 9 on success or to phase 2 otherwise. Phase 2 sends errors to
 * StateConnectionError. Phase 9 marks _serverLoaded and pulls the state off the stack. Every state
 * resets the shared _requestStep and _serverLoaded when it begins, and most of them reset root_id
 * to NONE on a Warning.
 */
using System.Collections.Generic;
using Pluto.Model;
using Pluto.Network;
using DB = Pluto.Network.DB;
using UnityEngine;

namespace Pluto.Menu
{
 	public partial class SceneMonsterBox : ScenePlutoBase,

            ChangeMonsterFlagListener.IEventListener,
            ChangePartyListener.IEventListener,
			EvolveMonsterListener.IEventListener,
			GetMonsterGrowthListener.IEventListener,
			GetMonsterLibraryListener.IEventListener,
			SellMonsterListener.IEventListener,
			StrengthenMonsterListener.IEventListener,
			StrengthenSkillListener.IEventListener,
			TutorialListener.IEventListener,

			DB.IGetMonsterListener,
			DB.IGetMonsterListListener,
            DB.IGetQuickMonsterListener,
            DB.IGetPartyListener,
			DB.IGetItemListener,
			DB.IGetItemListListener,
            DB.IGetEventInfoListener
 	{
        // ========================================================== 公開変数
        //ソート処理
        public List<bool> SortEvBaTapFlag               //カテゴリータブ見分け
        {
            // Sort settings come in one set per list, all stored in this scene. The EvBa set has
            // only tab flags, a tab number and select-all. The SkBa, SkMa, Sell, MoLi, Ill and
            // Dummy sets also each carry an order flag and an element flag list. The setters store
            // the caller's List<bool> reference, so later changes to that list show up here.
            get{ return _sortEvBaTapFlag; }
            set{ _sortEvBaTapFlag = value; }
        }
        public int    SortEvBaFlagId                    //カテゴリータブ番号
        {
            get{ return _sortEvBaFlagId; }
            set{ _sortEvBaFlagId = value; }
        }
        public bool SortEvBaSelectAllFlag               //カテゴリータブ全選択
        {
            get{ return _sortEvBaSelectAllFlag; }
            set{ _sortEvBaSelectAllFlag = value; }
        }
        public bool SortSkBaOrderFlag                   //順番の見分け　true = 相性、false = レベル
        {
            get{ return _sortSkBaOrderFlag; }
            set{ _sortSkBaOrderFlag = value; }
        }
        public List<bool> SortSkBaElementFlag           //属性の見分け
        {
            get{ return _sortSkBaElementFlag; }
            set{ _sortSkBaElementFlag = value; }
        }
        public List<bool> SortSkBaTapFlag               //カテゴリータブ見分け
        {
            get{ return _sortSkBaTapFlag; }
            set{ _sortSkBaTapFlag = value; }
        }
        public int SortSkBaFlagId                   　  //カテゴリータブ番号
        {
            get{ return _sortSkBaFlagId; }
            set{ _sortSkBaFlagId = value; }
        }
        public bool SortSkBaSelectAllFlag               //カテゴリータブ全選択
        {
            get{ return _sortSkBaSelectAllFlag; }
            set{ _sortSkBaSelectAllFlag = value; }
        }
        public bool SortSkMaOrderFlag                   //順番の見分け　true = 相性、false = レベル
        {
            get{ return _sortSkMaOrderFlag; }
            set{ _sortSkMaOrderFlag = value; }
        }
        public List<bool> SortSkMaElementFlag           //属性の見分け
        {
            get{ return _sortSkMaElementFlag; }
            set{ _sortSkMaElementFlag = value; }
        }
        public List<bool> SortSkMaTapFlag               //カテゴリータブ見分け
        {
            get{ return _sortSkMaTapFlag; }
            set{ _sortSkMaTapFlag = value; }
        }
        public int SortSkMaFlagId                   　　//カテゴリータブ番号
        {
            get{ return _sortSkMaFlagId; }
            set{ _sortSkMaFlagId = value; }
        }
        public bool SortSkMaSelectAllFlag               //カテゴリータブ全選択
        {
            get{ return _sortSkMaSelectAllFlag; }
            set{ _sortSkMaSelectAllFlag = value; }
        }
        public bool SortSellOrderFlag                   //順番の見分け　true = 相性、false = レベル
        {
            get{ return _sortSellOrderFlag; }
            set{ _sortSellOrderFlag = value; }
        }
        public List<bool> SortSellElementFlag           //属性の見分け
        {
            get{ return _sortSellElementFlag; }
            set{ _sortSellElementFlag = value; }
        }
        public List<bool> SortSellTapFlag               //カテゴリータブ見分け
        {
            get{ return _sortSellTapFlag; }
            set{ _sortSellTapFlag = value; }
        }
        public int SortSellFlagId               　　　　//カテゴリータブ番号
        {
            get{ return _sortSellFlagId; }
            set{ _sortSellFlagId = value; }
        }
        public bool SortSellSelectAllFlag               //カテゴリータブ全選択
        {
            get{ return _sortSellSelectAllFlag; }
            set{ _sortSellSelectAllFlag = value; }
        }
        public bool SortMoLiOrderFlag                   //順番の見分け　true = 相性、false = レベル
        {
            get{ return _sortMoLiOrderFlag; }
            set{ _sortMoLiOrderFlag = value; }
        }
        public List<bool> SortMoLiElementFlag           //属性の見分け
        {
            get{ return _sortMoLiElementFlag; }
            set{ _sortMoLiElementFlag = value; }
        }
        public List<bool> SortMoLiTapFlag               //カテゴリータブ見分け
        {
            get{ return _sortMoLiTapFlag; }
            set{ _sortMoLiTapFlag = value; }
        }
        public int SortMoLiFlagId                  　  //カテゴリータブ番号
        {
            get{ return _sortMoLiFlagId; }
            set{ _sortMoLiFlagId = value; }
        }
        public bool SortMoLiSelectAllFlag               //カテゴリータブ全選択
        {
            get{ return _sortMoLiSelectAllFlag; }
            set{ _sortMoLiSelectAllFlag = value; }
        }
        public bool IllSortOrderFlag                    //順番の見分け　true = 相性、false = レベル
        {
            get{ return _illSortOrderFlag; }
            set{ _illSortOrderFlag = value; }
        }
        public List<bool> IllSortElementFlag            //属性の見分け
        {
            get{ return _illSortElementFlag; }
            set{ _illSortElementFlag = value; }
        }
        public List<bool> IllSortTapFlag                //カテゴリータブ見分け
        {
            get{ return _illSortTapFlag; }
            set{ _illSortTapFlag = value; }
        }
        public int IllSortFlagId                        //カテゴリータブ番号
        {
            get{ return _illSortFlagId; }
            set{ _illSortFlagId = value; }
        }
        public bool IllSortSelectAllFlag                //カテゴリータブ全選択
        {
            get{ return _illSortSelectAllFlag; }
            set{ _illSortSelectAllFlag = value; }
        }
        public bool SortUpdateFlag						//手持ちモンスター更新確認用
        {
            // PushStateGetMonsterLibrary_ sets this to true, together with SortIllustratedFlag and
            // PartyMemberUpdateFlag, when it skips the library request and calls SortMonsters
            // directly.
            get{ return _sortUpdateFlag; }
            set{ _sortUpdateFlag = value; }
        }
        public bool SortIllustratedFlag                 //図鑑内モンスター更新確認用
        {
            get{ return _sortIllustratedFlag; }
            set{ _sortIllustratedFlag = value; }
        }
        public bool SortInfoUpdateFlag                  //個別テキスト
        {
            get{ return _sortInfoUpdateFlag; }
            set{ _sortInfoUpdateFlag = value; }
        }
        public bool SortOrderFlagDummy                  //順番の見分け　true = 相性、false = レベル
        {
            get{ return _sortOrderFlagDummy; }
            set{ _sortOrderFlagDummy = value; }
        }
        public List<bool> SortElementFlagDummy          //属性の見分け
        {
            get{ return _sortElementFlagDummy; }
            set{ _sortElementFlagDummy = value; }
        }
        public List<bool> SortTapFlagDummy              //カテゴリータブ見分け
        {
            get{ return _sortTapFlagDummy; }
            set{ _sortTapFlagDummy = value; }
        }
        public int SortFlagIdDummy                      //カテゴリータブ番号
        {
            get{ return _sortFlagIdDummy; }
            set{ _sortFlagIdDummy = value; }
        }
        public bool SortSelectAllFlagDummy              //カテゴリータブ全選択
        {
            get{ return _sortSelectAllFlagDummy; }
            set{ _sortSelectAllFlagDummy = value; }
        }
        public List<Monster> SortMonsterList            //ダミーリスト
        {
            // Like the list settings above, the setter keeps the given list instance rather than
            // building a new one.
            get{ return _sortMonsterList; }
            set{ _sortMonsterList = value; }
        }
        public MonsterMenuBundleLoad MonsterBundle
        {
            get{ return _monsterBundel; }
            set{ _monsterBundel = value; }
        }
        public GameObject LockedBtnObj
        {
            get{ return _lockedBtnObj; }
            set{ _lockedBtnObj = value; }
        }
        public GameObject LockedObj
        {
            get{ return _lockedObj; }
            set{ _lockedObj = value; }
        }

        /// <summary>
        /// Growth and event data are held as plain get/set pairs with no checks, so any value,
        /// including null, is stored as given.
        /// </summary>
        public List<MonsterGrowth> MonsterGrowthList                { get{ return _monsterGrowthList; } set{ _monsterGrowthList = value; } }
        public List<EventInfo> EventInfoMonster                     { get{ return _eventInfoMonster; } set{ _eventInfoMonster = value; } }
        public EventInfo EventInfoMixBigSuccess                     { get{ return _eventInfoMixBigSuccess; } set{ _eventInfoMixBigSuccess = value; } }
        public EventInfo EventInfoMixSuperSuccess                   { get{ return _eventInfoMixSuperSuccess; } set{ _eventInfoMixSuperSuccess = value; } }
        public EventInfo EventInfoMixBSSuccess                      { get{ return _eventInfoMixBSSuccess; } set{ _eventInfoMixBSSuccess = value; } }
        public EventInfo EventInfoMixCostEvolve                     { get{ return _eventInfoMixCostEvolve; } set{ _eventInfoMixCostEvolve = value; } }
        public EventInfo EventInfoMixCostSkillUp                    { get{ return _eventInfoMixCostSkillUp; } set{ _eventInfoMixCostSkillUp = value; } }

		//----------//
		public float MonsterScale                   //モンスターサイズ
        {
			// Returns 2.0 on every call; there is no setter and no backing field.
			get{ return 2.0f; }
		}
		public int PowerUpSuccessDegree             //パワーアップ成功回数
        {
			// Has no setter, so callers can only read the count.
			get{ return _powerUpSuccessDegree; }
		}

		public int CompPowerUpItem
        {
			get{ return _compPowerUpItem; }
		}

		public bool GetMonsterLibraryUpdate   //モンスター図鑑ボタン状態確認
        {
			// PushStateGetMonsterLibrary_ reads this and clears it before requesting the library,
			// so each time it is set to true the library is reloaded once. Any later call while it
			// is false re-sorts the local data instead.
			get{ return _getMonsterLibraryUpdate; }
            set{ _getMonsterLibraryUpdate = value; }
		}

        void Awake_()
        {
        }

		void Start_()
		{
            // The mask layer starts hidden, and the sort settings are initialised once at start.
            _maskLayer.SetActive(false);
            SortParamInit();
		}


		//----------------------------------------------------------------------
		StateStack.Result StateServerConnector()
		{
            // Yield is the normal return value; it becomes Continue only on the pass that pushes
            // StateConnectionError.
            var state = StateStack.Result.Yield;
			// On the state's first run, the request counter and the loaded flags are reset, so
			// code polling _serverLoaded sees false until phase 9. _evolveItemLoaded is cleared
			// only by this state.
			if (State.Begin)
			{
				_requestStep = 0;
				_serverLoaded = false;
				_evolveItemLoaded = false;
			}
			if (State.Phase == 0)
			{
				// The phase moves to 1 before the coroutine starts, so later passes wait instead
				// of starting a second request.
				State.Phase = 1;
				LoadingActivate_();
				StartCoroutine(CoroutineServerConnector_((r) => {
					// The callback picks the next phase: Error_None goes straight to 9, and any
					// other code goes to 2 for error handling.
					State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2;
				}));
			}
			else if (State.Phase == 1)
			{
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				// Phase 2 hides the loading indicator first. If no server error is recorded, the
				// non-success result is treated as finished and goes to phase 9.
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					// Retry, Warning and any dealing below Reboot set phase 0, so the request is
					// made again after the error state. Reboot or higher parks this state in phase
					// 1, which only waits, so no new request is made. A Warning here re-sends the
					// request, unlike the states below, which end on a Warning.
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) State.Phase = 0;
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					// The error state is pushed on top in every error case, after the phase to
					// resume in has been chosen.
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				// _serverLoaded is set before Pull, so whatever runs after this state sees the
				// load as complete.
				LoadingDeactivate_();
				_serverLoaded = true;
				State.Pull();
			}
			return state;
		}



		//----------------------------------------------------------------------
		void PushStateStrengthenMonster_()
		{
			// The loading indicator is shown as soon as the request is queued. Phase 0 shows it
			// again on each attempt, which covers retries after phase 2 has hidden it.
			LoadingActivate_();
            State.Push(StateServerStrengthenMonster);
		}

		StateStack.Result StateServerStrengthenMonster()
		{
            var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
                // OldMonster is set from SelectMonster when the state begins, so it holds whatever
                // was selected before the strengthen result arrives.
                OldMonster     = SelectMonster;
            }
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				// Success on the first attempt skips phase 2 entirely and finishes in phase 9.
				StartCoroutine(CoroutineServerStrengthenMonster_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				// Loading is hidden with false here and in phase 9, as in the skill-up state; the
				// other requests use the default call.
				LoadingDeactivate_(false);
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        // A Warning does not retry. PowerUpResultFlag is cleared, root_id returns
                        // to NONE, and the state is set to finish through phase 9.
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					// Even for a Warning, the error state is still pushed on top before this state
					// reaches phase 9.
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
                LoadingDeactivate_(false);
                _serverLoaded = true;
				State.Pull();
			}
			return state;
		}

        //パーティモンスター変更
		//----------------------------------------------------------------------
		bool PushStateChangePartyMonster_()
		{
            // Returns true only when a difference was found and the party request was pushed. With
            // no change nothing is sent and the caller gets false.
            bool sChange = false;
            // OldTeamList must hold at least three teams with five slots each, because it is
            // indexed with the same bounds as the current teams.
            List<GameData.Team> oldteamlist = OldTeamList;  //チェンジ前のパーティーを入れる
            
			// Scans 3 teams of 5 slots each; the !sChange test ends the outer loop once the inner
			// break has found a difference.
			for (int team = 0; team < 3 && !sChange ; ++team)
            {
				var selectTeam = Director.GameData.GetTeamAt(team);
                for (int monst = 0; monst < 5; ++monst)
                {
                    var newMonster = selectTeam.Monsters[monst];        //現在のパーティー
                    var oldMonster = oldteamlist[team].Monsters[monst];   //変更前のパーティー
                    // Slots are compared by presence first and then by Id. Empty in both is
                    // unchanged, and filled in only one is a change. Filled in both with Ids 10
                    // and 12 is also a change, which stops the scan at that slot.
                    if (newMonster == null  &&  oldMonster == null) //両方ともいなければ
                    {
                        continue; //何もしないで次へ
                    }
                    else if (newMonster == null  ||  oldMonster == null)    
                    {
                        sChange = true;  //どちらかがいなければ変更あり
                        break;
                    }
                    else if (newMonster.Id != oldMonster.Id)    //どちらにもいて中身が変わっていれば変更あり
                    {
                        sChange = true;
                        break;
                    }
				}
            }
            if (sChange)    //変更があったら
            {	
				LoadingActivate_();
				// LoadingActivate_ runs only when something changed, so an unchanged party leaves
				// no overlay or pushed state behind.
				State.Push(StateServerChangePartyMonster);
			}
            return sChange;
		}

		StateStack.Result StateServerChangePartyMonster()
		{
            var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				// _partyLoaded is cleared alongside the shared flags; only the party state does
				// this.
				_requestStep   = 0;
				_serverLoaded  = false;
                _partyLoaded   = false;
            }
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineChangePartyMonster_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
					{
						// On a Warning, the menu and promotion update flags are cleared and the
						// state finishes through phase 9 with root_id back to NONE, instead of
						// retrying.
						MonsterMenuUpdateFlag = false;
                        PromotionUpdateFlag = false;
						State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
					}
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				LoadingDeactivate_();
            	_serverLoaded = true;
				State.Pull();
			}
			return state;
		}


		//----------------------------------------------------------------------
		void PushStateEvolveMonster_()
		{
			LoadingActivate_();
			State.Push(StateServerEvolveMonster);
		}

		StateStack.Result StateServerEvolveMonster()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
                // As in the strengthen state, OldMonster takes SelectMonster at the start, before
                // the evolve request is sent.
                OldMonster     = SelectMonster;
            }
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineServerEvolveMonster_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				// This state hides loading with the default call in both phase 2 and phase 9.
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				LoadingDeactivate_();
                _serverLoaded = true;
				State.Pull();
			}
			return state;
		}


        //スキルアップ
		//----------------------------------------------------------------------
		void PushStateSkillUpMonster_()
		{
			LoadingActivate_();
            State.Push(StateServerSkillUpMonster);
		}

		StateStack.Result StateServerSkillUpMonster()
		{
            var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
                // OldMonster takes SelectMonster before the skill-up request, the same as for
                // strengthen and evolve.
                OldMonster     = SelectMonster;
            }
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineServerSkillUpMonster_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_(false);
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
                LoadingDeactivate_(false);
                _serverLoaded = true;
				State.Pull();
			}
			return state;
		}


		//モンスター削除
		//----------------------------------------------------------------------
		void PushStateSellMonster_()
		{
			LoadingActivate_();
			State.Push(StateServerSellMonster);
		}

		StateStack.Result StateServerSellMonster()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				// No monster is stored for a sale; only the shared request flags are reset.
				_requestStep   = 0;
				_serverLoaded  = false;
            }
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineServerSellMonster_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    {
                        // The Warning branch clears PowerUpResultFlag here too, and ends the state
                        // through phase 9.
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				LoadingDeactivate_();
				_serverLoaded = true;
				State.Pull();
			}
			return state;
		}


		//----------------------------------------------------------------------
		bool PushStateNewReset_()
		{
			// Scans the owned monsters and stops at the first one marked IsNew; an empty list
			// leaves the flag false.
			bool bflag = false;
			foreach (var m in Director.GameData.Monsters)
			{
				if (m.IsNew) 
				{
					bflag = true;
					break;
				}
			}
			// The reset request is pushed only when at least one new monster exists, and the
			// return value tells the caller whether a state was pushed.
			if(bflag == true)
			{
				LoadingActivate_();
				State.Push(StateServerResetNewFlag);
			}
            return bflag;
		}

		//----------------------------------------------------------------------
		StateStack.Result StateServerResetNewFlag()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep  = 0;
            	_serverLoaded = false;
			}
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineServerResetNewFlag_((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
                // Loading is hidden at the end only when root_id is NONE; for any other root_id
                // the indicator stays up after this state is pulled. The Warning branch above sets
                // root_id to NONE, so that path always hides it here.
                if (root_id == MONSTERBOX_ROOT_ID.NONE)
                {
                    LoadingDeactivate_();
                }
				_serverLoaded = true;
				State.Pull();
			}
			return state;
		}


		//----------------------------------------------------------------------
		void PushStateChangeMonsterFlag_()
		{
            // Unlike the other Push methods, this one does not show the loading indicator, and the
            // state itself never shows or hides it.
            State.Push(StateServerChangeMonsterFlag);
		}

		//----------------------------------------------------------------------
		StateStack.Result StateServerChangeMonsterFlag()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep  = 0;
            	_serverLoaded = false;
			}
			if (State.Phase == 0)
			{
				State.Phase = 1;
				StartCoroutine(CoroutineChangeMonsterFlag((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				// Phase 2 goes straight to the error check without hiding loading, since this
				// state never showed it.
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				// Completion only sets _serverLoaded and pulls the state; there is no loading
				// indicator to hide.
				_serverLoaded = true;
				State.Pull();
			}
			return state;
		}


		//----------------------------------------------------------------------
		bool PushStateGetMonsterLibrary_()
		{
            // The selected library entry is cleared on both paths, before deciding whether to
            // reload.
            IllustratedDetailsMonster = null;
			if (GetMonsterLibraryUpdate == true)            //図鑑再表示しろ
            {
                LoadingActivate_();
				GetMonsterLibraryUpdate = false;
				State.Push(StateServerGetMonsterLibrary);
                return true;
			}
			else
            {
                // Without a reload, the local lists are refreshed instead: three update flags are
                // raised and SortMonsters runs now. The false result tells the caller no state was
                // pushed.
                PartyMemberUpdateFlag = true;
                SortUpdateFlag = true;
                SortIllustratedFlag = true;
                SortMonsters();
                return false;
            }
		}


		StateStack.Result StateServerGetMonsterLibrary()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
			}
            if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineGetMonsterLibrary((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				LoadingDeactivate_();
            	_serverLoaded = true;
				State.Pull();
			}
			return state;
		}

        
        //タッチした詳細を表示
		//----------------------------------------------------------------------

		void PushStateGetDetailsMonsterLibrary_()
		{
            // The detail entry is cleared before the request is pushed, as the library push also
            // does.
            IllustratedDetailsMonster = null;
            LoadingActivate_();
            State.Push(StateServerGetDetailsMonsterLibrary);
		}

		StateStack.Result StateServerGetDetailsMonsterLibrary()
		{
			var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
			}
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineGetDetailsMonsterLibrary((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
                        PowerUpResultFlag = false;
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
                LoadingDeactivate_();
                _serverLoaded = true;
				State.Pull();
			}
			return state;
		}

        //各育成LvリストをHP攻撃等４つに分けた情報
		//----------------------------------------------------------------------
		void PushStateGetMonsterGrowthPowerUp_()
		{
            // Requests the growth data and follows the same phase flow as the other requests.
            LoadingActivate_();
            State.Push(StateServerGetMonsterGrowthPowerUp);
		}

		StateStack.Result StateServerGetMonsterGrowthPowerUp()
		{
            var state = StateStack.Result.Yield;
			if (State.Begin)
			{
				_requestStep   = 0;
				_serverLoaded  = false;
			}
			if (State.Phase == 0)
			{
				State.Phase = 1; LoadingActivate_();
				StartCoroutine(CoroutineServerGetMonsterGrowthPw((r) => { State.Phase = (r == Pluto.Network.ErrorCode.Error_None) ? 9 : 2; }));
			}
			else if (State.Phase == 1)
			{
				// Goto Phase2
			}
			else if (State.Phase == 2)
			{
				LoadingDeactivate_();
				if (HasServerError())
				{
					var e = GetErrorDealing(ServerError);
					if      (e == ErrorDealings.Retry)   State.Phase = 0;
					else if (e == ErrorDealings.Warning) 
                    { 
						// On a Warning, the three view update flags are cleared instead of
						// PowerUpResultFlag, and the state ends through phase 9 with root_id set
						// to NONE.
						MonsterMatUpdateFlag = false;   //各育成Lv値リスト
                        IconUpdateFlag = false;         //モンスター図鑑アイコン
                        EnterBtnUpdateFlag = false;     //図鑑であるかのボタンチェック
                        State.Phase = 9;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
					else if (e >= ErrorDealings.Reboot) State.Phase = 1;
					else    State.Phase = 0;
					State.Push(StateConnectionError);
					state = StateStack.Result.Continue;
				}
				else
				{
					State.Phase = 9;
				}
			}
			else if (State.Phase == 9)
			{
				LoadingDeactivate_();
                _serverLoaded = true;
				State.Pull();
			}
			return state;
		}
	}
}
