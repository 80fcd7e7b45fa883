/*
 * Redraws the sort window from FriendMenuData every frame: the order tabs, the select-all tab, the
 * element and tap icons, and the highlighted sort-key button. It only reads the shared sort
 * fields, which FriendSortInfoBtn changes, so any change appears on the next frame. Child objects
 * are looked up by name each frame. The name arrays pair index for index with the flag arrays and
 * with SortFlagId.
 */
using UnityEngine;
using Pluto;
using Pluto.Model;

namespace Pluto
{
	namespace Menu
	{
		public class FriendSortInfo : MonoBehaviour
		{
			//新フレンドメニュー用データ
			FriendMenuData _friendmenuData = null;
				
			//用語用キー
			private string[] _sortUpFont={
				"GetBtn",
				"LevelBtn",
				"AtkBtn",
				"HpBtn",
				"ElementBtn",
				"RareBtn",
				"TypeBtn",
				"SkillLvBtn"};
			//ラベル名
			private string[] _sortUpFontLabel={
				"GetFont",
				"LevelFont",
				"AtkFont",
				"HpFont",
				"ElementFont",
				"RareFont",
				"TypeFont",
				"SkillLvFont"};
			//属性ボタン
			private string[] _sortElementFont={
				"ElementIconFire",
				"ElementIconWater",
				"ElementIconWood",
				"ElementIconDark",
				"ElementIconLight"
			};
			//率ボタン
			private string[] _sortTapFont={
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
			
			
			
			void Start()
			{
				_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				
			}
			void Update()
			{
				// FriendMenuCommon sits on the same FriendMenuData object and supplies the tinting
				// used for the icons below.
				FriendMenuCommon common = GameObject.Find("FriendMenuData").GetComponent<FriendMenuCommon>();
				//昇順と降順ボタンアイコンのObject取得
				UISprite _ascendingUISprite = this.transform.FindChild("AscendingBtn").GetComponent<UISprite>();
				UISprite _descendingUISprite = this.transform.FindChild("DescendingBtn").GetComponent<UISprite>();
				UISprite _ascendingUISprite2 = this.transform.FindChild("AscendingText").GetComponent<UISprite>();
				UISprite _descendingUISprite2 = this.transform.FindChild("DescendingText").GetComponent<UISprite>();
				//昇順と降順ボタンをON、OFF
				if(_friendmenuData.SortOrderFlag == true)
				{
					_ascendingUISprite.spriteName = "btn_tab_on";
					_descendingUISprite.spriteName = "btn_tab_off";
					_ascendingUISprite2.spriteName = "icon_text_up_on";
					_descendingUISprite2.spriteName = "icon_text_down_off";
				}
				else
				{
					_ascendingUISprite.spriteName = "btn_tab_off";
					_descendingUISprite.spriteName = "btn_tab_on";
					_ascendingUISprite2.spriteName = "icon_text_up_off";
					_descendingUISprite2.spriteName = "icon_text_down_on";
				}
				//全てボタンアイコンのObject取得
				UISprite _selectAllUISprite = this.transform.FindChild("SelectAllBtn").GetComponent<UISprite>();
				UISprite _selectAllUISpriteFont = _selectAllUISprite.transform.FindChild("SelectAllText").GetComponent<UISprite>();
				//全てボタンをON、OFF
				if(_friendmenuData.SortSelectAllFlag == true)
				{
					_selectAllUISprite.spriteName = "btn_tab_on";
					_selectAllUISpriteFont.spriteName = "icon_text_all_on";
				}
				else
				{
					_selectAllUISprite.spriteName = "btn_tab_off";
					_selectAllUISpriteFont.spriteName = "icon_text_all_off";
				}
				
				//属性ソートアイコンを表示
				//ON、OFFの表示切替
				int _cnt = 0;
				// Each flag tints the icon with the same index: on is white, off is gray at 0.3.
				// SortElementFlag can hold at most five entries and SortTapFlag at most nine, the
				// lengths of the name arrays; a longer array would index past them.
				foreach(bool _sFlag in _friendmenuData.SortElementFlag)
				{
					if(_sFlag == true)
						common.IconSetColor(this.transform.FindChild(_sortElementFont[_cnt]).gameObject,new Color(1,1,1));//白
					else
						common.IconSetColor(this.transform.FindChild(_sortElementFont[_cnt]).gameObject,new Color(0.3f,0.3f,0.3f));//灰色
					++_cnt;
				}
				
				//リーダーの率ソートアイコンを表示
				//ON、OFFの表示切替
				_cnt = 0;
				foreach(bool _tFlag in _friendmenuData.SortTapFlag)
				{
					if(_tFlag == true)
						common.IconSetColor(this.transform.FindChild(_sortTapFont[_cnt]).gameObject,new Color(1,1,1));//白
					else
						common.IconSetColor(this.transform.FindChild(_sortTapFont[_cnt]).gameObject,new Color(0.3f,0.3f,0.3f));//灰色
					++_cnt;
				}
				
				//用語ボタンアイコンのObject取得
				for(int _cnt1=0; _cnt1 < _sortUpFont.Length; _cnt1++)
				{
					UISprite _UISpriteBtn = this.transform.FindChild(_sortUpFont[_cnt1]).GetComponent<UISprite>();
					//用語を押したときに色を変更
					UILabel _uLabel = _UISpriteBtn.transform.FindChild(_sortUpFontLabel[_cnt1]).GetComponent<UILabel>();

					//ソートフラグのIdと一致するボタンを変更
					if(_cnt1 == _friendmenuData.SortFlagId)
					{
						_UISpriteBtn.spriteName = "btn_bg_green_5";
						_uLabel.color = new Color(1,1,0);
					}
					else
					{
						_UISpriteBtn.spriteName = "btn_bg_gray_5";
						_uLabel.color = new Color(1,1,1);
					}
				}
			}
		}
	}
}
