using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuForceLayer : MonoBehaviour {
		
		private GameObject obj;
		
		// Use this for initialization
		void Awake () {
			obj = gameObject;
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			// Set every frame, so the object returns to layer 13 even if something else changes
			// it.
			obj.layer = 13;
		}

	}
}
