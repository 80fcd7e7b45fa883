/*
 * Picks one of three navigation titles on the ranking screen from the shared RankingMenuData.
 * Update only acts when the NaviTitleUpDate flag is false, and it sets the flag back to true
 * first. During an event, SelectOrderFlag picks the friend title over the event title. Outside an
 * event, the after-event title is shown.
 */
using UnityEngine;
using Pluto.Network;

namespace Pluto.RaidRanking
{
	public class NaviTitleControl :MonoBehaviour 
	{
		
		[SerializeField]
		public GameObject NowEventObj;
		[SerializeField]
		public GameObject NowFriendObj;
		[SerializeField]
		public GameObject AfterEventObj;
		
		RankingMenuData _rankingmenuData;
		
		void Awake()
		{
			_rankingmenuData = GameObject.Find( "RankingMenuData" ).GetComponent<RankingMenuData>();
		}
		
		// Use this for initialization
		void Start () 
		{
		}
	
		// Update is called once per frame
		void Update () 
		{
			if(_rankingmenuData.NaviTitleUpDate == false)
			{
				// Setting the flag first means the titles are set only once per reset. Other code
				// must set it to false again to make the titles change.
				_rankingmenuData.NaviTitleUpDate = true;
		
				if(_rankingmenuData.IsEvent)
				{
					if(_rankingmenuData.SelectOrderFlag)
					{
						NowFriendObj.SetActive(true);
						NowEventObj.SetActive(false);
						AfterEventObj.SetActive(false);
					}
					else
					{
						NowFriendObj.SetActive(false);
						NowEventObj.SetActive(true);
						AfterEventObj.SetActive(false);
					}
				}
				else
				{
					NowFriendObj.SetActive(false);
					NowEventObj.SetActive(false);
					AfterEventObj.SetActive(true);
				}
			}
		}
	}
}
