using UnityEngine;
using System;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuPosterEventInfo : MonoBehaviour {
		
		private RaidMenuData _raidmenuData;
		
		private UILabel EventTitle;
		
		// Use this for initialization
		void Awake () {
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			EventTitle = gameObject.GetComponent<UILabel>();
		}
		/// <summary>
		/// Runs every frame. The title changes only when event entries exist and the score event is
		/// open; otherwise the old text stays.
		/// </summary>
		void EventInfo() {
			if(0<_raidmenuData.EventInfoRaid.Count){
				if(_raidmenuData.QuestEventOpenCheck(_raidmenuData.EventInfoRaidGetScore)){
					EventTitle.text = Localized.Text(_raidmenuData.EventInfoRaidGetScore.Object1);
				}
			}
            
        }
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			
			EventInfo();
			
		}
	}
}
