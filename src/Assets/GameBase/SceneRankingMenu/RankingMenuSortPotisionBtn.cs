/*
 * Toggles between the Free and Self ranking ranges. After the shared shrink tween, the handler
 * flips RankingMenuData.PositionOrderFlag, swaps which of the _First and _Self objects is visible,
 * raises RankingListUpdateFlag and clears LiveUpdateFlag. It then reloads the list from position 0
 * through OnServerRankingListConnector_ with the scene's loading display on.
 */
using UnityEngine;

namespace Pluto.RaidRanking
{
	public class RankingMenuSortPotisionBtn : MonoBehaviour {
		RankingMenuData _rankingmenuData;
		//効果音
		[SerializeField]
		string _seName;
		[SerializeField]
		public GameObject _First;
		[SerializeField]
		public GameObject _Self;
		private SceneRankingMenu sce;

		private void Awake() {
			_rankingmenuData	= GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			sce		= GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
		}
		// Use this for initialization
		void Start () {
		}
		// Update is called once per frame
		void Update () {
		}
		
		public void BtnClickAnim() {
			TweenScale _myTweenScale					= _rankingmenuData.SetBtnClickAnime (this.gameObject); 
			_myTweenScale.ResetToBeginning();
			_myTweenScale.PlayForward();
			//アニメ終了側にシーン遷移を置いておく（アニメ終了前に遷移させると他のオブジェクトがoffにされるので、先にシーン遷移するとアニメが表示されない）
			EventDelegate.Add( _myTweenScale.onFinished , HomeBtnClick );
		}
		
		public void HomeBtnClick() {
			_rankingmenuData.SetMaskDisp(false);
			//効果音
			_rankingmenuData.SePlay(_seName);
			
			// When the flag is true, _First is shown and the flag becomes false, so the next
			// request uses the Self range. The other branch does the reverse.
			if (_rankingmenuData.PositionOrderFlag){
				_First.SetActive(true);
				_Self.SetActive (false);
				_First.GetComponent<UIWidget>().MakePixelPerfect();
				_rankingmenuData.PositionOrderFlag = false;
				_rankingmenuData.RankingListUpdateFlag = true;
				_rankingmenuData.LiveUpdateFlag = false;
				// The reload only happens when a list is already loaded. With an empty list, the
				// flag and icon still flip but no request is sent.
				if (0 < _rankingmenuData.RankingList.Count){
					sce.SetLoadActive();
					_rankingmenuData.OnServerRankingListConnector_();
				}
			}else{
				_First.SetActive(false);
				_Self.SetActive (true);
				_Self.GetComponent<UIWidget>().MakePixelPerfect();
				
				_rankingmenuData.PositionOrderFlag = true;
				_rankingmenuData.RankingListUpdateFlag = true;
				_rankingmenuData.LiveUpdateFlag = false;
				if (0 < _rankingmenuData.RankingList.Count){
					sce.SetLoadActive();
					_rankingmenuData.OnServerRankingListConnector_();
				}
			}
		}
	}
}
