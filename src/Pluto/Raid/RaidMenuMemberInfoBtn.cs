/*
 * Toggles a raid member row between its info view (player name and damage) and an action view with
 * the friend request button. The button and the labels are siblings under the same parent, found
 * by name in Awake. Each completed press tween flips btnMode and swaps which of them are active.
 */
using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuMemberInfoBtn : MonoBehaviour {
		
		RaidMenuData _raidmenuData;
		
		GameObject obj;
		
		bool btnMode;
		
		GameObject 
			PlayerNameFont,
			DamageTitleFont,
			DamageNumFont,
			ReplayBtn,
			FriendRequestBtn,
			ReplaySingleBtn;
		
		[SerializeField]
		public bool isFriend;
		
		GameObject parentObject;
		
		// Use this for initialization
		void Awake () {
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			
			obj = gameObject;
			btnMode = false;
			// Requires this object to have a parent with children named exactly as below; a
			// missing name makes Find return null, and reading .gameObject then throws.
			parentObject	=	obj.transform.parent.gameObject;
			PlayerNameFont		= parentObject.transform.Find("PlayerNameFont").gameObject;
			DamageTitleFont		= parentObject.transform.Find("DamageTitleFont").gameObject;
			DamageNumFont		= parentObject.transform.Find("DamageNumFont").gameObject;
			
			ReplayBtn			= parentObject.transform.Find("ReplayBtn").gameObject;
			FriendRequestBtn	= parentObject.transform.Find("FriendRequestBtn").gameObject;
			ReplaySingleBtn		= parentObject.transform.Find("ReplaySingleBtn").gameObject;
			
		}
		
		public void BtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);

			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			// Set rather than Add replaces any earlier onFinished callback, so each press toggles
			// the row once.
			EventDelegate.Set(btnTween.onFinished,this.DetailBtnClick);
			
		}
		
		public void DetailBtnClick() {
			
			_raidmenuData.SetMaskDisp(false);
			
			// btnMode true means the action view is showing; both replay buttons are hidden in
			// either state, so FriendRequestBtn is the only button that ever appears.
			if(btnMode){
				ReplaySingleBtn.SetActive(false);
				ReplayBtn.SetActive(false);
				FriendRequestBtn.SetActive(false);
				PlayerNameFont.SetActive(true);
				DamageTitleFont.SetActive(true);
				DamageNumFont.SetActive(true);
				btnMode = false;
			}else{
				
				ReplayBtn.SetActive(false);
				FriendRequestBtn.SetActive(true);
				ReplaySingleBtn.SetActive(false);
				PlayerNameFont.SetActive(false);
				DamageTitleFont.SetActive(false);
				DamageNumFont.SetActive(false);
				btnMode = true;
			}
			
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
