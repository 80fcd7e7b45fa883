using UnityEngine;
using System.Collections;
using Pluto.Battle;
using Pluto.Network;
using Pluto.Engine;
using Pluto.Model;

namespace Pluto.Menu
{
    /// <summary>
    /// Result-screen window offering to friend the battle's assistant user. Update runs it as a
    /// state machine of mode and subMode; subMode 0 starts a step, 1 waits, and SubEnd (2) lets the
    /// step advance.
    /// </summary>
    public class ResultMenuFriendRequest : MonoBehaviour, RequestFriendListener.IEventListener
    {
        /// <summary>
        /// Set once the window has finished, or right away when there is nobody to invite; callers
        /// poll it.
        /// </summary>
        public bool isEnd { get; set; }
        [SerializeField]
        private bool isDummy;
        [SerializeField]
        private float RMFR_INT_StartWindow;
        [SerializeField]
        private int RMFR_FriendPoint;
        [SerializeField]
        private float RMFR_WindowScaleTime;
        private SceneResultMenu resultMenu;
        private ResultMenuData resultMenuData;
        private Pluto.Engine.AssetsController assetsController;
        private int _errorTestCount;
        private Script_SpriteStudio_PartsRoot _spotSSA;
        [SerializeField]
        private GameObject _spotShade;
        /// <summary>
        /// Holds a Mode value as an int. It stays ModeNone until the battle result has been loaded.
        /// </summary>
        private int mode;
        private int subMode;
        private struct IntervalTime
        {
            public float waitTime;
            public int nextMode;
        }
        private IntervalTime intervalTime;
        private ResultMenuFriendRequest.CheckTime checkTime = new ResultMenuFriendRequest.CheckTime();
        private struct TwTime
        {
            public float windowScaleTime;
        }
        private TwTime twTime;
        private bool isDataLoad;
        private bool _isFriendRequestDone;

        public bool IsFriendRequestDone
        {
            get { return _isFriendRequestDone; }
            set { _isFriendRequestDone = value; }
        }

        Pluto.Model.OtherUser frd;

        /// <summary>
        /// Null until Update has accepted a battle result with an inviteable friend.
        /// </summary>
        public Pluto.Model.OtherUser Friend
        {
            get
            {
                return frd;
            }
        }

        private void Awake()
        {
            // The shade is shown only while the spotlight plays, from SefSpotLightStart to the end
            // of the closing tween.
            _spotShade.SetActive(false);
        }

        private enum Mode
        {
            ModeNone = 0,
            InFriendRequest,
            ButtonWait,
            FriendResultWait,
            OutFriendRequest,
            Interval,
            ModeNum,
        }

        private enum SubMode
        {
            SubStart = 0,
            SubMain,
            SubEnd,
            SubExtra,
        }
        private void Start()
        {
            isEnd = false;
            mode = (int)Mode.ModeNone;
            twTime.windowScaleTime = RMFR_WindowScaleTime;
            // Needs a SceneResultMenu on the parent object and a "ResultMenu/ResultMenuData"
            // object in the scene.
            resultMenu = gameObject.transform.parent.GetComponent<SceneResultMenu>();
            assetsController = resultMenu.assetsController;
            resultMenuData = GameObject.Find("ResultMenu").transform.Find("ResultMenuData").GetComponent<ResultMenuData>();
        }

        //ダミー
        void setDummyData(Pluto.Battle.BattleResult battleResult)
        {
            var friend = new Pluto.Model.OtherUser();
            friend.UserId = "808";
            friend.Name = "ほげー";
            friend.Level = 18;
            friend.PartyRank = 19;
            friend.PartyRankName = "SS";
            friend.Message = "dummyですがよろしくお願いします!";
            friend.LeaderMonsterModelId = "M0001_1_r4";

            battleResult.Friend = friend;
            battleResult.Stage.AssistantId = "1";


        }
        /// <summary>
        /// Enters Interval mode. That mode spends one frame each on its three subModes, so even a
        /// zero wait takes three frames before nextMode starts.
        /// </summary>
        void setInterval(int _nextMode, float _waitTime)
        {
            mode = (int)Mode.Interval;
            subMode = 0;
            intervalTime.waitTime = _waitTime;
            intervalTime.nextMode = _nextMode;
        }

        private bool _isWarning;
        private void Update()
        {
            // Waits frame by frame until the battle result exists, then fills the window once. The
            // mode switch below runs only after that.
            if (isDataLoad == false)
            {
                if (resultMenuData.battleResult != null)
                {
                    Pluto.Battle.BattleResult battleResult = resultMenuData.battleResult;
                    // The dummy data overwrites the real friend and the stage's AssistantId.
                    if (isDummy == true)
                    {
                        setDummyData(battleResult);
                    }

                    // A null or empty UserId, "0", or an existing friendship means there is no one
                    // to invite. The window ends without ever being shown.
                    if (battleResult.Friend == null || battleResult.Friend.UserId == null || string.Compare(battleResult.Friend.UserId, string.Empty) == 0 || string.Compare(battleResult.Friend.UserId, "0") == 0 || battleResult.Friend.IsFriend == true)
                    {
                        isEnd = true;
                        mode = (int)Mode.ModeNum;
                        return;
                    }

                    frd = battleResult.Friend;

                    GameObject staticText = gameObject.transform.Find("Window/InviteUpLabel").gameObject;
                    staticText.GetComponent<UILabel>().text = frd.Name + Localized.Text("BA_02");

                    GameObject parentObject = gameObject.transform.Find("Window/FriendBg").gameObject;
                    parentObject.transform.Find("NameFont").GetComponent<UILabel>().text = frd.Name;
                    parentObject.transform.Find("RankNumFont").GetComponent<UILabel>().text = frd.Level.ToString();
                    // For example, a FriendPoint of 10 shows "+10P".
                    parentObject.transform.Find("FriendPointNumFont").GetComponent<UILabel>().text = "+" + RMFR_FriendPoint + "P";

                    GameObject ppobj = parentObject.transform.Find("PartyRank").gameObject;
                    var spr = GameHelper.GetRankIconName((int)frd.PartyRank);

                    UISprite uiSp = ppobj.GetComponent<UISprite>();
                    UIRect urect = ppobj.GetComponent<UIRect>();
                    // SetRect also moves the widget, so the position saved here is restored once
                    // the rect matches the sprite's size.
                    Vector3 tempPos = urect.transform.localPosition;
                    uiSp.spriteName = spr;
                    if (uiSp.GetAtlasSprite() == null)
                    {
                        GameHelper.Error(spr + " not found");
                    }
                    else
                    {
                        urect.SetRect(0,0,uiSp.GetAtlasSprite().width,uiSp.GetAtlasSprite().height);
                        urect.transform.localPosition = tempPos;
                    }

                    parentObject.transform.Find("MessFont").GetComponent<UILabel>().text = frd.Message;
                    setCharIcon(parentObject.transform.Find("FriendIcon").GetComponent<UISprite>(), frd.LeaderMonsterModelId);

                    GameObject icon = parentObject.transform.Find("FriendIcon").gameObject;
                    // "Level" goes to setCharLevel's icon parameter, and "LevelNum" to its icon2.
                    GameObject icon2 = icon.transform.FindChild("Level").gameObject;
                    GameObject icon3 = icon.transform.FindChild("LevelNum").gameObject;
                    setCharLevel(icon2, icon3, frd);

                    isDataLoad = true;

                    // Opening waits RMFR_INT_StartWindow seconds of real time first.
                    setInterval((int)Mode.InFriendRequest, RMFR_INT_StartWindow);

                }
                return;
            }

            switch (mode)
            {
                case (int)Mode.Interval:
                    switch (subMode)
                    {
                        // Real time is used, so Time.timeScale does not stretch the wait.
                        case 0:
                            checkTime.SetStart();
                            subMode = 1;
                            break;
                        case 1:
                            if (checkTime.Check(intervalTime.waitTime) == true)
                            {
                                subMode = 2;
                            }
                            break;
                        case 2:
                            mode = intervalTime.nextMode;
                            subMode = 0;
                            break;
                    }
                    break;

                case (int)Mode.InFriendRequest:
                    switch (subMode)
                    {
                        case 0:
                            // windowScaleInEnd sets subMode to SubEnd when the tween finishes.
                            // Until then subMode 1 just idles.
                            TweenScale tw = TweenScale.Begin(gameObject, twTime.windowScaleTime, Vector3.one);
                            EventDelegate.Set(tw.onFinished, windowScaleInEnd);
                            SefSpotLightStart();
                            subMode = 1;
                            break;
                        case 1:
                            break;

                        case 2:
                            subMode = 0;
                            mode = (int)Mode.ButtonWait;
                            break;
                    }
                    break;

                // The buttons leave this mode through friendInviteYes and friendInviteNo. This
                // mode itself only advances if subMode reaches SubEnd.
                case (int)Mode.ButtonWait:
                    switch (subMode)
                    {
                        case 2:
                            subMode = 0;
                            mode = (int)Mode.OutFriendRequest;
                            break;
                    }

                    break;

                case (int)Mode.FriendResultWait:
                    switch (subMode)
                    {
                        case 0:
                            // subMode moves to 1 before the coroutine starts, so later frames do
                            // not send a second request while this one is pending.
                            subMode = 1;
                            _isWarning = false;
                            StartCoroutine(resultMenu.coroutineRequestFriend((ErrorCode r) =>
                                {
                                    GameHelper.Log("ResultCoroutine:" + r);
                                    switch (r)
                                    {
                                        case ErrorCode.Error_None:
                                            GameHelper.Log("Error_None");
                                            // Success also goes through a dialog. Every listed
                                            // outcome sets _isWarning, which closes the window
                                            // once the dialog is dismissed.
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("FriendSendRequest", false, false);
                                            break;
                                        case ErrorCode.Error_User_Not_Exist:
                                            GameHelper.Log("Error_User_Not_Exist");
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("FriendNotFound", false, false);
                                            break;
                                        case ErrorCode.Error_It_Is_Already_Friends:
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("ShakeFriendAlready", false, false);
                                            break;
                                        case ErrorCode.Error_Friends_Of_The_Opponent_Is_Full:
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("ShakeFriendPartnerMax", false, false);
                                            break;
                                        case ErrorCode.Error_Friend_Of_His_Is_Full:
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("ShakeFriendMyMax", false, false);
                                            break;
                                        case ErrorCode.Error_Friend_Request_To_The_Opponent_Is_Full:
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("FriendMaxRequestFailure", false, false);
                                            break;
                                        case ErrorCode.Error_It_Is_Already_Request_Friends:
                                            _isWarning = true;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog("FriendRequestAlready", false, false);
                                            break;
                                        default:
                                            // An unlisted error leaves _isWarning false, so after
                                            // the dialog the request is sent again from subMode 0.
                                            _isWarning = false;
                                            subMode = (int)SubMode.SubExtra;
                                            resultMenu.setDialog(null, false, true);
                                            break;

                                    }
                                }));
                            break;
                        case 1:
                            break;

                        // Waits for the dialog opened in the callback to be dismissed.
                        case (int)SubMode.SubExtra:
                            if (resultMenu.IsDialogNow == false)
                            {
                                if (_isWarning == true)
                                {
                                    subMode = (int)SubMode.SubEnd;
                                }
                                else
                                {
                                    subMode = 0;
                                }
                            }
                            break;
                        case (int)SubMode.SubEnd:
                            subMode = 0;
                            mode = (int)Mode.OutFriendRequest;
                            break;
                    }
                    break;

                case (int)Mode.OutFriendRequest:
                    switch (subMode)
                    {
                        case 0:
                            // The spotlight is released here so it can finish while the window
                            // shrinks. windowScaleOutEnd then moves subMode to SubEnd.
                            SefSpotLightEnd();
                            TweenScale tw = TweenScale.Begin(gameObject, twTime.windowScaleTime, Vector3.zero);
                            EventDelegate.Set(tw.onFinished, windowScaleOutEnd);

                            subMode = 1;
                            break;
                        case 1:
                            break;

                        case 2:
                            _spotShade.SetActive(false);
                            GameObject o = getFriendImageObject();
                            // Undoes the sorting order of 5 set in SefSpotLightStart.
                            o.renderer.sortingOrder = 0;
                            isEnd = true;
                            mode = (int)Mode.ModeNum;
                            break;
                    }
                    break;

                case (int)Mode.ModeNum:
                    break;
            }
        }

        /// <summary>
        /// If the icon atlas is missing, this logs and leaves the sprite unchanged.
        /// </summary>
        private void setCharIcon(UISprite _ciSpr, string _mId)
        {
            GameObject obj = GameHelper.GetMonsetrIconAtlas(_mId);
            if (obj == null)
            {
                GameHelper.Error(_mId + " not found");
                return;
            }
            _ciSpr.atlas = obj.GetComponent<UIAtlas>();
            _ciSpr.spriteName = GameHelper.GenerateMonsterIconName(_mId, true);

            // The button's state sprites get the same name so that hover and press do not swap the
            // icon back to an older sprite.
            UIButton btn = _ciSpr.gameObject.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.normalSprite = _ciSpr.spriteName;
                btn.hoverSprite = _ciSpr.spriteName;
                btn.pressedSprite = _ciSpr.spriteName;
            }
        }

        /// <summary>
        /// Below max level, the "icon_lv" sprite is shown with the number. At max level,
        /// "icon_lvmax2" is shown, the number is hidden, and the MaxLevel child is shown if it
        /// exists.
        /// </summary>
        private void setCharLevel(GameObject icon, GameObject icon2, Pluto.Model.OtherUser frd)
        {
            NguiSimpleNumber nsn = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();

            UISprite uis = icon.GetComponent<UISprite>();

            // 到達報酬用の青矢印アニメを消す
            GameObject goBlue = icon.transform.parent.FindChild("BlueArrow").gameObject;
            goBlue.SetActive(false);

            if (frd.LeaderLevel < frd.LeaderMaxLevel)
            {
                uis.spriteName = "icon_lv";
                uis.width = 35;
                nsn.Value = (int)frd.LeaderLevel;
                nsn.UpdateNum();
                icon2.SetActive(true);
            }
            else
            {
                Transform t = icon.transform.FindChild("MaxLevel");
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                }
                uis.spriteName = "icon_lvmax2";
                icon2.SetActive(false);
            }
        }

        /// <summary>
        /// Tween callbacks only move subMode; Update does the actual mode change on a later frame.
        /// </summary>
        private void windowScaleInEnd()
        {
            subMode = (int)SubMode.SubEnd;
        }

        private void windowScaleOutEnd()
        {
            subMode = (int)SubMode.SubEnd;
        }

        /// <summary>
        /// Ignored unless the window is waiting for a button, so repeated taps and taps during
        /// tweens do nothing.
        /// </summary>
        public void friendInviteYes()
        {
            if (mode != (int)Mode.ButtonWait) { return; }
            mode = (int)Mode.FriendResultWait;
            subMode = 0;
            Director.SoundManager.Play("SE_button_select", 1.0f, 1.0f);
        }


        public void friendInviteNo()
        {
            if (mode != (int)Mode.ButtonWait) { return; }
            mode = (int)Mode.FriendResultWait;
            // Jumping straight to SubEnd skips the request; the next frame starts the closing
            // sequence.
            subMode = 2;
            Director.SoundManager.Play("SE_button_cancel", 1.0f, 1.0f);
        }

        /// <summary>
        /// RequestFriendListener callbacks. Only the done flag and the server error are recorded
        /// here; the window's flow follows the coroutine callback in Update.
        /// </summary>
        public void onRequestFriend(RequestFriendResponse response)
        {
            _isFriendRequestDone = true;
            GameHelper.Log("FriendRequest success");
        }

        public void onRequestFriendFailed(int errorCode)
        {
            GameHelper.Log("FriendRequest failed : " + errorCode);
            resultMenu.SetServerError((ErrorCode)errorCode);
        }

        private GameObject getFriendImageObject()
        {
            GameObject o = getFriendObject();
            if (o == null)
            {
                GameHelper.Error("FriendObject not found");
                return null;
            }
            GameObject image = o.transform.Find("Offset/Image").gameObject;
            return image;
        }

        private GameObject getFriendObject()
        {
            return resultMenuData.FriendObject;
        }

        /// <summary>
        /// Raising the friend image's sorting order to 5 draws it above the shade while the
        /// spotlight plays.
        /// </summary>
        private void SefSpotLightStart()
        {
            StartCoroutine(SefSpotLightCoroutine_());
            _spotShade.SetActive(true);
            getFriendImageObject().renderer.sortingOrder = 5;
        }

        /// <summary>
        /// Spawns the spotlight effect on the friend object and holds it at frame 10 until
        /// SefSpotLightEnd. If Wave00, E06, the friend object or the effect is missing, it logs and
        /// stops.
        /// </summary>
        private IEnumerator SefSpotLightCoroutine_()
        {
            GameObject waveObj = resultMenu.StageObjects.Find((item) => { return item.name == "Wave00"; });
            if (waveObj == null)
            {
                GameHelper.Error("Wave00 not found");
                yield break;
            }
            GameObjects waveObjects = GameHelper.CollectGameObjects(waveObj);
            GameObject fObj = waveObjects.Find(item => { return item.name == "E06"; });
            if (fObj == null)
            {
                GameHelper.Error("E06 not found");
                yield break;
            }
            GameObject frdObj = getFriendObject();
            if (frdObj == null)
            {
                GameHelper.Error("FriendObject not found");
                yield break;
            }
            // The effect is shrunk to 1% scale and placed at the friend's local origin.
            float spscale = 0.01f;
            string sefstr = "sef_br_spotlight";

            SojournSSA sef = SojournSSA.Factory(assetsController, sefstr, null, true);
            if (sef == null)
            {
                GameHelper.Error(sefstr + " not found");
                yield break;
            }

            // The effect plays only once.
            sef.PlayTimes = 1;

            sef.transform.parent = frdObj.transform;
            sef.Layer = GameHelper.FieldLayer;

            sef.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * spscale;
            sef.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            // 消滅位置を上に               
            sef.SSView.OffsetDrawQueue = 200;

            _spotSSA = sef.SSRoot;


            // The first yield lets the animation advance before its frame number is checked.
            yield return null;
            while (_spotSSA.FrameNoNow < 10)
            {
                yield return null;
            }
            _spotSSA.AnimationPause(true);
        }

        private void SefSpotLightEnd()
        {
            // Plays the spotlight animation again, ending the pause that has held since frame 10.
            _spotSSA.AnimationPlay(-1, 1, 20, 0.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        }

        /// <summary>
        /// Measures time with Time.realtimeSinceStartup, so pausing or scaling game time has no
        /// effect.
        /// </summary>
        private class CheckTime
        {
            private float StartTime { get; set; }

            public void SetStart()
            {
                StartTime = Time.realtimeSinceStartup;
            }

            /// <summary>
            /// True once ct seconds have passed since SetStart. A ct of zero or less passes on the
            /// first check.
            /// </summary>
            public bool Check(float ct)
            {
                if (Time.realtimeSinceStartup - StartTime >= ct)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
