/*
 * Drives the post-battle result screen. It loads sounds, effects and the raid result UI, reports
 * the finished battle to the server, then steps through experience, friend request, clear and
 * perfect rewards, treasure gain and score ranking before loading the next scene. Loading and
 * network waits run as states on the inherited state stack. The screens themselves all run inside
 * one state, StateResultMenu_, which picks the current screen from the mainState field and uses
 * State.Phase as that screen's step. Public set* methods let child screens open dialogs, a navi
 * message, the gem shop or monster details; each saves mainState and the phase in dialogSetting,
 * and the matching proc restores them when it finishes. resultMenuData.battleResult stays null
 * until the end-of-battle report succeeds, so that report must finish before any later screen
 * reads it.
 */
namespace Pluto.Menu
{
using Pluto.Battle;
using Pluto.Engine;
using Pluto.Gatsha;
using Pluto.Model;
using Pluto.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements both listener interfaces so RequestHelper.endMission and endRaid can be given this
/// object and report back through the on* callbacks at the end of the class, which end the wait in
/// CoroutineEndBattle_.
/// </summary>
public class SceneResultMenu : SceneStageLoaderBase, EndMissionListener.IEventListener, EndRaidListener.IEventListener
{
    /// <summary>
    /// Sub-screens run by StateResultMenu_; mainState holds one of these as an int.
    /// RESULTMENU_MAINSTATE_ID_MAX only marks the count and has no case in the dispatch.
    /// </summary>
    public enum RESULTMENU_MAINSTATE_ID
    {
        RESULT_MENU,
        STAGE_CLEAR,
        FRIEND_REQUEST,
        CLEAR_REWERD,
        PERFECT_REWARD,
        TREASURE_GAIN,
        SCORE_RANKING,
        DIALOG,
        NAVIDIALOG,
        GEM_SHOP,
        MONSTER_LOAD,
        MONSTER_DETAILS,
        RESULTMENU_MAINSTATE_ID_MAX
    }

    public enum RESULTMENU_SCENE_MODE
    {
        ToMain,
        Main,
        AfterMain,
        Dialog,
        RankupDialog,
        CostConfirmDialog,
        NoGemDialog
    }

    /// <summary>
    /// Return point and content for the modal flows. The set* methods store the current mainState
    /// and State.Phase here before switching, and dialogProc, naviDialogProc and gemShopProc copy
    /// them back when the user finishes. Only one return point is held at a time.
    /// </summary>
    private class DialogSetting
    {
        public string name;
        public int previousMainState;
        public int previousPhase;
        public string[] args;
        public bool isNoBtn;
        public bool isError;
    }

    /// <summary>
    /// When left false in the inspector, Awake replaces it with the game data's tutorial gacha
    /// flag; when set true in the inspector it stays true.
    /// </summary>
    [SerializeField]
    private bool _isTutorial;
    public UIRoot _uiRoot;
    public GameObject assetsControllerPrefab;
    private AssetsController _assetsController;
    public Camera FieldCamera;
    private SojournSSA _sef_end;
    private ResultMenuData resultMenuData;
    private GameObject getExpObj;
    private GameObject friendRequestObj;
    private GameObject clearRewerdObj;
    private GameObject perfectRewardObj;
    private GameObject treasureGainObj;
    private GameObject scoreRankingObj;
    private GemShopCommon gemShop;
    private bool _isGemShopNow;
    private bool _isDialogNow;
    private GameObject costConfirmInfo;
    private GameObject noGemInfo;
    private bool _isNaviDialogNow;
    private bool _isFirstMonsterDirect;
    [SerializeField]
    private NewMonsterMenu newMonsterMenu;
    [SerializeField]
    private GameObject newMonsterMenuPr;
    [SerializeField]
    private GameObject newMonsterCamera;
    private GameObject newMonsterMenuObj;
    public GameObject detailsRoot;
    public ResultMenuDetailsSetBase detailsBase;
    public GameObject detailsCamera;
    [SerializeField]
    private GameObject _shadeObj;
    [SerializeField]
    public GameObject _rankUpDialog;
    /// <summary>
    /// Current sub-screen as an int of RESULTMENU_MAINSTATE_ID. StateResultMenu_ reads it on every
    /// frame, and each screen and set* method writes it to hand over control.
    /// </summary>
    private int mainState;
    private DialogSetting dialogSetting = new DialogSetting();
    /// <summary>
    /// Separate cache for the raid result UI bundle loaded by StateRRLoader_, kept apart from
    /// Director.EffectResource and exposed through BrCache.
    /// </summary>
    private ResourceCache _brCache = new ResourceCache();
    private Transform _dialogBaseMessage;
    /// <summary>
    /// Set by onEndMission or onEndRaid once the server reply has been stored; CoroutineEndBattle_
    /// polls it each frame.
    /// </summary>
    private bool _missionDone;

    public bool IsTutorial
    {
        get { return _isTutorial; }
        set { _isTutorial = value; }
    }

    public AssetsController assetsController
    {
        get { return _assetsController; }
    }

    public SojournSSA sef_end
    {
        get { return _sef_end; }
    }

    public bool IsGemShopNow
    {
        get { return _isGemShopNow; }
    }

    public bool IsDialogNow
    {
        get { return _isDialogNow; }
    }

    /// <summary>
    /// Both read the shared dialog's result, so they only mean something after a dialog opened by a
    /// set* method has been answered; while the result is None both are false.
    /// </summary>
    public bool IsDialogYes
    {
        get { return (_dialog.Result == DialogCommon.Results.Yes); }
    }

    public bool IsDialogNo
    {
        get { return (_dialog.Result == DialogCommon.Results.No); }
    }

    public bool IsNaviDialogNow
    {
        get { return _isNaviDialogNow; }
    }

    public bool IsFirstMonsterDirect
    {
        get { return (_isFirstMonsterDirect); }
    }

    public ResourceCache BrCache
    {
        get { return (_brCache); }
    }

    protected override void Awake()
    {
        base.Awake();
        // The UI scales to fit Director.UIHeight in height.
        if (_uiRoot != null)
        {
            _uiRoot.fitHeight = true;
            _uiRoot.manualHeight = Director.UIHeight;
        }
        Director.IsServerSync = false;

        // Reuses an AssetsController already in the scene, otherwise creates one from the prefab,
        // so the scene always has exactly the one it found or made.
        AssetsController assetsController = FindObjectOfType<AssetsController>();
        if (assetsController == null)
        {
            // instantiate from prefab
            GameObject assetsControllerGO = GameObject.Instantiate(assetsControllerPrefab) as GameObject;
            assetsController = assetsControllerGO.GetComponent<AssetsController>();
        }
        _assetsController = assetsController;
        // Loading-end effect played once on the UI layer. The 0.003125 scale is 1/320 of unit
        // size. It draws in the background render queue with offset 5 and stays hidden until used.
        _sef_end = SojournSSA.Factory(_assetsController, "sef_loading_end", (GameObject)null, true);
        _sef_end.PlayTimes = 1;
        _sef_end.Layer = GameHelper.UILayer;
        _sef_end.transform.localScale = new UnityEngine.Vector3(0.003125f, 0.003125f, 1.0f);
        _sef_end.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
        _sef_end.SSView.OffsetDrawQueue = 5;
        _sef_end.SetActive(false);

        // An inspector value of true forces tutorial mode; otherwise the tutorial gacha flag from
        // game data decides.
        if (IsTutorial == false)
        {
            IsTutorial = Director.GameData.IsTutorialGatsha;
        }
    }

    protected override void Start()
    {
        Director.TimeScale = 1.0f;
        // Result screens always begin at RESULT_MENU, which runs once and hands over to
        // STAGE_CLEAR.
        mainState = (int)RESULTMENU_MAINSTATE_ID.RESULT_MENU;
        findChild();
        if (IsTutorial == false)
        {
            // The states are pushed in reverse of the order they run. Connect, pushed last, runs
            // first, then the asset, BGM, SE, default and result effect loaders, the raid UI
            // loader for raids and the stage loader when none is present. After that the state
            // waits for the battle music to stop, runs the result screens and, outside the
            // tutorial, ends with the bingo check.
            State.Push(StateBingoCheck_);
        }
        State.Push(StateResultMenu_);
        State.Push(StateWaitBattleEnd_);
        // An existing Stage object is reused and its objects collected; only when none exists is
        // the stage loaded.
        GameObject stage = GameObject.Find("Stage");
        if (stage != null)
        {
            _stageObjects = GameHelper.CollectGameObjects(stage);
        }
        else
        {
            State.Push(StateStageLoader);
        }
        // battleResult is cleared here and is only filled by StateEndMission_ once the server
        // confirms the end of the battle.
        resultMenuData.battleMaster = Director.GameData.MissionMaster;
        resultMenuData.battleResult = null;

        // Raid battles also need the raid result UI bundle, which is loaded into _brCache.
        if (resultMenuData.battleMaster.IsRaidBattle == true)
        {
            State.Push(StateRRLoader_);
        }
        State.Push(StateBRSSALoader_);
        State.Push(StateDefaultSSALoader);
        State.Push(StateSELoader_);
        State.Push(StateBGMLoader_);
        State.Push(StateAssetsLoader);
        State.Push(StateConnect);
    }

    /// <summary>
    /// Looks up the screen objects by fixed child names under this object and under the dialog.
    /// Each name must exist, because the results are used straight away. Every result screen starts
    /// hidden and is shown one at a time by its own proc.
    /// </summary>
    private void findChild()
    {
        resultMenuData = base.gameObject.transform.Find("ResultMenuData").GetComponent<ResultMenuData>();
        getExpObj = base.gameObject.transform.Find("GetExp").gameObject;
        friendRequestObj = base.gameObject.transform.Find("FriendRequest").gameObject;
        clearRewerdObj = base.gameObject.transform.Find("ClearRewerd").gameObject;
        perfectRewardObj = base.gameObject.transform.Find("PerfectReward").gameObject;
        treasureGainObj = base.gameObject.transform.Find("TreasureGain").gameObject;
        scoreRankingObj = base.gameObject.transform.Find("ScoreRanking").gameObject;
        gemShop = base.gameObject.transform.Find("GemShop").GetComponent<GemShopCommon>();
        getExpObj.SetActive(false);
        friendRequestObj.SetActive(false);
        clearRewerdObj.SetActive(false);
        perfectRewardObj.SetActive(false);
        treasureGainObj.SetActive(false);
        scoreRankingObj.SetActive(false);
        // Message, cost and no-gem parts of the shared dialog are kept so the set*Dialog methods
        // can reposition the message and switch the info panels.
        _dialogBaseMessage = _dialog.gameObject.transform.Find("Base/Message");
        costConfirmInfo = _dialog.gameObject.transform.FindChild("Base/CostConfirmInfo").gameObject;
        noGemInfo = _dialog.gameObject.transform.FindChild("Base/NoGemInfo").gameObject;
    }

    protected override void Update()
    {
        base.Update();
    }

    // バトル終了待ち
    private StateStack.Result StateWaitBattleEnd_()
    {
        var result = StateStack.Result.Yield;
        // Holds the result screens back until the battle's music has stopped. It then pulls itself
        // so the state beneath, StateResultMenu_, runs.
        if (Director.MusicManager.IsPlaying == false)
        {
            State.Pull();
        }
        return result;
    }

    // リザルトメニュー
    private StateStack.Result StateResultMenu_()
    {
        // This state never pulls itself here and always yields. clearRewerd in the tutorial, or
        // scoreRanking otherwise, pulls it when the screens are done.
        var result = StateStack.Result.Yield;
        if (State.Begin)
        {
            Director.TransitionBase.WakeUpFlag = true;
        }

        // Only one screen function runs per frame. Each either waits or changes mainState and
        // State.Phase, so the next screen starts on a later frame.
        switch (mainState)
        {
            case (int)RESULTMENU_MAINSTATE_ID.RESULT_MENU:
                resultMenu();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.STAGE_CLEAR:
                stageClear();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.FRIEND_REQUEST:
                friendRequest();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.CLEAR_REWERD:
                clearRewerd();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.PERFECT_REWARD:
                perfectReward();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.TREASURE_GAIN:
                treasureGain();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.SCORE_RANKING:
                scoreRanking();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.DIALOG:
                dialogProc();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.NAVIDIALOG:
                naviDialogProc();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.GEM_SHOP:
                gemShopProc();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.MONSTER_LOAD:
                monsterObjLoad();
                break;
            case (int)RESULTMENU_MAINSTATE_ID.MONSTER_DETAILS:
                monsterDetailsProc();
                break;
        }

        return result;
    }

    private void resultMenu()
    {
        // Runs on the first frame of the result screens. It moves the stage, and its Wave00
        // object, into the result layout. Wave00 must be among the collected stage objects.
        _assetsController.Refresh(null);

        StageObject.transform.localPosition = new Vector3(-10.0f, -2.5f, 0.0f);
        GameObject gameObject = StageObjects.Find(item => item.name == "Wave00");
        gameObject.transform.localPosition = Vector3.right * 10.0f;

        mainState = (int)RESULTMENU_MAINSTATE_ID.STAGE_CLEAR;
        // The result BGM starts only here, after StateWaitBattleEnd_ has seen the battle music
        // stop.
        Director.MusicManager.Play("bgm_battleresult", true, 1.0f);
    }

    // ステージクリア
    private void stageClear()
    {
        // Each screen follows the same three phases: 0 shows it, 1 waits for its component's
        // isEnd, and 2 hides it and picks the next screen at phase 0.
        switch (State.Phase)
        {
            // 経験値取得
            case 0:
                getExpObj.SetActive(true);
                State.Phase = 1;
                // The end-of-battle report is pushed on top of this state, so this state pauses
                // until the server reply has filled battleResult, which the later screens read.
                // The phase is moved to 1 first so the show step runs only once.
                State.Push(StateEndMission_);
                break;
            case 1:
                if (getExpObj.GetComponent<ResultMenuGetExp>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                getExpObj.SetActive(false);
                // The tutorial skips the friend request and goes straight to the clear reward.
                if (IsTutorial == false)
                {
                    mainState = (int)RESULTMENU_MAINSTATE_ID.FRIEND_REQUEST;
                    State.Phase = 0;
                }
                // チュートリアル時
                else
                {
                    mainState = (int)RESULTMENU_MAINSTATE_ID.CLEAR_REWERD;
                    State.Phase = 0;
                }

                break;
        }
    }

    // ステージクリア後、友達リクエスト
    private void friendRequest()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    friendRequestObj.SetActive(true);
                    friendRequestObj.transform.localScale = Vector3.zero;
                    State.Phase = 1;
                }
                break;
            case 1:
                if (friendRequestObj.GetComponent<ResultMenuFriendRequest>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                {
                    friendRequestObj.SetActive(false);

                    mainState = (int)RESULTMENU_MAINSTATE_ID.CLEAR_REWERD;

                    State.Phase = 0;
                }
                break;
        }
    }

    // クリアリワード表示処理
    private void clearRewerd()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    clearRewerdObj.SetActive(true);
                    clearRewerdObj.transform.localScale = Vector3.zero;
                    State.Phase = 1;
                }
                break;
            case 1:
                ResultMenuClearRewerd clearRewarc = clearRewerdObj.GetComponent<ResultMenuClearRewerd>();
                ResultMenuPerfectReward perfectdata = perfectRewardObj.GetComponent<ResultMenuPerfectReward>();
                // Detours to the perfect reward when the battle has a bonus item, the clear screen
                // reports a perfect clear and the perfect screen has not finished yet. The isEnd
                // check keeps the detour from running twice, because perfectReward comes back here
                // at phase 1.
                var bonusItem = resultMenuData.battleResult.BonusItem;
                if ((bonusItem != null) && (clearRewarc.isPerfect == true) && (perfectdata.isEnd == false))
                {
                    clearRewerdObj.SetActive(false);
                    mainState = (int)RESULTMENU_MAINSTATE_ID.PERFECT_REWARD;
                    State.Phase = 0;
                }
                else if (clearRewerdObj.GetComponent<ResultMenuClearRewerd>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                // Outside the tutorial, a normal battle goes on to treasure gain and then the
                // ranking, while a raid goes straight to the ranking. The tutorial leaves here,
                // pulling this state and loading the next scene itself, because no bingo check was
                // pushed below it.
                clearRewerdObj.SetActive(false);
                // チュートリアルでない場合の処理
                if (IsTutorial == false)
                {
                    // ノーマルバトルリザルトからレアコイン獲得までの処理に移行
                    if (resultMenuData.battleResult.IsRaidBattle == false)
                    {
                        mainState = (int)RESULTMENU_MAINSTATE_ID.TREASURE_GAIN;
                        State.Phase = 0;
                    }
                    // ネットワークバトルリザルトへ移行
                    else
                    {
                        mainState = (int)RESULTMENU_MAINSTATE_ID.SCORE_RANKING;
                        State.Phase = 0;
                    }
                }
                else
                {
                    State.Pull();

                    MoveScene();
                }

                break;
        }
    }

    // 完全クリア報酬表示後処理
    private void perfectReward()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    perfectRewardObj.SetActive(true);
                    State.Phase = 1;
                }
                break;
            case 1:
                if (perfectRewardObj.GetComponent<ResultMenuPerfectReward>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                // Returns to the clear reward at phase 1 rather than 0, so the clear screen is
                // shown again as it was instead of restarting from zero scale.
                perfectRewardObj.SetActive(false);
                clearRewerdObj.SetActive(true);

                mainState = (int)RESULTMENU_MAINSTATE_ID.CLEAR_REWERD;
                State.Phase = 1;
                break;
        }
    }


    // 獲得レアコイン獲得
    private void treasureGain()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    // Treasure gain is only reached for battles that are not raids and always
                    // leads on to the ranking.
                    treasureGainObj.SetActive(true);
                    State.Phase = 1;
                }
                break;
            case 1:
                if (treasureGainObj.GetComponent<ResultMenuTreasureGain>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                {
                    treasureGainObj.SetActive(false);

                    mainState = (int)RESULTMENU_MAINSTATE_ID.SCORE_RANKING;

                    State.Phase = 0;
                }
                break;
        }
    }

    // ネットワークバトルスコアランキング
    private void scoreRanking()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    scoreRankingObj.SetActive(true);
                    scoreRankingObj.transform.localScale = Vector3.zero;
                    State.Phase = 1;
                }
                break;
            case 1:
                if (scoreRankingObj.GetComponent<ResultMenuScoreRanking>().isEnd)
                {
                    State.Phase = 2;
                }
                break;
            case 2:
                {
                    scoreRankingObj.SetActive(false);
                    // Last screen: pulling StateResultMenu_ lets the bingo check below it run, and
                    // that check then loads the next scene.
                    State.Pull();
                }
                break;
        }
    }

    /// <summary>
    /// Shows the monster details view and hides the stage while the view fades in, showing it again
    /// on the fade-out. Phases 1 and 2 only wait, because leaving this screen is done by
    /// monsterDetailsEnd, which is called from outside.
    /// </summary>
    private void monsterDetailsProc()
    {
        switch (State.Phase)
        {
            case 0:
                detailsRoot.SetActive(true);
                detailsBase.StartDetailsSet();
                detailsBase.FadeCallBack = (r) =>
                {
                    if (r == ResultMenuDetailsSetBase.ActionBack.START)
                    {
                        StageObject.SetActive(false);
                    }
                    else if (r == ResultMenuDetailsSetBase.ActionBack.END)
                    {
                        StageObject.SetActive(true);
                    }
                };
                State.Phase = 1;
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Enters the details view directly, without the model load done in MONSTER_LOAD.
    /// </summary>
    public void SetMonsterDetails()
    {
        mainState = (int)RESULTMENU_MAINSTATE_ID.MONSTER_DETAILS;
        State.Phase = 0;
    }

    /// <summary>
    /// Returns to the friend request screen at its waiting phase 1, so that screen is not shown
    /// again from zero scale.
    /// </summary>
    public void monsterDetailsEnd()
    {
        detailsRoot.SetActive(false);
        mainState = (int)RESULTMENU_MAINSTATE_ID.FRIEND_REQUEST;
        State.Phase = 1;
    }

    /// <summary>
    /// Loads the friend leader's monster model before showing its details. Phase 0 requests only
    /// that model and pushes the monster loader. When the loader returns, phase 1 replaces the
    /// assets controller's monster prefabs with the loaded ones and switches to the details view.
    /// </summary>
    private void monsterObjLoad()
    {
        switch (State.Phase)
        {
            case 0:
                GameHelper.Log("MonsterObjLoad Start");
                State.Phase = 1;

                _requestUnits.Clear();
                AddRequestUnit(resultMenuData.DetailsFriend.LeaderMonsterModelId);

                _stateCache.ClearResources();
                State.Push(StateMonsterLoader);
                break;

            case 1:
                GameHelper.Log("MonsterObjLoad Main");
                _assetsController.MonsterPrefabs.Clear();
                _assetsController.MonsterPrefabs.AddRange(CachedUnits);
                // CachedUnits is emptied after the copy so the next load starts from an empty
                // list.
                CachedUnits.Clear();
                mainState = (int)RESULTMENU_MAINSTATE_ID.MONSTER_DETAILS;
                State.Phase = 0;
                GameHelper.Log("MonsterObjLoad Main End");
                break;

            case 2:
                break;
        }
    }

    // ダイアログ処理
    private void dialogProc()
    {
        // The phase selects the dialog kind: 0 followed by 3 is the plain dialog from setDialog, 4
        // the rank-up dialog, 5 the cost confirmation and 6 the missing-gem dialog. Each kind
        // restores the screen and phase saved in dialogSetting once it is answered.
        switch (State.Phase)
        {
            case 0:
                {
                    // Phase 3 is set before pushing, so when the dialog or connection error state
                    // is pulled, this proc goes on to wait for the answer.
                    State.Phase = 3;
                    if (dialogSetting.isError == false)
                    {
                        _dialog.Id = dialogSetting.name;
                        _dialog.YesBtnLabel = "UI_OK";
                        _dialog.NoBtnDisp = dialogSetting.isNoBtn;
                        if (dialogSetting.args != null)
                        {
                            _dialog.SetMessageArgs(dialogSetting.args);
                        }
                        State.Push(StateDialog);
                        State.Extra = _dialog;
                    }
                    else
                    {
                        State.Push(StateConnectionError);
                    }
                }
                break;
            case 3:
                // Any answer, yes or no, ends the dialog. Callers read which one through
                // IsDialogYes and IsDialogNo.
                if (_dialog.Result != DialogCommon.Results.None)
                {
                    mainState = dialogSetting.previousMainState;
                    State.Phase = dialogSetting.previousPhase;
                    _isDialogNow = false;
                }
                break;

            case 4:
                DialogCommon rankUpdialog = _rankUpDialog.GetComponent<DialogCommon>();
                // The rank-up dialog closes only on Yes; any other result keeps waiting.
                if (rankUpdialog.Result == DialogCommon.Results.Yes)
                {
                    mainState = dialogSetting.previousMainState;
                    State.Phase = dialogSetting.previousPhase;
                    _isDialogNow = false;
                }
                break;
            case 5:
                if (_dialog.Result != DialogCommon.Results.None)
                {
                    mainState = dialogSetting.previousMainState;
                    State.Phase = dialogSetting.previousPhase;
                    _isDialogNow = false;
                }
                break;

            case 6:
                if (_dialog.Result != DialogCommon.Results.None)
                {
                    mainState = dialogSetting.previousMainState;
                    State.Phase = dialogSetting.previousPhase;
                    _isDialogNow = false;
                }
                break;
        }
    }

    /// <summary>
    /// Records the return point and lets dialogProc open the dialog on the next frame, with an OK
    /// button and an optional No button. When isError is set, the connection error flow is shown
    /// instead of the named dialog. Both info panels are hidden so the plain dialog shows no cost
    /// or gem counts left over from earlier.
    /// </summary>
    public void setDialog(string dialogName, bool isNoBtn = false, bool isError = false, string[] args = null)
    {
        _isDialogNow = true;
        costConfirmInfo.SetActive(false);
        noGemInfo.SetActive(false);

        dialogSetting.name = dialogName;
        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;
        dialogSetting.args = args;
        dialogSetting.isNoBtn = isNoBtn;
        dialogSetting.isError = isError;

        mainState = (int)RESULTMENU_MAINSTATE_ID.DIALOG;
        State.Phase = 0;
    }

    /// <summary>
    /// Opens the shared dialog at once with the cost panel, showing the gems held, to be used and
    /// left, and then waits in dialogProc phase 5. Numbers longer than the layout allows shift
    /// their labels and icons. For haveNum 12345 the text has 5 characters, so the offset is -16 ×
    /// 2 = -32 and the held label goes to x = -77, the first gem icon to -152 and the Have label to
    /// -170.
    /// </summary>
    public void setCostConfirmDialog(string dialogName, long haveNum, long useNum)
    {
        _isDialogNow = true;
        costConfirmInfo.SetActive(true);
        noGemInfo.SetActive(false);

        _dialog.Id = dialogName;
        _dialog.NoBtnDisp = true;
        _dialog.YesBtnLabel = "UI_OK";
        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;

        var gemIcon1 = costConfirmInfo.transform.FindChild("GemIcon1").gameObject;
        var gemIcon3 = costConfirmInfo.transform.FindChild("GemIcon3").gameObject;
        var haveIcon = costConfirmInfo.transform.FindChild("Have").GetComponent<UILabel>();
        var haveLabel = costConfirmInfo.transform.FindChild("HaveNum").GetComponent<UILabel>();
        var useLabel = costConfirmInfo.transform.FindChild("UseNum").GetComponent<UILabel>();
        var restLabel = costConfirmInfo.transform.FindChild("RestNum").GetComponent<UILabel>();

        var restNum = haveNum - useNum;
        haveLabel.text = haveNum.ToString();
        useLabel.text = useNum.ToString();
        restLabel.text = restNum.ToString();
        if (haveLabel.text.Length > 3)
        {
            var localPosition = haveLabel.gameObject.transform.localPosition;
            var labelZoomOutNum = -16 * (haveLabel.text.Length - 3);
            localPosition.x = -45 + labelZoomOutNum;
            haveLabel.gameObject.transform.localPosition = localPosition;
            localPosition = gemIcon1.transform.localPosition;
            localPosition.x = -120 + labelZoomOutNum;
            gemIcon1.transform.localPosition = localPosition;
            localPosition = haveIcon.transform.localPosition;
            localPosition.x = -138 + labelZoomOutNum;
            haveIcon.transform.localPosition = localPosition;
        }
        // For a remainder of 1200 (4 characters) the offset is 14 × 1, so the rest label goes to x
        // = 175. Up to 3 characters it keeps its prefab position.
        if (restLabel.text.Length > 3)
        {
            var localPosition = restLabel.gameObject.transform.localPosition;
            var labelZoomOutNum = 14 * (restLabel.text.Length - 3);
            localPosition.x = 161 + labelZoomOutNum;
            restLabel.gameObject.transform.localPosition = localPosition;
        }

        // The third gem icon always follows the length of the used number: "5" puts it at x = -68
        // and "150" at -68 + 28 = -40.
        var labelZoomOutNumEx = 14 * (useLabel.text.Length - 1);
        var localPositionEx = gemIcon3.transform.localPosition;
        localPositionEx.x = -68 + labelZoomOutNumEx;
        gemIcon3.transform.localPosition = localPositionEx;

        _dialog.DialogUpdate();
        _dialog.Open();
        // The message is placed at (10, 6) for the cost layout; the other dialog kinds set their
        // own position.
        _dialogBaseMessage.localPosition = new Vector3(10.0f, 6.0f, 0.0f);
        mainState = (int)RESULTMENU_MAINSTATE_ID.DIALOG;
        State.Phase = 5;
    }

    /// <summary>
    /// Opens the missing-gem panel with the held and needed counts and waits in dialogProc phase 6.
    /// The yes button gets the RD_23 label instead of UI_OK, and the message is placed at y = -16
    /// for this layout.
    /// </summary>
    public void setNoGemDialog(string dialogName, long haveNum, long needNum)
    {
        _isDialogNow = true;
        costConfirmInfo.SetActive(false);
        noGemInfo.SetActive(true);

        _dialog.Id = dialogName;
        _dialog.NoBtnDisp = true;
        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;

        var haveLabel = noGemInfo.transform.FindChild("HaveNum").GetComponent<UILabel>();
        var needLabel = noGemInfo.transform.FindChild("NeedNum").GetComponent<UILabel>();
        haveLabel.text = haveNum.ToString();
        needLabel.text = needNum.ToString();
        _dialog.YesBtnLabel = "RD_23";

        _dialog.DialogUpdate();
        _dialog.Open();
        _dialogBaseMessage.localPosition = new Vector3(0.0f, -16.0f, 0.0f);
        mainState = (int)RESULTMENU_MAINSTATE_ID.DIALOG;
        State.Phase = 6;
    }

    /// <summary>
    /// Uses the separate rank-up dialog object. With disp true it fills and opens that dialog and
    /// waits in dialogProc phase 4 until Yes. With disp false it destroys this object's child of
    /// the same name. Both paths save the return point first.
    /// </summary>
    public void setRankUpDialog(bool disp, ResultMenuRankDialog.WordsData data, bool isError = false)
    {
        _isDialogNow = true;
        costConfirmInfo.SetActive(false);
        noGemInfo.SetActive(false);

        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;

        if (disp == true)
        {
            // With disp true and no rank-up dialog set, this returns before mainState changes, so
            // the current screen keeps running.
            if (_rankUpDialog == null)
            {
                return;
            }
            if (_rankUpDialog != null)
            {
                var messgeRankDialog = _rankUpDialog.gameObject.GetComponent<ResultMenuRankDialog>();
                messgeRankDialog.SetDialogData(data);
                var commonDialog = _rankUpDialog.gameObject.GetComponent<DialogCommon>();
                commonDialog.DialogUpdate();
                commonDialog.Open();
                // When the shared dialog's Id is ResultLvUpWithCostStamina, the shared dialog's
                // message is moved up to y = 86.
                if (_dialog.Id.Equals("ResultLvUpWithCostStamina"))
                {
                    _dialogBaseMessage.localPosition = new Vector3(0.0f, 86.0f, 0.0f);
                }
            }
            _rankUpDialog.SetActive(disp);
        }
        else
        {
            var obj = this.transform.FindChild(_rankUpDialog.name).gameObject;
            if (obj != null)
            {
                DestroyImmediate(obj, true);
            }
        }

        mainState = (int)RESULTMENU_MAINSTATE_ID.DIALOG;
        State.Phase = 4;
    }

    /// <summary>
    /// Shows dialogSetting.name as a one-page navi message with OK and Cancel. Once the pushed navi
    /// state is pulled, phase 1 restores the saved screen; the choice itself is not read here.
    /// </summary>
    private void naviDialogProc()
    {
        switch (State.Phase)
        {
            case 0:
                {
                    var pages = new List<NaviMessageBox.Page>();
                    pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, dialogSetting.name, "UI_OK", "UI_CANCEL"));
                    State.Phase = 1;
                    PushStateNaviMessage(pages, true);
                    break;
                }
            case 1:
                mainState = dialogSetting.previousMainState;
                State.Phase = dialogSetting.previousPhase;
                _isNaviDialogNow = false;
                break;
        }
    }

    /// <summary>
    /// Only the name and return point are stored; naviDialogProc builds the message on the next
    /// frame.
    /// </summary>
    public void setNaviDialog(string dialogName)
    {
        _isNaviDialogNow = true;
        dialogSetting.name = dialogName;
        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;

        mainState = (int)RESULTMENU_MAINSTATE_ID.NAVIDIALOG;
        State.Phase = 0;
    }

    /// <summary>
    /// The shop counts as closed once its object becomes inactive, and the saved screen then
    /// resumes.
    /// </summary>
    private void gemShopProc()
    {
        switch (State.Phase)
        {
            case 0:
                gemShop.Open();
                State.Phase = 1;
                break;
            case 1:
                if (gemShop.gameObject.activeSelf == false)
                {
                    mainState = dialogSetting.previousMainState;
                    State.Phase = dialogSetting.previousPhase;
                    _isGemShopNow = false;
                }
                break;
        }
    }

    /// <summary>
    /// Shares dialogSetting with the dialogs, so the return point is the screen that opened the
    /// shop.
    /// </summary>
    public void setGemShop()
    {
        _isGemShopNow = true;
        dialogSetting.previousMainState = mainState;
        dialogSetting.previousPhase = State.Phase;

        mainState = (int)RESULTMENU_MAINSTATE_ID.GEM_SHOP;
        State.Phase = 0;

    }


    public void SetShadeObjIsActive(bool cont)
    {
        _shadeObj.SetActive(cont);
    }
    /// <summary>
    /// Builds a fresh new-monster menu from the prefab, hidden at first, and marks the direction as
    /// running until firstMonsterEnd destroys it. In normal battles the shade fades in from alpha 0
    /// to 1 over one second, and the clear reward is told when the menu starts and ends. While the
    /// menu is shown, the stage is hidden and the new monster camera is used instead.
    /// </summary>
    public void setFirstMonster(List<Monster> mons)
    {
        _shadeObj.SetActive(true);
        if (resultMenuData.battleResult.IsNormalBattle == true)
        {
            TweenAlpha alp = TweenAlpha.Begin(_shadeObj, 1.0f, 1.0f);
            alp.from = 0.0f;
            alp.PlayForward();
        }
        _shadeObj.layer = GameHelper.DefaultLayer;

        newMonsterMenuObj = NGUITools.AddChild(this.gameObject, newMonsterMenuPr);
        newMonsterMenu = newMonsterMenuObj.GetComponent<NewMonsterMenu>();
        newMonsterMenuObj.SetActive(false);
        _isFirstMonsterDirect = true;
        newMonsterMenu.NewMonster = mons;
        newMonsterMenu.ApplyAction(() => { firstMonsterEnd(); }, true);
        newMonsterMenu.FadeCallBack = null;
        newMonsterMenu.FadeCallBack = (r) =>
        {
            if (r == NewMonsterMenu.ActionBack.START)
            {
                _shadeObj.SetActive(false);
                StageObject.SetActive(false);
                newMonsterCamera.SetActive(true);
                if (resultMenuData.battleResult.IsNormalBattle == true)
                {
                    clearRewerdObj.GetComponent<ResultMenuClearRewerd>().SetNewMonsterOn();
                }
            }
            else if (r == NewMonsterMenu.ActionBack.END)
            {
                if (resultMenuData.battleResult.IsNormalBattle == true)
                {
                    clearRewerdObj.GetComponent<ResultMenuClearRewerd>().SetNewMonsterOff();
                }
                newMonsterCamera.SetActive(false);
                StageObject.SetActive(true);
            }
        };
    }

    /// <summary>
    /// Runs as the menu's action callback: it hides and destroys the menu instance and clears the
    /// direction flag read through IsFirstMonsterDirect.
    /// </summary>
    private void firstMonsterEnd()
    {
        newMonsterMenu.gameObject.SetActive(false);
        GameObject.Destroy(newMonsterMenuObj);
        _isFirstMonsterDirect = false;
    }

    /// <summary>
    /// Picks the next scene. It is HomeMenu when the tutorial bingo's final reward is available,
    /// and also in the tutorial. Otherwise it is QuestMenu for a normal battle and RaidMenu for a
    /// raid.
    /// </summary>
    private void MoveScene()
    {
        BattleResult brData = resultMenuData.battleResult;
        string dstScene = string.Empty;
        // ビンゴ最終報酬を受け取れるときは、ホームに移動する
        if ((Director.GameData.IsTutorialBingoAchieve) == true)
        {
            dstScene = "HomeMenu";
        }
        else if (IsTutorial == false)
        {
            if (brData.IsNormalBattle)
            {
                dstScene = "QuestMenu";
            }
            else if (brData.IsRaidBattle)
            {
                dstScene = "RaidMenu";
            }
        }
        else
        {
            dstScene = "HomeMenu";
        }
        // Locked objects are removed from the load callback, after the 0.5 argument's transition.
        Director.LoadLevelWithCallback(dstScene, 0.5f,
            () => { Director.RemoveLockedObjects(); }
        );
    }


    // BGM情報ロード処理
    private StateStack.Result StateBGMLoader_()
    {
        // Two-step wrapper: on its first frame it requests the result BGM and pushes the generic
        // BGM loader. The next time it runs, after that loader has been pulled, it pulls itself.
        var result = StateStack.Result.Yield;

        if (State.Begin)
        {
            AddRequestBGM("bgm_battleresult");
            State.Push(StateBGMLoader);
        }
        else
        {
            State.Pull();
        }

        return result;
    }

    // SE情報ロード処理
    private StateStack.Result StateSELoader_()
    {
        // Same two-step pattern for sound effects. It also requests the sounds named by the
        // serialized new monster menu, so they are loaded before setFirstMonster creates its own
        // instance.
        var result = StateStack.Result.Yield;

        if (State.Begin)
        {
            string[] effect =
            {
                "SE_countup", "JINGLE_Levelup", "JINGLE_rankup", "SE_challenge_clear", "SE_challenge_failed",
                "SE_bonuscoin", "JINGLE_challenge_perfect", "SE_monsterget", "SE_treasureselect",
                "SE_treasureget", "SE_highscore", "SE_ranking_change", "SE_gacha_boxopen", "SE_ballset",
                "SE_battlestart", "SE_raid_summon02", "SE_bingo_complete", "SE_battlestart",
                "SE_gacha_boxopen","SE_gacha_drumroll_1","SE_gacha_drumroll_2","SE_button_select","SE_button_cancel",
            };
            foreach (string ef in effect)
            {
                AddRequestSE(ef);
            }
            AddRequestSEs(newMonsterMenu.SoundString);
            State.Push(StateSELoader);
        }
        else
        {
            State.Pull();
        }

        return result;
    }


    // バトルリザルト系
    private StateStack.Result StateBRSSALoader_()
    {
        // Loads the battle result effect bundles into Director.EffectResource. Phase 0 requests
        // them, 1 drives the cache while the callback is pending, 2 binds materials, 3 pulls, and
        // 9 reports the failure and restarts from 0 once the connection error state returns.
        var result = StateStack.Result.Yield;
        ResourceCache cache = Director.EffectResource;

        if (State.Phase == 0)
        {
            string[] effects =
            {
                "sef_br_boad",
                "sef_br_box_after_choose",
                "sef_br_box_after_dummy",
                "sef_br_box_before",
                "sef_br_levelup",
                "sef_br_ranking",
                "sef_br_rankup",
                "sef_br_spotlight",
                "sef_challenge",
                "sef_win_font",
                "sef_win_pennant",
                "sef_win_radiation",
                "sef_br_bonus",
                "sef_br_perfect",
                "sef_br_box_after_rechoose",
                "sef_br_perfectbonus",
            };
            List<GameData.AssetInfo> assets = Director.GameData.CollectAssetInfoWithStrings(effects);
            // With no asset info for these names it skips straight to the binding phase, returning
            // Continue instead of Yield.
            if (0 < assets.Count)
            {
                State.Phase = 1;

                cache.RequestAssetBundle(
                    assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No,
                    (r) =>
                    {
                        if (r == true)
                        {
                            State.Phase = 2;
                            GameHelper.Log("BRSSAResource Load Success");
                        }
                        else
                        {
                            State.Phase = 9;
                            GameHelper.Log("BRSSAResource Load Failure");
                        }
                    }
                    );
            }
            else
            {
                State.Phase = 2;
                result = StateStack.Result.Continue;
            }
        }
        else if (State.Phase == 1)
        {
            cache.Update();
        }
        else if (State.Phase == 2)
        {
            // Only cached GameObjects that carry both a SpriteStudio parts root and an AssetMemo
            // are changed; other items are skipped.
            foreach (ResourceCache.AssetItem item in cache.Items)
            {
                GameObject go = item.Data as GameObject;
                if (go == null)
                {
                    continue;
                }

                Script_SpriteStudio_PartsRoot spriteRoot = go.GetComponent<Script_SpriteStudio_PartsRoot>();
                AssetMemo assetMemo = go.GetComponent<AssetMemo>();
                if (spriteRoot == null || assetMemo == null)
                {
                    continue;
                }

                // AssetMemo holds the effect's material names joined by '|', in TableMaterial
                // order. For a memo "a|b", slot 0 gets material a and slot 1 gets material b, both
                // from the same cache.
                string[] textures = assetMemo.Text.Split('|');
                for (int i = 0; i < textures.Length; i++)
                {
                    spriteRoot.TableMaterial[i] = cache.GetResource<Material>(textures[i]);
                }
            }
            _assetsController.Refresh(cache);
            State.Phase++;
        }
        else if (State.Phase == 3)
        {
            State.Pull();
        }
        else if (State.Phase == 9)
        {
            State.Phase = 0;
            SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
            State.Push(StateConnectionError);
        }

        return result;
    }

    /// <summary>
    /// Same load pattern as StateBRSSALoader_, for the single ui_raidresult bundle into _brCache. A
    /// failed load reports Error_File_Not_Found, and with no asset info it moves to the refresh
    /// phase on the next frame.
    /// </summary>
    private StateStack.Result StateRRLoader_()
    {
        var result = StateStack.Result.Yield;
        ResourceCache cache = _brCache;

        if (State.Phase == 0)
        {
            string[] textures0 =
            {
              "ui_raidresult",
            };
            List<GameData.AssetInfo> assets = Director.GameData.CollectAssetInfoWithStrings(textures0);
            if (0 < assets.Count)
            {
                State.Phase = 1;

                cache.RequestAssetBundle(
                    assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No,
                    (r) =>
                    {
                        if (r == true)
                        {
                            State.Phase = 2;
                            GameHelper.Log("ui_raidresult Load Success");
                        }
                        else
                        {
                            State.Phase = 9;
                            GameHelper.Log("ui_raidresult Load Failure");
                        }
                    }
                    );
            }
            else
            {
                State.Phase = 2;
            }
        }
        else if (State.Phase == 1)
        {
            cache.Update();
        }
        else if (State.Phase == 2)
        {
            _assetsController.Refresh(cache);
            State.Phase = 3;
        }
        else if (State.Phase == 3)
        {
            State.Pull();
        }
        else if (State.Phase == 9)
        {
            State.Phase = 0;
            SetServerError(ErrorCode.Error_File_Not_Found);
            State.Push(StateConnectionError);
        }

        return result;
    }

    /// <summary>
    /// Final state in the normal flow. It asks resultMenuData to check bingo progress and retries
    /// from phase 0 after the connection error state on failure. On success it pulls itself and
    /// loads the next scene.
    /// </summary>
    private StateStack.Result StateBingoCheck_()
    {
        StateStack.Result result = StateStack.Result.Yield;

        switch (State.Phase)
        {
            case 0:
                {
                    GameHelper.Log("BingoCheck Start");
                    State.Phase = 1;
                    StartCoroutine(resultMenuData.CoroutineBingoCheck_((r) =>
                        {
                            if (r == ErrorCode.Error_None)
                            {
                                State.Phase = 2;
                            }
                            else
                            {
                                State.Phase = 0;
                                State.Push(StateConnectionError);
                            }
                        }
                        ));
                }
                break;
            case 1:
                break;
            case 2:
                {
                    GameHelper.Log("BingoCheck End");
                    State.Pull();
                    MoveScene();
                }
                break;
        }
        return result;
    }

    // requestFriend
    public System.Collections.IEnumerator coroutineRequestFriend(System.Action<ErrorCode> callback)
    {
        // Sends a friend request to the battle's friend and waits until the request component
        // reports done or CoroutineTimeOut ends the wait, then passes the current server error to
        // the callback. The friend's UserId must parse as a 64-bit integer, otherwise Int64.Parse
        // throws.
        ClearServerError(true);
        ResultMenuFriendRequest frdreq = friendRequestObj.GetComponent<ResultMenuFriendRequest>();
        frdreq.IsFriendRequestDone = false;
        BattleResult battleResult = resultMenuData.battleResult;
        RequestHelper.requestFriend(frdreq, Int64.Parse(battleResult.Friend.UserId));

        yield return StartCoroutine(CoroutineTimeOut(() =>
        {
            return (!frdreq.IsFriendRequestDone);
        }));

        callback(ServerError);
    }

    /// <summary>
    /// Reports the end of the battle and fills resultMenuData.battleResult. When the report needs
    /// interruption data, the end state is saved before the request, deleted on success, or saved
    /// again with the error code on failure. On failure it also resets the server phase, so the
    /// retry after the connection error sends the request again.
    /// </summary>
    private StateStack.Result StateEndMission_()
    {
        StateStack.Result result = StateStack.Result.Yield;

        GameData gameData = Director.GameData;
        BattleReport report = gameData.MissionReport;

        if (State.Begin)
        {
            // _serverPhase starts at 0 on entry so the coroutine sends the request.
            _serverPhase = 0;
        }
        if (State.Phase == 0)
        {
            LoadingActivate();
            State.Phase = 1;
            ClearServerError(true);
            if (report.NeedsSaveMissionInterruption == true)
            {
                gameData.InterruptRecord.SaveEndMissionState(true, ServerError);
            }
            StartCoroutine(
            CoroutineEndBattle_((r) =>
            {
                LoadingDeactivate();
                if (r == ErrorCode.Error_None)
                {
                    if (report.NeedsSaveMissionInterruption == true)
                    {
                        gameData.InterruptRecord.DeleteInterruptData();
                    }
                    BattleResult b = Director.GameData.MissionResult;
                    if (b != null)
                    {
                        if (IsTutorial == true)
                        {
                            // In the tutorial the result's friend is cleared before the result is
                            // stored.
                            b.Friend = null;
                        }
                        resultMenuData.battleResult = b;
                    }
                    State.Phase = 9;
                }
                else
                {
                    if (report.NeedsSaveMissionInterruption == true)
                    {
                        gameData.InterruptRecord.SaveEndMissionState(false, r);
                    }
                    _serverPhase = 0;
                    State.Phase = 0;
                    State.Push(StateConnectionError);
                }
            })
            );
        }
        else if (State.Phase == 1)
        {
        }
        else if (State.Phase == 9)
        {
            State.Pull();
        }

        return result;
    }

    // 終了報告通信処理
    private System.Collections.IEnumerator CoroutineEndBattle_(Action<ErrorCode> callback)
    {
        // Sends endRaid for raid battles and endMission for every other type, unless _serverPhase
        // shows the request was already sent. It then yields each frame until a listener callback
        // sets _missionDone or records a server error. The callback receives ServerError, which
        // StateEndMission_ compares with Error_None.
        GameData gameData = Director.GameData;
        BattleMaster master = gameData.MissionMaster;
        BattleReport report = gameData.MissionReport;
        ClearServerError(true);
        if (_serverPhase == 0)
        {
            switch (master.Type)
            {
                case BattleMaster.Types.Raid:
                    GameHelper.LogWithColor("*** End raid request.", "#efffef");
                    _missionDone = false;
                    RequestHelper.endRaid(this,
                        report.RaidBossId, report.RaidDamage,
                        report.StageInfo, report.Waves,
                        report.Items, report.Enemies);
                    break;

                default:
                    GameHelper.LogWithColor("*** End mission request.", "#efffef");
                    _missionDone = false;
                    RequestHelper.endMission(this,
                        report.StageInfo, report.Waves,
                        report.Items, report.Enemies);
                    break;
            }
            _serverPhase = 1;
        }

        // Wait response is done or error occured.
        do
        {
            yield return null;
        } while (_missionDone == false && HasServerError() == false);
        callback(ServerError);
        yield break;
    }


   // 終了処理通信処理用
    public void onEndMission(Pluto.Network.EndMissionResponse response)
    {
        // The response is stored in game data before the flag is set, so StateEndMission_ finds it
        // in MissionResult when the wait ends.
        GameHelper.LogWithColor("*** End mission success.", "#efffef");
        Director.GameData.SetMissionResult(response);
        _missionDone = true;
    }

    public void onEndMissionFailed(int errorCode)
    {
        // Recording the error also ends the wait loop in CoroutineEndBattle_. The int code is cast
        // straight to ErrorCode.
        GameHelper.Log("*** End mission failed(" + errorCode + ").");
        SetServerError((ErrorCode)errorCode);
    }

    // レイド終了通信用
    public void onEndRaid(EndRaidResponse response)
    {
        // Raid replies go into the same mission result as mission replies, so StateEndMission_
        // reads both kinds of result the same way.
        GameHelper.LogWithColor("*** End raid success.", "#efffef");
        Director.GameData.SetMissionResult(response);
        _missionDone = true;
    }

    public void onEndRaidFailed(int errorCode)
    {
        // Like onEndMissionFailed, this ends the wait through the recorded server error.
        GameHelper.Log("*** End raid failed(" + errorCode + ").");
        SetServerError((ErrorCode)errorCode);
    }
}
}
