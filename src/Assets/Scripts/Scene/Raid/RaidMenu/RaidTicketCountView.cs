using UnityEngine;

public class RaidTicketCountView : MonoBehaviour
{
	private RaidMenuData _raidmenuData;					// 共有データクラス
	
	public GameObject _haveTicket;
	public GameObject _noTicket;
	
	// Use this for initialization
	private void Awake()
	{
		_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
	}
	
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(_raidmenuData.CheckInfoRaidResponse.TicketNum == 0)
		{
			_haveTicket.SetActive(false);
			_noTicket.SetActive(true);
		}
		else
		{
			_haveTicket.SetActive(true);
			_noTicket.SetActive(false);
		}
	}
}
