/*
 * Builds and maintains the scrolling list of incoming friend requests. Awake caches the shared
 * FriendMenuData, the grid's row height and Y position, and labels and buttons found by scene
 * name; Start runs the base sort and later OnEnable calls re-sort. CreateCell instantiates one
 * cell per entry of SortFriendRequestList, names each with its index, and fills its labels, icons
 * and one stat chosen by SortFlagId, then flags a grid reset. LateUpdate shows or hides the info
 * label, empty label, reject and sort buttons and sets the count text every frame.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Network;
namespace Pluto.Menu
{
	public class GenerateFriendRequestList : MonoBehaviour {

		/// <summary>
		/// Stays false until Start has run, so the OnEnable that Unity calls before Start skips the
		/// re-sort and Start's base sort is used instead.
		/// </summary>
		private bool FirstCheck;
		public GameObject CellSpriteObj;
		/// <summary>
		/// Running index of the cell being built; it sets both the cell's vertical slot and the
		/// numeric suffix of its name, which the cell's press handler later parses back into a list
		/// index.
		/// </summary>
		private int nextId = 0;
		private FriendMenuData _friendmenuData;
		private GameObject grd;
		private GameObject _rejectBtn;
		private GameObject _sortBtn;
		private UILabel _friendRequestInfoFont;
		private UILabel _friendRequestNoFont;
		private UILabel _friendRequestListNowFont;
		private bool _isReposition = false;
		private float _cellHeight;
		/// <summary>
		/// Grid Y position captured in Awake; LateUpdate moves the grid back here after a rebuild.
		/// </summary>
		private float _defGridYPos;
		/// <summary>
		/// Indexed by leader skill-up count after clamping to 4, so only entries 1 to 4 are read;
		/// entry 0 is never shown because a count of zero hides the icon.
		/// </summary>
		private string[] right_icon_name = new string[] { string.Empty, "icon_powerup_1", "icon_powerup_2", "icon_powerup_3", "icon_powerup_4", "icon_fav" };

		// Use this for initialization
		void Awake ()
		{
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
			_friendmenuData.SortRequestModeFlag = true;
			FirstCheck = false;
			
			grd = this.gameObject;
			UIGrid uiGrid = grd.transform.GetComponent("UIGrid") as UIGrid;
			_cellHeight = uiGrid.cellHeight;
			_defGridYPos = this.transform.localPosition.y;
			_friendRequestInfoFont = GameObject.Find("FriendRequestInfoFont").GetComponent<UILabel>();
			_friendRequestNoFont = GameObject.Find("FriendRequestNoFont").GetComponent<UILabel>();
			_friendRequestListNowFont = GameObject.Find("FriendRequestListNowFont").GetComponent<UILabel>();
			GameObject obj = GameObject.Find("FriendRequestList").gameObject;
			GameObject cancelBtn = obj.transform.Find("MainCancelBtn").gameObject;
			GameObject sortBtn = obj.transform.Find("MainDispSortBtn").gameObject;
			_rejectBtn = cancelBtn.transform.Find("RejectButton").gameObject;
			_sortBtn = sortBtn.transform.Find("SortButton").gameObject;
		}

		void Start()
		{
			_friendmenuData.SortRequestFriendsBase();
			FirstCheck = true;
		}
		
		void OnEnable()
		{
			if( FirstCheck == true ) {
				_friendmenuData.SortRequestFriends();
			}
			_friendRequestInfoFont.enabled = false;
			_friendRequestNoFont.enabled = false;
		}
		
		void Update()
		{
			// Reasserted every frame, so the flag reads true again on the next frame even if other
			// code clears it.
			_friendmenuData.SortRequestModeFlag = true;
		}
		
		void LateUpdate()
		{
			// Checked in order: while loading, labels and both buttons are hidden; with no
			// requests, only the empty label shows and the count reads 0; otherwise the info label
			// and buttons show and the count comes from the sorted list.
			if (_friendmenuData.FriendRequestLoading == true)
			{
				_friendRequestInfoFont.enabled = false;
				_friendRequestNoFont.enabled = false;
				_rejectBtn.SetActive(false);
				_sortBtn.SetActive(false);
			}
			else if (_friendmenuData.FriendRequestList.Count == 0)
			{
				_friendRequestInfoFont.enabled = false;
				_friendRequestNoFont.enabled = true;
				_rejectBtn.SetActive(false);
				_sortBtn.SetActive(false);
				_friendRequestListNowFont.text = "0";
			}
			else
			{
				_friendRequestInfoFont.enabled = true;
				_friendRequestNoFont.enabled = false;
				_rejectBtn.SetActive(true);
				_sortBtn.SetActive(true);
				_friendRequestListNowFont.text = _friendmenuData.SortFriendRequestList.Count.ToString();
			}

			// One-shot reset requested by CreateCell, so a rebuilt list starts at its saved top
			// position with X and Z set to zero.
			if (this._isReposition)
			{
				this._isReposition = false;
				this.transform.localPosition = new Vector3(0f, this._defGridYPos, 0f);
			}
		}
		
		public void CreateCell()
		{
			// Restarting at zero keeps cell names aligned with SortFriendRequestList indexes;
			// cells already under the grid are not removed here.
			nextId = 0;
			long nowFriendNum = _friendmenuData.SortFriendRequestList.Count;

			if (0 < nowFriendNum)
			{
				_friendRequestInfoFont.enabled = true;
			}
			else
			{
				_friendRequestInfoFont.enabled = false;
			}
			_friendRequestNoFont.enabled = false;
			foreach (RequestFriend friendRequests in _friendmenuData.SortFriendRequestList)
			{
				GameObject cellObj = (GameObject)Instantiate(CellSpriteObj, Vector3.zero, Quaternion.identity);
				cellObj.transform.parent = this.transform;
				cellObj.transform.localScale = Vector3.one;
				// parent object
				cellObj.transform.parent = grd.transform;
				// object name
				cellObj.name = "FriendRequestCell" + nextId;
				// Rows step down by the grid cell height from an offset of 30; for example with a
				// cell height of 100 the third cell (nextId 2) sits at Y = -170.
				cellObj.transform.localPosition = new Vector3(0,-(_cellHeight*nextId)+30,0);
				nextId++;

				UILabel fNamefont = cellObj.transform.Find("FriendListCellNemeFont").GetComponent<UILabel>();
				fNamefont.text = friendRequests.Name;
				
				UILabel fMessageFont = cellObj.transform.Find("FriendListCellMessageFont").GetComponent<UILabel>();
				fMessageFont.text = friendRequests.Message;
				
				UILabel fLevelFont = cellObj.transform.Find("FriendListCellLevelFont").GetComponent<UILabel>();
				fLevelFont.text = friendRequests.Level.ToString();
				
				UILabel fLogInFont = cellObj.transform.Find("FriendListCellLastLoginFont").GetComponent<UILabel>();
				fLogInFont.text = Localized.AgoFromNow(friendRequests.LatestDate);

				GameObject mn = cellObj.transform.Find("FriendListCellICN").gameObject;
				FriendMenuCommon _commonScript = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon>();
				_commonScript.IconChange(friendRequests.LeaderMonsterModelId, mn);
				mn.GetComponent<UIButton>().normalSprite = GameHelper.GenerateMonsterIconName(friendRequests.LeaderMonsterModelId, true);

				GameObject ra = cellObj.transform.Find("FriendListCellRank").gameObject;
				UISprite rnakSpriteTemp = ra.GetComponent<UISprite>();
				int rankId = (int)friendRequests.PartyRank;
				rnakSpriteTemp.spriteName = GameHelper.GetRankIconName(rankId);
				// The rank sprite's rect is resized to the atlas sprite's native width and height;
				// the local position is saved and restored around SetRect so the sprite keeps its
				// place.
				UISpriteData spriteData = rnakSpriteTemp.GetAtlasSprite();
				UIRect rankTempUIRect;
				Vector3 pos;
				rankTempUIRect = rnakSpriteTemp.GetComponent<UIRect>();
				pos = rankTempUIRect.transform.localPosition;
				rankTempUIRect.SetRect(0,0,spriteData.width,spriteData.height);
				rankTempUIRect.transform.localPosition = pos;
				
				GameObject rightIcon = cellObj.transform.FindChild("RightIcon").gameObject;
				MonsterIconRightSetSprite(rightIcon, (int)friendRequests.LeaderSkillUpCount);
					
				NumberOfSprites tempCountSprite = cellObj.transform.FindChild("FriendListCellFriendLevelValue").GetComponent<NumberOfSprites>();
				
				NumberOfSprites tempLabel = cellObj.transform.FindChild("FriendListCellFriendLevel").GetComponent<NumberOfSprites>();
				
				GameObject tempArrowObj = cellObj.transform.FindChild("BlueArrow").gameObject;
				tempArrowObj.SetActive(false);
				// Defaults applied before the switch: the arrow stays hidden and the value uses a
				// 0.9 scale unless case 3 narrows it; a SortFlagId outside 0 to 7 leaves the value
				// and label sprites as the template had them.
				tempCountSprite.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
				switch(_friendmenuData.SortFlagId)
				{
				case 0:
				case 1:
				case 6:
					// Leaders at their maximum level show a yellow "M" with label "Y" instead of
					// the number; otherwise the plain level with label "L".
					if (friendRequests.LeaderLevel == friendRequests.LeaderMaxLevel)
					{
						tempCountSprite.text = "M";
						tempCountSprite.Yellow = true;
						tempCountSprite.Red = false;
						tempCountSprite.Green = false;
						
						tempLabel.text = "Y";
						tempLabel.Yellow = true;
						tempLabel.Red = false;
						tempLabel.Green = false;
					}
					else
					{
						tempCountSprite.text = friendRequests.LeaderLevel.ToString();
						tempCountSprite.Yellow = false;
						tempCountSprite.Red = false;
						tempCountSprite.Green = false;
						
						tempLabel.text = "L";
						tempLabel.Yellow = false;
						tempLabel.Red = false;
						tempLabel.Green = false;
					}
					break;
				case 2:
					tempLabel.gameObject.SetActive(false);
					
					tempCountSprite.text = friendRequests.LeaderAttack.ToString();
					tempCountSprite.Yellow = false;
					tempCountSprite.Red = true;
					tempCountSprite.Green = false;
					break;
				case 3:
					tempLabel.gameObject.SetActive(false);
					// HP uses a narrower X scale of 0.75, unlike the 0.9 set for every other mode.
					tempCountSprite.transform.localScale = new Vector3(0.75f,0.9f,0.9f);
					tempCountSprite.text = friendRequests.LeaderHp.ToString();
					tempCountSprite.Yellow = false;
					tempCountSprite.Red = false;
					tempCountSprite.Green = true;
					break;
				case 4:
					// This mode keeps the label sprite active and prefixes the player's level, not
					// the leader's, with "S".
					tempCountSprite.text = "S" + friendRequests.Level.ToString();
					tempCountSprite.Yellow = false;
					tempCountSprite.Red = false;
					tempCountSprite.Green = false;
					break;
				case 5:
					string textRank = string.Empty;
					// Maps party rank 1 to 26 onto letters a to z, e.g. rank 3 gives index 2 and
					// "c"; any other rank leaves the text empty.
					switch (rankId - 1)
					{
					case 0:
						textRank = "a";
						break;
					case 1:
						textRank = "b";
						break;
					case 2:
						textRank = "c";
						break;
					case 3:
						textRank = "d";
						break;
					case 4:
						textRank = "e";
						break;
					case 5:
						textRank = "f";
						break;
					case 6:
						textRank = "g";
						break;
					case 7:
						textRank = "h";
						break;
					case 8:
						textRank = "i";
						break;
					case 9:
						textRank = "j";
						break;
					case 10:
						textRank = "k";
						break;
					case 11:
						textRank = "l";
						break;
					case 12:
						textRank = "m";
						break;
					case 13:
						textRank = "n";
						break;
					case 14:
						textRank = "o";
						break;
					case 15:
						textRank = "p";
						break;
					case 16:
						textRank = "q";
						break;
					case 17:
						textRank = "r";
						break;
					case 18:
						textRank = "s";
						break;
					case 19:
						textRank = "t";
						break;
					case 20:
						textRank = "u";
						break;
					case 21:
						textRank = "v";
						break;
					case 22:
						textRank = "w";
						break;
					case 23:
						textRank = "x";
						break;
					case 24:
						textRank = "y";
						break;
					case 25:
						textRank = "z";
						break;
					}
					tempLabel.gameObject.SetActive(false);
					
					tempCountSprite.text = textRank;
					tempCountSprite.Yellow = false;
					tempCountSprite.Red = false;
					tempCountSprite.Green = false;
					break;
				case 7:
					tempLabel.gameObject.SetActive(false);

					tempCountSprite.text = friendRequests.LeaderSkillUpCount.ToString();
					tempCountSprite.Yellow = false;
					tempCountSprite.Red = false;
					tempCountSprite.Green = false;
					break;
				}
			}
			_isReposition = true;
		}
		public void MonsterIconRightSetSprite(GameObject icon, int count)
		{
			// Counts above 4 are clamped, so 4 and 9 both pick entry 4.
			if (count > 0){
				if ( count > 4) {
					count = 4;
				}
				icon.SetActive(true);
				UISprite sp = icon.GetComponent<UISprite>();
				sp.spriteName = right_icon_name[count];
			}
			else {
				icon.SetActive(false);
			}
		}

		public void MonsterIconLockedSetSprite(GameObject icon, Pluto.Model.Monster monster)
		{
			icon.SetActive(monster.Locked);
		}
	}
}
