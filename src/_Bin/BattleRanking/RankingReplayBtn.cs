/*
 * Replay button of the ranking menu: a press plays the shared bounce tween with the mask shown,
 * and when the tween finishes, HomeBtnClick hides the mask and writes a log line.
 */
using UnityEngine;

using P = Pluto.Network;
using M = Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
	public class RankingReplayBtn : MonoBehaviour
	{
        private RankingMenuData _rankingmenuData;


        //--------------------------------------------------------
        // MonoBehaviour
        //--------------------------------------------------------

        void Awake()
        {
            // Found by object name, as in the other ranking buttons.
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();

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
            // Undoes the SetMaskDisp(true) that SetBtnClickAnime called when the press started.
            _rankingmenuData.SetMaskDisp(false);
            GameHelper.Log("ランキングリプレイ");
		}

        void Start()
		{
		}
		void Update()
		{
		}
	}
}
