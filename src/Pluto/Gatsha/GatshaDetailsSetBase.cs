/*
 * Fills a gacha monster-details panel from the shared GatshaData component whenever its
 * DetailsUpdateFlag is raised. Start finds GatshaData, clones the background and base prefabs
 * under this object and caches the asset controller. Update polls the flag each frame and, on a
 * request, writes stats, skills, type, stars, level, experience gauge, lock mark and name into
 * named children of the base clone. It also toggles the buttons according to TutorialFlag. The
 * helper methods set icon sprites, spawn the monster model into GatshaData.DetaileMonsterObj and
 * configure the leader-skill icon, whose returned count limits the description length.
 */
using UnityEngine;
using Pluto.Engine;

namespace Pluto.Gatsha{
	public class GatshaDetailsSetBase : MonoBehaviour {

		[SerializeField] GameObject _monsterDetailsBgObj;
		[SerializeField] GameObject _monsterDetailsBaseObj;
		[SerializeField] GameObject _rootObj;
		GameObject _monsterDetailsBgCloneObj;
		GameObject _monsterDetailsBaseCloneObj;
		GatshaData _gatshaData;
		AssetsController assetsControl;
		[SerializeField] GameObject _decisionBt;
		[SerializeField] GameObject _reDrawBt;
		[SerializeField] GameObject _backBt;
		
		/// <summary>
		/// Index 0 is empty so a tap skill id maps straight to its icon; Update only calls the
		/// lookup for ids 1 to 9.
		/// </summary>
		private string[] _tapSkillName = {string.Empty,"icon_tap_1","icon_tap_2","icon_tap_3","icon_tap_4","icon_tap_5","icon_tap_6","icon_tap_7","icon_tap_8","icon_tap_9"};

		/// <summary>
		/// Indexed by the skill-up count after it is clamped to 1..4, so MonsterIconRightSetSprite
		/// never reads slot 0 or 5.
		/// </summary>
		private string[] right_icon_name = {string.Empty,"icon_powerup_1","icon_powerup_2","icon_powerup_3","icon_powerup_4","icon_fav"};

		/// <summary>
		/// Pixels per character used to place a label beside a number, e.g. a two-digit level
		/// shifts the next label by 32.
		/// </summary>
		private int _fontXOfs = 16;

		/// <summary>
		/// Passed to the leader-skill icon as its display limit and reused when asking it for the
		/// truncation length.
		/// </summary>
		private int _leaderSkillExpMax = 85;
		private int _leaderSkillLineMax = 2;
		private Vector3 _leaderSkillIconPos = new Vector3( 414, -72, 0 );

		/// <summary>
		/// GameObject.Find returns null when no object named "GatshaData" exists, and the
		/// GetComponent call on it then throws.
		/// </summary>
		void Start () {
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
			// The clones keep their prefab names so the named child lookups below still match.
			_monsterDetailsBgCloneObj = NGUITools.AddChild( gameObject, _monsterDetailsBgObj );
			_monsterDetailsBgCloneObj.name = _monsterDetailsBgObj.name;

			_monsterDetailsBaseCloneObj = NGUITools.AddChild( gameObject, _monsterDetailsBaseObj );
			_monsterDetailsBaseCloneObj.name = _monsterDetailsBaseObj.name;
			assetsControl = SingletonBase<AssetsController>.Instance;
		}

		void Update(){
			// The flag is cleared first, so each request rebuilds the panel exactly once rather
			// than every frame.
			if ( _gatshaData != null && _gatshaData.DetailsUpdateFlag ){
				_gatshaData.DetailsUpdateFlag = false;
				GameObject parent = _monsterDetailsBaseCloneObj;
				// The tutorial shows the decide and redraw buttons and hides back and the lock
				// button; outside the tutorial the visibility is reversed.
				if( _gatshaData.TutorialFlag ){
					if ( _decisionBt != null ){
						_decisionBt.SetActive( true );
					}
					if ( _reDrawBt != null ){
						_reDrawBt.SetActive( true );
					}
					if ( _backBt != null ){
						_backBt.SetActive( false );
					}
					transform.FindChild("LockedIconBtn").gameObject.SetActive(false);
				}else{
					if ( _decisionBt != null ){
						_decisionBt.SetActive( false );
					}
					if ( _reDrawBt != null ){
						_reDrawBt.SetActive( false );
					}
					if ( _backBt != null ){
						_backBt.SetActive( true );
					}
				}
				GameObject go;
				UILabel uiLabel;
				// This may yield null, in which case MonsterSetSprite clears DetaileMonsterObj
				// instead of spawning a model.
				GameObject monster = assetsControl.GetMonsterPrefab( _gatshaData.DetailsMonster.MonsterModelId );

				MonsterSetSprite( _gatshaData, monster );
				go = parent.transform.FindChild( "AtkFont1" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = "" + _gatshaData.DetailsMonster.Attack;
				go = parent.transform.FindChild( "CostFont1" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = "" + _gatshaData.DetailsMonster.Cost;
				go = parent.transform.FindChild( "HpFont1" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = "" + _gatshaData.DetailsMonster.Hp;
				go = parent.transform.FindChild( "LvMaxFont" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = "/" + _gatshaData.DetailsMonster.MaxLevel;

				// Bonus labels appear only for positive additions; zero or negative hides them.
				if ( 0L < _gatshaData.DetailsMonster.AttackAddition ){
					go = parent.transform.FindChild( "AtkAddFont1" ).gameObject;
					go.SetActive( true );
					uiLabel = go.GetComponent<UILabel>();
					uiLabel.text = "+" + _gatshaData.DetailsMonster.AttackAddition;
				}else{
					parent.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
				}

				if ( 0L < _gatshaData.DetailsMonster.HpAddition ){
					go = parent.transform.FindChild( "HpAddFont1" ).gameObject;
					go.SetActive( true );
					uiLabel = go.GetComponent<UILabel>();
					uiLabel.text = "+" + _gatshaData.DetailsMonster.HpAddition;
				}else{
					parent.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
				}

				// リーダースキル
				uiLabel = parent.transform.FindChild( "LeaderSkillTitleFont" ).gameObject.GetComponent<UILabel>();
				// An empty name or description falls back to the "MO_95" text.
				if ( _gatshaData.DetailsMonster.LeaderSkillName != string.Empty ){
					uiLabel.text = Localized.Text( _gatshaData.DetailsMonster.LeaderSkillName );
				}else{
					uiLabel.text = Localized.Text( "MO_95" );
				}
				// The returned value is the character budget the description must fit in.
				int dispMojiCount = UpdateLeaderSkillIcon( parent, _gatshaData.DetailsMonster );
				uiLabel = parent.transform.FindChild( "LeaderSkillExpFont" ).gameObject.GetComponent<UILabel>();
				if ( _gatshaData.DetailsMonster.LeaderSkillDescription != string.Empty ){
					uiLabel.text = Localized.TextFormat( _gatshaData.DetailsMonster.LeaderSkillDescription, _gatshaData.DetailsMonster.LeaderSkillEffectValue ).Replace( "\n", string.Empty );
				}else{
					uiLabel.text = Localized.Text( "MO_95" );
				}
				// Over-long text keeps dispMojiCount - 2 characters plus the "MO_96" suffix, e.g.
				// budget 40 and 50 characters keeps 38. A budget below 2 would make Substring
				// throw.
				if ( uiLabel.text.Length > dispMojiCount ){
					uiLabel.text = uiLabel.text.Substring( 0, dispMojiCount - 2 );
					uiLabel.text += Localized.Text( "MO_96" );
				}

				parent.transform.FindChild( "TapSkillTitleFont" ).gameObject.GetComponent<UILabel>().text = Localized.Text( _gatshaData.DetailsMonster.TapSkillName );
				parent.transform.FindChild( "TapSkillExpFont" ).gameObject.GetComponent<UILabel>().text = Localized.Text( _gatshaData.DetailsMonster.TapSkillDescription );

				go = parent.transform.FindChild( "Tapicon1" ).gameObject;
				// int.Parse throws on a non-numeric id; only ids 1 to 9 show the icon, matching
				// the _tapSkillName slots.
				if( 0 < int.Parse( _gatshaData.DetailsMonster.TapSkillId ) && int.Parse( _gatshaData.DetailsMonster.TapSkillId ) < 10 ){
					go.SetActive( true );
					MonsterTapIconSetSprite( go, _gatshaData.DetailsMonster );
				}else{
					go.SetActive( false );
				}

				UILocalize uiLoc;
				uiLoc = parent.transform.FindChild( "TypeFont1" ).gameObject.GetComponent<UILocalize>();
				gv.MonsterType no = _gatshaData.DetailsMonster.Type;
				// The offset from Attack picks the key, e.g. Attack + 3 gives "MO_30". Types
				// outside the range leave the key already on the component.
				if ( gv.MonsterType.Attack <= no && no <= gv.MonsterType.Normal ){
					switch( no - gv.MonsterType.Attack ){
						case 0: uiLoc.key = "MO_28"; break;
						case 1: uiLoc.key = "MO_29"; break;
						case 2: uiLoc.key = "MO_31"; break;
						case 3: uiLoc.key = "MO_30"; break;
						case 4: uiLoc.key = "MO_68"; break;
						case 5: uiLoc.key = "MO_69"; break;
						case 6: uiLoc.key = "MO_70"; break;
						case 7: uiLoc.key = "MO_71"; break;
						case 8: uiLoc.key = "MO_72"; break;
						case 9: uiLoc.key = "MO_73"; break;
					}
				}
				uiLoc.value = Localized.Text( uiLoc.key );

				long starCount;
				// Stars 1..Rarity are shown and the rest up to 9 are hidden, e.g. Rarity 3 shows
				// StarIcon1-3 and hides StarIcon4-9.
				for( starCount = 1 ; starCount < _gatshaData.DetailsMonster.Rarity + 1 ; starCount++ ){
					parent.transform.FindChild( "StarIcon" + starCount ).gameObject.SetActive( true );
				}
				for( ; starCount <= 9 ; starCount++ ){
					parent.transform.FindChild( "StarIcon" + starCount ).gameObject.SetActive( false );
				}

				go = parent.transform.FindChild( "MonsterIcon" ).gameObject;
				MonsterIconSetSprite( go, _gatshaData.DetailsMonster );
				go = parent.transform.FindChild( "LvNowFont" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = _gatshaData.DetailsMonster.Level + "";
				// The level's digit count sets the offset for the "/max" label. E.g. level 50 at x
				// 100 moves LvMaxFont to x 132 and keeps its y and z.
				int len = uiLabel.text.Length;

				GameObject o2 = parent.transform.FindChild( "LvMaxFont" ).gameObject;
				Vector3 v1 = go.transform.localPosition;
				Vector3 v2 = o2.transform.localPosition;
				v1.x = v1.x + ( _fontXOfs * len );
				v2.x = v1.x;
				o2.transform.localPosition = v2;

				MonsterIconRightSetSprite( parent.transform.FindChild( "SkillCountIcon" ).gameObject, _gatshaData.DetailsMonster );

				go = parent.transform.FindChild( "ExpFont1" ).gameObject;
				go.SetActive( true );
				go = parent.transform.FindChild( "MonsterDetailsBg8" ).gameObject;
				go.SetActive( true );
				go = parent.transform.FindChild( "ExpNowGaugeSlash" ).gameObject;
				go.SetActive( true );
				go = parent.transform.FindChild( "ExpNowGaugeNum" ).gameObject;
				go.SetActive( true );
				go = parent.transform.FindChild( "ExpNextGaugeNum" ).gameObject;
				go.SetActive( true );


				// ロックマーク
				SceneGatsha masterCtrl = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
				go = transform.FindChild( "LockedIconBtn" ).gameObject;
				// On the gacha-obtained route the lock button and icon stay hidden. On other
				// routes the icon mirrors the monster's Locked state. LockedObj is stored in
				// GatshaData either way.
				if ( masterCtrl.BefRootId == SceneGatsha.GATSHA_ROOT_ID.GET_POSSIBLE ){
					//ガチャ獲得
					go.SetActive( false );
					_gatshaData.LockedObj = parent.transform.FindChild( "LockedIcon" ).gameObject;
					_gatshaData.LockedObj.SetActive( false );
				} else {
					// ガチャ獲得以外
					go.SetActive( true );
					_gatshaData.LockedObj = parent.transform.FindChild( "LockedIcon" ).gameObject;
					if( _gatshaData.DetailsMonster.Locked ){
						_gatshaData.LockedObj.SetActive( true );
					}else{
						_gatshaData.LockedObj.SetActive( false );
					}
				}
				// This runs after the route check, so the tutorial always ends with the lock
				// button hidden, even on routes that just enabled it.
				if( _gatshaData.TutorialFlag ){
					transform.FindChild("LockedIconBtn").gameObject.SetActive( false );
				}

				// 経験値
				NguiSimpleNumber uiNowNumber = parent.transform.FindChild( "ExpNowGaugeNum/NguiNumberPrefab" ).gameObject.GetComponent<NguiSimpleNumber>();
				NguiSimpleNumber uiNextNumber = parent.transform.FindChild( "ExpNextGaugeNum/NguiNumberPrefab" ).gameObject.GetComponent<NguiSimpleNumber>();
				// Both counters are given nine digits so large experience values fit.
				uiNowNumber.Digits = 9;
				uiNextNumber.Digits = 9;
				uiNowNumber.Value = (int)_gatshaData.DetailsMonster.Experience;
				// At or above max level the next-target number repeats the current experience
				// instead of a further threshold.
				if ( _gatshaData.DetailsMonster.Level >= _gatshaData.DetailsMonster.MaxLevel ){
					uiNextNumber.Value = (int)_gatshaData.DetailsMonster.Experience;
				}else{
					uiNextNumber.Value = (int)_gatshaData.DetailsMonster.NextExperience;
				}
				go = parent.transform.FindChild( "ExpNextNumFont" ).gameObject;
				go.SetActive( true );
				uiLabel = go.GetComponent<UILabel>();
				// Only an exact max level shows 0 remaining; otherwise the label shows next minus
				// current.
				if ( _gatshaData.DetailsMonster.Level == _gatshaData.DetailsMonster.MaxLevel ){
					uiLabel.text = "0";
				}else{
					uiLabel.text = "" + ( _gatshaData.DetailsMonster.NextExperience - _gatshaData.DetailsMonster.Experience );
				}
				len = uiLabel.text.Length;

				o2 = parent.transform.FindChild( "ExpNextFont" ).gameObject;
				v1 = go.transform.localPosition;
				v2 = o2.transform.localPosition;
				// ExpNextFont moves left of the remaining-experience number by 16 pixels per
				// digit, the mirror of the level layout.
				v1.x = v1.x - ( _fontXOfs * len );
				v2.x = v1.x;
				o2.transform.localPosition = v2;

				go = parent.transform.FindChild( "Gauge" ).gameObject;
				go.SetActive( true );
				ExpGauge gauge = go.GetComponent<ExpGauge>();
				// Gauge values are percentages. Zero experience animates from 1 to 0, and a zero
				// next threshold shows 99.9 to 100, which also avoids dividing by zero. Otherwise
				// start and end are equal, e.g. 30 of 120 gives 25.
				if ( 0 == _gatshaData.DetailsMonster.Experience ){
					gauge.StartGauge	= 1f;
					gauge.EndGauge		= 0f;
				}else if ( 0 == _gatshaData.DetailsMonster.NextExperience ){
					gauge.StartGauge	= 99.9f;
					gauge.EndGauge		= 100f;
				}else{
					gauge.StartGauge	= gauge.EndGauge
						= (float)( (double)_gatshaData.DetailsMonster.Experience / ( (double)_gatshaData.DetailsMonster.NextExperience / 100 ) );
				}
				go = parent.transform.FindChild( "MonsterNumberFont" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				// D4 pads the index to four digits, e.g. 7 becomes "0007".
				uiLabel.text = string.Format( "{0:D4}", (int)_gatshaData.DetailsMonster.LibraryIndex );

				go = parent.transform.FindChild( "MonsterNameFont1" ).gameObject;
				uiLabel = go.GetComponent<UILabel>();
				uiLabel.text = Localized.Text( _gatshaData.DetailsMonster.Name );

				_gatshaData.SetMaskDisp( false );
			}
		}

		/// <summary>
		/// The sprite name is set only when some atlas is present, and a missing atlas object
		/// leaves the previous atlas in place. The button's normal sprite is synced so its state
		/// changes show the same icon.
		/// </summary>
		public void MonsterIconSetSprite( GameObject icon, Pluto.Model.Monster monster ){
			UISprite sprite = icon.GetComponent<UISprite>();
			GameObject obj = GameHelper.GetMonsetrIconAtlas( monster.MonsterModelId );
			if ( obj != null ){
				sprite.atlas = obj.GetComponent<UIAtlas>();
			}
			if ( sprite.atlas != null ){
				sprite.spriteName = GameHelper.GenerateMonsterIconName( monster.MonsterModelId, true );
			}
			UIButton uiButton = icon.GetComponent<UIButton>();
			if ( uiButton != null ){
				uiButton.normalSprite = sprite.spriteName;
			}
		}
		
		public void MonsterSetSprite( GatshaData data, GameObject monster ){
			if( monster != null ){
				// The model is instantiated without a parent at a fixed position. It is made
				// kinematic so 2D physics does not move it, marked standalone, started on the
				// SkillEnter sequence and scaled from GatshaData.
				data.DetaileMonsterObj = (GameObject) Instantiate( monster );
				data.DetaileMonsterObj.transform.localPosition = new Vector3( -2.4f, -1.6f, -10.0f );
				var monstComponent = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();
				monstComponent.rigidbody2D.isKinematic = true;
				monstComponent.IsStandalone = true;
				monstComponent.ApplyAttachSequence( PLObjUnit.SkillEnter, true );
				monstComponent.Scale = data.MonsterScale;
			}else{
				data.DetaileMonsterObj = null;
			}
		}

		public void MonsterTapIconSetSprite( GameObject icon, Pluto.Model.Monster monster ){
			UISprite sprite = icon.GetComponent<UISprite>();
			// No range check is done here; Update calls this only after confirming the id is 1 to
			// 9.
			sprite.spriteName = _tapSkillName[int.Parse(monster.TapSkillId)];
		}
		
		public void MonsterIconRightSetSprite( GameObject icon, Pluto.Model.Monster monster ){
			long skillUpCnt = monster.SkillUpCount;
			// Counts above 4 share the fourth icon, and zero or negative hides the icon.
			if ( 4 < skillUpCnt ){ skillUpCnt = 4; }
			if ( 0 < skillUpCnt ){
				icon.SetActive( true );
				UISprite sprite = icon.GetComponent<UISprite>();
				sprite.spriteName = right_icon_name[skillUpCnt];
			}else{
				icon.SetActive( false );
			}
		}

		/// <summary>
		/// Fills the leader-skill icon's title and text the same way as the panel labels, or
		/// empties both for a null monster. It then returns the text length the icon reports for
		/// the 85-character limit.
		/// </summary>
		private int UpdateLeaderSkillIcon(GameObject parent_obj, Pluto.Model.Monster leader ){
			LeaderSkillDialogIconInfo icon = parent_obj.transform.FindChild( "LeaderSkillDialogIcon" ).GetComponent<LeaderSkillDialogIconInfo>();
			icon.GoRoot = _rootObj;
			if ( leader != null ){
				if ( leader.LeaderSkillName != string.Empty ){
					icon.LeaderSkillTitleText = Localized.Text( leader.LeaderSkillName );
				}else{
					icon.LeaderSkillTitleText = string.Empty;
				}
				if ( leader.LeaderSkillDescription != string.Empty ){
					icon.LeaderSkillText = Localized.TextFormat( leader.LeaderSkillDescription, leader.LeaderSkillEffectValue ).Replace( "\n", string.Empty );
				}else{
					icon.LeaderSkillText = Localized.Text( "MO_95" );
				}
			}
			else{
				icon.LeaderSkillText = icon.LeaderSkillTitleText = string.Empty;
			}
			// Layout and limits are assigned before Invalidate and IconUpdate so the refresh uses
			// them.
			icon.IconPos = _leaderSkillIconPos;
			icon.LeaderSkillMaxLine = _leaderSkillLineMax;
			icon.LeaderSkillMaxDispNum = _leaderSkillExpMax;
			icon.Invalidate();
			icon.IconUpdate();

			return icon.GetLeaderSkillTextPartNum( icon.LeaderSkillText, _leaderSkillExpMax );
		}
	}

}
