/*
 * The battle part of GameData, built around the MissionMaster set in the other part.
 * MakeMissionReport prepares the BattleReport for the end API, and SetMissionResult keeps what
 * that API returns. The lookups read party members, enemies and pop items out of MissionMaster
 * with bounds and null checks that give null or an empty list instead of throwing.
 */
using System.Collections.Generic;
using Pluto.Battle;
using Pluto.Model;
using Pluto.Network;

// サーバーから受け取ったゲームのデータ: 戦闘の記録
public partial class GameData
{
    // 戦闘の記録 (終了 API に送る): 出撃するクエストのウェーブと敵を並べておき、戦闘が倒した敵と与えたダメージを書き込む
    public BattleReport MissionReport { get; private set; }

    public void MakeMissionReport()
    {
        // A fresh report replaces the old one even when MissionMaster is null, so after this call
        // MissionReport is never null, only possibly empty.
        MissionReport = new BattleReport();
        if (MissionMaster == null) {
            return;
        }
        // Waves go in first, then the enemies of every wave, flattened in wave order.
        foreach (WaveGroup wave in MissionMaster.WaveData) {
            MissionReport.AddWave(wave);
        }
        foreach (Enemy[] enemies in MissionMaster.EnemyMonsters) {
            foreach (Enemy enemy in enemies) {
                MissionReport.AddEnemy(enemy);
            }
        }
    }

    // 戦闘の記録をログに出す
    public void DumpMissionReport()
    {
        BattleReport r = MissionReport;
        if (r == null) {
            GameHelper.Log("MissionReport: none");
            return;
        }
        GameHelper.Log(string.Format("MissionReport: {0} waves, {1} enemies killed, {2} items",
            r.Waves.Count, r.Enemies.Count, r.Items.Count));
    }

    // 終了 API の結果 (リザルト画面で見せる)
    public BattleResult MissionResult { get; set; }

    /// <summary>
    /// Both overloads overwrite MissionResult, so only the last end response is kept.
    /// </summary>
    public void SetMissionResult(EndMissionResponse response)
    {
        MissionResult = new BattleResult(response);
    }

    public void SetMissionResult(EndRaidResponse response)
    {
        MissionResult = new BattleResult(response);
    }

    // 中断した戦闘の記録 (再開用)
    public BattleInterruptRecord InterruptRecord { get; private set; } = new BattleInterruptRecord();

    // 出撃するパーティの index 番目のモンスター (いなければnull)
    public Monster GetMissionMonsterAt(int index)
    {
        Monster[] party = MissionMaster != null ? MissionMaster.PartyMonsters : null;
        // An index outside 0 to Length-1, or no party at all, gives null.
        return party != null && index >= 0 && index < party.Length ? party[index] : null;
    }

    // waveAt 番目のウェーブの出現位置 popId の敵 (いなければnull)
    public Enemy GetMissionEnemyWithPopId(int waveAt, int popId)
    {
        return MissionMaster != null ? MissionMaster.EnemyAt(waveAt, popId) : null;
    }

    // waveAt 番目のウェーブで popTurn ターン目に出るアイテム
    public List<PopItem> GetMissionItemsWithPopTurn(int waveAt, int popTurn)
    {
        List<PopItem> items = new List<PopItem>();
        PopItem[][] pops = MissionMaster != null ? MissionMaster.PopItems : null;
        if (pops != null && waveAt >= 0 && waveAt < pops.Length && pops[waveAt] != null) {
            // Example: waveAt 1 and popTurn 3 keep only the items in pops[1] whose PopTurn is 3;
            // the result is a new list, empty when nothing matches or the wave is out of range.
            items.AddRange(System.Array.FindAll(pops[waveAt], item => item.PopTurn == popTurn));
        }
        return items;
    }
}
