/*
 * Drives the animated power-up result screen. It clones two prefab panels under this object and
 * fills their labels from the scene's SceneMonsterBox, where OldMonster holds the values before
 * the power-up and SelectMonster the values after it. A per-frame state machine over LVUP_MODE
 * then runs the display: GAUGE_UP drives the experience counter from the gauge, and each level
 * crossed goes through LEVEL_UP_START, which adds one level's HP and ATK to OldMonster.
 * LEVEL_UP_END then waits one second and raises PowerUpResultFlag, so that Update rebuilds the
 * screen through SetBaseData for the next step. Once the levels match, any rise in addition stats
 * gets its own two-step display and the machine rests at ALL_END, which SetLevelUpEnd jumps to
 * directly and GetLevelUpEndMode reports.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
	/// <summary>
	/// Needs an object named MonsterBox in the scene carrying both SceneMonsterBox and
	/// MonsterBoxCommon, because Start and SetBaseData look it up by that name.
	/// </summary>
	public class PowerUpResultSetBase : MonoBehaviour 
	{
		//--------- 変数 ---------//
		/// <summary>
		/// 終了時間
		/// </summary>
		private float		_NextTime;
		/// <summary>
		/// 再生間隔時間
		/// </summary>
		const	float		_IntervalAction			= 1.0f;
		
		/// <summary>
		/// Per-character step used to place ExpNextFont left of the remaining-experience number; a
		/// 3-digit value puts it 48 units left of the number's x.
		/// </summary>
		const int	_fontXOfs	=	 16;

		/// <summary>
		/// Per-character step used to place LvNowFont left of the level number; level 12 puts it 36
		/// units left of LvNowNumFont.
		/// </summary>
		const int	_fontXOfs2	=	 18;

		/// <summary>
		/// Shared scene state: OldMonster is mutated here level by level until it matches
		/// SelectMonster, and its PowerUpResultFlag and LevelUpUpdateFlag decide when and how
		/// SetBaseData rebuilds the screen.
		/// </summary>
		private SceneMonsterBox _monsterData;

		/// <summary>
		/// プレファブオブジェ(リザルト全体ベース部分)
		/// </summary>
		[SerializeField]
		private GameObject _powerUpResultBgObj;

		/// <summary>
		/// プレファブオブジェ(リザルト全体パラム表示部分)
		/// </summary>
		[SerializeField]
		private GameObject _powerUpResultParamObj;

		/// <summary>
		/// 作成されたオブジェ(リザルト全体ベース部分)
		/// </summary>
		private GameObject _powerUpResultBgCloneObj;

		/// <summary>
		/// 作成されたオブジェ(リザルト全体パラム表示部分)
		/// </summary>
		private GameObject _powerUpResultParamCloneObj;

		/// <summary>
		/// 経験値用ゲージ
		/// </summary>
		private ExpGauge		_gauge;

		/// <summary>
		/// レベルUPゲージアップ(true = ゲージ上昇終了)
		/// </summary>
		private bool			_gaugeUpEnd;

		/// <summary>
		/// 1レベル分のHP
		/// </summary>
		private long		_lvUpAddHp;

		/// <summary>
		/// 1レベル分のATK
		/// </summary>
		private long		_lvUpAddAtk;

		/// <summary>
		/// レベルUPで上昇したHP合計
		/// </summary>
		private long		_lvUpAddHpAll;
		
		/// <summary>
		/// レベルUPで上昇したATK合計
		/// </summary>
		private long		_lvUpAddAtkAll;

        /// <summary>
        /// Set only by SetBaseData and then rewritten every frame of GAUGE_UP, so SetBaseData must
        /// have run before any mode handler uses it.
        /// </summary>
        private NguiSimpleNumber _expNumber = null;

		/// <summary>
		/// 経験値ゲージ開始時の経験値
		/// </summary>
		private long _startExp;
		
		/// <summary>
		/// 経験値ゲージ終了時の経験値
		/// </summary>
		private long _endExp;

		/// <summary>
		/// レベルアップ・各段階モード 
		/// </summary>
		public enum LVUP_MODE
		{
			/// <summary>
			/// ゲージ上昇
			/// </summary>
			GAUGE_UP = 0,
			
			/// <summary>
			/// レベルアップ開始召喚獣データの状態変化
			/// </summary>
			LEVEL_UP_START,

			/// <summary>
			/// レベルアップ後片付け
			/// </summary>
			LEVEL_UP_END,

			/// <summary>
			/// 追加ステータス上昇演出開始
			/// </summary>
			AddUpStart,
			
			/// <summary>
			/// 追加ステータス終了演出
			/// </summary>
			AddUpEnd,
			
			/// <summary>
			/// レベル表示系の演出完了終了演出
			/// </summary>
			ALL_END
		}
		
		/// <summary>
		/// レベルアップモードの現在の状態
		/// </summary>
		private LVUP_MODE _lvup_mode;

        /// <summary>
        /// Seconds between count-up sounds while the gauge moves; _delaySeTime counts down to zero
        /// and is then reset to this value.
        /// </summary>
        private float _timeSeCount = 0.1f;
        /// <summary>
        /// Reset to zero by SetBaseData, so the first gauge frame after each rebuild plays the
        /// count-up sound at once.
        /// </summary>
        private float _delaySeTime;
        private string _seCountUp = "se_countup";
        private string _jingleLevelUp = "jingle_levelup";

        /// <summary>
        /// Local position given to the InfoLv group when the current level has one digit; with two
        /// or more digits the group sits at zero.
        /// </summary>
        private Vector3 _lvFontPosOfs = new Vector3(-16, 00, 0);

		//-------- 関数 ---------//
		// Use this for initialization
		void Start () 
		{
			// Looked up once here; every later read and write of the result data goes through this
			// reference.
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

			_powerUpResultBgCloneObj = NGUITools.AddChild(gameObject,_powerUpResultBgObj);
			_powerUpResultBgCloneObj.name = _powerUpResultBgObj.name;
			
			// Every FindChild path used below is relative to one of these clones, so the parameter
			// prefab must contain each of those child names.
			_powerUpResultParamCloneObj = NGUITools.AddChild(gameObject,_powerUpResultParamObj);
			_powerUpResultParamCloneObj.name = _powerUpResultParamObj.name;
		}

		// Update is called once per frame
		void Update () 
		{
			// The flag is cleared before the rebuild so it triggers one SetBaseData per raise; the
			// switch below then runs on the fresh state in the same frame.
			if(_monsterData.PowerUpResultFlag)
			{
				_monsterData.PowerUpResultFlag = false;
				SetBaseData();
			}

			// ALL_END falls to default, so once reached the screen stays still until a rebuild
			// resets the mode.
			switch (_lvup_mode)
			{
			case LVUP_MODE.GAUGE_UP:		//ゲージ上昇
				LevelUpModeGaugeUp();
				break;
			
			case LVUP_MODE.LEVEL_UP_START:	//レベルUP開始演出
				LevelUpModeStart();
				break;
			
			case LVUP_MODE.LEVEL_UP_END:	//レベルUP終了演出
				LevelUpModeEnd();
				break;
			
			case LVUP_MODE.AddUpStart:		//追加ステータス開始演出
				LevelUpAddStStart();
				break;
			
			case LVUP_MODE.AddUpEnd:			//追加ステータス終了演出
				LevelUpAddStEnd();
				break;
			
			default:
				break;
			}
		}

		/// <summary>
		/// リザルトに表示する基本データセット
		/// </summary>
		private void SetBaseData()
		{
			// Every rebuild restarts the machine at the gauge stage, whichever stage raised the
			// rebuild.
			_lvup_mode = LVUP_MODE.GAUGE_UP;
            _delaySeTime = 0.0f;

			//攻撃力
			GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("AtkFont1").gameObject;
			UILabel label = obj.GetComponent<UILabel>();
			// Attack and HP are read from OldMonster because LevelUpModeStart raises them one
			// level at a time; cost and the tap icon use SelectMonster directly.
			label.text = _monsterData.OldMonster.Attack.ToString();

			
			//体力
			obj = _powerUpResultParamCloneObj.transform.FindChild("HpFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.OldMonster.Hp.ToString();


			//Cost
			obj = _powerUpResultParamCloneObj.transform.FindChild("CostFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.SelectMonster.Cost.ToString();


			//Tap
			obj = _powerUpResultParamCloneObj.transform.FindChild("Tapicon1").gameObject;
			GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>().MonsterTapIconSetSprite(obj,_monsterData.SelectMonster);

			//Lv
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNowNumFont").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.OldMonster.Level.ToString();

			// Level 5 is one digit, so LvNowFont goes 18 units left of the number and InfoLv moves
			// to the offset; level 10 or above leaves InfoLv at zero.
			int moveDigit = label.text.Length;
			GameObject obj2 = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNowFont").gameObject;

			Vector3 popPos = obj.transform.localPosition;
			Vector3 popPos2 = obj2.transform.localPosition;

			popPos.x -= _fontXOfs2 * (moveDigit);

			popPos2.x = popPos.x;
			obj2.transform.localPosition = popPos2;
			
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv").gameObject;
			if( moveDigit == 1 )
			{
				obj.transform.localPosition = _lvFontPosOfs;
			}
			else
			{
				obj.transform.localPosition = Vector3.zero;
			}

			//LvMax
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvMaxFont").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = "/" + _monsterData.SelectMonster.MaxLevel.ToString();

			
			//攻撃力表示
			//追加攻撃力
			if(_monsterData.OldMonster.AttackAddition > 0)
			{
				obj = _powerUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject;
				obj.SetActive(true);
				label = obj.GetComponent<UILabel>();
				label.text = "+"+_monsterData.OldMonster.AttackAddition.ToString();
			}
			else
			{
				// With no attack addition on the old state the label stays hidden until
				// LevelUpAddParamEnd reveals it with the new value.
				_powerUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
			}

			//ＨＰ表示
			//追加ＨＰ
			if(_monsterData.OldMonster.HpAddition > 0)
			{
				obj = _powerUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject;
				obj.SetActive(true);
				label = obj.GetComponent<UILabel>();
				label.text = "+"+_monsterData.OldMonster.HpAddition.ToString();
			}
			else
			{
				_powerUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
			}
		
			//ＥＸＰ
			_expNumber = _powerUpResultParamCloneObj.transform.FindChild("ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
			NguiSimpleNumber nguiNumberNext = _powerUpResultParamCloneObj.transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();

			//桁数固定化させないとエラーが起きる
			_expNumber.Digits = 9;
			nguiNumberNext.Digits = 9;

			//レベルMaxと表示を変える
			obj = _powerUpResultParamCloneObj.transform.FindChild("ExpNextNumFont").gameObject;
			label = obj.GetComponent<UILabel>();
			// NextExperience of zero is taken as max level and shown as 0; otherwise the remaining
			// amount is shown, e.g. Next 300 and Experience 150 give 150, three digits, so
			// ExpNextFont moves 48 left.
			if( _monsterData.SelectMonster.NextExperience == 0 )
			{
				label.text = _monsterData.SelectMonster.NextExperience.ToString();
			}
			else
			{
				label.text = (_monsterData.SelectMonster.NextExperience - _monsterData.SelectMonster.Experience).ToString();
			}

			moveDigit = label.text.Length;
			obj2 = _powerUpResultParamCloneObj.transform.FindChild("ExpNextFont").gameObject;

			popPos = obj.transform.localPosition;
			popPos2 = obj2.transform.localPosition;

			popPos.x -= _fontXOfs * (moveDigit);

			popPos2.x = popPos.x;
			obj2.transform.localPosition = popPos2;

			//ゲージ
			_gauge = _powerUpResultParamCloneObj.transform.FindChild("ResultGauge").gameObject.GetComponent<ExpGauge>();

			//レベルがもあがてればゲージ演出
			if( _monsterData.LevelUpUpdateFlag )
			{
				// This branch serves every rebuild after the first, because the first build sets
				// LevelUpUpdateFlag; each later level therefore fills its gauge from empty.
				_gauge.StartGauge = 0.0f;

				// Levels still to climb: counters span exactly one level from the growth table,
				// e.g. NeedExperience 100 at the old level and 300 at the next gives a counter of
				// 0 out of 200 and a gauge running to 100.
				if(_monsterData.OldMonster.Level != _monsterData.SelectMonster.Level)
				{
					MonsterGrowth m = _monsterData.GetMonsterLvUpData(_monsterData.OldMonster.Level+1);
					MonsterGrowth mOld = _monsterData.GetMonsterLvUpData(_monsterData.OldMonster.Level);

					//レベル１分のATKとHP
					_lvUpAddHp = m.Hp - mOld.Hp;
					_lvUpAddAtk = m.Attack - mOld.Attack;

                    _startExp = mOld.NeedExperience;
					_endExp = m.NeedExperience;

					// Always zero here, since _startExp was just set to the same NeedExperience.
					_expNumber.Value = (int)(mOld.NeedExperience - _startExp);

					nguiNumberNext.Value = (int)(m.NeedExperience - _startExp);
					_gauge.EndGauge = 100.0f;
				}
				else 
				{
					// Final level reached: the gauge fills to the real progress within the level,
					// e.g. level start 100, Experience 150, Next 300 gives EndGauge (50)/(200/100)
					// = 25.
					long exp = _monsterData.GetMonsterNowStartExp(_monsterData.SelectMonster);
					_expNumber.Value = (int)(_monsterData.SelectMonster.Experience - exp);

					nguiNumberNext.Value = (int)(_monsterData.SelectMonster.NextExperience - exp);
					_startExp = exp;
					_endExp = _monsterData.SelectMonster.NextExperience;

					// NextExperience of zero is treated as max level, so the gauge is shown full.
					if( _monsterData.SelectMonster.NextExperience == 0 )
					{
						_gauge.EndGauge = 100.0f;
					}
					else if( _monsterData.SelectMonster.Experience == 0 )//NextExperienceが０でない（＝レベルマックスでない）とき、ゲージ充填済みと判断する
					{
						_gauge.StartUnderGauge = 0.1f;
					}
					else 
					{
						_gauge.EndGauge = (float)((_monsterData.SelectMonster.Experience - exp)/((_monsterData.SelectMonster.NextExperience - exp)/100d));
					}
					GameHelper.Log("lv " + _monsterData.OldMonster.Level + " add hp " + _lvUpAddHp + " add atk " + _lvUpAddAtk);
				}
			}
			else
			{
				// First build for a result: the per-level UP labels start hidden and only
				// LevelUpModeStart or the end displays show them.
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
				obj.SetActive(false);
				
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
				obj.SetActive(false);

				_lvup_mode = LVUP_MODE.GAUGE_UP;
				_gaugeUpEnd = true;
				// Routes every later SetBaseData call, from LevelUpModeEnd or SetLevelUpEnd, into
				// the branch above.
				_monsterData.LevelUpUpdateFlag = true;
				
				// Clears the totals because LevelUpAddParamEnd adds to them rather than setting
				// them.
				_lvUpAddAtk = _lvUpAddHp = _lvUpAddAtkAll = _lvUpAddHpAll = 0;
				
				if(_monsterData.OldMonster.Level != _monsterData.SelectMonster.Level)
				{
					// Levels gained: the gauge starts at OldMonster's progress inside its own
					// level and runs to full, e.g. level start 100, Experience 250, Next 300 gives
					// StartGauge 75.
					long exp = _monsterData.GetMonsterNowStartExp(_monsterData.OldMonster);
					_startExp = exp;
					_endExp = _monsterData.OldMonster.NextExperience;

					_gauge.StartGauge = (float)((_monsterData.OldMonster.Experience - exp)/((_monsterData.OldMonster.NextExperience - exp)/100d));
					_gauge.EndGauge = 100.0f;

					MonsterGrowth m = _monsterData.GetMonsterLvUpData(_monsterData.OldMonster.Level+1);
					MonsterGrowth mOld = _monsterData.GetMonsterLvUpData(_monsterData.OldMonster.Level);
					
					_lvUpAddHp = m.Hp - mOld.Hp;
					_lvUpAddAtk = m.Attack - mOld.Attack;

					_expNumber.Value = (int)(_monsterData.OldMonster.Experience - exp);
					nguiNumberNext.Value = (int)(_monsterData.OldMonster.NextExperience - exp);

					// The arrow and next-level labels stay hidden during the animation; the final
					// level is written now, and LevelUpAddParamCheck or SetLevelUpEnd shows them
					// at the end.
					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/ResultArrow").gameObject;
					obj.SetActive(false);
					
					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextFont").gameObject;
					obj.SetActive(false);

					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextNumFont").gameObject;
					obj.SetActive(false);

					label = obj.GetComponent<UILabel>();
					label.text = _monsterData.SelectMonster.Level.ToString();

					// Totals cover the whole change from old to final stats and are shown by
					// LevelUpEndParam once everything else is done.
					_lvUpAddHpAll = _monsterData.SelectMonster.Hp - _monsterData.OldMonster.Hp;
					_lvUpAddAtkAll = _monsterData.SelectMonster.Attack - _monsterData.OldMonster.Attack;
				}
				else 
				{
					// No level gained: the gauge moves from the old experience to the new one
					// inside the same level, measured from SelectMonster's level start.
					long exp = _monsterData.GetMonsterNowStartExp(_monsterData.SelectMonster);
					_expNumber.Value = (int)(_monsterData.OldMonster.Experience - exp);
					nguiNumberNext.Value = (int)(_monsterData.SelectMonster.NextExperience - exp);

					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/ResultArrow").gameObject;
					obj.SetActive(false);
					
					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextFont").gameObject;
					obj.SetActive(false);
					
					obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextNumFont").gameObject;
					obj.SetActive(false);
					
					label = obj.GetComponent<UILabel>();
					label.text = _monsterData.SelectMonster.Level.ToString();

					_startExp = exp;
					_endExp = _monsterData.SelectMonster.NextExperience;

					//開始ゲージ:Experienceが最小 = ゲージが常に充填されているのを防止(なぜかNextがMaxになって不正な値を使ってる)
					if(_monsterData.SelectMonster.Experience == 0)
					{
						_gauge.StartGauge = 0.0f;
					}
					else if(_monsterData.SelectMonster.NextExperience == 0)
					{
						// Max level: 99.9 stays below the EndGauge of 100 set just below, so the
						// gauge stage still has a short run before it finishes.
						_gauge.StartGauge = 99.9f;
					}
					else
					{
						_gauge.StartGauge = (float)((_monsterData.OldMonster.Experience - exp)/((_monsterData.SelectMonster.NextExperience - exp)/100d));
					}

					if(_monsterData.SelectMonster.NextExperience == 0)
					{
						_gauge.EndGauge = 100.0f;
					}
					else if(_monsterData.SelectMonster.Experience == 0)//NextExperienceが０でない（＝レベルマックスでない）とき、ゲージ充填済みと判断する
					{
						_gauge.StartUnderGauge = 0.1f;
					}
					else
					{
						_gauge.EndGauge = (float)((_monsterData.SelectMonster.Experience - exp)/((_monsterData.SelectMonster.NextExperience - exp)/100d));
					}
				}

			}
		}
		
		/// <summary>
		/// レベルアップモード：ゲージ経験値アップ
		/// </summary>
		private void LevelUpModeGaugeUp()
		{
			// Levels left to climb: when the gauge reaches its end, OldMonster goes up one level,
			// the counter is pinned to the full span, and the level-up stage starts with its
			// jingle.
			if(_monsterData.OldMonster.Level != _monsterData.SelectMonster.Level && _gauge != null )
			{
				if( _gauge.StartGauge >= _gauge.EndGauge ) 
				{
					//レベルを上げてゲージをリセット
					_monsterData.OldMonster.Level += 1;
                    _expNumber.Value = (int)(_endExp - _startExp);
					//レベルアップ終了演出開始
					_lvup_mode = LVUP_MODE.LEVEL_UP_START;

                    Director.SoundManager.Play(_jingleLevelUp);
				}
				else
				{
                    // Count-up sound throttle: plays at most once per _timeSeCount seconds while
                    // the gauge is short of its end.
                    _delaySeTime -= Director.DeltaTime;
                    if (_delaySeTime <= 0)
                    {
                        _delaySeTime = _timeSeCount;
                        Director.SoundManager.Play(_seCountUp);
                    }
                    long value = _endExp - _startExp;
                    // Counter follows the gauge as a percentage of the span, e.g. span 200 at
                    // StartGauge 25 shows 50; the result is truncated to a whole number.
                    value = (long)((_gauge.StartGauge * value) / 100.0f);
                    _expNumber.Value = (int)value;
				}
			}
			else if 
				(_monsterData.OldMonster.Level == _monsterData.SelectMonster.Level && _gauge != null 
				 )
			{				
				// Final level: finishing also needs _gaugeUpEnd; the counter then shows the real
				// experience, and LevelUpAddParamCheck always changes the mode, so this end step
				// runs once.
				if( _gauge.StartGauge >= _gauge.EndGauge && _gaugeUpEnd ) 
				{
					//レベルが最後に到達ずればナンバーをゲージ終了に持っていく
					_expNumber.Value = (int)(_monsterData.SelectMonster.Experience - _startExp);
					LevelUpAddParamCheck();
				}
				else
				{
                    _delaySeTime -= Director.DeltaTime;
                    if (_delaySeTime <= 0)
                    {
                        _delaySeTime = _timeSeCount;
                        Director.SoundManager.Play(_seCountUp);
                    }
                    long value = _endExp - _startExp;
                    value = (long)((_gauge.StartGauge * value) / 100.0f);
                    _expNumber.Value = (int)value;
                }
			}
		}

		/// <summary>
		/// Applies one level's HP and ATK gain to OldMonster, refreshes the level and stat labels
		/// with a pop effect, and starts the one-second wait of LEVEL_UP_END.
		/// </summary>
		private void LevelUpModeStart()
		{
			_monsterData.OldMonster.Hp += _lvUpAddHp;
			// Capped at the final value, and snapped to it once OldMonster reaches the final
			// level, so the last step lands exactly on SelectMonster's stats; e.g. 500 + 40 with
			// final 520 gives 520.
			if(_monsterData.OldMonster.Hp > _monsterData.SelectMonster.Hp || _monsterData.OldMonster.Level == _monsterData.SelectMonster.Level)
			{
				_monsterData.OldMonster.Hp = _monsterData.SelectMonster.Hp;
			}
			
			_monsterData.OldMonster.Attack += _lvUpAddAtk;
			if(_monsterData.OldMonster.Attack > _monsterData.SelectMonster.Attack ||  _monsterData.OldMonster.Level == _monsterData.SelectMonster.Level)
			{
				_monsterData.OldMonster.Attack = _monsterData.SelectMonster.Attack;
			}

			//Lv
			GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNowNumFont").gameObject;
			UILabel label = obj.GetComponent<UILabel>();
			label.text = _monsterData.OldMonster.Level.ToString();
			
			// Repeats the level layout from SetBaseData because the digit count can change, e.g.
			// going from 9 to 10 moves InfoLv from the offset to zero.
			int moveDigit = label.text.Length;
			GameObject obj2 = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNowFont").gameObject;
			
			Vector3 popPos = obj.transform.localPosition;
			Vector3 popPos2 = obj2.transform.localPosition;
			
			popPos.x -= _fontXOfs2 * (moveDigit);
			
			popPos2.x = popPos.x;
			obj2.transform.localPosition = popPos2;
			
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv").gameObject;
			if( moveDigit == 1 )
			{
				obj.transform.localPosition = _lvFontPosOfs;
			}
			else
			{
				obj.transform.localPosition = Vector3.zero;
			}
			
			//レベルアップ攻撃力表示
			obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			// Shows one level's gain, e.g. 40 becomes "40UP"; LevelUpModeEnd hides it again.
			label.text = _lvUpAddHp.ToString()+"UP";
			obj.SetActive(true);

			obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _lvUpAddAtk.ToString()+"UP";
			obj.SetActive(true);

			obj = _powerUpResultParamCloneObj.transform.FindChild("AtkFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.OldMonster.Attack.ToString();
			
			//攻撃力演出あり
			TweenScale tweenScale = TweenScale.Begin(obj,0.5f,Vector3.one);
			// The value pops from 1.2 scale back to normal size over 0.5 seconds.
			tweenScale.from = new Vector3(1.2f,1.2f,1.2f);
			tweenScale.method = UITweener.Method.BounceIn;
			
			//HP
			obj = _powerUpResultParamCloneObj.transform.FindChild("HpFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.OldMonster.Hp.ToString();
			
			//HP演出あり
			tweenScale = TweenScale.Begin(obj,0.5f,Vector3.one);
			tweenScale.from = new Vector3(1.2f,1.2f,1.2f);
			tweenScale.method = UITweener.Method.BounceIn;
			
			
			// realtimeSinceStartup is not affected by Time.timeScale, so the one-second pause
			// holds even when game time is scaled.
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
			
			//レベルアップ終了演出開始
			_lvup_mode = LVUP_MODE.LEVEL_UP_END;
		}

		/// <summary>
		/// レベルアップモード：レベルアップ終了
		/// </summary>
		private void LevelUpModeEnd()
		{
			// Polled every frame; nothing happens until one second after LevelUpModeStart set
			// _NextTime.
			if( _NextTime < Time.realtimeSinceStartup )
			{
				_NextTime = 0;
				
				//何もしないで上昇量表示を終了する
				GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
				obj.SetActive(false);
				
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
				obj.SetActive(false);
				
				//最大レベルならそのまま終了
				if(_monsterData.OldMonster.Level == _monsterData.SelectMonster.Level &&  _monsterData.SelectMonster.MaxLevel == _monsterData.OldMonster.Level )
				{
					LevelUpAddParamCheck();
				}
				else
				{
					// Otherwise asks for a rebuild: Update calls SetBaseData on the next frame,
					// which returns to GAUGE_UP for the next level or for the final partial gauge.
					_monsterData.PowerUpResultFlag = true;
				}

			}
		}
		
		/// <summary>
		/// レベルが最大到達時の終了演出
		/// </summary>
		private void LevelUpEndParam()
		{
			// Shows the total HP and ATK gains as "UP" labels, hiding any that did not rise.
			GameObject obj;
			UILabel label;

			//レベルアップ時に上昇したHP/ATK表示
			if(_lvUpAddHpAll > 0)
			{
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
				label = obj.GetComponent<UILabel>();
				label.text = _lvUpAddHpAll.ToString()+"UP";
				obj.SetActive(true);
			}
			else
			{
				_powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject.SetActive(false);
			}
			
			if(_lvUpAddAtkAll > 0)
			{
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
				label = obj.GetComponent<UILabel>();
				label.text = _lvUpAddAtkAll.ToString()+"UP";
				obj.SetActive(true);
			}
			else
			{
				_powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 追加ステータスがあるかどうかのチェック
		/// レベルアップ直後演出のあとすぐに下の追加ステータスアップチェックを行うと
		/// ２回チェックしてしまいアップ量を２回加算してしまうため違う関数にしている
		/// </summary>
		private void LevelUpAddParamCheck()
		{
			// Checks whether either addition stat rose; if one did, the addition display runs
			// first and this end step is left for LevelUpAddStEnd.
			if(_monsterData.SelectMonster.AttackAddition > _monsterData.OldMonster.AttackAddition ||
			   _monsterData.SelectMonster.HpAddition > _monsterData.OldMonster.HpAddition )
			{
				_lvup_mode = LVUP_MODE.AddUpStart;
			}
			else
			{
				// Here neither addition rose, so LevelUpAddParamEnd adds nothing and the totals
				// are only the level-up gains.
				LevelUpAddParamEnd();
				LevelUpEndParam();
				
				//レベル系表示を終了
				_lvup_mode = LVUP_MODE.ALL_END;

				GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextNumFont").gameObject;
				obj.SetActive(true);
				
				obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextFont").gameObject;
				obj.SetActive(true);
				
				obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/ResultArrow").gameObject;
				obj.SetActive(true);
			}
		}
		
		/// <summary>
		/// 追加ステータスが存在するときの演出
		/// </summary>
		private void LevelUpAddParamEnd()
		{
			GameObject obj;
			UILabel label;

			//合成による追加ステータスＡＴＫ
			if(_monsterData.SelectMonster.AttackAddition > _monsterData.OldMonster.AttackAddition) 
			{

				// Adds the addition rise to the total, e.g. AttackAddition going from 5 to 12 adds
				// 7; the label shows the new value with a plus sign.
				_lvUpAddAtkAll += _monsterData.SelectMonster.AttackAddition - _monsterData.OldMonster.AttackAddition;
				obj = _powerUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject;
				obj.SetActive(true);
				label = obj.GetComponent<UILabel>();
				label.text = "+"+_monsterData.SelectMonster.AttackAddition.ToString();
				
			}
			
			//合成による追加ステータスＨＰ
			if(_monsterData.SelectMonster.HpAddition > _monsterData.OldMonster.HpAddition) 
			{
				
				_lvUpAddHpAll += _monsterData.SelectMonster.HpAddition - _monsterData.OldMonster.HpAddition;
				obj = _powerUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject;
				obj.SetActive(true);
				label = obj.GetComponent<UILabel>();
				label.text = "+"+_monsterData.SelectMonster.HpAddition.ToString();
			}
		}

		/// <summary>
		/// 追加ステータス上昇開始演出
		/// </summary>
		private void LevelUpAddStStart()
		{
			//追加ステータス上昇量の取得
			_lvUpAddAtk = _monsterData.SelectMonster.AttackAddition - _monsterData.OldMonster.AttackAddition;
			// Reuses the per-level fields to hold the addition gains, e.g. HpAddition going from
			// 10 to 25 gives "15UP".
			_lvUpAddHp  = _monsterData.SelectMonster.HpAddition - _monsterData.OldMonster.HpAddition;

			//追加ステータス上昇シーン
			//レベルアップ攻撃力表示
			GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
			UILabel label = obj.GetComponent<UILabel>();
			label.text = _lvUpAddHp.ToString()+"UP";
			obj.SetActive(true);
			
			obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _lvUpAddAtk.ToString()+"UP";
			obj.SetActive(true);
			
			//追加ステータスと攻撃力
			obj = _powerUpResultParamCloneObj.transform.FindChild("AtkAddFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			// Written without the plus sign here; LevelUpAddStEnd calls LevelUpAddParamEnd, which
			// rewrites these labels with it.
			label.text = _monsterData.SelectMonster.AttackAddition.ToString();
			
			//攻撃力が上がる
			TweenScale tweenScale = TweenScale.Begin(obj,0.5f,Vector3.one);
			tweenScale.from = new Vector3(1.2f,1.2f,1.2f);
			tweenScale.method = UITweener.Method.BounceIn;

			//HP
			obj = _powerUpResultParamCloneObj.transform.FindChild("HpAddFont1").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = _monsterData.SelectMonster.HpAddition.ToString();
			
			//HP演出あり
			tweenScale = TweenScale.Begin(obj,0.5f,Vector3.one);
			tweenScale.from = new Vector3(1.2f,1.2f,1.2f);
			tweenScale.method = UITweener.Method.BounceIn;
			
			// Same one-second pause as after a level-up, polled by LevelUpAddStEnd.
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
			
			_lvup_mode = LVUP_MODE.AddUpEnd;
		}

		/// <summary>
		/// 追加ステータス上昇終了演出
		/// </summary>
		private void LevelUpAddStEnd()
		{
			// After the pause, hides the gain labels, adds the addition rises to the totals, shows
			// the totals and ends the machine.
			if( _NextTime < Time.realtimeSinceStartup )
			{
				_NextTime = 0;
				
				//何もしないで上昇量表示を終了する
				GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpHpFont1").gameObject;
				obj.SetActive(false);
				
				obj = _powerUpResultParamCloneObj.transform.FindChild("AddLvUpAtkFont1").gameObject;
				obj.SetActive(false);
				
				LevelUpAddParamEnd();
				LevelUpEndParam();
				
				//レベル系表示を終了
				_lvup_mode = LVUP_MODE.ALL_END;
				
			}
		}

		/// <summary>
		/// 保存するSkipボタンを押した場合
		/// </summary>
		public void SetLevelUpEnd()
		{
			// Skip: copies the final level and stats onto OldMonster so that SetBaseData takes its
			// same-level path and shows the end values straight away.
			_monsterData.OldMonster.Level = _monsterData.SelectMonster.Level;
			_monsterData.OldMonster.Hp = _monsterData.SelectMonster.Hp;
			_monsterData.OldMonster.Attack = _monsterData.SelectMonster.Attack;

			SetBaseData();

			// Fetched again because SetBaseData keeps only the current-experience counter in a
			// field.
			NguiSimpleNumber nguiNumberNext = _powerUpResultParamCloneObj.transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
			long exp = _monsterData.GetMonsterNowStartExp(_monsterData.SelectMonster);
			// Both counters here are measured from NowLevelExperience, while the gauge below is
			// measured from GetMonsterNowStartExp.
			nguiNumberNext.Value = (int)(_monsterData.SelectMonster.NextExperience - _monsterData.SelectMonster.NowLevelExperience);
			_expNumber.Value = (int)(_monsterData.SelectMonster.Experience - _monsterData.SelectMonster.NowLevelExperience);

			LevelUpAddParamEnd();
			LevelUpEndParam();
			
			//レベル系表示を終了
			_lvup_mode = LVUP_MODE.ALL_END;
			
			//設置するのはレベルがMaxでないばあい
			if(_monsterData.SelectMonster.Level < _monsterData.SelectMonster.MaxLevel)
			{
				// Below max level, the gauge is set to the progress within the level, e.g. start
				// 100, Experience 150, Next 300 gives 25 for both ends.
				_gauge.StartGauge = _gauge.EndGauge = (float)((_monsterData.SelectMonster.Experience - exp)/((_monsterData.SelectMonster.NextExperience - exp)/100d));
			}
			else//最大ならさんはすべからくMax
			{
				// At max level both ends are full.
				_gauge.StartGauge = _gauge.EndGauge = 100f;
			}

			//GaugeUpMode内で終了判定＝上昇があるときはここが正常にならない＞Gaugeはできうるかぎり100にならないように指定
			_gauge.StartGauge -= 0.1f;

			GameObject obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextNumFont").gameObject;
			obj.SetActive(true);
			
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/LvNextFont").gameObject;
			obj.SetActive(true);
			
			obj = _powerUpResultParamCloneObj.transform.FindChild("InfoLv/ResultArrow").gameObject;
			obj.SetActive(true);
		}
		
		/// <summary>
		/// メニューの終了を行ってもよいかのチェック
		/// 相続を行った直後にMenuBaseで行うかどうかの判定に使用
		/// </summary>
		/// <returns></returns>
		public bool GetLevelUpEndMode()
		{
			//レベルアップモードがＡＬＬ??はＯＫ
			if(_lvup_mode == LVUP_MODE.ALL_END){
				// True only in ALL_END; every other mode means the display is still running.
				return true;
			}
			return false;
		}
	}
}
