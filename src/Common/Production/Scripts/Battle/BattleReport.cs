/*
 * Builds the end-of-battle request data: a stage result record, lists of waves, items and enemies,
 * and raid and opponent details. Entries are added one at a time through AddWave, AddEnemy and
 * AddItem, and ChallengeClear flags a wave. Update then copies counters from the battle master and
 * controller and fills in kill and damage values for the enemies. For an interrupted battle,
 * SetInterruptData and SetInterruptStageInfo overwrite the same entries from saved turn data
 * instead. Enemy lookups depend on each wave's stored Index matching the WaveIndex stored on its
 * enemies.
 */
using System;
using System.Collections.Generic;
using static gv;

namespace Pluto.Battle
{
    public class BattleReport
    {
        public Pluto.Network.EndBattleRequest.Result StageInfo
        {
            get { return _stageInfo; }
        }

        public List<Pluto.Network.EndBattleRequest.Wave> Waves
        {
            get { return _waves; }
        }

        public List<Pluto.Network.EndBattleRequest.Item> Items
        {
            get { return _items; }
        }

        public List<Pluto.Network.EndBattleRequest.KillEnemy> Enemies
        {
            get { return _enemies; }
        }

        public string RaidBossId
        {
            get { return _bossId; }
            set { _bossId = value; }
        }

        /// <summary>
        /// Only Update assigns this, from the controller's BossDamage.
        /// </summary>
        public long RaidDamage
        {
            get { return _damage; }
        }

        public RaidEndStatus RaidEndStatus
        {
            get { return _endStatus; }
        }

        public string EnemyUserId
        {
            get { return _EnemyUserId; }
            set { _EnemyUserId = value; }
        }

        public bool IsTestBattle
        {
            get { return _isTestBattle; }
            set { _isTestBattle = value; }
        }

        public bool IsRandomBattle
        {
            get { return _isRandomBattle; }
            set { _isRandomBattle = value; }
        }

        public bool NeedsSaveMissionInterruption
        {
            get { return _needsSaveMissionInterruption; }
            set { _needsSaveMissionInterruption = value; }
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1 instead of throwing; with 3 waves,
        /// WaveAt(3) is null.
        /// </summary>
        public Pluto.Network.EndBattleRequest.Wave WaveAt(int index)
        {
            if (index < 0 || _waves.Count <= index)
            {
                return null;
            }
            return _waves[index];
        }

        /// <summary>
        /// waveAt is a position in the wave list, but enemies are matched against that wave's
        /// stored Index. If the wave at position 0 has Index 1, enemies with WaveIndex 1 match.
        /// Returns null when no wave or no enemy matches.
        /// </summary>
        public Pluto.Network.EndBattleRequest.KillEnemy EnemyAt(int waveAt, int popIndex)
        {
            var wave = WaveAt(waveAt);
            if (wave == null)
            {
                return null;
            }
            return _enemies.Find(item => (item.WaveIndex == wave.Index && item.PopIndex == popIndex));
        }

        /// <summary>
        /// An out-of-range index does nothing.
        /// </summary>
        public void ChallengeClear(int index)
        {
            var wave = WaveAt(index);
            if (wave != null)
            {
                wave.ClearChallenge = 1;
            }
        }

        /// <summary>
        /// Walks only the enemies already added, so AddEnemy must come first. Each call overwrites
        /// the stage result, and IsParfectClear is always reset to 0.
        /// </summary>
        public void Update(BattleMaster master, BattleController controller)
        {
            Pluto.Model.StageInfo stage = master.StageData;
            _stageInfo.AreaId = stage.AreaId;
            _stageInfo.StageId = stage.StageId;
            _stageInfo.Difficulty = stage.Difficulty;
            _stageInfo.FriendId = stage.AssistantId;
            _stageInfo.Turn = controller.PastTurn;
            _stageInfo.Coin = controller.SmallCoinCount;
            _stageInfo.BigCoin = controller.BigCoinCount;
            _stageInfo.Continue = controller.ContinueCount;
            _stageInfo.MaxCombo = controller.ComboMax;
            _stageInfo.ComboCount = controller.ComboTotal;
            _stageInfo.IsParfectClear = 0L;
            _stageInfo.ChainCount = controller.ChainTotal;

            _bossId = master.RaidBossId;
            _damage = controller.BossDamage;
            _EnemyUserId = master.EnemyUserId;

            _isTestBattle = master.IsTestBattle;
            _isRandomBattle = master.IsRandomBattle;

            foreach (var item in _enemies)
            {
                var enemy = master.EnemyAtPopPoint(item.WaveIndex, item.PopIndex);
                // In a normal battle, every enemy still found at its pop point is marked killed,
                // except treasure types; otherwise Kill keeps its earlier value.
                if (master.IsNormalBattle && enemy != null && enemy.EnemyType != EnemyType.Treasure) item.Kill = KillEnemy.Kill;

                // 倒した時のみ、ダメージを算出する
                if (item.Kill == KillEnemy.Kill && enemy != null)
                {
                    // A killed ordinary enemy reports its full Hp as damage. A raid boss reports
                    // the controller's boss damage total, so a boss killed after 5000 total damage
                    // reports 5000.
                    if (enemy.EnemyType != EnemyType.RaidBoss)
                    {
                        item.Damage = enemy.Hp;
                    }
                    else
                    {
                        item.Damage = _damage;
                    }
                }
            }
        }

        /// <summary>
        /// Ids are not deduplicated; adding the same id twice gives two entries.
        /// </summary>
        public Pluto.Network.EndBattleRequest.Item AddItem(long itemId)
        {
            var item = new Pluto.Network.EndBattleRequest.Item();
            item.ItemId = itemId;
            _items.Add(item);
            return item;
        }

        /// <summary>
        /// A wave starts with ClearChallenge 0 until ChallengeClear sets it to 1.
        /// </summary>
        public Pluto.Network.EndBattleRequest.Wave AddWave(Pluto.Model.WaveGroup waveGroup)
        {
            var wave = new Pluto.Network.EndBattleRequest.Wave();
            wave.WaveGroupId = waveGroup.WaveGroupId;
            wave.Index = waveGroup.Index;
            wave.ClearChallenge = 0L;
            _waves.Add(wave);
            return wave;
        }

        /// <summary>
        /// Starts as not killed, with zero damage and an empty WaveGroupId. WaveIndex takes the
        /// enemy's PopWave, which EnemyAt compares with a wave's Index.
        /// </summary>
        public Pluto.Network.EndBattleRequest.KillEnemy AddEnemy(Pluto.Model.Enemy enemy)
        {
            var killEnemy = new Pluto.Network.EndBattleRequest.KillEnemy();
            killEnemy.EnemyId = enemy.EnemyId;
            killEnemy.WaveGroupId = string.Empty;
            killEnemy.WaveIndex = enemy.PopWave;
            killEnemy.PopIndex = enemy.PopIndex;
            killEnemy.EnemyType = enemy.EnemyType;
            killEnemy.DropType = enemy.DropType;
            killEnemy.Damage = 0L;
            killEnemy.Kill = KillEnemy.None;
            _enemies.Add(killEnemy);
            return killEnemy;
        }

        /// <summary>
        /// A null turnData leaves the report unchanged.
        /// </summary>
        public void SetInterruptData(BattleInterruptRecord.InterruptTurnData turnData)
        {
            if (turnData == null)
            {
                return;
            }

            // インデックスで使用するので並びは保障されているという条件のもとに処理
            int count = 0;
            // Entries are paired by position, so ReportWaves and ReportKills need at least as many
            // entries as Waves and Enemies. Saved entries beyond that count are ignored.
            foreach (var item in Waves)
            {
                item.Index = turnData.ReportWaves[count].Index;
                item.ClearChallenge = turnData.ReportWaves[count].ClearChallenge;
                count++;
            }

            count = 0;
            foreach (var item in Enemies)
            {
                item.WaveIndex = turnData.ReportKills[count].WaveIndex;
                item.PopIndex = turnData.ReportKills[count].PopIndex;
                item.Kill = turnData.ReportKills[count].Kill;
                count++;
            }
        }

        /// <summary>
        /// Fills the same fields as Update, but takes the counters from saved turn data, and leaves
        /// boss, damage and flags untouched. It returns the object that StageInfo exposes, not a
        /// copy.
        /// </summary>
        public Pluto.Network.EndBattleRequest.Result SetInterruptStageInfo(Pluto.Model.StageInfo stageInfo, BattleInterruptRecord.InterruptTurnData turnData)
        {
            _stageInfo.AreaId = stageInfo.AreaId;
            _stageInfo.StageId = stageInfo.StageId;
            _stageInfo.Difficulty = stageInfo.Difficulty;
            _stageInfo.FriendId = stageInfo.AssistantId;
            _stageInfo.Turn = turnData.PastTurn;
            _stageInfo.Coin = turnData.SmallCoinCount;
            _stageInfo.BigCoin = turnData.BigCoinCount;
            _stageInfo.Continue = turnData.ContinueCount;
            _stageInfo.MaxCombo = turnData.ComboMax;
            _stageInfo.ComboCount = turnData.ComboTotal;
            _stageInfo.IsParfectClear = 0L;
            _stageInfo.ChainCount = turnData.ChainTotal;
            
            return _stageInfo;
        }

        private long _damage;
        private RaidEndStatus _endStatus;

        /// <summary>
        /// These objects are created once and never replaced, and the properties hand out these
        /// same instances, so a caller that adds to a list changes the report.
        /// </summary>
        private Pluto.Network.EndBattleRequest.Result _stageInfo = new Pluto.Network.EndBattleRequest.Result();
        private List<Pluto.Network.EndBattleRequest.Wave> _waves = new List<Pluto.Network.EndBattleRequest.Wave>();
        private List<Pluto.Network.EndBattleRequest.Item> _items = new List<Pluto.Network.EndBattleRequest.Item>();
        private List<Pluto.Network.EndBattleRequest.KillEnemy> _enemies = new List<Pluto.Network.EndBattleRequest.KillEnemy>();
        private string _bossId = string.Empty;
        private string _EnemyUserId = string.Empty;

        private bool _isTestBattle;
        private bool _isRandomBattle;
        /// <summary>
        /// Set only through its property; Update does not touch it.
        /// </summary>
        private bool _needsSaveMissionInterruption;
    }
}
