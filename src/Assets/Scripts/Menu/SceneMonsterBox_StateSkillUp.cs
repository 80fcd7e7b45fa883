/*
 * Runs the monster box scene's skill-up screens (base selection, confirmation, material selection,
 * the effect sequence and the result) and its illustrated-list screen. Each of these is a state
 * function that StateStack calls every frame. Each one steps through its own phase in _sceneId:
 * FadeIn, then MainLoop, then any other value, which is handled by the switch's default branch.
 * MainLoop waits until root_id holds a destination other than NONE and starts the exit tweens. The
 * default branch waits for those tweens to finish, records the current screen in
 * _monsterbox_bef_root_id, sets _sceneId back to FadeIn and swaps to the next state, which reads
 * that recorded origin to decide which buttons to animate in.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto;
using Pluto.Model;

namespace Pluto.Menu
{
    public partial class SceneMonsterBox : ScenePlutoBase,
        Pluto.Network.ChangeMonsterFlagListener.IEventListener,
        Pluto.Network.ChangePartyListener.IEventListener,
        Pluto.Network.EvolveMonsterListener.IEventListener,
        Pluto.Network.GetMonsterGrowthListener.IEventListener,
        Pluto.Network.GetMonsterLibraryListener.IEventListener,
        Pluto.Network.SellMonsterListener.IEventListener,
        Pluto.Network.StrengthenMonsterListener.IEventListener,
        Pluto.Network.StrengthenSkillListener.IEventListener,
        Pluto.Network.TutorialListener.IEventListener,
        Pluto.Network.DB.IGetMonsterListener,
        Pluto.Network.DB.IGetMonsterListListener,
        Pluto.Network.DB.IGetQuickMonsterListener,
        Pluto.Network.DB.IGetPartyListener,
        Pluto.Network.DB.IGetItemListener,
        Pluto.Network.DB.IGetItemListListener,
        Pluto.Network.DB.IGetEventInfoListener
    {
        #region メンバ変数
        /// <summary>
        /// Sort orders for monster lists; the members from ILL_NUMBER on are meant for the
        /// illustrated list.
        /// </summary>
        public enum SORT_MODE
        {
            GET,
            LEVEL,
            ATK,
            HP,
            ELEMENT,
            RARE,
            TYPE,
            COST,

            /// <summary>
            /// ILL_NUMBER restarts the numbering at 0, so ILL_NUMBER through ILL_COST have the same
            /// integer values as GET through ELEMENT (for example ILL_RARE == ATK == 2), and
            /// comparisons cannot tell the two groups apart.
            /// </summary>
            ILL_NUMBER = 0,
            ILL_ELEMENT,
            ILL_RARE,
            ILL_TYPE,
            ILL_COST,
        }

        //ルートIDに関する列挙型
        public enum MONSTERBOX_ROOT_ID
        {
            ///////////////////////////////////////////////////////
            MONSTER_MENU = 0,
            PARTY_DETAILS,
            MEMBER_SEL,
            MEMBER_CHANGE,
            MONSTER_DETAILS,
            POWERUP_SEL,
            POWERUP_SELCONFIRM,
            POWERUP_CONFIRM,
            POWERUP_MATSEL,
            POWERUP_DIRECT,
            POWERUP_RESULT,
            EVOLVE_BASESEL,
            EVOLVE_CONFIRM,
            EVOLVE_DIRECT,
            EVOLVE_RESULT,

            SELL_MONSTER,
            EVOLVE_ITEMBOX,
            MONSTER_LIST,

            SKILLUP_BASESEL,
            SKILLUP_CONFIRM,
            SKILLUP_MATSEL,
            SKILLUP_DIRECT,
            SKILLUP_RESULT,

            ILLUSTRATED_SEL,

            /// <summary>
            /// The members from DataLoad on are not screens handled in this file; NONE is the value
            /// these states store back into root_id to mean that no transition is pending.
            /// </summary>
            DataLoad,
            HOME,
            SellMonsterDecided,
            LockMonsterToggled,
            NONE,
            ///////////////////////////////////////////////////////
        }

        /// <summary>
        /// Identifies which list is sorting; base selection writes SkillUpBase and material
        /// selection writes SkillUpMat into _monsterData.SortPlace.
        /// </summary>
        public enum SortPlaceMode
        {
            PartySel,
            PowerUpBase,
            PowerUpMat,
            EvolveBase,
            SkillUpBase,
            SkillUpMat,
            Sell,
            MonsterList,
        };

        //モンスターボックスのシーン遷移に関する列挙型
        public enum SceneMode
        {
            /// <summary>
            /// FadeOut is never named in a case label: the states set it and then reach it through
            /// their default branch. LoadData is used only by StateIllustratedSel_; in the other
            /// states it would also fall into default.
            /// </summary>
            FadeIn,
            LoadData,
            MainLoop,
            FadeOut
        }
        #endregion

        #region 強化プロセス
        //強化ベースモンスターの選択
        StateStack.Result StateSkillUpBaseSel_()
        {
            // Skill-up base selection screen: it is entered from the menu, the details view, the
            // confirmation screen or the result screen, and it leaves toward the menu,
            // confirmation, details or home. It returns Yield while it stays in this state and
            // Continue on the frame it swaps or pulls.
            StateStack.Result result = StateStack.Result.Yield;

            // On the first frame, if PushStateNewReset_ reports true, the state returns at once
            // and the rest of its work waits for a later call.
            if (State.Begin && PushStateNewReset_())
            {
                return StateStack.Result.Continue;
            }
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        // FadeIn does nothing until the server data is loaded, so this check
                        // repeats every frame until it passes.
                        if (_monsterData.ServerLoaded)
                        {
                            // The sort place must be set before the list is shown, so that sorting
                            // applies to the base-selection list.
                            _monsterData.SortPlace = SortPlaceMode.SkillUpBase;
                            NowRootId = MONSTERBOX_ROOT_ID.SKILLUP_BASESEL;
                            _skillupbasesel_root.SetActive(true);
                            // The shared _mainContent, _mainBackBtn and _mainSortBtn fields are
                            // repointed at this screen's children. These child names must exist
                            // under the root, because FindChild returning null would make
                            // .gameObject throw.
                            _mainContent = _skillupbasesel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainBackBtn = _skillupbasesel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainSortBtn = _skillupbasesel_root.transform.FindChild("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();

                            _mainContent.StartMainContent();
                            // The origin screen decides which buttons tween in. From details or
                            // the result screen, the back and sort buttons tween in and the
                            // details panel is restored. From the menu, both buttons tween in.
                            // From confirmation, only the sort button starts. From any other
                            // origin, neither button is started.
                            switch (_monsterbox_bef_root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                case MONSTERBOX_ROOT_ID.SKILLUP_RESULT:
                                    {
                                        _mainBackBtn.StartMainContent();
                                        _mainSortBtn.StartMainContent();
                                        SetMonsterDetailsIn();
                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                    {
                                        _mainBackBtn.StartMainContent();
                                        _mainSortBtn.StartMainContent();
                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                    {
                                        _mainSortBtn.StartMainContent();
                                    }
                                    break;

                            }
                            // TutorialEndFlag takes priority over TutorialFlag. It is cleared
                            // after its message is pushed, so the closing tutorial message appears
                            // only once.
                            if (_monsterData.TutorialEndFlag)
                            {
                                _monsterData.ArrowTuObj = null;
                                var pages = new List<NaviMessageBox.Page>();
                                pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialComposition03", "UI_OK", "UI_CANCEL"));
                                PushStateNaviMessage(pages, true);
                                _monsterData.SetMaskDisp(false);
                                _monsterData.TutorialEndFlag = false;
                            }
                            else if (_monsterData.TutorialFlag)
                            {
                                // TutorialFlag is not cleared here, so this first tutorial message
                                // is pushed again on every entry while the flag stays set.
                                _monsterData.ArrowTuObj = null;
                                var pages = new List<NaviMessageBox.Page>();
                                pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialComposition01", "UI_OK", "UI_CANCEL"));
                                PushStateNaviMessage(pages, true);
                                _monsterData.SetMaskDisp(false);
                            }
                            // Sets _objInCheck at the same moment MainLoop begins; MainLoop then
                            // calls ObjInCheck on every idle frame.
                            _sceneId = SceneMode.MainLoop;
                            _objInCheck = true;
                        }
                    }
                    break;
                case SceneMode.MainLoop:
                    {
                        // These methods only read root_id and reset it to NONE. Any other value
                        // counts as a request to leave this screen, and the main content always
                        // slides out.
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            _sceneId = SceneMode.FadeOut;
                            _mainContent.EndMainContent();
                            // How much surrounding UI slides out depends on the destination.
                            // Details and home remove all of it (home, back, sort and header); the
                            // menu removes back and sort; confirmation removes only sort, since
                            // confirmation starts its own back button.
                            switch (root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                case MONSTERBOX_ROOT_ID.HOME:
                                    {
                                        _mainHomeBtn.EndMainContent();
                                        _mainBackBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                        _mainHeader.EndMainContent();

                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                    {
                                        _mainBackBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                    {
                                        _mainSortBtn.EndMainContent();
                                    }
                                    break;

                            }
                        }
                        else
                        {

                            // Runs while no transition is requested.
                            ObjInCheck();
                            // The tutorial arrow is shown again only when it exists, is hidden,
                            // and the navi dialog is no longer returning Yield, so it does not
                            // appear over an open message.
                            if (_monsterData.TutorialFlag &&
                                _monsterData.ArrowTuObj != null &&
                                !_monsterData.ArrowTuObj.activeSelf &&
                                _naviDialog.Result != NaviDialog.Results.Yield)
                            {
                                _monsterData.ArrowTuObj.SetActive(true);
                            }
                        }
                    }
                    break;

                default:
                    // Waits for every tween flag to go false. Flags of objects that were never
                    // told to slide out are expected to already be false, so the swap happens only
                    // after every started exit animation ends.
                    if (!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag &&
                        !_mainBackBtn.TweenMoveFlag && !_mainSortBtn.TweenMoveFlag && !_mainHeader.TweenMoveFlag)
                    {
                        // _sceneId is reset here because it is shared: the next state starts in
                        // FadeIn only if it is reset before the swap.
                        _sceneId = SceneMode.FadeIn;
                        // The next state reads this value to pick its entry animation. For
                        // example, StateSkillUpConfirm_ places its back button directly, because
                        // SKILLUP_BASESEL is not MONSTER_DETAILS.
                        _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.SKILLUP_BASESEL;
                        switch (root_id)
                        {
                            case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                _skillupbasesel_root.SetActive(false);
                                State.Swap(StateMonsterBoxMenu_);
                                break;
                            case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                _skillupbasesel_root.SetActive(false);
                                State.Swap(StateSkillUpConfirm_);
                                break;
                            // The details view is opened through SetMonsterDetailsOut rather than
                            // a State.Swap, and the screen root is hidden first.
                            case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                _skillupbasesel_root.SetActive(false);
                                SetMonsterDetailsOut();
                                break;
                            case MONSTERBOX_ROOT_ID.HOME:
                                // Homeメニューへ遷移
                                _homeBtnObj.SetActive(false);
                                _headerBtnObj.SetActive(false);
                                // Loads the HomeMenu level with the given timing arguments and
                                // pulls this state off the stack; the home and header button
                                // objects are hidden first.
                                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
                                State.Pull();
                                break;
                        }
                        // root_id goes back to NONE so that the next state's MainLoop does not
                        // read this request as its own.
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;

            }
            //--------------------------------
            return result;
        }

        //強化ベース確認
        StateStack.Result StateSkillUpConfirm_()
        {
            // Confirmation screen for the chosen base; it is entered from base selection, material
            // selection or details, and leaves toward base selection, material selection, the
            // skill-up effect, details or home. It uses the same phase pattern, but it does not
            // set SortPlace or repoint _mainSortBtn.
            StateStack.Result result = StateStack.Result.Yield;

            if (State.Begin && PushStateNewReset_())
            {
                return StateStack.Result.Continue;
            }
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        if (_monsterData.ServerLoaded)
                        {
                            NowRootId = MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM;
                            _skillupconfirm_root.SetActive(true);
                            _mainContent = _skillupconfirm_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainBackBtn = _skillupconfirm_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainContent.StartMainContent();
                            // Only a return from details tweens the back button in and restores
                            // the details panel. Every other origin places the back button
                            // straight at its view position with no animation.
                            switch (_monsterbox_bef_root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                    {
                                        _mainBackBtn.StartMainContent();
                                        SetMonsterDetailsIn();
                                    }
                                    break;
                                default:
                                    {
                                        _mainBackBtn.SetViewPosition();
                                    }
                                    break;

                            }
                            // Shows the second tutorial message on every entry while TutorialFlag
                            // is set; this state does not clear the flag.
                            if (_monsterData.TutorialFlag)
                            {
                                var pages = new List<NaviMessageBox.Page>();
                                pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialComposition02", "UI_OK", "UI_CANCEL"));
                                PushStateNaviMessage(pages, true);
                                _monsterData.SetMaskDisp(false);
                            }
                            _sceneId = SceneMode.MainLoop;
                            _objInCheck = true;
                        }
                    }
                    break;
                case SceneMode.MainLoop:
                    {
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            // The mask is turned on for the whole exit animation and turned off
                            // again in the default branch once all tweens stop.
                            _monsterData.SetMaskDisp(true);
                            _sceneId = SceneMode.FadeOut;
                            _mainContent.EndMainContent();
                            // Only details, home and the skill-up effect remove the home, back and
                            // header UI. Going to base or material selection slides out just the
                            // main content, so the back button stays for the next screen.
                            switch (root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                case MONSTERBOX_ROOT_ID.HOME:
                                case MONSTERBOX_ROOT_ID.SKILLUP_DIRECT:
                                    {
                                        _mainHomeBtn.EndMainContent();
                                        _mainBackBtn.EndMainContent();
                                        _mainHeader.EndMainContent();

                                    }
                                    break;

                            }
                        }
                        else
                        {

                            ObjInCheck();
                        }
                    }
                    break;

                default:
                    if (!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag && !_mainBackBtn.TweenMoveFlag && !_mainHeader.TweenMoveFlag)
                    {
                        // The mask is cleared before the swap, so every destination begins
                        // unmasked.
                        _monsterData.SetMaskDisp(false);
                        _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM;
                        _sceneId = SceneMode.FadeIn;
                        switch (root_id)
                        {
                            // The navi icon is destroyed when going back to base selection or on
                            // to the effect. It is kept for material selection, which returns
                            // here.
                            case MONSTERBOX_ROOT_ID.SKILLUP_BASESEL:
                                _naviSkillUp.DestroyNaviIcon();
                                _skillupconfirm_root.SetActive(false);
                                State.Swap(StateSkillUpBaseSel_);
                                break;
                            case MONSTERBOX_ROOT_ID.SKILLUP_MATSEL:
                                _skillupconfirm_root.SetActive(false);
                                State.Swap(StateSkillUpMatSel_);
                                break;
                            // The header is switched off before the effect sequence, because the
                            // effect states do not start or end the header tweens themselves.
                            case MONSTERBOX_ROOT_ID.SKILLUP_DIRECT:
                                {
                                    SetHeadaerOff();
                                    _naviSkillUp.DestroyNaviIcon();
                                    _skillupconfirm_root.SetActive(false);
                                    State.Swap(StateSkillUpDirect_);
                                }
                                break;

                            case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                _skillupconfirm_root.SetActive(false);
                                SetMonsterDetailsOut();
                                break;
                            case MONSTERBOX_ROOT_ID.HOME:
                                // Homeメニューへ遷移
                                _homeBtnObj.SetActive(false);
                                _headerBtnObj.SetActive(false);
                                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
                                State.Pull();
                                break;
                        }
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;

            }
            //--------------------------------
            return result;
        }

        //強化合成素材選択
        StateStack.Result StateSkillUpMatSel_()
        {
            // Material selection screen. Unlike the two screens before it, it pushes no reset
            // state on its first frame. It is entered from confirmation or details and leaves
            // toward confirmation, details or home.
            StateStack.Result result = StateStack.Result.Yield;
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        if (_monsterData.ServerLoaded)
                        {
                            // Switches sorting to the material list before the list is shown.
                            _monsterData.SortPlace = SortPlaceMode.SkillUpMat;
                            NowRootId = MONSTERBOX_ROOT_ID.SKILLUP_MATSEL;
                            _skillupmatsel_root.SetActive(true);
                            _mainContent = _skillupmatsel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainBackBtn = _skillupmatsel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainEnterBtn = _skillupmatsel_root.transform.FindChild("MainEnterBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                            _mainSortBtn = _skillupmatsel_root.transform.FindChild("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();

                            _mainContent.StartMainContent();
                            // From details, the back, enter and sort buttons tween in and the
                            // details panel is restored. From confirmation, only enter and sort
                            // tween in, because confirmation left its back button in place.
                            switch (_monsterbox_bef_root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                    {
                                        _mainBackBtn.StartMainContent();
                                        _mainEnterBtn.StartMainContent();
                                        _mainSortBtn.StartMainContent();
                                        SetMonsterDetailsIn();
                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                    {
                                        _mainEnterBtn.StartMainContent();
                                        _mainSortBtn.StartMainContent();
                                    }
                                    break;

                            }

                            // Resets the slide position of the material info panel on every entry,
                            // so that each visit starts from the same panel layout.
                            _skillUpMatPanelObj.GetComponent<SkillUpMatSelInfo>().SlidInfoResetPos();
                            _sceneId = SceneMode.MainLoop;
                            _objInCheck = true;
                        }

                    }
                    break;
                case SceneMode.MainLoop:
                    {
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            _sceneId = SceneMode.FadeOut;
                            _mainContent.EndMainContent();
                            // The same split applies on exit: going back to confirmation slides
                            // out only enter and sort, while details and home remove every button
                            // and the header.
                            switch (root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                case MONSTERBOX_ROOT_ID.HOME:
                                    {
                                        _mainHomeBtn.EndMainContent();
                                        _mainBackBtn.EndMainContent();
                                        _mainEnterBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                        _mainHeader.EndMainContent();

                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                    {
                                        _mainEnterBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                    }
                                    break;

                            }
                        }
                        else
                        {

                            ObjInCheck();
                        }
                    }
                    break;

                default:
                    // The enter button's tween is checked here as well, because this is the only
                    // screen in the file that starts one.
                    if (!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag &&
                        !_mainBackBtn.TweenMoveFlag && !_mainEnterBtn.TweenMoveFlag &&
                        !_mainSortBtn.TweenMoveFlag && !_mainHeader.TweenMoveFlag)
                    {
                        _sceneId = SceneMode.FadeIn;
                        _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.SKILLUP_MATSEL;
                        switch (root_id)
                        {
                            case MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM:
                                _skillupmatsel_root.SetActive(false);
                                State.Swap(StateSkillUpConfirm_);
                                break;
                            case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                _skillupmatsel_root.SetActive(false);
                                SetMonsterDetailsOut();
                                break;
                            case MONSTERBOX_ROOT_ID.HOME:
                                // Homeメニューへ遷移
                                _homeBtnObj.SetActive(false);
                                _headerBtnObj.SetActive(false);
                                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
                                State.Pull();
                                break;
                        }
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;

            }
            //--------------------------------
            return result;
        }

        //強化演出
        StateStack.Result StateSkillUpDirect_()
        {
            // Entry point of the skill-up effect. On its first frame it calls
            // PushStateSkillUpMonster_ and yields. Later calls hand over to StateSkillUpDirectMain
            // once the phase is FadeIn and the server data is loaded.
            StateStack.Result result = StateStack.Result.Yield;

            if (State.Begin)
            {
                PushStateSkillUpMonster_();
                return result;
            }
            //--------------------------------
            if (_sceneId == SceneMode.FadeIn && _monsterData.ServerLoaded)
            {
                // _sceneId is not changed here, so StateSkillUpDirectMain starts in the FadeIn
                // phase that the confirmation state's default branch set.
                NowRootId = MONSTERBOX_ROOT_ID.SKILLUP_DIRECT;
                State.Swap(StateSkillUpDirectMain);
                result = StateStack.Result.Continue;
                root_id = MONSTERBOX_ROOT_ID.NONE;
            }
            //--------------------------------
            return result;
        }

        StateStack.Result StateSkillUpDirectMain()
        {
            // Plays the skill-up effect: it loads the model of the selected monster if there is
            // one, starts the effect object, and moves to the result screen after any transition
            // request, without waiting for tweens.
            StateStack.Result result = StateStack.Result.Yield;

            if (State.Begin)
            {
                // When a monster is selected, its model id is queued and loaded, and FadeIn then
                // waits for _monsterLoadFlag. With no selected monster the flag is set at once, so
                // the effect can start with no model load.
                if (_monsterData.SelectMonster != null)
                {
                    _monsterIdList.Add(_monsterData.SelectMonster.MonsterModelId);
                    MonsterObjLoad();
                    return result;
                }
                else
                {
                    _monsterLoadFlag = true;
                }
            }
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        // The effect root is shown and SetStart is called only after the load flag
                        // is set, so the effect never starts before its model is loaded.
                        if (_monsterLoadFlag)
                        {
                            _skillupdirect_root.SetActive(true);
                            _skillupdirect_root.GetComponent<SkillUpDirectCreate>().SetStart();
                            _sceneId = SceneMode.MainLoop;
                        }
                    }
                    break;
                case SceneMode.MainLoop:
                    {
                        // Any non-NONE root_id ends the effect; the destination value is not
                        // checked.
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            _sceneId = SceneMode.FadeOut;
                        }
                    }
                    break;

                default:
                    {
                        // Swaps to the result screen whatever root_id held, and clears root_id so
                        // the result screen does not read it as a new request.
                        _skillupdirect_root.SetActive(false);
                        State.Swap(StateSkillUpResult_);
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;
            }
            //--------------------------------
            return result;
        }

        //強化結果
        StateStack.Result StateSkillUpResult_()
        {
            // Result screen shown after the effect. The root object itself carries the
            // MonsterBoxMainContent, so it has no separate button children. It leaves toward base
            // selection or home.
            StateStack.Result result = StateStack.Result.Yield;
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        if (_monsterData.ServerLoaded)
                        {
                            NowRootId = MONSTERBOX_ROOT_ID.SKILLUP_RESULT;
                            _skillupresult_root.SetActive(true);
                            // Only _mainContent is repointed here; the other button fields keep
                            // the screens they pointed at before.
                            _mainContent = _skillupresult_root.GetComponent<MonsterBoxMainContent>();
                            _mainContent.StartMainContent();
                            _sceneId = SceneMode.MainLoop;
                            _objInCheck = true;
                        }
                    }
                    break;
                case SceneMode.MainLoop:
                    {
                        // Only the main content slides out, so the default branch waits for that
                        // single tween.
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            _sceneId = SceneMode.FadeOut;
                            _mainContent.EndMainContent();
                        }
                        else
                        {

                            ObjInCheck();
                        }
                    }
                    break;

                default:

                    if (!_mainContent.TweenMoveFlag)
                    {
                        _sceneId = SceneMode.FadeIn;
                        // Base selection treats SKILLUP_RESULT like MONSTER_DETAILS when it
                        // enters: its back and sort buttons tween in and SetMonsterDetailsIn is
                        // called.
                        _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.SKILLUP_RESULT;
                        switch (root_id)
                        {
                            case MONSTERBOX_ROOT_ID.SKILLUP_BASESEL:
                                _skillupresult_root.SetActive(false);
                                State.Swap(StateSkillUpBaseSel_);
                                break;
                            case MONSTERBOX_ROOT_ID.HOME:
                                // Homeメニューへ遷移
                                _homeBtnObj.SetActive(false);
                                _headerBtnObj.SetActive(false);
                                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
                                State.Pull();
                                break;
                        }
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;

            }
            //--------------------------------
            return result;
        }
        #endregion

        #region 図鑑共通いろいろ
        ///////////////////////////////////////////////////
        //図鑑用に追加したもの
        ///////////////////////////////////////////////////

        StateStack.Result StateIllustratedSel_()
        {
            // Illustrated list screen. On its first frame it may push the library fetch. Between
            // FadeIn and MainLoop it adds a LoadData phase that waits for the icon data before
            // showing the screen.
            StateStack.Result result = StateStack.Result.Yield;
            // If PushStateGetMonsterLibrary_ reports true, the library fetch state runs first and
            // this state does its own work on a later call.
            if (State.Begin && PushStateGetMonsterLibrary_())
            {
                return StateStack.Result.Continue;
            }
            //--------------------------------
            switch (_sceneId)
            {
                case SceneMode.FadeIn:
                    {
                        if (_monsterData.ServerLoaded)
                        {
                            NowRootId = MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL;
                            // A return from details reuses the existing icons and clears
                            // PartyMemberUpdateFlag by hand, so LoadData passes on its first
                            // frame. Any other origin rebuilds the icons.
                            if (_monsterbox_bef_root_id != MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
                            {
                                _illustratedIconCreate.UpdateIconCreate();
                            }
                            else
                            {
                                // Clearing this flag is what lets LoadData go on without an icon
                                // rebuild.
                                _monsterData.PartyMemberUpdateFlag = false;
                            }
                            _sceneId = SceneMode.LoadData;
                            _objInCheck = true;
                        }
                    }
                    break;

                case SceneMode.LoadData:
                    // LoadData repeats every frame, calling ObjInCheck, until
                    // PartyMemberUpdateFlag reads false; only then are the loading display and the
                    // mask removed and the screen shown.
                    if (!_monsterData.PartyMemberUpdateFlag)
                    {
                        // The buttons are looked up here rather than in FadeIn, so the screen root
                        // becomes active only after the icon data is ready.
                        LoadingDeactivate();
                        _monsterData.SetMaskDisp(false);
                        _illustratedsel_root.SetActive(true);
                        _mainContent = _illustratedsel_root.transform.FindChild("MainContent").gameObject.GetComponent<MonsterBoxMainContent>();
                        _mainBackBtn = _illustratedsel_root.transform.FindChild("MainBackBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                        _mainSortBtn = _illustratedsel_root.transform.FindChild("MainSortBtn").gameObject.GetComponent<MonsterBoxMainContent>();
                        _mainContent.StartMainContent();
                        switch (_monsterbox_bef_root_id)
                        {
                            case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                {
                                    _mainBackBtn.StartMainContent();
                                    _mainSortBtn.StartMainContent();
                                    SetMonsterDetailsIn();
                                }
                                break;
                            case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                {
                                    _mainBackBtn.StartMainContent();
                                    _mainSortBtn.StartMainContent();
                                }
                                break;
                        }

                        _sceneId = SceneMode.MainLoop;
                    }
                    else
                    {
                        // Waits for the icon update to finish.
                        ObjInCheck();
                    }
                    break;

                case SceneMode.MainLoop:
                    {
                        if (root_id != MONSTERBOX_ROOT_ID.NONE)
                        {
                            _sceneId = SceneMode.FadeOut;
                            _mainContent.EndMainContent();
                            switch (root_id)
                            {
                                case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                case MONSTERBOX_ROOT_ID.HOME:
                                    {
                                        _mainHomeBtn.EndMainContent();
                                        _mainBackBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                        _mainHeader.EndMainContent();
                                    }
                                    break;
                                case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                    {
                                        _mainBackBtn.EndMainContent();
                                        _mainSortBtn.EndMainContent();
                                    }
                                    break;
                            }

                        }
                    }
                    break;

                default:
                    // The same wait as base selection: every tween flag must be false before the
                    // swap, so no exit animation is cut off.
                    if (!_mainContent.TweenMoveFlag && !_mainHomeBtn.TweenMoveFlag &&
                        !_mainBackBtn.TweenMoveFlag && !_mainSortBtn.TweenMoveFlag && !_mainHeader.TweenMoveFlag)
                    {
                        _sceneId = SceneMode.FadeIn;
                        // The menu and details read this origin when they enter. On a return from
                        // details, this state skips the icon rebuild because of the
                        // MONSTER_DETAILS check in FadeIn.
                        _monsterbox_bef_root_id = MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL;
                        switch (root_id)
                        {
                            case MONSTERBOX_ROOT_ID.MONSTER_MENU:
                                _illustratedsel_root.SetActive(false);
                                State.Swap(StateMonsterBoxMenu_);
                                break;
                            case MONSTERBOX_ROOT_ID.MONSTER_DETAILS:
                                _illustratedsel_root.SetActive(false);
                                SetMonsterDetailsOut();
                                break;
                            case MONSTERBOX_ROOT_ID.HOME:
                                // Homeメニューへ遷移
                                _homeBtnObj.SetActive(false);
                                _headerBtnObj.SetActive(false);
                                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1f, true);
                                State.Pull();
                                break;
                        }
                        result = StateStack.Result.Continue;
                        root_id = MONSTERBOX_ROOT_ID.NONE;
                    }
                    break;

            }
            //--------------------------------
            return result;
        }
        #endregion
    }
}
