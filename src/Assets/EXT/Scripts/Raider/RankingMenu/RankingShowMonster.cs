/*
 * Fills a ranking detail panel with the leader monster of the first entry in the shared
 * RankingMenuData's SelectRanking list. Start locates the scene object named RankingMenuData and
 * the AssetsController singleton, and LateUpdate uses both. LateUpdate polls the shared
 * DetailsBaseUpdateFlag, clears it, and rebuilds the whole panel once per raised flag. The helper
 * methods each take one child object and the ranking entry, and set a sprite, a monster copy or
 * the leader skill dialog. UpdateHelpLeaderSkillIcon also returns the character limit that
 * LateUpdate uses to shorten the skill description label.
 */
using UnityEngine;

using Pluto.Engine;
using Pluto.Model;


namespace Pluto.RaidRanking
{
	public class RankingShowMonster : MonoBehaviour
	{
        // ランキングデータの受け取り
		RankingMenuData _rankingmenuData;

		AssetsController assetsControl;

		// 文字の横送り設定
		int _fontXOfs = 14;
		/// <summary>
		/// Used in two places: as the dialog's maximum display count and as the limit passed to
		/// GetLeaderSkillTextPartNum, whose result becomes the cut length in LateUpdate.
		/// </summary>
		int _leaderSkillExpMax = 85;
		int _leaderSkillLineMax = 2;	// 1行20文字で2行分（エレメンタルドレインが40文字）
		/// <summary>
		/// Local position handed to the leader skill dialog as its IconPos on every refresh.
		/// </summary>
		Vector3 _leaderSkillIconPos = new Vector3(414,-72,0);

		// 右上のアイコン
		string[] right_icon_name = 
		{
			string.Empty, 
			"icon_powerup_1", 
			"icon_powerup_2",
			"icon_powerup_3",
			"icon_powerup_4",
			"icon_fav",
		};

		// タップスキル用アイコン
		string[] _tapSkillName = 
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
			"icon_tap_9",
		};

		// Use this for initialization
		void Start() 
		{
			// ランキングデータの受け取り
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			// Kept so that LateUpdate can ask it for the leader monster's prefab by model id.
			assetsControl = SingletonBase<AssetsController>.Instance;
		}

		/** タップスキルアイコンの割当 */
		public void MonsterTapIconSetSprite(GameObject icon, RankingInfo user)
		{
			UISprite spr = icon.GetComponent<UISprite>();
			// The id arrives as a string and is parsed twice; the second parse indexes
			// _tapSkillName.
			int ID = int.Parse(user.TapSkillId);
			// Ids above 9 hide the icon and log the value. Ids from 1 to 9 select icon_tap_1 to
			// icon_tap_9, and 0 selects the empty first entry.
			if(ID > 9)
			{
				icon.SetActive(false);
				GameHelper.Log("TapSkillId Error:" + ID);
			}
			else
			{
				spr.spriteName = _tapSkillName[int.Parse(user.TapSkillId)];
			}
		}

		/** 右上のアイコン */
		public void MonsterIconRightSetSprite(GameObject icon, RankingInfo user)
		{
			long LeaderSkillUpCount = user.LeaderSkillUpCount;
			// Counts above 4 are clamped to 4, so from this method only icon_powerup_1 to
			// icon_powerup_4 are reachable and the icon_fav entry at index 5 is not. For example,
			// a count of 7 shows icon_powerup_4.
			if(LeaderSkillUpCount > 4)
			{
				LeaderSkillUpCount = 4;
			}

			// Zero or negative counts hide the icon. Positive counts activate it before its sprite
			// is set.
			if(LeaderSkillUpCount > 0)
			{
				icon.SetActive(true);
				UISprite spr = icon.GetComponent<UISprite>();
				spr.spriteName = right_icon_name[LeaderSkillUpCount];			
			}
			else
			{
				icon.SetActive(false);
			}
		}

		/** モンスター顔アイコンの割当 */
		public void MonsterIconSetSprite(GameObject icon, RankingInfo user)
		{
			UISprite spr = icon.GetComponent<UISprite>();

			// XNGA用のアトラスに切り替える
			GameObject SpriteObj = GameHelper.GetMonsetrIconAtlas(user.LeaderMonsterModelId);

			// When no atlas object is found for the model id, the sprite keeps its current atlas.
			// The name is still assigned if that atlas is not null.
			if (SpriteObj != null)
			{
				spr.atlas = SpriteObj.GetComponent<UIAtlas>();
			}

			// スプライトに指定
			if (spr.atlas != null)
			{
				spr.spriteName = GameHelper.GenerateMonsterIconName(user.LeaderMonsterModelId, true);
			}
		}

       /** モンスタープレフィブのコピーを生成 */
		public void MonsterSetSprite(RankingMenuData data,GameObject monster)
		{
			// テクスチャの割当
			if (monster != null)
			{
				// The copy is stored on the shared data object rather than in this component, so
				// whoever reads DetaileMonsterObj owns the spawned instance.
				data.DetaileMonsterObj = Instantiate(monster) as GameObject;
				data.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10.0f);

				// The unit is made kinematic and standalone, given the SkillEnter attach sequence,
				// and scaled by data.MonsterScale.
				PLBtlUnit btlUnit = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();

				// 簡易挨拶処理
				btlUnit.rigidbody2D.isKinematic = true;
				btlUnit.IsStandalone = true;
				btlUnit.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
				btlUnit.Scale = data.MonsterScale;
			}
			else
			{
				// モンスターが見つからないのでプレファブを空にする
				data.DetaileMonsterObj = null;
			}
		}

        void LateUpdate()
        {
			if(_rankingmenuData != null)
			{
				if (_rankingmenuData.DetailsBaseUpdateFlag == true)
				{
					// The flag is cleared before any work is done, so a single request fills the
					// panel once and later frames do nothing until the flag is raised again.
					_rankingmenuData.DetailsBaseUpdateFlag = false;
					GameObject temp_gameObject;

					// ボスモンスターの生成
					GameObject mobj = assetsControl.GetMonsterPrefab(_rankingmenuData.SelectRanking[0].LeaderMonsterModelId);
					// A null prefab leaves DetaileMonsterObj null instead of spawning anything.
					MonsterSetSprite(_rankingmenuData, mobj);

					// Atk
					temp_gameObject = transform.FindChild("AtkFont1").gameObject;
					UILabel lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = (_rankingmenuData.SelectRanking[0].LeaderAttack).ToString();

					// Cost
					temp_gameObject = transform.FindChild("CostFont1").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = (_rankingmenuData.SelectRanking[0].LeaderCost).ToString();

					// Hp
					temp_gameObject = transform.FindChild("HpFont1").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = (_rankingmenuData.SelectRanking[0].LeaderHp).ToString();

					// Lv
					temp_gameObject = transform.FindChild("LvFont/LvNowFont").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = (_rankingmenuData.SelectRanking[0].LeaderLevel).ToString();
					
					// 文字数を見て配置
					int size = lab.text.Length;
					Vector3 tempVect = new Vector3(0, 0.5f, 0);
					// The level label is moved right by 14 units for each character. For example,
					// level "35" has 2 characters and lands at x = 28, y = 0.5.
					tempVect.x += _fontXOfs * size;
					temp_gameObject.transform.localPosition = tempVect;

					// 今のレベル/最大レベル
					temp_gameObject = transform.FindChild("LvFont/LvNowFont/LvMaxFont").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = "/" + (_rankingmenuData.SelectRanking[0].LeaderMaxLevel).ToString();

					// リーダースキル・進化による上昇
					if (_rankingmenuData.SelectRanking[0].LeaderAttackAddition > 0)
					{
						// 上昇Atk
						temp_gameObject = transform.FindChild("AtkAddFont1").gameObject;
						temp_gameObject.SetActive(true);
						lab = temp_gameObject.GetComponent<UILabel>();
						lab.text = "+" + (_rankingmenuData.SelectRanking[0].LeaderAttackAddition).ToString();
					}
					else
					{
						transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
					}
					
					// リーダースキル・進化による上昇
					if (_rankingmenuData.SelectRanking[0].LeaderHpAddition > 0)
					{
						// 上昇Hp
						temp_gameObject = transform.FindChild("HpAddFont1").gameObject;

						temp_gameObject.SetActive(true);
						lab = temp_gameObject.GetComponent<UILabel>();
						lab.text = "+" + (_rankingmenuData.SelectRanking[0].LeaderHpAddition).ToString();
					}
					else
					{
						transform.FindChild("HpAddFont1").gameObject.SetActive(false);
					}

					// リーダースキル
					lab = transform.FindChild("LeaderSkillTitleFont").gameObject.GetComponent<UILabel>();
					// An empty skill name falls back to the localized key MO_95. The same fallback
					// is used for the description below.
					if (_rankingmenuData.SelectRanking[0].LeaderSkillName != string.Empty)
					{
						lab.text = Localized.Text(_rankingmenuData.SelectRanking[0].LeaderSkillName);
					}
					else
					{
						lab.text = Localized.Text ("MO_95");
					}
					

					// Must run before the cut below, because cnt is the limit it measures against.
					int cnt = UpdateHelpLeaderSkillIcon(this.gameObject, _rankingmenuData.SelectRanking[0]);

					lab = transform.FindChild("LeaderSkillExpFont").gameObject.GetComponent<UILabel>();
					if (_rankingmenuData.SelectRanking[0].LeaderSkillDescription!= string.Empty)
					{
						// The description is formatted with the effect value and its newlines are
						// stripped. The dialog helper builds the same string, so cnt is measured
						// on the same text as this label.
						lab.text = Localized.TextFormat(_rankingmenuData.SelectRanking[0].LeaderSkillDescription,new object[] { _rankingmenuData.SelectRanking[0].LeaderSkillEffectValue }).Replace("\n", string.Empty);
					}
					else
					{
						lab.text = Localized.Text ("MO_95");
					}

					GameHelper.Log("lab.text : " + lab.text);
					GameHelper.Log("lab.text.Length : " + lab.text.Length);
					GameHelper.Log("cnt : " + cnt);

					// カット
					if(lab.text.Length > cnt)
					{
						// Keeps cnt-1 characters and appends the MO_96 text. For example, with cnt
						// 40 and a 50-character text, 39 characters remain before the suffix.
						lab.text = lab.text.Substring(0, (cnt-1));
						lab.text = lab.text + Localized.Text ("MO_96");
					}
					
					// タップスキル
					transform.FindChild("TapSkillTitleFont").gameObject.GetComponent<UILabel>().text = Localized.Text(_rankingmenuData.SelectRanking[0].TapSkillName);
					transform.FindChild("TapSkillExpFont").gameObject.GetComponent<UILabel>().text = Localized.Text(_rankingmenuData.SelectRanking[0].TapSkillDescription);
					
					// タップスキルアイコン
					temp_gameObject = transform.FindChild("Tapicon1").gameObject;
					MonsterTapIconSetSprite(temp_gameObject, _rankingmenuData.SelectRanking[0]);
					
					
					// モンスター属性
					UILocalize loc = transform.FindChild("TypeFont1").gameObject.GetComponent<UILocalize>();
					gv.MonsterType tempEleType = _rankingmenuData.SelectRanking[0].LeaderType;
					if(tempEleType >= gv.MonsterType.Attack && tempEleType <= gv.MonsterType.Normal)
					{
						// The enum value minus one selects the case, so a value of 1 gives MO_28
						// and a value of 10 gives MO_73. Note that cases 2 and 3 map to MO_31 and
						// MO_30, in that order.
						switch((int)(tempEleType-1))
						{
						case 0:
							loc.key = "MO_28";
							break;
						case 1:
							loc.key = "MO_29";
							break;
						case 2:
                            loc.key = "MO_31";
							break;
						case 3:
							loc.key = "MO_30";
							break;
						case 4:
							loc.key = "MO_68";
							break;
						case 5:
							loc.key = "MO_69";
							break;
						case 6:
							loc.key = "MO_70";
							break;
						case 7:
							loc.key = "MO_71";
							break;
						case 8:
							loc.key = "MO_72";
							break;
						case 9:
							loc.key = "MO_73";
							break;
						default:
							break;
						}
					}
					loc.value = Localized.Text(loc.key);
					
					// 次のレベル経験値と今の経験値と次のレベル経験値(数値)を設定
					NguiSimpleNumber NowNum, NextNum;
					NowNum = transform.FindChild("ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
					NextNum = transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
					NowNum.Digits = 9;
					NextNum.Digits = 9;
					
					// 現在レベルで必要な経験値
					int nowLevelExp = (int)_rankingmenuData.SelectRanking[0].LeaderNowLevelExperience;
					
					// 経験値を入れる
					NowNum.Value = (int)(_rankingmenuData.SelectRanking[0].LeaderExperience - nowLevelExp);
					// At or above the max level, the "next" number shows the same progress value
					// as the "now" number.
					if (_rankingmenuData.SelectRanking[0].LeaderLevel >= _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
					{
						// 最大値だったら最高値を表示する
						NextNum.Value = (int)(_rankingmenuData.SelectRanking[0].LeaderExperience - nowLevelExp);
					}
					else
					{
						NextNum.Value = (int)(_rankingmenuData.SelectRanking[0].LeaderNextExperience - nowLevelExp);	// 次のレベルで必要な経験値
					}
					
					// 次のレベルまで必要な経験値を記載する
					temp_gameObject = transform.FindChild("ExpNextNumFont").gameObject;
					temp_gameObject.SetActive(true);
					lab = temp_gameObject.GetComponent<UILabel>();
					// もし最大値だったら0を表示する
					if (_rankingmenuData.SelectRanking[0].LeaderLevel == _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
					{
						lab.text = "0";
					}
					else
					{
						lab.text = ((_rankingmenuData.SelectRanking[0].LeaderNextExperience)-(_rankingmenuData.SelectRanking[0].LeaderExperience)).ToString(); // 次のレベルで必要な経験値
					}

					size = lab.text.Length;
					GameHelper.Log (size);
					
					// 「次のレベルまで残り」の位置を変更する
					GameObject objNextFont = transform.FindChild("ExpNextFont").gameObject;
					tempVect = temp_gameObject.transform.localPosition;
					Vector3 temppos = objNextFont.transform.localPosition;
					// The "ExpNextFont" text is placed to the left of the number label by 14 units
					// per digit. For example, a 4-digit remainder shifts it 56 units left of the
					// number label's x.
					tempVect.x -= _fontXOfs * size;
					temppos.x = tempVect.x;
					objNextFont.transform.localPosition = temppos;

					// レアリティ設定
					long j;
					// Stars 1 through the rarity are enabled and the rest up to 9 are disabled.
					// For example, rarity 3 turns on StarIcon1 to StarIcon3 and turns off
					// StarIcon4 to StarIcon9.
					for(j=1;j<(_rankingmenuData.SelectRanking[0].LeaderRarity+1);j++)
					{
						transform.FindChild("StarIcon"+j.ToString()).gameObject.SetActive(true);
					}
					for(;j<=9;j++)
					{
						transform.FindChild("StarIcon"+j.ToString()).gameObject.SetActive(false);
					}

					// モンスター顔アイコンの設定
					GameObject spr = transform.FindChild("MonsterIcon").gameObject;
					MonsterIconSetSprite(spr, _rankingmenuData.SelectRanking[0]);

					// 右上のアイコン
					MonsterIconRightSetSprite(transform.FindChild("SkillCountIcon").gameObject, _rankingmenuData.SelectRanking[0]);

					// 経験値ゲージ設定
					ExpGauge aGauge = transform.FindChild("Gauge").gameObject.GetComponent<ExpGauge>();
					// Zero experience pins the gauge at 0 to 0.1, and max level pins it at 99.9 to
					// 100.
					if (_rankingmenuData.SelectRanking[0].LeaderExperience == 0)
					{
						// 0固定
						aGauge.StartGauge = 0;
						aGauge.EndGauge = 0.1f;
					}
					else
					{
						if (_rankingmenuData.SelectRanking[0].LeaderLevel == _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
						{
							// 100%固定
							aGauge.StartGauge = 99.9f;
							aGauge.EndGauge = 100f;
						}
						else
						{
							// This gives progress as a percentage of the current level's span. For
							// example, experience 1500, level base 1000 and next 2000 give 500 /
							// (1000 / 100) = 50, with the start at 49.9.
							aGauge.EndGauge = (float)((double)(_rankingmenuData.SelectRanking[0].LeaderExperience - nowLevelExp)
								/((_rankingmenuData.SelectRanking[0].LeaderNextExperience - nowLevelExp) / 100d));
							
							// スタートだけ少し下げて、今のゲージはその上に表示するように
							aGauge.StartGauge = aGauge.EndGauge - 0.1f;
						}
					}
					

					// モンスター：番号
					temp_gameObject = transform.FindChild("MonsterNumberFont").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					// The library index is zero-padded to four digits, so 7 displays as "0007".
					lab.text = string.Format("{0:D4}",(int)_rankingmenuData.SelectRanking[0].LibraryIndex);

					// モンスター：名前
					temp_gameObject = transform.FindChild("MonsterNameFont1").gameObject;
					lab = temp_gameObject.GetComponent<UILabel>();
					lab.text = Localized.Text (_rankingmenuData.SelectRanking[0].LeaderName);

				}
				
			}
		}

		/** リーダースキル情報の補助アイコン更新し、返された文字数を返す。（文字の長さで折り返しの処理が入るので、文字数を調べて判定しないと「。」が分かれて表示されてしまう）*/
		int UpdateHelpLeaderSkillIcon(GameObject parent_obj, RankingInfo leader)
		{
			// Fills the dialog from the same entry that LateUpdate reads. A null entry puts the
			// MO_95 text in both the title and the description.
			LeaderSkillDialogIconInfo idlg = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();

			// リーダースキルのみ（進化・LvUP系は2種類のみを想定）
			if(leader != null)
			{
				idlg.LeaderSkillTitleText = leader.LeaderSkillName;
				idlg.LeaderSkillText = leader.LeaderSkillDescription;
                
				if (leader.LeaderSkillName != string.Empty)
				{
				    idlg.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
				}
				else
				{
				    idlg.LeaderSkillTitleText = Localized.Text ("MO_95");
				}
				
				if (leader.LeaderSkillDescription != string.Empty)
				{
				    idlg.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription,
			                                                       new object[] { leader.LeaderSkillEffectValue }).Replace("\n", string.Empty);
				}
				else
				{
				    // An empty description puts the MO_95 text in both fields, overwriting the
				    // localized title set just above.
				    idlg.LeaderSkillTitleText = Localized.Text ("MO_95");
				    idlg.LeaderSkillText = Localized.Text ("MO_95");
				}
			}
			else
			{
				idlg.LeaderSkillTitleText = Localized.Text ("MO_95");
				idlg.LeaderSkillText = Localized.Text ("MO_95");
			}

			// The layout values are assigned before Invalidate and IconUpdate are called, so those
			// calls see this panel's position, line count and display limit.
			idlg.IconPos = _leaderSkillIconPos;
			idlg.LeaderSkillMaxLine = _leaderSkillLineMax;
			idlg.LeaderSkillMaxDispNum = _leaderSkillExpMax;
			idlg.Invalidate();
			idlg.IconUpdate();

			// 返すだけ
			return idlg.GetLeaderSkillTextPartNum(idlg.LeaderSkillText, _leaderSkillExpMax);
		}
	}

}
