/*
 * A ranking row button that waits for a press to be held for _IntervalAction seconds without the
 * scroll view moving, then plays the shared shrink tween and, when the tween ends, opens that
 * row's details. OnPress arms the timer and records the scroll view's position. Update fires the
 * action once the timer expires, and stops it if the scroll view has moved. The tween's onFinished
 * handler sets SceneRankingMenu.root_id to AfterMain. It then copies the row's entry from
 * RankingMenuData.RankingList into SelectRanking and raises DetailsBaseUpdateFlag.
 */
using UnityEngine;

namespace Pluto.RaidRanking
{
	[RequireComponent(typeof(UIButton))]
	public class RankingHoldPressBtn : MonoBehaviour {
		/// <summary>
		/// The parent object, whose name holds this row's index into RankingList.
		/// </summary>
		GameObject parent;
		[SerializeField]
		float _IntervalAction		= 0.5f;
		[SerializeField]
		string _seName;
		float _NextTime				= 0;
		RankingMenuData _rankingmenuData;
		
		//-------タップ判定
		bool _Pressed				= false;
		/// <summary>
		/// Cleared when the scroll view moves during a press or when the press is released, so a
		/// drag never counts as a tap.
		/// </summary>
		bool _pressNotScroll		= true;
		/// <summary>
		/// Scroll view local x and y recorded at press time. Later positions are compared against
		/// these, and z is ignored.
		/// </summary>
		Vector3 _scrollPos			= new Vector3();
		
		private void Awake() {
			parent = gameObject.transform.parent.gameObject;
		}	
		
		public bool Pressed {
			get { return _Pressed; }
		}
		
		// Use this for initialization
		void Start () {
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
		}
		
		// Update is called once per frame
		void Update () {
			// The action fires once per press, because _Pressed is cleared right after it. Holding
			// the button longer does not repeat it.
			if ((_Pressed)&&(_pressNotScroll)){
				if (_NextTime < Time.realtimeSinceStartup){
					_NextTime = Time.realtimeSinceStartup + _IntervalAction;
					ReturnSortieDetailsBtnClick();
					_Pressed = false;
				}
			}
			//スクロール判定
			if (_Pressed && _pressNotScroll) {
				UIDragScrollView _t			= GetComponent<UIDragScrollView>();
				if (_t != null && _t.scrollView != null) {
					// Any change in x or y since OnPress cancels the pending action for the rest
					// of this press.
					if (_scrollPos.x != _t.scrollView.transform.localPosition.x || _scrollPos.y != _t.scrollView.transform.localPosition.y){
						_pressNotScroll		= false;
					}
				}
			}
		}
		
		void OnPress(bool pressed) {
			//スクロール判定
			UIDragScrollView _t				= GetComponent<UIDragScrollView>();
	
			if (pressed == true) {
				if (_t != null && _t.scrollView != null) {
					_pressNotScroll		= true;
					_scrollPos.x		= _t.scrollView.transform.localPosition.x;
					_scrollPos.y		= _t.scrollView.transform.localPosition.y;
				} else {
					_pressNotScroll		= true;
				}
			} else {
				_pressNotScroll			= false;
			}
	
			_Pressed = pressed;
			// The timer is re-armed on both press and release. With the default 0.5, the action
			// fires no sooner than half a second after the press.
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
		}
		
		public void ReturnSortieDetailsBtnClick() {
			//トゥイーンアニメ(縮小)
			var comp = GetComponent<TapReaction>();
			if(comp != null)
			{
				comp.SetRelease();
			}
			// SetBtnClickAnime also shows the mask layer. ReturnSortieDetailsBtnClickEnd hides it
			// again.
			TweenScale myTweenScale = _rankingmenuData.SetBtnClickAnime (this.gameObject); 
			myTweenScale.ResetToBeginning();
			myTweenScale.PlayForward();
			
			//アニメ終了側にシーン遷移を置いておく（アニメ終了前に遷移させると他のオブジェクトがoffにされるので、先にシーン遷移するとアニメが表示されない）
			EventDelegate.Add( myTweenScale.onFinished , ReturnSortieDetailsBtnClickEnd );
			
		}
		
		
		void ReturnSortieDetailsBtnClickEnd() {
			_rankingmenuData.SetMaskDisp(false);
			//効果音
			_rankingmenuData.SePlay(_seName);
			
			SceneRankingMenu _sRankingMenu		= GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
			_sRankingMenu.root_id				= (int)RankingMenuData.RANKING_SCENE_MODE.AfterMain;
			
			// The characters from index 11 onward must be digits. For example, a name whose tail
			// is "3" selects RankingList[3]. A shorter name makes Substring throw, and a
			// non-numeric tail makes int.Parse throw.
			string _ret							= parent.name.Substring(11);
			int rankingnum						= int.Parse(_ret);
			
			// SelectRanking is cleared first, so it holds exactly the one chosen entry.
			_rankingmenuData.SelectRanking.Clear();
			_rankingmenuData.SelectRanking.Add(_rankingmenuData.RankingList[rankingnum]);
			_rankingmenuData.DetailsBaseUpdateFlag = true;
		}
	}
}
