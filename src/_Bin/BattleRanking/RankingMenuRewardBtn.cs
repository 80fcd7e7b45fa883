/*
 * Reward button that opens the scene's web view once the press tween finishes, with _btnOn
 * blocking repeat presses while the tween runs.
 */
using UnityEngine;

using P = Pluto.Network;
using M = Pluto.Model;
using Pluto.Network;
using Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
    public class RankingMenuRewardBtn : MonoBehaviour
    {
        private RankingMenuData _rankingmenuData;
        [SerializeField]
		string _seName;

        /// <summary>
        /// True from the press until HomeBtnClick opens the web view; presses in between return
        /// early.
        /// </summary>
        private bool _btnOn = false;

        void Awake()
        {
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();


        }

        // 決定ボタンリリース処理
        public void BtnClickAnim()
        {
            if (_btnOn)
            {
                return;
            }

            TweenScale tween = _rankingmenuData.SetBtnClickAnime(base.gameObject );
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Add( tween.onFinished , HomeBtnClick );

            _btnOn = true;
        }

        public void HomeBtnClick()
        {

            // Hidden before the guard, so the mask clears even when the call returns early.
            _rankingmenuData.SetMaskDisp(false);

            if (!_btnOn)
            {
                return;
            }

            _rankingmenuData.SePlay( _seName );

            SceneRankingMenu sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
            sce.ShowWebView_();

            _btnOn = false;

        }
        void Start()
		{
		}
		void Update()
		{
		}
	
	}
}
