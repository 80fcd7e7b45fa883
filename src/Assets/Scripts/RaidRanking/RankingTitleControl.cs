/*
 * Shows one of three ranking title objects, chosen from flags on a shared RankingMenuData object
 * that it looks up by name in Awake. It redraws only when TitleUpDate is false, then sets that
 * flag.
 */
using UnityEngine;

namespace Pluto.BattleRanking
{
	public class RankingTitleControl : MonoBehaviour {
		
		[SerializeField]
		public GameObject NowEventObj = null;
		[SerializeField]
		public GameObject NowFriendObj = null;
		[SerializeField]
		public GameObject AfterEventObj = null;
		RankingMenuData _rankingmenuData;
		
		public RankingTitleControl ()
		{
			
		}
		
		void Awake() {
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
		}
		// Use this for initialization
		void Start () 
		{
		
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(!_rankingmenuData.TitleUpDate)
			{
				// The flag is set before switching, so each redraw runs once.
				_rankingmenuData.TitleUpDate = true;
				
				if( _rankingmenuData.IsEvent == true)
				{
		
					// During an event, SelectOrderFlag picks the friend title instead of the event
					// title.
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
					// Outside an event, only the after-event title is shown.
					NowFriendObj.SetActive(false);
					NowEventObj.SetActive(false);
					AfterEventObj.SetActive(true);						
				}
			}
		}
	}
}
