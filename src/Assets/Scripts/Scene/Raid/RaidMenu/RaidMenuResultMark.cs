/*
 * Swaps this UISprite to a smash or getaway badge and places it at the fixed local position (-240,
 * 50, 0).
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuResultMark : MonoBehaviour
	{
		private GameObject obj;
		private UISprite ResultMark;
		
		// Use this for initialization
		private void Awake()
		{
			obj = this.gameObject;
			ResultMark = obj.GetComponent<UISprite>();
		}
		
		// マーク変更
		private void ChangeMark( string Name )
		{
			ResultMark.spriteName = Name;
			UIRect rect = ResultMark.GetComponent<UIRect>();
			Vector3 localPosManual = rect.transform.localPosition;
			// 強制アップデート
			rect.SetRect(0, 0, 500, 500);
			rect.transform.localPosition = localPosManual;
		}
		
		// Use this for initialization
		private void Start()
		{
		}
		
		// スマッシュ
		public void result_smash()
		{
			ChangeMark("badge_smash");
			obj.transform.localPosition = new Vector3( -240f, 50f, 0f );
		}
		
		// スケープ
		public void result_getaway()
		{
			ChangeMark("badge_getaway");
			obj.transform.localPosition = new Vector3( -240f, 50f, 0f );
		}
		
		// Update is called once per frame
		private void Update()
		{
		}
	}
}
