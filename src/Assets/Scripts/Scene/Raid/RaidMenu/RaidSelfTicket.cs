using UnityEngine;

namespace Pluto.Raid
{
	public class RaidSelfTicket : MonoBehaviour
	{
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		private UILabel HaveTicketINumFont;
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			GameObject obj = this.gameObject;
			HaveTicketINumFont = obj.GetComponent<UILabel>();
		}
		
		// Use this for initialization
		private void Start()
		{
		}
		
		// Update is called once per frame
		private void Update()
		{
			HaveTicketINumFont.text = _raidmenuData.CheckInfoRaidResponse.TicketNum.ToString();
		}
	}
}
