/*
 * Shows this ribbon object only while RaidMenuData has raid event info and QuestEventOpenCheck
 * passes for EventInfoRaidGetScore. The check is repeated every frame in Update.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidPosterRibbon : MonoBehaviour
	{
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		private GameObject ribbonObject;
		
		private bool flag;
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			ribbonObject = this.gameObject;
		}
		
		// リボンを表示
		private void RibbonCheck()
		{
			// Empty event info hides the ribbon without calling QuestEventOpenCheck. flag keeps
			// the last check result.
			if(_raidmenuData.EventInfoRaid.Count > 0)
			{
				if(_raidmenuData.QuestEventOpenCheck(_raidmenuData.EventInfoRaidGetScore))
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				
				if(flag == true)
				{
					ribbonObject.SetActive(true);
				}
				else
				{
					ribbonObject.SetActive(false);
				}
				
			}
			else
			{
				ribbonObject.SetActive(false);
			}
		}
		
		// Use this for initialization
		private void Start()
		{
		}
		
		// Update is called once per frame
		private void Update()
		{
			// リボン表示更新
			RibbonCheck();
		}
	}
}
