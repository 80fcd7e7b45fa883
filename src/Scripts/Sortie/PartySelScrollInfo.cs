/*
 * Builds the sortie party-selection panel, where three party pages sit side by side and swiping
 * moves between them. When the shared SortieData raises its update flag, Update destroys the old
 * pages and clones each Inspector template again. It fills each clone from the team at the same
 * index through UpdateIcon, then lays the pages out around the selected party. On other frames
 * Update watches the scroll object's x offset; once it passes one page width, Update snaps the
 * offset back to zero and moves SelectPartyId with wrap-around. UpdateIcon fills the skill text,
 * member and assistant slots, a level-compare arrow and a rank mark through the helper setters
 * below.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Pluto;
using Pluto.Model;

namespace Pluto
{
	namespace Sortie {
		// スクロール情報クラス
		public class PartySelScrollInfo : MonoBehaviour {

			// 内部データのクラス
			private SortieData _sortieData;

			// 平均レベル
			private long _averageLevel = 0;


			// スクロール位置
			private Vector3 _scrollPos;

			// 能力値合計
			private long _hpAll;
			private long _atkAll;
			private long _hitAll;

			// スクロールパーツのオフセット値
			private float[] _partyObjOfsX = { 0.0f, 1136.0f, -1136.0f };

			// スクロールパーツのリストClone用
			private List<GameObject> _objList = new List<GameObject>();

			// Inspectorからセットされるスクロールオブジェクトへのポインタ
			public GameObject _scrollObj;

			// Inspectorからセットされる、メニューアトラスへのポインタ
			public GameObject _menuAtlasObj;
			
			// ルートオブジェクト
			[SerializeField]
			private GameObject _rootObj;

			// モンスターなしのアイコン名
			private string _monsterNoIconName = "bg_monsterblank";

			// リーダースキル説明表示の制限値
			private int _leaderSkillExpMax = 79;

			// リーダースキル説明表示の表示行数制限
			private int _leaderSkillLineMax = 1;

			// リーダースキルアイコンの表示位置
			private Vector3 _leaderSkillIconPos = new Vector3(265.0f, 100.0f, 0.0f);

			// ヘルプリーダースキルアイコンの表示位置
			private Vector3 _helpLeaderSkillIconPos = new Vector3(-420.0f, -110.0f, 0.0f);


			// inspector から与えられたPartyObjListをつくる
			public List<GameObject> _partyObjList = new List<GameObject>();

			/// <summary>
			/// Indexed by a skill-up count; the two right-icon setters clamp the count to 4, so
			/// they only pick entries 1 to 4, and a count of 0 hides the icon instead.
			/// </summary>
			private string[] right_icon_name = {
				string.Empty,
				"icon_powerup_1",
				"icon_powerup_2",
				"icon_powerup_3",
				"icon_powerup_4",
				"icon_fav",
			};
			// Use this for initialization
			void Start () {
				// Looked up by scene object name; Update reads its flag and SelectPartyId every
				// frame.
				_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();

				_scrollPos = _scrollObj.transform.localPosition;
			}

			private void UpdateIcon(int party_id, GameObject prefab)
			{
				GameObject obj = prefab.transform.FindChild("LeaderSkillFont").gameObject;
				GameObject obj2;
				long MonsterCount = 0;
				UILabel label;

				//------------------
				//リーダーモンスター

				Monster monster;
				// Team slot 0 is treated as the leader, both for the skill labels and for the
				// leader skill dialog icon.
				monster = Director.GameData.GetTeamMonsterAt(party_id, 0);

				UpdateLeaderSkillIcon(prefab, monster);

				//レベルアイコン用
				bool add_msg_flag = false;

				// 能力値計算用
				_hpAll = 0;
				// These totals are fields reset for every page, so each page's rank mark reflects
				// only its own team.
				_atkAll = 0;
				_hitAll = 0;


				// With no leader both labels are blanked, whereas a leader without a skill shows
				// the "MO_95" fallback text.
				if (monster != null)
				{
					if (monster.LeaderSkillName != string.Empty)
						LabelSet(obj, Localized.Text(monster.LeaderSkillName));
					else
						LabelSet(obj, Localized.Text("MO_95"));
					
					// リーダースキル効果表示
					label = prefab.transform.FindChild("LeaderSkillExpFont").gameObject.GetComponent<UILabel>();
					if (monster.LeaderSkillDescription != string.Empty) {
						// The description is a format string filled with the effect value;
						// newlines are removed so SortingLeaderSkillWord measures and cuts a
						// single line.
						label.text = Localized.TextFormat(monster.LeaderSkillDescription, monster.LeaderSkillEffectValue).Replace("\n", string.Empty);
					} else {
						label.text = Localized.Text("MO_95");
					}

					// 効果表示の整形
					label.text = SortingLeaderSkillWord(label.text);
				}
				else
				{
					LabelSet(obj, string.Empty);

					obj = prefab.transform.FindChild("LeaderSkillExpFont").gameObject;
					LabelSet(obj, string.Empty);

				}

				//-----------------
				//サブリーダー
				obj = prefab.transform.FindChild("FriendLeaderSkillFont").gameObject;
				
				// The assistant is read here without a null check, so SelectAssistant must be set
				// before a rebuild is requested.
				if (_sortieData.SelectAssistant.baseData.LeaderSkillName != System.String.Empty)
				{
					LabelSet(obj, Localized.Text(_sortieData.SelectAssistant.baseData.LeaderSkillName) );
				}
				else
				{
					LabelSet(obj, Localized.Text("MO_95"));
				}

				UpdateHelpLeaderSkillIcon(prefab, _sortieData.SelectAssistant.baseData);

				obj = prefab.transform.FindChild("FriendLeaderSkillExpFont").gameObject;
				
				label = obj.GetComponent<UILabel>();
				if (_sortieData.SelectAssistant.baseData.LeaderSkillDescription != string.Empty) {
					label.text = Localized.TextFormat(_sortieData.SelectAssistant.baseData.LeaderSkillDescription, _sortieData.SelectAssistant.baseData.LeaderSkillEffectValue).Replace("\n", string.Empty);
				} else {
					label.text = Localized.Text("MO_95");
				}
				// 表示の文字整形
				label.text = SortingLeaderSkillWord(label.text);


				//--------------------
				//モンスター

				_averageLevel = 0;

				// Icon i (1 to 5) shows team index i-1; child objects are found by the name
				// "MonsterIcon" plus the number.
				for (int i = 1; i < 6; ++i)
				{
					// 能力値計算用
					monster = Director.GameData.GetTeamMonsterAt(party_id, i - 1);

					obj = prefab.transform.FindChild(("MonsterIcon" + i.ToString())).gameObject;

					if (monster != null)
					{
						// Set only when the first slot holds a monster; it later gates both the
						// assistant's average-level display and the arrow.
						if (i == 1)
							add_msg_flag = true;

						// 能力値合計
						// 基本値
						_hpAll += monster.Hp;
						_hpAll += monster.HpAddition;

						_atkAll += monster.Attack;
						_atkAll += monster.AttackAddition;

						// The third rank total accumulates SkillUpCount and is passed to GetRankNo
						// alongside HP and attack.
						_hitAll += monster.SkillUpCount;

						MonsterIconSetSprite(obj, monster);

						obj = prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LevelFont")).gameObject;
						obj2 = prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LevelNumFont")).gameObject;
						obj.SetActive(true);
						obj2.SetActive(true);
						// LeaderIcon is optional on the template, so it is checked before use; the
						// other children are assumed to exist.
						if (prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LeaderIcon")))
							prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LeaderIcon")).gameObject.SetActive(true);
						MonsterIconLevelSet(obj, obj2, monster);
						obj = prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/RightIcon")).gameObject;
						MonsterIconRightSetSprite(obj, monster);

						obj = prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LockedIcon")).gameObject;
						MonsterIconLockedSetSprite(obj, monster);
	
						// Holds the level sum during the loop; it becomes an average only after
						// the loop.
						_averageLevel += monster.Level;
						MonsterCount++;
					}
					else
					{
						NoMonsterIconSetSprite(obj);
						prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LevelFont")).gameObject.SetActive(false);
						prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LevelNumFont")).gameObject.SetActive(false);
						if (prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LeaderIcon")))
							prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LeaderIcon")).gameObject.SetActive(false);
						prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/RightIcon")).gameObject.SetActive(false);
						prefab.transform.FindChild(("MonsterIcon" + i.ToString() + "/LockedIcon")).gameObject.SetActive(false);
					}
				}

				// Rounded-up average over filled slots only: levels 10, 11 and 13 give 34 / 3 =
				// 11.33, stored as 12. With no members the value stays 0.
				if (MonsterCount > 0)
				{
					double total = (double)_averageLevel / (double)MonsterCount;
					//切り上げ
					_averageLevel = (long)System.Math.Ceiling(total);
				}

				// Icon 6 always shows the selected assistant, whatever the team holds.
				obj = prefab.transform.FindChild("MonsterIcon6").gameObject;
				MonsterIconSetSprite(obj, _sortieData.SelectAssistant.baseData);

				obj = prefab.transform.FindChild("MonsterIcon6/LevelFont").gameObject;
				obj2 = prefab.transform.FindChild("MonsterIcon6/LevelNumFont").gameObject;
				// Passing add_msg_flag lets this overload show the party average in place of the
				// assistant's level.
				MonsterIconLevelSet(obj, obj2, _sortieData.SelectAssistant.baseData, add_msg_flag);

				obj = prefab.transform.FindChild("MonsterIcon6/RightIcon").gameObject;
				MonsterIconRightSetSprite(obj, _sortieData.SelectAssistant.baseData);

				// Shown only when a leader exists and the rounded average is below the assistant's
				// leader level, e.g. average 12 against 20.
				if ((_averageLevel < _sortieData.SelectAssistant.baseData.LeaderLevel) && (add_msg_flag == true))
				{
					prefab.transform.FindChild("ArrowIcon").gameObject.SetActive(true);
				}
				else
				{
					prefab.transform.FindChild("ArrowIcon").gameObject.SetActive(false);
				}
				//ランクマーク
				GameObject rankObj = prefab.transform.FindChild("IconRankMark").gameObject;
				
				UISprite uiSpr = rankObj.GetComponent<UISprite>();
				if (uiSpr != null)
				{
					// 能力値の合計に応じたランクを取得
					int rankIdx = GameHelper.GetRankNo((int)_hpAll, (int)_atkAll, (int)_hitAll);
					
					uiSpr.spriteName = GameHelper.GetRankIconName(rankIdx);
					
					// Sizes the widget to the chosen sprite's own dimensions so rank icons of
					// different sizes are not stretched.
					UIWidget widget = uiSpr.GetComponent<UIWidget>();
					if(widget != null)
					{
						UISpriteData data = uiSpr.atlas.GetSprite(uiSpr.spriteName);
						widget.width = data.width;
						widget.height = data.height;
					}
				}
			}


			// no monster icon set
			public void NoMonsterIconSetSprite(GameObject icon)
			{
				// The slot stays visible and shows the blank sprite from the menu atlas rather
				// than being hidden.
				icon.SetActive(true);

				GameObject blue_arrow_obj;

				blue_arrow_obj = icon.transform.FindChild("BlueArrow").gameObject;

				// 基本値毎の加算値が大きな場合に、青文字で伸びた枠を縮めた状態での表示となった場合に使われる直値
				blue_arrow_obj.SetActive(false);


				UISprite sprite = icon.GetComponent<UISprite>();

				//アトラス
				sprite.atlas = _menuAtlasObj.GetComponent<UIAtlas>();
				
				//テクスチャ
				if (sprite.atlas != null)
				{
					sprite.spriteName = _monsterNoIconName;
				}
				
				//ボタンの表示イメージを変更
				UIButton button = icon.GetComponent<UIButton>();
				if (button != null)
				{
					button.normalSprite = sprite.spriteName;
				}

				// Both references are cleared so anything reading this component from an empty
				// slot finds no monster or user.
				OtherUserIconData otherUserIconData = icon.GetComponent<OtherUserIconData>();
				otherUserIconData.MonsterData = null;
				otherUserIconData.OtherUserData = null;

				// With the collider off, the empty slot no longer receives touches.
				if (icon.GetComponent<BoxCollider>() != null) 
				{
					icon.GetComponent<BoxCollider>().enabled = false;
				}
			}


			public void MonsterIconSetSprite(GameObject icon, Monster monster)
			{
				// A null monster hides the icon entirely, unlike NoMonsterIconSetSprite, which
				// shows a blank frame.
				if (monster == null)
				{
					icon.SetActive(false);
					return;
				}

				icon.SetActive(true);
				
				UISprite sprite = icon.GetComponent<UISprite>();

				//アトラス
				GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster.MonsterModelId);
				if(atlasObj != null)
				{
					sprite.atlas = atlasObj.GetComponent<UIAtlas>();
				}

				//テクスチャ
				if(sprite.atlas != null)
				{
					sprite.spriteName = GameHelper.GenerateMonsterIconName(monster.MonsterModelId, true);
				}
				
				//ボタンの表示イメージを変更
				UIButton button = icon.GetComponent<UIButton>();
				if (button != null)
				{
					button.normalSprite = sprite.spriteName;
				}

				// Records the shown monster on the icon and drops any assistant reference left
				// from earlier use.
				OtherUserIconData otherUserIconData = icon.GetComponent<OtherUserIconData>();
				otherUserIconData.MonsterData = monster;
				otherUserIconData.OtherUserData = null;
			}


			// 表示するモンスターのレベルとアイコン設定
			public void MonsterIconLevelSet(GameObject icon, GameObject icon2, Monster monster)
			{
				if (monster == null)
					return;

				NguiSimpleNumber font = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
				UISprite sprite = icon.GetComponent<UISprite>();

				// 基本値毎の加算値が大きな場合に、青文字で伸びた枠を縮めた状態での表示となった場合に使われる直値
				GameObject blue_arrow_obj;

				blue_arrow_obj = icon.transform.parent.FindChild("BlueArrow").gameObject;

				blue_arrow_obj.SetActive(false);

				
				// Below the cap a two-digit white number is shown, e.g. level 30 of 50 shows 30;
				// at the cap the max sprite replaces it and the number is hidden.
				if (monster.Level < monster.MaxLevel)
				{
					sprite.spriteName = "icon_lv";
					sprite.width = 35;
					
					font.Invalidate();
					font.Digits = 2;
					font.Color = new Color(1.0f, 1.0f, 1.0f); 
					font.Value = (int)monster.Level;
					font.UpdateNum();
					icon2.SetActive(true);
				}
				else
				{
					Transform child = icon.transform.FindChild("MaxLevel");
					if (child != null)
					{
						child.gameObject.SetActive(true);
					}

					sprite.spriteName = "icon_lvmax2";
					icon2.SetActive(false);
				}
			}
			/// <summary>
			/// No null check or SetActive here; it writes into the icon's existing OtherUserData,
			/// so that object must already be assigned.
			/// </summary>
			public void MonsterIconSetSprite(GameObject icon, OtherUser user)
			{
				UISprite sprite = icon.GetComponent<UISprite>();

				//アトラス
				GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(user.LeaderMonsterModelId);
				if(atlasObj != null)
				{
					sprite.atlas = atlasObj.GetComponent<UIAtlas>();
				}

				//テクスチャ
				if(sprite.atlas != null)
				{
					sprite.spriteName = GameHelper.GenerateMonsterIconName(user.LeaderMonsterModelId, true);
				}
				
				//ボタンの表示イメージを変更
				UIButton button = icon.GetComponent<UIButton>();
				if (button != null)
				{
					button.normalSprite = sprite.spriteName;
				}

				OtherUserIconData otherUserIconData = icon.GetComponent<OtherUserIconData>();
				otherUserIconData.MonsterData = null;
				otherUserIconData.OtherUserData.baseData = user;
			}

			public void MonsterIconRightSetSprite(GameObject icon, Monster monster)
			{
				// Clamp: a count of 7 becomes 4 and shows "icon_powerup_4"; 0 or below hides the
				// icon.
				long val = monster.SkillUpCount;
				if (val > 4) val = 4;

				if (val > 0)
				{
					icon.SetActive(true);

					UISprite sprite = icon.GetComponent<UISprite>();
					sprite.spriteName = right_icon_name[val];
				}
				else
				{
					icon.SetActive(false);
				}
			}

			public void MonsterIconRightSetSprite(GameObject icon, OtherUser user)
			{
				// Same clamp as the Monster overload, using the assistant's leader skill-up count.
				long val = user.LeaderSkillUpCount;
				if (val > 4) val = 4;

				if (val > 0)
				{
					icon.SetActive(true);
					
					UISprite sprite = icon.GetComponent<UISprite>();
					sprite.spriteName = right_icon_name[val];
				}
				else
				{
					icon.SetActive(false);
				}
			}


			public void MonsterIconLockedSetSprite(GameObject icon, Monster monster)
			{
				// The lock mark is visible exactly when the monster is locked.
				icon.SetActive(monster.Locked);
			}


			public void MonsterIconLevelSet(GameObject icon, GameObject icon2, OtherUser user, bool reader)
			{
				NguiSimpleNumber font = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
				UISprite sprite = icon.GetComponent<UISprite>();

				// 基本値毎の加算値が大きな場合に、青文字で伸びた枠を縮めた状態での表示となった場合に使われる直値
				GameObject blue_arrow_obj;

				blue_arrow_obj = icon.transform.parent.FindChild("BlueArrow").gameObject;

				blue_arrow_obj.SetActive(false);

				Transform child;

				
				// When reader is true and the party average is below the assistant's level, the
				// slot shows the party average tinted cyan instead; e.g. average 12 with assistant
				// level 20 shows 12.
				if ((_averageLevel < user.LeaderLevel) && (reader == true))
				{
					sprite.spriteName = "icon_lv";
					sprite.width = 35;
					font.Invalidate();
					font.Digits = 2;
					sprite.color = font.Color = new Color(0.4f, 1.0f, 1.0f); 
					font.Value = (int)_averageLevel;
					font.UpdateNum();
					icon2.SetActive(true);
				}
				else
				{
					// Otherwise both sprite and number are set to white and the assistant's own
					// level, or the max sprite at the cap, is shown.
					sprite.color = font.Color = new Color(1.0f, 1.0f, 1.0f); 

					if (user.LeaderLevel < user.LeaderMaxLevel)
					{
						sprite.spriteName = "icon_lv";
						sprite.width = 35;
						font.Invalidate();
						font.Value = (int)user.LeaderLevel;
						font.UpdateNum();
						icon2.SetActive(true);
					}
					else
					{
						child = icon.transform.FindChild("MaxLevel");
						if (child != null)
						{
							child.gameObject.SetActive(true);
						}

						sprite.spriteName = "icon_lvmax2";
						icon2.SetActive(false);

					}

				}
			}

			// ラベルへの設定
			public void LabelSet(GameObject icon, string text)
			{
				UILabel label = icon.GetComponent<UILabel>();
				label.text = text;
			}

			/// <summary>
			/// Fills the leader's skill dialog icon with title, text, screen position and length
			/// limits, refreshes it, and returns the part count that GetLeaderSkillTextPartNum
			/// reports for the text against the 79 limit.
			/// </summary>
			private int UpdateLeaderSkillIcon(GameObject parent_obj, Monster leader)
			{
				LeaderSkillDialogIconInfo info = parent_obj.transform.FindChild("LeaderSkillIcon/LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();

				info.GoRoot = _rootObj;
				if (leader != null)
				{
					if (leader.LeaderSkillName != string.Empty)
					{
						info.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
					}
					else
					{
						info.LeaderSkillTitleText = string.Empty;
					}
					if (leader.LeaderSkillDescription != string.Empty)
					{
						info.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription, leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
					}
					else
					{
						info.LeaderSkillText = Localized.Text("MO_95");
					}
				}
				else
				{
					info.LeaderSkillText = info.LeaderSkillTitleText = string.Empty;
				}
				info.IconPos = _leaderSkillIconPos;

				info.LeaderSkillMaxLine = _leaderSkillLineMax;
				info.LeaderSkillMaxDispNum = _leaderSkillExpMax;

				info.Invalidate();

				info.IconUpdate();

				return info.GetLeaderSkillTextPartNum(info.LeaderSkillText, _leaderSkillExpMax);
			}

			/// <summary>
			/// Mirrors UpdateLeaderSkillIcon for the assistant, using the help icon child and its
			/// own position.
			/// </summary>
			private int UpdateHelpLeaderSkillIcon(GameObject parent_obj, OtherUser user)
			{
				LeaderSkillDialogIconInfo info = parent_obj.transform.FindChild("HelpLeaderSkillIcon/LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();

				info.GoRoot = _rootObj;
				if (user != null)
				{
					if (user.LeaderSkillName != string.Empty)
					{
						info.LeaderSkillTitleText = Localized.Text(user.LeaderSkillName);
					}
					else
					{
						info.LeaderSkillTitleText = string.Empty;
					}
					if (user.LeaderSkillDescription != string.Empty)
					{
						info.LeaderSkillText = Localized.TextFormat(user.LeaderSkillDescription, user.LeaderSkillEffectValue).Replace("\n", string.Empty);
					}
					else
					{
						info.LeaderSkillText = Localized.Text("MO_95");
					}
				}
				else
				{
					info.LeaderSkillText = info.LeaderSkillTitleText = string.Empty;
				}
				info.IconPos = _helpLeaderSkillIconPos;

				info.LeaderSkillMaxLine = _leaderSkillLineMax;
				info.LeaderSkillMaxDispNum = _leaderSkillExpMax;

				info.Invalidate();

				info.IconUpdate();

				return info.GetLeaderSkillTextPartNum(info.LeaderSkillText, _leaderSkillExpMax);
			}

			// 毎フレーム呼ばれます
			void Update ()
			{
				if (_sortieData != null && _sortieData.PartyScrollInfoUpdateFlag == true)
				{
					// The flag is cleared first so one request causes exactly one rebuild.
					_sortieData.PartyScrollInfoUpdateFlag = false;

					int idx = 0;

					// Old clones are destroyed at once so _objList only ever holds the pages built
					// below.
					foreach (GameObject obj in _objList)
					{
						GameObject.DestroyImmediate(obj, true);
					}

					_objList.Clear();

					foreach(GameObject obj in _partyObjList)
					{
						// AddChild instantiates the template under this object; copying the name
						// keeps the clone named like its template.
						GameObject clone = NGUITools.AddChild(this.gameObject, obj);
						clone.name = obj.name;
						_objList.Add(clone);
					}

					_scrollPos = _scrollObj.transform.localPosition;

					// The offset is zeroed before laying pages out, so the selected page ends up
					// centred.
					Vector3 pos = _scrollObj.transform.localPosition;
					pos.x = 0.0f;
					_scrollObj.transform.localPosition = pos;

					// A page's list position is its party id, so _partyObjList must be ordered
					// like teams 0, 1 and 2.
					foreach (GameObject obj in _objList)
					{
						UpdateIcon(idx, obj);
						idx++;
					}
					// ppartyスクロールのシフト
					this.SetPartyObjXpos(_sortieData.SelectPartyId);
					// Returning skips the swipe check on the rebuild frame.
					return;
				}

				if (1135 >= _scrollObj.transform.localPosition.x
					 || -1135 <= _scrollObj.transform.localPosition.x)
				{
					_scrollPos = _scrollObj.transform.localPosition;
					// The cast happens before integer division, which truncates toward zero: x
					// 1200 gives 1, x -1140 gives -1, x 900 gives 0 and changes nothing.
					int ofsIdx = (int)_scrollPos.x / 1135;

					// 減らす側にシフト
					ofsIdx *= -1;

					if (ofsIdx != 0)
					{
						//一旦ゼロにする
						Vector3 pos = _scrollObj.transform.localPosition;
						pos.x = 0.0f;
						_scrollObj.transform.localPosition = pos;

						UIPanel panel = _scrollObj.GetComponent<UIPanel>();
						panel.clipOffset = new Vector2(0.0f, 0.0f);

						SpringPanel spr = _scrollObj.GetComponent<SpringPanel>();
						spr.enabled = false;


						// Wraps within 0 to 2: 2 plus 1 becomes 0, and 0 minus 1 becomes 2.
						_sortieData.SelectPartyId = _sortieData.SelectPartyId + ofsIdx;
						if (_sortieData.SelectPartyId > 2)
							_sortieData.SelectPartyId = 0;
						else if (_sortieData.SelectPartyId < 0)
							_sortieData.SelectPartyId = 2;

						// スクロールオブジェクトの順番をシフト
						ofsIdx = _sortieData.SelectPartyId;
						this.SetPartyObjXpos(ofsIdx);
					}
				}
			}

		
			/// <summary>
			/// Rotates pages around the selected one; with id 2, page 2 goes to 0, page 0 to 1136
			/// and page 1 to -1136. Needs at least three entries in _objList.
			/// </summary>
			private void SetPartyObjXpos(int id)
			{
				// ずらす処理
				for (int i = 0; i < 3; i++)
				{
					Vector3 pos = _objList[id].transform.localPosition;
					pos.x = _partyObjOfsX[i];
					_objList[id].transform.localPosition = pos;

					id++;
					if (id >= 3)
						id = 0;
				}
			}
			
			/// <summary>
			/// Shortens a skill line to a display width of 70 units and appends the "MO_96" text
			/// when it is cut; otherwise the string is returned unchanged.
			/// </summary>
			private string SortingLeaderSkillWord(string str)
			{
				int maxByteCount = 70;
				ulong byteCount = 0;
				int cutPos = 0;
				bool overFlag = false;
				for (int i = 0; i < str.Length; i++) 
				{
					string msg_s = str.Substring(i,1);
					// Bracket tags of 8 characters ('[' plus six plus ']') or 3 characters are
					// skipped without counting; i jumps to the ']' and the loop step moves past
					// it.
					if(msg_s[0] == '[')
					{
						string msg2_s = (i + 7 < str.Length) ? str.Substring(i+7,1) : string.Empty;
						if(msg2_s != string.Empty && msg2_s[0] == ']')
						{
							i+=7;
							continue;
						}
						else
						{
							msg2_s = (i + 2 < str.Length) ? str.Substring(i+2,1) : string.Empty;
							if(msg2_s != string.Empty && msg2_s[0] == ']')
							{
								i+=2;
								continue;
							}
						}
					}
					// A character needing more than one UTF-8 byte counts as 2 units, others as 1.
					if(System.Text.Encoding.UTF8.GetByteCount(msg_s)>1)
					{
						byteCount+=2;
					}
					else
					{
						byteCount+=1;
					}
					
					if(byteCount>(ulong)maxByteCount)
					{
						overFlag = true;
						break;
					}
				}
				
				string MSG_S = str;
				
				if(overFlag == true)
				{
					byteCount = 0;
					// Second pass with a limit of 68, leaving room for the appended text; since it
					// counts exactly like the first pass, which exceeded 70, it always breaks.
					for (int i = 0; i < str.Length; i++) 
					{
						string msg_s = str.Substring(i,1);
						// cutPos is recorded before counting, so at the break it points at the
						// first character that does not fit.
						cutPos = i;
						if(msg_s[0] == '[')
						{
							string msg2_s = (i + 7 < str.Length) ? str.Substring(i+7,1) : string.Empty;
							if(msg2_s != string.Empty && msg2_s[0] == ']')
							{
								i+=7;
								continue;
							}
							else
							{
								msg2_s = (i + 2 < str.Length) ? str.Substring(i+2,1) : string.Empty;
								if(msg2_s != string.Empty && msg2_s[0] == ']')
								{
									i+=2;
									continue;
								}
							}
						}
						if(System.Text.Encoding.UTF8.GetByteCount(msg_s)>1)
						{
							byteCount+=2;
						}
						else
						{
							byteCount+=1;
						}
						{
							if(byteCount>(ulong)(maxByteCount-2))
							{
								break;
							}
						}
					}
					// Example: 40 two-unit characters exceed 70 at the 36th character (72). In
					// this pass the count passes 68 at index 34 (70), so 34 characters are kept
					// and "MO_96" is appended.
					MSG_S = str.Substring(0,cutPos);
					MSG_S+= Localized.Text("MO_96");
				}
				return MSG_S;
			}

		} // class PartySelScrollInfo

	} // namespace Sortie
}// namespace Pluto
