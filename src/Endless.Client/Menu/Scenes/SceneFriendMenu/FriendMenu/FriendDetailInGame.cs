/*
 * Fills a friend's detail panel in the friend menu from the shared FriendMenuData component. Awake
 * finds the friend-count labels and records where the count label starts. Start clones the
 * FriendSpriteObj prefab under FriendDetailInGameContents and records FriendRANK's starting
 * position. Update checks DetailUpdateFlag each frame; when it is set, ShowDetail copies the
 * current Info* values into labels, sprites, star icons, type text, stats, skills and the tap
 * icon, and then the flag is cleared. Unity's call order (Awake, then Start, then Update) ensures
 * FriendInfo exists before ShowDetail uses it.
 */
using UnityEngine;
using Pluto;
using Pluto.Menu;

namespace Pluto.Menu
{
	/// <summary>
	/// フレンドリーダーの詳細
	/// </summary>
	public class FriendDetailInGame : MonoBehaviour
	{
		public enum MonsterType : long
		{
			/// 何もない（空文字列も含む）
			None = 0,
			/// 攻撃力
			Attack = 1,
			/// 体力
			PhysicalFitness = 2,
			/// コンビネーション
			combo = 3,
			/// チェイン
			chain = 4,
			/// HP上昇
			HpAddition = 5,
			/// ATK上昇
			AtkAddition = 6,
			/// リンク（リング）
			Ring = 7,
			/// 素材
			Material = 8,
			/// 通常
			Normal = 9,
		}

		/// <summary>
		/// リーダーキャラ画像を入れるためのオブジェクト
		/// </summary>
		public GameObject FriendSpriteObj;

		/// <summary>
		/// リーダーキャラ画像が入るためのオブジェクト
		/// </summary>
		private GameObject FriendInfo;

		//フリーモンスター情報のデータ
		FriendMenuData _friendmenuData = null;

		/// <summary>
		/// 一覧最大数を表示するためのオブジェクト
		/// </summary>
		private GameObject _friendRequestListNum;

		/// <summary>
		/// 一覧現在数の数字を入れるためのフォント
		/// </summary>
		private UILabel _friendRequestListNowFont;

		/// <summary>
		/// 一覧最大数の数字を入れるためのフォント
		/// </summary>
		private UILabel _friendRequestListMaxFont;

		/// <summary>
		/// 一覧最大数を表示するためのオブジェクト
		/// </summary>
		private GameObject _friendRequestListNowObj;

		//初期位置
		Vector3 basePos;

		/// <summary>
		/// タップスキルのspritenameの参照用
		/// </summary>
		string[] _tapSkillName = new string[]
		{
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

        /// <summary>
        /// Set to SortFriendList.Count on each ShowDetail call and shown as the current number of
        /// friends.
        /// </summary>
        long friend_num;

		/// <summary>
		/// Every object is found by its absolute name or child name, so a renamed or missing object
		/// makes FindChild or GetComponent fail here. basePos is read only once, so the count-label
		/// shifts in ShowDetail are measured from the original spot and do not add up across calls.
		/// </summary>
		void Awake()
		{
			//フリーモンスター情報のデータ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();			
			//オブジェクト取得
            _friendRequestListNum = GameObject.Find("FriendDetailInGame").transform.FindChild("MainContent").transform.FindChild("FriendListFrame").transform.FindChild("InGameFriendList").gameObject;
			//フォント変数設定
            _friendRequestListNowFont = _friendRequestListNum.transform.FindChild("InGameFriendListNowFont").GetComponent<UILabel>();
            _friendRequestListMaxFont = _friendRequestListNum.transform.FindChild("InGameFriendListMaxFont").GetComponent<UILabel>();
			//オブジェクト変数設定
            _friendRequestListNowObj = _friendRequestListNum.transform.FindChild("InGameFriendListNowFont").gameObject;
            //各オブジェクトの元座標を取得しておく
            basePos = _friendRequestListNowObj.transform.localPosition;
		}

		/// <summary>
		/// FriendInfo is created here, and ShowDetail is reached only through Update, which runs
		/// after Start. The name "FriendInfo" set on the clone is also used later as a path prefix
		/// for lookups.
		/// </summary>
		void Start()
		{
			//リーダー情報オブジェクト
            GameObject friendDetailInGameContents = GameObject.Find("FriendDetailInGameContents");
            //プレハブを複製
            FriendInfo = NGUITools.AddChild(friendDetailInGameContents, this.FriendSpriteObj);
			//名前を付けておく
			FriendInfo.name = "FriendInfo";
			//表示位置を設定（仮）
            FriendInfo.transform.localPosition = new Vector3(-80.0f, -200.0f, 0.0f);

            GameObject friendRANKObject = GameObject.Find("FriendRANK");
			// This position is recorded before ShowDetail moves the icon, so each call offsets
			// from the original x and does not drift.
			orgPos = friendRANKObject.transform.localPosition;
        }

        /// <summary>
        /// The ShowDetail method declares a local orgPos copied from basePos; this field is reached
        /// there only as this.orgPos for the popularity icon.
        /// </summary>
        Vector3 orgPos;

        /// <summary>
        /// The flag is cleared only after ShowDetail returns. One setting of the flag gives one
        /// redraw, and an exception inside ShowDetail leaves the flag set, so ShowDetail runs again
        /// on the next frame.
        /// </summary>
        void Update()
		{
			//詳細情報の表示すべきの場合
			if (_friendmenuData.DetailUpdateFlag == true)
			{
				//表示メソッド呼び出し
				ShowDetail();
				//表示すべきフラグ処理
				_friendmenuData.DetailUpdateFlag = false;
			}
		}

		/// <summary>
		/// 詳細情報を表示します
		/// </summary>
		private void ShowDetail()
		{
			//フレンド数を取得(自分)
			this.friend_num = _friendmenuData.SortFriendList.Count;
			GameHelper.Log("friend_num : " + friend_num);
			//フォントのフォントをリストサイズと同じに
			this._friendRequestListNowFont.text = this.friend_num.ToString();
			//リストサイズをフレンド上限値と同じに
			this._friendRequestListMaxFont.text = "/" + UniqueComponent<gv>.Instance.My.MaxFriendCount.ToString();

			//桁数に応じて表示位置をずらしておく
			Vector3 orgPos = this.basePos;
			// The max text includes the leading "/". "/9" has length 2 and stays at basePos, "/50"
			// moves the current count 20 to the left, "/100" moves it 40, and anything longer
			// moves it 60, so each extra digit moves it 20 further left.
			if (this._friendRequestListMaxFont.text.Length == 2)
			{
				this._friendRequestListNowObj.transform.localPosition = new Vector3(orgPos.x, orgPos.y, orgPos.z);
			}
			else if (this._friendRequestListMaxFont.text.Length == 3)
			{
				this._friendRequestListNowObj.transform.localPosition = new Vector3(orgPos.x - 20, orgPos.y, orgPos.z);
			}
			else if (this._friendRequestListMaxFont.text.Length == 4)
			{
				this._friendRequestListNowObj.transform.localPosition = new Vector3(orgPos.x - 40, orgPos.y, orgPos.z);
			}
			else
			{
				this._friendRequestListNowObj.transform.localPosition = new Vector3(orgPos.x - 60, orgPos.y, orgPos.z);
			}
			

			//フレンドID
			UILabel FriendIDLabel = this.FriendInfo.transform.FindChild("FriendIDFont").GetComponent<UILabel>();
			// The ID, name, comment and rank labels below are each found by child name under
			// FriendInfo on every call and receive the stored value unchanged.
			FriendIDLabel.text = this._friendmenuData.InfoFriendCode;

			//フレンド名
			UILabel FriendNameLabel = this.FriendInfo.transform.FindChild("FriendNameFont").GetComponent<UILabel>();
			FriendNameLabel.text = this._friendmenuData.InfoFriendName;

			//フレンドコメント
			UILabel MessageLabel = this.FriendInfo.transform.FindChild("FriendCommentsFont").GetComponent<UILabel>();
			MessageLabel.text = this._friendmenuData.InfoFriendMessage;

			//フレンドランク
			UILabel RankLabel = this.FriendInfo.transform.FindChild("FriendRankFont").GetComponent<UILabel>();
			RankLabel.text = this._friendmenuData.InfoFriendLevel.ToString();

			//フレンドの人気アイコン
			GameObject FriendRank = GameObject.Find("FriendRANK");
			UISprite popSprite = FriendRank.GetComponent<UISprite>();
			int rank = (int)this._friendmenuData.InfoFriendRank;
			// The sprite is picked from the integer rank. Its rect is then resized to the atlas
			// sprite's own width and height.
			popSprite.spriteName = GameHelper.GetRankIconName(rank);
			UISpriteData data = popSprite.GetAtlasSprite();
			UIRect rect = popSprite.GetComponent<UIRect>();
			// The position is saved before SetRect and restored after it, so that resizing alone
			// does not move the icon.
			Vector3 baseRankPos = rect.transform.localPosition;
			rect.SetRect(0.0f, 0.0f, data.width, data.height);
			rect.transform.localPosition = baseRankPos;
			// This aligns the icon's right edge to a fixed width of 86. For example, a 60-wide
			// sprite gives 86 - 60 = 26, so it sits at orgPos.x + 26.
			int width = 86 - data.width;
			rect.transform.localPosition = new Vector3(this.orgPos.x + width, this.orgPos.y, this.orgPos.z);

			//リーダーモンスター画像
			GameObject LeaderICN = GameObject.Find(this.FriendInfo.name + "/FriendMonsterICN");
			FriendMenuCommon monsterIcon = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon>();
			monsterIcon.IconChange(this._friendmenuData.InfoLeaderMonsterModelId, LeaderICN);

			//リーダー名
			UILabel LeaderNameLabel = this.FriendInfo.transform.FindChild("FriendMonsterNameFont").GetComponent<UILabel>();
			// The stored leader name is a localization key, so it is passed through
			// Localized.Text.
			LeaderNameLabel.text = Localized.Text(this._friendmenuData.InfoLeaderName);
            
            NumberOfSprites Level = this.FriendInfo.transform.FindChild("FriendMonsterLevel").GetComponent<NumberOfSprites>();
            NumberOfSprites MaxLevel = this.FriendInfo.transform.FindChild("FriendMonsterLevelMax").GetComponent<NumberOfSprites>();
            NumberOfSprites titleText = this.FriendInfo.transform.FindChild("FriendMonsterLevelFont").GetComponent<NumberOfSprites>();

            //レベルは最大レベルに一致すると MAX 表示とします
            if(this._friendmenuData.InfoLeaderLevel == this._friendmenuData.InfoLeaderMaxLevel)
            {
                titleText.text = "Y";
                titleText.Yellow = true;
                titleText.Red = false;
                titleText.Green = false;
                Level.gameObject.SetActive(false);
                MaxLevel.gameObject.SetActive(true);
            }
            else
            {
                Level.text = this._friendmenuData.InfoLeaderLevel.ToString();
                Level.Yellow = false;
                Level.Red = false;
                Level.Green = false;
                titleText.text = "L";
                titleText.Yellow = false;
                titleText.Red = false;
                titleText.Green = false;
                Level.gameObject.SetActive(true);
                MaxLevel.gameObject.SetActive(false);
            }            

			//各レアリティ表示（一旦全て非表示にした後対象のみ表示）
			long rare = this._friendmenuData.InfoLeaderRarity;
			GameHelper.Log("rare:" + rare);

			// All nine stars are hidden first, so a star left on from an earlier friend with
			// higher rarity does not stay visible. The paths are resolved under this component's
			// transform.
			for (long i = 1; i <= 9; i++) { base.transform.FindChild(FriendInfo.name + "/IconStar" + i).gameObject.SetActive(false); }

			// Turns on IconStar1 through IconStar{rare}. For example, rare = 4 shows stars 1 to 4,
			// and a rarity of 0 or less shows none.
			for (long i = 1; i < rare + 1; i++) { base.transform.FindChild(FriendInfo.name + "/IconStar" + i).gameObject.SetActive(true); }

			//タップスキル・リーダーモンスターの表示文言
			UILocalize localTypeText =
				this.FriendInfo.transform.FindChild("FriendMonsterTypeFont").gameObject.GetComponent<UILocalize>();
			// The stored long is cast to gv.MonsterType; the switch below tests gv.MonsterType
			// values.
			gv.MonsterType type = (gv.MonsterType)this._friendmenuData.InfoLeaderType;

			//属性判定
			if ((type >= gv.MonsterType.Attack) && (type <= gv.MonsterType.Normal))
			{
				switch(type)
				{
					case gv.MonsterType.Attack:
					{
						localTypeText.key = "MO_28";
					}
					break;
					case gv.MonsterType.PhysicalFitness:
					{
						localTypeText.key = "MO_29";
					}
					break;
					case gv.MonsterType.combo:
					{
						localTypeText.key = "MO_31";
					}
					break;
					case gv.MonsterType.chain:
					{
						localTypeText.key = "MO_30";
					}
					break;
					case gv.MonsterType.HpAddition:
					{
						localTypeText.key = "MO_68";
					}
					break;
					case gv.MonsterType.AtkAddition:
					{
						localTypeText.key = "MO_69";
					}
					break;
					case gv.MonsterType.HpAndAtkAddition:
					{
						localTypeText.key = "MO_70";
					}
					break;
					case gv.MonsterType.Ring:
					{
						localTypeText.key = "MO_71";
					}
					break;
					case gv.MonsterType.Material:
					{
						localTypeText.key = "MO_72";
					}
					break;
					case gv.MonsterType.Normal:
					{
						localTypeText.key = "MO_73";
					}
					break;
				}
			}
			// The value is resolved again from the key on every call, even when the switch did not
			// change the key.
			localTypeText.value = Localized.Text(localTypeText.key);

			//リーダーモンスターのステータス

			//Hpの表示
			UILabel HpLabel = this.FriendInfo.transform.FindChild("HpFont").GetComponent<UILabel>();
			// The base HP and ATK are shown as plain numbers. The bonus labels below appear with a
			// "+" only when the bonus is above zero and are hidden when it is zero or negative.
			HpLabel.text = this._friendmenuData.InfoLeaderHp.ToString();
			
			//Atkの表示
			UILabel AtkLabel = this.FriendInfo.transform.FindChild("AtkFont").GetComponent<UILabel>();
			AtkLabel.text = this._friendmenuData.InfoLeaderAtk.ToString();


				//HP上昇
				UILabel HpAddLabel = this.FriendInfo.transform.FindChild("HpAddFont").GetComponent<UILabel>();
				//上昇値が0より大きい場合のみ文字列を表示する
				if (this._friendmenuData.InfoLeaderHpAdd > 0)
				{
					HpAddLabel.gameObject.SetActive (true);				

					HpAddLabel.text = "+" + this._friendmenuData.InfoLeaderHpAdd.ToString();
				}
				else
				{
					HpAddLabel.gameObject.SetActive (false);
				}
			
				//ATK上昇
				UILabel AtkAddLabel = this.FriendInfo.transform.FindChild("AtkAddFont").GetComponent<UILabel>();
				//上昇値が0より大きい場合のみ文字列を表示する
				if (this._friendmenuData.InfoLeaderAtkAdd > 0)
				{
					AtkAddLabel.gameObject.SetActive (true);		

					AtkAddLabel.text = "+" + this._friendmenuData.InfoLeaderAtkAdd.ToString();
				}
				else
				{
					AtkAddLabel.gameObject.SetActive (false);
				}
			
			//コスト
			UILabel CostLabel = this.FriendInfo.transform.FindChild("CostFont").GetComponent<UILabel>();
			CostLabel.text = this._friendmenuData.InfoLeaderCost.ToString();

			//リーダースキル
			UILabel LeaderSkillName = this.FriendInfo.transform.FindChild("LeaderSkillTitleFont").GetComponent<UILabel>();
			// A non-empty skill ID is treated as a localization key. An empty ID shows the text
			// for key MO_95. A null ID is not equal to string.Empty, so it takes the first branch.
			if (this._friendmenuData.InfoLeaderAttackSkillId != string.Empty)
			{
				LeaderSkillName.text = Localized.Text(this._friendmenuData.InfoLeaderAttackSkillId);
			}
			else
			{
                LeaderSkillName.text = Localized.Text("MO_95");
			}

			//リーダースキル説明
			UILabel LeaderSkillDescription = this.FriendInfo.transform.FindChild("LeaderSkillExpFont").GetComponent<UILabel>();
			if (this._friendmenuData.InfoLeaderAttackDescription != string.Empty)
			{
				// The description key is formatted with the leader skill effect value; an empty
				// key shows the literal "なし" without localization.
				LeaderSkillDescription.text =
                    Localized.TextFormat(this._friendmenuData.InfoLeaderAttackDescription, this._friendmenuData.Infoleader_LeaderSkillEffectValue);
			}
			else
			{
                LeaderSkillDescription.text = "なし";
			}

			//タップスキルアイコン
			UISprite leaderTapIcon = this.FriendInfo.transform.FindChild("Tapicon").GetComponent<UISprite>();
			GameObject leaderTapIconObj = this.FriendInfo.transform.FindChild("Tapicon").gameObject;
			//エラー判定
			int isChange = int.Parse(this._friendmenuData.Infoleader_tapskill_id);
			if(9 < isChange)
			{
				leaderTapIconObj.SetActive(false);
				GameHelper.Log("TapSkillId Error:" + isChange);
			}
			else
			{
				leaderTapIcon.spriteName = this._tapSkillName[int.Parse(this._friendmenuData.Infoleader_tapskill_id)];
			}
		}
	}
}
