/*
 * Drives the monster list's sort button. The button's labels follow the sort state kept in
 * SceneMonsterBox: when SortUpdateFlag is set, Update rewrites the upper label from a table of
 * localization keys and the lower label from the ascending/descending flag, using separate tables
 * for the illustrated list and the normal list. A tap plays a click animation and sound and locks
 * the button. When the animation finishes, OnBtnClickEnd opens the matching sort window, copies
 * the live sort settings into the dummy fields the window edits, starts the sort info, clears the
 * mask and unlocks. Press and drag checks are passed to TapReaction unless the tutorial or the
 * lock overrides them.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class MonsterSortBtn : MonoBehaviour
		{
			/// <summary>
			/// Optional; when set, its MonsterSortInfo gets SortStartFlag raised once the click
			/// animation ends.
			/// </summary>
			[SerializeField]
			private GameObject						_sortBaseObj;															//ソートウィンドウのベースオブジェクト
			/// <summary>
			/// Sound name passed to SceneMonsterBox.SePlay on each accepted tap.
			/// </summary>
			[SerializeField]
			private string							_seName;

			// アニメーション関係
			private SceneMonsterBox							_monsterData;															//Monsterデータ

			// Sortの上部フォント名のリスト
			private string[] _sortUpFont = 
			{
				"MO_62","MO_63","MO_24",
				"MO_23","MO_64","MO_65",
				"MO_25","MO_26"
			};
			
			// 図鑑Sortの上部フォント名のリスト
			private string[] _IllSortUpFont = 
			{
				"MO_66",
				"MO_64","MO_65",
				"MO_25","MO_26"
			};

			/// <summary>
			/// Set from the moment a tap is accepted until OnBtnClickEnd finishes; while set,
			/// further taps and press or drag checks are ignored.
			/// </summary>
			private bool							_isLocked			= false;			//Lock処理

			#region PUBLIC_PROPATIES
			public bool IsLocked { get { return _isLocked; } set { _isLocked = value; } }
			#endregion
			
			#region PUBLIC_METHOD
			
			#endregion
			
			#region PRIVATE_METHOD
			
			#endregion
			
			#region UNITY_MONO
			void Start () {
				// Requires an object named MonsterBox with SceneMonsterBox; Update and the click
				// handlers read _monsterData without a null check.
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}

			void Update () {
				// 表示更新
				if( _monsterData.SortUpdateFlag )
				{
					// The flag is consumed at once, so the labels are rewritten once per request.
					_monsterData.SortUpdateFlag = false;

					UILocalize fontLocal = transform.FindChild("SortUpFont").gameObject.GetComponent<UILocalize>();

					if( _monsterData.SortIllustratedFlag )
					{
						// IllSortFlagId indexes the five-entry illustrated table, so it must be
						// within 0 to 4.
						fontLocal.key = _IllSortUpFont[_monsterData.IllSortFlagId];
						fontLocal.value = Localized.Text(fontLocal.key);
						fontLocal = transform.FindChild("SortDownFont").gameObject.GetComponent<UILocalize>();
						// A true order flag selects FR_28 for the lower label, false selects
						// FR_29; the same pairing is used in the normal branch.
						fontLocal.key = ( _monsterData.IllSortOrderFlag )? "FR_28": "FR_29";
						fontLocal.value = Localized.Text(fontLocal.key);
						// The illustrated list never uses the alternate upper label, so it is
						// hidden here.
						transform.Find ("SortUpFontAdlib").gameObject.SetActive (false);
					}
					else if( _monsterData.root_id != SceneMonsterBox.MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL )
					{
						// Two of the eight normal keys, MO_23 and MO_24, go to the SortUpFontAdlib
						// label instead of SortUpFont; fontLocal is repointed so the key set below
						// lands on whichever label is visible. GetSortFlagId must be within 0 to
						// 7.
						if(_sortUpFont[_monsterData.GetSortFlagId()] == "MO_23" || _sortUpFont[_monsterData.GetSortFlagId()] == "MO_24")
						{
							transform.Find ("SortUpFontAdlib").gameObject.SetActive (true);
							transform.Find ("SortUpFont").gameObject.SetActive (false);
							fontLocal = transform.Find ("SortUpFontAdlib").gameObject.GetComponent<UILocalize>();
						}
						else
						{
							transform.Find ("SortUpFontAdlib").gameObject.SetActive (false);
							transform.Find ("SortUpFont").gameObject.SetActive (true);
						}
						fontLocal.key = _sortUpFont[_monsterData.GetSortFlagId()];
						fontLocal.value = Localized.Text(fontLocal.key);
						fontLocal = transform.FindChild("SortDownFont").gameObject.GetComponent<UILocalize>();
						// fontLocal is retargeted to the lower label before the order key is
						// written.
						fontLocal.key = ( _monsterData.GetSortOrderFlag() )? "FR_28": "FR_29";
						fontLocal.value = Localized.Text(fontLocal.key);
					}

				}

			}
			#endregion

			//-----------------------------------------------------------------------------
			//タップのクリックイベント
			//-----------------------------------------------------------------------------
			public void OnBtnClick()
			{
				// チュートリアル
				if( _monsterData.TutorialFlag )
				{
					// During the tutorial the button ignores taps entirely.
					return;
				}

				if( IsLocked )
				{
					return;
				}
				// The finish callback on the returned scale tween is what eventually calls
				// OnBtnClickEnd; the lock below stays set until then.
				TweenScale scale = _monsterData.SetBtnClickAnime( gameObject,true );
				EventDelegate.Add(scale.onFinished,OnBtnClickEnd);
				_monsterData.SePlay(_seName);
				// Locking after the animation starts blocks a second tap from starting another
				// one.
				IsLocked = true;
			}
			
			//-----------------------------------------------------------------------------
			//ソートボタンのクリックイベント終了
			//-----------------------------------------------------------------------------
			void OnBtnClickEnd()
			{
				// Runs only for a click that set the lock, so a finish event with the lock already
				// cleared does nothing.
				if( !IsLocked )
				{
					return;
				}

				// Fetches the same SceneMonsterBox as _monsterData through a fresh lookup by name.
				SceneMonsterBox monBox = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

				// Sortのdummyの値を現在の値と合わせる
				_monsterData.SortInfoUpdateFlag = true;
				// The window edits dummy copies, so the current illustrated settings are copied in
				// first; the window then opens showing them.
				if( _monsterData.SortIllustratedFlag )
				{
					monBox.SortDisp(true,"IllustratedIconSortWindow");

					_monsterData.SortSelectAllFlagDummy		= _monsterData.IllSortSelectAllFlag;
					_monsterData.SortOrderFlagDummy			= _monsterData.IllSortOrderFlag;
					_monsterData.SortFlagIdDummy			= _monsterData.IllSortFlagId;

					var j = 0;
					foreach( var elem in _monsterData.IllSortElementFlag )
					{
						// SortElementFlagDummy and SortTapFlagDummy must be at least as long as
						// the illustrated lists copied into them, or the indexed writes throw.
						_monsterData.SortElementFlagDummy[j] = elem;
						j++;
					}

					j = 0;
					foreach( var elem in _monsterData.IllSortTapFlag )
					{
						_monsterData.SortTapFlagDummy[j] = elem;
						j++;
					}
				}
				else
				{
					monBox.SortDisp(true,"IconSortWindow");

					// For the normal list the copy into the dummy fields is done by
					// SceneMonsterBox itself.
					_monsterData.SetSortDummyToData();
				}


				if( _sortBaseObj != null )
				{
					_sortBaseObj.GetComponent<MonsterSortInfo>().SortStartFlag = true;
				}

				// マスクを解除
				_monsterData.SetMaskDisp( false );
				// Unlocking last lets taps through again only after the window is open and the
				// mask is gone.
				IsLocked = false;
			}

			//-----------------------------------------------------------------------------
			//タップがpressedしているか
			//-----------------------------------------------------------------------------
			public void OnNoTapCheck( bool isPressed )
			{
				// Needs a TapReaction on the same object; without one, every call below throws.
				TapReaction tapReaction = GetComponent<TapReaction>();

				// チュートリアル
				if( _monsterData.TutorialFlag )
				{
					// 全てのタップを許可
					tapReaction.SetAllEnable();
					// The tutorial check comes before the lock check, so taps stay fully enabled
					// during the tutorial even while locked.
					return;
				}


				// ロック
				if( IsLocked )
				{
					return;
				}

				// Outside the tutorial and while unlocked, the press state goes to TapReaction
				// unchanged.
				tapReaction.SetPressCheck( isPressed );
			}

			//-----------------------------------------------------------------------------
			//ドラックでタップ反応をOFFかを確認
			//-----------------------------------------------------------------------------
			public void OnNoGragOutCheck()
			{
				TapReaction tapReaction = GetComponent<TapReaction>();

				// チュートリアル
				if( _monsterData.TutorialFlag )
				{
					// 全てのタップを許可
					tapReaction.SetAllEnable();
					return;
				}

				// ロック
				if( IsLocked )
				{
					return;
				}

				// Same ordering as OnNoTapCheck: tutorial first, then lock, then the drag-out is
				// passed on.
				tapReaction.SetDragOut();
			}
		}
	}
}
