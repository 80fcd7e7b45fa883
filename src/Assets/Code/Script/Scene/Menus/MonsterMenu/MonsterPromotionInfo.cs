/*
 * Shows the monster menu's new-monster badge and the banners for running promotion events, and
 * rebuilds them only when SceneMonsterBox raises PromotionUpdateFlag. Start finds the
 * SceneMonsterBox on the object named MonsterBox and adds the button-base prefab as a child.
 * Update then clears the flag and hides the clone's tutorial arrow. It sets the badge from the
 * count of new monsters and turns the evolve, power-up and skill-up banners on or off from the
 * event info that SceneMonsterBox holds. Whether any banner is shown decides the offsets for the
 * clone and the badge. Apart from the flag, every frame with a player level below 5 shows the
 * close sprite on the clone's skill-up button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		public class MonsterPromotionInfo : MonoBehaviour
		{
			[SerializeField]
			private GameObject						_goBase;
			/// <summary>
			/// Set once in Start from _monsterMenuBtnBaseObj and stays null until then, which is
			/// why SkillPowerUpClose checks it before use.
			/// </summary>
			private GameObject						_monsterMenuBtnBaseCloneObj;											//進化強化追加ボタンCloneObj
			[SerializeField]
			private GameObject						_monsterMenuBtnBaseObj;													//進化強化追加ボタンObj

			// アニメーション関係
			private SceneMonsterBox								_monsterData;												//Monsterデータ情報
			private List<TweenPosition> 					_tweens = new List<TweenPosition> ();				//位置パラメーター
			/// <summary>
			/// Resting offset (0,5,0) for the button clone and the NewNum badge when no event
			/// banner is visible.
			/// </summary>
			private Vector3									_btnPosOfs = new Vector3 (0.0f, 5.0f, 0.0f);		//表示時のボタンのポジション調整
			/// <summary>
			/// Used instead of _btnPosOfs when at least one event banner is visible, so the clone
			/// (and the badge, if it has a count) sits 20 units lower: 5 goes to -15 on y.
			/// </summary>
			private Vector3									_btnPoPPosOfs = new Vector3 (0.0f, -15.0f, 0.0f);	//表示時のボタンのポジション調整

			/// <summary>
			/// Fills the list lazily from the TweenPosition components on _goBase on first access,
			/// and again on any later access while the list is still empty.
			/// </summary>
			private List<TweenPosition> Tweens
			{
				get
				{
					if( _tweens.Count <= 0 )
					{
						var tweenList = _goBase.GetComponents<TweenPosition> ( );
						_tweens.AddRange (tweenList);
					}
					return _tweens;
				}
			}

			#region PUBLIC_METHOD
			
			#endregion
			
			#region PRIVATE_METHOD
			
			#endregion
			void Start()
			{
				// Needs an object named MonsterBox that carries SceneMonsterBox; otherwise Find or
				// GetComponent yields null and the chained call throws.
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

				//進化強化追加ボタン読み込み
				_monsterMenuBtnBaseCloneObj = NGUITools.AddChild( gameObject,_monsterMenuBtnBaseObj );
				_monsterMenuBtnBaseCloneObj.name = _monsterMenuBtnBaseObj.name;
			}
			#region UNITY_MONO

			void Update()
			{
				// 更新
				if( _monsterData != null && _monsterData.PromotionUpdateFlag )
				{
					// チュートリアルの場合はArrowオブジェクトを保持する
					if( _monsterData.TutorialFlag )
					{
						// In tutorial mode the arrow is handed to SceneMonsterBox through
						// ArrowTuObj so it can be switched on there later; in both branches it
						// starts hidden.
						_monsterData.ArrowTuObj = _monsterMenuBtnBaseCloneObj.transform.Find("TutorialArrow").gameObject;
						_monsterData.ArrowTuObj.SetActive( false );
					}
					else
					{
						_monsterMenuBtnBaseCloneObj.transform.Find("TutorialArrow").gameObject.SetActive( false );
					}

					// Clearing the flag before the rebuild means one request triggers exactly one
					// refresh, however many frames pass until the next request.
					_monsterData.PromotionUpdateFlag = false;

					// 進化情報
					GameObject btnObj = null;
					
					// New数
					btnObj = transform.Find("NewNum/NewNumFont").gameObject;
					if( btnObj  != null )
					{
						UILabel fontlabel = btnObj.GetComponent<UILabel>();
						// The count comes back as a string, so the zero test below compares text:
						// "0" hides both the number and its badge background, and any other count
						// such as "3" shows both.
						fontlabel.text = GetNewMonsterCnt();
						if( fontlabel.text == "0" )
						{
							btnObj.SetActive( false );
							transform.Find("NewNum/BadgeBg").gameObject.SetActive( false );
						}
						else
						{

							btnObj.SetActive( true );
							transform.Find("NewNum/BadgeBg").gameObject.SetActive( true );
						}

						// New数の表示位置を設定
						btnObj  = transform.Find("NewNum").gameObject;
						// Default badge position; the event branch below can move it to
						// _btnPoPPosOfs.
						btnObj.transform.localPosition = _btnPosOfs;
					}
					
					// An empty EventInfoMonster list skips every banner check and goes straight to
					// the branch that hides Base and all three banners.
					if( _monsterData.EventInfoMonster.Count > 0 )
					{
						// 開催中イベントが何か判定
						bool basePopFlag = false;

						// 進化
						btnObj  = transform.Find("Base/EvolvePromotion").gameObject;
						
						// The banner label shows the localized text of the event's Object1, and
						// showing it sets basePopFlag, which later moves the clone and badge.
						if( btnObj != null && _monsterData.MonsterEventOpenCheck ( _monsterData.EventInfoMixCostEvolve ) && _monsterData.EventInfoMixCostEvolve != null )
						{
							// 開催中イベントがある
							basePopFlag = true;

							var label = btnObj.transform.Find( "EvolveFont" ).gameObject.GetComponent<UILabel>();
							label.text = Localized.Text( _monsterData.EventInfoMixCostEvolve.Object1 );

							btnObj.SetActive( true );
						}
						else
						{
							btnObj.SetActive( false );
						}
						
						// One banner serves three events in priority order BSSuccess,
						// SuperSuccess, BigSuccess; only the first open one gets its text shown,
						// so with both SuperSuccess and BigSuccess open the SuperSuccess text
						// wins.
						btnObj  = transform.Find("Base/PowerUpPromotion").gameObject;
						if( btnObj != null && _monsterData.MonsterEventOpenCheck ( _monsterData.EventInfoMixBSSuccess ) &&  _monsterData.EventInfoMixBSSuccess != null )
						{
							// 開催中イベントがある
							basePopFlag = true;
							
							var label = btnObj.transform.Find( "EvolveFont" ).gameObject.GetComponent<UILabel>();
							label.text = Localized.Text( _monsterData.EventInfoMixBSSuccess.Object1 );
							
							btnObj.SetActive( true );
						}
						else if( btnObj != null && _monsterData.MonsterEventOpenCheck ( _monsterData.EventInfoMixSuperSuccess ) &&  _monsterData.EventInfoMixSuperSuccess != null  )
						{
							// 開催中イベントがある
							basePopFlag = true;
							
							var label = btnObj.transform.Find( "EvolveFont" ).gameObject.GetComponent<UILabel>();
							label.text = Localized.Text( _monsterData.EventInfoMixSuperSuccess.Object1 );
							
							btnObj.SetActive( true );
						}
						else if( btnObj != null && _monsterData.MonsterEventOpenCheck ( _monsterData.EventInfoMixBigSuccess ) &&  _monsterData.EventInfoMixBigSuccess != null )
						{
							// 開催中イベントがある
							basePopFlag = true;
							
							var label = btnObj.transform.Find( "EvolveFont" ).gameObject.GetComponent<UILabel>();
							label.text = Localized.Text( _monsterData.EventInfoMixBigSuccess.Object1 );
							
							btnObj.SetActive( true );
						}
						else
						{
							btnObj.SetActive( false );
						}
						
						btnObj  = transform.Find("Base/SkillUpPromotion").gameObject;
						if( btnObj != null && _monsterData.MonsterEventOpenCheck ( _monsterData.EventInfoMixCostSkillUp ) &&  _monsterData.EventInfoMixCostSkillUp != null )
						{
							// 開催中イベントがある
							basePopFlag = true;
							
							var label = btnObj.transform.Find( "EvolveFont" ).gameObject.GetComponent<UILabel>();
							label.text = Localized.Text( _monsterData.EventInfoMixCostSkillUp.Object1 );
							
							btnObj.SetActive( true );
						}
						else
						{
							btnObj.SetActive( false );
						}

						// New情報のウインドウがあり開催中イベントの窓がある場合に表示をずらす、New情報のない場合は下へずらして配置
						// 開催中イベントがある場合に表示する
						if( basePopFlag )
						{
							// Any open event lowers the clone to make room for the Base banners,
							// which are shown here.
							_monsterMenuBtnBaseCloneObj.transform.localPosition = _btnPoPPosOfs;

							btnObj  = transform.Find("Base").gameObject;
							btnObj.SetActive( true );

							// バッチが0でない場合に右にずらす
							if( GetNewMonsterCnt() != "0" )
							{
								// The badge is lowered only when it has a non-zero count and is
								// therefore visible; otherwise it keeps the offset set above.
								btnObj  = transform.Find("NewNum").gameObject;
								btnObj.transform.localPosition = _btnPoPPosOfs;
							}
						}
						else
						{
							_monsterMenuBtnBaseCloneObj.transform.localPosition = _btnPosOfs;

							btnObj  = transform.Find("Base").gameObject;
							btnObj.SetActive( true );
						}
					}
					else
					{
						// No event info at all: the clone keeps its resting offset, and Base and
						// every banner under it are hidden.
						_monsterMenuBtnBaseCloneObj.transform.localPosition = _btnPosOfs;

						btnObj  = transform.Find("Base").gameObject;
						btnObj.SetActive( false );

						btnObj = transform.Find("Base/EvolvePromotion").gameObject;
						
						if( btnObj != null )
						{
							btnObj.SetActive( false );
						}
						
						btnObj  = transform.Find("Base/PowerUpPromotion").gameObject;
						if( btnObj != null )
						{
							btnObj.SetActive( false );
						}
						
						btnObj  = transform.Find("Base/SkillUpPromotion").gameObject;
						if( btnObj != null )
						{
							btnObj.SetActive( false );
						}
					}
				}

				// Checked every frame, not only on refresh, so the close sprite is reapplied while
				// the player's level stays below 5.
				if(  UniqueComponent<gv>.Instance.My.Level < 5 )
				{
					SkillPowerUpClose();
				}
			}
			#endregion

			/// <summary>
			/// Activates the CloseSprite under the clone's SkillUpButton; throws if either child is
			/// missing, and does nothing before the clone exists.
			/// </summary>
			public void SkillPowerUpClose()
			{
				if (_monsterMenuBtnBaseCloneObj  != null) {
					var skillupbutton = _monsterMenuBtnBaseCloneObj.transform.Find("SkillUpButton");
					Transform closeSprite = skillupbutton.transform.Find("CloseSprite");
					var obj = closeSprite.gameObject;
					// Calls SetActive only when the sprite is inactive, so repeated per-frame
					// calls make no change once it is on.
					if(!obj.activeSelf)
					{
						obj.SetActive(true);
					}
				}
			}


			/// <summary>
			/// Counts the entries in Director.GameData.Monsters whose IsNew is set and returns the
			/// count as decimal text, "0" when there are none.
			/// </summary>
			private string GetNewMonsterCnt()
			{
				int newCnt = 0;
				// 新規獲得Monsterの数を数える
				foreach( var elem in Director.GameData.Monsters )
				{
					if( elem.IsNew )
					{
						newCnt++;
					}
				}
				return newCnt.ToString();
			}
		}
	}
}
