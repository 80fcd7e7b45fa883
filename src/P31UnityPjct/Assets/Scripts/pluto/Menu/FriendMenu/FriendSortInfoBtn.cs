/*
 * Handles the buttons inside the sort window. Each button calls one of the public click methods,
 * and _id tells it which order, element, tap slot or sort key it stands for. Every click method
 * starts the button's scale animation and adds its matching End method to the tween's onFinished,
 * so the real work happens only after the animation. The End methods edit the shared
 * FriendMenuData sort fields and set SortInfoUpdateFlag. The OK path then sorts the list, while
 * cancel copies back the dummy values saved when the window opened.
 */
using UnityEngine;
using Pluto;
using Pluto.Model;

namespace Pluto
{
	namespace Menu
	{
		public class FriendSortInfoBtn : MonoBehaviour
		{
			//呼び出すサウンド
			[SerializeField]
			private string _seName = null;
			
			//新フレンドメニュー用データ
			FriendMenuData _friendmenuData = null;
			//ボタン用ID ふりわけ用
			public int _id;
			
			
			void Start()
			{
				_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
			}
			
			
			/// <summary>
			/// ソートウィンドウが開いたときの各ボタン
			/// </summary>
			public void OnEnterBtnClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnEnterBtnClickEnd));
			}
			public void OnEnterBtnClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				//メインオブジェクト & 表示処理切り替え
				SceneFriendMenu _friendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				// SortRequestModeFlag picks which list gets sorted. GenerateFriendList clears it
				// in Awake and in every Update.
				_friendmenudata.SortUpdateFlag = true;
				//フレンドソートのフラグがtrueならフレンドリクエストメニューのソート実行
				if(_friendmenudata.SortRequestModeFlag == true)
				{
					_friendmenudata.SortRequestFriends();
				}
				else {
					_friendmenudata.SortFriends();
				}
				
				// The window is closed last, after the new sort has been applied.
				_friendmenu.WarningDisp(false,"IconSortWindow",string.Empty);
			}
			
			
			/// <summary>
			/// ソートウィンドウが開いたときの各ボタン
			/// </summary>
			public void OnCancelBtnClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnCancelBtnClickEnd));
			}
			public void OnCancelBtnClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				//メインオブジェクト & 表示処理切り替え
				SceneFriendMenu _friendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				//現在の値をダミーで保存していた昇順と降順と用語の値に戻す
				_friendmenudata.SortOrderFlag = _friendmenudata.SortOrderFlagDummy;
				_friendmenudata.SortFlagId = _friendmenudata.SortFlagIdDummy;
				int _cnt = 0;
				foreach(bool _sFlag in _friendmenudata.SortElementFlagDummy)
				{
					_friendmenudata.SortElementFlag[_cnt] = _sFlag;
					++_cnt;
				}
				_cnt = 0;
				foreach(bool _tFlag in _friendmenudata.SortTapFlagDummy)
				{
					_friendmenudata.SortTapFlag[_cnt] = _tFlag;
					++_cnt;
				}
				
				_friendmenu.WarningDisp(false,"IconSortWindow",string.Empty);
			}
			
			
			
			/// <summary>
			/// 昇順と降順の切り替え
			/// </summary>
			public void OnOrderClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnOrderClickEnd));
			}
			public void OnOrderClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				// Only _id 1 selects ascending. Any other value, 0 or 2 for example, selects
				// descending.
				if(_id == 1)
				{
					_friendmenudata.SortOrderFlag = true;
				}
				else
				{
					_friendmenudata.SortOrderFlag = false;
				}
				_friendmenudata.SortInfoUpdateFlag = true;
			}
			
			/// <summary>
			/// 属性で並び変えるときのON、OFF
			/// </summary>
			public void OnElementClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnElementClickEnd));
			}
			public void OnElementClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				//ONであればOFFに、OFFであればONに
				_friendmenudata.SortElementFlag[_id] = !_friendmenudata.SortElementFlag[_id];
				//全てボタンのフラグチェック
				_friendmenudata.SortSelectAllCheck();
				_friendmenudata.SortInfoUpdateFlag = true;
			}
			
			/// <summary>
			/// リーダー率で並び変えるときのON、OFF
			/// </summary>
			public void OnTapClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnTapClickEnd));
			}
			public void OnTapClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				//ONであればOFFに、OFFであればONに
				_friendmenudata.SortTapFlag[_id] = !_friendmenudata.SortTapFlag[_id];
				//全てボタンのフラグチェック
				_friendmenudata.SortSelectAllCheck();
				_friendmenudata.SortInfoUpdateFlag = true;
			}
			
			/// <summary>
			/// 並び替えを行う事柄
			/// </summary>
			public void OnFlagIdClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnFlagIdClickEnd));
			}
			public void OnFlagIdClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				//GetしたID代入
				_friendmenudata.SortFlagId = _id;
				_friendmenudata.SortInfoUpdateFlag = true;
			}
			
			/// <summary>
			/// 全てボタンのON、OFF
			/// </summary>
			public void OnSelectAllClick()
			{
				//ボタンアニメーションを再生
				TweenScale _tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
				//アニメーション終了時に呼ばれるイベント
				EventDelegate.Add(_tween.onFinished, new EventDelegate.Callback(OnSelectAllClickEnd));
			}
			public void OnSelectAllClickEnd()
			{
				//ボタンMask非表示
				_friendmenuData.SetMaskDisp(false);
				//SE再生
				_friendmenuData.SePlay(_seName);
				
				FriendMenuData _friendmenudata = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
				//常にONにする
				_friendmenudata.SortSelectAllFlag = true;
				_friendmenudata.SortSelectAll();
				_friendmenudata.SortInfoUpdateFlag = true;
			}
		}
	}
}
