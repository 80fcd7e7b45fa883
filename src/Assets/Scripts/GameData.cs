using System.Collections.Generic;

using Pluto.Model;
using Pluto.Network;

// サーバーから受け取ったゲームのデータ
public class GameData
{
    // アセットバンドルの情報と読み込み状態
    public class AssetInfo
    {
        public enum Status
        {
            None,
            Loading,
            Done,
            Error,
        }

        public string Name { get; set; }
        public string Path { get; set; }
        public int Version { get; set; }
        public gv.AssetBundleType Type { get; set; }
        public Status State { get; set; }

        public bool IsLoaded
        {
            get { return State == Status.Done; }
        }

        public bool IsLoading
        {
            get { return State == Status.Loading; }
        }

        public bool IsError
        {
            get { return State == Status.Error; }
        }

        public AssetInfo Clone()
        {
            return (AssetInfo)MemberwiseClone();
        }
    }

    // 起動 (launch) の結果
    public LaunchResponse LaunchData { get; set; }

    // ログイン (login) の結果
    public LoginResponse LoginData { get; set; }

    public Table<long, PartyRank> PartyRankTable { get; private set; }
    public Table<string, EventInfo> EventTable { get; private set; }
    public Table<string, GachaInfo> GachaTable { get; private set; }
    public Table<string, RankingInfo> RankingTable { get; private set; }

    public GameData()
    {
        PartyRankTable = new Table<long, PartyRank>();
        EventTable = new Table<string, EventInfo>();
        GachaTable = new Table<string, GachaInfo>();
        RankingTable = new Table<string, RankingInfo>();
    }
}
