/*
 * Switches between the two-button layout (_DoRaid plus _DoRaidReSelect) and the single
 * _DoRaidSingle button, according to RaidMenuData.ReSelectionFlag.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidRescueBtnCnt : MonoBehaviour
	{
		
		// リソースコンポーネント
		[SerializeField]
		private GameObject _DoRaid;
		
		[SerializeField]
		private GameObject _DoRaidSingle;
		
		[SerializeField]
		private GameObject _DoRaidReSelect;
		
		
		// リソーススクリプト
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		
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
			if(_raidmenuData.ReSelectionBtnUpdateFlag)
			{
				// The update flag is cleared first, so each request from RaidMenuData is applied
				// once. A change to ReSelectionFlag alone has no effect until the flag is set
				// again.
				_raidmenuData.ReSelectionBtnUpdateFlag = false;
				
				if(_raidmenuData.ReSelectionFlag)
				{
					_DoRaid.SetActive(true);
					_DoRaidSingle.SetActive(false);
					_DoRaidReSelect.SetActive(true);
				}
				else
				{
					_DoRaid.SetActive(false);
					_DoRaidSingle.SetActive(true);
					_DoRaidReSelect.SetActive(false);
				}
			}
		}
	}
}
