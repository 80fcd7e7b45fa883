/*
 * Shows exactly one of three title objects in the ranking menu, chosen from the shared
 * RankingMenuData. Update redraws only when NaviTitleUpDate is false and sets it back to true at
 * once, so any other script can request a redraw by clearing that flag. During an event,
 * SelectOrderFlag picks the friend title or the event title; outside an event, the after-event
 * title is shown.
 */
using UnityEngine;

using Pluto;


namespace Pluto.BattleRanking
{
    public class NaviTitleControl : MonoBehaviour
    {
        [SerializeField]
        public GameObject NowEventObj;

        [SerializeField]
        public GameObject NowFriendObj;

        [SerializeField]
        public GameObject AfterEventObj;

        private RankingMenuData _rankingmenuData;

        private void Awake()
        {
            // Looked up in Awake so that it is ready before the first Update reads the flags.
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
        }
        private void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

            if (_rankingmenuData.NaviTitleUpDate == false)
            {
                _rankingmenuData.NaviTitleUpDate = true;
                if (_rankingmenuData.IsEvent == true)
                {
                    if (_rankingmenuData.SelectOrderFlag == true)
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
