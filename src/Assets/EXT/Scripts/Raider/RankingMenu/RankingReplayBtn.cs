/*
 * Plays the shared press tween on the replay button and, once it finishes, hides the ranking mask
 * and writes a log line.
 */
using UnityEngine;

using Pluto.Engine;
using Pluto.Model;

namespace Pluto.RaidRanking
{
	public class RankingReplayBtn : MonoBehaviour
	{
		// ランキングデータの受け取り
		RankingMenuData _rankingmenuData;

		void Awake()
		{
			// ランキングデータの受け取り
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
		}

		/** ボタン押下時のアニメーション */
		public void BtnClickAnim()
		{
			TweenScale ts = _rankingmenuData.SetBtnClickAnime(gameObject);
			ts.ResetToBeginning();
			ts.PlayForward();
			// The click handler is attached to onFinished, so it fires after the scale animation
			// ends.
			EventDelegate.Add(ts.onFinished,HomeBtnClick);
		}

		// リプレイボタンの処理
		public void HomeBtnClick()
		{
			_rankingmenuData.SetMaskDisp(false);
			GameHelper.Log("ランキングリプレイ");
		}

		// Use this for initialization
		void Start() 
		{
 
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
