/*
 * Shows the mission's stage-effect caption and applies its stat bonus to battle units. Start reads
 * the effect from Director.GameData and leaves the state stack idle. ApplyWaveInit runs the
 * caption text, the enter tween and a held display. ApplyWaveTerm runs the leave tween and returns
 * to idle. Each tween step moves on only once TweenEndFlg from BattleUIBase is true.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Pluto.Battle
{
	/// <summary>
	/// バトルで表示するステージ補正演出
	/// </summary>
	public class BattleStageEffect : BattleUIBase
	{
		#region 変数(SerializeField)
		/// <summary>
		/// 表示するテキストラベル
		/// </summary>
		[SerializeField] UILabel _textLabel;
		#endregion
		
		#region 変数
		/// <summary>
		/// 演出対象のステージ補正
		/// </summary>
		Model.StageEffect stageEffect;
		#endregion
		
		#region コールバック
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Start()
		{
			Logger.info("<color=cyan>BatleStageEffect.Start</color>");
			
			//基底処理呼出
			base.Start();
			
			//ステージ補正情報を取得する
			stageEffect = Director.GameData.MissionMaster.StageEffectData;
			
			// The waiting state only yields, so nothing shows until ApplyWaveInit replaces it.
			State.Push(StateWait_);
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		protected override void Update()
		{
			//基底処理呼出
			base.Update();
		}
		#endregion
		
		#region メソッド
		/// <summary>
		/// 演出を開始する*
		/// </summary>
		public void ApplyWaveInit()
		{
			Logger.info("<color=cyan>BatleStageEffect.ApplyWaveInit</color>");
			// Clearing first drops whatever step was running, so a call made mid-animation
			// restarts the caption.
			State.Clear();
			State.Push(StateInit_);
		}
		
		/// <summary>
		/// 演出を終了する*
		/// </summary>
		public void ApplyWaveTerm()
		{
			Logger.info("<color=cyan>BatleStageEffect.ApplyWaveTerm</color>");
			// This also cancels the current step, so the leave tween plays even if the enter tween
			// never finished.
			State.Clear();
			State.Push(StateHide_);
		}
		
		/// <summary>
		/// ステージ補正を開始する*
		/// </summary>
		public void ApplyEffect(List<Pluto.Engine.PLBtlUnit> btlUnits)
		{
			// Before Start has read the effect, or when the mission has none, no unit is changed.
			if(stageEffect == null)
			{
				return;
			}
			
			Logger.info("<color=cyan>BatleStageEffect.ApplyEffect</color>");
			
			//ステージ補正による補正倍率
			long[] offence = new long[6]; //0=none, 1=fire, 2=water, 3=wood, 4=light, 5=dark
			// Both arrays are indexed by the unit's element cast to int, so that value must be 0
			// to 5; the cases below fill only indices 1 to 5.
			long[] defence = new long[6]; //0=none, 1=fire, 2=water, 3=wood, 4=light, 5=dark
			long technique = 0;
			long tap = 0;
			long chain = 0;
			// Element-wide types fill both arrays at their element, while Atk and Hp types fill
			// only one array; None and GravityUp leave every bonus at zero.
			switch(stageEffect.Type)
			{
			case gv.StageEffectType.None: //ステージ補正無し
				break;
			case gv.StageEffectType.FireUp: //火力アップ
				offence[1] += stageEffect.Rate;
				defence[1] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WaterUp: //水力アップ
				offence[2] += stageEffect.Rate;
				defence[2] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WoodUp: //木力アップ
				offence[3] += stageEffect.Rate;
				defence[3] += stageEffect.Rate;
				break;
			case gv.StageEffectType.LightUp: //光力アップ
				offence[4] += stageEffect.Rate;
				defence[4] += stageEffect.Rate;
				break;
			case gv.StageEffectType.DarkUp: //闇力アップ
				offence[5] += stageEffect.Rate;
				defence[5] += stageEffect.Rate;
				break;
			case gv.StageEffectType.FireAtkUp: //火力攻撃力アップ
				offence[1] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WaterAtkUp: //水力攻撃力アップ
				offence[2] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WoodAtkUp: //木力攻撃力アップ
				offence[3] += stageEffect.Rate;
				break;
			case gv.StageEffectType.LightAtkUp: //光力攻撃力アップ
				offence[4] += stageEffect.Rate;
				break;
			case gv.StageEffectType.DarkAtkUp: //闇力攻撃力アップ
				offence[5] += stageEffect.Rate;
				break;
			case gv.StageEffectType.FireHpUp: //火力HPアップ
				defence[1] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WaterHpUp: //水力HPアップ
				defence[2] += stageEffect.Rate;
				break;
			case gv.StageEffectType.WoodHpUp: //木力HPアップ
				defence[3] += stageEffect.Rate;
				break;
			case gv.StageEffectType.LightHpUp: //光力HPアップ
				defence[4] += stageEffect.Rate;
				break;
			case gv.StageEffectType.DarkHpUp: //闇力HPアップ
				defence[5] += stageEffect.Rate;
				break;
			case gv.StageEffectType.GravityUp: //引力アップ
				break;
			case gv.StageEffectType.TapAndChainUp: //タップ&チェイン倍率UP
				tap += stageEffect.Rate;
				chain += stageEffect.Rate;
				break;
			case gv.StageEffectType.TowerUp: //技能率アップ
				technique += stageEffect.Rate;
				break;
			}
			
			//パーティ全員のユニットに能力上昇を設定する
			foreach(Pluto.Engine.PLBtlUnit unit in btlUnits)
			{
				//ユニットに現在のギミック計算を上乗せ
				if(unit.MonsterData != null)
				{
					int e = (int)unit.MonsterData.Element;
					if(offence[e] > 0)
					{
						// Rate is in units of 0.0001, so a Rate of 2000 grows offence by 0.2. Only
						// positive bonuses are applied.
						unit.ApplyGrowOffenceBase(offence[e] * 0.0001f);
					}
					if(defence[e] > 0)
					{
						unit.ApplyGrowHp(defence[e] * 0.0001f);
					}
					// Tap and chain bonuses ignore element and go to every unit that has
					// MonsterData.
					if(tap > 0)
					{
						unit.ApplyGrowTapRatio(tap * 0.0001f);
					}
					if(chain > 0)
					{
						unit.ApplyGrowChainRatio(chain * 0.0001f);
					}
				}
			}
		}
		#endregion
		
		#region コルーチン
		/// <summary>
		/// 待機状態
		/// </summary>
		StateStack.Result StateWait_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			return result;
		}
		
		/// <summary>
		/// (STATE) ステージ補正演出初期化
		/// </summary>
		StateStack.Result StateInit_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			//開始時
			if(State.Begin)
			{
				//表示する文言を取得
				string text = string.Empty;
				if(stageEffect != null)
				{
					// The caption key is built from the effect Id; with no effect, the label is
					// emptied.
					text = Localized.Text(string.Format("stageEffect_{0}", stageEffect.Id));
				}
				
				_textLabel.text = text;
				
				//文言があれば表示する
				if(string.IsNullOrEmpty(_textLabel.text) == false)
				{
					//表示演出に移行する
					State.Swap(StateShow_);
				}
			}
			
			// With empty text this step keeps yielding without swapping, so no caption appears
			// until ApplyWaveInit or ApplyWaveTerm replaces it.
			return result;
		}
		
		/// <summary>
		/// (STATE) ステージ補正演出表示演出
		/// </summary>
		StateStack.Result StateShow_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			//開始時
			if(State.Begin)
			{
				PlayTweenWithTagId("StageEffectEnter", true);
			}
			//終了時
			if(TweenEndFlg)
			{
				// If no tween carries the tag, TweenEndFlg is never cleared and this swap happens
				// in the same call.
				State.Swap(StateMain_);
			}
			
			return result;
		}
		
		/// <summary>
		/// (STATE) ステージ補正演出表示中
		/// </summary>
		StateStack.Result StateMain_()
		{
			// The caption stays on screen here until ApplyWaveTerm.
			StateStack.Result result = StateStack.Result.Yield;
			return result;
		}
		
		/// <summary>
		/// (STATE) ステージ補正演出非表示演出
		/// </summary>
		StateStack.Result StateHide_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			//開始時
			if(State.Begin)
			{
				PlayTweenWithTagId("StageEffectLeave", true);
			}
			//終了時
			if(TweenEndFlg)
			{
				State.Swap(StateTerm_);
			}
			
			return result;
		}
		
		/// <summary>
		/// (STATE) 終了処理
		/// </summary>
		StateStack.Result StateTerm_()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			// Returning to the waiting state leaves the stack ready for the next ApplyWaveInit.
			State.Swap(StateWait_);
			
			return result;
		}
		#endregion
	}
}
