/*
 * Runs the treasure reward step of a result menu as a per-frame state machine. Once ResultMenuData
 * holds a battle result, Update steps Mode and SubMode through an opening animation, a pick among
 * three boxes, an optional paid reveal of the other boxes and a closing animation, and then sets
 * isEnd. Coroutines do the animation work. They and Update signal each other through the shared
 * sefMode field, and each side moves it forward to unblock the other. Replies to RequestHelper
 * calls come back through onGetTreasure, whose isTreasure flag gates every mode that waits on the
 * server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pluto.Network;

namespace Pluto
{
    namespace Menu
    {
        /// <summary>
        /// Implements GetTreasureListener.IEventListener so that it can pass itself to the
        /// RequestHelper calls and receive onGetTreasure or onGetTreasureFailed.
        /// </summary>
        public class ResultMenuTreasureGain : MonoBehaviour, GetTreasureListener.IEventListener
        {
            #region 経過時間計測用クラス

            /// <summary>
            /// Measures time from SetStart using Time.realtimeSinceStartup, which keeps advancing
            /// whatever Time.timeScale is. Check(ct) is true once at least ct seconds have passed:
            /// with a start of 10.0 and a current time of 12.5, Check(2.0) is true and Check(3.0)
            /// is false.
            /// </summary>
            class CheckTime
            {
                float StartTime { get; set; }

                public void SetStart()
                {
                    StartTime = Time.realtimeSinceStartup;
                }

                public bool Check(float ct)
                {
                    if ((Time.realtimeSinceStartup - StartTime) >= ct)
                    {
                        return true;
                    }
                    return false;
                }
            }

            #endregion

            #region 関連enumの定義

            /// <summary>
            /// Top-level steps of Update. Interval is a timed pause that hands over to
            /// intervalTime.nextMode. ModeNum is set only when there is no treasure, and no case in
            /// Update handles it.
            /// </summary>
            enum Mode
            {
                Interval = 0,
                StartAnim,    // 開始アニメ
                StartAnimWait,
                ChooseWait,   // 宝箱を選ぶアニメ
                ChooseAnim,
                PushWait,
                UseGemDialog,
                BuyGemDialog,
                UseGemWait,
                UseGemAnimWait,
                CancelWait,
                EndAnimWait,
                ModeNum,
            };

            /// <summary>
            /// Phase within a mode: SubStart does one-time setup, SubMain waits, and SubEnd tears
            /// down and picks the next mode. Several modes ignore subMode entirely.
            /// </summary>
            enum SubMode
            {
                SubStart = 0,
                SubMain,
                SubEnd,
            };

            /// <summary>
            /// Handshake shared by Update and the coroutines. The before coroutine sets ChooseWait
            /// at frame 94, Update sets Choose when a box is picked, and the after coroutine sets
            /// ChooseAnim. Update sets UseGem, and the use-gem coroutine sets UseGemWait. Update
            /// sets End, which ends the board, after and use-gem loops.
            /// </summary>
            enum SefMode
            {
                Start = 0,
                ChooseWait,
                Choose,
                ChooseAnim,
                UseGem,
                UseGemWait,
                End,
            };

            #endregion

            // データ定数
            private const int treasureBoxNum = 3;
            /// <summary>
            /// These loop-start, loop-end and end values of 49, 69 and 70 equal the literals that
            /// the after and use-gem coroutines compare with FrameNoNow and pass to AnimationPlay.
            /// </summary>
            private const int animFrameChooseLoopStart = 49;
            private const int animFrameChooseLoopEnd = 69;
            private const int animFrameChooseEnd = 70;
            private const int animFrameDummyLoopStart = 49;
            private const int animFrameDummyLoopEnd = 69;
            private const int animFrameDummyEnd = 70;
            private const int animFrameUseGemLoopStart = 49;
            private const int animFrameUseGemLoopEnd = 69;
            private const int animFrameUseGemEnd = 70;

            /// <summary>
            /// Horizontal spacing of the three box animations: x = -284 + i*284 gives -284, 0 and
            /// 284 for boxes 0, 1 and 2.
            /// </summary>
            private const int treasurePosOffset = 284;

            // データインスペクタ表示
            [SerializeField]
            private bool isDummy = false;            // ダミー作成

            /// <summary>
            /// Seconds that the Interval pause lasts before StartAnim begins; it is passed to
            /// setInterval once the data arrives.
            /// </summary>
            [SerializeField]
            private float RMTG_INT_StartWindow;
            [SerializeField]
            private float RMTG_WindowScaleTime;        // Window表示時間
            [SerializeField]
            private float RMTG_TreasureDispWait;       // 宝箱表示待ち

            /// <summary>
            /// Prefab instantiated for every item icon; setItemIcon then gives its UISprite an
            /// atlas and a sprite name.
            /// </summary>
            [SerializeField]
            private GameObject dummyItemObjPr;
            [SerializeField]
            private GameObject TreasureSelectTextPr;  // そのたの宝をえらにべ
            [SerializeField]
            private GameObject TreasureItemNameTextPr; // 宝の名前
            /// <summary>
            /// Label prefab for the " x N" count suffix, added only when Count is greater than 1.
            /// </summary>
            [SerializeField]
            private GameObject TreasureItemNameNumPr;  // 宝の個数

            // resultMenu
            ResultMenuData resultMenuData;
            /// <summary>
            /// Parent scene component. It supplies the assets controller and the dialogs, and
            /// Update polls IsDialogNow and IsDialogYes on it.
            /// </summary>
            SceneResultMenu resultMenu;

            // バトル結果受け取りクラス
            private Battle.BattleResult battleResult;

            // アセットコントローラ
            Engine.AssetsController assetsController;

            // 宝箱のＯｂｊ
            GameObject[] treasureObj = new GameObject[treasureBoxNum];

            // 選択した宝箱の番号
            int TreasureChooseNo;

            // 宝をチョイスしたかどうか
            private bool isTreasure;

            // 獲得ボタンオブジェ
            GameObject allGetButton, endButton;

            // 画面の実行モード
            private Mode mode;
            /// <summary>
            /// Reset to SubStart on most mode changes. TreasurePush jumps straight to SubEnd, and
            /// UseGemWait sets SubMain.
            /// </summary>
            private SubMode subMode;

            // 画面の実行演出モード
            private SefMode sefMode;

            // 経過時間測定
            private CheckTime checkTime = new CheckTime();

            /// <summary>
            /// Duration and next mode for Interval, both filled by setInterval.
            /// </summary>
            private IntervalTime intervalTime;
            // 経過時間構造体
            private struct IntervalTime
            {
                public float waitTime;
                public Mode nextMode;
            }

            // 経過時間構造体
            private struct TwTime
            {
                public float windowScaleTime;
                public float treasureDispWait;
            }

            /// <summary>
            /// Copies of RMTG_WindowScaleTime and RMTG_TreasureDispWait taken in Start.
            /// </summary>
            TwTime twTime;

            // データロード
            bool isDataLoad = false;

            // 完成したかどうか
            public bool isEnd { set; get; }

            // 演出SEF
            SojournSSA _beforeSef;
            /// <summary>
            /// Holds one after-animation per box, indexed by box and filled by
            /// SefBoxAfterCoroutine_. The closing routines unpause these and attach the exit
            /// callback to one of them.
            /// </summary>
            SojournSSA[] _afterSef = new SojournSSA[treasureBoxNum];
            /// <summary>
            /// Filled only for the unchosen boxes, by SefUseGemCoroutine_. The chosen box's slot
            /// stays null, which is why SefUseGemEnd reads _afterSef for that index.
            /// </summary>
            SojournSSA[] _useGemSef = new SojournSSA[treasureBoxNum];
            SojournSSA _boardSef;

            /// <summary>
            /// Set by SefBoxAfterFinish when the closing animation exits, and turned into isEnd by
            /// EndAnimWait. It is cleared just before each closing animation starts, so a stale
            /// true cannot end the step early.
            /// </summary>
            bool _sefEndAnim;

            // 初期化
            void Awake()
            {
            }

            // 開始
            void Start()
            {
                // isEnd becomes true either at once, when the result carries no treasure, or after
                // the closing animation.
                isEnd = false;

                twTime.windowScaleTime = RMTG_WindowScaleTime;
                twTime.treasureDispWait = RMTG_TreasureDispWait;

                // resultMenu
                resultMenu = base.gameObject.transform.parent.GetComponent<SceneResultMenu>();
                // resultMenuData
                resultMenuData = GameObject.Find("ResultMenu").transform.Find("ResultMenuData").GetComponent<ResultMenuData>();

                // The assets controller from the parent SceneResultMenu is what every
                // SojournSSA.Factory call in the coroutines loads from.
                assetsController = base.gameObject.transform.parent.GetComponent<SceneResultMenu>().assetsController;

                // 宝箱オブジェクト取得
                for (int i = 0; i < treasureBoxNum; i++)
                {
                    // Boxes are looked up as BackBelt/TreasureBox0, 1 and 2, so each of them must
                    // exist under this object.
                    this.treasureObj[i] = base.gameObject.transform.Find("BackBelt/TreasureBox" + i).gameObject;
                }

                // Both buttons are shown in ChooseAnim once the pick is confirmed, and hidden
                // again when the paid reveal or the cancel begins.
                allGetButton = base.transform.FindChild("BackBelt/AllGetButton").gameObject;
                endButton = base.transform.FindChild("BackBelt/EndButton").gameObject;

            }

            // ダミーデータ作成
            private void setDummyData()
            {
                // Builds three items with fixed names, models and counts and replaces
                // battleResult.Treasure with them. It runs before the empty check in Update, so
                // the dummy path always goes on to the pick.
                Model.Item[] setTreasure = new Model.Item[treasureBoxNum];
                for (int i = 0; i < setTreasure.Length; i++)
                {
                    setTreasure[i] = new Model.Item();
                }
                setTreasure[0].Name = "これを取得";
                setTreasure[1].Name = "そのた１";
                setTreasure[2].Name = "そのた２";
                setTreasure[0].ItemModel = "TMB_evol01_1_r1";
                setTreasure[1].ItemModel = "TMB_evol01_1_r2";
                setTreasure[2].ItemModel = "TMB_evol01_1_r3";
                setTreasure[0].Count = 100;
                setTreasure[1].Count = 10;
                setTreasure[2].Count = 1;
                battleResult.Treasure = setTreasure;
            }

            // モード切替
            private void setInterval(Mode _nextMode, float _waitTime)
            {
                // Enters Interval at SubStart, so the next Update records the start time; the wait
                // counts from that frame, not from this call.
                mode = Mode.Interval;
                subMode = SubMode.SubStart;

                intervalTime.waitTime = _waitTime;
                intervalTime.nextMode = _nextMode;
            }

            // 更新（毎フレーム実行）
            void Update()
            {
                // Until a battle result appears in resultMenuData, every frame stops here. On the
                // success path isDataLoad then flips, so this branch runs only once.
                if (!isDataLoad)
                {
                    if (resultMenuData.battleResult != null)
                    {
                        // バトル結果取得
                        battleResult = resultMenuData.battleResult;

                        // debag
                        if (isDummy)
                        {
                            setDummyData();
                        }

                        // 獲得宝なしもしくは開始第一と宝を表示しない場合
                        if (battleResult.Treasure == null || battleResult.Treasure.Length == 0)
                        {
                            // 獲得終了
                            isEnd = true;
                            // isDataLoad stays false, so each later frame repeats this check and
                            // sets isEnd again.
                            mode = Mode.ModeNum;
                            return;
                        }
                        else
                        {
                            // Three slots are read whatever the array length, so Treasure must
                            // hold at least three entries. Null slots copy slot 0, so [A, null, B]
                            // becomes [A, A, B].
                            for (int i = 0; i < treasureBoxNum; i++)
                            {
                                if (battleResult.Treasure[i] == null)
                                {
                                    battleResult.Treasure[i] = battleResult.Treasure[0];
                                }
                            }
                        }
                        setInterval(Mode.StartAnim, RMTG_INT_StartWindow);
                        isDataLoad = true;
                    }
                    return;
                }



                switch (mode)
                {
                    #region 経過時間で切り替える場合
                    // The pause takes at least three frames. SubStart stamps the clock, SubMain
                    // polls until waitTime has elapsed, and SubEnd switches to the stored mode at
                    // SubStart so that mode runs its own setup. Even with a waitTime of 0 the
                    // switch takes three Update calls.
                    case Mode.Interval:
                        switch (subMode)
                        {
                            case SubMode.SubStart:
                                checkTime.SetStart();
                                subMode = SubMode.SubMain;
                                break;
                            case SubMode.SubMain:
                                if (checkTime.Check(intervalTime.waitTime))
                                {
                                    subMode = SubMode.SubEnd;
                                }
                                break;
                            case SubMode.SubEnd:
                                mode = intervalTime.nextMode;
                                subMode = SubMode.SubStart;
                                break;
                        }
                        #endregion
                        break;

                    // 開始時のアニメーション
                    case Mode.StartAnim:
                        switch (subMode)
                        {
                            case SubMode.SubStart:
                                 // sefMode must be Start before the board coroutine launches,
                                 // because the before coroutine it spawns keys its frame checks on
                                 // that value.
                                 sefMode = SefMode.Start;

                                // ここに演出のＳＥＦ作成

                                SefBoxBoardStart();

                                subMode = SubMode.SubMain;
                                break;
                            // StartAnim ends only after the before coroutine has paused its
                            // animation at frame 94 and set ChooseWait.
                            case SubMode.SubMain:
                                if (sefMode == SefMode.ChooseWait)
                                {
                                    // アニメが終了
                                    mode = Mode.ChooseWait;
                                    subMode = SubMode.SubStart;
                                }
                                break;
                        }
                        break;

                    // 宝を選んでね
                    case Mode.ChooseWait:
                        switch (subMode)
                        {
                            // Colliders are enabled only here and disabled in SubEnd, so a box can
                            // be picked only while this mode waits.
                            case SubMode.SubStart:

                                // 宝箱がクリック可能にする
                                for (int i = 0; i < treasureBoxNum; i++)
                                {
                                    this.treasureObj[i].GetComponent<BoxCollider>().enabled = true;
                                }

                                subMode = SubMode.SubMain;
                                break;
                            case SubMode.SubMain:
                                break;
                            // Reached through TreasurePush, which sets SubEnd directly. sefMode
                            // becomes Choose before the after coroutine starts, which ends the
                            // before coroutine's loop and hides its prompt.
                            case SubMode.SubEnd:
                                // 宝箱をクリック不可にする
                                for (int i = 0; i < treasureBoxNum; i++)
                                {
                                    this.treasureObj[i].GetComponent<BoxCollider>().enabled = false;
                                }

                                sefMode = SefMode.Choose;
                                SefBoxAfterStart();

                                mode = Mode.ChooseAnim;
                                subMode = SubMode.SubStart;
                                break;
                            default:
                                break;
                        }
                        break;

                    // Needs both the chosen box's animation to reach frame 49, which makes the
                    // after coroutine set ChooseAnim, and the server reply in isTreasure; either
                    // may come first. Clearing isTreasure makes later waits need a fresh reply.
                    case Mode.ChooseAnim:
                        // アニメーションが終了した場合はモード終了
                        if (sefMode == SefMode.ChooseAnim && this.isTreasure)
                        {
                            mode = Mode.PushWait;
                            subMode = SubMode.SubStart;

                            this.isTreasure = false;

                            allGetButton.SetActive(true);
                            Transform gem_icon = allGetButton.transform.Find("gem");
                            Vector3 gem_icon_pos = gem_icon.localPosition;
                            // Shifts the gem icon left by 7 per digit of the cost: a cost of 150
                            // has three digits, giving x = -91 - 21 = -112.
                            gem_icon_pos.x = -91 - resultMenuData.battleResult.TreasureCost.ToString().Length * 7;
                            gem_icon.localPosition = gem_icon_pos;

                            UILabel btn_text = allGetButton.transform.Find("text").GetComponent<UILabel>();
                            // The localized BA_30 text is used as a format string that takes the
                            // cost as argument 0.
                            string text = Localized.Text("BA_30");
                            btn_text.text = string.Format(text, resultMenuData.battleResult.TreasureCost);
                            
                            endButton.SetActive(true);
                        }
                        break;

                    // 選択後のプッシュ操作待ち
                    case Mode.PushWait:

                        // Idle; the get and end buttons start the next step through
                        // onClickGetTreasure or onClickEnd.
                        break;

                    // 確認ダイアログ（ジェムを使いますか？）の結果待ち
                    case Mode.UseGemDialog:
                        // Polls the dialog opened by onClickGetTreasure each frame. Once it
                        // closes, yes sends the gem request and waits in UseGemWait, while no
                        // returns to PushWait with the buttons still shown.
                        if (!resultMenu.IsDialogNow)
                        {
                            if (resultMenu.IsDialogYes)
                            {
                                this.mode = Mode.UseGemWait;

                                // サーバセット
                                RequestHelper.useGemTreasure(this);
                            }
                            else
                            {
                                this.mode = Mode.PushWait;
                            }
                        }
                        break;
                    // 確認ダイアログ（ジェムがたりません）の結果待ち
                    case Mode.BuyGemDialog:
                        // Either answer returns to PushWait with the buttons still shown; yes also
                        // calls setGemShop.
                        if (!resultMenu.IsDialogNow)
                        {
                            if (resultMenu.IsDialogYes)
                            {
                                this.mode = Mode.PushWait;

                                // ジェムショップシーン呼出し
                                resultMenu.setGemShop();
                                
                            }
                            else
                            {
                                this.mode = Mode.PushWait;
                            }
                        }
                        break;
                    //　ジェムの決済待ち
                    case Mode.UseGemWait:
                        // Waits for onGetTreasure after the gem request. subMode is set to
                        // SubMain, though UseGemAnimWait never reads it.
                        if (this.isTreasure)
                        {
                            // 演出モードへ
                            mode = Mode.UseGemAnimWait;
                            sefMode = SefMode.UseGem;
                            subMode = SubMode.SubMain;

                            SefUseGemStart();

                            allGetButton.SetActive(false);
                            endButton.SetActive(false);
                        }
                        break;
                    // 演出中のクリック待ち
                    case Mode.UseGemAnimWait:
                        // Accepts a click only after the use-gem coroutine has set UseGemWait,
                        // which happens when a revealed box reaches frame 69. sefMode becomes End
                        // first, so the coroutine loops exit, and then the closing animations
                        // play.
                        if (sefMode == SefMode.UseGemWait)
                        {
                            if(Input.GetMouseButtonDown(0))
                            {
                                sefMode = SefMode.End;
                                mode = Mode.EndAnimWait;
                                subMode = SubMode.SubStart;

                                _sefEndAnim = false;

                                SefUseGemEnd();
                                SefBoxBoardEnd();

                                Director.SoundManager.Play("SE_button_select", 1f, 1f);
                            }
                        }
                        break;

                    // キャンセルボタン押下
                    case Mode.CancelWait:
                        // Waits for the reply to the cancelTreasure request sent by onClickEnd. It
                        // then plays the closing part of the after and board animations and hides
                        // the buttons.
                        if (this.isTreasure)
                        {
                            sefMode = SefMode.End;
                            mode = Mode.EndAnimWait;
                            subMode = SubMode.SubStart;
                            
                            _sefEndAnim = false;
                            
                            SefBoxAfterEnd();
                            SefBoxBoardEnd();
                            
                            allGetButton.SetActive(false);
                            endButton.SetActive(false);

                            Director.SoundManager.Play("SE_button_cancel", 1f, 1f);
                        }
                        break;
                    // _sefEndAnim is raised by SefBoxAfterFinish through the ExitCallback attached
                    // in SefBoxAfterEnd or SefUseGemEnd.
                    case Mode.EndAnimWait:
                        // アニメが終了した場合
                        if (_sefEndAnim)
                        {
                            isEnd = true;
                            _sefEndAnim = false;
                        }
                        break;
                    default:
                        break;
                }
            }


            // アイコン画像取得
            void setItemIcon(UISprite _iiSpr, string _mld)
            {
                // Looks up the atlas for the model name. If none is found, it logs and leaves the
                // sprite unchanged; otherwise it sets both the atlas and the sprite name from the
                // same model name.
                GameObject obj = GameHelper.GetItemIconAtlas(_mld);
                if (obj == null)
                {
                    GameHelper.Error(_mld + "not found");
                    return;
                }

                _iiSpr.atlas = obj.GetComponent<UIAtlas>();

                _iiSpr.spriteName = GameHelper.GenerateItemIconName(_mld, true);
            }


			/// <summary>
			/// Each of these forwards a fixed box index, 0, 1 or 2, to TreasurePush.
			/// </summary>
			public void Treasure0Push() { TreasurePush (0); }
			public void Treasure1Push() { TreasurePush (1); }
			public void Treasure2Push() { TreasurePush (2); }


            // 宝箱が押された
            private void TreasurePush(int pno)
            {
                // サーバセット
                RequestHelper.getFirstTreasure(this);

                // The request goes out before the mode change, and ChooseAnim waits for its reply
                // via isTreasure. Jumping to ChooseWait/SubEnd makes the next Update disable the
                // colliders and start the after animations, with TreasureChooseNo already set for
                // them.
                TreasureChooseNo = pno;
                mode = Mode.ChooseWait;
                subMode = SubMode.SubEnd;

                Director.SoundManager.Play("SE_treasureget", 1f, 1f);
            }


            // 獲得ボタンが押された
            public void onClickGetTreasure()
            {
                //  ジェムで足りそうなら
                if (UniqueComponent<gv>.Instance.My.Gem >= resultMenuData.battleResult.TreasureCost)
                {
                    // A balance equal to the cost counts as enough: a balance of 100 against a
                    // cost of 100 takes this branch.
                    mode = Mode.UseGemDialog;
                    resultMenu.setCostConfirmDialog("BattleGetTreasure", UniqueComponent<gv>.Instance.My.Gem, resultMenuData.battleResult.TreasureCost);
                }
                // ジェムが足りない場合は案内する
                else
                {
                    mode = Mode.BuyGemDialog;
                    resultMenu.setNoGemDialog("GatshaBuyGem", UniqueComponent<gv>.Instance.My.Gem, resultMenuData.battleResult.TreasureCost);
                }
            }

            // やめるボタンが押された
            public void onClickEnd()
            {
                // CancelWait holds the closing animation until onGetTreasure sets isTreasure.
                RequestHelper.cancelTreasure(this);
                mode = Mode.CancelWait;
            }

            #region SEF


            // SefBoxBoard
            void SefBoxBoardStart()
            {
                StartCoroutine(SefBoxBoardCoroutine_());
            }


            /// <summary>
            /// Creates the board animation under this object at the origin with draw offset 10. It
            /// waits until the frame passes 5 and then starts the before animation. Until sefMode
            /// becomes End, it calls AnimationPlay(-1, 1, 22) whenever the frame reaches 43. A
            /// missing asset or SSRoot logs an error and ends the coroutine.
            /// </summary>
            IEnumerator SefBoxBoardCoroutine_()
            {
                string sefstr = "sef_br_boad";

                SojournSSA sef = SojournSSA.Factory(assetsController, sefstr, null, true);
                if (sef == null)
                {
                    GameHelper.Error(sefstr + " not found");
                    yield break;
                }

                // ワンタイムリプレイ
                sef.PlayTimes = 1;
                sef.Layer = GameHelper.UILayer;

                sef.transform.parent = base.gameObject.transform;
                sef.transform.localScale = Vector3.one;
                sef.transform.localPosition = Vector3.zero;

                _boardSef = sef;

                sef.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
                sef.SSView.OffsetDrawQueue = 10;

                Script_SpriteStudio_PartsRoot ssa = sef.SSRoot;

                if (ssa == null)
                {
                    GameHelper.Error(sefstr + ".SSRoot not found");
                    yield break;
                }

                while (ssa.FrameNoNow <= 5)
                {
                    yield return null;
                }

                SefBoxBeforeStart();

                // Update sets End just before calling SefBoxBoardEnd, so this loop exits and the
                // frame-43 check no longer acts on the closing playback.
                while (sefMode != SefMode.End)
                {
                    // BOX開始アニメの後半部分はループさせとく
                    if (ssa.FrameNoNow >= 43)
                    {
                        ssa.AnimationPlay(-1, 1, 22);
                    }
                    yield return null;
                }

            }


            // SefBoxBefore
            void SefBoxBeforeStart()
            {
                StartCoroutine(SefBoxBeforeCoroutine_());
            }

            /// <summary>
            /// Creates the before animation under BackBelt with draw offset 11. It adds one icon
            /// per box at item_poppoint_01 to 03 showing Treasure[i], plus the prompt label at
            /// text_poppoint_02. Icons stay hidden for one frame after creation.
            /// </summary>
            IEnumerator SefBoxBeforeCoroutine_()
            {
                GameObject bObj = base.gameObject.transform.Find("BackBelt").gameObject;

                string sefstr = "sef_br_box_before";

                SojournSSA sef = SojournSSA.Factory(assetsController, sefstr, null, true);
                if (sef == null)
                {
                    GameHelper.Error(sefstr + " not found");
                    yield break;
                }
                GameObjects sefObjs = GameHelper.CollectGameObjects(sef.gameObject);

                // ワンタイムリプレイ
                sef.PlayTimes = 1;
                sef.Layer = GameHelper.UILayer;

                sef.transform.parent = bObj.transform;
                sef.transform.localScale = Vector3.one;
                sef.transform.localPosition = Vector3.zero;

                _beforeSef = sef;

                sef.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
                sef.SSView.OffsetDrawQueue = 11;

                GameObject[] itemObj = new GameObject[treasureBoxNum];
                GameObject textPopObj = null;
                GameObject textObj = null;

                for (int i = 0;  i < treasureBoxNum; ++ i)
                {
                    // アイテム
                    GameObject popObj = null;
                    // Adding 1 to i gives point names 01, 02 and 03 for boxes 0, 1 and 2.
                    string popPointName = "item_poppoint_0" + (i + 1);
                    popObj = sefObjs.Find( (GameObject item) => { return item.name == popPointName; } );
                    if (popObj != null)
                    {
                        itemObj[i] = NGUITools.AddChild(popObj, dummyItemObjPr);
                        setItemIcon(itemObj[i].GetComponent<UISprite>(), battleResult.Treasure[i].ItemModel);
                        if (itemObj[i] != null)
                        {
                            // ローカルポジション
                            itemObj[i].transform.localPosition = Vector3.zero;
                            // レイヤーを変更
                            itemObj[i].GetComponent<UISprite>().depth = 500 + i;

                            itemObj[i].SetActive(false);
                        }
                    }
                }

                // ポップ文字
                textPopObj = sefObjs.Find((GameObject item) => { return item.name == "text_poppoint_02"; });
                if (textPopObj != null)
                {
                    textObj = NGUITools.AddChild(bObj, TreasureSelectTextPr);
                    // The label is placed in world space at the pop point, and its local x is then
                    // reduced by 40.
                    textObj.transform.position = textPopObj.transform.position;

                    // 文字を若干右側にずらす
                    textObj.transform.localPosition += Vector3.left * 40;

                    textObj.SetActive(false);
                }

                Script_SpriteStudio_PartsRoot ssa = sef.SSRoot;

                yield return null;

                // Shows the icons one frame after creation. Every slot is used, so each of the
                // three pop points must have been found.
                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    itemObj[i].SetActive(true);
                }

                bool isSelectSe = false;

                // Runs each frame until Update sets Choose, moving the label to the pop point's
                // world position. Without that point the coroutine returns here.
                while (sefMode != SefMode.Choose)
                {
                    if (textPopObj != null)
                    {
                        textObj.transform.position = textPopObj.transform.position;
                    }
                    else
                    {
                        yield break;
                    }

                    switch (sefMode)
                    {
                        case SefMode.Start:
                            // isSelectSe makes the select sound play only once, on the first frame
                            // at or past 50.
                            if ( !isSelectSe && ssa.FrameNoNow >= 50 )
                            {
                                isSelectSe = true;
                                Director.SoundManager.Play("SE_treasureselect", 1f, 1f);
                            }
                            // Pausing at frame 94 holds the boxes still while the player picks,
                            // and ChooseWait is the signal StartAnim waits for.
                            if (ssa.FrameNoNow >= 94)
                            {
                                textObj.SetActive(true);
                                ssa.AnimationPause(true);
                                sefMode = SefMode.ChooseWait;
                            }
                            break;
                        case SefMode.ChooseWait:
                            break;

                        default:
                            break;
                    }

                    yield return null;
                }

                // 文字を消す
                textObj.SetActive(false);
            }

            void SefBoxAfterStart()
            {
                StartCoroutine(SefBoxAfterCoroutine_());
            }

            /// <summary>
            /// Replaces the before animation with one animation per box, spaced by
            /// treasurePosOffset. The chosen box uses the choose asset and shows Treasure[0] with
            /// its name label. The other boxes use the dummy asset and show the remaining treasures
            /// dimmed. The coroutine then drives the frame checks according to sefMode until End.
            /// </summary>
            IEnumerator SefBoxAfterCoroutine_()
            {


                SojournSSA[] sef = new SojournSSA[treasureBoxNum];
                GameObject[] itemObj = new GameObject[treasureBoxNum];
                Script_SpriteStudio_PartsRoot[] ssa = new Script_SpriteStudio_PartsRoot[treasureBoxNum];

                GameObject textPopObj = null;
                GameObject textObj = null;

                Vector3 ItemNumDiffPos = Vector3.zero;

                GameObject[] notSelNumObj = new GameObject[treasureBoxNum];
                string[]  sefstr = new string[treasureBoxNum];

                // noGetNo hands Treasure[1] and Treasure[2] to the unchosen boxes in box order.
                // With TreasureChooseNo at 1, box 0 gets Treasure[1], box 2 gets Treasure[2], and
                // box 1 shows Treasure[0].
                int noGetNo = 1;
                GameObject bObj = base.gameObject.transform.Find("BackBelt").gameObject;

                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    if (i == TreasureChooseNo)
                    {
                        sefstr[i] = "sef_br_box_after_choose";

                        sef[i] = SojournSSA.Factory(assetsController, sefstr[i], null, true);
                        if (sef[i] == null)
                        {
                            GameHelper.Error(sefstr[i] + " not found");
                            yield break;
                        }

                        GameObjects sefObjs = GameHelper.CollectGameObjects(sef[i].gameObject);

                        // ワンタイムリプレイ
                        sef[i].PlayTimes = 1;
                        sef[i].Layer = GameHelper.UILayer;

                        sef[i].transform.parent = bObj.transform;
                        sef[i].transform.localScale = Vector3.one;
                        sef[i].transform.localPosition = new Vector3(-treasurePosOffset + i * treasurePosOffset, 0.0f);

                        ssa[i] = sef[i].SSRoot;

                        // アイテム
                        GameObject popObj = sefObjs.Find((GameObject item) => { return item.name == "item_poppoint_04"; });
                        if (popObj != null)
                        {
                            itemObj[i] = NGUITools.AddChild(popObj, dummyItemObjPr);
                            // The chosen box always shows Treasure[0], whichever box was clicked.
                            setItemIcon(itemObj[i].GetComponent<UISprite>(), battleResult.Treasure[0].ItemModel);
                            if (itemObj[i] != null)
                            {
                                // ローカルポジション
                                itemObj[i].transform.localPosition = Vector3.zero;
                                // レイヤーを変更
                                itemObj[i].GetComponent<UISprite>().depth = 500 + i;

                                itemObj[i].SetActive(false);
                            }
                            else
                            {
                                Logger.info(string.Format("error ssa{0} itemObj not found.", i));
                            }
                        }
                        else
                        {
                            Logger.info(string.Format("error ssa{0} item_poppoint_04 not found.", i));
                        }

                        // ポップ文字
                        textPopObj = sefObjs.Find((GameObject item) => { return item.name == "text_poppoint_01"; });
                        if (textPopObj != null)
                        {
                            textObj = NGUITools.AddChild(textPopObj, TreasureItemNameTextPr);
                            textObj.transform.localPosition = Vector3.zero;
                            textObj.GetComponent<UILabel>().text = Localized.Text(battleResult.Treasure[0].Name);

                            // アイテム数を追加する
                            if (battleResult.Treasure[0].Count > 1)
                            {
                                // 名前部分のlengthを取得
                                int textLength = textObj.GetComponent<UIWidget>().width;

                                // ポップ文字オブジェクト追加
                                var textNumObj = NGUITools.AddChild(textObj, TreasureItemNameNumPr);
                                textNumObj.GetComponent<UILabel>().text = " x " + battleResult.Treasure[0].Count;
                                // The count label starts at half the name width, and the name
                                // moves left by half the count width. A name width of 120 and a
                                // count width of 40 give newpos = 160/2 - 120/2 = 80 - 60 = 20, so
                                // the name shifts 20 left. Integer division drops odd halves.
                                textNumObj.transform.localPosition = new Vector3(textLength / 2, 0f, 0f);

                                // 数値のlength
                                int numLength = textNumObj.GetComponent<UIWidget>().width;

                                // 名前の長さと数のlengthを追加して2分割
                                int newpos = ((textLength + numLength) / 2) - (textLength / 2);

                                // The shift is kept in ItemNumDiffPos because the loop below
                                // resets the label to the pop point each frame and then adds the
                                // shift back.
                                ItemNumDiffPos = Vector3.left * newpos;
                                textObj.transform.localPosition += ItemNumDiffPos;
                            }

                            // レイヤ調整
                            textObj.GetComponent<UILabel>().depth = 551;

                            textObj.SetActive(false);
                        }
                        else
                        {
                            Logger.info(string.Format("error ssa{0} text_poppoint_01 not found.", i));
                        }
                    }
                    else
                    {
                        sefstr[i] = "sef_br_box_after_dummy";

                        sef[i] = SojournSSA.Factory(assetsController, sefstr[i], null, true);
                        if (sef[i] == null)
                        {
                            GameHelper.Error(sefstr[i] + " not found");
                            yield break;
                        }
                        GameObjects sefObjs = GameHelper.CollectGameObjects(sef[i].gameObject);

                        // ワンタイムリプレイ
                        sef[i].PlayTimes = 1;
                        sef[i].Layer = GameHelper.UILayer;

                        sef[i].transform.parent = bObj.transform;
                        sef[i].transform.localScale = Vector3.one;
                        sef[i].transform.localPosition = new Vector3(-treasurePosOffset + i * treasurePosOffset, 0.0f);

                        ssa[i] = sef[i].SSRoot;

                        if (ssa[i])
                        {
                            // アイテム
                            GameObject popObj = sefObjs.Find((GameObject item) => { return item.name == "item_poppoint_05"; });
                            if (popObj != null)
                            {
                                itemObj[i] = NGUITools.AddChild(popObj, dummyItemObjPr);
                                itemObj[i].transform.localPosition = Vector3.zero;
                                // Unchosen boxes get the next unused treasure. Their icons are
                                // dimmed by halving RGB while alpha stays 1, and their count
                                // labels use 0.7.
                                setItemIcon(itemObj[i].GetComponent<UISprite>(), battleResult.Treasure[noGetNo].ItemModel);
                                if (itemObj[i] != null)
                                {
                                    // レイヤーを変更
                                    itemObj[i].GetComponent<UISprite>().depth = 500 + i;
                                    // 明るさを変更
                                    itemObj[i].GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                                    itemObj[i].SetActive(false);
                                }

                                if (battleResult.Treasure[noGetNo].Count > 1)
                                {
                                    // ポップ文字オブジェクト追加
                                    notSelNumObj[i] = NGUITools.AddChild(itemObj[i], TreasureItemNameNumPr);
                                    notSelNumObj[i].GetComponent<UILabel>().text = " x " + battleResult.Treasure[noGetNo].Count;

                                    // アイコンのlength
                                    int itemLength = itemObj[i].GetComponent<UIWidget>().width;
                                    // 数量部分のposを変更
                                    notSelNumObj[i].transform.localPosition = new Vector3(itemLength / 2, 0f, 0f);

                                    // 色を暗くしとく
                                    notSelNumObj[i].GetComponent<UILabel>().color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
                                }
                            }
                            else
                            {
                                GameHelper.Log("popObj???");
                            }
                        }
                        else
                        {
                            GameHelper.Error("Treasure:" + i+ " SSroot None");
                        }

                        // Advances only for unchosen boxes, so those two boxes read indexes 1 and
                        // 2.
                        ++noGetNo;
                    }

                    sef[i].SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
                    // Draw offsets 15, 16 and 17 come after the board (10) and before (11)
                    // animations in the background queue.
                    sef[i].SSView.OffsetDrawQueue = 15 + i;

                    _afterSef[i] = sef[i];
                }

                yield return null;

                // 兄ちゃんの傘の上に宝をすぐ出したいから何も見えない
                // ので一フレーム待つ
                yield return null;

                // Before Sef を消す(これのみ破棄、cloneはループするから)
                Destroy(_beforeSef.gameObject);

                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    // Icons appear only after the two frame waits and the removal of the before
                    // animation. Every slot is used, so each box's pop point must have been found.
                    itemObj[i].SetActive(true);
                }

                while (sefMode != SefMode.End)
                {
                    if (textPopObj != null)
                    {
                        textObj.transform.position = textPopObj.transform.position;
                        textObj.transform.localPosition += ItemNumDiffPos;
                        textObj.SetActive(true);
                    }

                    switch (sefMode)
                    {
                        case SefMode.Choose:
                        case SefMode.ChooseAnim:
                            // The chosen box reaching frame 49 is the ChooseAnim signal that
                            // Update waits for. Each box gets AnimationPlay(-1, 1, 49) whenever
                            // its frame reaches 69.
                            if (ssa[TreasureChooseNo].FrameNoNow >= 49)
                            {
                                sefMode = SefMode.ChooseAnim;
                            }

                            for (int i = 0; i < treasureBoxNum; ++i)
                            {
                                if (i == TreasureChooseNo)
                                {
                                    if (ssa[i].FrameNoNow >= 69)
                                    {
                                        ssa[i].AnimationPlay(-1, 1, 49);
                                    }
                                }
                                else
                                {
                                    if (ssa[i].FrameNoNow >= 69)
                                    {
                                        ssa[i].AnimationPlay(-1, 1, 49);
                                    }
                                }
                            }
                            break;
                        case SefMode.UseGem:
                        case SefMode.UseGemWait:
                            for (int i = 0; i < treasureBoxNum; ++i)
                            {
                                if (i == TreasureChooseNo)
                                {
                                    if (ssa[i].FrameNoNow >= 69)
                                    {
                                        ssa[i].AnimationPlay(-1, 1, 49);
                                    }
                                }
                                else
                                {
                                    // During the paid reveal, any unchosen after animation below
                                    // frame 70 gets AnimationPlay(-1, 1, 70) each frame, while the
                                    // chosen box keeps its frame-69 handling.
                                    if (ssa[i].FrameNoNow < 70)
                                    {
                                        ssa[i].AnimationPlay(-1, 1, 70);
                                    }
                                }                                
                            }
                            break;
                        default:
                            break;
                    }

                    yield return null;
                }

            }

            void SefUseGemStart()
            {
                StartCoroutine(SefUseGemCoroutine_());
            }

            /// <summary>
            /// Adds a rechoose animation for each unchosen box at the same x positions, with its
            /// icon at item_poppoint_06 and its name label at text_poppoint_02 for
            /// Treasure[noGetNo], in the same 1-then-2 order as the after coroutine. After two
            /// frames it hides those boxes' after animations and shows the new icons and labels.
            /// </summary>
            IEnumerator SefUseGemCoroutine_()
            {
                SojournSSA[] sef = new SojournSSA[treasureBoxNum];
                GameObject[] itemObj = new GameObject[treasureBoxNum];
                GameObject[] textObj = new GameObject[treasureBoxNum];
                Script_SpriteStudio_PartsRoot[] ssa = new Script_SpriteStudio_PartsRoot[treasureBoxNum];

                Vector3 ItemNumDiffPos = Vector3.zero;

                string sefstr = "sef_br_box_after_rechoose";

                int noGetNo = 1;

                Director.SoundManager.Play("SE_treasureget", 1f, 1f);

                GameObject bObj = base.gameObject.transform.Find("BackBelt").gameObject;

                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    if (i != TreasureChooseNo)
                    {
                        sef[i] = SojournSSA.Factory(assetsController, sefstr, null, true);
                        if (sef[i] == null)
                        {
                            GameHelper.Error(sefstr + " not found");
                            yield break;
                        }
                        GameObjects sefObjs = GameHelper.CollectGameObjects(sef[i].gameObject);

                        // ワンタイムリプレイ
                        sef[i].PlayTimes = 1;
                        sef[i].Layer = GameHelper.UILayer;

                        sef[i].transform.parent = bObj.transform;
                        sef[i].transform.localScale = Vector3.one;
                        sef[i].transform.localPosition = new Vector3(-treasurePosOffset + i * treasurePosOffset, 0.0f);

                        ssa[i] = sef[i].SSRoot;

                        // アイテム
                        GameObject popObj = sefObjs.Find((GameObject item) => { return item.name == "item_poppoint_06"; });
                        if (popObj != null)
                        {
                            itemObj[i] = NGUITools.AddChild(popObj, dummyItemObjPr);
                            setItemIcon(itemObj[i].GetComponent<UISprite>(), battleResult.Treasure[noGetNo].ItemModel);
                            if (itemObj[i] != null)
                            {
                                // ローカルポジション
                                itemObj[i].transform.localPosition = Vector3.zero;
                                // レイヤーを変更
                                itemObj[i].GetComponent<UISprite>().depth = 500 + i;

                                itemObj[i].SetActive(false);
                            }
                        }

                        // ポップ文字
                        GameObject textPopObj = sefObjs.Find((GameObject item) => { return item.name == "text_poppoint_02"; });
                        if (textPopObj != null)
                        {
                            textObj[i] = NGUITools.AddChild(textPopObj, TreasureItemNameTextPr);
                            textObj[i].transform.localPosition = Vector3.zero;
                            textObj[i].GetComponent<UILabel>().text = Localized.Text(battleResult.Treasure[noGetNo].Name);

                            // アイテム数を追加する
                            if (battleResult.Treasure[noGetNo].Count > 1)
                            {
                                // 名前部分のlengthを取得
                                int textLength = textObj[i].GetComponent<UIWidget>().width;

                                // ポップ文字オブジェクト追加
                                var textNumObj = NGUITools.AddChild(textObj[i], TreasureItemNameNumPr);
                                textNumObj.GetComponent<UILabel>().text = " x " + battleResult.Treasure[noGetNo].Count;
                                textNumObj.transform.localPosition = new Vector3(textLength / 2, 0f, 0f);

                                // 数値のlength
                                int numLength = textNumObj.GetComponent<UIWidget>().width;

                                // 名前の長さと数のlengthを追加して2分割
                                int newpos = ((textLength + numLength) / 2) - (textLength / 2);

                                ItemNumDiffPos = Vector3.left * newpos;
                                textObj[i].transform.localPosition += ItemNumDiffPos;
                            }

                            // レイヤ調整
                            textObj[i].GetComponent<UILabel>().depth = 551;

                            textObj[i].SetActive(false);
                        }

                        sef[i].SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
                        sef[i].SSView.OffsetDrawQueue = 15 + i;

                        _useGemSef[i] = sef[i];

                        ++noGetNo;
                    }
                }

                yield return null;

                // 兄ちゃんの傘の上に宝をすぐ出したいから何も見えない
                // ので一フレーム待つ
                yield return null;

                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    if (i != TreasureChooseNo)
                    {
                        // The unchosen after animations are hidden, not destroyed. Both the icon
                        // and the label are indexed, so both pop points must have been found for
                        // each unchosen box.
                        _afterSef[i].gameObject.SetActive(false);
                        itemObj[i].SetActive(true);
                        textObj[i].SetActive(true);
                    }
                }

                while (sefMode != SefMode.End)
                {
                    switch (sefMode)
                    {
                        case SefMode.UseGem:
                        case SefMode.UseGemWait:
                            for (int i = 0; i < treasureBoxNum; ++i)
                            {
                                if (i != TreasureChooseNo)
                                {
                                    // The first unchosen box to reach frame 69 sets UseGemWait,
                                    // which lets Update accept the closing click.
                                    if (ssa[i].FrameNoNow >= 69)
                                    {
                                        ssa[i].AnimationPlay(-1, 1, 49);
                                        sefMode = SefMode.UseGemWait;
                                    }
                                }
                            }
                            break;

                        default:
                            break;
                    }

                    yield return null;
                }
            }

            /// <summary>
            /// Closing path after a cancel: each after animation is unpaused and sent
            /// AnimationPlay(-1, 1, 70). Only _afterSef[0] gets the exit callback, so the end of
            /// box 0's animation finishes the step.
            /// </summary>
            void SefBoxAfterEnd()
            {
                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    if (i == TreasureChooseNo)
                    {
                        _afterSef[i].SSRoot.AnimationPause(false);
                        _afterSef[i].SSRoot.AnimationPlay(-1, 1, 70);
                    }
                    else
                    {
                        _afterSef[i].SSRoot.AnimationPause(false);
                        _afterSef[i].SSRoot.AnimationPlay(-1, 1, 70);
                    }
                }
                _afterSef[0].ExitCallback = SefBoxAfterFinish;
            }

            /// <summary>
            /// Closing path after the paid reveal: the chosen box uses its after animation and the
            /// others use their rechoose animations. The exit callback is attached to the chosen
            /// box.
            /// </summary>
            void SefUseGemEnd()
            {
                for (int i = 0; i < treasureBoxNum; ++i)
                {
                    if (i == TreasureChooseNo)
                    {
                        _afterSef[i].SSRoot.AnimationPause(false);
                        _afterSef[i].SSRoot.AnimationPlay(-1, 1, 70);
                    }
                    else
                    {
                        _useGemSef[i].SSRoot.AnimationPause(false);
                        _useGemSef[i].SSRoot.AnimationPlay(-1, 1, 70);
                    }
                }

                _afterSef[TreasureChooseNo].ExitCallback = SefBoxAfterFinish;
            }

            // 終了アニメ完了時のコールバック
            bool SefBoxAfterFinish()
            {
                // Only raises the flag; Update turns it into isEnd on its next pass.
                _sefEndAnim = true;
                return true;
            }

            void SefBoxBoardEnd()
            {
                // Unpaused and sent AnimationPlay(-1, 1, 47) after sefMode is already End, so the
                // board coroutine no longer applies its frame-43 call.
                _boardSef.SSRoot.AnimationPause(false);
                _boardSef.SSRoot.AnimationPlay(-1, 1, 47);
            }

            #endregion

#region callback
            public void onGetTreasure(GetTreasureResponse response)
            {
                Logger.info("<color=green>onGetTreasure.</color>");

                // One flag serves every request that reports through onGetTreasure, and the
                // response body is not read.
                this.isTreasure = true;
            }

            public void onGetTreasureFailed(int errorCode)
            {
                // Only logs the code together with its ErrorCode name; isTreasure and mode are
                // left unchanged.
                Logger.info("<color=yellow>" + String.Format("onGetTreasureFailed:{0}<{1}>", errorCode, (ErrorCode)errorCode)+ "</color>");
            }

#endregion
        }
    }
}
