/*
 * Keeps the menu header (player name, level, gems, coins, experience gauge, stamina count, stamina
 * gauge and recovery countdown) in step with the player data read from
 * UniqueComponent<gv>.Instance.My. Awake looks up the child widgets by name and calls
 * SetHeaderArea once to fill everything. After that, Update runs each frame and compares cached
 * copies (_name, _level, _coin, _gemNum, _experience, _staminaSec and others) with the source,
 * rewriting only what changed. While the player is not logged in the header shows fixed
 * placeholder values, and _noLogin makes the first logged-in frame rerun the full setup.
 */
using UnityEngine;
using System;

namespace Pluto.Menu {
	public class HeaderAreaUpdate : MonoBehaviour {
		/// <summary>
		/// Used as minutes per stamina point: the remaining recovery minutes are divided by it to
		/// get missing points, and taken modulo it for the countdown.
		/// </summary>
		readonly int RecoveryInterval = Rules.StaminaRecoveryIntervalMinutes;

		string _name;
		long _level;
		long _coin;
		long _gemNum;
		long _experience;
		long _maxExperience;
		/// <summary>
		/// Cache of the countdown's last minute and second components; -1 marks full stamina so the
		/// next below-max frame always differs and redraws.
		/// </summary>
		int _staminaMins;
		int _staminaSec;
		long _nowStamina;
		long _maxStamina;
		long _nowCoin;
		bool _noLogin;
		/// <summary>
		/// Moment at which stamina is fully recovered; every stamina figure here is derived from
		/// the time left until it.
		/// </summary>
		DateTime _recoveryTime = DateTime.MinValue;

		/// <summary>
		/// True means the full-stamina display must be drawn once more; it is set on every
		/// below-max frame and cleared after that drawing.
		/// </summary>
		bool _staminaMaxFlag = true;
	
		ExpGauge _staminaGauge;
		ExpGauge _expGauge;
		UILabel _playerNameLabel;
		UILabel _levelLabel;
		UILabel _timeLabel;
		UILabel _nowStaminaLabel;
		UILabel _maxStaminaLabel;
		UILabel _coinLabel;
		UILabel _gemNumLabel;

		/// <summary>
		/// Each named child must exist, because GetComponent on a null FindChild result throws
		/// before SetHeaderArea runs.
		/// </summary>
		void Awake() {
			_expGauge = transform.FindChild("ExperienceGauge").GetComponent<ExpGauge>();
			_playerNameLabel = transform.FindChild("HeaderPlayerNameFont").GetComponent<UILabel>();
			_levelLabel = transform.FindChild("HeaderLankFont").GetComponent<UILabel>();
			_timeLabel = transform.FindChild("TimeFont").GetComponent<UILabel>();
			_nowStaminaLabel = transform.FindChild("HeaderNowStaminaFont").GetComponent<UILabel>();
			_maxStaminaLabel = transform.FindChild("HeaderMaxStaminaFont").GetComponent<UILabel>();
			_gemNumLabel = transform.FindChild("GemNum").GetComponent<UILabel>();
			_coinLabel = transform.FindChild("HeaderCoinFont").GetComponent<UILabel>();
			_staminaGauge = transform.FindChild("StaminaGauge").GetComponent<ExpGauge>();
			SetHeaderArea();
		}

		void SetHeaderArea()
		{
			if (Director.IsLoggedIn) {
				_noLogin = false;
				// Must come first: the coin and stamina parts below read the fields it fills.
				UpdateUserInfo();
				//名前表示
				_name = _playerNameLabel.text = UniqueComponent<gv>.Instance.My.Name;
				//レベルの表示
				if (UniqueComponent<gv>.Instance.My.Level >= UniqueComponent<gv>.Instance.My.MaxLevel) {
					transform.FindChild("RankMaxLabel").gameObject.SetActive(true);
				}
				else {
					transform.FindChild("RankMaxLabel").gameObject.SetActive(false);
				}
				_levelLabel.text = UniqueComponent<gv>.Instance.My.Level.ToString();
				_level = UniqueComponent<gv>.Instance.My.Level;
				//ジェムの表示
				_gemNumLabel.text = UniqueComponent<gv>.Instance.My.Gem.ToString();
				_gemNum = UniqueComponent<gv>.Instance.My.Gem;
				//-----------------
				//経験値ゲージの表示
				//----------------
				float _gaugeRatio = 
					(UniqueComponent<gv>.Instance.My.Experience - UniqueComponent<gv>.Instance.My.NowLevelExperience)/((UniqueComponent<gv>.Instance.My.NextExperience - UniqueComponent<gv>.Instance.My.NowLevelExperience) / 100.0f);
				// Percentage of progress inside the current level, e.g. NowLevelExperience 100,
				// NextExperience 300, Experience 150 gives 50 / (200 / 100) = 25.
				_expGauge.StartGauge = _expGauge.EndGauge = _gaugeRatio;
				_expGauge.StartGauge -= 0.1f;
				_experience = UniqueComponent<gv>.Instance.My.Experience;
				_maxExperience = UniqueComponent<gv>.Instance.My.NextExperience;
				//---------------
				//コインの表示
				//--------------
				_coinLabel.text = _nowCoin.ToString();
				// Recording the shown coin value keeps Update's coin comparison quiet until the
				// amount actually changes.
				_coin = _nowCoin;
				//体力が最大ならそもそも計算する必要がない
				if(_nowStamina >= _maxStamina)
				{
					_timeLabel.text = "00:00";
					_staminaMins = _staminaSec =  -1;
				}else
				{
					TimeSpan t; 
					double minives; 
					double seconds;
					// Here the countdown is measured against Now.ServerTime; Update and
					// StaminaGaugeDisp use Now.DateTimeNow.
					t = _recoveryTime - UniqueComponent<gv>.Instance.Now.ServerTime;
					minives = t.Minutes;
					// The minute component taken modulo the interval gives time to the next point,
					// e.g. interval 5 and 12 min 30 s left shows "02:30".
					minives = minives % RecoveryInterval;
					seconds = t.Seconds;
					if(_staminaMins != t.Minutes || _staminaSec != t.Seconds)
					{
						if(t.Minutes >= 0 && t.Seconds >= 0){
							if(seconds > 59)
							{
								seconds = 59;
							}
							if(minives > RecoveryInterval)
							{
								minives = RecoveryInterval;
							}
							//時間の表示
							_timeLabel.text = string.Format("{0:D2}",(int)minives) +":"+string.Format("{0:D2}",(int)seconds);
						}else{
							// Negative components mean the recovery time has passed, so the
							// countdown shows zero.
							_timeLabel.text = "00:00";
						}
					}
					// Cached even when no redraw happened, so the comparison above sees the latest
					// components.
					_staminaMins = t.Minutes;
					_staminaSec = t.Seconds;
				}
				//体力表示
				StaminaGaugeDisp();
			}
			else
			{
				//もしログインされてない空のデータなら
				_noLogin = true; 
				_playerNameLabel.text = "No Login";
				_levelLabel.text = "1";
				_nowStaminaLabel.text = "10";
				_maxStaminaLabel.text = "10";
				_gemNumLabel.text = "0";
				_expGauge.StartGauge = 99.9f;
				_expGauge.EndGauge = 100;
				_timeLabel.text = "00:00";
				_staminaGauge.StartGauge = 99.9f;
				_staminaGauge.EndGauge = 100;
				_coinLabel.text = "0";
			}
		}

		/// <summary>
		/// Works out current stamina from the time left until _recoveryTime rather than from
		/// _nowStamina, then writes the count label and stamina gauge.
		/// </summary>
		void StaminaGaugeDisp()
		{
			TimeSpan time = _recoveryTime - UniqueComponent<gv>.Instance.Now.DateTimeNow; 
			//今の体力は回復時間から計算
			//最大体力
			_maxStaminaLabel.text = _maxStamina.ToString();
			//回復残り時間を秒に落とし、回復間隔で割ると何ポイント回復するか出る。
			//これを利用し、回復時間を求める
			if(time.TotalSeconds > 0.0)
			{
				// Each started interval is one missing point, e.g. interval 5, 12 min left, max
				// 50: 12 / 5 + 1 = 3 missing, so 47 is shown, and 345 makes the gauge 47 / 0.5 =
				// 94; the result is floored at 0.
				long nowstamina = _maxStamina -  ((long)time.TotalMinutes / RecoveryInterval + 1);
				if(nowstamina < 0)
				{
					nowstamina = 0;
				}
				//今の体力
				_nowStaminaLabel.text = nowstamina.ToString();
				//体力ゲージに反映
				if(_staminaMins == 0 && _staminaSec == 0)
				{
					// A countdown cached at exactly 0:00 counts as full, showing the maximum and a
					// full gauge.
					_staminaGauge.StartGauge = _staminaGauge.EndGauge = 100.0f;
					_nowStaminaLabel.text = _maxStamina.ToString();
				}else{
					_staminaGauge.StartGauge = _staminaGauge.EndGauge = (float)nowstamina  / (_maxStamina / 100.0f);
				}
				_staminaGauge.StartGauge -= 0.1f;
			}else{
				// Recovery time reached: the label shows the larger of maximum and stored stamina,
				// so stamina above the maximum is shown as it is.
				if(_maxStamina > _nowStamina)
				{
					_nowStaminaLabel.text = _maxStamina.ToString();
				}else{
					_nowStaminaLabel.text = _nowStamina.ToString();
				}
				_staminaGauge.StartGauge = _staminaGauge.EndGauge = 100.0f;
				_staminaGauge.StartGauge -= 0.1f;
			}
		}
	
		void UpdateUserInfo()
		{
			// Only stamina, maximum, recovery time and coins are cached here; name, level, gems
			// and experience are read straight from the source in Update.
			_nowStamina = UniqueComponent<gv>.Instance.My.Stamina;
			_maxStamina = UniqueComponent<gv>.Instance.My.MaxStamina;
			_recoveryTime = UniqueComponent<gv>.Instance.My.RecoveryTime;
			_nowCoin = UniqueComponent<gv>.Instance.My.Coin;
		}
		// Update is called once per frame
		void Update () {
			//変動があったら反映
			if(Director.IsLoggedIn)
			{
				// SetHeaderArea also clears _noLogin, so this full setup runs only on the first
				// logged-in frame after a logged-out one.
				if(_noLogin)
				{
					//前回ログインしてなくて今ログインしてたら一回SetHeaderArea呼び出し
					SetHeaderArea();
				}else{
					UpdateUserInfo();
				}
				if(_name != UniqueComponent<gv>.Instance.My.Name)
				{
					_name = _playerNameLabel.text = UniqueComponent<gv>.Instance.My.Name;
				}
				long level = 0;
				// RankMaxLabel is looked up by name every frame rather than cached in Awake.
				if(UniqueComponent<gv>.Instance.My.Level >= UniqueComponent<gv>.Instance.My.MaxLevel)
				{
					transform.FindChild("RankMaxLabel").gameObject.SetActive(true);
				}else
				{
					transform.FindChild("RankMaxLabel").gameObject.SetActive(false);
					
				}
				level = UniqueComponent<gv>.Instance.My.Level;
				if(_level != level)
				{
					_levelLabel.text = level.ToString();
					_level = level;
				}
				
				//最大以下なら
				if(_nowStamina < _maxStamina)
				{
					TimeSpan time = _recoveryTime - UniqueComponent<gv>.Instance.Now.DateTimeNow;; 
					//最大フラグ立ってる状態で最大からスタミナが減った
					_staminaMaxFlag = true;
					double minives = time.Minutes;
					minives = minives % RecoveryInterval;
					//表示数字と現在の時間が違ったら更新
					if(_staminaSec != time.Seconds)
					{
						if(time.TotalSeconds > 0.0)
						{
							double seconds = time.Seconds;
							if(seconds > 59)
							{
								seconds = 59;
							}
							if(minives > RecoveryInterval)
							{
								minives = RecoveryInterval;
							}
							//時間の表示
							_timeLabel.text = string.Format("{0:D2}",(int)minives) +":"+string.Format("{0:D2}",(int)seconds);
						}else{
							_timeLabel.text = "00:00";
						}
						_staminaMins = time.Minutes;
						_staminaSec = time.Seconds;
						//体力ゲージ表示
						StaminaGaugeDisp();
					}
				}else
				{
					// At or above maximum the full display is drawn once; later frames only let
					// the count label rise, parsing the label back for the comparison.
					if(_staminaMaxFlag)
					{
						_timeLabel.text = "00:00";
						_nowStaminaLabel.text = _nowStamina.ToString();
						_staminaGauge.StartGauge = _staminaGauge.EndGauge = 100.0f;
						_staminaGauge.StartGauge -= 0.1f;
						_staminaMaxFlag = false;
					}else{
						if(int.Parse(_nowStaminaLabel.text) < _nowStamina)
						{
							_nowStaminaLabel.text = _nowStamina.ToString();
						}
					}
				}
				//コインを取得したとき
				if(_coin != _nowCoin)
				{
					_coinLabel.text = _nowCoin.ToString();
					_coin = _nowCoin;
				}
				//ジェムを獲得したとき
				if(_gemNum != UniqueComponent<gv>.Instance.My.Gem)
				{
					_gemNumLabel.text = UniqueComponent<gv>.Instance.My.Gem.ToString();
					_gemNum = UniqueComponent<gv>.Instance.My.Gem;
				}
				//経験値に変動があったら
				if(_experience != UniqueComponent<gv>.Instance.My.Experience || _maxExperience != UniqueComponent<gv>.Instance.My.NextExperience)
				{
					//経験値ゲージの表示
					float _gaugeRatio = 
						(UniqueComponent<gv>.Instance.My.Experience - UniqueComponent<gv>.Instance.My.NowLevelExperience)/((UniqueComponent<gv>.Instance.My.NextExperience - UniqueComponent<gv>.Instance.My.NowLevelExperience) / 100.0f);
					_expGauge.StartGauge = _expGauge.EndGauge = _gaugeRatio;
					_expGauge.StartGauge -= 0.1f;
					_experience = UniqueComponent<gv>.Instance.My.Experience;
					_maxExperience = UniqueComponent<gv>.Instance.My.NextExperience;
				}
			}
		}
	}
}
