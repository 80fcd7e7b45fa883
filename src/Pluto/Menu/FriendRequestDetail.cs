/*
 * Shows the details of one friend request in a Unity menu whose data lives in a shared
 * FriendMenuData component. Awake looks up and caches the request-count labels. Start creates the
 * FriendInfo panel from a prefab and records where the rank icon sits. Update calls ShowDetail
 * only when another component sets DetailUpdateFlag, then clears the flag, so the panel redraws
 * once per request. ShowDetail copies every field from FriendMenuData into the panel's labels,
 * sprites and star icons, so Awake and Start must have run before it.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendRequestDetail : MonoBehaviour 
	{
		// リーダーのタイプ
		public enum MonsterType : long
		{
			/*-------------------------------------------------------
			// 初期値
			-------------------------------------------------------*/
			None			= 0,

			/*-------------------------------------------------------
			// 属性タイプ
			-------------------------------------------------------*/
			Attack			= 1,
			PhysicalFitness = 2,
			combo			= 3,
			chain			= 4,
			HpAddition		= 5,
			AtkAddition		= 6,
			Ring			= 7,
			Material		= 8,
			Normal			= 9
		}


		/// <summary>
		/// Prefab that Start copies into FriendRequestDetailContents to build the detail panel.
		/// </summary>
		public GameObject FriendSpriteObj;
		/// <summary>
		/// The panel created in Start. ShowDetail finds all of its child labels through this
		/// object, so ShowDetail needs Start to have run first.
		/// </summary>
		private GameObject FriendInfo;

		/// <summary>
		/// フレンド共通データ
		/// </summary>
		private FriendMenuData _friendmenuData;

		GameObject _friendRequestListNum;
		UILabel _friendRequestListNowFont;
		UILabel _friendRequestListMaxFont;
		GameObject _friendRequestListNowObj;

		/// <summary>
		/// Local position of the current-count label as the scene places it. ShowDetail moves the
		/// label left from here and never from its last position, so repeated redraws do not add
		/// up.
		/// </summary>
		Vector3 basePos;
		/// <summary>
		/// Position of the rank icon when Start runs. ShowDetail measures the icon's right-aligned
		/// x from this point.
		/// </summary>
		Vector3 orgPos;

		/// <summary>
		/// tap skill name
		/// </summary>
		string[] _tapSkillName = new string[] {
			string.Empty,	// 0
			"icon_tap_1",	// 1
			"icon_tap_2",	// 2
			"icon_tap_3",	// 3
			"icon_tap_4",	// 4
			"icon_tap_5",	// 5
			"icon_tap_6",	// 6
			"icon_tap_7",	// 7
			"icon_tap_8",	// 8
			"icon_tap_9",	// 9

		};

		void Awake(){
			// フレンド共通データ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
			// Each FindChild call names an exact child in the hierarchy. If any child is renamed
			// or missing, the lookup fails here and the rest of Awake does not run.
			_friendRequestListNum = GameObject.Find("FriendRequestDetail").transform.FindChild("MainContent").transform.
				FindChild("FriendRequestListFrame").transform.FindChild("FriendRequestListNum").gameObject;
			_friendRequestListNowFont = _friendRequestListNum.transform.FindChild("FriendRequestListNowFont").GetComponent<UILabel>();
			_friendRequestListMaxFont = _friendRequestListNum.transform.FindChild("FriendRequestListMaxFont").GetComponent<UILabel>();
			_friendRequestListNowObj = _friendRequestListNum.transform.FindChild("FriendRequestListNowFont").gameObject;
			basePos = _friendRequestListNowObj.transform.localPosition;
		}

		void Start () 
		{
			GameObject FriendRequestDetailContents = GameObject.Find("FriendRequestDetailContents");
			FriendInfo = NGUITools.AddChild(FriendRequestDetailContents,FriendSpriteObj);
			FriendInfo.name = "FriendInfo";

			// Places the new panel 110 units above the centre of its parent.
			FriendInfo.transform.localPosition = new Vector3(0f,110f,0f);

			GameObject rank_obj =  GameObject.Find ("FriendRANK");
			orgPos = rank_obj.transform.localPosition;

		}

		void Update () 
		{

			if(_friendmenuData.DetailUpdateFlag == true){
				ShowDetail();

				// Clearing the flag after drawing means the next draw happens only when the flag
				// is set again.
				_friendmenuData.DetailUpdateFlag = false;
			}
		}
		/// <summary>
		/// フレンド詳細
		/// </summary>
		private void ShowDetail(){

			// The "now" count is the length of the sorted request list, not a value read from the
			// server.
			long SortFriendRequestListCount =  _friendmenuData.SortFriendRequestList.Count;

			_friendRequestListNowFont.text = SortFriendRequestListCount.ToString();
			_friendRequestListMaxFont.text = "/"+UniqueComponent<gv>.Instance.Config.MaxRequestFriendCount;

			float basePosX = basePos.x;
			float basePosY = basePos.y;
			float basePosZ = basePos.z;

			// Moves the current count 20 units left for each character the "/max" text has beyond
			// two. For example, "/50" has 3 characters, so it goes to basePos.x - 20. Texts of 5
			// or more characters all use the 60 shift.
			if(_friendRequestListMaxFont.text.Length==2){
				_friendRequestListNowObj.transform.localPosition = new Vector3(basePosX,basePosY,basePosZ);
			}else if(_friendRequestListMaxFont.text.Length==3){
				_friendRequestListNowObj.transform.localPosition = new Vector3(basePosX-20,basePosY,basePosZ);
			}else if(_friendRequestListMaxFont.text.Length==4){
				_friendRequestListNowObj.transform.localPosition = new Vector3(basePosX-40,basePosY,basePosZ);
			}else{
				_friendRequestListNowObj.transform.localPosition = new Vector3(basePosX-60,basePosY,basePosZ);
			}

			//フレンドコード
			UILabel FriendCode = FriendInfo.transform.FindChild("FriendIDFont").GetComponent<UILabel>();
			FriendCode.text = _friendmenuData.InfoFriendCode;
			//ニックネーム
			UILabel FriendName = FriendInfo.transform.FindChild("FriendNameFont").GetComponent<UILabel>();
			FriendName.text = _friendmenuData.InfoFriendName;
			//ひとこと
			UILabel FriendMessage = FriendInfo.transform.FindChild("FriendCommentsFont").GetComponent<UILabel>();
			FriendMessage.text = _friendmenuData.InfoFriendMessage;
			//ランク
			UILabel FriendRank = FriendInfo.transform.FindChild("FriendRankFont").GetComponent<UILabel>();
			// The label shows InfoFriendLevel, while the rank sprite below uses InfoFriendRank.
			FriendRank.text = "" + _friendmenuData.InfoFriendLevel;

			GameObject rank_obj =  GameObject.Find ("FriendRANK");
			UISprite rankspr = rank_obj.GetComponent<UISprite>();
			int rankId	= (int)_friendmenuData.InfoFriendRank;

			rankspr.spriteName = GameHelper.GetRankIconName( rankId );
			
			// スプライトのサイズを取得して調整
			UISpriteData sprData = rankspr.GetAtlasSprite();
			
			// 現在のTransform
			UIRect uiRect = rankspr.GetComponent<UIRect>();
			Vector3 pos = uiRect.transform.localPosition;
			// SetRect resizes the widget to the atlas sprite's own pixel size but also moves it.
			// That is why the position is saved before and written back after.
			uiRect.SetRect(0,0,sprData.width,sprData.height);
			uiRect.transform.localPosition = pos;
			// Keeps the icon's right edge fixed for an 86-wide slot. For example, a sprite 60 wide
			// is placed 26 units to the right of orgPos.x.
			int rankSprSize = 86 - sprData.width;
			uiRect.transform.localPosition = new Vector3 (orgPos.x + rankSprSize, orgPos.y, orgPos.z);

			// Finds the leader icon by its path under the panel, then IconChange swaps in the icon
			// for the leader's model id.
			GameObject leaderMonster = GameObject.Find(FriendInfo.name + "/FriendMonsterICN");
			FriendMenuCommon mansmenu = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon>();
			mansmenu.IconChange(_friendmenuData.InfoLeaderMonsterModelId,leaderMonster);
			//リーダーモンスター名
			UILabel FriendMonsterName = FriendInfo.transform.FindChild("FriendMonsterNameFont").GetComponent<UILabel>();
			FriendMonsterName.text = Localized.Text(_friendmenuData.InfoLeaderName);
			//リーダーモンスターレベル（最大値設定）
			NumberOfSprites FriendMonsterLevel = FriendInfo.transform.FindChild("FriendMonsterLevel").GetComponent<NumberOfSprites>();
			NumberOfSprites FriendMonsterLevelMax = FriendInfo.transform.FindChild("FriendMonsterLevelMax").GetComponent<NumberOfSprites>();
			NumberOfSprites FriendMonsterLevelFont = FriendInfo.transform.FindChild("FriendMonsterLevelFont").GetComponent<NumberOfSprites>();

			// At max level, the level-number object is hidden and the max object is shown. The
			// prefix label is set to "Y" and tinted yellow. Below max, the numeric level is shown
			// with the prefix "L" and all colour flags are cleared.
			if(_friendmenuData.InfoLeaderLevel == _friendmenuData.InfoLeaderMaxLevel){
				FriendMonsterLevelFont.text = "Y";
				FriendMonsterLevelFont.Yellow = true;
				FriendMonsterLevelFont.Red = false;
				FriendMonsterLevelFont.Green = false;

				FriendMonsterLevel.gameObject.SetActive(false);
				FriendMonsterLevelMax.gameObject.SetActive(true);
			}else{
				FriendMonsterLevel.text = "" + _friendmenuData.InfoLeaderLevel;
				FriendMonsterLevel.Yellow = false;
				FriendMonsterLevel.Red = false;
				FriendMonsterLevel.Green = false;

				FriendMonsterLevelFont.text = "L";
				FriendMonsterLevelFont.Yellow = false;
				FriendMonsterLevelFont.Red = false;
				FriendMonsterLevelFont.Green = false;

				FriendMonsterLevel.gameObject.SetActive(true);
				FriendMonsterLevelMax.gameObject.SetActive(false);
			}
			//リーダーモンスターレア
			long InfoLeaderRarityLevelFont = _friendmenuData.InfoLeaderRarity;
			GameHelper.Log("rare:"+InfoLeaderRarityLevelFont);
			
			// Hides all nine star icons first, so that stars from an earlier, rarer leader do not
			// stay visible.
			for (long i = 1; i <= 9; ++i){
				transform.FindChild ( FriendInfo.name + "/IconStar" + i.ToString ()).gameObject.SetActive (false);
			}
			
			// Shows stars 1 through the rarity. For example, rarity 3 turns on IconStar1 to
			// IconStar3. Rarity 0 or less shows none.
			for (long i = 1; i < InfoLeaderRarityLevelFont + 1; ++i){
				transform.FindChild ( FriendInfo.name + "/IconStar" + i.ToString ()).gameObject.SetActive (true);
			}

			//リーダーモンスタータイプラベル
			UILocalize FriendMonsterType = FriendInfo.transform.FindChild("FriendMonsterTypeFont").gameObject.GetComponent<UILocalize>();
			MonsterType type =(MonsterType)_friendmenuData.InfoLeaderType;
			// Only types from 1 to 10 change the localize key. Any other value leaves the key as
			// it was, and that earlier text is shown again.
			if(type >= MonsterType.Attack && type <= MonsterType.Normal + 1 ){
				// Subtracting one moves the enum onto zero-based cases. For example, Attack (1)
				// becomes case 0, which gives "MO_28". Cases 2 and 3 map to "MO_31" and "MO_30",
				// not in the order of the numbers.
				switch((int)(type - 1)){
				case 0:
					FriendMonsterType.key = "MO_28";
					break;
				case 1:
					FriendMonsterType.key = "MO_29";
					break;
				case 2:
					FriendMonsterType.key = "MO_31";
					break;
				case 3:
					FriendMonsterType.key = "MO_30";
					break;
				case 4:
					FriendMonsterType.key = "MO_68";
					break;
				case 5:
					FriendMonsterType.key = "MO_69";
					break;
				case 6:
					FriendMonsterType.key = "MO_70";
					break;
				case 7:
					FriendMonsterType.key = "MO_71";
					break;
				case 8:
					FriendMonsterType.key = "MO_72";
					break;
				case 9:
					FriendMonsterType.key = "MO_73";
					break;
				default:
					break;
				}
			}

			// Sets the displayed value right away from the chosen key.
			FriendMonsterType.value = Localized.Text(FriendMonsterType.key);
			//ステータス
			UILabel FriendHp = FriendInfo.transform.FindChild("HpFont").GetComponent<UILabel>();
			FriendHp.text = _friendmenuData.InfoLeaderHp.ToString();

			UILabel FriendAtk = FriendInfo.transform.FindChild("AtkFont").GetComponent<UILabel>();
			FriendAtk.text = _friendmenuData.InfoLeaderAtk.ToString();

			GameObject FriendHpAdd = FriendInfo.transform.FindChild("HpAddFont").gameObject;
			// The bonus label appears only for a positive bonus, written with a leading "+". A
			// zero or negative bonus hides it.
			if(_friendmenuData.InfoLeaderHpAdd >0){
				FriendHpAdd.SetActive(true);
				UILabel FriendHpAddLabel = FriendHpAdd.GetComponent<UILabel>();
				FriendHpAddLabel.text = "+" + _friendmenuData.InfoLeaderHpAdd.ToString();
			}else{
				FriendHpAdd.gameObject.SetActive(false);
			}

			GameObject FriendAtkAdd = FriendInfo.transform.FindChild("AtkAddFont").gameObject;
			if(_friendmenuData.InfoLeaderAtkAdd >0){
				FriendAtkAdd.SetActive(true);
				UILabel FriendAtkAddLabel = FriendAtkAdd.GetComponent<UILabel>();
				FriendAtkAddLabel.text = "+" + _friendmenuData.InfoLeaderAtkAdd.ToString();
			}else{
				FriendAtkAdd.gameObject.SetActive(false);
			}

			UILabel FriendCost = FriendInfo.transform.FindChild("CostFont").GetComponent<UILabel>();
			FriendCost.text = _friendmenuData.InfoLeaderCost.ToString();
			//リーダースキルエフェクト
			UILabel FriendSkillTitle = FriendInfo.transform.FindChild("LeaderSkillTitleFont").GetComponent<UILabel>();
			// An empty skill id or description shows the text for key "MO_95" in place of the
			// skill.
			if(_friendmenuData.InfoLeaderAttackSkillId != string.Empty){
				FriendSkillTitle.text = Localized.Text(_friendmenuData.InfoLeaderAttackSkillId);
			}else{
				FriendSkillTitle.text = Localized.Text("MO_95");
			}
			UILabel FriendSkillExp = FriendInfo.transform.FindChild("LeaderSkillExpFont").GetComponent<UILabel>();
			if(_friendmenuData.InfoLeaderAttackDescription != string.Empty){
				// The description is a format string, and the leader-skill effect value is filled
				// into it.
				FriendSkillExp.text = Localized.TextFormat( _friendmenuData.InfoLeaderAttackDescription , _friendmenuData.Infoleader_LeaderSkillEffectValue);
			}else{
				FriendSkillExp.text = Localized.Text("MO_95");
			}

			// Tapスキル
			UISprite TapSkillSp = FriendInfo.transform.FindChild("Tapicon").GetComponent<UISprite>();
			GameObject TapSkillObj = FriendInfo.transform.FindChild("Tapicon").gameObject;
			
			// int.Parse throws a FormatException if the tap skill id is not numeric text.
			int InfoTapSkillIndex = int.Parse(_friendmenuData.Infoleader_tapskill_id);
			
			// Ids above 9 have no entry in _tapSkillName, so the icon is hidden and the id is
			// logged. Ids 0 to 9 pick their sprite by index, and 0 gives the empty name.
			if(9 < InfoTapSkillIndex){
				TapSkillObj.SetActive(false);
				GameHelper.Log("TapSkillId Error:"+InfoTapSkillIndex);
			}else{
				TapSkillSp.spriteName = _tapSkillName[int.Parse(_friendmenuData.Infoleader_tapskill_id)];
			}
		}
	}
}
