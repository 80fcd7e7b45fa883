/*
 * Shows the monsters in GatshaData.GatshaGetMonsters as a six-column grid of icons and then runs a
 * timed reveal sequence on them. Update watches GatshaData.IconUpdateFlag. When it is set, Update
 * rebuilds the grid through DelMonsterIcon and MakeMonsterIcon, chooses whether to fade, and
 * starts the step machine at Init or EndLoop. The steps advance only while _tweenEnd is true, with
 * _delayTime as the timer. Later steps find each monster's cell by its GameObject name, which is
 * the monster Id, and switch it from the element face IconBef to the full Icon face. GatshaData's
 * mask, skip and update flags are read and written along the way.
 */
using UnityEngine;

using System.Collections.Generic;

using Pluto.Model;
using Pluto.Network;
using Pluto.Menu;
using Pluto.Engine;

namespace Pluto.Gatsha {
	public class GatshaGetMonsterCreate : MonoBehaviour {
		public enum DrawGatshaNewStep {
			Init = 0,
			OpenIcon,		//オープン待ち
			NextCheck,		//次の確認
			End,			//待ち
			EndLoop,		//ループ終了
			None
		};

		private	GatshaData									_gatshaData;
		private	NewMonsterMenu								_newMonsterMenu;
		/// <summary>
		/// Current step of the reveal sequence. Update advances it each frame only while _tweenEnd
		/// is true.
		/// </summary>
		private	GatshaGetMonsterCreate.DrawGatshaNewStep	_newMonsterStep;
		/// <summary>
		/// Countdown in seconds for the current step. It is reduced by Director.DeltaTime and
		/// reloaded from the _time fields whenever the step changes.
		/// </summary>
		private	float										_delayTime;

		/// <summary>
		/// Set when OpenIcon finds a new monster, cleared just before the new-monster menu is
		/// applied, and set again by the ApplyAction callback. GatshaNewStepEnd waits on it.
		/// </summary>
		private	bool										_monsterNewEnd = false;

		private	UITweener[]		_shadeTween;
		/// <summary>
		/// Gate for the step machine. It is false while the shade fade plays and becomes true
		/// through TweenEnd, or at once when the fade is skipped or not used.
		/// </summary>
		private	bool			_tweenEnd;

		private	AssetsController assetsController;

		public	GameObject		_iconObject;
		public	GameObject		_hitObject;
		public	GameObject		_newMonsterObject;
		public	GameObject		_fadeObj;
		public	GameObject		_tutorialGetListArrowObj;
		/// <summary>
		/// Grid layout: the first cell sits at (-300, 204), with six cells per row spaced 120 apart
		/// in x and rows 128 apart in y. For example, the cell at index 7 lands at row 1, column 1,
		/// which is (-180, 76).
		/// </summary>
		private	Vector3			_monsterIconPos		= new Vector3( -300.0f, 204.0f , 0.0f );
		private	int				_monsterIconLineNum = 6;
		private	float			_monsterIconXOfs	= 120.0f;
		private	float			_monsterIconYOfs	= 128.0f;

		/// <summary>
		/// Holds every cell built by MakeMonsterIcon, monster cells first and filler cells after
		/// them. DelMonsterIcon destroys them all.
		/// </summary>
		private	List<GameObject>	_monsterIconList = new List<GameObject>();
		/// <summary>
		/// Drop effects started by SefDropStart, kept so that OpenIcon can stop them before the
		/// new-monster menu is applied.
		/// </summary>
		private	List<OneShotSSA>	_ssaList = new List<OneShotSSA>();
		private	List<Pluto.Model.Monster>	_getMonsters = new List<Pluto.Model.Monster>();

		private	float		_timeStartEnd	= 1.0f;			//開始開始から次に移るまで
		private	float		_timeInitEnd	= 0.5f;			//開始から次に移るまで
		private	float		_timeOpenEnd	= 1.0f;			//オープンが終わるまで

		private	string		_seMonsterget	= "se_monsterget";				//モンスターゲット

		/// <summary>
		/// Indexed by the skill-up count after it is clamped to 4, so MonsterIconRightSetSprite
		/// reads only entries 1 to 4. A count of 0 hides the badge instead of reading entry 0.
		/// </summary>
		private	string[]	right_icon_name = { "", "icon_powerup_1" , "icon_powerup_2" , "icon_powerup_3" , "icon_powerup_4" , "icon_fav" };
		/// <summary>
		/// Indexed directly by monster.Element in ElementIconSetSprite.
		/// </summary>
		private	string[]	bef_icon_name	= { "", "icon_fire"		 , "icon_water"		  , "icon_wood"		   , "icon_light"	  , "icon_dark" };

		private void Start() {
			_gatshaData			= GameObject.Find("GatshaData").GetComponent<GatshaData>();
			_newMonsterMenu		= _newMonsterObject.GetComponent<NewMonsterMenu>();

			//フェードアニメーション
			_shadeTween = _fadeObj.GetComponentsInChildren<UITweener>();

			//スキップ確認
			if( _gatshaData.SkipFlag == false ) {
				_fadeObj.SetActive( true );
				_tweenEnd = false;
			}
			else {
				_tweenEnd = true;
			}

			// Source of the effect assets that SefDropStart loads.
			assetsController = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>().AssetsPool;
		}

		//モンスターアイコン作成
		private	void MakeMonsterIcon() {
			// Expects DelMonsterIcon to have emptied the grid already, because the list is cleared
			// below without destroying anything.
			GameObject	parObj		= this.gameObject;
			GameObject	MonIconObj	= _iconObject;
			GameObject	monoChildObj;
			GameObject	childObj;
			GameObject	childObj2;
			GameObject	levelObj;
			Vector3		pos2;

			long		Cnt = _gatshaData.GatshaGetMonsters.Count;
			long		Cnt2 = Cnt;
			int			lineCnt = 0;
			parObj.transform.parent.localPosition = new Vector3( -67.0f , -101.0f , 0.0f );
			UIPanel		panel = parObj.transform.parent.gameObject.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2( 0.0f , -25.0f );

			_monsterIconList.Clear();

			float		x = _monsterIconPos.x;
			float		y = _monsterIconPos.y;

			//モンスターアイコン
			long	i;
			// i is declared outside the loop so the filler loop below continues from the first
			// free index, just as x, y and lineCnt continue from the next free grid slot.
			for( i = 0 ; i < Cnt ; i++ ) {
				Pluto.Model.Monster	monster = _gatshaData.GatshaGetMonsters[(int)i];
				//アイコン生成
				monoChildObj = NGUITools.AddChild( parObj , MonIconObj );
				// Later steps find this cell by comparing its name with the monster Id.
				monoChildObj.name = monster.Id;

				//コンポーネント情報設定
				monoChildObj.transform.FindChild( "Icon" ).gameObject.GetComponent<MonsterIconData>().BaseMonster = monster;
				//アイコン設定
				childObj = monoChildObj.transform.FindChild( "Icon" ).gameObject;
				MonsterIconSetSprite( childObj , monster , x , y , 400 );

				//レベル
				levelObj = childObj.transform.FindChild( "LevelFont" ).gameObject;
				childObj2 = childObj.transform.FindChild( "LevelNumFont" ).gameObject;
				MonsterIconLevelSet( levelObj , childObj2 , monster , 0.0f , 0.0f , 403 );
				
				//右左アイコン
				childObj = monoChildObj.transform.FindChild( "Icon/LeftIcon" ).gameObject;
				MonsterIconLeftSetSprite( childObj , monster , 0.0f , 0.0f , 401 );

				childObj = monoChildObj.transform.FindChild( "Icon/RightIcon" ).gameObject;
				MonsterIconRightSetSprite( childObj , monster , 404 );

				childObj = monoChildObj.transform.FindChild( "Icon/LockedIcon" ).gameObject;
				MonsterIconLockedSetSprite( childObj , monster );

				//段階来訪確認
				if( _gatshaData.GatshaUpdateFlag == true ) {
					monoChildObj.transform.FindChild( "Icon" ).gameObject.SetActive( false );

					childObj = monoChildObj.transform.FindChild( "IconBef" ).gameObject;
					ElementIconSetSprite( childObj , monster , x , y );

					childObj.SetActive( true );
				}
				else {
					//アイコンオブジェクト
					monoChildObj.transform.FindChild( "Icon" ).gameObject.SetActive( true );

					childObj = monoChildObj.transform.FindChild( "IconBef" ).gameObject;
					childObj.SetActive( false );
				}

				_monsterIconList.Add( monoChildObj );

				//ポジションの変更
				x += _monsterIconXOfs;
				lineCnt++;
				if( lineCnt >= _monsterIconLineNum ) {
					lineCnt = 0;
					x = _monsterIconPos.x;
					y -= _monsterIconYOfs;
				}
			}

			//6の倍数にしていく
			if( Cnt2 < 24 ) {
				Cnt2 = 23;
			}			//開く演出をつけるので1列余計に
			// Filler cells use the _hitObject prefab and carry no monster data.
			MonIconObj = _hitObject;
			// Rounds up to the next multiple of 6, adding a full row when the count is already a
			// multiple, then adds one more row. For 5 monsters the count goes 23 → 24 → 30 cells,
			// so 25 are fillers. For 24 monsters it goes 30 → 36, and for 25 monsters it goes 30 →
			// 36.
			Cnt2 = Cnt2 + ( 6 - ( Cnt2 % 6 ) );
			Cnt2 += 6;

			//パズル数の調整
			for( ; i < Cnt2 ; i++ ) {
				//1個多く生成
				childObj = NGUITools.AddChild( parObj , MonIconObj );
				_monsterIconList.Add( childObj );

				pos2 = childObj.transform.localPosition;
				pos2.x = x;
				pos2.y = y;
				childObj.transform.localPosition = pos2;

				//ポジションの変更
				x += _monsterIconXOfs;
				lineCnt++;
				if( lineCnt >= _monsterIconLineNum ) {
					lineCnt = 0;
					x = _monsterIconPos.x;
					y -= _monsterIconYOfs;
				}
			}
		}

		private void MonsterIconSetSprite( GameObject icon , Pluto.Model.Monster monster , float x , float y , int depth ) {

			Vector3	pos = icon.transform.localPosition;
			pos.x = x;
			pos.y = y;
			icon.transform.localPosition = pos;

			// The sprite name is set only when an atlas is present, and the button's normal sprite
			// copies whatever name the sprite then has.
			UISprite	objUISprite = icon.GetComponent<UISprite>();
			GameObject	atlaseObj = GameHelper.GetMonsetrIconAtlas( monster.MonsterModelId );
			if( atlaseObj != null ) {
				objUISprite.atlas = atlaseObj.GetComponent<UIAtlas>();
			}

			if( objUISprite.atlas != null ) {
				objUISprite.spriteName = GameHelper.GenerateMonsterIconName( monster.MonsterModelId , true );
			}

			UIButton	objUIButton = icon.GetComponent<UIButton>();
			if( objUIButton != null ) {
				objUIButton.normalSprite = objUISprite.spriteName;
			}
		}

		//スプライトセット
		public void MonsterIconLeftSetSprite( GameObject icon , Pluto.Model.Monster monster , float x , float y , int depth ) {
			// The badge is hidden unless IsFirstCheck judges the monster new, in which case it
			// shows icon_new. Otherwise the sprite becomes icon_deck but the object stays hidden.
			UISprite	objUISprite = icon.GetComponent<UISprite>();
		
			objUISprite.depth = depth;

			icon.SetActive( false );
			if( IsFirstCheck( monster ) == true ) {
				objUISprite.spriteName = "icon_new";
				icon.SetActive( true );
			}
			else {
				objUISprite.spriteName = "icon_deck";
			}
		}

		public void MonsterIconRightSetSprite( GameObject icon , Pluto.Model.Monster monster , int depth ) {

			long			count = monster.SkillUpCount;

			UISprite	objUISprite = icon.GetComponent<UISprite>();
			
			objUISprite.depth = depth;

			// Clamped so that a SkillUpCount of 7 becomes 4 and shows icon_powerup_4. Counts of
			// zero or less hide the badge.
			if( count > 4 ) {
				count = 4;
			}

			if( count > 0 ) {
				icon.SetActive( true );
				objUISprite.spriteName = right_icon_name[count];
			}
			else {
				icon.SetActive( false );
			}
		}

		public void MonsterIconLockedSetSprite( GameObject icon , Pluto.Model.Monster monster ) {
			icon.SetActive( monster.Locked );
		}

		//文字セット(レベル)
		public void MonsterIconLevelSet( GameObject icon , GameObject icon2 , Pluto.Model.Monster monster , float x , float y , int depth ) {
			// Below max level, the two-digit number shows the level next to icon_lv. At max level,
			// the MaxLevel child is shown if it exists, the sprite becomes icon_lvmax2 and the
			// number is hidden. The BlueArrow sibling is hidden in both cases.
			NguiSimpleNumber	nguiNum = icon2.transform.FindChild( "NguiNumberPrefab" ).gameObject.GetComponent<NguiSimpleNumber>();
			UISprite			LvUISprite = icon.GetComponent<UISprite>();
			GameObject			arrow = icon.transform.parent.FindChild( "BlueArrow" ).gameObject;
			arrow.SetActive( false );

			//LVのスプライトがMAX？
			if( monster.Level < monster.MaxLevel ) {
				LvUISprite.spriteName = "icon_lv";
				LvUISprite.width = 35;
				nguiNum.Digits = 2;
				nguiNum.Color = new Color( 1.0f , 1.0f , 1.0f );
				nguiNum.Value = (int)monster.Level;
				icon2.transform.localScale = Vector3.one * 0.85f;
				icon2.SetActive( true );
			}
			else {
				//該当Objを取得
				Transform	tr;
				tr = icon.transform.FindChild( "MaxLevel" );
				if( tr != null ) {
					tr.gameObject.SetActive( true );
				}

				LvUISprite.spriteName = "icon_lvmax2";
				icon2.transform.localScale = Vector3.one * 0.85f;
				icon2.SetActive( false );
			}
		}

		private void ElementIconSetSprite( GameObject icon , Pluto.Model.Monster monster , float x , float y ) {
			//表示場所
			Vector3	pos = icon.transform.localPosition;
			pos.x = x;
			pos.y = y;
			icon.transform.localPosition = pos;

			//属性アイコン
			UISprite	nguiImg;
			nguiImg = icon.GetComponent<UISprite>();
			// Element values 1 to 5 give a sprite and 0 gives an empty name. Any other value
			// throws IndexOutOfRangeException.
			nguiImg.spriteName = bef_icon_name[monster.Element];
		}

		//モンスターアイコンを削除
		private	void DelMonsterIcon() {
			foreach( GameObject obj in _monsterIconList ) {
				// Destroys the cells at once rather than at the end of the frame, so they are gone
				// before MakeMonsterIcon adds new ones under the same parent.
				GameObject.DestroyImmediate( obj , true );
			}
			_monsterIconList.Clear();
		}

		private	void Update() {
			//アイコンの更新がされたか？
			if( _gatshaData != null && _gatshaData.IconUpdateFlag == true ) {
				//進化したか？
				if( _gatshaData.GatshaUpdateFlag == true ) {
					// When GatshaUpdateFlag is set, the mask covers the screen and, unless
					// skipping, the ShadeOut fade replays from its start while the steps wait for
					// TweenEnd.
					_gatshaData.SetMaskDisp( true );

					//スキップ確認
					if( _gatshaData.SkipFlag == false ) {
						_fadeObj.SetActive( true );
						//フェードアニメーション
						_shadeTween = _fadeObj.GetComponentsInChildren<UITweener>();
						this.PlayTweenWithTagId("ShadeOut" , true );
						_tweenEnd = false;
					}
					else {
						_tweenEnd = true;
					}
				}
				else {
					// With no update pending, the mask and fade are removed and the steps may run
					// at once.
					_gatshaData.SetMaskDisp( false );
					_fadeObj.SetActive( false );
					_tweenEnd = true;
				}

				// Cleared before the rebuild so that the rebuild happens once per request.
				_gatshaData.IconUpdateFlag = false;

				DelMonsterIcon();
				MakeMonsterIcon();


				//新しく手に入れたか？
				if( _gatshaData.GatshaUpdateFlag == true ) {
					_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.Init;
					_delayTime = _timeStartEnd;
				}
				else {
					//終了ループ
					_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.EndLoop;
				}
			}


			//アニメーションの待ち
			if( _tweenEnd == true ) {
				// With new monsters the sequence runs Init for 1 s, then effects and SE, then
				// OpenIcon for 0.5 s, then NextCheck for 1 s, then End until the menu callback,
				// then EndLoop. Without new monsters, OpenIcon goes straight to EndLoop.
				switch( _newMonsterStep ) {
				case GatshaGetMonsterCreate.DrawGatshaNewStep.Init:
					GatshaNewStepInit();
					break;

				case GatshaGetMonsterCreate.DrawGatshaNewStep.OpenIcon:
					GatshaNewStepOpenIcon();
					break;

				case GatshaGetMonsterCreate.DrawGatshaNewStep.NextCheck:
					GatshaNewStepNextCheck();
					break;

				case GatshaGetMonsterCreate.DrawGatshaNewStep.End:
					GatshaNewStepEnd();
					break;

				case GatshaGetMonsterCreate.DrawGatshaNewStep.EndLoop:
					GatshaNewStepEndLoop();
					break;
				}
			}
		}

		private	void GatshaNewStepInit() {
			//スタート
			_delayTime -= Director.DeltaTime;
			if( _delayTime <= 0.0f ) {
				_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.OpenIcon;
				_delayTime = _timeInitEnd;

				//進化したモンスター達
				_ssaList.Clear();
				// Every cell whose name equals a drawn monster's Id gets a drop effect on its
				// IconBef face.
				for( int i = 0 ; i < _gatshaData.GatshaGetMonsters.Count ; ++i ) {
					foreach( GameObject obj in _monsterIconList ) {
						if( obj.name == _gatshaData.GatshaGetMonsters[i].Id ) {
							SefDropStart( obj );
						}
					}
				}

				//SEの再生
				Director.SoundManager.Play( _seMonsterget , 1.0f , 1.0f );
			}
		}

		private	void GatshaNewStepOpenIcon() {
			//終了待ち
			_delayTime -= Director.DeltaTime;
			if( _delayTime <= 0.0f ) {
				_delayTime = _timeOpenEnd;

				_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.End;

				//新しく取得したモンスターの名前(sefのため)
				_getMonsters.Clear();
				// _monsterNewEnd is set when any drawn monster counts as new under IsFirstCheck.
				for( int i = 0 ; i < _gatshaData.GatshaGetMonsters.Count ; ++i ) {
					if( IsFirstCheck( _gatshaData.GatshaGetMonsters[i] ) == true ) {
						_getMonsters.Add( _gatshaData.GatshaGetMonsters[i] );
						_monsterNewEnd = true;
					}
				}

				_gatshaData.MonListEffect = false;
			
				_gatshaData.SetMaskDisp( false );

				// With new monsters, the drop effects stop, the menu receives the list and the
				// step moves to NextCheck. _monsterNewEnd is cleared here and set again only by
				// the callback below.
				if( _monsterNewEnd == true ) {
					//WF演出中止
					foreach( OneShotSSA objSsa in _ssaList ) {
						objSsa.SSRoot.AnimationStop();
					}

					//新しく手に入れたモンスター達
					_newMonsterMenu.NewMonster = _getMonsters;
					_monsterNewEnd = false;
					_gatshaData.SetMaskDisp( false );
					_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.NextCheck;

					//アプライする
					_newMonsterMenu.ApplyAction( () => {
						_gatshaData.SetMaskDisp( true );
						_monsterNewEnd = true;
					} , true );
				}
				else {
					//アイコン画像切り替え
					for( int i = 0 ; i < _gatshaData.GatshaGetMonsters.Count ; ++i ) {
						foreach( GameObject obj in _monsterIconList ) {
							if( obj.name == _gatshaData.GatshaGetMonsters[i].Id ) {
								GameObject obj2;

								obj2 = obj.transform.FindChild( "Icon" ).gameObject;
								obj2.SetActive( true );

								obj2 = obj.transform.FindChild( "IconBef" ).gameObject;
								obj2.SetActive( false );
								break;
							}
						}
					}

					//終了ループ
					_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.EndLoop;
				}
			}
		}

		private void GatshaNewStepNextCheck() {
			//終了待ち
			_delayTime -= Director.DeltaTime;
			// After _timeOpenEnd (1 s), the full faces are shown and End then holds until the
			// ApplyAction callback fires.
			if( _delayTime <= 0.0f ) {
				//アイコン画像切り替え
				for( int i = 0 ; i < _gatshaData.GatshaGetMonsters.Count ; ++i ) {
					foreach( GameObject obj in _monsterIconList ) {
						if( obj.name == _gatshaData.GatshaGetMonsters[i].Id ) {
							GameObject	obj2;

							obj2 = obj.transform.FindChild( "Icon" ).gameObject;
							obj2.SetActive( true );

							obj2 = obj.transform.FindChild( "IconBef" ).gameObject;
							obj2.SetActive( false );

							break;
						}
					}
				}

				_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.End;
			}
		}

		/// <summary>
		/// Has no timer and waits only for the ApplyAction callback to set _monsterNewEnd.
		/// </summary>
		private void GatshaNewStepEnd() {
			//モンスター表示フラグの確認
			if( _monsterNewEnd == true
			) {
				//演出が終わったので終了する。
				_newMonsterStep = GatshaGetMonsterCreate.DrawGatshaNewStep.EndLoop;
			}
		}

		/// <summary>
		/// Runs every frame as the final step, but acts only once, because the first pass clears
		/// GatshaUpdateFlag.
		/// </summary>
		private void GatshaNewStepEndLoop() {
			if( _gatshaData.GatshaUpdateFlag == true ) {
				_gatshaData.SetMaskDisp( false );
				_gatshaData.GatshaUpdateFlag = false;
				
				if( Director.GameData.IsTutorial == true ) {
					_tutorialGetListArrowObj.SetActive( true );
				}
			}
		}

		/// <summary>
		/// Plays every shade tween with the given tag and holds the steps by clearing _tweenEnd.
		/// With reset set, each tween restarts from its beginning.
		/// </summary>
		private void PlayTweenWithTagId( string tagId , bool reset = false ) {
			foreach( UITweener tween in _shadeTween ) {
                if( tween.tweenTagId == tagId ) {
                    if( reset == true ) {
                        tween.ResetToBeginning();
					}
					_tweenEnd = false;
					tween.enabled = true;
					tween.PlayForward();
				}
			}
		}

		/// <summary>
		/// Hides the fade and releases the step machine. Whenever a fade was started, the steps
		/// stay paused until this runs.
		/// </summary>
		public	void TweenEnd() {
			_fadeObj.SetActive ( false );
			_tweenEnd = true;
		}

		//モンスターゲットののエフェクト
		private	void SefDropStart( GameObject obj ) {
			// Attaches the drop effect to the cell's IconBef face, centred at unit scale on the UI
			// layer. If the effect cannot be made, an error is logged and the cell gets no effect.
			string sefName = "sef_drop";
			GameObject childObj = obj.transform.FindChild( "IconBef" ).gameObject;

			OneShotSSA	oneShotSsa = null;

			oneShotSsa = OneShotSSA.Factory( assetsController , sefName , null , true );
			if( oneShotSsa == null ) {
				GameHelper.Error( sefName + " not found" );
				return;
			}

			_ssaList.Add( oneShotSsa );
			oneShotSsa.transform.parent = childObj.transform;

			oneShotSsa.Layer = GameHelper.UILayer;
			oneShotSsa.transform.localScale = Vector3.one;
			oneShotSsa.transform.localPosition = Vector3.zero;

			oneShotSsa.SSView.OffsetDrawQueue = 200;
		}

		//状態チェック（libraryindexの若いやつが後ろ）
		private bool IsFirstCheck( Pluto.Model.Monster monster ) {
			
			//WFは対象外
			if( monster.IsFirst == false ) {
				return false;
			}

			//進化で新規の場合もfalseを返すようにする
			foreach( Pluto.Model.Monster rootMon in _gatshaData.GatshaGetMonsters ) {
				//同一ID
				if( rootMon.Id == monster.Id ) {
					// Only entries before the monster's own position are compared. For [A, B]
					// sharing one LibraryIndex, A hits itself first and is new, while B meets A
					// first and is not. A monster missing from the list is compared against every
					// entry.
					break;
				}

				//previousから辿っていくパターン
				if( monster.LibraryIndex == rootMon.LibraryIndex ) {
					return false;
				}
			}

			return true;
		}
	}
}
