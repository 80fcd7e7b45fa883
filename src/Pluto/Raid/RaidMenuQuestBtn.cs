using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuQuestBtn : MonoBehaviour {
		
		RaidMenuData _raidmenuData;
		
		[SerializeField]
		private string	_seName;
		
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

		public void BtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.HomeBtnClick);
			
		}
		
		/// <summary>
		/// Plays the sound and clears the mask, then sets root_id 3 for SceneRaidMenu to act on.
		/// </summary>
		public void HomeBtnClick() {
			_raidmenuData.SePlay(_seName);
			_raidmenuData.SetMaskDisp(false);
			
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.root_id = 3;
	
		}
	}
}
