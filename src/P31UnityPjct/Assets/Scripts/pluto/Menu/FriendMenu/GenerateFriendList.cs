/*
 * Builds the in-game friend list. It makes one cell per entry of FriendMenuData.SortFriendList,
 * cloned from CellSpriteObj under this grid object. Each cell is filled with name, message, level,
 * last login, leader icon, rank and a value that depends on SortFlagId. Awake caches the data
 * object and labels; Start calls SortFriendsBase and builds the first cells; later enables call
 * SortFriends. DeleteCell empties the grid, and CreateCell adds cells without removing old ones.
 * After building, the grid is repositioned and the scroll view reset, unless NoResetPositionFlg
 * skips the reset for that one build.
 */
using UnityEngine;
using Pluto;
using Pluto.Model;

namespace Pluto
{
	namespace Menu
	{
		public class GenerateFriendList : MonoBehaviour
		{
			/// <summary>
			/// False until Start has run. It lets OnEnable skip sorting on the first enable, which
			/// Unity calls before Start.
			/// </summary>
			bool FirstCheck;
			public GameObject CellSpriteObj = null; // Cellの雛形
			/// <summary>
			/// Suffix for cell names. It is reset to 0 in each CreateCell, so the cells are named
			/// FriendCell0, FriendCell1 and so on.
			/// </summary>
			int nextId = 0;
			
			//新フレンドメニュー用データ
			FriendMenuData _friendmenuData = null;
			
			
			GameObject grd; // FriendListの親オブジェクト
			
			private UILabel _inGameFriendListNowFont;
			private UILabel _inGameFriendListMaxFont;
			private UILabel _friendInfoFont;
			
			public bool awakeUp;
			
			//MonsterRightIconの表示カウント
			private string[] right_icon_name = {
				string.Empty,
				"icon_powerup_1",
				"icon_powerup_2",
				"icon_powerup_3",
				"icon_powerup_4",
				"icon_fav"
			};
		
			void Awake()
			{
				_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				// Cleared here and in every Update, so sorts run while this list is active act on
				// the friend list rather than the request list.
				_friendmenuData.SortRequestModeFlag = false;
				
				FirstCheck = false;
				
				grd = gameObject; // FriendListInGameGrid
				
				_inGameFriendListNowFont = GameObject.Find("InGameFriendListNowListFont").GetComponent<UILabel>();
				_inGameFriendListMaxFont = GameObject.Find("InGameFriendListMaxListFont").GetComponent<UILabel>();
				_friendInfoFont = GameObject.Find("FriendInfoFont").GetComponent<UILabel>();
			}
			void Start()
			{
				//ソート情報を取得(全量)
				_friendmenuData.SortFriendsBase();
				// Stays hidden until CreateCell decides from the list size whether to show it.
				_friendInfoFont.enabled = false;
				
				FirstCheck = true;
				awakeUp = true;
				//情報を反映
				CreateCell();
			}
			void Update()
			{
				_friendmenuData.SortRequestModeFlag = false;
			}
			void OnEnable()
			{
				_friendInfoFont.enabled = false;
				//落ちないようにOnEnableがFirstCheck確認
				if(FirstCheck)
				{
					// Every enable after the first re-sorts the list with the current settings.
					_friendmenuData.SortFriends();
				}
			}
			
			
			
			
			
			public void DeleteCell()
			{
				//FriendListInGameGridを探す
				GameObject _grd = GameObject.Find("FriendListInGameGrid");
				//FriendListInGameGridのTransform取得
				if(_grd != null)
				{
					Transform _tf = _grd.transform;
					//子オブジェクトがあるかぎり
					while(_tf.childCount > 0)
					{
						// Child 0 is destroyed on each pass, so the loop ends only if this call
						// removes that child from _tf at once.
						NGUITools.Destroy(_tf.GetChild(0).gameObject);
					}
				}
			}
			/// <summary>
			/// Existing cells under the grid are not removed here; DeleteCell does that.
			/// </summary>
			public void CreateCell()
			{
				nextId = 0;
				
				//ソート後のフレンドリストから情報を取得
				long _count = _friendmenuData.SortFriendList.Count;
				// The count appears as the current number beside "/" and the player's friend
				// limit. For example, 12 friends with a limit of 50 read 12 and /50.
				_inGameFriendListNowFont.text = _count.ToString();
				_inGameFriendListMaxFont.text = "/" + UniqueComponent<gv>.Instance.My.MaxFriendCount.ToString();
				GameHelper.Log("friend_num : " + _count);
				//フレンドが1人以上いればFriendInfoFontを非表示
				if(0 < _count)
				{
					_friendInfoFont.enabled = false;
				}
				else
				{
					_friendInfoFont.enabled = true;
				}
				
				//Cell生成ループ
				foreach(Pluto.Model.Friend _friend in _friendmenuData.SortFriendList)
				{
					GameObject obj = (GameObject)Instantiate(CellSpriteObj, Vector3.zero, Quaternion.identity);
					// The cell is parented before its scale is set, so localScale of one is
					// relative to the grid. grd is this same object, so the second parenting keeps
					// the same parent.
					obj.transform.parent = transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.parent = grd.transform; // 親にオブジェクトをくっつける				
					obj.name = "FriendCell"+ nextId; // 子Cellの名前をつける
					nextId++;
					
					// フレンド名の反映
					UILabel _NameFont = obj.transform.Find("FriendListCellNemeFont").GetComponent<UILabel>();
					_NameFont.text = _friend.Name;
					
					// フレンドメッセージの反映
					UILabel _MessageFont = obj.transform.Find("FriendListCellMessageFont").GetComponent<UILabel>();
					_MessageFont.text = _friend.Message;
					
					// レベルの反映
					UILabel _LevelFont = obj.transform.Find("FriendListCellLevelFont").GetComponent<UILabel>();
					_LevelFont.text = _friend.Level.ToString();
					
					// いつ頃ログインしたか表示
					UILabel _LastLoginFont = obj.transform.Find("FriendListCellLastLoginFont").GetComponent<UILabel>();
					_LastLoginFont.text = Localized.AgoFromNow(_friend.LatestDate);
					
					//Iconの反映
					GameObject _IconObj = obj.transform.Find("FriendListCellICN").gameObject;
					FriendMenuCommon _Fmcommon = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon>();
					_Fmcommon.IconChange(_friend.LeaderMonsterModelId,_IconObj);
					
					// ランクの反映
					GameObject _RankObj = obj.transform.Find("FriendListCellRank").gameObject;
					UISprite _RankIcon = _RankObj.GetComponent<UISprite>();
					int _listRankNum = (int)_friend.PartyRank;
					_RankIcon.spriteName = GameHelper.GetRankIconName(_listRankNum);
					// The rank sprite is resized to its atlas size. The local position is saved
					// first and written back, because SetRect also moves the widget.
					UISpriteData _rankData = _RankIcon.GetAtlasSprite();
					UIRect _rankRect = _RankIcon.GetComponent<UIRect>();
					Vector3 _rankPos = _rankRect.transform.localPosition;
					_rankRect.SetRect(0,0,_rankData.width,_rankData.height);
					_rankRect.transform.localPosition = _rankPos;
					
					// RightIconの反映
					GameObject _rightIcon = obj.transform.FindChild("RightIcon").gameObject;
					// LeaderSkillUpCount picks the badge. MonsterIconRightSetSprite applies the
					// clamp.
					MonsterIconRightSetSprite(_rightIcon, (int)_friend.LeaderSkillUpCount);
					
					//数値と文字の反映
					NumberOfSprites _FriendLevelValueFontNumberOfSprites = obj.transform.FindChild("FriendListCellFriendLevelValue").GetComponent<NumberOfSprites>();
					NumberOfSprites _FriendLevelFontNumberOfSprites = obj.transform.FindChild("FriendListCellFriendLevel").GetComponent<NumberOfSprites>();
					//ソートの↑↓のSpriteを表示しない
					GameObject _BlueArrow = obj.transform.FindChild("BlueArrow").gameObject;
					_BlueArrow.SetActive(false);
					
					
					//ソートのフラグで表示を変更
					_FriendLevelValueFontNumberOfSprites.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
					// SortFlagId decides the value on each cell. Cases 0, 1 and 6 show the leader
					// level, or an M/Y pair at max level; 2 shows attack in red, 3 HP in green, 4
					// "S" plus the friend level, 5 a rank letter, and 7 the skill-up count.
					// Outside cases 0, 1 and 6 the small second label is hidden. Each cell is a
					// fresh clone, so hiding it never carries over to the next cell.
					switch(_friendmenuData.SortFlagId)
					{
					//取得日時とリーダーのLv、名前のとき
					case 0://取得日時
					case 1://リーダーのLv
					case 6://リーダーモンス種別
						//リーダーのレベルがマックスであるか
						if(_friend.LeaderLevel == _friend.LeaderMaxLevel)
						{
							_FriendLevelValueFontNumberOfSprites.text = "M";
							_FriendLevelValueFontNumberOfSprites.Yellow = true;
							_FriendLevelValueFontNumberOfSprites.Red = false;
							_FriendLevelValueFontNumberOfSprites.Green = false;
							_FriendLevelFontNumberOfSprites.text = "Y";
							_FriendLevelFontNumberOfSprites.Yellow = true;
							_FriendLevelFontNumberOfSprites.Red = false;
							_FriendLevelFontNumberOfSprites.Green = false;
						}
						else
						{
							_FriendLevelValueFontNumberOfSprites.text = _friend.LeaderLevel.ToString();
							_FriendLevelValueFontNumberOfSprites.Yellow = false;
							_FriendLevelValueFontNumberOfSprites.Red = false;
							_FriendLevelValueFontNumberOfSprites.Green = false;
							_FriendLevelFontNumberOfSprites.text = "L";
							_FriendLevelFontNumberOfSprites.Yellow = false;
							_FriendLevelFontNumberOfSprites.Red = false;
							_FriendLevelFontNumberOfSprites.Green = false;
						}
						
						break;
					//リーダーの攻撃力のとき
					case 2:
						_FriendLevelFontNumberOfSprites.gameObject.SetActive(false);
						_FriendLevelValueFontNumberOfSprites.text = _friend.LeaderAttack.ToString();
						_FriendLevelValueFontNumberOfSprites.Yellow = false;
						_FriendLevelValueFontNumberOfSprites.Red = true;
						_FriendLevelValueFontNumberOfSprites.Green = false;
						break;
					//リーダーのHPのとき
					case 3:
						_FriendLevelFontNumberOfSprites.gameObject.SetActive(false);
						_FriendLevelValueFontNumberOfSprites.text = _friend.LeaderHp.ToString();
						_FriendLevelValueFontNumberOfSprites.Yellow = false;
						_FriendLevelValueFontNumberOfSprites.Red = false;
						_FriendLevelValueFontNumberOfSprites.Green = true;
						_FriendLevelValueFontNumberOfSprites.transform.localScale = new Vector3(0.75f,0.9f,0.9f);
					break;
					//フレンドランクのとき
					case 4:
						_FriendLevelFontNumberOfSprites.gameObject.SetActive(false);
						_FriendLevelValueFontNumberOfSprites.text = "S" + _friend.Level.ToString();
						_FriendLevelValueFontNumberOfSprites.Yellow = false;
						_FriendLevelValueFontNumberOfSprites.Red = false;
						_FriendLevelValueFontNumberOfSprites.Green = false;
						break;
					//リーダーのランクのとき
					case 5:
						string rankNum = string.Empty;
						// Rank numbers 1 to 26 map to letters a to z; for example, PartyRank 3
						// gives index 2 and the letter c. Any rank outside that range leaves the
						// text empty.
						switch(_listRankNum-1)
						{
						case 0:	//ルーキー
							rankNum = "a"; break;
						case 1:	//見習い冒険者
							rankNum = "b"; break;
						case 2:	//一人前の冒険者
							rankNum = "c"; break;
						case 3:	//熟練の冒険者
							rankNum = "d"; break;
						case 4:	//勇敢なる戦士
							rankNum = "e"; break;
						case 5:	//騎士
							rankNum = "f"; break;
						case 6:	//一騎当千の騎士
							rankNum = "g"; break;
						case 7:	//王を守る騎士
							rankNum = "h"; break;
						case 8:	//隻眼の守護騎士
							rankNum = "i"; break;
						case 9:	//王に忠実な騎士
							rankNum = "j"; break;
						case 10:	//勇者
							rankNum = "k"; break;
						case 11:	//光の勇者
							rankNum = "l"; break;
						case 12:	//紅蓮の大勇者
							rankNum = "m"; break;
						case 13:	//伝説の勇者
							rankNum = "n"; break;
						case 14:	//真の勇者
							rankNum = "o"; break;
						case 15:	//魔術師
							rankNum = "p"; break;
						case 16:	//魔導師
							rankNum = "q"; break;
						case 17:	//賢者
							rankNum = "r"; break;
						case 18:	//精霊術師
							rankNum = "s"; break;
						case 19:	//封印術師
							rankNum = "t"; break;
						case 20:	//英雄
							rankNum = "u"; break;
						case 21:	//竜殺し
							rankNum = "v"; break;
						case 22:	//暗黒を打ち払う竜殺し
							rankNum = "w"; break;
						case 23:	//太陽剣団の竜殺し
							rankNum = "x"; break;
						case 24:	//竜を退けるもの
							rankNum = "y"; break;
						case 25:	//勇者の中の勇者
							rankNum = "z"; break;
						}
						_FriendLevelFontNumberOfSprites.gameObject.SetActive(false);
						_FriendLevelValueFontNumberOfSprites.text = rankNum;
						_FriendLevelValueFontNumberOfSprites.Yellow = false;
						_FriendLevelValueFontNumberOfSprites.Red = false;
						_FriendLevelValueFontNumberOfSprites.Green = false;
						break;
					//リーダースキルアップ数のとき
					case 7:
						_FriendLevelFontNumberOfSprites.gameObject.SetActive(false);
						_FriendLevelValueFontNumberOfSprites.text = _friend.LeaderSkillUpCount.ToString();
						_FriendLevelValueFontNumberOfSprites.Yellow = false;
						_FriendLevelValueFontNumberOfSprites.Red = false;
						_FriendLevelValueFontNumberOfSprites.Green = false;
						break;
					}
					
				}
				//グリッドを再配置
				UIGrid a = grd.transform.GetComponent(typeof(UIGrid)) as UIGrid;
				// Reposition lays the new cells out in grid order.
				a.Reposition();
				// NoResetPositionFlg keeps the scroll position for a single build and is always
				// cleared afterwards. The next build resets the position again unless the flag is
				// set anew.
				if(!_friendmenuData.NoResetPositionFlg)
				{
					GameObject.Find("FriendMenu").transform.FindChild("FriendListInGame").transform.FindChild("MainContent").transform.FindChild("FriendListMainPlate").transform.FindChild("FriendListInGameScrollView").GetComponent<UIScrollView>().ResetPosition();
				}
				_friendmenuData.NoResetPositionFlg = false;
			}


			//シーン固有処理
			//-------------------------------------------
			/// <summary>
			/// RightIcon表示
			/// </summary>
			public void MonsterIconRightSetSprite(GameObject icon,int count)
			{
				// Counts of 0 or less hide the badge, and counts above 4 clamp to 4. For example,
				// 7 shows icon_powerup_4 and 2 shows icon_powerup_2.
				if (count>0)
				{
					if(count > 4)
						count=4;
					
					icon.SetActive(true);
					UISprite _icon = icon.GetComponent<UISprite>();
					_icon.spriteName = right_icon_name[count];
				}
				else
				{
					icon.SetActive(false);
				}
			}
			//-------------------------------------------
		}
	}
}
