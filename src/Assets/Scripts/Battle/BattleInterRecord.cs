/*
 * Keeps the data needed to resume a battle that was interrupted. SaveInterruptStage records which
 * stage was being played, with the app version, the API server, and the asset names and versions
 * it used. SaveInterruptTurn replaces the snapshot of the latest turn with the controller
 * counters, unit states and report entries. CheckCorrect compares the saved stage against the
 * current stage and environment; it discards all data on any mismatch and sets the flag that
 * IsInterrupt reports. IsGameOver, IsWaveClear and IsGoResult then read the turn snapshot to
 * decide where a resumed battle picks up, and DeleteInterruptData clears everything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static gv;
using Pluto.Model;
using Pluto.Engine;
using Pluto.Network;

namespace Pluto.Battle
{
	public class BattleInterruptRecord
	{
		private InterruptStageData stageData;
		private InterruptTurnData currentTurnData;
		private SendEndMissonState endMissionState;

		/// <summary>
		/// Set only by CheckCorrect and cleared by DeleteInterruptData, so a resume is offered only
		/// after a successful check.
		/// </summary>
		private bool isInterrupt = false;

		public InterruptStageData StageData
		{
			get{ return stageData; }
		}

		public InterruptTurnData CurrentTurnData
		{
            get { return currentTurnData; }
            set { currentTurnData = value; }
		}

		public bool IsInterrupt
		{
			// Example: coming from HomeMenu into Battle returns the stored flag, but entering
			// Battle from any other scene always returns false.
			get
			{
				// プレイ途中かゲーム開始時のみ返す
				if (Director.PrevScene != "HomeMenu" && Director.ThisScene == "Battle")
				{
					return false;
				}

				return isInterrupt; 
			}
		}

		/// <summary>
		/// Snapshot of one turn that mirrors the controller counters, with per-unit state and the
		/// report entries gathered so far.
		/// </summary>
		public class InterruptTurnData
		{
			public int Turn{ get; set; }
			public int WaveTurn{ get; set; }
			public int PastTurn{ get; set; }
			public int AwayTurn{ get; set; }
			public int WaveAt{ get; set; }
			public int ContinueCount{ get; set; }
			public ulong CoinBits{ get; set; }
			public int Coin{ get; set; }
			public int SmallCoinCount { get; set; }
			public int BigCoinCount { get; set; }
			public int ExpItem { get; set; }
			public bool IsTreasureDrop { get; set; }
			public int DropItem { get; set; }
			public int ComboMax { get; set; }
			public int ComboTotal { get; set; }
			public int ChainTotal { get; private set; }
			public bool IsChallengeCleared { get; set; }
			public bool IsDamaged { get; set; }
			public bool IsItemUsed { get; set; }
			public int CoinsInTheWave { get; set; }
			public int DefeatMax { get; set; }
			public int DefeatCount { get; set; }
			public bool DefeatBoss { get; set; }
			public int Defeat1st { get; set; }
			public int DefeatLast { get; set; }
			public bool DefeatBossWithWeak { get; set; }
			public bool DefeatLastWithAttack { get; set; }
			public bool DefeatLastWithTap { get; set; }
			public bool DefeatLastWithChain { get; set; }
			public int DefeatWithAttack { get; set; }
			public int DefeatWithTap { get; set; }
			public int DefeatWithChain { get; set; }
			public int DefeatWithAssistant { get; set; }
			public int DefeatWithHuge { get; set; }

			public List<int> PopItems = new List<int>();
			public List<PartyUnitData> PartyUnits = new List<PartyUnitData>();
			public List<EnemyUnitData> EnemyUnits = new List<EnemyUnitData>();
			public List<ReportWave> ReportWaves = new List<ReportWave>();
			public List<ReportKill> ReportKills = new List<ReportKill>();
		}

		/// <summary>
		/// Identifies the stage and environment that a saved battle belongs to; CheckCorrect
		/// compares every field.
		/// </summary>
		public class InterruptStageData
		{
			public string AreaId{ get; set; }
			public string StageId{ get; set; }
			public long Difficulty{ get; set; }
			public string AppVersion{ get; set; }
			public string ServerType{ get; set; }
			public string SessionId{ get; set; }
			public InterruptAssetsVersionData stageBaseAssetName = new InterruptAssetsVersionData();
			public InterruptAssetsVersionData stageAreaAssetName = new InterruptAssetsVersionData();
			public InterruptAssetsVersionData stageDataAssetName = new InterruptAssetsVersionData();
			public List<InterruptAssetsVersionData> monstersAssetName = new List<InterruptAssetsVersionData>();
		}

		public class SendEndMissonState
		{
			public bool IsSend{ get; set; }
			public Pluto.Network.ErrorCode Error{ get; set; }
		}

		public class InterruptAssetsVersionData
		{
			public string AssetName{ get; set; }
			public int AssetVersion{ get; set; }

			/// <summary>
			/// Records version 0 when the asset is not found, so CheckCorrect can only accept it if
			/// the lookup later returns version 0.
			/// </summary>
			public void SetNameAndVersion(string name)
			{
				AssetName = name;
				GameData.AssetInfo ai = Director.GameData.FindAssetInfoWithName(AssetName);
				AssetVersion = (ai != null) ? ai.Version : 0;
			}
		}

		public class PartyUnitData
		{
			public int Hp{ get; set; }
			public int HpRatio{ get; set; }
			public int OffenceRatioBase{ get; set; }
			public int OffenceRatioWave{ get; set; }
			public int OffenceRatioTurn{ get; set; }
			public int TapRatio{ get; set; }
			public int ChainRatio{ get; set; }
			public bool IsSpawned{ get; set; }
			public bool IsActive{ get; set; }
			public bool IsFlipped{ get; set; }
			public bool AIBrink { get; set; }
			
			public Vector3 PartyTrans = new Vector3();
		}
		
		public class EnemyUnitData
		{
			public int PopId{ get; set; }
			public int Hp{ get; set; }
			public bool IsFlipped{ get; set; }
			public bool IsEscaped{ get; set; }
			public bool AIBrink { get; set; }

			public Vector3 EnemyTrans = new Vector3();
		}

		public class ReportWave
		{
			public long Index{ get; set; }
			public long ClearChallenge{ get; set; }
		}

		public class ReportKill
		{
			public long WaveIndex{ get; set; }
			public long PopIndex{ get; set; }
			public gv.KillEnemy Kill{ get; set; }
		}

		/// <summary>
		/// assetsName must hold at least three entries: index 0 is the base asset, 1 the area asset
		/// and 2 the stage data asset.
		/// </summary>
		public void SaveInterruptStage(StageInfo stageInfo, string[] assetsName, List<string> assetMonsters, BattleController controller)
		{
			InterruptStageData sgd = new InterruptStageData();
			sgd.AreaId = stageInfo.AreaId;
			sgd.StageId = stageInfo.StageId;
			sgd.Difficulty = stageInfo.Difficulty;
			sgd.AppVersion = AppInfo.bundleVersion;
			// Stores the API server URL so that data saved against one server is rejected on
			// another.
			sgd.ServerType = NetworkConfig.ApiServerUrl;
			sgd.SessionId = controller.SessionId;
			sgd.stageBaseAssetName.SetNameAndVersion(assetsName[0]);
			sgd.stageAreaAssetName.SetNameAndVersion(assetsName[1]);
			sgd.stageDataAssetName.SetNameAndVersion(assetsName[2]);

			foreach (string assetName in assetMonsters)
			{
				InterruptAssetsVersionData iavd = new InterruptAssetsVersionData();
				iavd.SetNameAndVersion(assetName);
				sgd.monstersAssetName.Add(iavd);
			}
			
			stageData = sgd;
		}

		/// <summary>
		/// Builds a new snapshot from the controller and, if given, the battle report.
		/// </summary>
		public void SaveInterruptTurn(BattleController controller, BattleReport report)
		{
			InterruptTurnData tmpCurrentTurnData = new InterruptTurnData();
			tmpCurrentTurnData.Turn = controller.Turn;
			tmpCurrentTurnData.WaveTurn = controller.WaveTurn;
			tmpCurrentTurnData.PastTurn = controller.PastTurn;
			tmpCurrentTurnData.AwayTurn = controller.AwayTurn;
			tmpCurrentTurnData.WaveAt = controller.WaveAt;
			tmpCurrentTurnData.ContinueCount = controller.ContinueCount;
			tmpCurrentTurnData.CoinBits = controller.CoinBits;
			tmpCurrentTurnData.Coin = controller.Coin;
			tmpCurrentTurnData.SmallCoinCount = controller.SmallCoinCount;
			tmpCurrentTurnData.BigCoinCount = controller.BigCoinCount;
			tmpCurrentTurnData.ExpItem = controller.ExpItem;
			tmpCurrentTurnData.IsTreasureDrop = controller.IsTreasureDrop;
			tmpCurrentTurnData.DropItem = controller.DropItem;
			tmpCurrentTurnData.ComboMax = controller.ComboMax;
			tmpCurrentTurnData.ComboTotal = controller.ComboTotal;
			tmpCurrentTurnData.IsChallengeCleared = controller.IsChallengeCleared;
			tmpCurrentTurnData.IsDamaged = controller.IsDamaged;
			tmpCurrentTurnData.IsItemUsed = controller.IsItemUsed;
			tmpCurrentTurnData.CoinsInTheWave = controller.CoinsInTheWave;
			tmpCurrentTurnData.DefeatMax = controller.DefeatMax;
			tmpCurrentTurnData.DefeatCount = controller.DefeatCount;
			tmpCurrentTurnData.DefeatBoss = controller.DefeatBoss;
			tmpCurrentTurnData.Defeat1st = controller.Defeat1st;
			tmpCurrentTurnData.DefeatLast = controller.DefeatLast;
			tmpCurrentTurnData.DefeatBossWithWeak = controller.DefeatBossWithWeak;
			tmpCurrentTurnData.DefeatLastWithAttack = controller.DefeatLastWithAttack;
			tmpCurrentTurnData.DefeatLastWithTap = controller.DefeatLastWithTap;
			tmpCurrentTurnData.DefeatLastWithChain = controller.DefeatLastWithChain;
			tmpCurrentTurnData.DefeatWithAttack = controller.DefeatWithAttack;
			tmpCurrentTurnData.DefeatWithTap = controller.DefeatWithTap;
			tmpCurrentTurnData.DefeatWithChain = controller.DefeatWithChain;
			tmpCurrentTurnData.DefeatWithAssistant = controller.DefeatWithAssistant;
			tmpCurrentTurnData.DefeatWithHuge = controller.DefeatWithHuge;

			tmpCurrentTurnData.PopItems.Clear();
			foreach (int item in controller.PopItems)
			{
				tmpCurrentTurnData.PopItems.Add(item);
			}
			
			// Party and enemy entries are stored in the order of the controller lists.
			foreach (PLBtlUnit partyUnit in controller.PartyUnits)
			{
				PartyUnitData pdt = new PartyUnitData();
				pdt.HpRatio = partyUnit.RawParam.HpRatio;
				pdt.Hp = partyUnit.RawParam.Hp;
				pdt.OffenceRatioBase = partyUnit.RawParam.OffenceRatioBase;
				pdt.OffenceRatioWave = partyUnit.RawParam.OffenceRatioWave;
				pdt.OffenceRatioTurn = partyUnit.RawParam.OffenceRatioTurn;
				pdt.TapRatio = partyUnit.RawParam.TapRatio;
				pdt.ChainRatio = partyUnit.RawParam.ChainRatio;
				pdt.IsSpawned = partyUnit.IsSpawned;
				pdt.IsActive = partyUnit.IsActive;
				pdt.IsFlipped = partyUnit.IsFlipped;
				pdt.PartyTrans = partyUnit.transform.position;
				pdt.AIBrink = partyUnit.AIBrink;
				tmpCurrentTurnData.PartyUnits.Add(pdt);
			}

			foreach (PLBtlUnit enemyUnit in controller.EnemyUnits)
			{
				EnemyUnitData edt = new EnemyUnitData();
				edt.PopId = enemyUnit.PopId;
				edt.Hp = enemyUnit.Hp;
				edt.EnemyTrans = enemyUnit.transform.position;
				edt.IsFlipped = enemyUnit.IsFlipped;
				// A treasure enemy counts as escaped once WaveTurn + 1 reaches AwayTurn; for
				// example, with AwayTurn 3 and WaveTurn 2 the check 3 < 3 fails, so the enemy is
				// escaped.
				edt.IsEscaped = enemyUnit.IsTreasure && !((controller.WaveTurn + 1) < controller.AwayTurn);
				edt.AIBrink = enemyUnit.AIBrink;
				tmpCurrentTurnData.EnemyUnits.Add(edt);
			}

			// With no report, the wave and kill lists stay empty.
			if (report != null)
			{
				foreach (EndBattleRequest.Wave bw in report.Waves)
				{
					ReportWave b = new ReportWave();
					b.Index = bw.Index;
					b.ClearChallenge = bw.ClearChallenge;
					tmpCurrentTurnData.ReportWaves.Add(b);
				}
				
				foreach (EndBattleRequest.KillEnemy ke in report.Enemies)
				{
					ReportKill k = new ReportKill();
					k.WaveIndex = ke.WaveIndex;
					k.PopIndex = ke.PopIndex;
					k.Kill = ke.Kill;
					tmpCurrentTurnData.ReportKills.Add(k);
				}
			}

			// Assigned only after the snapshot is complete, so an exception partway through leaves
			// the previous turn in place.
			currentTurnData = tmpCurrentTurnData;
		}

		/// <summary>
		/// Replaces any earlier end-mission state; IsGoResult reads it to decide whether the result
		/// screen is still pending.
		/// </summary>
		public void SaveEndMissionState(bool _sendFlg, Pluto.Network.ErrorCode _errorCode)
		{
			SendEndMissonState sendEndMissonState = new SendEndMissonState();
			sendEndMissonState.IsSend = _sendFlg;
			sendEndMissonState.Error = _errorCode;
			endMissionState = sendEndMissonState;
		}

		/// <summary>
		/// Checks the correct.
		/// </summary>
		/// <returns><c>true</c>, if correct was checked, <c>false</c> otherwise.
		///
		/// 復帰バトルのデータが正しいかどうか (ステージ情報やアプリバージョン・アセット等の整合性)
		/// </returns>
		public bool CheckCorrect(StageInfo stageInfo)
		{
			// The stage checks stop at the first mismatch; the asset checks in the last branch all
			// run, except that the monster loop stops at its first mismatch.
			bool result = true;
			if(stageData == null)
			{
				result = false;
			}
			else if(stageInfo == null)
			{
				result = false;
			}
			else if(stageData.AreaId != stageInfo.AreaId)
			{
				result = false;
			}
			else if(stageData.StageId != stageInfo.StageId)
			{
				result = false;
			}
			else if(stageData.Difficulty != stageInfo.Difficulty)
			{
				result = false;
			}
			else if(stageData.AppVersion != AppInfo.bundleVersion)
			{
				result = false;
			}
			else if(stageData.ServerType != NetworkConfig.ApiServerUrl)
			{
				result = false;
			}
			else
			{
				GameData.AssetInfo assetInfo = Director.GameData.FindAssetInfoWithName(stageData.stageBaseAssetName.AssetName);
				if(assetInfo == null || assetInfo.Version != stageData.stageBaseAssetName.AssetVersion)
				{
					result = false;
				}

				assetInfo = Director.GameData.FindAssetInfoWithName(stageData.stageAreaAssetName.AssetName);
				if(assetInfo == null || assetInfo.Version != stageData.stageAreaAssetName.AssetVersion)
				{
					result = false;
				}

				assetInfo = Director.GameData.FindAssetInfoWithName(stageData.stageDataAssetName.AssetName);
				if(assetInfo == null || assetInfo.Version != stageData.stageDataAssetName.AssetVersion)
				{
					result = false;
				}

				// A saved stage with no monster assets is treated as invalid.
				if(stageData.monstersAssetName.Count <= 0)
				{
					result = false;
				}

				string checkAssetsName = string.Empty;
				foreach (InterruptAssetsVersionData itmAsset in stageData.monstersAssetName)
				{
					assetInfo = Director.GameData.FindAssetInfoWithName(itmAsset.AssetName);
					checkAssetsName += itmAsset.AssetName + "\n";
					if(assetInfo == null || assetInfo.Version != itmAsset.AssetVersion)
					{
						result = false;
						break;
					}
				}
			}

			// A failed check discards the stage, turn and end-mission data, so later calls see no
			// saved battle.
			if(!result)
			{
				DeleteInterruptData();
			}

			isInterrupt = result;
			return result;
		}

		/// <summary>
		/// Expects a turn snapshot to be saved. The game is over when no turn past the first was
		/// reached, or when every saved party unit has 0 HP or less.
		/// </summary>
		public bool IsGameOver
		{
			get
			{
				if (currentTurnData.Turn <= 1)
				{
					return true;
				}

				List<PartyUnitData> results = currentTurnData.PartyUnits.FindAll(item => item.Hp > 0);
				if (results.Count == 0)
				{
					return true;
				}			
				return false;
			}
		}

        /// <summary>
        /// A bonus wave is cleared after two turns or once no coins remain in it; any other wave is
        /// cleared when every enemy has 0 HP or has escaped, which includes an empty enemy list.
        /// </summary>
        public bool IsWaveClear()
        {
            WaveGroup[] wgs = Director.GameData.MissionMaster.WaveData;

            if (currentTurnData == null)
            {
                return false;
            }

            // CheckBonus
            if (wgs[currentTurnData.WaveAt].Type == WaveType.Bonus)
            {
                if (currentTurnData.WaveTurn >= 2 || currentTurnData.CoinsInTheWave <= 0)
                {
                    return true;
                }

                return false;
            }

            // CheckMonsters
            foreach (EnemyUnitData unit in currentTurnData.EnemyUnits)
            {
                if (unit.Hp > 0 && !unit.IsEscaped)
                    return false;
            }

            return true;
        }

		/// <summary>
		/// Returns false when no turn is saved. Otherwise it applies the same clear test as
		/// IsWaveClear, except that PopId 11 entries are ignored, and requires the cleared wave to
		/// be the last one.
		/// </summary>
		public bool IsGoResult()
		{
			if (currentTurnData == null)
			{
				return false;
			}

            WaveGroup[] wgs = Director.GameData.MissionMaster.WaveData;

			bool valid = false;
			// ボーナスウェーブのチェック
			if (wgs[currentTurnData.WaveAt].Type == WaveType.Bonus)
			{
				if (currentTurnData.WaveTurn >= 2 || currentTurnData.CoinsInTheWave <= 0)
				{
					valid = true;
				}
			}
			else
			{
				// 倒しきれなかったモンスターがいるかどうか
				valid = true;
				foreach (EnemyUnitData unit in currentTurnData.EnemyUnits)
				{
	                // ダミーユニットはスルー
	                if (unit.PopId == 11)
	                {
	                    continue;
	                }

					if (unit.Hp > 0 && !unit.IsEscaped)
					{
						valid = false;
						break;
					}
				}
			}

			// 次のウェーブがない場合はリザルトを返す
			if (valid && currentTurnData.WaveAt + 1 >= wgs.Length)
			{
				// Example: with 3 waves and WaveAt 2, 2 + 1 >= 3, so it is the last wave. It
				// returns true when no end-mission state was saved, or when one was saved as not
				// sent with an error other than Error_None.
				if (endMissionState != null)
				{
					if (!endMissionState.IsSend && endMissionState.Error != Pluto.Network.ErrorCode.Error_None)
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the record to its empty state; IsGameOver needs a new SaveInterruptTurn before it
		/// is used again.
		/// </summary>
		public void DeleteInterruptData()
		{
			stageData = null;
			currentTurnData = null;
			endMissionState = null;
			isInterrupt = false;
		}
	}
}
