using Pluto.Battle;

// サーバーから受け取ったゲームのデータ: 戦闘の記録
public partial class GameData
{
    // 戦闘の記録 (終了 API に送る)
    public BattleReport MissionReport { get; private set; }

    public void MakeMissionReport()
    {
        MissionReport = new BattleReport();
    }
}
