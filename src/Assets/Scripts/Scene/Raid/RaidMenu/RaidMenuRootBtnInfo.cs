/*
 * Writes the player's raid rank from RaidMenuData.CheckInfoRaidResponse into the NowRankingFont
 * label under the scene object named RankinginfoBtn, at Start and whenever RankingFontUpdate is
 * called.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuRootBtnInfo : MonoBehaviour
	{
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		// Use this for initialization
		private void Start()
		{
			RankingFontUpdate();
		}

        
		// Update is called once per frame
		private void Update()
		{
		}
		
		
		// ランキング表示更新
		public void RankingFontUpdate()
		{
			GameObject rankinginfoBtn = GameObject.Find("RankinginfoBtn").gameObject;
			UILabel rankingFont = rankinginfoBtn.transform.Find("NowRankingFont").GetComponent<UILabel>();
			// With no response yet, this logs and leaves the label as it was.
			if(_raidmenuData.CheckInfoRaidResponse == null)
			{
				GameHelper.Log("CheckInfoRaidResponseがNULL");
				return;
			}
			rankingFont.text = _raidmenuData.CheckInfoRaidResponse.Rank.ToString();
		}
	}
}
