/*
 * Mirrors the monster box sort settings, held by the SceneMonsterBox on the "MonsterBox" object,
 * onto a cloned sort panel. Start finds that controller and clones the serialized source panel as
 * a child of this object. Update polls the controller's SortInfoUpdateFlag and, when it is set,
 * clears it and redraws either the illustrated-book set of buttons or the normal set, chosen by
 * SortIllustratedFlag. A redraw sets the ascending/descending tabs, the select-all tab, the tint
 * of the element and tap icons, and the highlighted sort-key button. Normal mode also moves its
 * eight key buttons into a per-SortPlace layout. If SortStartFlag was set, that redraw also plays
 * one bounce-in scale tween.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		/// <summary>
		/// モンスターBOX： ソート説明ウィジット処理
		/// </summary>
		public class MonsterSortInfo : MonoBehaviour
		{
			/// <summary>
			/// モンスターBOXシーンコントローラー
			/// </summary>
			SceneMonsterBox     _monsterData;
			/// <summary>
			/// ソートスタートフラグ
			/// </summary>
			bool                _sortStartFlag;
			/// <summary>
			/// 複製モデル（最大ソート連）
			/// </summary>
			GameObject          _sortBaseCloneObj;

			/// <summary>
			/// Once set, the next redraw in Update plays the bounce tween and clears the flag, so
			/// it fires once per request.
			/// </summary>
			public bool SortStartFlag
			{
				get { return _sortStartFlag; }
				set { _sortStartFlag = value; }
			}

			/// <summary>
			/// モンスターソートフォント（Normal）
			/// </summary>
			string[]            _sortUpFont = {
				"GetBtn",
				"LevelBtn",
				"AtkBtn",
				"HpBtn",
				"ElementBtn",
				"RareBtn",
				"TypeBtn",
				"CostBtn"
			};
			/// <summary>
			/// モンスターソートフォントラベル（Normal）
			/// </summary>
			string[]            _sortUpFontLabel = {
				"GetFont",
				"LevelFont",
				"AtkFont",
				"HpFont",
				"ElementFont",
				"RareFont",
				"TypeFont",
				"CostFont"
			};
			/// <summary>
			/// モンスターソートフォント（Illustrated）
			/// </summary>
			string[]            _illSortUpFont = {
				"NumberBtn",
				"ElementBtn",
				"RareBtn",
				"TypeBtn",
				"CostBtn"
			};
			/// <summary>
			/// モンスターソートフォントラベル（Illustrated）
			/// </summary>
			string[]            _illSortUpFontLabel = {
				"NumberFont",
				"ElementFont",
				"RareFont",
				"TypeFont",
				"CostFont"
			};
			/// <summary>
			/// モンスターソートアイコンフォント
			/// </summary>
			string[]            _sortElementFont = {
				"ElementIconFire",
				"ElementIconWater",
				"ElementIconWood",
				"ElementIconLight",
				"ElementIconDark"
			};
			/// <summary>
			/// モンスターソートアイコンフォント
			/// </summary>
			string[]            _sortTapFont = {
				"TapIcon1",
				"TapIcon2",
				"TapIcon3",
				"TapIcon4",
				"TapIcon5",
				"TapIcon6",
				"TapIcon7",
				"TapIcon8",
				"TapIcon9"
			};

			/// <summary>
			/// ソースモデル
			/// </summary>
			[SerializeField]
			GameObject          _sortBaseObj;

			/// <summary>
			/// Start this instance.
			/// </summary>
			void Start () 
			{
				// モンスターBOXシーンコントローラー取得
				_monsterData = GameObject.Find( "MonsterBox" ).GetComponent<SceneMonsterBox> ();
				
				// ベースオブジェクト複製
				_sortBaseCloneObj = NGUITools.AddChild (gameObject, _sortBaseObj);
				// Every later FindChild call searches this clone, never the serialized source
				// object.
				_sortBaseCloneObj.name = _sortBaseObj.name;
			}
			
			/// <summary>
			/// Update this instance.
			/// </summary>
			void Update () 
			{
				// The flag is a one-shot request that other code raises after changing sort state;
				// clearing it first means each request causes one redraw, not one per frame.
				if (_monsterData.SortInfoUpdateFlag) {
					_monsterData.SortInfoUpdateFlag = false;

					// ソート表示更新
					if (_monsterData.SortIllustratedFlag) {
						SortUpdateIllustrated();
					} else {
						SortUpdateNormal();
					}

					if (_sortStartFlag) {
						_sortStartFlag = false;
						// Scales the panel from 1.05 on x and y back to 1 over half a second with
						// a bounce curve.
						TweenScale ts = TweenScale.Begin (gameObject, 0.5f, Vector3.one);
						ts.from = new Vector3(1.05f, 1.05f, 1.0f);
						ts.method = UITweener.Method.BounceIn;
					}
				}
			}

			/// <summary>
			/// ソート表示処理
			/// </summary>
			void SortUpdateNormal()
			{
				// MonsterBoxCommon is looked up on every redraw and used only for IconSetColor.
				MonsterBoxCommon mbc = GameObject.Find( "MonsterBox" ).GetComponent<MonsterBoxCommon> ();

				GameObject sortWindow = _sortBaseCloneObj;
				UISprite orderBtnSprite = sortWindow.transform.FindChild ("AscendingBtn").GetComponent<UISprite> ();
				UISprite orderBtnSprite2 = sortWindow.transform.FindChild ("DescendingBtn").GetComponent<UISprite> ();
				UISprite orderFontSprite = sortWindow.transform.FindChild ("AscendingText").GetComponent<UISprite> ();
				UISprite orderFontSprite2 = sortWindow.transform.FindChild ("DescendingText").GetComponent<UISprite> ();
				// True lights the ascending tab and text and dims the descending ones; false does
				// the reverse, so one of the pair reads as on.
				if (_monsterData.GetSortOrderFlag ()) {
					orderBtnSprite.spriteName = "btn_tab_on";
					orderBtnSprite2.spriteName = "btn_tab_off";
					orderFontSprite.spriteName = "icon_text_up_on";
					orderFontSprite2.spriteName = "icon_text_down_off";
				} else {
					orderBtnSprite.spriteName = "btn_tab_off";
					orderBtnSprite2.spriteName = "btn_tab_on";
					orderFontSprite.spriteName = "icon_text_up_off";
					orderFontSprite2.spriteName = "icon_text_down_on";
				}
				
				// UIButton shows normalSprite again after hover or press, so it is synced to the
				// sprite just chosen; without this the button would fall back to its previous
				// look.
				UIButton orderBtn = sortWindow.transform.FindChild ("AscendingBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = orderBtnSprite.spriteName;
				}
				
				orderBtn = sortWindow.transform.FindChild ("DescendingBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = orderBtnSprite2.spriteName;
				}
				
				UISprite selectAllSprite = sortWindow.transform.FindChild ("SelectAllBtn").GetComponent<UISprite>();
				UISprite selectAllFont = selectAllSprite.transform.FindChild ("SelectAllText").GetComponent<UISprite>();
				if (_monsterData.GetSortSelectAllFlag ()) {
					selectAllSprite.spriteName = "btn_tab_on";
					selectAllFont.spriteName = "icon_text_all_on";
				} else {
					selectAllSprite.spriteName = "btn_tab_off";
					selectAllFont.spriteName = "icon_text_all_off";
				}
				
				orderBtn = sortWindow.transform.FindChild ("SelectAllBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = selectAllSprite.spriteName;
				}
				
				// Flags map to icons by position: flag 0 tints _sortElementFont[0], and so on, so
				// the list may hold at most five entries. Selected icons are drawn white,
				// unselected ones dimmed to 0.3 gray.
				int value = 0;
				foreach (bool bv in _monsterData.GetSortElementFlagList()) {
					if (bv) {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortElementFont [value]).gameObject, new Color (1.0f, 1.0f, 1.0f));
					} else {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortElementFont [value]).gameObject, new Color (0.3f, 0.3f, 0.3f));
					}
					value++;
				}
				
				value = 0;
				// Same scheme for the tap icons, which allow at most nine flags.
				foreach (bool bv in _monsterData.GetSortTapFlagList()) {
					if (bv) {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortTapFont [value]).gameObject, new Color (1.0f, 1.0f, 1.0f));
					} else {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortTapFont [value]).gameObject, new Color (0.3f, 0.3f, 0.3f));
					}
					value++;
				}
				
				// The loop index is the sort id. For example, a GetSortFlagId of 2 gives "AtkBtn"
				// the green background and a yellow label, and every other key gets gray with a
				// white label.
				for(int i = 0;i < _sortUpFont.Length;i++){
					
					UISprite bS = sortWindow.transform.FindChild (_sortUpFont [i]).gameObject.GetComponent<UISprite>();
					UILabel bF = bS.transform.FindChild (_sortUpFontLabel [i]).GetComponent<UILabel>();
					if (i == _monsterData.GetSortFlagId ()) {
						bS.spriteName = "btn_bg_green_5";
						bF.color = new Color (1.0f, 1.0f, 0.0f);
					} else {
						bS.spriteName = "btn_bg_gray_5";
						bF.color = new Color (1.0f, 1.0f, 1.0f);
					}
					
					orderBtn = sortWindow.transform.FindChild (_sortUpFont [i]).gameObject.GetComponent<UIButton> ();
					if (orderBtn != null) {
						orderBtn.normalSprite = bS.spriteName;
					}
				}

				// The layout depends on where the box was opened. A mode not listed here leaves
				// the buttons where they are.
				switch(_monsterData.SortPlace)
				{
				case SceneMonsterBox.SortPlaceMode.PowerUpBase:
					// Entry i is the grid slot for _sortUpFont[i]. Here GetBtn (index 0) and
					// RareBtn (index 5) trade places, so Rare takes slot 0.
					SetSortButtonPosition(new int[8]{5,1,2,3,4,0,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.PowerUpMat:
					SetSortButtonPosition(new int[8]{5,1,2,3,4,0,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.EvolveBase:
					// Swaps Get and Level, so LevelBtn takes slot 0.
					SetSortButtonPosition(new int[8]{1,0,2,3,4,5,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.SkillUpBase:
					// Swaps Get and Hp, so HpBtn takes slot 0.
					SetSortButtonPosition(new int[8]   {4,1,2,3,0,5,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.SkillUpMat:
					SetSortButtonPosition(new int[8]{1,0,2,3,4,5,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.Sell:
					SetSortButtonPosition(new int[8]                  {5,1,2,3,4,0,6,7});
					break;
				case SceneMonsterBox.SortPlaceMode.MonsterList:
					SetSortButtonPosition(new int[8]{5,1,2,3,4,0,6,7});
					break;
				}
			}

			/// <summary>
			/// イラスト図鑑ソート表示処理
			/// </summary>
			void SortUpdateIllustrated()
			{
				// The illustrated variant reads the Ill* properties directly instead of the
				// getters, has five keys instead of eight, and does not reposition any buttons.
				MonsterBoxCommon mbc = GameObject.Find( "MonsterBox" ).GetComponent<MonsterBoxCommon> ();
				
				GameObject sortWindow = _sortBaseCloneObj;
				UISprite orderBtnSprite = sortWindow.transform.FindChild ("AscendingBtn").GetComponent<UISprite> ();
				UISprite orderBtnSprite2 = sortWindow.transform.FindChild ("DescendingBtn").GetComponent<UISprite> ();
				UISprite orderFontSprite = sortWindow.transform.FindChild ("AscendingText").GetComponent<UISprite> ();
				UISprite orderFontSprite2 = sortWindow.transform.FindChild ("DescendingText").GetComponent<UISprite> ();
				if (_monsterData.IllSortOrderFlag) {
					orderBtnSprite.spriteName = "btn_tab_on";
					orderBtnSprite2.spriteName = "btn_tab_off";
					orderFontSprite.spriteName = "icon_text_up_on";
					orderFontSprite2.spriteName = "icon_text_down_off";
				} else {
					orderBtnSprite.spriteName = "btn_tab_off";
					orderBtnSprite2.spriteName = "btn_tab_on";
					orderFontSprite.spriteName = "icon_text_up_off";
					orderFontSprite2.spriteName = "icon_text_down_on";
				}
				
				UIButton orderBtn = sortWindow.transform.FindChild ("AscendingBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = orderBtnSprite.spriteName;
				}
				
				orderBtn = sortWindow.transform.FindChild ("DescendingBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = orderBtnSprite2.spriteName;
				}
				
				UISprite selectAllSprite = sortWindow.transform.FindChild ("SelectAllBtn").GetComponent<UISprite>();
				UISprite selectAllFont = selectAllSprite.transform.FindChild ("SelectAllText").GetComponent<UISprite>();
				if (_monsterData.IllSortSelectAllFlag) {
					selectAllSprite.spriteName = "btn_tab_on";
					selectAllFont.spriteName = "icon_text_all_on";
				} else {
					selectAllSprite.spriteName = "btn_tab_off";
					selectAllFont.spriteName = "icon_text_all_off";
				}
				
				orderBtn = sortWindow.transform.FindChild ("SelectAllBtn").GetComponent<UIButton> ();
				if (orderBtn != null) {
					orderBtn.normalSprite = selectAllSprite.spriteName;
				}
				
				int value = 0;
				foreach (bool bv in _monsterData.IllSortElementFlag) {
					if (bv) {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortElementFont [value]).gameObject, new Color (1.0f, 1.0f, 1.0f));
					} else {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortElementFont [value]).gameObject, new Color (0.3f, 0.3f, 0.3f));
					}
					value++;
				}
				
				value = 0;
				foreach (bool bv in _monsterData.IllSortTapFlag) {
					if (bv) {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortTapFont [value]).gameObject, new Color (1.0f, 1.0f, 1.0f));
					} else {
						mbc.IconSetColor (sortWindow.transform.FindChild (_sortTapFont [value]).gameObject, new Color (0.3f, 0.3f, 0.3f));
					}
					value++;
				}
				
				for(int i = 0;i < _illSortUpFont.Length;i++){
					
					UISprite bS = sortWindow.transform.FindChild (_illSortUpFont [i]).gameObject.GetComponent<UISprite>();
					UILabel bF = bS.transform.FindChild (_illSortUpFontLabel [i]).GetComponent<UILabel>();
					// IllSortFlagId indexes _illSortUpFont, so id 0 highlights NumberBtn here,
					// while id 0 in normal mode highlights GetBtn.
					if (i == _monsterData.IllSortFlagId) {
						bS.spriteName = "btn_bg_green_5";
						bF.color = new Color (1.0f, 1.0f, 0.0f);
					} else {
						bS.spriteName = "btn_bg_gray_5";
						bF.color = new Color (1.0f, 1.0f, 1.0f);
					}
					
					orderBtn = sortWindow.transform.FindChild (_illSortUpFont [i]).gameObject.GetComponent<UIButton> ();
					if (orderBtn != null) {
						orderBtn.normalSprite = bS.spriteName;
					}
				}
			}

			/// <summary>
			/// ソートボタンの位置移動処理
			/// </summary>
			/// <param name="sortNo">ソート番号</param>
			void SetSortButtonPosition(int[] sortNo)
			{
				// ソートウィンドウの取得
				GameObject sortBaseObj = _sortBaseCloneObj;

				// Slots form a four-column grid starting at (-260, -78), with columns 150 apart
				// and rows 69 apart. Slot 5, for example, falls in column 1, row 1, which gives x
				// = -110 and y = -147.
				Vector3 basePosition = new Vector3(-260.0f, -78.0f, 0.0f);
				// The loop runs over all eight normal key names, so sortNo needs at least eight
				// entries. The slots 0–7 fill two rows of four.
				for(int ct = 0;ct < _sortUpFont.Length;ct++){
					GameObject bObj = sortBaseObj.transform.FindChild (_sortUpFont[ct]).gameObject;
					int num = sortNo[ct];
					Vector3 p;
					p = new Vector3();
					p.x = basePosition.x + (num % 4) * 150.0f;
					p.y = basePosition.y - (num / 4) * 69.0f;
					p.z = basePosition.z;
					bObj.transform.localPosition = p;
				}
			}
		}
	}
}
