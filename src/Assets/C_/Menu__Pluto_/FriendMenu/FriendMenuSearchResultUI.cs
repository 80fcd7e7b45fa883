/*
 * Fills a friend-detail panel from values held in a shared FriendMenuData component. Start finds
 * that data object, instantiates the FriendSpriteObj prefab under FriendSearchResultContents as
 * "FriendInfo", and records the starting position of the FriendRANK sprite. Update checks
 * DetailUpdateFlag every frame. When another component sets it, ShowDetail writes the ID, name,
 * comment, rank icon, leader monster icon, level, type, rarity stars, stats and skills into the
 * panel's children, and the flag is then cleared so each request refreshes the panel once.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuSearchResultUI : MonoBehaviour {

		// 表示するフレンドスプライトオブジェクト
		public  GameObject FriendSpriteObj;
		// ステータス画面リセット用
		private Vector3 orgPos;
		private FriendMenuData _friendmenuData;


		//フレンドの情報生成先が変わるので定数って使えないみたい
		private GameObject FriendInfo;

		//Tap技表示用
		private string[] _tapSkillName = new string[] {
			string.Empty,
			"icon_tap_1",
			"icon_tap_2",
			"icon_tap_3",
			"icon_tap_4",
			"icon_tap_5",
			"icon_tap_6",
			"icon_tap_7",
			"icon_tap_8",
			"icon_tap_9"
		};
		
		public enum MonsterType : long
		{
			None = 0,		// なし
			Attack = 1,		// 攻撃
			PhysicalFitness = 2,	// 体力
			combo = 3,		// コンボ
			chain = 4,		// チェイン
			HpAddition = 5,	// 体力倍率
			AtkAddition = 6,	// 攻撃倍率
			Ring = 7,		// リング
			Material = 8,	// 素材
			Normal = 9,		// ノーマル
		};
		
		void Start()
		{
			// Start must run before Update reads _friendmenuData, and the scene needs an active
			// object named FriendMenuData carrying both FriendMenuData and FriendMenuCommon (see
			// ShowDetail).
			_friendmenuData = GameObject.Find ("FriendMenuData").GetComponent<FriendMenuData>();

			GameObject FriendSearchResultContents = GameObject.Find("FriendSearchResultContents");
			FriendInfo = NGUITools.AddChild(FriendSearchResultContents, FriendSpriteObj);
			// The fixed name matters because ShowDetail builds lookup paths such as
			// "FriendInfo/FriendMonsterICN" and "FriendInfo/IconStar1" from it.
			FriendInfo.name = "FriendInfo";//表示する際に。
			
			GameObject Threecard = GameObject.Find ("FriendRANK");
			orgPos = Threecard.transform.localPosition;
			
		}
		
		void Update()
		{
			//親側から表示フラグが送られてきた。
			if (_friendmenuData.DetailUpdateFlag) {
				ShowDetail ();
				// Cleared only after ShowDetail returns, so if ShowDetail throws, the flag stays
				// set and the refresh is attempted again next frame.
				_friendmenuData.DetailUpdateFlag = false;
			}
		}
		//フレンド検索結果から該当フレンドの詳細情報を表示
		private void ShowDetail()
		{
			//IDの表示
			UILabel FriendIDFont = FriendInfo.transform.FindChild("FriendIDFont").GetComponent<UILabel>();
			FriendIDFont.text = _friendmenuData.InfoFriendCode;
			
			//名前の表示
			UILabel FriendNameFont = FriendInfo.transform.FindChild("FriendNameFont").GetComponent<UILabel>();
			FriendNameFont.text = _friendmenuData.InfoFriendName;
			
			//ひとこと（コメント）の表示
			UILabel FriendCommentsFont = FriendInfo.transform.FindChild("FriendCommentsFont").GetComponent<UILabel>();
			FriendCommentsFont.text = _friendmenuData.InfoFriendMessage;
			
			//ランクの表示
			UILabel FriendRankFont = FriendInfo.transform.FindChild("FriendRankFont").GetComponent<UILabel>();
			FriendRankFont.text = _friendmenuData.InfoFriendLevel.ToString();
			
			GameObject FriendRANK = GameObject.Find ("FriendRANK");
			
			UISprite sprRank = FriendRANK.GetComponent<UISprite>();
			int sprid = (int)_friendmenuData.InfoFriendRank;
			//フレンドの階級アイコン
			sprRank.spriteName = GameHelper.GetRankIconName(sprid);
			//画像のサイズを取得して配置の位置をかえる
			UISpriteData atlasSprite = sprRank.GetAtlasSprite();
			
			UIRect widget = sprRank.GetComponent<UIRect>();
			Vector3 tmpSprRank = widget.transform.localPosition;
			// SetRect resizes the widget to the atlas sprite's native size but can also move it,
			// so the position saved just before is restored right after.
			widget.SetRect(0, 0, atlasSprite.width, atlasSprite.height);
			widget.transform.localPosition = tmpSprRank;
			
			//横幅を取得してポジションを調整する。
			//背景の横幅 86からアイコンの横幅を引いて配置位置を右に移動させる
			int PosAdjustX = 86 - atlasSprite.width;
			// Right-aligns the icon inside an 86-wide background: a 60-wide icon gives 86 - 60 =
			// 26, shifting it 26 units right of orgPos, and an icon wider than 86 shifts it left.
			widget.transform.localPosition = new Vector3(orgPos.x + PosAdjustX, orgPos.y, orgPos.z);
			
			
			//モンスターのアイコンを読み込ませる
			GameObject FriendMonsterICN = GameObject.Find (FriendInfo.name + "/FriendMonsterICN");
			FriendMenuCommon _friendmenucommon = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon> ();
			_friendmenucommon.IconChange(_friendmenuData.InfoLeaderMonsterModelId, FriendMonsterICN);
			
			//モンスターの名前を取得
			UILabel LeaderMonName = FriendInfo.transform.FindChild ("FriendMonsterNameFont").GetComponent<UILabel> ();
			LeaderMonName.text = Localized.Text( _friendmenuData.InfoLeaderName);
			
			//レベルとレベルMAXの切り替え
			NumberOfSprites FriendMonsterLevelCount = FriendInfo.transform.FindChild("FriendMonsterLevel").GetComponent<NumberOfSprites>();
			NumberOfSprites FriendMonsterLevelFont = FriendInfo.transform.FindChild("FriendMonsterLevelFont").GetComponent<NumberOfSprites>();
			GameObject FriendMonsterLevelMAX = FriendInfo.transform.FindChild("FriendMonsterLevelMax").gameObject;
			//now_level/max_level
			if(_friendmenuData.InfoLeaderLevel == _friendmenuData.InfoLeaderMaxLevel)
			{
				FriendMonsterLevelFont.text = "Y";
				FriendMonsterLevelFont.Yellow = false;
				FriendMonsterLevelFont.Red = false;
				FriendMonsterLevelFont.Green =false;
				FriendMonsterLevelMAX.SetActive(true);
			}
			else
			{
				FriendMonsterLevelFont.text = "L";
				FriendMonsterLevelFont.Yellow = false;
				FriendMonsterLevelFont.Red = false;
				FriendMonsterLevelFont.Green =false;
				FriendMonsterLevelCount.text = _friendmenuData.InfoLeaderLevel.ToString();
				FriendMonsterLevelCount.Yellow = false;
				FriendMonsterLevelCount.Red = false;
				FriendMonsterLevelCount.Green =false;
				FriendMonsterLevelMAX.SetActive(false);
			}
			
			//タイプの表示
			UILocalize localize_type = FriendInfo.transform.FindChild("FriendMonsterTypeFont").gameObject.GetComponent<UILocalize>();
			gv.MonsterType typ_int = (gv.MonsterType)_friendmenuData.InfoLeaderType;
			if((long)typ_int >= 1L && (long)typ_int <= 10L){
				switch((long)typ_int - 1L)
				{
				case 0:
					localize_type.key = "MO_28";
					break;
				case 1:
					localize_type.key = "MO_29";
					break;
				case 2:
					localize_type.key = "MO_31";
					break;
				case 3:
					localize_type.key = "MO_30";
					break;
				case 4:
					localize_type.key = "MO_68";
					break;
				case 5:
					localize_type.key = "MO_69";
					break;
				case 6:
					localize_type.key = "MO_70";
					break;
				case 7:
					localize_type.key = "MO_71";
					break;
				case 8:
					localize_type.key = "MO_72";
					break;
				case 9:
					localize_type.key = "MO_73";
					break;
				}
			}
			localize_type.value = Localized.Text (localize_type.key);
			
			//レア度の表示
			long rare = _friendmenuData.InfoLeaderRarity;
			GameHelper.Log("rare:" + rare);
			// All nine stars are hidden first so that a lower rarity than the previously shown
			// friend leaves no extra stars lit. The next loop then turns on stars 1 through rare,
			// so rarity 4 lights IconStar1 to IconStar4, and 0 or less lights none. Both paths are
			// resolved from this component's own transform, so FriendInfo must be its direct
			// child.
			for (long i = 1; i <= 9; i++) {
				transform.FindChild(FriendInfo.name + "/IconStar" + i).gameObject.SetActive(false);
			}
			for (long i = 1; i < (rare + 1); i++) {
				transform.FindChild(FriendInfo.name + "/IconStar" + i).gameObject.SetActive(true);
			}
			//ステータス表示
			UILabel HPFont = FriendInfo.transform.FindChild("HpFont").GetComponent<UILabel>();
			HPFont.text = _friendmenuData.InfoLeaderHp.ToString();
			
			UILabel ATKFont = FriendInfo.transform.FindChild("AtkFont").GetComponent<UILabel>();
			ATKFont.text = _friendmenuData.InfoLeaderAtk.ToString();

			//コストの表示
			UILabel COSTFont = FriendInfo.transform.FindChild("CostFont").GetComponent<UILabel>();
			COSTFont.text = _friendmenuData.InfoLeaderCost.ToString();

			//HP加算値の表示
			GameObject HpAddObj = FriendInfo.transform.FindChild("HpAddFont").gameObject;
			// Only a positive bonus is shown, prefixed with a plus: 5 becomes "+5". Zero or a
			// negative value hides the label.
			if (_friendmenuData.InfoLeaderHpAdd > 0L)
			{
				HpAddObj.SetActive(true);
				UILabel HpAddFont = HpAddObj.GetComponent<UILabel>();
				HpAddFont.text = "+" + _friendmenuData.InfoLeaderHpAdd.ToString();
			}
			else
			{
				HpAddObj.gameObject.SetActive(false);
			}

			//攻撃加算値の表示
			GameObject AtkAddObj = FriendInfo.transform.FindChild("AtkAddFont").gameObject;
			if (_friendmenuData.InfoLeaderAtkAdd > 0L)
			{
				AtkAddObj.SetActive(true);
				UILabel AtkAddFont = AtkAddObj.GetComponent<UILabel>();
				AtkAddFont.text = "+" + _friendmenuData.InfoLeaderAtkAdd.ToString();
			}
			else
			{
				AtkAddObj.gameObject.SetActive(false);
			}

			//リーダースキル名の表示
			UILabel LeaderSkillTitleFont = FriendInfo.transform.FindChild("LeaderSkillTitleFont").GetComponent<UILabel>();
			// An empty skill id falls back to the "MO_95" text. The description below uses the
			// same fallback.
			if (_friendmenuData.InfoLeaderAttackSkillId != string.Empty)
			{
				LeaderSkillTitleFont.text = Localized.Text(_friendmenuData.InfoLeaderAttackSkillId);
			}
			else
			{
				LeaderSkillTitleFont.text = Localized.Text("MO_95");
			}

			//リーダースキル説明の表示
			UILabel LeaderSkillExpFont = FriendInfo.transform.FindChild("LeaderSkillExpFont").GetComponent<UILabel>();
			if (_friendmenuData.InfoLeaderAttackDescription != string.Empty)
			{
				// The description key is a format string, filled with the single skill effect
				// value as its argument.
				LeaderSkillExpFont.text = Localized.TextFormat(_friendmenuData.InfoLeaderAttackDescription, new object[] { _friendmenuData.Infoleader_LeaderSkillEffectValue });
			}
			else
			{
				LeaderSkillExpFont.text = Localized.Text("MO_95");
			}

			//Tap技アイコンの表示
			UISprite TapIconSprite = FriendInfo.transform.FindChild("Tapicon").GetComponent<UISprite>();
			GameObject TapIconObj = FriendInfo.transform.FindChild("Tapicon").gameObject;
			// int.Parse throws on text that is not a number. Ids 0 to 9 index _tapSkillName, where
			// 0 yields an empty sprite name, and ids above 9 hide the icon and log the value.
			int tapSkillId = int.Parse(_friendmenuData.Infoleader_tapskill_id);
			if (9 < tapSkillId)
			{
				TapIconObj.SetActive(false);
				GameHelper.Log("TapSkillId Error:" + tapSkillId);
			}
			else
			{
				TapIconSprite.spriteName = _tapSkillName[int.Parse(_friendmenuData.Infoleader_tapskill_id)];
			}
		}
	}
}
