/*
 * Holds the setup of one battle, copied from either a mission-start or a raid-start response, and
 * answers wave and enemy lookups over it. The raid fields only carry data when built from a raid
 * response; otherwise they get empty defaults. EnemyUserId, StageEffectData, IsTutorial and the
 * test and random flags start empty or false and can be set afterwards. EnemyLeader isn't assigned
 * by either constructor.
 */
using Pluto.Model;
using Pluto.Network;

namespace Pluto.Battle {

  public class BattleMaster {

    public enum Types {
      Normal,
      Raid
    }

    public BattleMaster.Types Type { get; set; }

    public bool IsTutorial { get; set; }

    public StageInfo StageData { get; set; }

    public WaveGroup[] WaveData { get; set; }

    public Enemy[][] EnemyMonsters { get; set; }

    public Monster[] PartyMonsters { get; set; }

    public PopItem[][] PopItems { get; set; }

    public bool IsRaidAwaked { get; set; }
    public string RaidBossId { get; set; }
    public long RaidBossHp { get; set; }

    public string EnemyUserId { get; set; }

    public StageEffect StageEffectData { get; set; }

    public Monster EnemyLeader { get; set; }

    public bool IsTestBattle { get; set; }
    public bool IsRandomBattle { get; set; }

    public bool IsNormalBattle { get { return Type == Types.Normal; } }
    public bool IsRaidBattle { get { return Type == Types.Raid; } }

    public BattleMaster(StartMissionResponse r) {
      this.Type = Types.Normal;
      this.IsTutorial = false;
      this.StageData = r.StageData;
      this.WaveData = r.WaveData;
      this.EnemyMonsters = r.EnemyMonsters;
      this.PartyMonsters = r.PartyMonsters;
      this.PopItems = r.PopItems;
      this.IsRaidAwaked = false;
      this.RaidBossId = string.Empty;
      this.RaidBossHp = 0L;
      this.EnemyUserId = string.Empty;
      this.StageEffectData = null;
      this.IsTestBattle = false;
      this.IsRandomBattle = false;
    }

    public BattleMaster(StartRaidResponse r) {
      this.Type = Types.Raid;
      this.IsTutorial = false;
      this.StageData = r.StageData;
      this.WaveData = r.WaveData;
      this.EnemyMonsters = r.EnemyMonsters;
      this.PartyMonsters = r.PartyMonsters;
      this.PopItems = r.PopItems;
      this.IsRaidAwaked = r.IsAwaked;
      this.RaidBossId = r.BossId;
      this.RaidBossHp = r.BossHp;
      this.EnemyUserId = string.Empty;
      this.StageEffectData = null;
      this.IsTestBattle = false;
      this.IsRandomBattle = false;
    }

    /// <summary>
    /// Returns null for any index outside WaveData instead of throwing.
    /// </summary>
    public WaveGroup WaveAt(long index) {
      if (index < 0L || index >= this.WaveData.Length) {
        return null;
      }
      return this.WaveData[index];
    }

    /// <summary>
    /// Uses waveAt as the index into both WaveData and EnemyMonsters. It returns the first enemy in
    /// that row whose PopWave matches the wave's Index and whose PopIndex matches. It returns null
    /// when the wave, the row or a match is missing.
    /// </summary>
    public Enemy EnemyAt(long waveAt, long popIndex) {
      WaveGroup wave = this.WaveAt(waveAt);
      if (wave == null) {
        return null;
      }

      if (waveAt < 0L || waveAt >= this.EnemyMonsters.Length) {
        return null;
      }

      var enemies = this.EnemyMonsters[waveAt];
      return System.Array.Find<Enemy>(enemies, (item) => {
        return (item.PopWave == wave.Index) && (item.PopIndex == popIndex);
      });
    }

    /// <summary>
    /// Scans every row in order and returns the first enemy with the given PopWave and PopIndex,
    /// whichever row holds it; null if none.
    /// </summary>
    public Enemy EnemyAtPopPoint(long popWave, long popIndex) {
      for (var i = 0; i < this.EnemyMonsters.Length; ++i) {
        var enemies = this.EnemyMonsters[i];
        for (var j = 0; j < enemies.Length; ++j) {
          if (enemies[j].PopWave == popWave && enemies[j].PopIndex == popIndex) {
            return enemies[j];
          }
        }
      }
      return null;
    }
  }

}
