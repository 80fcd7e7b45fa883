/*
 * Turns a held press on the attached UI button into a single delayed action that shows monster
 * details for the friend chosen in the result menu. OnPress records the press time and the scroll
 * view position. Update fires the action once the hold interval has passed, unless the scroll view
 * has moved more than half a unit since the press. The action plays the click tween; when the
 * tween finishes, it shows the mask and, if a friend is set, stores return data and opens the
 * details view. Start must run first, because both steps use the objects it finds by name.
 */
using UnityEngine;

namespace Pluto
{
    namespace Menu
    {
        /// <summary>
        /// ボタンの長押しをする動作を制御するスクリプト
        /// UIScorollView上に配置されたボタンのドラッグスクロールすると長押し判定が正常に動作しない。
        /// </summary>
        [RequireComponent(typeof(UIButton))]
        public class ResultMenuWhHoldPressBtn : MonoBehaviour
        {
            // DecoTweenより先に再生するためのSE
            [SerializeField] string _seName;
            /// <summary>
            /// Hold time in seconds, measured in real time so the time scale does not affect it.
            /// </summary>
            [SerializeField] float _IntervalAction = 0.5f;
            /// <summary>
            /// Real-time deadline for the hold; a press at 10.0 with the default 0.5 sets it to
            /// 10.5, and the first Update after that fires the action.
            /// </summary>
            float _NextTime = 0.0f;
            ResultMenuData _resultMenuData;
            bool _Pressed = false;
            public bool Pressed
            {
                get { return _Pressed; }
            }

            ResultMenuFriendRequest _friendRequest;
            /// <summary>
            /// Reset to true on each press and cleared once scrolling is seen, which blocks the
            /// hold action until the next press.
            /// </summary>
            bool _pressNotScroll = true;            // ボタン押下でスクロールしたか確認する
            Vector3 _scrollPos = new Vector3();     // スクロールビューの位置

            void Start()
            {
                _resultMenuData = GameObject.Find("ResultMenuData").GetComponent<ResultMenuData>();
                _friendRequest = GameObject.Find("ResultMenuFriendRequest").GetComponent<ResultMenuFriendRequest>();
            }

            void Update()
            {
                //----------------------------------------------
                // ボタン長押し
                //----------------------------------------------
                if (_Pressed && _pressNotScroll)
                {
                    // This runs before the scroll test below, so a scroll noticed in the same
                    // frame only affects later frames.
                    if (_NextTime < Time.realtimeSinceStartup)
                    {
                        _NextTime = Time.realtimeSinceStartup + _IntervalAction;
                        // Cleared so that one hold fires only once; firing again needs a new
                        // press.
                        _Pressed = false;

                        ReturnMonsterDetailsBtnClick();
                    }
                }

                //-------------------------------------------
                // スクロールしたら長押し動作を無効にする
                //-------------------------------------------
                if (_Pressed && _pressNotScroll)
                {
                    UIDragScrollView drag = GetComponent<UIDragScrollView>();
                    if (drag != null && drag.scrollView != null)
                    {
                        // Cancels when x or y has moved more than 0.5 from the value saved at
                        // press; with a saved x of 100, a current 100.4 keeps the hold and 100.6
                        // cancels it.
                        if (_scrollPos.x > drag.scrollView.transform.localPosition.x + 0.5f || _scrollPos.x < drag.scrollView.transform.localPosition.x - 0.5f || _scrollPos.y > drag.scrollView.transform.localPosition.y + 0.5f || _scrollPos.y < drag.scrollView.transform.localPosition.y - 0.5f)
                        {
                            _pressNotScroll = false;
                        }
                    }
                }
            }

            //--------------------------------------------------
            // ボタン長押しで戻る処理を実行する
            //--------------------------------------------------
            void OnPress(bool pressed)
            {
                _Pressed = pressed;
                // Also set on release, but Update ignores it while _Pressed is false.
                _NextTime = Time.realtimeSinceStartup + _IntervalAction;
                if (pressed)
                {
                    _pressNotScroll = true;
                    UIDragScrollView drag = GetComponent<UIDragScrollView>();
                    if (drag != null && drag.scrollView != null)
                    {
                        // Without a UIDragScrollView or its scroll view, the saved position is
                        // left unchanged and the scroll test is skipped.
                        _scrollPos = drag.scrollView.transform.localPosition;
                    }
                }
            }
            /// <summary>
            /// 戻るボタンを押した時の動作
            /// </summary>
            public void ReturnMonsterDetailsBtnClick()
            {
                GameHelper.Log("ReturnMonsterDetailsBtnClick");
                TapReaction reaction = GetComponent<TapReaction>();
                if (reaction != null)
                {
                    reaction.SetRelease();
                }
                TweenScale ts = _resultMenuData.SetBtnClickAnime(gameObject);
                // The details step runs only after the click tween finishes.
                EventDelegate.Add(ts.onFinished, ReturnMonsterDetailsBtnClickEnd);

                // フレンド未選択か処理終了までSEを鳴らさない
                if (_friendRequest.Friend != null)
                {
                    // Sound plays only when a friend is set, the same condition the end step
                    // checks.
                    _resultMenuData.SePlay(_seName);
                }
            }
            /// <summary>
            /// 戻るボタンが押され終わった時の動作
            /// </summary>
            private void ReturnMonsterDetailsBtnClickEnd()
            {
                GameHelper.Log("ReturnMonsterDetailsBtnClickEnd");
                // The mask is shown even when no friend is set.
                _resultMenuData.SetMaskDisp(true);

                // フレンド未選択はこの処理を行わない
                if (_friendRequest.Friend != null)
                {
                    SceneResultMenu resultMenu = GameObject.Find("ResultMenu").GetComponent<SceneResultMenu>();

                    // 戻る時に必要なデータを保存
                    _resultMenuData.DetaileMonsterIconObj = gameObject;
                    // Kept on the shared data object so the details view can return to this button
                    // and friend.
                    _resultMenuData.DetailsFriend = _friendRequest.Friend;
                    _resultMenuData.PowerUpResultFlag = true;

                    // モンスター詳細表示
                    resultMenu.SetMonsterDetails();
                }
            }

            /// <summary>
            /// グラグアウト時、判定とみなさないOnPressが呼ばれる対策
            /// 各スクリプトでOverrideさせたいのでEventNameを前に付けたいけど分かり難くなるので泣く泣く
            /// </summary>
            public void OnNoGragOutCheck()
            {
            }
        }
    }
}
