/*
 * Drives the friend list's sort button. Each frame it shows the localized label for the current
 * sort key and sort order. A click, after the button animation finishes, opens the icon sort
 * window. Both parts rely on the FriendMenuData object found by name, whose SortFlagId picks one
 * of eight label keys. Before the window opens, the current sort settings are copied into the
 * FriendMenuData dummy fields, so the window's cancel button can put them back.
 */
using UnityEngine;
using Pluto;
using Pluto.Model;

namespace Pluto
{
	namespace Menu
	{
		public class FriendSortBtn : MonoBehaviour
		{
			//新フレンドメニュー用データ
			FriendMenuData _friendmenuData = null;
			
			//呼び出すサウンド
			[SerializeField]
			private string _seName = null;
			
			//用語用key
			private string[] _sortUpFont={
				"FR_20",
				"FR_21",
				"FR_22",
				"FR_23",
				"FR_24",
				"FR_25",
				"FR_26",
				"FR_27"};
	
			void Start()
			{
				_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				
			}
			/// <summary>
			/// OnEnable runs before Start, so the data reference is fetched here as well. Each time
			/// the button is enabled, the sort key goes back to index 0.
			/// </summary>
			void OnEnable()
			{
				_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				_friendmenuData.SortFlagId = 0;
			}
			
			void Update()
			{
				UILocalize _uLabel = this.transform.FindChild("SortUpFont").gameObject.GetComponent<UILocalize>();
				// SortFlagId must lie in 0 to 7, the bounds of _sortUpFont. For example, 2 selects
				// FR_22.
				_uLabel.key = _sortUpFont[_friendmenuData.SortFlagId];
				_uLabel.value = Localized.Text(_uLabel.key);
				
				_uLabel = this.transform.FindChild("SortDownFont").gameObject.GetComponent<UILocalize>();
				// SortOrderFlag true shows FR_28 and false shows FR_29. The value is read again
				// every frame, so an order change in the sort window appears here on the next
				// frame.
				_uLabel.key = _friendmenuData.SortOrderFlag == true?"FR_28":"FR_29";
				_uLabel.value = Localized.Text(_uLabel.key);
				
				// Keys FR_22 and FR_23 (SortFlagId 2 and 3) are shown on the SortUpFontAdlib label
				// in place of SortUpFont. Every other key brings the standard label back.
				if(_sortUpFont[_friendmenuData.SortFlagId] == "FR_22" ||
				   _sortUpFont[_friendmenuData.SortFlagId] == "FR_23")
				{
					//key値変更
					this.transform.FindChild("SortUpFontAdlib").gameObject.SetActive(true);
					this.transform.FindChild("SortUpFont").gameObject.SetActive(false);
					_uLabel = this.transform.FindChild("SortUpFontAdlib").gameObject.GetComponent<UILocalize>();
					_uLabel.key = _sortUpFont[_friendmenuData.SortFlagId];
					_uLabel.value = Localized.Text(_uLabel.key);
				}
				else
				{
					//標準値に戻す
					this.transform.FindChild("SortUpFontAdlib").gameObject.SetActive(false);
					this.transform.FindChild("SortUpFont").gameObject.SetActive(true);
				}
			}
			
			public void BtnClickAnim()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(SortBtnClick));
			}
			
			/// <summary>
			/// アイコンソートウィンドウの表示(OKボタン)
			/// </summary>
			public void SortBtnClick()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				//メインオブジェクト & 表示処理切り替え
				SceneFriendMenu _friendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				// Only shows the window. The sort fields are not changed until a button inside it
				// is pressed.
				_friendmenu.WarningDisp(true,"IconSortWindow",string.Empty);
				
				//表示更新
				_friendmenuData.SortInfoUpdateFlag = true;
				
				//現在のソートの情報をダミーに保存
				_friendmenuData.SortOrderFlagDummy = _friendmenuData.SortOrderFlag;
				_friendmenuData.SortFlagIdDummy = _friendmenuData.SortFlagId;
				// The dummy arrays are filled index by index from the live arrays, so each dummy
				// array must be at least as long as its source.
				int _cnt = 0;
				foreach(bool _sFlag in _friendmenuData.SortElementFlag)
				{
					_friendmenuData.SortElementFlagDummy[_cnt] = _sFlag;
					++_cnt;
				}
				_cnt = 0;
				foreach(bool _tFlag in _friendmenuData.SortTapFlag)
				{
					_friendmenuData.SortTapFlagDummy[_cnt] = _tFlag;
					++_cnt;
				}
				
			}
		}
	}
}
