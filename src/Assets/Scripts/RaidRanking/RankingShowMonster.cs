/*
 * Fills a ranking detail panel with the leader monster of the selected ranking entry, once each
 * time a shared flag is raised. Start caches the RankingMenuData object found by name and the
 * assets controller. LateUpdate watches DetailsBaseUpdateFlag on that object, clears it, then
 * reads SelectRanking[0] and writes labels, stars, the exp gauge and icons found under this
 * transform by child path. The public setters each take a target GameObject and the entry, and
 * MonsterSetSprite stores a spawned monster copy back into the shared data.
 * UpdateHelpLeaderSkillIcon sets up the leader skill icon and returns a character budget that
 * LateUpdate uses to cut the skill description.
 */
using UnityEngine;

namespace Pluto.BattleRanking
{
	public class RankingShowMonster : MonoBehaviour 
	{
		RankingMenuData _rankingmenuData;
		Pluto.Engine.AssetsController assetsControl;
		/// <summary>
		/// Horizontal step per character of a label's text. The level label is pushed right by it
		/// and the exp caption is pushed left by it, e.g. 3 digits move a label 42 units.
		/// </summary>
		int _fontXOfs = 14;

		/// <summary>
		/// Passed to the leader skill icon as its display limit, and again to
		/// GetLeaderSkillTextPartNum to work out the description budget.
		/// </summary>
		int _leaderSkillExpMax = 85;
		int _leaderSkillLineMax = 2;
		Vector3 _leaderSkillIconPos = new Vector3(414, -72, 0);
		
		public RankingShowMonster ()
		{
			
		}
		
		/// <summary>
		/// Indexed by the clamped LeaderSkillUpCount, so only entries 1 to 4 are read here. A count
		/// of zero or less hides the icon instead of using entry 0.
		/// </summary>
		string[] right_icon_name = 
		{
			string.Empty,
			"icon_powerup_1",
			"icon_powerup_2",
			"icon_powerup_3",
			"icon_powerup_4",
			"icon_fav",
		};

		void Start()
		{
			// LateUpdate tests this reference for null, so no panel update runs until Start has
			// set it.
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			assetsControl = Pluto.Engine.AssetsController.Instance;
		}
		
		public void MonsterTapIconSetSprite(GameObject icon , Pluto.Model.RankingInfo user )
		{
			UISprite sprite = icon.GetComponent<UISprite>();
			// The parsed TapSkillId is the index, so id 3 selects "icon_tap_3".
			string[] TapSkillName =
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
			
			int tap_id = int.Parse(user.TapSkillId);
			// Ids above 9 hide the icon and log instead of indexing past the table. This method
			// never reactivates the icon, so it stays hidden until other code shows it.
			if (9 < tap_id)
			{
				icon.SetActive(false);
				GameHelper.Log("TapSkillId Error:" + tap_id);
				return;
			}

			sprite.spriteName = TapSkillName[int.Parse(user.TapSkillId)];

		}
		
		public void MonsterIconRightSetSprite(GameObject icon , Pluto.Model.RankingInfo user )
		{
			// Clamped so counts above 4 show the highest power-up sprite, e.g. 7 shows
			// "icon_powerup_4".
			long power_up = user.LeaderSkillUpCount;
			if (power_up > 4)
			{
				power_up = 4;
			}
			
			if( power_up > 0)
			{
				icon.SetActive(true);
				UISprite sprite = icon.GetComponent<UISprite>();
				sprite.spriteName = right_icon_name[power_up];
			}
			else
			{
				icon.SetActive(false);
			}
		}
		
		public void MonsterIconSetSprite(GameObject icon , Pluto.Model.RankingInfo user )
		{
			UISprite sprite = icon.GetComponent<UISprite>();
			GameObject gameobj = GameHelper.GetMonsetrIconAtlas(user.LeaderMonsterModelId);
			// The atlas is replaced only when the lookup returns an object. Otherwise the sprite
			// keeps its previous atlas and still gets the new sprite name if that atlas is
			// non-null.
			if(gameobj != null)
			{
				sprite.atlas = gameobj.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null)
			{
				sprite.spriteName = GameHelper.GenerateMonsterIconName( user.LeaderMonsterModelId, true);
			}
			
		}
		
		public void MonsterSetSprite(RankingMenuData data , GameObject monster)
		{
			
			if( monster != null)
			{				
				// The copy, not the prefab, is placed and set up, and the shared data holds the
				// copy. A null prefab clears the stored reference instead.
				data.DetaileMonsterObj = ( GameObject.Instantiate(monster) as GameObject);
				data.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10f);
				Pluto.Engine.PLBtlUnit btlUnit = data.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
				
				// A kinematic body is not moved by physics, so the display copy stays at its set
				// position.
				btlUnit.rigidbody2D.isKinematic = true;
				btlUnit.IsStandalone = true;
				
				btlUnit.ApplyAttachSequence( Pluto.Engine.PLObjUnit.SkillEnter, true );
				btlUnit.Scale = data.MonsterScale;
			}
			else
			{
				data.DetaileMonsterObj = null;
			}
			
		}
		
		void LateUpdate()
		{
			GameObject tmp;
			Vector3 fontPos;
			int powNum;
			
			if (_rankingmenuData != null)
			{
				if( _rankingmenuData.DetailsBaseUpdateFlag)
				{
					// Cleared first so the panel is rebuilt once per request rather than every
					// frame.
					_rankingmenuData.DetailsBaseUpdateFlag = false;
					
					//	Change Monster OBJ
					GameObject eMonster = assetsControl.GetMonsterPrefab(_rankingmenuData.SelectRanking[0].LeaderMonsterModelId);
					
					MonsterSetSprite( _rankingmenuData, eMonster);
					
					tmp = transform.FindChild("AtkFont1").gameObject;
					UILabel Label = tmp.GetComponent<UILabel>();
					
					Label.text = ((long)_rankingmenuData.SelectRanking[0].LeaderAttack).ToString();
					
					tmp = transform.FindChild("CostFont1").gameObject;
					Label = tmp.GetComponent<UILabel>();
					Label.text = ((long)_rankingmenuData.SelectRanking[0].LeaderCost).ToString();
					
					
					tmp = transform.FindChild("HpFont1").gameObject;
					Label = tmp.GetComponent<UILabel>();
					Label.text = ((long)_rankingmenuData.SelectRanking[0].LeaderHp).ToString();
					
					tmp = transform.FindChild("LvFont/LvNowFont").gameObject;
					Label = tmp.GetComponent<UILabel>();
					Label.text = ((long)_rankingmenuData.SelectRanking[0].LeaderLevel).ToString();
					// The level label is placed at x = 14 × digit count, e.g. level 57 gives x =
					// 28. The max-level label is its child and moves with it.
					powNum = Label.text.Length;
					fontPos = new Vector3( 0, 0.5f, 0);
					fontPos.x += _fontXOfs * powNum;
					
					tmp.transform.localPosition = fontPos;
					
					tmp = transform.FindChild("LvFont/LvNowFont/LvMaxFont").gameObject;
					Label = tmp.GetComponent<UILabel>();
					Label.text = "/" + ((long)_rankingmenuData.SelectRanking[0].LeaderMaxLevel).ToString();
					
					// The bonus labels show only for positive additions. Zero or negative values
					// hide them.
					if (0 < _rankingmenuData.SelectRanking[0].LeaderAttackAddition)
					{
						tmp = transform.FindChild("AtkAddFont1").gameObject;
						tmp.SetActive(true);
						Label = tmp.GetComponent<UILabel>();
						Label.text = "+" + ((long)_rankingmenuData.SelectRanking[0].LeaderAttackAddition).ToString();
					}
					else
					{
						transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
					}

					if (0 < _rankingmenuData.SelectRanking[0].LeaderHpAddition)
					{
						tmp = transform.FindChild("HpAddFont1").gameObject;
						tmp.SetActive(true);
						Label = tmp.GetComponent<UILabel>();
						Label.text = "+" + ((long)_rankingmenuData.SelectRanking[0].LeaderHpAddition).ToString();
					}
					else
					{
						transform.FindChild("HpAddFont1").gameObject.SetActive(false);
					}
					
					Label = transform.FindChild("LeaderSkillTitleFont").gameObject.GetComponent<UILabel>();
					// An empty skill name falls back to the text for key "MO_95". The description
					// below follows the same rule.
					if( _rankingmenuData.SelectRanking[0].LeaderSkillName != string.Empty)
					{
						Label.text = Localized.Text(_rankingmenuData.SelectRanking[0].LeaderSkillName); 
					}
					else
					{
						Label.text = Localized.Text("MO_95"); 
					}
					{
						// powNum now holds the description budget from the icon helper, replacing
						// the level digit count it held before.
						powNum = UpdateHelpLeaderSkillIcon(gameObject, _rankingmenuData.SelectRanking[0]);

					}
					
					Label = transform.FindChild("LeaderSkillExpFont").gameObject.GetComponent<UILabel>();
					if( _rankingmenuData.SelectRanking[0].LeaderSkillDescription != string.Empty)
					{
						Label.text = Localized.TextFormat( _rankingmenuData.SelectRanking[0].LeaderSkillDescription, new object[] { _rankingmenuData.SelectRanking[0].LeaderSkillEffectValue }).Replace("\n",string.Empty);						
					}
					else
					{
						Label.text = Localized.Text("MO_95"); 
					}
					{
						GameHelper.Log("lab.text : " + Label.text);
						GameHelper.Log("lab.text.Length : " + Label.text.Length);
						GameHelper.Log("cnt : " + powNum);
						// A description longer than the budget keeps its first powNum − 1
						// characters and then gets the "MO_96" text appended. E.g. with a budget
						// of 40, a 50-character text becomes 39 characters plus the suffix.
						if (Label.text.Length > powNum)
						{
							Label.text = Label.text.Substring(0, powNum - 1);
							Label.text = Label.text + Localized.Text("MO_96");
						}
					}
					
					Label = transform.FindChild("TapSkillTitleFont").gameObject.GetComponent<UILabel>();
					Label.text = Localized.Text( _rankingmenuData.SelectRanking[0].TapSkillName);
					
					Label = transform.FindChild("TapSkillExpFont").gameObject.GetComponent<UILabel>();
					Label.text = Localized.Text( _rankingmenuData.SelectRanking[0].TapSkillDescription);
					
					tmp = transform.FindChild("Tapicon1").gameObject;
					MonsterTapIconSetSprite(tmp,_rankingmenuData.SelectRanking[0]);			
					
					UILocalize uiLocalize1 = transform.FindChild( "TypeFont1").gameObject.GetComponent<UILocalize>();
					
					// A LeaderType not listed here leaves the key at whatever value it already
					// had.
					switch( _rankingmenuData.SelectRanking[0].LeaderType)
					{
					case gv.MonsterType.Attack:
						uiLocalize1.key = "MO_28";
						break;
					case gv.MonsterType.PhysicalFitness:
						uiLocalize1.key = "MO_29";
						break;
					case gv.MonsterType.combo:
						uiLocalize1.key = "MO_31";
						break;
					case gv.MonsterType.chain:
						uiLocalize1.key = "MO_30";
						break;
					case gv.MonsterType.HpAddition:
						uiLocalize1.key = "MO_68";
						break;
					case gv.MonsterType.AtkAddition:
						uiLocalize1.key = "MO_69";
						break;
					case gv.MonsterType.HpAndAtkAddition:
						uiLocalize1.key = "MO_70";
						break;
					case gv.MonsterType.Ring:
						uiLocalize1.key = "MO_71";
						break;
					case gv.MonsterType.Material:
						uiLocalize1.key = "MO_72";
						break;
					case gv.MonsterType.Normal:
						uiLocalize1.key = "MO_73";
						break;
					}
					
					uiLocalize1.value = Localized.Text( uiLocalize1.key );
					
					NguiSimpleNumber ExpNow = transform.FindChild("ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
					NguiSimpleNumber ExpNext = transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
					
					ExpNow.Digits = 9;
					ExpNext.Digits = 9;
					
					// Experience is shown relative to the start of the current level. E.g. a total
					// of 1500 with the level starting at 1000 and the next level at 2000 gives now
					// 500 and next 1000. At or above max level, both numbers show the same value.
					int NowLvExp=(int)_rankingmenuData.SelectRanking[0].LeaderNowLevelExperience;
					ExpNow.Value = (int) (_rankingmenuData.SelectRanking[0].LeaderExperience - NowLvExp);
					if (_rankingmenuData.SelectRanking[0].LeaderLevel >= _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
					{
						//	MAX
						ExpNext.Value = (int) (_rankingmenuData.SelectRanking[0].LeaderExperience - NowLvExp);
					}
					else
					{
						ExpNext.Value = (int) (_rankingmenuData.SelectRanking[0].LeaderNextExperience - NowLvExp);
					}
					
					tmp = transform.FindChild("ExpNextNumFont").gameObject;
					tmp.SetActive(true);
					Label = tmp.GetComponent<UILabel>();
					
					// Only a level exactly equal to the max shows 0. Otherwise the label shows the
					// remainder, e.g. 2000 − 1500 = 500.
					if (_rankingmenuData.SelectRanking[0].LeaderLevel == _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
					{
						//	MAX
						Label.text =  "0";
					}
					else
					{
						Label.text = (_rankingmenuData.SelectRanking[0].LeaderNextExperience - _rankingmenuData.SelectRanking[0].LeaderExperience).ToString();
					}
					
					powNum = Label.text.Length;
					
					GameHelper.Log(powNum);
					
					GameObject MoveExp = transform.FindChild("ExpNextFont").gameObject;
					fontPos = tmp.transform.localPosition;
					Vector3 MoveExpPos= MoveExp.transform.localPosition;
					
					// The "ExpNext" caption is moved left of the number by 14 per digit. E.g.
					// "500" places it 42 units left of the number's x.
					fontPos.x -= _fontXOfs * powNum;
					MoveExpPos.x = fontPos.x;
					
					MoveExp.transform.localPosition = MoveExpPos;
					// The counter carries over from the first loop into the second. Rarity 3 turns
					// on StarIcon1 to StarIcon3 and turns off StarIcon4 to StarIcon9.
					long total = 1;
					
					for(; total < _rankingmenuData.SelectRanking[0].LeaderRarity + 1; total++)
					{
						transform.FindChild("StarIcon" + total).gameObject.SetActive(true);
					}
					
					for(; total <= 9; total++)
					{
						transform.FindChild("StarIcon" + total).gameObject.SetActive(false);
					}
					
					
					tmp = transform.FindChild("MonsterIcon").gameObject;
					MonsterIconSetSprite(tmp,_rankingmenuData.SelectRanking[0]);
					
					
					tmp = transform.FindChild("SkillCountIcon").gameObject;
					MonsterIconRightSetSprite(tmp, _rankingmenuData.SelectRanking[0]);
					
					ExpGauge gauge = transform.FindChild("Gauge").gameObject.GetComponent<ExpGauge>();
					// Zero experience shows a 0 to 0.1 sliver. Max level shows 99.9 to 100.
					// Otherwise the gauge shows the percent of the current level's range: (1500 −
					// 1000) / (1000 / 100) = 50, so the gauge ends at 50 and starts at 49.9.
					if(_rankingmenuData.SelectRanking[0].LeaderExperience == 0)
					{
						gauge.StartGauge = 0f;
						gauge.EndGauge =  0.1f;
					}
					else
					{
						if(_rankingmenuData.SelectRanking[0].LeaderLevel == _rankingmenuData.SelectRanking[0].LeaderMaxLevel)
						{
							//	Lv.Max
							gauge.StartGauge = 99.9f;
							gauge.EndGauge = 100f;
						}
						else
						{
							double LeaderExp = _rankingmenuData.SelectRanking[0].LeaderExperience;
							double MaxRange = _rankingmenuData.SelectRanking[0].LeaderNextExperience - NowLvExp;
							gauge.EndGauge = (float)((LeaderExp - NowLvExp) / (MaxRange / 100.0) );
							gauge.StartGauge  = gauge.EndGauge - 0.1f;
						}
					}
					
					tmp = transform.FindChild("MonsterNumberFont").gameObject;
					Label = tmp.GetComponent<UILabel>();
					// Zero-padded to four digits, e.g. 7 becomes "0007".
					Label.text = string.Format("{0:D4}",(int)_rankingmenuData.SelectRanking[0].LibraryIndex);
					
					tmp = transform.FindChild("MonsterNameFont1").gameObject;
					Label = tmp.GetComponent<UILabel>();
					Label.text = Localized.Text(_rankingmenuData.SelectRanking[0].LeaderName);
				}
			
			}
			
		}
		
		/**
 		* @brief リーダスキルアイコンアップデート処理
 		*/
		private int UpdateHelpLeaderSkillIcon(GameObject parent_obj, Pluto.Model.RankingInfo leader)
		{
			// LateUpdate passes this component's own gameObject, so the icon is looked up among
			// its children.
			LeaderSkillDialogIconInfo lSkillIcon = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();
			
			if (leader != null)
			{
				// These raw values are overwritten by the branches below whenever leader is
				// non-null.
				lSkillIcon.LeaderSkillTitleText = leader.LeaderSkillName;
				lSkillIcon.LeaderSkillText = leader.LeaderSkillDescription;
				if( leader.LeaderSkillName != string.Empty)
				{
					lSkillIcon.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
				}
				else
				{
					lSkillIcon.LeaderSkillTitleText= Localized.Text("MO_95"); 
				}
				
				if( leader.LeaderSkillDescription != string.Empty)
				{
					lSkillIcon.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription, new object[] { leader.LeaderSkillEffectValue }).Replace("\n",string.Empty);				
				}
				else
				{
					// An empty description replaces both the title and the text with the fallback,
					// even when a localized title was just set.
					lSkillIcon.LeaderSkillTitleText = lSkillIcon.LeaderSkillText = Localized.Text("MO_95"); 
				}
			}
			else
			{
				lSkillIcon.LeaderSkillTitleText = lSkillIcon.LeaderSkillText = Localized.Text("MO_95"); 
			}
			// Position, line limit and display limit are all set before the two refresh calls, so
			// the refresh runs with the new settings.
			lSkillIcon.IconPos = _leaderSkillIconPos;
			lSkillIcon.LeaderSkillMaxLine = _leaderSkillLineMax;
			lSkillIcon.LeaderSkillMaxDispNum = _leaderSkillExpMax;
			lSkillIcon.Invalidate();
			lSkillIcon.IconUpdate();
			// The budget is computed from the final stored text with the same 85 limit, after any
			// fallback has been applied.
			return lSkillIcon.GetLeaderSkillTextPartNum(lSkillIcon.LeaderSkillText, _leaderSkillExpMax);
		}
	}
}
