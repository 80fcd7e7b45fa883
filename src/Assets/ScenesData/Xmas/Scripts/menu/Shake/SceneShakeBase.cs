/*
 * Shared base for the shake menu scenes. Start builds a stack of setup states (asset, sound and
 * event loading, server connect, header animation) on top of smAllocation, which never pulls
 * itself. smAllocation stays as the dispatcher that acts on a pending nextState string: it
 * reinitialises, changes scene or opens the monster detail panel. setState and updateState move
 * the string state through prev, now and next, with "None" meaning nothing is pending; changeScene
 * and changeSceneShake refuse to act while a change is pending. Monster prefab loading, the
 * detail-panel flow and the lock-flag server request are shared here through the listener
 * callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

using Pluto.Engine;
using Pluto.Model;

namespace Pluto.Menu
{
    /// <summary>
    /// シーケンス共通クラス.
    /// </summary>
    public class SceneShakeBase : ScenePlutoBase, Network.ChangeMonsterFlagListener.IEventListener, Network.DB.IGetEventInfoListener
    {
        /// <summary>
        /// シーケンスのベースとなるステート.
        /// USで共有できるステートにまとめる.
        /// </summary>
        protected enum BaseStateType
        {
            None = 0,
            ChangeSceneShake,           // パーティ編集に遷移
            ChangeSceneOther,           // 他シーン遷移
            /// <summary>
            /// Base states use values below 100; scene-specific states are numbered from
            /// ShakeUniqStateTop upward so they do not collide with these.
            /// </summary>
            ShakeUniqStateTop = 100,    // <<注意>>派生先のシーンで使用するステートの定義.
        }

        [SerializeField]
        protected QuestAnimationController headerAreaController;

        // シーン共通部分.
        [SerializeField]
        protected GameObject rightMenuObj;
        [SerializeField]
        protected GameObject maskLeyerObj;

        [SerializeField]
        protected Camera monsterCamera;
        [SerializeField]
        protected Camera dialogCamera;

        /// <summary>
        /// モンスター詳細情報.
        /// </summary>
        [SerializeField]
        protected GameObject monsterDetailsObj;

        /// <summary>
        /// UIROOT
        /// </summary>
        protected UIRoot uiRoot;

        //ステート管理用.
        protected string prevState;     //前のステート
        /// <summary>
        /// nextState holds "None" after updateState has consumed a change; any other value blocks
        /// changeScene and changeSceneShake.
        /// </summary>
        protected string nowState;      //現在のステート
        protected string nextState;     //次のステート
        protected string nextScene;
        protected string stateName;
        public bool IsEnableClick { get; set; }

        public GameObject MaskLayer { get { return maskLeyerObj; } }

        // 親コンポーネント取得
        protected AssetsController assetsPool;
        protected bool isLoadMonster = false;
        /// <summary>
        /// Set by loadMonster(false) so that Update pushes the monster load state on the next frame
        /// instead of during the current call.
        /// </summary>
        protected bool reserveMonsterLoadUpdate = false;
        protected bool isLoadEvent = false;
        public bool IsLoadMonster { get { return isLoadMonster; } }
        public bool IsLoadEvent { get { return isLoadEvent; } }

        /// <summary>
        /// モンスター詳細情報.
        /// </summary>
        protected MonsterDetails monsterDetails;

        protected List<string> monsterIdList = new List<string>();

        protected List<EventInfo> eventInfoList = new List<EventInfo>();

        // ベースのシーンでSE鳴らすのでここで定義.
        protected string _seButtonCancel = "se_button_cancel";
        protected string _seButtonDecide = "se_button_decide";
        protected string _seButtonSelect = "se_button_select";

        /// <summary>
        /// Set by onChangeMonsterFlag; phase 3 of smMonsterDetails waits for it after sending a
        /// lock request.
        /// </summary>
        bool isChangeMonsterFlg = false;

        protected override void Awake()
        {
            if (monsterDetailsObj != null)
            {
                // monsterDetails stays null when no details object is assigned, and
                // smMonsterDetails uses it without a check.
                monsterDetails = monsterDetailsObj.transform.GetComponent<MonsterDetails>();
            }

            uiRoot = this.transform.GetComponent<UIRoot>();
            if (uiRoot != null)
            {
                this.uiRoot.fitHeight = true;
                this.uiRoot.manualHeight = Director.UIHeight;
            }

            assetsPool = SingletonBase<AssetsController>.Instance;
            assetsPool.Refresh(Director.EffectResource);

            monsterIdList.Clear();
            eventInfoList.Clear();

            if (monsterCamera != null)
            {
                // orthographicSize is half the view height in world units, so each camera shows
                // UIHeight/100 units vertically. For example, a UIHeight of 960 gives a size of
                // 4.8.
                monsterCamera.orthographicSize = Director.UIHeight * 0.5f * 0.01f;
            }
            if (dialogCamera != null)
            {
                dialogCamera.orthographicSize = Director.UIHeight * 0.5f * 0.01f;
            }

            LoadingActivate(1);

            stateName = "Awake";
        }

        protected override void Start()
        {
            stateName = "Start";
            IsEnableClick = false;

            // smAllocation is pushed first and smHeaderLoop last, so smAllocation sits at the
            // bottom of the stack under all the loaders and is reached once they have pulled
            // themselves.
            State.Push(smAllocation);           // ステート配分.
            State.Push(smHeaderIn);             // 提携部演出.
            State.Push(smSetUp);                // 各デバイスの初期化.
            State.Push(smLoader);               // ゲーム開始時の全てのロードが完了するまで行う処理.
            State.Push(smSELoader);
            State.Push(smBGMLoader);            // 全画面で共通する音のロードを開始.
            State.Push(smEventInfoLoader);      // イベント情報のロード
            State.Push(StateAssetsLoader);      // 画面に必要なアセットロード.
            State.Push(StateConnect);           // server通信.
            State.Push(smHeaderLoop);           // 提携部演出.

            // Setting "Initialize" as the pending state makes smAllocation push smInitialize once
            // it is reached.
            setState("Initialize");
        }

        protected override void Update()
        {
            if (reserveMonsterLoadUpdate == true)
            {
                reserveMonsterLoadUpdate = false;
                // Pushing here, before base.Update, lets the load state run within this frame's
                // state update.
                State.Push(smMonsterLoadServer);
            }

            base.Update();
        }

        //=================================================
        //ステート周辺
        //=================================================

        //次の動作ステートにいくように切替える
        public void setState(string state)
        {
            // The current state becomes prev even if it was never committed. Calling setState
            // twice before updateState therefore loses the earlier prev.
            prevState = nowState;
            nextState = state;

            Logger.info("<color=yellow>setState:" + state.ToString() + "</color>");
        }

        //次の動作ステートに前のステートを戻す（ex.ローディングから戻るとき）
        public void returnState()
        {
            Logger.info("<color=yellow>returnState:" + prevState.ToString() + "</color>");
            // Makes the previous state pending again. After Initialize then MonsterDetails, this
            // sets next to "Initialize" and prev to "MonsterDetails", so smAllocation re-runs
            // smInitialize once the detail state has pulled itself.
            setState(prevState);   //前回のステートへ
        }

        public bool isState(string state)
        {
            return state == nowState;
        }

        public bool isPrevState(string state)
        {
            return state == prevState;
        }

        public bool isNextState(string state)
        {
            return state == nextState;
        }

        protected void updateState()
        {
            // Only a pending change is committed; after it, nextState returns to "None" so new
            // changes are accepted again.
            if (isNextState("None") != true)
            {
                nowState = nextState;
                stateName = nowState;
                nextState = "None";

                Logger.info("<color=cyan>updateState:" + nowState.ToString() + "</color>");
            }
        }

        protected void changeScene(string _scene)
        {
            // Ignored while another change is pending, so a second tap cannot replace the target
            // scene.
            if (isNextState("None") != true) return;

            Director.SoundManager.Play(_seButtonDecide, 1f, 1f);
            setState("ChangeSceneOther");

            nextScene = _scene;
        }

        protected void changeSceneShake(string _scene)
        {
            if (isNextState("None") != true) return;

            Director.SoundManager.Play(_seButtonDecide, 1f, 1f);
            // The string must match the lowercase "changeSceneShake" case label in smAllocation
            // exactly; it differs in case from the BaseStateType name.
            setState("changeSceneShake");

            nextScene = _scene;
        }

        /// <summary>
        /// モンスターのロードを行う.
        /// </summary>
        /// <param name="pushState">直ちにステートを切り替えるか.</param>
        public void loadMonster(bool pushState = true)
        {
            Logger.info("<color=red>LoadMonster</color>");

            // Cleared here and set again by smMonsterLoadServer once the prefabs are in the assets
            // pool, so IsLoadMonster tracks only this request.
            isLoadMonster = false;
            
            // The request list is rebuilt from monsterIdList alone; units requested before are
            // dropped.
            this._requestUnits.Clear();
            foreach (string id in monsterIdList)
            {
                Logger.info(id);
                AddRequestUnit(id);
            }

            if (pushState == true)
            {
                State.Push(smMonsterLoadServer);
            }
            else
            {
                // Defers the push to the next Update, for callers that are not running inside the
                // state stack.
                reserveMonsterLoadUpdate = true;
            }
        }

        protected void setDialog(string dialogName, string[] args = null,bool isNoDisp = false)
        {
            _dialog.Id = dialogName;
            _dialog.YesBtnLabel = "UI_OK";
            _dialog.NoBtnLabel = "UI_CANCEL";
            // isNoDisp is passed straight through as NoBtnDisp.
            _dialog.NoBtnDisp = isNoDisp;
            if (args != null) _dialog.SetMessageArgs(args);
            State.Push(StateDialog);
            State.Extra = _dialog;
        }

        //=========================
        //=========================
        //ステート
        //=========================
        //=========================

        /// <summary>
        /// BGM登録
        /// </summary>
        protected StateStack.Result smBGMLoader()
        {
            stateName = "BGMLoader";
            StateStack.Result ret = StateStack.Result.Yield;

            // On the first pass, registers the menu BGM and pushes the loader. On the later pass,
            // once the loader has pulled itself, it queues that BGM and removes this state.
            if (State.Begin)
            {
                AddRequestBGM("bgm_mainmenu");  //全画面で同じやつ

                State.Push(StateBGMLoader);
            }
            else
            {
                MusicManager musicMgr = Director.MusicManager;

                musicMgr.Enqueue("bgm_mainmenu", true);  //全画面で同じやつ

                State.Pull();
            }

            return ret;
        }

        protected virtual StateStack.Result smSELoader()
        {
            stateName = "SELoader";
            StateStack.Result ret = StateStack.Result.Yield;

            // Registers the three shared button sounds so derived scenes can play them without
            // loading them again; overrides that skip the base call must load them themselves.
            if (State.Begin)
            {
                // 全シーン共通. ←シーンごとに記述していた音を削除している為.
                AddRequestSE(_seButtonCancel);
                AddRequestSE(_seButtonDecide);
                AddRequestSE(_seButtonSelect);

                State.Push(StateSELoader);
            }
            else
            {
                State.Pull();
            }

            return ret;
        }

        /// <summary>
        /// イベント情報をロードする.
        /// </summary>
        protected StateStack.Result smEventInfoLoader()
        {
            stateName = "EventInfoLoader";
            StateStack.Result ret = StateStack.Result.Yield;

            if (State.Begin)
            {
                // The request is started once and the state pulls on its next pass without
                // waiting. Completion is reported separately through onGetEventInfoList and
                // IsLoadEvent.
                Network.RequestHelper.getEventInfoList(this);
            }
            else
            {
                State.Pull();
            }

            return ret;
        }

        private StateStack.Result smMonsterLoadServer()
        {
            stateName = "MonsterLoadServer";
            StateStack.Result ret = StateStack.Result.Yield;

            if (State.Begin)
            {
                // Clears the state cache before loading so only the units requested by loadMonster
                // end up in CachedUnits.
                _stateCache.ClearResources();
                State.Push(StateMonsterLoader);
            }
            else
            {
                // Replaces every monster prefab in the assets pool with the newly cached units,
                // then empties the cache and the id list so the next load starts fresh.
                this.assetsPool.MonsterPrefabs.Clear();
                this.assetsPool.MonsterPrefabs.AddRange(this.CachedUnits);
                this.CachedUnits.Clear();
                isLoadMonster = true;

                monsterIdList.Clear();

                State.Pull();
            }

            return ret;
        }

        //=================================================
        //イテレータ周辺管理
        //=================================================

        /// <summary>
        /// 提携部演出.
        /// </summary>
        protected virtual StateStack.Result smHeaderIn()
        {
            stateName = "HeaderIn";
            StateStack.Result ret = StateStack.Result.Yield;
            if (State.Begin)
            {
                // The header's x position is truncated to an int, so an offset such as 0.7 counts
                // as zero and the header is not started.
                int num = (int)this.headerAreaController.gameObject.transform.localPosition.x;
                if (num != 0)
                {
                    this.headerAreaController.StartMainContent();
                }
                State.Pull();
            }
            return ret;
        }

        /// <summary>
        /// 提携部演出.
        /// </summary>
        protected StateStack.Result smHeaderLoop()
        {
            stateName = "HeaderLoop";
            StateStack.Result ret = StateStack.Result.Yield;
            if (State.Begin)
            {
                State.Pull();
            }
            return ret;
        }

        protected virtual StateStack.Result smAllocation()
        {
            StateStack.Result ret = StateStack.Result.Yield;

            // Only the listed strings cause an action; any other pending value, including a
            // derived scene's own state, is left untouched for overrides to handle.
            switch (this.nextState)
            {
                case "Initialize":
                    updateState();

                    State.Push(smInitialize);
                    break;
                // ベースのシーンで共通の処理を使いたい場合etc.
                case "changeSceneShake":
                    updateState();
                    // Shake-to-shake transitions use TransitionModes.None; ChangeSceneOther uses
                    // the default LoadLevel transition.
                    Director.LoadLevel(nextScene, Director.TransitionModes.None);
                    break;
                case "ChangeSceneOther":
                    updateState();
                    Director.LoadLevel(nextScene);
                    break;
                case "MonsterDetails":
                    updateState();
                    State.Push(smMonsterDetails);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// ロード処理.
        /// </summary>
        protected virtual StateStack.Result smLoader()
        {
            stateName = "Loader";
            StateStack.Result ret = StateStack.Result.Yield;

            State.Pull();

            return ret;
        }

        /// <summary>
        ///初期化
        ///Initialize
        /// </summary>
        protected virtual StateStack.Result smInitialize()
        {
            stateName = "Initialize";
            StateStack.Result ret = StateStack.Result.Yield;

            State.Pull();

            return ret;
        }

        //=================================================
        //==各ステート
        //=================================================
        //セットアップ

        protected StateStack.Result smSetUp()
        {
            stateName = "Setup";
            StateStack.Result ret = StateStack.Result.Yield;

            //ロード中画面を閉じて準備完了

            if (State.Begin)
            {
                // Hides the loading screen that Awake activated, once the loaders above it on the
                // stack have finished.
                LoadingDeactivate();

                State.Pull();
            }

            return ret;
        }

        /// <summary>
        /// モンスター詳細情報.
        /// </summary>
        private StateStack.Result smMonsterDetails()
        {
            StateStack.Result result = StateStack.Result.Yield;
            // Clicks are disabled at the start of every pass and re-enabled only during phase 2,
            // so scene buttons work only while the panel is waiting for the return tap.
            this.IsEnableClick = false;
            switch (this.State.Phase)
            {
                case 0:
                    ++this.State.Phase;
                    this.monsterDetailsObj.SetActive(true);
                    // The detail monster's model id is queued, and loadMonster(true) pushes
                    // smMonsterLoadServer on top, so phase 1 runs only after that load state has
                    // pulled itself.
                    this.monsterIdList.Add(this.monsterDetails.OwnerMonster.MonsterModelId);
                    loadMonster(true);
                    LoadingActivate(0);
                    break;
                case 1:
                    if (IsLoadMonster)
                    {
                        LoadingDeactivate();
                        // enter creates the model sprite, which needs the prefab that the load
                        // just placed in the assets pool.
                        this.monsterDetails.enter();
                        ++this.State.Phase;
                    }
                    break;
                case 2:
                    this.IsEnableClick = true;
                    if (this.monsterDetails.IsClickReturn)
                    {
                        this.IsEnableClick = false;
                        // returnState is called before the panel closes, but smAllocation acts on
                        // it only after phase 10 pulls this state.
                        this.returnState();
                        this.monsterDetails.leave();
                        // A lock state that was toggled and then toggled back counts as unchanged
                        // and skips the request. A changed lock sends SetLocked or ResetLocked for
                        // this one monster, then waits in phase 3.
                        if (this.monsterDetails.isChangeLocked())
                        {
                            List<Monster> monsterList = new List<Monster>();
                            monsterList.Add(this.monsterDetails.OwnerMonster);
                            if (this.monsterDetails.OwnerMonster.Locked)
                            {
                                Network.RequestHelper.changeMonsterFlag(this, monsterList, gv.MonsterFlag.SetLocked);
                            }
                            else
                            {
                                Network.RequestHelper.changeMonsterFlag(this, monsterList, gv.MonsterFlag.ResetLocked);
                            }
                            isChangeMonsterFlg = false;
                            ++this.State.Phase;
                        }
                        else
                        {
                            this.State.Phase = 10;
                        }
                    }
                    break;
                case 3:
                    // Moves on when the flag callback succeeds. A failure recorded through
                    // SetServerError pushes the connection error state instead, and this phase
                    // keeps waiting.
                    if (isChangeMonsterFlg)
                    {
                        this.State.Phase = 10;
                    }
                    else if (_serverError != 0)
                    {
                        State.Push(StateConnectionError);
                    }
                    break;
                case 10:
                    // Waits for both leave tweens before hiding the panel, so the animation is not
                    // cut off.
                    if (this.monsterDetails.isFinished())
                    {
                        this.headerAreaController.StartMainContent();
                        this.monsterDetailsObj.SetActive(false);
                        this.State.Pull();
                    }
                    break;
            }
            return result;
        }

        /// <summary>.
        /// パーティタップ処理.
        /// </summary>
        public virtual void onClickParty()
        {
            // Each tap handler does nothing while clicks are disabled; changeSceneShake also
            // ignores taps while a state change is pending.
            if (!IsEnableClick)
                return;

            changeSceneShake("ShakePartyEdit");
        }

        /// <summary>.
        /// 履歴タップ処理.
        /// </summary>
        public virtual void onClickHistory()
        {
            if (!IsEnableClick)
                return;

            changeSceneShake("ShakeHistory");
        }

        /// <summary>.
        /// 前のシーンに戻る処理.
        /// </summary>
        public virtual void onClickReturn()
        {
            if (!IsEnableClick)
                return;

            changeSceneShake(Director.PrevScene);
        }

        /// <summary>
        /// ホームボタンタップ処理.
        /// </summary>
        public virtual void onClickHome()
        {
            if(!IsEnableClick)
                return;

            // The header leave animation starts before the scene change is requested. Because
            // changeScene can still ignore the request, the header may animate out without a
            // transition.
            headerAreaController.EndMainContent();      // ヘッダーアニメーション.

            changeScene("HomeMenu");
        }

        public void dispDialog(bool disp, string obj_name, string name)
        {
            // Throws if no child with the given name exists. The optional Dialog child gets the
            // name as its only message argument and is opened before the object's active state is
            // set.
            GameObject gameObject = transform.FindChild(obj_name).gameObject;

            Transform dialog = gameObject.transform.FindChild("Dialog");
            if (dialog != null)
            {
                DialogCommon dialogCommon = dialog.gameObject.GetComponent<DialogCommon>();

                dialogCommon.SetMessageArgs(new string[1] { name });

                dialogCommon.DialogUpdate();

                dialogCommon.Open();                                       // ダイアログ起動演出にする.
            }

            gameObject.SetActive(disp);
            return;
        }

        /// <summary>
        /// サーバエラーのエラー処理取得.
        /// </summary>
        public Network.ErrorDealings GetMainBaseErrorDealing()
        {
            return GetErrorDealing(ServerError);
        }

        /// <summary>
        /// ダイアログ終了待ち中判定処理.
        /// </summary>
        public bool GetDialogEnd()
        {
            // No dialog, or a dialog whose result is anything but None, counts as finished.
            if(_dialog == null)  // null check
            {
                return true;
            }

            if(_dialog.Result != DialogCommon.Results.None)
            {
                return true;
            }
            return false;
        }

        public void onGetEventInfo(Pluto.Model.EventInfo result)
        {

        }

        public void onGetEventInfoList(List<EventInfo> result)
        {
            Logger.info("<color=green>" + string.Format("onGetEventInfoList:{0}", result.Count) + "</color>");
            // The received list replaces any earlier one. onGetEventInfo, with its empty body, is
            // called per entry, and an empty list still sets isLoadEvent.
            eventInfoList = result;
            foreach (EventInfo eventInfo in result)
            {
                onGetEventInfo(eventInfo);
            }
            isLoadEvent = true;
        }

        public void onChangeMonsterFlag(Network.ChangeMonsterFlagResponse response)
        {
            isChangeMonsterFlg = true;
        }

        public void onChangeMonsterFlagFailed(int errorCode)
        {
            Logger.info("<color=yellow>" + string.Format("onChangeMonsterFlagFailed:{0}<{1}>", errorCode, (Pluto.Network.ErrorCode)errorCode) + "</color>");
            // Records the error so that phase 3 of smMonsterDetails, which checks _serverError,
            // pushes the connection error state.
            SetServerError((Pluto.Network.ErrorCode)errorCode);
        }
    }
}
