/*
 * Turns a press on a ranking row into a details request, but only when the press is held longer
 * than a set interval without the scroll view moving. OnPress records the press time and the
 * scroll position, and Update fires the click once the interval passes. The click plays a scale
 * tween; when the tween finishes, the row's entry is stored in SelectRanking, the menu's root_id
 * is set to 2 and DetailsBaseUpdateFlag is raised.
 */
using UnityEngine;

namespace Pluto.BattleRanking
{
    [RequireComponent(typeof(UIButton))]
    public class RankingHoldPressBtn : MonoBehaviour
    {
        /// <summary>
        /// The cell object built by GenerateRankingList, whose name carries the list index.
        /// </summary>
        private GameObject parent;
        private float _NextTime = 0;
        [SerializeField]
        private string _seName;
        [SerializeField]
        private float _IntervalAction = 0.5f;

        private RankingMenuData _rankingmenuData;

        private bool _Pressed ;
        private bool _pressNotScroll = true;
        private Vector3 _scrollPos = new Vector3();



        private void Awake()
        {
            parent = transform.parent.gameObject;
        }
        public bool Pressed
        {
            get { return _Pressed; }
        }
        void Start()
        {
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
        }
        /// <summary>
        /// 連打防止
        /// </summary>
        void Update()
        {
            // A release before the interval clears _Pressed in OnPress, so only a long hold gets
            // here; _Pressed is then cleared so that one hold fires once.
            if (_Pressed && _pressNotScroll && _NextTime < Time.realtimeSinceStartup)
            {
                _NextTime = Time.realtimeSinceStartup + _IntervalAction;
                ReturnSortieDetailsBtnClick();
                _Pressed = false;
            }

            if (_Pressed && _pressNotScroll)
            {
                UIDragScrollView uiDragScrollView = GetComponent<UIDragScrollView>();
                if (uiDragScrollView != null && uiDragScrollView.scrollView != null)
                {
                    // Any change in the scroll view's x or y since the press cancels the pending
                    // click for the rest of that press.
                    if (_scrollPos.x != uiDragScrollView.scrollView.transform.localPosition.x ||
                        _scrollPos.y != uiDragScrollView.scrollView.transform.localPosition.y)
                    {
                        _pressNotScroll = false;
                    }
                }
            }
        }

        void OnPress(bool pressed)
        {
            UIDragScrollView uiDragScrollView = GetComponent<UIDragScrollView>();
            if (pressed)
            {
                if (uiDragScrollView != null && uiDragScrollView.scrollView != null)
                {
                    _pressNotScroll = true;
                    _scrollPos.x = uiDragScrollView.scrollView.transform.localPosition.x;
                    _scrollPos.y = uiDragScrollView.scrollView.transform.localPosition.y;
                }
                else
                {
                    _pressNotScroll = true;
                }
            }
            else
            {
                _pressNotScroll = false;
            }

            _Pressed = pressed;

            // Both press and release restart the interval.
            _NextTime = Time.realtimeSinceStartup + _IntervalAction;

        }

        public void ReturnSortieDetailsBtnClick()
        {
            TapReaction tapreaction = GetComponent<TapReaction>();
            if (tapreaction != null)
            {
                tapreaction.SetRelease();
            }
            TweenScale tweenScale = _rankingmenuData.SetBtnClickAnime(this.gameObject);
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            EventDelegate.Add(tweenScale.onFinished, ReturnSortieDetailsBtnClickEnd);
        }
        private void ReturnSortieDetailsBtnClickEnd()
        {
            _rankingmenuData.SetMaskDisp(false);

            _rankingmenuData.SePlay(_seName);

            SceneRankingMenu sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
            sce.root_id = 2;
            // Drops the 11-character "RankingCell" prefix, and the remaining digits index
            // RankingList; for example "RankingCell12" selects RankingList[12].
            string objectName = parent.name.Substring(11);

            int cellId = int.Parse(objectName);
            _rankingmenuData.SelectRanking.Clear();
            _rankingmenuData.SelectRanking.Add(_rankingmenuData.RankingList[cellId]);
            _rankingmenuData.DetailsBaseUpdateFlag = true;

        }
    }
}
