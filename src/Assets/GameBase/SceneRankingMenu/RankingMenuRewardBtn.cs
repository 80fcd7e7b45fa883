/*
 * Reward button that opens the scene's web view after the shared shrink tween finishes. _btnOn
 * blocks repeat clicks while a tween is pending and is cleared once the web view is requested.
 */
using UnityEngine;

namespace Pluto.RaidRanking
{
	public class RankingMenuRewardBtn : MonoBehaviour {
		RankingMenuData _rankingmenuData;
		[SerializeField]
		string _seName;
		/// <summary>
		/// True from the start of the tween until BtnClick opens the web view.
		/// </summary>
		private bool _btnOn;
		
		
		private void Awake() {
			_rankingmenuData			= GameObject.Find ("RankingMenuData").GetComponent<RankingMenuData>();
		}
		
		public void BtnClickAnim() {
			if (_btnOn){
				return;
			}
			//トゥイーンアニメ(縮小)
			TweenScale _myTweenScale					= _rankingmenuData.SetBtnClickAnime (this.gameObject); 
			_myTweenScale.ResetToBeginning();
			_myTweenScale.PlayForward();
			
			//アニメ終了側にシーン遷移を置いておく（アニメ終了前に遷移させると他のオブジェクトがoffにされるので、先にシーン遷移するとアニメが表示されない）
			EventDelegate.Add( _myTweenScale.onFinished , BtnClick );
			_btnOn = true;
		}
		
		public void BtnClick() {
			// The mask is hidden before the guard check, so the mask never stays up even when the
			// click is ignored.
			_rankingmenuData.SetMaskDisp(false);
			
			if (!_btnOn){
				return;
			}
			//効果音
			_rankingmenuData.SePlay(_seName);
			
			SceneRankingMenu _sRankingMenu	= GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
			_sRankingMenu.ShowWebView_();
			_btnOn = false;
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
