using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuResultGetCoin : MonoBehaviour
	{
		private GameObject obj;
		
		private UILabel CoinNumFont;
		
		// Use this for initialization
		private void Awake()
		{
			obj = this.gameObject;
			
			// CoinNumFontを取得
			CoinNumFont = obj.transform.FindChild("CoinNumFont").gameObject.GetComponent<UILabel>();
		}
		
		// Use this for initialization
		private void Start()
		{
			long tmp = 3246;
			
			CoinNumFont.text = tmp.ToString();
		}
		
		// Update is called once per frame
		private void Update()
		{
		}
	}
}
