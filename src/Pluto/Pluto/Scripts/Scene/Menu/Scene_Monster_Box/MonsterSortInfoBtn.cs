/*
 * Handles taps on the buttons of the monster box sort window; each instance is set up in the
 * inspector with a sound name and an _id. Most handlers work in two phases. The click method does
 * nothing while this instance is locked; otherwise it starts the click tween, plays the sound,
 * locks, and registers a matching End method on the tween's onFinished. The End method checks the
 * lock again, writes the change into SceneMonsterBox, raises SortInfoUpdateFlag so MonsterSortInfo
 * redraws, and unlocks. Enter applies its sort at click time and stays locked until a ten-frame
 * countdown in Update closes the window. Cancel closes the window after resetting the settings
 * from the Dummy copies.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		/// <summary>
		/// モンスターBOX： ソート説明ウィジット処理
		/// </summary>
		public class MonsterSortInfoBtn : MonoBehaviour
		{
			/// <summary>
			/// SEネーム
			/// </summary>
			[SerializeField]
			private string      _seName;
			/// <summary>
			/// Id
			/// </summary>
			[SerializeField]
			private int         _id;
			/// <summary>
			/// モンスターBOXシーンコントローラー
			/// </summary>
			SceneMonsterBox     _monsterData;
			/// <summary>
			/// ロックフレーム数
			/// </summary>
			int                 _lockFrames = 0;
			/// <summary>
			/// ロックフラグ
			/// </summary>
			bool                _isLocked = false;

			/// <summary>
			/// The lock belongs to this one component, so it blocks repeat taps on this button
			/// only.
			/// </summary>
			public bool IsLocked
			{
				get { return _isLocked; }
				set { _isLocked = value; }
			}

			/// <summary>
			/// Start this instance.
			/// </summary>
			void Start () 
			{
				_monsterData = GameObject.Find( "MonsterBox" ).GetComponent<SceneMonsterBox> ();
			}
			
			/// <summary>
			/// Update this instance.
			/// </summary>
			void Update () 
			{
				// The countdown is armed by OnEnterBtnClickEnd. If it is set to 10, the window
				// closes on the tenth Update after that, when the value reaches 0, and the lock is
				// released at the same moment.
				if (_lockFrames > 0) {
					_lockFrames--;
					if (_lockFrames == 0) {
						SceneMonsterBox monsterData = GameObject.Find( "MonsterBox" ).GetComponent<SceneMonsterBox> ();
						if (_monsterData.SortIllustratedFlag) {
							// The window name to close depends on which mode the sort window was
							// opened in.
							monsterData.SortDisp(false, "IllustratedIconSortWindow");
						} else {
							monsterData.SortDisp(false, "IconSortWindow");
						}
						_monsterData.SetMaskDisp(false);
						IsLocked = false;
					}
				}
			}

			#region 実行処理
			/// <summary>
			/// OnEnter処理
			/// </summary>
			public void OnEnterBtnClick()
			{
				if (IsLocked) {
					return;
				}
				_monsterData.SePlay (_seName);
				// Unlike the other handlers, Enter raises the update flags and sorts immediately,
				// before the click tween has finished.
				_monsterData.SortUpdateFlag = true;
				_monsterData.PartyMemberUpdateFlag = true;
				_monsterData.PowerUpMatSelUpdateFlag = true;
				_monsterData.SortMonsters ();
				if (_monsterData.SortIllustratedFlag) {
					_monsterData.IllustratedIconUpdate ();
				} else {
					// In the two material-selection modes, the material icons are reset; in every
					// other mode, the base icons are reset.
					if(_monsterData.SortPlace != SceneMonsterBox.SortPlaceMode.PowerUpMat &&
					   _monsterData.SortPlace != SceneMonsterBox.SortPlaceMode.SkillUpMat)  
					{
						_monsterData.MonsterBaseIconResetFlag = true;
					}
					else
					{
						_monsterData.MonsterMatIconResetFlag = true;
					}

				}
				TweenScale ts = _monsterData.SetBtnClickAnime(gameObject, true);
				EventDelegate.Add (ts.onFinished, OnEnterBtnClickEnd);
				// The lock stays on through OnEnterBtnClickEnd and is released only by the
				// countdown in Update.
				IsLocked = true;
			}

			/// <summary>
			/// OnEnterクリックエンド
			/// </summary>
			void OnEnterBtnClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				// Does not unlock here; it only arms the countdown that closes the window.
				_lockFrames = 10;
			}

			/// <summary>
			/// OnCancel処理
			/// </summary>
			public void OnCancelBtnClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnCancelBtnClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnCancelクリックエンド
			/// </summary>
			void OnCancelBtnClickEnd()
			{
				if (! IsLocked) {
					return;
				}

				_monsterData.SetMaskDisp(false);
				// 通常背景ウインドウに戻る
				SceneMonsterBox monsterData = GameObject.Find( "MonsterBox" ).GetComponent<SceneMonsterBox> ();
				// In illustrated mode the Ill* settings are restored from the Dummy copies here.
				// The element and tap lists are copied by position, so each Dummy list must be no
				// longer than its Ill* counterpart.
				if (_monsterData.SortIllustratedFlag) {
					_monsterData.IllSortSelectAllFlag = _monsterData.SortSelectAllFlagDummy;
					_monsterData.IllSortOrderFlag = _monsterData.SortOrderFlagDummy;
					_monsterData.IllSortFlagId = _monsterData.SortFlagIdDummy;
					int value = 0;
					foreach (bool bv in _monsterData.SortElementFlagDummy) {
						_monsterData.IllSortElementFlag [value] = bv;
						value++;
					}
					value = 0;
					foreach (bool bv in _monsterData.SortTapFlagDummy) {
						_monsterData.IllSortTapFlag [value] = bv;
						value++;
					}
					monsterData.SortDisp(false, "IllustratedIconSortWindow");
				} else {
					// Normal mode calls SetSortDataToDummy instead of copying fields here.
					_monsterData.SetSortDataToDummy();
					monsterData.SortDisp(false, "IconSortWindow");
				}
				IsLocked = false;
			}

			/// <summary>
			/// ソート降順昇順ボタンクリック
			/// </summary>
			public void OnOrderClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnOrderClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnOrderクリックエンド
			/// </summary>
			void OnOrderClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				_monsterData.SetMaskDisp(false);

				// 降順昇順設定
				if (_monsterData.SortIllustratedFlag) {
					// An _id of 1 sets the flag that lights the ascending tab; any other _id sets
					// descending.
					if (_id == 1) {
						_monsterData.IllSortOrderFlag = true;
					} else {
						_monsterData.IllSortOrderFlag = false;
					}
				} else {
					if (_id == 1) {
						_monsterData.SetSortOrderFlag (true);
					} else {
						_monsterData.SetSortOrderFlag (false);
					}
				}
				_monsterData.SortInfoUpdateFlag = true;

				IsLocked = false;
			}

			/// <summary>
			/// Elementソート属性ボタンクリック
			/// </summary>
			public void OnElementClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnElementClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnElementクリックエンド
			/// </summary>
			void OnElementClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				_monsterData.SetMaskDisp(false);
				// 属性フラグ切り替え
				if (_monsterData.SortIllustratedFlag) {
					// _id picks which element flag to toggle and must be a valid index into the
					// flag list.
					_monsterData.IllSortElementFlag[_id] = ! _monsterData.IllSortElementFlag[_id];
				} else {
					_monsterData.SetSortElementFlagList (_id);
				}
				// After any single flag changes, the select-all state is re-evaluated in both
				// modes.
				_monsterData.SortSelectAllCheck ();
				_monsterData.SortInfoUpdateFlag = true;
				
				IsLocked = false;
			}

			/// <summary>
			/// Tapソートボタンクリック
			/// </summary>
			public void OnTapClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnTapClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnTapクリックエンド
			/// </summary>
			void OnTapClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				_monsterData.SetMaskDisp(false);
				// Tapフラグ切り替え
				if (_monsterData.SortIllustratedFlag) {
					_monsterData.IllSortTapFlag[_id] = ! _monsterData.IllSortTapFlag[_id];
				} else {
					_monsterData.SetSortTapFlagList (_id);
				}
				_monsterData.SortSelectAllCheck ();	
				_monsterData.SortInfoUpdateFlag = true;

				IsLocked = false;
			}

			/// <summary>
			/// ソートフラグボタンクリック
			/// </summary>
			public void OnFlagIdClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnFlagIdClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnFlagIdクリックエンド
			/// </summary>
			void OnFlagIdClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				_monsterData.SetMaskDisp(false);
				// ソートトップID切り替え
				if (_monsterData.SortIllustratedFlag) {
					// In illustrated mode _id indexes the five illustrated keys; in normal mode it
					// indexes the eight normal keys.
					_monsterData.IllSortFlagId = _id;
				} else {
					_monsterData.SetSortFlagId (_id);
				}
				_monsterData.SortInfoUpdateFlag = true;
				IsLocked = false;
			}

			/// <summary>
			/// 全てボタンクリック
			/// </summary>
			public void OnSelectAllClick()
			{
				if (IsLocked) {
					return;
				}
				TweenScale ts = _monsterData.SetBtnClickAnime (gameObject, true);
				EventDelegate.Add (ts.onFinished, OnSelectAllClickEnd);
				_monsterData.SePlay (_seName);
				IsLocked = true;
			}
			
			/// <summary>
			/// OnSelectAllクリックエンド
			/// </summary>
			void OnSelectAllClickEnd()
			{
				if (! IsLocked) {
					return;
				}
				_monsterData.SetMaskDisp(false);
				// Runs select-all first, then the same check that the single-flag handlers use.
				_monsterData.SortSelectAll();
				_monsterData.SortSelectAllCheck ();
				_monsterData.SortInfoUpdateFlag = true;
				
				IsLocked = false;
			}
			#endregion
		}
	}
}
