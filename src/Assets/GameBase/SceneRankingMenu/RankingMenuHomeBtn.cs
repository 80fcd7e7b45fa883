/*
 * Home button of the ranking menu. BtnClickAnim plays the shared shrink tween, which also shows
 * the mask. When the tween finishes, HomeBtnClick plays the sound, hides the mask and sets
 * SceneRankingMenu.root_id to 4.
 */
using UnityEngine;

namespace Pluto.RaidRanking
{
	public class RankingMenuHomeBtn : MonoBehaviour {
		RankingMenuData _rankingmenuData;
		[SerializeField]
		string _seName;
		
		
		private void Awake() {
			// Looked up in Awake, so an object named RankingMenuData must already exist when this
			// component wakes.
			_rankingmenuData			= GameObject.Find ("RankingMenuData").GetComponent<RankingMenuData>();
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void BtnClickAnim() {
			//トゥイーンアニメ(縮小)
			TweenScale _myTweenScale					= _rankingmenuData.SetBtnClickAnime (this.gameObject); 
			_myTweenScale.ResetToBeginning();
			_myTweenScale.PlayForward();
			
			//アニメ終了側にシーン遷移を置いておく（アニメ終了前に遷移させると他のオブジェクトがoffにされるので、先にシーン遷移するとアニメが表示されない）
			EventDelegate.Add( _myTweenScale.onFinished , HomeBtnClick );
		}
		
		public void HomeBtnClick() {
			//効果音
			_rankingmenuData.SePlay(_seName);
			_rankingmenuData.SetMaskDisp(false);
			
			SceneRankingMenu _sRankingMenu	= GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
			_sRankingMenu.root_id			= 4;			
		}
	}
}
