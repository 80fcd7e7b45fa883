/*
 * Shows one of four title objects, picked by whether an event is running and by the sort order,
 * each time another component clears TitleUpDate on the shared RankingMenuData.
 */
using UnityEngine;

namespace Pluto.RaidRanking
{
	public class RankingTitleControl : MonoBehaviour
	{
		RankingMenuData _rankingmenuData;			// ランキングデータの受け取り

		[SerializeField]
		public GameObject NowEventObj;
		[SerializeField]
		public GameObject NowFriendObj;

		[SerializeField]
		public GameObject AfterEventObj;
		[SerializeField]
		public GameObject AfterFriendObj;

		void Awake()
		{
			// ランキングデータの受け取り
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
		}

		// Use this for initialization
		void Start() 
		{
 
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (_rankingmenuData.TitleUpDate == false)
			{
				// Setting the flag back first makes the switch run once per clear rather than
				// every frame.
				_rankingmenuData.TitleUpDate = true;

				// Example: with IsEvent true and SelectOrderFlag false, only NowEventObj is shown
				// and both After objects are hidden.
				if (_rankingmenuData.IsEvent)
				{
					if (_rankingmenuData.SelectOrderFlag)
					{
						NowFriendObj.SetActive(true);
						NowEventObj.SetActive(false);
					}
					else
					{
						NowFriendObj.SetActive(false);
						NowEventObj.SetActive(true);
					}

					AfterEventObj.SetActive(false);
					AfterFriendObj.SetActive(false);
				}
				else
				{
					if (_rankingmenuData.SelectOrderFlag)
					{
						AfterFriendObj.SetActive(true);
						AfterEventObj.SetActive(false);
					}
					else
					{
						AfterFriendObj.SetActive(false);
						AfterEventObj.SetActive(true);
					}

					NowFriendObj.SetActive(false);
					NowEventObj.SetActive(false);
				}
			}
		}
	}
}
