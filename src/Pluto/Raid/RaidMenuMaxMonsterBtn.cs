/*
 * Two buttons on the monster-limit warning. Each plays the shared press tween, then turns the mask
 * off, plays the sound, hides WarningRaidMenuMonsterMax and sets SceneRaidMenu.root_id.
 */
using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuMaxMonsterBtn : MonoBehaviour {
		
		[SerializeField]
		private string	_seName;
		
		/// <summary>
		/// Found by name in Awake, so an active RaidMenuData object must exist before either button
		/// is pressed.
		/// </summary>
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

		public void MonterBoxBtnClickAnim(){
			// The handler is added to onFinished, so the warning closes only after the press
			// animation ends.
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.MonterBoxBtnClick);
			
		}
		
		/// <summary>
		/// Differs from ShopBtnClick only in the root_id it sets: 6 here and 5 there.
		/// </summary>
		public void MonterBoxBtnClick() {
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
            rootobg.WarningDisp(false, "WarningRaidMenuMonsterMax");
			rootobg.root_id = 6;
		}
		
		public void ShopBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ShopBtnClick);
			
		}
		
		public void ShopBtnClick() {
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
            rootobg.WarningDisp(false, "WarningRaidMenuMonsterMax");
			rootobg.root_id = 5;
		}


	}
}
