using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	/// <summary>
	/// Replay button for one attacker's row. ReplayBtnClick runs only after the press tween
	/// finishes.
	/// </summary>
	public class RaidMenuMemberReplayBtn : MonoBehaviour {

		[SerializeField]
		public string attackerID;
		
		private RaidMenuData _raidmenuData;
		
		// Use this for initialization
		void Awake () {
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void ReplayBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ReplayBtnClick);
			
		}
		
		/// <summary>
		/// Clears the mask, then logs the attackerID set on this row.
		/// </summary>
		public void ReplayBtnClick() {
			_raidmenuData.SetMaskDisp(false);
			
			GameHelper.Log("リプレイ:"+attackerID);
			
		}

	}
}
