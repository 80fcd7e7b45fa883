using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuPause : MonoBehaviour {
		
		RaidMenuData _raidmenuData;
		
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
		
		/// <summary>
		/// Pausing does nothing here. Only the resume branch acts, reloading raid info.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if(pauseStatus){
			}else{
				GameHelper.Log("Active");
				_raidmenuData.OnServerRaidInfoUpdateConnector_();			// ポーズ解除なので、読みなおしてもらわないといけなくなった
			}
		}
	}
}
