/*
 * Drives the home menu scene: a stack of per-frame state functions loads sound, assets, event,
 * banner and party data, then runs login bonus, campaign code, friend bonus, notice, badges and an
 * optional tutorial segment before settling in a main state that waits for a button to pick the
 * next scene. Every server call follows one pattern: a coroutine clears the stored error, sets a
 * done flag to false, sends the request with this object as listener, waits until the matching
 * callback sets the flag, then hands the server error to a delegate that moves the calling state's
 * phase forward or into an error phase. Error phases wait for the connection-error dialog and then
 * return to a saved retry phase. Shared fields carry results between states, so the push order in
 * Start matters: event info decides which banners and whether the event board load, party data
 * decides which monster prefabs are placed, and the tutorial flag changes how later states behave.
 */
namespace Pluto.Menu
{
    using Pluto.Engine;
    using Pluto.Network;
    using Pluto.Network.DB;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Implements all the listener interfaces so RequestHelper calls can pass this instance and
    /// have responses land in the on... callbacks below; those callbacks store results and set the
    /// done flag that the waiting coroutine polls.
    /// </summary>
    public class HomeMenu : ScenePlutoBase, ChangeNameListener.IEventListener, CheckInfoRaidListener.IEventListener, GetLoginBonusListener.IEventListener, InputCampaignCodeListener.IEventListener, StartMissionListener.IEventListener, TutorialListener.IEventListener, IGetMonsterListListener, IGetPartyListener, IGetGiftListListener, IGetMessageBoxListListener, IGetEventInfoListener, IGetRaidInfoListener
    {
        /// <summary>
        /// Reports m_stateHomeMainFlg, which _stateHomeMain sets on every frame it runs and the
        /// login bonus, present, message, my page and shop restore states clear.
        /// </summary>
        public bool MainState
        {
            get
            {
                return this.m_stateHomeMainFlg;
            }
        }

        /// <summary>
        /// Returns true when a click must be ignored: either the main state is not active or its
        /// phase is not 1, the only phase in which it waits for a scene choice. For example, while
        /// the present box state runs on top the flag is false and every guarded button does
        /// nothing; once a scene was chosen the main state is in phase 2 and further clicks are
        /// dropped.
        /// </summary>
        private bool ClickJudg()
        {
            bool flg = false;
            if (!this.m_stateHomeMainFlg || (this._stateStack.Phase != 1))
            {
                flg = true;
            }
            return flg;
        }

        /// <summary>
        /// Picks which tutorial segment _stateTutorial should run by storing a code in
        /// m_tutorialPhase, and returns whether any applies. Outside the main tutorial only two
        /// optional segments are checked: bingo start (21) when its flag is set and a card is
        /// found, then gear (20) when tutorial flag 103 is unset and the player has gear. Inside
        /// the tutorial the checks run in a fixed order, so the first matching game-data flag wins;
        /// progress 0 gives code 1, which leaves _stateTutorial at phase 0. The bingo card
        /// component under the header must exist, since it is used without a null check.
        /// </summary>
        private bool CheckTutorial()
        {
            Transform transform = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
            BingoCardCommon component = transform.GetComponent<BingoCardCommon>();
            if (!Director.GameData.IsTutorial)
            {
                if (Director.GameData.IsTutorialBingoStart && component.IsFind)
                {
                    this.m_tutorialPhase = 21;
                    return true;
                }
                // Flag 103 is the same number that _stateTutorial sends in phase 2002 after
                // showing the gear message.
                if (!UniqueComponent<gv>.Instance.My.TutorialFlag[103L] && (UniqueComponent<gv>.Instance.My.Gear > 0L))
                {
                    this.m_tutorialPhase = 20;
                    return true;
                }
                return false;
            }
            // Each code chosen below maps to a block in _stateTutorial: 2 to phase 4, 3 to 100, 4
            // to 200, 5 to 400, 6 to 500, 7 to 600, 8 to 700 and 9 to 800.
            int tutorialProgress = Director.GameData.TutorialProgress;
            GameHelper.Log("/************  TutorialProgress : " + tutorialProgress);
            if (tutorialProgress == 0)
            {
                this.m_tutorialPhase = 1;
                return true;
            }
            if (Director.GameData.IsTutorialBattle)
            {
                this.m_tutorialPhase = 2;
                return true;
            }
            if (Director.GameData.IsTutorialGatsha)
            {
                this.m_tutorialPhase = 3;
                return true;
            }
            if (Director.GameData.IsTutorialNameEntry)
            {
                this.m_tutorialPhase = 4;
                return true;
            }
            // The bingo codes also need a found card, so with no card the later flags are tried
            // instead.
            if (Director.GameData.IsTutorialBingoStart && component.IsFind)
            {
                this.m_tutorialPhase = 5;
                return true;
            }
            if (Director.GameData.IsTutorialQuestAndPartySelect)
            {
                this.m_tutorialPhase = 6;
                return true;
            }
            if (Director.GameData.IsTutorialBattleSecond)
            {
                this.m_tutorialPhase = 7;
                return true;
            }
            if (Director.GameData.IsTutorialBingoAchieve && component.IsFind)
            {
                this.m_tutorialPhase = 8;
                return true;
            }
            if (Director.GameData.IsTutorialEnd)
            {
                this.m_tutorialPhase = 9;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zooms the home camera over half a second: each frame t is the elapsed time over 0.5, the
        /// orthographic size goes from 1 toward 0.5 and the local position from the origin toward
        /// (x, y). At 0.25 s with x = 2 the size is 0.75 and posX is 1.
        /// </summary>
        private IEnumerator CameraMove(float x, float y)
        {
            float maxTime = 0.5f;
            float cameraTimer = 0f;
            while (maxTime > cameraTimer)
            {
                float size = Mathf.Lerp(1f, 0.5f, cameraTimer / maxTime);
                this.m_homeCamera.orthographicSize = size;
                float posX = Mathf.Lerp(0f, x, cameraTimer / maxTime);
                float posY = Mathf.Lerp(0f, y, cameraTimer / maxTime);
                Vector3 pos = new Vector3(posX, posY, 0f);
                this.m_homeCamera.transform.localPosition = pos;
                // The timer advances by Director.DeltaTime and the coroutine yields once per
                // frame, spreading the zoom over frames.
                cameraTimer += Director.DeltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Sends Director.CampaignCode and waits until onInputCampaignCode or its failure callback
        /// sets _serialAPIDone, then passes the server error on; the calling state treats
        /// Error_None as success.
        /// </summary>
        private IEnumerator CoroutineCampaignCodeAPI(Action<ErrorCode> callback)
        {
            // The error is cleared before the request so a code left by an earlier call can't be
            // read as this request's result.
            base.ClearServerError(true);
            this._serialAPIDone = false;
            RequestHelper.inputCampaignCode(this, Director.CampaignCode);
            // CoroutineTimeOut from the base class keeps waiting while the predicate is true, that
            // is until the callback flips the done flag.
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._serialAPIDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Fetches the raid list; onGetRaidInfoList sets m_raidAppearance and m_boardCount while
        /// marking the wait done.
        /// </summary>
        private IEnumerator CoroutineCheckRaidAppearance(Action<ErrorCode> callback)
        {
            // _eventDone is shared with the event info and raid check requests; the states start
            // these in separate phases, each waiting for the previous one to finish.
            this._eventDone = false;
            base.ClearServerError(true);
            RequestHelper.getRaidInfoList(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._eventDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Fetches event info; onGetEventInfoList fills the banner list and may set m_raidOpen,
        /// both read later by _StateSetBannerAssets and _stateObjectPlacement.
        /// </summary>
        private IEnumerator CoroutineGetEventInfo(Action<ErrorCode> callback)
        {
            this._eventDone = false;
            base.ClearServerError(true);
            RequestHelper.getEventInfoList(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._eventDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Requests the login bonus lists; onGetLoginBonus hands them to m_loginBonus before
        /// setting the done flag, so the data is in place when the callback advances
        /// _stateLoginBonus.
        /// </summary>
        private IEnumerator CoroutineGetLoginBonus(Action<ErrorCode> callback)
        {
            base.ClearServerError(true);
            this._loginBonusDone = false;
            RequestHelper.getLoginBonus(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._loginBonusDone));
            callback(base.ServerError);
            yield return null;
        }

        /// <summary>
        /// Loads the monster list first and the party second: onGetParty resolves each member
        /// through Director.GameData.GetMonsterWithId, which looks in the monsters that
        /// onGetMonsterList stores.
        /// </summary>
        private IEnumerator CoroutineGetParty(Action<ErrorCode> callback)
        {
            this._getPartyDone = false;
            this._getMonsterListDone = false;
            base.ClearServerError(true);
            RequestHelper.getMonsterList((IGetMonsterListListener) this, false, false);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._getMonsterListDone));
            // getParty is called with 0L, and onGetParty in turn keeps only entries whose PartyNo
            // is 0.
            RequestHelper.getParty(this, 0L);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._getPartyDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Sends the raid check that _stateSetEventBoard issues before reading the raid list; its
        /// response only ends the wait.
        /// </summary>
        private IEnumerator CoroutineServerRaidInfoConnector_(Action<ErrorCode> callback)
        {
            this._eventDone = false;
            base.ClearServerError(true);
            RequestHelper.checkInfoRaid(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._eventDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Treats the dialog as finished when there is none or its Result is no longer None; error
        /// phases poll this before reading the error dealing, so they wait for as long as the user
        /// has not answered.
        /// </summary>
        public bool GetDialogEnd()
        {
            if ((base._dialog != null) && (base._dialog.Result == DialogCommon.Results.None))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the current server error to the handling the base class assigns; the error phases
        /// compare the result with Retry, Warning and anything from Reboot upward.
        /// </summary>
        public ErrorDealings GetMainBaseErrorDealing()
        {
            return base.GetErrorDealing(base.ServerError);
        }

        /// <summary>
        /// Shows the progress view bound to the base state cache so loader states can report
        /// progress; both parameters are ignored by this override.
        /// </summary>
        public override void LoadingActivate(float initialAlpha = 0f, bool showSSA = true)
        {
            this.m_percentageView.SetCache(base._stateCache);
            this.m_percentageView.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unbinds the cache before hiding the view; _stateLoadindEnd calls this once loading is
        /// complete.
        /// </summary>
        public override void LoadingDeactivate()
        {
            this.m_percentageView.SetCache(null);
            this.m_percentageView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fetches the message box list; onGetMessageBoxList adds each unopened message to
        /// m_messageCnt.
        /// </summary>
        private IEnumerator MessageLoadCoroutine(Action<ErrorCode> callback)
        {
            base.ClearServerError(true);
            this._messageListDone = false;
            RequestHelper.getMessageBoxList(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._messageListDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Opens the banner link outside the game through Application.OpenURL; like the other
        /// guarded handlers it does nothing while ClickJudg reports the main state busy.
        /// </summary>
        public void OnClickBannerBrowser(string nextURL)
        {
            if (!this.ClickJudg())
            {
                Application.OpenURL(nextURL);
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            }
        }

        /// <summary>
        /// Stores the banner's string as a scene name; _stateHomeMain loads it on its next frame in
        /// phase 1.
        /// </summary>
        public void OnClickBannerScene(string nextURL)
        {
            if (!this.ClickJudg())
            {
                this.m_nextScene = nextURL;
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            }
        }

        /// <summary>
        /// Remembers the page and pushes _stateBannerWebView, which shows it and pulls itself once
        /// the web view reports it is closed.
        /// </summary>
        public void OnClickBannerWebView(string nextURL)
        {
            if (!this.ClickJudg())
            {
                this.m_nextWebView = nextURL;
                base.State.Push(new Func<StateStack.Result>(this._stateBannerWebView), 0, 0, 0f, null);
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            }
        }

        /// <summary>
        /// Awake hides the debug button, so this handler is reached only if that button is active
        /// again.
        /// </summary>
        public void OnClickDebugMenu()
        {
            if (!this.ClickJudg())
            {
                this.m_nextScene = "DebugMenu";
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            }
        }

        /// <summary>
        /// Goes to the raid menu only when onGetEventInfoList found a raid opening event the
        /// player's level allows; otherwise only the select sound plays.
        /// </summary>
        public void OnClickEventBoard()
        {
            if (!this.ClickJudg())
            {
                if (this.m_raidOpen)
                {
                    this.m_nextScene = "RaidMenu";
                }
                Director.SoundManager.Play(this._seButtonSelect, 1f, 1f);
            }
        }

        /// <summary>
        /// Queues the friend scene for _stateHomeMain and records the click with analytics.
        /// </summary>
        public void OnClickFriend()
        {
            if (!this.ClickJudg())
            {
                this.m_nextScene = "FriendMenu";
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
                AnalyticsManager.LogEvent(AnalyticsManager.CLICK_FRIEND_BTN, null);
            }
        }

        /// <summary>
        /// During the gacha tutorial step m_tutorialGachaBt lets the click through even though
        /// ClickJudg blocks, because the tutorial state is running instead of the main state; phase
        /// 102 of _stateTutorial then loads the scene stored here.
        /// </summary>
        public void OnClickGacha()
        {
            if (!this.m_tutorialGachaBt && this.ClickJudg())
            {
                return;
            }
            this.m_nextScene = "Gatsha";
            Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            AnalyticsManager.LogEvent(AnalyticsManager.CLICK_GACHA_BTN, null);
        }

        /// <summary>
        /// Pushes _stateMessage, which opens the message box over the home screen and updates the
        /// unread badge when it closes.
        /// </summary>
        public void OnClickMessage()
        {
            if (!this.ClickJudg())
            {
                base.State.Push(new Func<StateStack.Result>(this._stateMessage), 0, 0, 0f, null);
                Director.SoundManager.Play(this._seButtonSelect, 1f, 1f);
            }
        }

        public void OnClickMonster()
        {
            if (!this.ClickJudg())
            {
                this.m_nextScene = "MonsterBox";
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
                AnalyticsManager.LogEvent(AnalyticsManager.CLICK_MONSTER_BTN, null);
            }
        }

        /// <summary>
        /// Pushes _stateMyPage instead of changing scene; the my page panel reports back through
        /// the callback that state passes.
        /// </summary>
        public void OnClickMyPage()
        {
            if (!this.ClickJudg())
            {
                this._stateStack.Push(new Func<StateStack.Result>(this._stateMyPage), 0, 0, 0f, null);
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
                AnalyticsManager.LogEvent(AnalyticsManager.CLICK_QUEST_BTN, null);
            }
        }

        /// <summary>
        /// Pushes _statePresent, which opens the present box and refreshes the gift badge count.
        /// </summary>
        public void OnClickPresent()
        {
            if (!this.ClickJudg())
            {
                this._stateStack.Push(new Func<StateStack.Result>(this._statePresent), 0, 0, 0f, null);
                Director.SoundManager.Play(this._seButtonSelect, 1f, 1f);
            }
        }

        /// <summary>
        /// Like OnClickGacha, m_tutorialQuestBt bypasses ClickJudg during the quest tutorial step,
        /// whose phase 503 loads the scene. The quest mode is set to area select before the scene
        /// change.
        /// </summary>
        public void OnClickQuest()
        {
            if (!this.m_tutorialQuestBt && this.ClickJudg())
            {
                return;
            }
            this.m_nextScene = "QuestMenu";
            Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
            Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
            AnalyticsManager.LogEvent(AnalyticsManager.CLICK_QUEST_BTN, null);
        }

        public void OnClickShake()
        {
            if (!this.ClickJudg())
            {
                this.m_nextScene = "ShakeMenu";
                Director.SoundManager.Play(this._seButtonDecide, 1f, 1f);
                AnalyticsManager.LogEvent(AnalyticsManager.CLICK_SHAKE_BTN, null);
            }
        }

        /// <summary>
        /// Success and failure both end the wait; only the failure stores a code, which
        /// TutorialNameCoroutine passes to its callback.
        /// </summary>
        public void onChangeName(ChangeNameResponse response)
        {
            this._changeNameDone = true;
        }

        public void onChangeNameFailed(int errorCode)
        {
            base.SetServerError((ErrorCode) errorCode);
            this._changeNameDone = true;
        }

        /// <summary>
        /// The raid check response carries nothing this scene keeps; it only ends the shared wait.
        /// </summary>
        public void onCheckInfoRaid(CheckInfoRaidResponse response)
        {
            this._eventDone = true;
        }

        public void onCheckInfoRaidFailed(int errorCode)
        {
            this._eventDone = true;
            base.SetServerError((ErrorCode) errorCode);
        }

        /// <summary>
        /// The single-event callback only ends the wait; the list callback below is the one that
        /// feeds the banners.
        /// </summary>
        public void onGetEventInfo(Pluto.Model.EventInfo result)
        {
            this._eventDone = true;
        }

        /// <summary>
        /// Keeps every event whose BannerAssetName is not the text "0" as a banner, and turns on
        /// the event board when any event is a raid opening and the player's level is at least the
        /// configured raid level. Banners are sorted by AssetPriority before being added, lowest
        /// first, so priorities 3, 1, 2 are added as 1, 2, 3.
        /// </summary>
        public void onGetEventInfoList(List<Pluto.Model.EventInfo> result)
        {
            this._eventDone = true;
            List<Pluto.Model.EventInfo> list = new List<Pluto.Model.EventInfo>();
            foreach (Pluto.Model.EventInfo info in result)
            {
                // An event with the banner name "0" gets no banner but is still checked for a raid
                // opening below.
                if (info.BannerAssetName != "0")
                {
                    list.Add(info);
                }
                if ((info.Type == gv.EventType.RaidOpen) && (UniqueComponent<gv>.Instance.My.Level >= UniqueComponent<gv>.Instance.Config.OpenLevelRaid))
                {
                    this.m_raidOpen = true;
                }
            }
            list.Sort(delegate (Pluto.Model.EventInfo a, Pluto.Model.EventInfo b) {
                // Priorities are compared by subtracting and casting the difference to int, so a
                // lower AssetPriority sorts first.
                return (int) (a.AssetPriority - b.AssetPriority);
            });
            foreach (Pluto.Model.EventInfo info2 in list)
            {
                this.m_homeBanner.AddData(info2);
            }
        }

        /// <summary>
        /// Every gift returned counts toward the present badge.
        /// </summary>
        public void onGetGiftList(List<Pluto.Model.Gift> result)
        {
            this._presentListDone = true;
            this.m_presentCnt = result.Count;
        }

        /// <summary>
        /// Feeds the beginner, comeback, event and normal bonus lists to m_loginBonus in that
        /// order, then ends the wait.
        /// </summary>
        public void onGetLoginBonus(GetLoginBonusResponse response)
        {
            this.m_loginBonus.AddLoginBonusDataList(HomeLoginBonus.LoginBonusType.ROOKIE, Enumerable.ToList<Pluto.Model.Gift>(response.LoginBeginnerBonus));
            this.m_loginBonus.AddLoginBonusDataList(HomeLoginBonus.LoginBonusType.COMEBACK, Enumerable.ToList<Pluto.Model.Gift>(response.LoginComebackBonus));
            this.m_loginBonus.AddLoginBonusDataList(HomeLoginBonus.LoginBonusType.EVENT, Enumerable.ToList<Pluto.Model.Gift>(response.LoginEventBonus));
            this.m_loginBonus.AddLoginBonusDataList(HomeLoginBonus.LoginBonusType.NORMAL, Enumerable.ToList<Pluto.Model.Gift>(response.LoginBonus));
            this._loginBonusDone = true;
        }

        public void onGetLoginBonusFailed(int errorCode)
        {
            base.SetServerError((ErrorCode) errorCode);
            this._loginBonusDone = true;
        }

        /// <summary>
        /// Adds one to m_messageCnt for each message not yet opened, for the badge shown in
        /// StatePresentMessage_ phase 4.
        /// </summary>
        public void onGetMessageBoxList(List<Pluto.Model.MessageBox> result)
        {
            this._messageListDone = true;
            foreach (Pluto.Model.MessageBox box in result)
            {
                if (!box.IsOpen)
                {
                    this.m_messageCnt++;
                }
            }
        }

        /// <summary>
        /// Stores the full monster list in game data; CoroutineGetParty waits for this before
        /// requesting the party.
        /// </summary>
        public void onGetMonsterList(List<Pluto.Model.Monster> result)
        {
            Director.GameData.Monsters = result;
            this._getMonsterListDone = true;
        }

        /// <summary>
        /// Keeps only members of party 0 whose monster exists in the stored list, writing each
        /// model id at its SlotNo. SlotNo must be below six, the length of m_PartyModelId. Example:
        /// a party 0 entry in slot 2 whose monster has model id m stores m at index 2; a party 1
        /// entry is skipped.
        /// </summary>
        public void onGetParty(List<Pluto.Model.Party> result)
        {
            foreach (Pluto.Model.Party party in result)
            {
                Pluto.Model.Monster monsterWithId = Director.GameData.GetMonsterWithId(party.UserMonsterId);
                if ((party.PartyNo == 0L) && (monsterWithId != null))
                {
                    this.m_PartyModelId[party.SlotNo] = monsterWithId.MonsterModelId;
                }
            }
            this._getPartyDone = true;
        }

        /// <summary>
        /// The attacker and single raid callbacks only end the shared wait.
        /// </summary>
        public void onGetRaidAttackerInfo(Pluto.Model.RaidAttackerInfo result)
        {
            this._eventDone = true;
        }

        public void onGetRaidAttackerInfoList(List<Pluto.Model.RaidAttackerInfo> result)
        {
            this._eventDone = true;
        }

        public void onGetRaidInfo(Pluto.Model.RaidInfo result)
        {
            this._eventDone = true;
        }

        /// <summary>
        /// Each raid still alive turns on the appearance effect, and alive raids whose summon
        /// status is Rescue add one to m_boardCount. Example: three alive raids of which two are
        /// Rescue, plus one dead Rescue raid, give appearance true and a count of 2.
        /// </summary>
        public void onGetRaidInfoList(List<Pluto.Model.RaidInfo> result)
        {
            this._eventDone = true;
            foreach (Pluto.Model.RaidInfo info in result)
            {
                if (info.AliveStatus == gv.RaidAliveStatus.Alive)
                {
                    this.m_raidAppearance = true;
                    if (info.SummonStatus == gv.RaidSummonStatus.Rescue)
                    {
                        this.m_boardCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Both outcomes end the wait; _stateCampaingCodeAPI tells them apart by the stored error.
        /// </summary>
        public void onInputCampaignCode(InputCampaignCodeResponse response)
        {
            this._serialAPIDone = true;
        }

        public void onInputCampaignCodeFailed(int errorCode)
        {
            base.SetServerError((ErrorCode) errorCode);
            this._serialAPIDone = true;
        }

        /// <summary>
        /// Stores the mission master from the response before tutorial phase 6 loads the Battle
        /// scene; DumpMissionMaster is called on both the success and the failure path.
        /// </summary>
        public void onStartMission(StartMissionResponse response)
        {
            GameHelper.Log("tutorial battle request success.");
            Director.GameData.SetMissionMaster(response);
            Director.GameData.DumpMissionMaster();
            this._startMissionDone = true;
        }

        public void onStartMissionFailed(int errorCode)
        {
            GameHelper.Error("tutorial battle request failure.");
            base.SetServerError((ErrorCode) errorCode);
            this._startMissionDone = true;
            Director.GameData.DumpMissionMaster();
        }

        /// <summary>
        /// Tutorial flag responses only log and end the wait; the flag number sent is chosen by the
        /// caller.
        /// </summary>
        public void onTutorial(TutorialResponse response)
        {
            GameHelper.Log("tutorial request success.");
            this._tutorialDone = true;
        }

        public void onTutorialFailed(int errorCode)
        {
            GameHelper.Error("tutorial request failure.");
            base.SetServerError((ErrorCode) errorCode);
            this._tutorialDone = true;
        }

        /// <summary>
        /// Fits the UI root to Director.UIHeight, collects the tweeners under this object, hides
        /// the debug button and takes the assets controller that _stateObjectPlacement fills with
        /// monster prefabs.
        /// </summary>
        protected override void Awake()
        {
            this.m_uiRoot = base.transform.GetComponent<UIRoot>();
            if (this.m_uiRoot != null)
            {
                this.m_uiRoot.fitHeight = true;
                this.m_uiRoot.manualHeight = Director.UIHeight;
            }
            // Replaces the serialized m_tweener array; GetComponentsInChildren without arguments
            // skips inactive objects, so only tweeners active at this point are found.
            this.m_tweener = base.transform.GetComponentsInChildren<UITweener>();
            this.m_debugMenuButton.gameObject.SetActive(false);
            this.m_assetsPool = SingletonBase<AssetsController>.Instance;
        }

        /// <summary>
        /// Fetches the gift list; onGetGiftList stores its count for the present badge.
        /// </summary>
        private IEnumerator PresentLoadCoroutine(Action<ErrorCode> callback)
        {
            base.ClearServerError(true);
            this._presentListDone = false;
            RequestHelper.getGiftList(this);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._presentListDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Releases the banner resources and drops the reference when the scene object is
        /// destroyed, then asks Director to clear its home resource cache.
        /// </summary>
        private void OnDestroy()
        {
            this.m_bannerCache.ClearResources();
            this.m_bannerCache = null;
            SingletonBase<Director>.Instance.ClearHomeResourceCache(string.Empty);
        }

        /// <summary>
        /// Starts every tweener whose tag matches, optionally rewinding it first; each is enabled
        /// before playing because a finished NGUI tweener switches itself off.
        /// </summary>
        private void PlayTweenWithTagId(string tagId, bool reset = false)
        {
            foreach (UITweener tweener in this.m_tweener)
            {
                if (tweener.tweenTagId == tagId)
                {
                    if (reset)
                    {
                        tweener.ResetToBeginning();
                    }
                    tweener.enabled = true;
                    tweener.PlayForward();
                }
            }
        }

        /// <summary>
        /// Stores a code for a later SetErrorCodeDialog; it does not change the base server error
        /// by itself.
        /// </summary>
        public void SetErrorCode(ErrorCode code)
        {
            this._severErrorCode = code;
        }

        public void SetErrorCodeCrear()
        {
            base.ClearServerError(true);
        }

        /// <summary>
        /// Resets the current state's phase to 0 before pushing the error dialog, so that state
        /// starts over once the dialog is gone; the stored code becomes the server error the dialog
        /// reports.
        /// </summary>
        public void SetErrorCodeDialog()
        {
            base.State.Phase = 0;
            base.SetServerError(this._severErrorCode);
            base.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
        }

        /// <summary>
        /// Instantiates each party member's prefab at its slot's root, once per scene:
        /// m_objectPlacement blocks later calls, which matters because both _stateTutorial and
        /// _stateSetObjPlacement call this. Slots with no model id or no prefab stay empty. Prefabs
        /// come from _stateObjectPlacement phase 3, so a call before that finds none and still sets
        /// the guard.
        /// </summary>
        private void SetObjectPlacement()
        {
            if (!this.m_objectPlacement)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (!string.IsNullOrEmpty(this.m_PartyModelId[i]))
                    {
                        GameObject obj2 = this.m_PartyPref[i];
                        if (obj2 != null)
                        {
                            GameObject obj3 = UnityEngine.Object.Instantiate(obj2, this.m_PartyRoot[i].transform.position, Quaternion.identity) as GameObject;
                            PLBtlUnit unit = obj3.GetComponent<PLBtlUnit>();
                            // A kinematic 2D rigidbody is not moved by physics forces, so the unit
                            // stays at its root.
                            unit.rigidbody2D.isKinematic = true;
                            unit.IsStandalone = true;
                            // Scale is 768 divided by the UI height: 1 at a height of 768, 0.5 at
                            // 1536.
                            unit.Scale = 768f / Director.UIHeight;
                            unit.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
                        }
                    }
                }
                this.m_objectPlacement = true;
            }
        }

        /// <summary>
        /// Hides the boxes, badges and event board until states decide to show them, then builds
        /// the startup stack. The stack runs its top entry, so states run in reverse push order, as
        /// the progress ranges show: BGM 0–10, SE 10–20, assets 20–60, SSA 60–70, event data 75,
        /// banners 81–90, patch end 100.
        /// </summary>
        protected override void Start()
        {
            this.m_stateHomeMainFlg = false;
            this.m_presentBox.gameObject.SetActive(false);
            this.m_messageBox.gameObject.SetActive(false);
            this.m_presentBt.SetActive(false);
            this.m_messageBt.SetActive(false);
            this.m_mypageFriend.SetActive(false);
            this.m_eventBoardObj.SetActive(false);
            // Pushed first so it sits at the bottom and runs only after every startup state has
            // pulled itself.
            this._stateStack.Push(new Func<StateStack.Result>(this._stateHomeMain), 0, 0, 0f, null);
            // From here to the login bonus are the steps seen by the player after loading; they
            // run from the last pushed to the first, ending with the badges just above the main
            // state.
            base.State.Push(new Func<StateStack.Result>(this.StatePresentMessage_), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateNotice), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateBingoAchievement), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateFriendBonus), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateLoginBonus), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateCampaingCodeAPI), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateSetEventBoard), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateSetObjPlacement), 0, 0, 0f, null);
            // The tutorial check runs before _stateSetObjPlacement, so a tutorial segment that
            // places the party does it first and the later placement state finds the guard set.
            base.State.Push(new Func<StateStack.Result>(this._stateTutorialCheck), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateLoadindEnd), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateShopRestore), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._patchResourcesEnd), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._stateObjectPlacement), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this._StateSetBannerAssets), 0, 0, 0f, null);
            // Event data must run before banner assets and object placement, since it fills the
            // banner list and m_raidOpen that those two read.
            base.State.Push(new Func<StateStack.Result>(this._StateEventData), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this.StateDefaultSSALoader), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this.StateAssetsLoader), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this.StateSELoader_), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(this.StateBGMLoader_), 0, 0, 0f, null);
            base.State.Push(new Func<StateStack.Result>(base.StateConnect), 0, 0, 0f, null);
            // Shows the progress view for the loading states; the arguments have no effect in this
            // override.
            this.LoadingActivate(1f, true);
        }

        /// <summary>
        /// Narrows the progress bar to 20–60 percent on the state's first frame, then lets the base
        /// loader do the work.
        /// </summary>
        protected override StateStack.Result StateAssetsLoader()
        {
            if (base.State.Begin)
            {
                this.m_percentageView.SetPercentageRange(20, 60);
            }
            return base.StateAssetsLoader();
        }

        /// <summary>
        /// Same wrapper for the default SSA loader, with 60–70 percent.
        /// </summary>
        protected override StateStack.Result StateDefaultSSALoader()
        {
            if (base.State.Begin)
            {
                this.m_percentageView.SetPercentageRange(60, 70);
            }
            return base.StateDefaultSSALoader();
        }

        /// <summary>
        /// Wraps the base BGM loader: on its first frame it sets 0–10 percent, requests the main
        /// menu track and pushes StateBGMLoader on top; when that loader has finished and this
        /// state runs again, it queues the track and removes itself.
        /// </summary>
        private StateStack.Result StateBGMLoader_()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin)
            {
                this.m_percentageView.SetPercentageRange(0, 10);
                base.AddRequestBGM("bgm_mainmenu");
                base.State.Push(new Func<StateStack.Result>(this.StateBGMLoader), 0, 0, 0f, null);
            }
            else
            {
                Director.MusicManager.Enqueue("bgm_mainmenu", true);
                base.State.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Same wrapper shape for sound effects: it requests the button, count-up, line and bingo
        /// sounds plus those listed by the login bonus and present box, pushes StateSELoader, and
        /// pulls itself on its next run.
        /// </summary>
        private StateStack.Result StateSELoader_()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin)
            {
                this.m_percentageView.SetPercentageRange(10, 20);
                base.AddRequestSE(this._seButtonCancel);
                base.AddRequestSE(this._seButtonDecide);
                base.AddRequestSE(this._seButtonSelect);
                base.AddRequestSE(this._seCountUp);
                base.AddRequestSE(this._seLine);
                base.AddRequestSE(this._seComplete);
                base.AddRequestSEs(this.m_loginBonus.SoundSE);
                base.AddRequestSEs(this.m_presentBox.SoundString);
                base.State.Push(new Func<StateStack.Result>(this.StateSELoader), 0, 0, 0f, null);
            }
            else
            {
                base.State.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Pulls itself first, then, if CheckTutorial picked a segment, pushes _stateTutorial and
        /// then StateTutorialLoader; the loader is on top, so it runs first and the tutorial starts
        /// once it is done. m_tutorialFlg set here also makes _stateBingoAchievement skip its
        /// header tween and lets _stateNotice show the notice page.
        /// </summary>
        private StateStack.Result _stateTutorialCheck()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Phase == 0)
            {
                this._stateStack.Pull();
                if (this.CheckTutorial())
                {
                    this.m_tutorialFlg = true;
                    this._stateStack.Push(new Func<StateStack.Result>(this._stateTutorial), 0, 0, 0f, null);
                    this._stateStack.Push(new Func<StateStack.Result>(this.StateTutorialLoader), 0, 0, 0f, null);
                }
            }
            return yield;
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Finds the named child panel and, if it has a Dialog child, fills its message with name,
        /// refreshes and opens it; the panel is then shown or hidden from disp. obj_name must name
        /// an existing child, since the FindChild result is used directly.
        /// </summary>
        public void WarningDisp(bool disp, string obj_name, string name)
        {
            GameObject gameObject = base.transform.FindChild(obj_name).gameObject;
            Transform transform = gameObject.transform.FindChild("Dialog");
            if (transform != null)
            {
                DialogCommon common = transform.gameObject.GetComponent<DialogCommon>();
                common.SetMessageArgs(new string[] { name });
                common.DialogUpdate();
                common.Open();
            }
            gameObject.SetActive(disp);
        }

        /// <summary>
        /// Sets the bar to full and records patch completion with analytics; it runs after every
        /// loader, so 100 percent appears only once all assets are in.
        /// </summary>
        private StateStack.Result _patchResourcesEnd()
        {
            this.m_percentageView.SetPercentageRange(100, 100);
            AnalyticsManager.LogEvent(AnalyticsManager.PATCH_COMPLETE, null);
            base.State.Pull();
            return StateStack.Result.Yield;
        }

        /// <summary>
        /// Requests event info at 75 percent: phase 0 starts the request and moves to 1 to wait,
        /// the callback moves to 2 on success, and 2 pulls. On failure the phase becomes 10 with
        /// the connection error dialog pushed; once the dialog is answered, Retry or Warning
        /// restarts at phase 0 and a dealing of Reboot or above moves on to phase 11.
        /// </summary>
        private StateStack.Result _StateEventData()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            switch (this._stateStack.Phase)
            {
                case 0:
                    this.m_percentageView.SetPercentageRange(0x4b, 0x4b);
                    base.StartCoroutine(this.CoroutineGetEventInfo(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this._stateStack.Phase++;
                        }
                        else
                        {
                            this._stateStack.Phase = 10;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    this._stateStack.Phase++;
                    break;

                case 1:
                    break;

                case 2:
                    this._stateStack.Pull();
                    break;

                case 10:
                    // The bar shows 80 percent while the error dialog is up.
                    this.m_percentageView.SetPercentageRange(80, 80);
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                    {
                        base.State.Phase = 0;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                    {
                        base.State.Phase++;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                    {
                        base.State.Phase = 0;
                    }
                    break;
            }
            return yield;
        }

        /// <summary>
        /// Shows m_nextWebView, then waits in phase 1 until the web view reports it is no longer
        /// showing and pulls itself.
        /// </summary>
        private StateStack.Result _stateBannerWebView()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (this._stateStack.Phase == 0)
            {
                this.m_webView.ShowWebView(this.m_nextWebView);
                base.State.Phase++;
                return yield;
            }
            if ((this._stateStack.Phase == 1) && !this.m_webView.webViewState)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Shows the bingo card achievement if there is one. Phase 0 starts the header slide-in
        /// tween unless a tutorial segment is active; phase 1 pulls at once when the card has
        /// nothing achieved, otherwise waits until the header tween has switched itself off and the
        /// card's Open call returns true; phase 2 waits for the card to be idle again and pulls.
        /// The gear tutorial block pushes this same state before its message.
        /// </summary>
        private StateStack.Result _stateBingoAchievement()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            // The card is looked up under the header at BingoBtn/BingoCard on every frame and must
            // exist.
            Transform transform = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
            BingoCardCommon component = transform.GetComponent<BingoCardCommon>();
            switch (base.State.Phase)
            {
                case 0:
                    if (!this.m_tutorialFlg)
                    {
                        this.PlayTweenWithTagId("HomeObjectIn", false);
                    }
                    base.State.Phase++;
                    break;

                case 1:
                    if (!component.IsAchievement)
                    {
                        base.State.Pull();
                        break;
                    }
                    if (!this.m_headerIn.enabled && component.Open())
                    {
                        base.State.Phase++;
                    }
                    break;

                case 2:
                    if (component.IsIdle)
                    {
                        base.State.Pull();
                    }
                    break;
            }
            return yield;
        }

        /// <summary>
        /// Runs only when Director holds a valid campaign code. Phase 0 sends it and waits in phase
        /// 1; success goes to 3 and shows the success dialog, an already entered or already
        /// received code goes to 5 and shows that dialog, and any other error goes to 2, where it
        /// is only logged and the state ends without a message. Phase 4 shows the failure dialog.
        /// </summary>
        private StateStack.Result _stateCampaingCodeAPI()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin)
            {
                if (!Director.IsValidCampaignCode)
                {
                    base.State.Pull();
                    return yield;
                }
                GameHelper.Log("/**************** StartCampaignCodeAPI Input Begin **************/");
            }
            if (base.State.Phase == 0)
            {
                GameHelper.Log("/**************** StartCampaignCodeAPI Input Phase1 **************/");
                base.StartCoroutine(this.CoroutineCampaignCodeAPI(delegate (ErrorCode r) {
                    if (r == ErrorCode.Error_None)
                    {
                        this.State.Phase = 3;
                    }
                    else if ((r == ErrorCode.Error_Is_Already_Input_Code) || (r == ErrorCode.Error_Is_Already_Receiving))
                    {
                        this.State.Phase = 5;
                    }
                    else
                    {
                        this.State.Phase = 2;
                    }
                }));
                base.State.Phase = 1;
                return yield;
            }
            if (base.State.Phase == 2)
            {
                GameHelper.Log("/**************** StartCampaignCodeAPI Check ErrorCode:" + base.ServerError + " **************/");
                base.State.Pull();
                return yield;
            }
            if (base.State.Phase == 3)
            {
                base.State.Pull();
                // The state pulls itself before pushing the dialog, so the dialog takes this
                // state's place on the stack.
                this.PushStateDialog("HomeCampaignCode", false);
                return yield;
            }
            if (base.State.Phase == 4)
            {
                base.State.Pull();
                // URLScheme is cleared on the failure and already-used paths, not on success or
                // the silent error path.
                Director.URLScheme = string.Empty;
                this.PushStateDialog("HomeCampaignFailure", false);
                return yield;
            }
            if (base.State.Phase == 5)
            {
                base.State.Pull();
                Director.URLScheme = string.Empty;
                this.PushStateDialog("HomeCampaignAlready", false);
            }
            return yield;
        }

        /// <summary>
        /// Pulls itself at once and, if friends earned the player points, pushes an announcement
        /// filled with the friend's name, the friend count, a localized item name and the point
        /// total. The arguments are set on the dialog before it is pushed, and the shared totals
        /// are reset afterwards so the same points are not announced again.
        /// </summary>
        private StateStack.Result _stateFriendBonus()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            // Logs the three values; the state pulls itself in phase 0, so this runs on a single
            // frame.
            GameHelper.Log("GetFriendPoint:" + UniqueComponent<gv>.Instance.FriendPoint + "  FriendCount:" + UniqueComponent<gv>.Instance.FriendCount + "  FriendUserName:" + UniqueComponent<gv>.Instance.FriendUserName);
            if (this._stateStack.Phase == 0)
            {
                this._stateStack.Pull();
                if (UniqueComponent<gv>.Instance.FriendPoint > 0L)
                {
                    string str = Localized.Text("itemName_22");
                    base._dialog.SetMessageArgs(new string[] { UniqueComponent<gv>.Instance.FriendUserName, UniqueComponent<gv>.Instance.FriendCount.ToString(), str, UniqueComponent<gv>.Instance.FriendPoint.ToString() });
                    this.PushStateDialog("HomeFriendAnnounce", false);
                    UniqueComponent<gv>.Instance.FriendPoint = 0L;
                    UniqueComponent<gv>.Instance.FriendCount = 0L;
                    UniqueComponent<gv>.Instance.FriendUserName = string.Empty;
                }
            }
            return yield;
        }

        /// <summary>
        /// Sits at the bottom of the stack as the idle home screen. It sets m_stateHomeMainFlg on
        /// every frame, starts the banners with the banner cache on its first frame, moves to phase
        /// 1 and waits there until a click stores a scene name other than the text "null"; it then
        /// starts loading that scene, passing 0.5, moves to phase 2 and pulls itself on the
        /// following frame.
        /// </summary>
        private StateStack.Result _stateHomeMain()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = true;
            if (base.State.Begin)
            {
                this.m_homeBanner.BannerStart(this.m_bannerCache);
            }
            if (this._stateStack.Phase == 0)
            {
                this._stateStack.Phase++;
            }
            else if (this._stateStack.Phase == 1)
            {
                if (this.m_nextScene != "null")
                {
                    Director.LoadLevel(this.m_nextScene, 0.5f, true);
                    this._stateStack.Phase++;
                }
            }
            else if (this._stateStack.Phase == 2)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Hides the progress view and records that the menu is shown; it runs after all loaders
        /// and before the tutorial check and the player-facing steps.
        /// </summary>
        private StateStack.Result _stateLoadindEnd()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.LoadingDeactivate();
            AnalyticsManager.LogEvent(AnalyticsManager.SCENE_MENU_UI, null);
            base.State.Pull();
            return yield;
        }

        /// <summary>
        /// Blocks clicks while active. Phase 0 requests the bonus and waits in 1; success moves to
        /// 2, which ends the state unless m_loginBonus has a bonus to show. Phase 3 shows it and
        /// waits in 4 until its callback moves to 5, which pulls. A failed request goes to 100 with
        /// the error dialog; Retry or Warning returns to _retryPhase, which this state sets to 0.
        /// </summary>
        private StateStack.Result _stateLoginBonus()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = false;
            if (base.State.Phase == 0)
            {
                base.StartCoroutine(this.CoroutineGetLoginBonus(delegate (ErrorCode r) {
                    if (r == ErrorCode.Error_None)
                    {
                        this.State.Phase++;
                    }
                    else
                    {
                        this.State.Phase = 100;
                        this._retryPhase = 0;
                        this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                    }
                }));
                base.State.Phase++;
                return yield;
            }
            if (base.State.Phase != 2)
            {
                if (base.State.Phase == 3)
                {
                    this.m_loginBonus.SetLoginBonus(delegate (bool r) {
                        this.State.Phase++;
                    });
                    base.State.Phase++;
                    return yield;
                }
                if (base.State.Phase == 5)
                {
                    base.State.Pull();
                    return yield;
                }
                if (base.State.Phase != 100)
                {
                    return yield;
                }
                if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                {
                    base.State.Phase = this._retryPhase;
                }
                else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                {
                    base.State.Phase++;
                }
                else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                {
                    base.State.Phase = this._retryPhase;
                }
                return yield;
            }
            // The server day of the month is stored before the bonus check, so it is recorded even
            // when nothing is shown.
            this.m_checkNextDay = UniqueComponent<gv>.Instance.Now.ServerTime.Day;
            if (!this.m_loginBonus.LoginBonusFlg)
            {
                base.State.Pull();
                return yield;
            }
            base.State.Phase++;
            return yield;
        }

        /// <summary>
        /// Opens the message box, whose callback reports the unread count: above zero the count is
        /// shown on the message badge, otherwise the badge is hidden. Phase 1 waits until the box's
        /// object has been deactivated, then phase 2 pulls so the main state resumes and sets its
        /// flag again.
        /// </summary>
        private StateStack.Result _stateMessage()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = false;
            if (this._stateStack.Phase == 0)
            {
                this.m_messageBox.StartMessageBox(delegate (int r) {
                    if (r > 0)
                    {
                        this.m_messageBt.SetActive(true);
                        UILabel component = this.m_messageBt.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
                        component.text = r.ToString();
                    }
                    else
                    {
                        this.m_messageBt.SetActive(false);
                    }
                });
                this._stateStack.Phase++;
            }
            else if (this._stateStack.Phase == 1)
            {
                if (!this.m_messageBox.gameObject.activeSelf)
                {
                    this._stateStack.Phase++;
                }
            }
            else if (this._stateStack.Phase == 2)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Phase 0 opens my page and moves to 1; the panel's callback moves to 2, which pulls. The
        /// callback's bool argument is ignored.
        /// </summary>
        private StateStack.Result _stateMyPage()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = false;
            if (this._stateStack.Phase == 0)
            {
                this.m_MyPage.StartMypage(delegate (bool r) {
                    this._stateStack.Phase++;
                });
                this._stateStack.Phase++;
            }
            else if (this._stateStack.Phase == 2)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Shows the notice web view only when arriving from TitleMenu or during a tutorial
        /// segment; otherwise it pulls on its first frame. After opening the page it waits in phase
        /// 1 for the web view to close.
        /// </summary>
        private StateStack.Result _stateNotice()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            // m_tutorialFlg was set by _stateTutorialCheck, which runs before this state.
            if (this._stateStack.Begin && ((Director.PrevScene != "TitleMenu") && !this.m_tutorialFlg))
            {
                this._stateStack.Pull();
                return yield;
            }
            if (this._stateStack.Phase == 0)
            {
                this.m_webView.ShowWebView(HomeWebView.WebType.NOTICE);
                base.State.Phase++;
                return yield;
            }
            if ((this._stateStack.Phase == 1) && !this.m_webView.webViewState)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Loads what the home screen needs for the party and the event board; nothing happens on
        /// the state's first frame. Phase 0 fetches monsters and party; phase 2 requests loading
        /// for party models Director has not cached under "Party_" plus the model id and pushes the
        /// monster loader when any were missing; phase 3 moves loaded prefabs into the assets pool,
        /// fills m_PartyPref and evicts cache entries for models no longer in the party; phase 4
        /// loads the event board bundle when a raid is open; phase 5 pulls.
        /// </summary>
        private StateStack.Result _stateObjectPlacement()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            GameHelper.Log("**** ------------------ Now Object Placement ");
            if (!base.State.Begin)
            {
                if (base.State.Phase == 0)
                {
                    base.StartCoroutine(this.CoroutineGetParty(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 10;
                            this._retryPhase = 0;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    base.State.Phase++;
                    return yield;
                }
                if (base.State.Phase != 1)
                {
                    if (base.State.Phase == 2)
                    {
                        // Old unit requests are dropped first so only this party's missing models
                        // are asked for. Example: party a, b with a already cached gives one
                        // request for b and one loader push.
                        this._requestUnits.Clear();
                        bool flag = false;
                        for (int i = 0; i < 5; i++)
                        {
                            if (!string.IsNullOrEmpty(this.m_PartyModelId[i]) && (SingletonBase<Director>.Instance.GetHomeResourceCache("Party_" + this.m_PartyModelId[i]) == null))
                            {
                                base.AddRequestUnit(this.m_PartyModelId[i]);
                                flag = true;
                            }
                        }
                        base.State.Phase++;
                        if (flag)
                        {
                            // The state cache is emptied before the monster loader is pushed to
                            // run on top.
                            this._stateCache.ClearResources();
                            base.State.Push(new Func<StateStack.Result>(this.StateMonsterLoader), 0, 0, 0f, null);
                        }
                        return yield;
                    }
                    if (base.State.Phase == 3)
                    {
                        // The pool's prefab list is replaced by the units the loader just cached,
                        // and the base list is emptied afterwards.
                        this.m_assetsPool.MonsterPrefabs.Clear();
                        this.m_assetsPool.MonsterPrefabs.AddRange(base.CachedUnits);
                        this.m_assetsPool.Refresh(null);
                        base.CachedUnits.Clear();
                        for (int j = 0; j < 5; j++)
                        {
                            if (string.IsNullOrEmpty(this.m_PartyModelId[j]))
                            {
                                this.m_PartyPref[j] = null;
                                continue;
                            }
                            // A freshly loaded prefab is registered in Director's home cache, so
                            // phase 2 finds it there the next time this state runs and does not
                            // request it again.
                            if (SingletonBase<Director>.Instance.GetHomeResourceCache("Party_" + this.m_PartyModelId[j]) == null)
                            {
                                this.m_PartyPref[j] = this.m_assetsPool.GetMonsterPrefab(this.m_PartyModelId[j]);
                                SingletonBase<Director>.Instance.AppendHomeResourceCache("Party_" + this.m_PartyModelId[j], this.m_PartyPref[j]);
                                continue;
                            }
                            ResourceCache homeResourceCache = SingletonBase<Director>.Instance.GetHomeResourceCache("Party_" + this.m_PartyModelId[j]);
                            this.m_PartyPref[j] = homeResourceCache.GetResource(this.m_PartyModelId[j]) as GameObject;
                        }
                        // Any "Party_" entry that matches none of the six model ids is cleared.
                        // Example: party a, b with cached Party_a and Party_c removes Party_c.
                        foreach (string str in SingletonBase<Director>.Instance.GetHomeResoucesKey())
                        {
                            if (str.Contains("Party_"))
                            {
                                bool flg = true;
                                foreach (string str2 in this.m_PartyModelId)
                                {
                                    if (str == ("Party_" + str2))
                                    {
                                        flg = false;
                                    }
                                }
                                if (flg)
                                {
                                    SingletonBase<Director>.Instance.ClearHomeResourceCache(str);
                                }
                            }
                        }
                        base.State.Phase++;
                        return yield;
                    }
                    if (base.State.Phase == 4)
                    {
                        // m_boardLoad is null on the first pass and again after a failed load, so
                        // a failure starts a fresh load once the error dialog is done.
                        if (this.m_boardLoad == null)
                        {
                            if (this.m_raidOpen)
                            {
                                // The event board bundle is looked up in Director's home cache
                                // first; when it is cached or no raid is open the state jumps to
                                // phase 5 and returns Continue instead of Yield.
                                string[] bundles = new string[] { "ui_eventboard_001" };
                                ResourceCache cache = SingletonBase<Director>.Instance.GetHomeResourceCache(bundles[0]);
                                if (cache == null)
                                {
                                    // The new loader is named after the bundle, and that name
                                    // becomes the key under which its cache is stored in Director
                                    // on success.
                                    QuestBundleLoad load = QuestBundleLoad.Factory(null);
                                    load.name = bundles[0];
                                    load.StartBundleLoad(bundles);
                                    this.m_boardLoad = load;
                                }
                                else
                                {
                                    this.m_boardCache = cache;
                                    base.State.Phase = 5;
                                    return StateStack.Result.Continue;
                                }
                            }
                            else
                            {
                                base.State.Phase = 5;
                                return StateStack.Result.Continue;
                            }
                        }
                        // A load flag of 1 is handled as loaded and 2 as failed; any other value
                        // keeps waiting in phase 4.
                        if (this.m_boardLoad.GetLoadFlg() == 1)
                        {
                            this.m_boardCache = this.m_boardLoad.GetCache();
                            SingletonBase<Director>.Instance.AppendHomeResourceCache(this.m_boardLoad.name, this.m_boardCache);
                            this._stateStack.Phase++;
                        }
                        else if (this.m_boardLoad.GetLoadFlg() == 2)
                        {
                            UnityEngine.Object.Destroy(this.m_boardLoad.gameObject);
                            this.m_boardLoad = null;
                            base.SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
                            base.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                        return yield;
                    }
                    if (base.State.Phase == 5)
                    {
                        base.State.Pull();
                        return yield;
                    }
                    if (base.State.Phase != 10)
                    {
                        return yield;
                    }
                    // Reached from a failed monster or party request; Retry and Warning go back to
                    // _retryPhase, set to 0, and Reboot or above moves on to phase 11.
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                    {
                        base.State.Phase = this._retryPhase;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                    {
                        base.State.Phase++;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                    {
                        base.State.Phase = this._retryPhase;
                    }
                }
            }
            return yield;
        }

        /// <summary>
        /// Mirrors _stateMessage with the present box and the present badge.
        /// </summary>
        private StateStack.Result _statePresent()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = false;
            if (this._stateStack.Phase == 0)
            {
                this.m_presentBox.StartPresentBox(delegate (int r) {
                    if (r > 0)
                    {
                        this.m_presentBt.SetActive(true);
                        UILabel component = this.m_presentBt.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
                        component.text = r.ToString();
                    }
                    else
                    {
                        this.m_presentBt.SetActive(false);
                    }
                });
                this._stateStack.Phase++;
            }
            else if (this._stateStack.Phase == 1)
            {
                if (!this.m_presentBox.gameObject.activeSelf)
                {
                    this._stateStack.Phase++;
                }
            }
            else if (this._stateStack.Phase == 2)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Fetches gifts, then messages, then shows the badges. Phase 0 requests gifts and waits in
        /// 1; phase 2 requests messages and waits in 3; phase 4 shows the message and present
        /// badges when their counts are above zero and the friend request badge when that count is,
        /// then pulls. Each failure sets _retryPhase to its own request phase, 0 or 2, so a retry
        /// after the message request fails does not fetch the gifts again.
        /// </summary>
        private StateStack.Result StatePresentMessage_()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            switch (base.State.Phase)
            {
                case 0:
                    base.StartCoroutine(this.PresentLoadCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 10;
                            this._retryPhase = 0;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    base.State.Phase++;
                    break;

                case 2:
                    base.StartCoroutine(this.MessageLoadCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 10;
                            this._retryPhase = 2;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    base.State.Phase++;
                    break;

                case 4:
                {
                    if (this.m_messageCnt > 0)
                    {
                        this.m_messageBt.SetActive(true);
                        UILabel component = this.m_messageBt.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
                        component.text = this.m_messageCnt.ToString();
                    }
                    if (this.m_presentCnt > 0)
                    {
                        this.m_presentBt.SetActive(true);
                        UILabel label2 = this.m_presentBt.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
                        label2.text = this.m_presentCnt.ToString();
                    }
                    // RequestFriendCount is held as text and must parse as an int; int.Parse
                    // throws on anything else, including null.
                    int num = int.Parse(UniqueComponent<gv>.Instance.My.RequestFriendCount);
                    if (num > 0)
                    {
                        this.m_mypageFriend.SetActive(true);
                        UILabel label3 = this.m_mypageFriend.transform.FindChild("Label").GetComponent<UILabel>();
                        label3.text = UniqueComponent<gv>.Instance.My.RequestFriendCount;
                    }
                    base.State.Pull();
                    break;
                }
                case 10:
                    if (this.GetDialogEnd() && (base.GetErrorDealing(base.ServerError) == ErrorDealings.Retry))
                    {
                        base.State.Phase = this._retryPhase;
                        break;
                    }
                    if (this.GetDialogEnd() && (base.GetErrorDealing(base.ServerError) >= ErrorDealings.Reboot))
                    {
                        base.State.Phase++;
                        break;
                    }
                    if (this.GetDialogEnd() && (base.GetErrorDealing(base.ServerError) == ErrorDealings.Warning))
                    {
                        base.State.Phase = this._retryPhase;
                    }
                    break;
            }
            return yield;
        }

        /// <summary>
        /// Runs only when _stateObjectPlacement left a board cache, which happens only when a raid
        /// is open. Phase 0 moves straight on; 1 sends the raid check and waits in 2; 3 fetches the
        /// raid list and waits in 4; 5 shows the board and pulls. Failures go to 100 with
        /// _retryPhase set to the failed request's phase, 1 or 3, so a retry repeats only that
        /// request.
        /// </summary>
        private StateStack.Result _stateSetEventBoard()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin && (this.m_boardCache == null))
            {
                base.State.Pull();
                return yield;
            }
            switch (base.State.Phase)
            {
                case 0:
                    base.State.Phase++;
                    break;

                case 1:
                    base.StartCoroutine(this.CoroutineServerRaidInfoConnector_(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this._stateStack.Phase++;
                        }
                        else
                        {
                            this._stateStack.Phase = 100;
                            this._retryPhase = 1;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    this._stateStack.Phase++;
                    break;

                case 2:
                    break;

                case 3:
                    base.StartCoroutine(this.CoroutineCheckRaidAppearance(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this._stateStack.Phase++;
                        }
                        else
                        {
                            this._stateStack.Phase = 100;
                            this._retryPhase = 3;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    this._stateStack.Phase++;
                    break;

                case 4:
                    break;

                case 5:
                {
                    string str;
                    // An alive raid selects the appearance effect, otherwise the opening effect;
                    // if the bundle lacks the chosen resource nothing is shown but the state still
                    // ends.
                    if (this.m_raidAppearance)
                    {
                        str = "SEF_eb_appear";
                    }
                    else
                    {
                        str = "SEF_eb_open";
                    }
                    UnityEngine.Object obj2 = this.m_boardCache.GetResource(str);
                    if (obj2 != null)
                    {
                        this.m_eventBoardObj.SetActive(true);
                        // With no Rescue raids the count's parent object is hidden, though the
                        // label text is still set to 0.
                        if (this.m_boardCount == 0)
                        {
                            this.m_eventBoardLabel.parent.gameObject.SetActive(false);
                        }
                        this.m_eventBoardLabel.text = this.m_boardCount.ToString();
                        SojournSSA boardSef = SojournSSA.Factory(obj2 as GameObject, null, false);
                        boardSef.transform.parent = this.m_eventBoardObj.transform;
                        boardSef.transform.localScale = Vector3.one;
                        boardSef.transform.localPosition = Vector3.zero;
                        // PlayTimes is set to 0, and the play callback moves the effect object and
                        // all its children onto the UI layer.
                        boardSef.PlayTimes = 0;
                        boardSef.PlayCallback = () => GameHelper.SetLayerToAllGameObjects(boardSef.gameObject, GameHelper.UILayer);
                    }
                    base.State.Pull();
                    break;
                }
                case 100:
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                    {
                        base.State.Phase = this._retryPhase;
                        break;
                    }
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                    {
                        base.State.Phase++;
                        break;
                    }
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                    {
                        base.State.Phase = this._retryPhase;
                    }
                    break;
            }
            return yield;
        }

        /// <summary>
        /// Loads the banner bundles at 81–90 percent. If Director already holds a "banner" cache it
        /// is reused and the state ends on its first frame. Otherwise one loader is created for
        /// every asset name in the banner list that onGetEventInfoList filled; a finished load
        /// stores the cache in Director and moves to phase 1, which pulls, and a failed one
        /// destroys the loader, reports an asset bundle error and lets the next frame create a new
        /// loader.
        /// </summary>
        private StateStack.Result _StateSetBannerAssets()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin)
            {
                this.m_percentageView.SetPercentageRange(0x51, 90);
                this.m_bannerBundle = null;
                ResourceCache homeResourceCache = SingletonBase<Director>.Instance.GetHomeResourceCache("banner");
                if (homeResourceCache != null)
                {
                    this.m_bannerCache = homeResourceCache;
                    base.State.Pull();
                    return yield;
                }
            }
            if (base.State.Phase < 1)
            {
                if (this.m_bannerBundle == null)
                {
                    QuestBundleLoad load = QuestBundleLoad.Factory(null);
                    // The loader's name is the prefix plus the current phase number.
                    load.name = "BannerLoading" + base.State.Phase;
                    List<string> list = new List<string>();
                    foreach (HomeBanner.BannerUseData data in this.m_homeBanner.BannerDataList)
                    {
                        list.Add(data.assetName);
                    }
                    load.StartBundleLoad(list.ToArray());
                    this.m_bannerBundle = load;
                }
                if (this.m_bannerBundle.GetLoadFlg() == 1)
                {
                    this.m_bannerCache = this.m_bannerBundle.GetCache();
                    SingletonBase<Director>.Instance.AppendHomeResourceCache("banner", this.m_bannerCache);
                    this._stateStack.Phase++;
                }
                else if (this.m_bannerBundle.GetLoadFlg() == 2)
                {
                    UnityEngine.Object.Destroy(this.m_bannerBundle.gameObject);
                    this.m_bannerBundle = null;
                    base.SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
                    base.State.Push(new Func<StateStack.Result>(base.StateConnectionError), 0, 0, 0f, null);
                }
            }
            else
            {
                base.State.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Starts a restore check on the gem shop data and waits until ShopRestoreNow turns false.
        /// If the static shop data is missing, the IAP singleton is asked to create it first; the
        /// main flag is cleared so clicks stay blocked meanwhile.
        /// </summary>
        private StateStack.Result _stateShopRestore()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.m_stateHomeMainFlg = false;
            if (this._stateStack.Phase == 0)
            {
                GemShopLoad shopData = GemGoogleIABEvent.ShopData;
                // The static getter is read again after SetShopData so the newly created data is
                // used.
                if ((shopData == null) && (SingletonBase<GemGoogleIABEvent>.Instance != null))
                {
                    SingletonBase<GemGoogleIABEvent>.Instance.SetShopData();
                    shopData = GemGoogleIABEvent.ShopData;
                }
                shopData.RestoreCheckStart();
                this._stateStack.Phase++;
            }
            else if (this._stateStack.Phase == 1)
            {
                // Phase 1 reads the static shop data each frame rather than the local copy from
                // phase 0.
                if (!GemGoogleIABEvent.ShopData.ShopRestoreNow)
                {
                    this._stateStack.Phase++;
                }
            }
            else if (this._stateStack.Phase == 2)
            {
                this._stateStack.Pull();
            }
            return yield;
        }

        /// <summary>
        /// Places the party on its only frame and pulls; if a tutorial segment already placed it,
        /// the guard in SetObjectPlacement makes this call do nothing.
        /// </summary>
        private StateStack.Result _stateSetObjPlacement()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            this.SetObjectPlacement();
            base.State.Pull();
            return yield;
        }

        /// <summary>
        /// Runs the segment CheckTutorial chose as one phase machine. On its first frame it maps
        /// m_tutorialPhase to a start phase (code 1 keeps phase 0) and, for starts of 100 or more
        /// other than 600, disables the gem and bingo header buttons, plays the header tween and
        /// places the party. Blocks: 0–6 prologue and first battle, 100–102 gacha, 200–305 epilogue
        /// and name entry, 400–405 bingo start, 500–503 quest, 600–601, 700–702 bingo achievement,
        /// 800–804 end, 2000–2004 gear, 3000–3005 bingo start outside the tutorial. Request
        /// failures go to 10000.
        /// </summary>
        private StateStack.Result _stateTutorial()
        {
            StateStack.Result yield = StateStack.Result.Yield;
            if (base.State.Begin)
            {
                switch (this.m_tutorialPhase)
                {
                    case 2:
                        base.State.Phase = 4;
                        break;

                    case 3:
                        base.State.Phase = 100;
                        break;

                    case 4:
                        base.State.Phase = 200;
                        break;

                    case 5:
                        base.State.Phase = 400;
                        break;

                    case 6:
                        base.State.Phase = 500;
                        break;

                    case 7:
                        base.State.Phase = 600;
                        break;

                    case 8:
                        base.State.Phase = 700;
                        break;

                    case 9:
                        base.State.Phase = 800;
                        break;

                    case 20:
                        base.State.Phase = 0x7d0;
                        break;

                    case 0x15:
                        base.State.Phase = 0xbb8;
                        break;
                }
                // 600 is left out because its phase 601 does this set-up itself before jumping to
                // the quest block; starts below 100, phases 0 and 4, skip it.
                if ((base.State.Phase != 600) && (base.State.Phase >= 100))
                {
                    this.m_headerGemBtn.enabled = false;
                    this.m_headerBingoBtn.enabled = false;
                    this.PlayTweenWithTagId("HomeObjectIn", false);
                    this.SetObjectPlacement();
                }
            }
            switch (base.State.Phase)
            {
                case 0:
                    // The phase is advanced before the request starts, so the callback's increment
                    // lands on 2 on success; phase 1 only waits.
                    base.State.Phase++;
                    base.StartCoroutine(this.TutorialFlgCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 0;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }, 1L));
                    return yield;

                case 1:
                    return yield;

                case 2:
                {
                    // The id set on _dialog is also passed to the page built below.
                    this._dialog.Id = "TutorialPrologue";
                    List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page>();
                    pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    // The leave state is pushed before the message, so the message, being on top,
                    // runs first.
                    this.PushStateNaviLeave();
                    this.PushStateNaviMessage(pages, false);
                    return yield;
                }
                case 3:
                    base.State.Phase++;
                    this.SetObjectPlacement();
                    return yield;

                case 4:
                    base.State.Phase++;
                    // Starts the tutorial mission; onStartMission stores its mission master before
                    // the callback moves from 5 to 6, which loads Battle.
                    base.StartCoroutine(this.TutorialStartMissionCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 4;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }));
                    return yield;

                case 5:
                    return yield;

                case 6:
                    Director.MusicManager.Enqueue(string.Empty, true);
                    Director.LoadLevel("Battle", 0.5f, true);
                    base.State.Phase++;
                    return yield;

                case 100:
                {
                    this._dialog.Id = "TutorialGatsha00";
                    List<NaviMessageBox.Page> list2 = new List<NaviMessageBox.Page>();
                    list2.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list2, true);
                    return yield;
                }
                case 0x65:
                    // The arrow marks the gacha button, and m_tutorialGachaBt lets OnClickGacha
                    // through although the main state is not running.
                    this.m_tutorialGachaArrow.SetActive(true);
                    this.m_tutorialGachaBt = true;
                    base.State.Phase++;
                    return yield;

                case 0x66:
                    // Waits for OnClickGacha to store a scene, then loads it once and moves past
                    // this phase.
                    if (this.m_nextScene != "null")
                    {
                        Director.LoadLevel(this.m_nextScene, 0.5f, true);
                        base.State.Phase++;
                    }
                    return yield;

                case 200:
                {
                    this._dialog.Id = "TutorialEpilogue00";
                    List<NaviMessageBox.Page> list3 = new List<NaviMessageBox.Page>();
                    list3.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list3, false);
                    return yield;
                }
                case 0xc9:
                    this.m_tutorialMonsterArrow.SetActive(true);
                    base.State.Phase++;
                    // The arrow stays up for one second: the wait state is pushed on top, and
                    // phase 202 hides the arrow once it returns.
                    this.PushStateWaitForSeconds(1f);
                    return yield;

                case 0xca:
                    this.m_tutorialMonsterArrow.SetActive(false);
                    base.State.Phase = 300;
                    return yield;

                case 300:
                {
                    this._dialog.Id = "TutorialNameEntry00";
                    List<NaviMessageBox.Page> list4 = new List<NaviMessageBox.Page>();
                    // Phase 300 uses page style Type04; phase 301 uses Type05 with the entered
                    // name as message argument.
                    list4.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type04, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list4, false);
                    return yield;
                }
                case 0x12d:
                {
                    this._dialog.Id = "TutorialNameEntry01";
                    List<NaviMessageBox.Page> list5 = new List<NaviMessageBox.Page>();
                    this._naviDialog.SetMessageArgs(new string[] { this._naviDialog.InputName });
                    list5.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type05, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list5, false);
                    return yield;
                }
                case 0x12e:
                    // Waits for the confirmation result: Decide sends the name, Cancel returns to
                    // the name entry at 300, anything else keeps waiting.
                    if (this._naviDialog.Result != NaviDialog.Results.Decide)
                    {
                        if (this._naviDialog.Result == NaviDialog.Results.Cancel)
                        {
                            base.State.Phase = 300;
                        }
                        return yield;
                    }
                    base.State.Phase++;
                    base.StartCoroutine(this.TutorialNameCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 0x12e;
                            // A banned word shows the input-failed dialog instead of the
                            // connection error; both leave the state at 10000 with retry phase
                            // 302.
                            if (this.ServerError == ErrorCode.Error_Banned_Word)
                            {
                                this.PushStateDialog("MyPageInputFailed", false);
                            }
                            else
                            {
                                this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                            }
                        }
                    }));
                    return yield;

                case 0x12f:
                    return yield;

                case 0x130:
                    base.State.Phase++;
                    // On success the callback jumps straight to 400, leaving 305, which only
                    // waits.
                    base.StartCoroutine(this.TutorialFlgCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase = 400;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 0x130;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }, 10L));
                    return yield;

                case 400:
                {
                    Transform transform = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon component = transform.GetComponent<BingoCardCommon>();
                    // Without a found bingo card the bingo steps are skipped and the quest message
                    // comes next.
                    if (component.IsFind)
                    {
                        base.State.Phase++;
                    }
                    else
                    {
                        base.State.Phase = 500;
                    }
                    return yield;
                }
                case 0x191:
                    // Waits until the header tween has switched itself off before showing the
                    // bingo start message.
                    if (!this.m_headerIn.enabled)
                    {
                        this._dialog.Id = "TutorialBingoStart00";
                        List<NaviMessageBox.Page> list6 = new List<NaviMessageBox.Page>();
                        list6.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                        base.State.Phase++;
                        this.PushStateNaviMessage(list6, true);
                    }
                    return yield;

                case 0x192:
                    base.State.Phase++;
                    this.PushStateWaitForSeconds(1f);
                    return yield;

                case 0x193:
                    this.m_tutorialBingoArrow.SetActive(true);
                    this.m_headerBingoBtn.enabled = true;
                    base.State.Phase++;
                    return yield;

                case 0x194:
                {
                    Transform transform2 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common2 = transform2.GetComponent<BingoCardCommon>();
                    // Once the card is open the arrow is hidden and the bingo button disabled
                    // again; phase 405 waits for the card to be idle before the quest message.
                    if (common2.IsOpen)
                    {
                        this.m_tutorialBingoArrow.SetActive(false);
                        this.m_headerBingoBtn.enabled = false;
                        base.State.Phase++;
                    }
                    return yield;
                }
                case 0x195:
                {
                    Transform transform3 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common3 = transform3.GetComponent<BingoCardCommon>();
                    if (common3.IsIdle)
                    {
                        base.State.Phase = 500;
                    }
                    return yield;
                }
                case 500:
                {
                    this._dialog.Id = "TutorialQuest";
                    List<NaviMessageBox.Page> list7 = new List<NaviMessageBox.Page>();
                    list7.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list7, true);
                    return yield;
                }
                case 0x1f5:
                    base.State.Phase++;
                    this.PushStateWaitForSeconds(1f);
                    return yield;

                case 0x1f6:
                    this.m_tutorialQuestArrow.SetActive(true);
                    // m_tutorialQuestBt lets OnClickQuest through; phase 503 then loads the scene
                    // it stores.
                    this.m_tutorialQuestBt = true;
                    base.State.Phase++;
                    return yield;

                case 0x1f7:
                    if (this.m_nextScene != "null")
                    {
                        Director.LoadLevel(this.m_nextScene, 0.5f, true);
                        base.State.Phase++;
                    }
                    return yield;

                case 600:
                    base.State.Phase++;
                    return yield;

                case 0x259:
                    // The header set-up left out at the start for 600 is done here, then the quest
                    // block follows.
                    this.m_headerGemBtn.enabled = false;
                    this.m_headerBingoBtn.enabled = false;
                    this.PlayTweenWithTagId("HomeObjectIn", false);
                    this.SetObjectPlacement();
                    base.State.Phase = 500;
                    return yield;

                case 700:
                {
                    Transform transform4 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common4 = transform4.GetComponent<BingoCardCommon>();
                    // The achievement card is opened only when a card is found and it has an
                    // achievement; otherwise the end message follows directly.
                    if (common4.IsFind)
                    {
                        if (common4.IsAchievement)
                        {
                            base.State.Phase++;
                            return yield;
                        }
                        base.State.Phase = 800;
                        return yield;
                    }
                    base.State.Phase = 800;
                    return yield;
                }
                case 0x2bd:
                {
                    Transform transform5 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common5 = transform5.GetComponent<BingoCardCommon>();
                    if (!this.m_headerIn.enabled && common5.Open())
                    {
                        base.State.Phase++;
                    }
                    return yield;
                }
                case 0x2be:
                {
                    Transform transform6 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common6 = transform6.GetComponent<BingoCardCommon>();
                    if (common6.IsIdle)
                    {
                        base.State.Phase = 800;
                    }
                    return yield;
                }
                case 800:
                {
                    this._dialog.Id = "TutorialForcingEnd";
                    List<NaviMessageBox.Page> list8 = new List<NaviMessageBox.Page>();
                    list8.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list8, false);
                    return yield;
                }
                case 0x321:
                    // The leave state pushed here runs before the end flag request in phase 802.
                    base.State.Phase++;
                    this.PushStateNaviLeave();
                    return yield;

                case 0x322:
                    base.State.Phase++;
                    base.StartCoroutine(this.TutorialFlgCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 0x322;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }, 14L));
                    return yield;

                case 0x323:
                    return yield;

                case 0x324:
                    this.m_headerGemBtn.enabled = true;
                    this.m_headerBingoBtn.enabled = true;
                    // m_tutorialFlg is left true at the end of this block, while the gear and
                    // bingo blocks clear it.
                    this.m_tutorialFlg = true;
                    base.State.Pull();
                    return yield;

                case 0x7d0:
                    base.State.Phase++;
                    // The bingo achievement state is pushed on top and runs first; with
                    // m_tutorialFlg set it skips its own header tween.
                    base.State.Push(new Func<StateStack.Result>(this._stateBingoAchievement), 0, 0, 0f, null);
                    return yield;

                case 0x7d1:
                {
                    this._dialog.Id = "TutorialGear00";
                    List<NaviMessageBox.Page> list9 = new List<NaviMessageBox.Page>();
                    list9.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                    base.State.Phase++;
                    this.PushStateNaviMessage(list9, true);
                    return yield;
                }
                case 0x7d2:
                    base.State.Phase++;
                    // Flag number 103 is sent; the phase is already 2003, which waits, and the
                    // callback moves it to 2004.
                    base.StartCoroutine(this.TutorialFlgCoroutine(delegate (ErrorCode r) {
                        if (r == ErrorCode.Error_None)
                        {
                            this.State.Phase++;
                        }
                        else
                        {
                            this.State.Phase = 0x2710;
                            this._retryPhase = 0x7d2;
                            this.State.Push(new Func<StateStack.Result>(this.StateConnectionError), 0, 0, 0f, null);
                        }
                    }, 0x67L));
                    return yield;

                case 0x7d4:
                    this.m_tutorialFlg = false;
                    this.m_headerGemBtn.enabled = true;
                    this.m_headerBingoBtn.enabled = true;
                    base.State.Pull();
                    return yield;

                case 0xbb8:
                    base.State.Phase++;
                    return yield;

                case 0xbb9:
                    if (!this.m_headerIn.enabled)
                    {
                        this._dialog.Id = "TutorialBingoStart00";
                        List<NaviMessageBox.Page> list10 = new List<NaviMessageBox.Page>();
                        list10.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, this._dialog.Id, "UI_OK", "UI_CANCEL"));
                        base.State.Phase++;
                        this.PushStateNaviMessage(list10, true);
                    }
                    return yield;

                case 0xbba:
                    base.State.Phase++;
                    this.PushStateWaitForSeconds(1f);
                    return yield;

                case 0xbbb:
                    this.m_tutorialBingoArrow.SetActive(true);
                    this.m_headerBingoBtn.enabled = true;
                    base.State.Phase++;
                    return yield;

                case 0xbbc:
                {
                    Transform transform7 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common7 = transform7.GetComponent<BingoCardCommon>();
                    if (common7.IsOpen)
                    {
                        this.m_tutorialBingoArrow.SetActive(false);
                        base.State.Phase++;
                    }
                    return yield;
                }
                case 0xbbd:
                {
                    Transform transform8 = this.m_headerIn.gameObject.transform.Find("BingoBtn/BingoCard");
                    BingoCardCommon common8 = transform8.GetComponent<BingoCardCommon>();
                    if (common8.IsIdle)
                    {
                        this.m_headerGemBtn.enabled = true;
                        this.m_headerBingoBtn.enabled = true;
                        this.m_tutorialFlg = false;
                        base.State.Pull();
                    }
                    return yield;
                }
                case 0x2710:
                    // Shared error phase: once the dialog is answered, Retry and Warning return to
                    // _retryPhase and a dealing of Reboot or above moves to 10001. A Warning
                    // caused by an empty or banned name goes to 301 instead, the page that shows
                    // the entered name, whatever _retryPhase held.
                    if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Retry))
                    {
                        base.State.Phase = this._retryPhase;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() >= ErrorDealings.Reboot))
                    {
                        base.State.Phase++;
                    }
                    else if (this.GetDialogEnd() && (this.GetMainBaseErrorDealing() == ErrorDealings.Warning))
                    {
                        base.State.Phase = this._retryPhase;
                        if ((base.ServerError == ErrorCode.Error_An_Empty_String) || (base.ServerError == ErrorCode.Error_Banned_Word))
                        {
                            base.State.Phase = 0x12d;
                        }
                    }
                    return yield;
            }
            return yield;
        }

        /// <summary>
        /// Sends a tutorial flag number and waits for onTutorial or onTutorialFailed;
        /// _stateTutorial sends 1, 10, 14 and 103.
        /// </summary>
        private IEnumerator TutorialFlgCoroutine(Action<ErrorCode> callback, long flgNo)
        {
            GameHelper.Log("tutorial request start.");
            this._tutorialDone = false;
            base.ClearServerError(true);
            RequestHelper.tutorial(this, flgNo);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._tutorialDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Submits the name typed in the navi dialog; a server error such as the banned-word code
        /// reaches the callback, which phase 302 handles.
        /// </summary>
        private IEnumerator TutorialNameCoroutine(Action<ErrorCode> callback)
        {
            this._changeNameDone = false;
            base.ClearServerError(true);
            RequestHelper.changeName(this, this._naviDialog.InputName);
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._changeNameDone));
            callback(base.ServerError);
        }

        /// <summary>
        /// Starts the tutorial mission with fixed arguments; onStartMission stores the response's
        /// mission master.
        /// </summary>
        private IEnumerator TutorialStartMissionCoroutine(Action<ErrorCode> callback)
        {
            GameHelper.Log("tutorial battle request start.");
            this._startMissionDone = false;
            base.ClearServerError(true);
            RequestHelper.startMission(this, "0", "1", 1L, 0L, "0");
            yield return base.StartCoroutine(base.CoroutineTimeOut(() => !this._startMissionDone));
            callback(base.ServerError);
        }

        [SerializeField]
        private PresentBox m_presentBox;
        [SerializeField]
        private MessageBoxMain m_messageBox;
        [SerializeField]
        private HomeBanner m_homeBanner;
        [SerializeField]
        private UnityEngine.Camera m_homeCamera;
        [SerializeField]
        private UITweener m_headerIn;
        /// <summary>
        /// Overwritten in Awake with the tweeners found under this object; PlayTweenWithTagId
        /// searches it by tag.
        /// </summary>
        [SerializeField]
        private UITweener[] m_tweener;
        /// <summary>
        /// The text "null", not a null reference, means no scene was chosen; _stateHomeMain and the
        /// tutorial load any other value.
        /// </summary>
        private string m_nextScene = "null";
        /// <summary>
        /// Page opened by _stateBannerWebView, set by OnClickBannerWebView.
        /// </summary>
        private string m_nextWebView = "null";
        [SerializeField]
        private HomeWebView m_webView;
        [SerializeField]
        private GameObject m_tutorialGachaArrow;
        [SerializeField]
        private GameObject m_tutorialMonsterArrow;
        [SerializeField]
        private GameObject m_tutorialQuestArrow;
        [SerializeField]
        private GameObject m_tutorialBingoArrow;
        [SerializeField]
        private GameObject m_presentBt;
        [SerializeField]
        private GameObject m_messageBt;
        [SerializeField]
        private GameObject m_mypageFriend;
        /// <summary>
        /// Spawn points for party members, indexed by slot 0 to 4.
        /// </summary>
        [SerializeField]
        private List<GameObject> m_PartyRoot;
        /// <summary>
        /// Model id per party slot, filled by onGetParty; it has six entries, while the placement
        /// and loading loops read slots 0 to 4 and the cache eviction compares all six.
        /// </summary>
        private string[] m_PartyModelId = new string[6];
        /// <summary>
        /// Prefab per slot, set in _stateObjectPlacement phase 3 and instantiated by
        /// SetObjectPlacement; null for empty slots.
        /// </summary>
        private GameObject[] m_PartyPref = new GameObject[5];
        [SerializeField]
        private HomeLoginBonus m_loginBonus;
        [SerializeField]
        private BoxCollider m_headerGemBtn;
        [SerializeField]
        private BoxCollider m_headerBingoBtn;
        [SerializeField]
        private UILabel m_eventBoardLabel;
        [SerializeField]
        private GameObject m_eventBoardObj;
        [SerializeField]
        private UIButton m_debugMenuButton;
        [SerializeField]
        private MyPage m_MyPage;
        [SerializeField]
        private PercentageView m_percentageView;
        /// <summary>
        /// Segment code from CheckTutorial that _stateTutorial maps to its starting phase.
        /// </summary>
        private int m_tutorialPhase;
        /// <summary>
        /// Set by _stateHomeMain on each frame and cleared by overlay states; ClickJudg blocks
        /// clicks while it is false.
        /// </summary>
        private bool m_stateHomeMainFlg;
        /// <summary>
        /// Guard that makes SetObjectPlacement run its placement only once.
        /// </summary>
        private bool m_objectPlacement;
        private UIRoot m_uiRoot;
        /// <summary>
        /// Badge counts: all gifts from the gift list, and unopened messages.
        /// </summary>
        private int m_presentCnt;
        private int m_messageCnt;
        /// <summary>
        /// Banner bundle loader; null until created and again after a failed load, so the next
        /// frame starts a new one.
        /// </summary>
        private QuestBundleLoad m_bannerBundle;
        /// <summary>
        /// Banner resources, taken from Director's home cache or a fresh load; released in
        /// OnDestroy.
        /// </summary>
        private ResourceCache m_bannerCache;
        /// <summary>
        /// Server day of the month recorded when the login bonus arrives.
        /// </summary>
        private int m_checkNextDay;
        /// <summary>
        /// Event board bundle loader and its cache; _stateSetEventBoard runs only when the cache is
        /// set.
        /// </summary>
        private QuestBundleLoad m_boardLoad;
        private ResourceCache m_boardCache;
        /// <summary>
        /// Set when a raid opening event meets the player's level; gates the board load and the
        /// event board click.
        /// </summary>
        private bool m_raidOpen;
        /// <summary>
        /// Set from the raid list: whether any raid is alive, and how many alive raids are in
        /// Rescue status.
        /// </summary>
        private bool m_raidAppearance;
        private int m_boardCount;
        /// <summary>
        /// True while a tutorial segment is active; set by the tutorial check and cleared by the
        /// gear and bingo blocks.
        /// </summary>
        private bool m_tutorialFlg;
        /// <summary>
        /// Let the gacha and quest clicks bypass ClickJudg during their tutorial steps.
        /// </summary>
        private bool m_tutorialGachaBt;
        private bool m_tutorialQuestBt;
        /// <summary>
        /// Done flags polled by the request coroutines; each is cleared before its request and set
        /// by both the success and failure callbacks.
        /// </summary>
        private bool _tutorialDone;
        private bool _changeNameDone;
        private bool _loginBonusDone;
        private bool _messageListDone;
        private bool _presentListDone;
        private bool _startMissionDone;
        private bool _serialAPIDone;
        /// <summary>
        /// Shared by the event info, raid check and raid list requests.
        /// </summary>
        private bool _eventDone;
        private bool _getPartyDone;
        private bool _getMonsterListDone;
        /// <summary>
        /// Phase an error phase returns to on Retry or Warning, set by whichever request failed.
        /// </summary>
        private int _retryPhase;
        /// <summary>
        /// Code kept by SetErrorCode for SetErrorCodeDialog.
        /// </summary>
        private ErrorCode _severErrorCode;
        /// <summary>
        /// Assets controller from Awake; holds the monster prefabs loaded for the party.
        /// </summary>
        private AssetsController m_assetsPool;
        /// <summary>
        /// Sound effect names requested by StateSELoader_ and played by the click handlers.
        /// </summary>
        private string _seButtonCancel = "se_button_cancel";
        private string _seButtonDecide = "se_button_decide";
        private string _seButtonSelect = "se_button_select";
        private string _seCountUp = "se_countup";
        private string _seLine = "se_contents_open";
        private string _seComplete = "se_bingo_complete";

        private enum SCENE_MODE
        {
            FadeIn,
            MainLoop,
            FadeOut
        }
    }
}
