/*
 * Button that toggles the ranking between RankingRangeType.Free and Self. After its press tween,
 * it flips RankingMenuData.PositionOrderFlag and swaps which of its two child icons is shown. It
 * also marks the list for update and turns off live updating. When a list is already loaded, it
 * shows the loading display and reloads through OnServerRankingListConnector_ with the new flag.
 */
using UnityEngine;

using P = Pluto.Network;
using M = Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
    public class RankingMenuSortPotisionBtn : MonoBehaviour
    {
        private RankingMenuData _rankingmenuData;

        [SerializeField]
		string _seName;

        /// <summary>
        /// After a click, _First is active while PositionOrderFlag is false, and _Self while it is
        /// true.
        /// </summary>
        [SerializeField]
        public GameObject _First;
        [SerializeField]
        public GameObject _Self;

        private SceneRankingMenu sce;

        void Awake()
        {
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
            sce = (GameObject.Find("RankingMenu")).GetComponent<SceneRankingMenu>();
            // Sizes whichever icon is active when the scene starts.
            MeakBtnPixelPerfect();
        }
 
		void Start()
		{
		}
		void Update()
		{
		}

        // 決定ボタンリリース処理
        public void BtnClickAnim()
        {
            TweenScale tween = _rankingmenuData.SetBtnClickAnime(base.gameObject );
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Add( tween.onFinished , HomeBtnClick );

		}

		public void HomeBtnClick()
		{
			_rankingmenuData.SetMaskDisp( false );

            _rankingmenuData.SePlay( _seName );

            if (_rankingmenuData.PositionOrderFlag)
            {
                _First.SetActive(true);
                _Self.SetActive(false);

                MeakBtnPixelPerfect();

                _rankingmenuData.PositionOrderFlag = false;

                _rankingmenuData.RankingListUpdateFlag = true;
                _rankingmenuData.LiveUpdateFlag = false;
                // With an empty list, nothing is requested and only the flags change.
                if( 0 < _rankingmenuData.RankingList.Count)
                {
                    sce.SetLoadActive();
                    _rankingmenuData.OnServerRankingListConnector_();

                }

            }
            else
            {

                _First.SetActive(false);
                _Self.SetActive(true);

                MeakBtnPixelPerfect();

                _rankingmenuData.PositionOrderFlag = true;

                _rankingmenuData.RankingListUpdateFlag = true;
                _rankingmenuData.LiveUpdateFlag = false;
                if (0 < _rankingmenuData.RankingList.Count)
                {
                    sce.SetLoadActive();
                    _rankingmenuData.OnServerRankingListConnector_();
                }
            }
		}

        //ボタンにピクセルパーフェクト
        private void MeakBtnPixelPerfect()
        {
            // Only active icons are resized, so this runs after SetActive to size the icon just
            // shown; null icons are skipped.
            if (_First != null && _First.activeSelf)
            {
                _First.GetComponent<UIWidget>().MakePixelPerfect();
            }

            if (_Self != null && _Self.activeSelf)
            {
                _Self.GetComponent<UIWidget>().MakePixelPerfect();
            }
        }
	
	}
}
