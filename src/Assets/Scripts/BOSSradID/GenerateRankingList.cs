/*
 * Builds the scrollable raid ranking list. It creates one cell per entry in
 * RankingMenuData.RankingList and then scrolls to the player's row, the top row or a mid row.
 * Update rebuilds the list whenever RankingListUpdateFlag is set. When scrolling stops at the top
 * or past the bottom, PositionCheck asks the server for neighbouring ranks. It disables scrolling
 * and shows a mask and loader during the request. The next rebuild with LiveUpdateFlag set
 * recentres the view and, after one second, SleepAnimation undoes those steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Pluto.RaidRanking
{
	public class GenerateRankingList :MonoBehaviour
	{
		public GameObject RankingObj;

		/// <summary>
		/// Numbers cells RankingCell0, RankingCell1 and so on in list order. The position methods
		/// find cells by these names.
		/// </summary>
		private int nextId;

		private RankingMenuData _rankingmenuData;

		/// <summary>
		/// Per-row threshold set by GenerateList. PositionCheck multiplies it by the row count to
		/// detect scrolling past the bottom.
		/// </summary>
		private int maxHeight;

		private GameObject sc;
		private GameObject grd;

		/// <summary>
		/// Set when the list contains MaxRanking. This stops bottom-of-list fetches.
		/// </summary>
		private bool lastRanking;

		private UIScrollView scrollView;

		/// <summary>
		/// How far the scroll was into a cell when a bottom fetch started. SetMidPosition subtracts
		/// it so the view keeps that offset.
		/// </summary>
		private float subYpos;
		private float gridCellHeight;

		private SceneRankingMenu sce;

		/// <summary>
		/// Index 1 to 4 matches a clamped leader skill-up count. Index 0 is never read because a
		/// count of 0 hides the icon.
		/// </summary>
		string[] right_icon_name = { "", "icon_powerup_1", "icon_powerup_2", "icon_powerup_3", "icon_powerup_4", "icon_fav" };

		/// <summary>
		/// This needs a RankingGrid child, a UIScrollView on this object and a scene object named
		/// RankingMenuData.
		/// </summary>
		void Awake()
		{

			sc = this.gameObject;
			grd = sc.transform.Find("RankingGrid").gameObject;

			gridCellHeight = grd.GetComponent<UIGrid>().cellHeight;

			nextId = 0;
			_rankingmenuData = GameObject.Find ("RankingMenuData").GetComponent<RankingMenuData>();

			maxHeight = 0;

			scrollView = this.GetComponent<UIScrollView>();
			scrollView.onStoppedMoving 		+= svOnStoppedMoving;

		}

		public void GenerateList()
		{
			GameHelper.Log("<color=yellow>GetRankingResponse.</color>");
			// Cell numbering, the last-rank flag and the scroll position restart from zero for
			// each rebuild.
			nextId = 0;
			lastRanking = false;
			Vector3 reset 		= new Vector3( 0.0f, 0.0f, 0.0f);
			sc.transform.localPosition	= reset;

			UIPanel local 		= sc.GetComponent<UIPanel>();
			local.clipOffset	= new Vector2(0f, reset.y);

			foreach (Pluto.Model.RankingInfo user in _rankingmenuData.RankingList)
			{

				var cell = (GameObject)Instantiate(RankingObj, Vector3.zero, Quaternion.identity);
				cell.transform.parent	= this.transform;
				cell.transform.localScale = Vector3.one;
				cell.transform.parent	= grd.transform;

				cell.name	= "RankingCell"+ nextId;

				GameObject rank1	= cell.transform.Find("RankMedal1").gameObject;
				GameObject rank2	= cell.transform.Find("RankMedal2").gameObject;
				GameObject rank3	= cell.transform.Find("RankMedal3").gameObject;
				GameObject	num		= cell.transform.Find("Medal").gameObject;

				UILabel rankNumber	= num.transform.Find("MedalFont").GetComponent("UILabel") as UILabel;

				rank1.SetActive(false);
				rank2.SetActive(false);
				rank3.SetActive(false);
				num.SetActive(false);

				// Ranks 1 to 3 get medal sprites. Other ranks get a numbered medal 38 wide plus 22
				// for each extra digit, so rank 12 gets 60 and rank 105 gets 82.
				switch (user.Rank)
				{
				case 1:
					rank1.SetActive(true);
					break;
				case 2:
					rank2.SetActive(true);
					break;
				case 3:
					rank3.SetActive(true);
					break;
				default:
					num.SetActive(true);
					
					var medalSize = num.GetComponent("UIRect") as UIRect;
					
					string numberString = user.Rank.ToString();
					int len = numberString.Length;
					rankNumber.text = numberString;
						
					// SetRect can move the transform, so the position is saved and restored.
					Vector3 fixedPos = medalSize.transform.localPosition;
					medalSize.SetRect(0, 0, 38 + 22 * (len -1) , 40);
					medalSize.transform.localPosition = fixedPos;

					break;
				}

				MonsterIconRightSetSprite(cell.transform.Find("RightIcon").gameObject,user);


				UILabel playerName 		= cell.transform.Find("PlayerNameFont").GetComponent("UILabel") as UILabel;
				playerName.text		= user.Name;
			
				UILabel rankLabel 		= cell.transform.FindChild("RankFont").GetComponent("UILabel") as UILabel;
				rankLabel.text	= user.Level.ToString();

				UILabel totalPoint		= cell.transform.Find("TotalPointFont").GetComponent("UILabel") as UILabel;
				long totalScore		= user.Score;
				// "#,0" adds thousand separators, as in 1234567 becoming "1,234,567", and a
				// localized suffix follows.
				totalPoint.text			= totalScore.ToString("#,0") + Localized.Text ("RA_20");

				UILabel highPoint		= cell.transform.Find("HighScorePointFont").GetComponent("UILabel") as UILabel;
				long highScore		= user.HighScore;
				highPoint.text			= highScore.ToString("#,0") + Localized.Text ("RA_20");

				var levelNumber	= cell.transform.FindChild("LeaderLevel").GetComponent<NumberOfSprites>();
				var levelNumberValue	= cell.transform.FindChild("LeaderLevelValue").GetComponent<NumberOfSprites>();

				var nextLevelArrow = cell.transform.FindChild("BlueArrow").gameObject;
				nextLevelArrow.SetActive(false);

				// A max-level leader shows yellow "Y" and "M" sprites. Otherwise it shows "L" and
				// the level number, uncoloured.
				if (user.IsLeaderMaxLevel == true)
				{
					levelNumber.text		= "Y";
					levelNumber.Yellow		= true;
					levelNumber.Red			= false;
					levelNumber.Green		= false;
					
					levelNumberValue.text	= "M";
					levelNumberValue.Yellow	= true;
					levelNumberValue.Red	= false;
					levelNumberValue.Green	= false;

				}
				else
				{
					levelNumber.text		= "L";
					
					levelNumber.Yellow		= false;
					levelNumber.Red			= false;
					levelNumber.Green		= false;
					
					levelNumberValue.text	= user.LeaderLevel.ToString();
				
					levelNumberValue.Yellow	= false;
					levelNumberValue.Red	= false;
					levelNumberValue.Green	= false;
				}


				GameObject monsIcon	= cell.transform.Find("LeaderICN").gameObject;
				IconChange( user.LeaderMonsterModelId, monsIcon );
				monsIcon.GetComponent<UIButton>().normalSprite    		= GameHelper.GenerateMonsterIconName( user.LeaderMonsterModelId, true );

				nextId++;

				if(user.Rank == _rankingmenuData.MaxRanking)
				{
					lastRanking = true;
				}
			}

			UIGrid gridComp		= (UIGrid)grd.GetComponent("UIGrid");
			gridComp.Reposition();
			// The cast covers only the bracketed part, then integer division by 20 follows. With
			// cellHeight 100 and panel height 600, this gives 1400 / 20 = 70.
			maxHeight 			= (int)(gridComp.cellHeight * 20f - local.height) / 20;
		
			// A live fetch centres on the fetched rank and then waits. A rebuild with
			// PositionOrderFlag false jumps to the player's row. Otherwise it jumps to the first
			// row.
			if (_rankingmenuData.LiveUpdateFlag)
			{
				SetMidPosition();
				StartCoroutine("SleepAnimation");
			}
			else if (_rankingmenuData.PositionOrderFlag == false)
			{
				scrollView.ResetPosition();
				SetMyPosition();
			}
			else
			{
				scrollView.ResetPosition();
				ReSetMyPosition();
			}
			
		}

		/// <summary>
		/// Waits one second, then centres the view again and undoes the lockout from PositionCheck.
		/// It turns scrolling back on, hides the loader and mask, and clears LiveUpdateFlag. sce is
		/// set in Start, so this needs Start to have run.
		/// </summary>
		private IEnumerator SleepAnimation()
		{
			yield return new WaitForSeconds(1f);

			SetMidPosition();
			
			scrollView.enabled				= true;
			
			sce.SetLoadDeactivate();
			
			_rankingmenuData.LiveUpdateFlag	= false;
			
			_rankingmenuData.SetMaskDisp(false);
		}

		public void MonsterIconRightSetSprite( GameObject icon, Pluto.Model.RankingInfo user)
		{
			long skillSplit	= user.LeaderSkillUpCount;
			
			// Counts above 4 use the highest icon; for example, 7 shows icon_powerup_4. A count of
			// 0 or below hides the icon.
			if(skillSplit > 4)
			{
				skillSplit = 4;
			}

			if(skillSplit > 0)
			{
				icon.SetActive(true);

				var iconMonsRight	= icon.GetComponent<UISprite>();
				iconMonsRight.spriteName	= right_icon_name[skillSplit];	
			}
			else
			{
				icon.SetActive(false);
			}
		}

		/// <summary>
		/// pos becomes the index of the row whose rank equals LivePosition, or the list length if
		/// there is none. A bottom fetch then steps back 2 rows and a top fetch steps forward 1.
		/// For example, a match at index 10 targets RankingCell8 or RankingCell11. The target cell
		/// must exist, or .gameObject fails on the missing child.
		/// </summary>
		void SetMidPosition()
		{
			int pos = 0;
			foreach(Pluto.Model.RankingInfo user in _rankingmenuData.RankingList)
			{
				if(user.Rank == _rankingmenuData.LivePosition)
				{
					break;
				}
				pos		+= 1;
			}

			if(_rankingmenuData.LivePositionOffsetFlag)
			{
				pos		-= 2;
			}
			else
			{
				pos		+= 1;
			}


			var centerpos	= grd.transform.FindChild("RankingCell" + pos).gameObject;

			Vector3 rePos	= centerpos.transform.localPosition;
		
			Vector3 reset 		= new Vector3( 0.0f, 0.0f, 0.0f);
			// The panel moves up by the cell's depth and the clip offset moves down by the same
			// amount, so the clip region follows the content.
			reset.y				= rePos.y * -1 - subYpos;

			sc.transform.localPosition	= reset;			
			UIPanel local 		= sc.GetComponent<UIPanel>();
			
			local.clipOffset	= new Vector2(0f,-reset.y);

		}

		/// <summary>
		/// MyRankPosition is used directly as a cell index. It must be below the number of cells
		/// built.
		/// </summary>
		void SetMyPosition()
		{
			var centerpos	= grd.transform.FindChild("RankingCell" + _rankingmenuData.MyRankPosition).gameObject;

			Vector3 rePos	= centerpos.transform.localPosition;
		
			Vector3 reset 		= new Vector3( 0.0f, 0.0f, 0.0f);
			reset.y				= rePos.y * -1;

			sc.transform.localPosition	= reset;			
			UIPanel local 		= sc.GetComponent<UIPanel>();
			
			local.clipOffset	= new Vector2(0f,-reset.y);
			
		}

		/// <summary>
		/// Aligns to the first cell and zeroes the clip offset.
		/// </summary>
		void ReSetMyPosition()
		{
			var centerpos	= grd.transform.FindChild("RankingCell0").gameObject;
		
			Vector3 rePos	= centerpos.transform.localPosition;
		
			Vector3 reset 		= new Vector3( 0.0f, 0.0f, 0.0f);
			reset.y				= rePos.y * -1;

			sc.transform.localPosition	= reset;	
		
			UIPanel local 		= sc.GetComponent<UIPanel>();
			
			local.clipOffset	= new Vector2(0f,0f);
			
		}

		void Start()
		{
			sce = GameObject.Find ("RankingMenu").GetComponent<SceneRankingMenu>();
			
		}

		void Update()
		{
			// The flag is cleared before the rebuild, so each request runs once. An empty list
			// keeps the old cells and only logs the count.
			if (_rankingmenuData.RankingListUpdateFlag)
			{
				_rankingmenuData.RankingListUpdateFlag = false;
			
				if(0 < _rankingmenuData.RankingList.Count)
				{
					DeleteCell();
					GenerateList();
				}
				else
				{
					GameHelper.Log ("ランキングがありません:" + _rankingmenuData.RankingList.Count);
				}
				
			}
		}
		
		public void svOnStoppedMoving()
		{
			// Fetches are skipped while one is in progress and when there are fewer than 3 rows.
			if(_rankingmenuData.LiveUpdateFlag == false
				&& 3 <= _rankingmenuData.RankingList.Count)
			{
				PositionCheck();
			}
		}

		void PositionCheck()
		{
			// At the very top, this asks for the rank just above the first row. A first rank of 21
			// gives LivePosition 20. A first rank of 1 gives 0, so no fetch happens.
			if( sc.transform.localPosition.y == 0)
			{
				subYpos				= 0;
				_rankingmenuData.LivePosition = (int)_rankingmenuData.RankingList[0].Rank -1;

				if (0 < _rankingmenuData.LivePosition)
				{
					_rankingmenuData.SetMaskDisp(true);
					
					scrollView.enabled				= false;
					sce.SetLoadActive();
					_rankingmenuData.LiveUpdateFlag	= true;
					
					_rankingmenuData.LivePositionFlag = true;
					
					_rankingmenuData.LivePositionOffsetFlag	= false;
					
					_rankingmenuData.OnServerRankingListLiveConnector();
				}
			
			}
			
			if(lastRanking == false)
			{
				// A bottom fetch needs the scroll to pass row count × maxHeight and at least 5
				// rows. LivePosition becomes the last row's rank.
				if(sc.transform.localPosition.y > _rankingmenuData.RankingList.Count * maxHeight
					&& 3 < (_rankingmenuData.RankingList.Count - 1))
				{

					subYpos				= sc.transform.localPosition.y % gridCellHeight;
					_rankingmenuData.LivePosition = (int)_rankingmenuData.RankingList[_rankingmenuData.RankingList.Count -1].Rank;
					_rankingmenuData.SetMaskDisp(true);
					
					scrollView.enabled				= false;
					sce.SetLoadActive();
					_rankingmenuData.LiveUpdateFlag	= true;
					
					_rankingmenuData.LivePositionFlag = true;
					
					_rankingmenuData.LivePositionOffsetFlag	= true;
					
					_rankingmenuData.OnServerRankingListLiveConnector();
			

				}
			}
		}
	
		/// <summary>
		/// The atlas is swapped only when one is found for the model. The sprite name is set only
		/// if some atlas is assigned, so a missing atlas keeps the previous one.
		/// </summary>
		public void IconChange(string modelID, GameObject icon)
		{
			var levelIcon 		= icon.GetComponent("UISprite") as UISprite;

			GameObject temp		= GameHelper.GetMonsetrIconAtlas(modelID);
			if( temp != null )
			{
				levelIcon.atlas	= (UIAtlas)temp.GetComponent("UIAtlas");
			}
			
			if( levelIcon.atlas != null )
			{		    	
				levelIcon.spriteName = GameHelper.GenerateMonsterIconName(modelID, true);
			}
		}
		
		public void DeleteCell()
		{
			if( grd != null )
			{

				Transform tc		= grd.transform;
				// This loop ends only because each NGUITools.Destroy call lowers childCount.
				// Otherwise GetChild(0) would return the same child again.
				while( 0 < tc.childCount)
				{
					NGUITools.Destroy( tc.GetChild(0).gameObject );
				}
			}
		}
		
	}
}
