/*
 * Fills the relief grid with one cell per OtherUser in RaidMenuData.RescueList when
 * RescueListUpdateFlag is set. Update clears that flag, deletes the old cells and rebuilds. Each
 * cell shows the user's name, message, how long ago they last played, leader icon and level,
 * player level, friend mark and party rank icon, and the grid is repositioned afterwards. nextId
 * is never reset after Awake, so cell names keep counting up across rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateReliefList : MonoBehaviour
	{

		RaidMenuData _raidmenuData;
	
		GameObject sc;
		GameObject grd;

		public GameObject ReliefObj;
		
		int nextId;
		
		
		void Awake ()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			sc = gameObject;
			grd = sc.transform.Find ("ReliefGrid").gameObject;
			
			nextId = 0;
		}
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{

			// Clearing the flag first means the list is rebuilt once per request, not every frame.
			if (_raidmenuData.RescueListUpdateFlag)
			{
				_raidmenuData.RescueListUpdateFlag = false;
				DeleteCell ();
				GenerateList ();
				GameHelper.Log("List Update!!!");
			}
		}

		public void GenerateList ()
		{
			GameObject cell;
			
			foreach (Pluto.Model.OtherUser retency in _raidmenuData.RescueList)
			{			
				cell = NGUITools.AddChild(grd, ReliefObj);
				// AddChild parents the cell to the grid directly, so it is removed by DeleteCell
				// on the next rebuild.
				cell.name = "ReliefBtn" + nextId;
				
				UILabel memberNameLabel = cell.transform.Find ("MemberNameFont").GetComponent<UILabel> ();
				memberNameLabel.text = retency.Name;
				
				UILabel memberCommentLabel = cell.transform.Find ("MemberCommentFont").GetComponent<UILabel> ();
				memberCommentLabel.text = retency.Message;
				
				UILabel lastPlayTimeLabel = cell.transform.Find ("LastPlayTimeFont").GetComponent<UILabel> ();
                lastPlayTimeLabel.text = Localized.AgoFromNow(retency.LatestDate);
				
				//リーダーアイコンの表示を変える
				GameObject leaderObj = cell.transform.FindChild ("LeaderIcn").gameObject;
				IconChange(retency.LeaderMonsterModelId,leaderObj);

				NumberOfSprites _Level1 = cell.transform.FindChild ("RescueListCellFriendLevel").GetComponent<NumberOfSprites> ();
				NumberOfSprites _Level2 = cell.transform.FindChild ("RescueListCellFriendLevelFont").GetComponent<NumberOfSprites> ();
				// A leader at its max level shows the "M" and "Y" glyphs in yellow; any other
				// level shows the number and an "L" with all colour flags off.
				if (retency.LeaderLevel == retency.LeaderMaxLevel)
				{
                    // numberOfSprites_08.png にぃ数字がMになっているので、こんな指定方法しかない。

					_Level1.text = "M";
                    _Level1.Yellow = true;
                    _Level1.Red = false;
                    _Level1.Green = false;

					_Level2.text ="Y";
                    _Level2.Yellow = true;
                    _Level2.Red = false;
                    _Level2.Green = false;
				}
				else
				{
					_Level1.text = retency.LeaderLevel.ToString ();
                    _Level1.Yellow = false;
                    _Level1.Red = false;
                    _Level1.Green = false;

					_Level2.text = "L";
                    _Level2.Yellow = false;
                    _Level2.Red = false;
                    _Level2.Green = false;
				}

				//キャラのレベル
				UILabel lvLabel = cell.transform.Find ("RankNumFont").GetComponent<UILabel> ();
				lvLabel.text = retency.Level.ToString ();

				//フレンドであるか
				if(retency.IsFriend)
				{
					GameObject friendIcon = cell.transform.FindChild("FriendIcon").gameObject;
					friendIcon.SetActive(true);
					
					GameObject memberNameObj = cell.transform.Find ("MemberNameFont").gameObject;
					Vector3 vec = memberNameObj.transform.localPosition;
					// The name label moves 38 units right to make room for the friend icon; the
					// shift is applied to the freshly created cell's own position, so it never
					// adds up across users.
					Vector3 vecObj = new Vector3(vec.x + 38,vec.y,vec.z);
					memberNameObj.transform.localPosition = vecObj;

				}

				GameObject PartyRank = cell.transform.Find ("PatyRank").gameObject; 
				UISprite rankSprite = PartyRank.GetComponent<UISprite>();
				int rank = (int)retency.PartyRank;
				// The rank is cast to int and turned into a sprite name by GameHelper, which picks
				// the icon shown for that party rank.
				rankSprite.spriteName = GameHelper.GetRankIconName(rank);
				
				UISpriteData spriteSize = rankSprite.GetAtlasSprite();
				UIRect uiRect = rankSprite.GetComponent<UIRect>();
				Vector3 position = uiRect.transform.localPosition;
				// The sprite rect is resized to the atlas sprite's own width and height, and the
				// position read beforehand is restored so only the size changes.
				uiRect.SetRect(0,0,spriteSize.width,spriteSize.height);
				uiRect.transform.localPosition = position;
				
				nextId++;
			}
		
			var grid = (grd.GetComponent("UIGrid") as UIGrid);
			grid.Reposition();
			
		}
		
		public void IconChange(string modelID,GameObject icon)
		{
			UISprite texture = icon.GetComponent<UISprite>();
			GameObject iconAtlas = GameHelper.GetMonsetrIconAtlas(modelID);
			
			// The atlas is replaced only when one is found for the model; otherwise the sprite
			// keeps whatever atlas it already has.
			if (iconAtlas != null)
			{
				texture.atlas = iconAtlas.GetComponent<UIAtlas>();
			}
			
			// The sprite name is set whenever some atlas is present, which may be the earlier
			// atlas if no new one was found.
			if (texture.atlas != null)
			{
                texture.spriteName = GameHelper.GenerateMonsterIconName(modelID, true);
			}
		}
		
		public void DeleteCell()
		{
			// グリッド以下のすべてのセルを削除
			if (grd != null)
			{
				Transform transform = grd.transform;
				while(transform.childCount > 0)
				{
					// NGUITools.Destroy detaches each child right away, which lets childCount fall
					// and the loop end.
					NGUITools.Destroy(transform.GetChild(0).gameObject);
				}
			}

		}

	}
}
