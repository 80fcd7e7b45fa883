/*
 * Home button of the ranking menu: a press plays the shared bounce tween with the mask shown, and
 * when the tween finishes, HomeBtnClick plays the configured sound, hides the mask and sets
 * SceneRankingMenu.root_id to HOME.
 */
using UnityEngine;

using P = Pluto.Network;
using M = Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
	public class RankingMenuHomeBtn : MonoBehaviour
    {
        private RankingMenuData _rankingmenuData;
        [SerializeField]
		string _seName;

        //--------------------------------------------------------
        // MonoBehaviour
        //--------------------------------------------------------

        void Awake()
        {
            // Found by object name, so an object named RankingMenuData with that component must be
            // in the scene when this Awake runs.
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();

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
			TweenScale tween = _rankingmenuData.SetBtnClickAnime( base.gameObject );
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Add( tween.onFinished , HomeBtnClick );
		}

		public void HomeBtnClick()
		{
			_rankingmenuData.SePlay( _seName );
            _rankingmenuData.SetMaskDisp(false);
            SceneRankingMenu sce =GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
            sce.root_id = (int)SceneRankingMenu.Ranking_ROOT_ID.HOME;

		}
		
	}
}
