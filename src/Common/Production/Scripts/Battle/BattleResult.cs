/*
 * Holds the outcome of a finished battle in one shape for both normal missions and raids, built
 * from the matching server response. Each constructor copies the fields both responses share and
 * fills in the fields specific to its type. Fields that belong to the other type get fixed
 * defaults, so readers should check Type, IsNormalBattle or IsRaidBattle before relying on them.
 */
using Pluto;
using Pluto.Network;

namespace Pluto.Battle
{

    public class BattleResult
    {
        public enum Types
        {
            Normal,
            Raid,
        }
        public BattleResult.Types Type { get; set; }

        public Model.Monster[] OldPartyMonster { get; set; }

        public Model.Monster[] NewPartyMonster { get; set; }

        public Model.OtherUser Friend { get; set; }

        public Model.Item[] Treasure { get; set; }

        public Model.Monster[] GetMonster { get; set; }

        public Model.StageInfo Stage { get; set; }

        public Model.ResultInfo Result { get; set; }

        public Model.RankingInfo[] BeforeRanking { get; set; }

        public Model.RankingInfo[] AfterRanking { get; set; }

        public long[] LevelExperiences { get; set; }

        public long[] LevelStamina { get; set; }

        public long[] LevelCost { get; set; }

        public Model.Item[] GetItem { get; set; }

        public Model.ClearChallengeInfo[] ClearChallenge { get; set; }

        public long TreasureCost { get; set; }

        public Model.Item[] GetTicket { get; set; }

        public Model.PerfectItem BonusItem { get; set; }

        public bool IsNormalBattle
        {
            get { return (Type == Types.Normal); }
        }

        public bool IsRaidBattle
        {
            get { return (Type == Types.Raid); }
        }

        public gv.RaidEndStatus EndStatus { get; set; }

        public string BossId { get; set; }

        public bool IsAwaked { get; set; }

        public BattleResult(EndMissionResponse r)
        {
            this.Type = Types.Normal;

            this.OldPartyMonster = r.OldPartyMonster;
            this.NewPartyMonster = r.NewPartyMonster;
            this.Friend = r.Friend;

            this.Treasure = r.Treasure;
            this.GetMonster = r.GetMonster;

            this.Stage = r.Stage;
            this.Result = r.Result;

            this.BeforeRanking = r.BeforeRanking;
            this.AfterRanking = r.AfterRanking;
            this.LevelExperiences = r.LevelExperiences;
            this.LevelStamina = r.LevelStamina;
            this.LevelCost = r.LevelCost;
            this.GetItem = r.GetItem;
            this.ClearChallenge = r.ClearChallenge;
            this.TreasureCost = r.TreasureCost;
            this.GetTicket = r.GetTicket;
            // Keeps only the first bonus item; a null or empty array leaves BonusItem null.
            this.BonusItem = ((r.BonusItem != null) && (0 < r.BonusItem.Length)) ? r.BonusItem[0] : null;

            // Raid-only fields get neutral values for a normal battle: no end status, an empty
            // boss id and IsAwaked false.
            this.EndStatus = gv.RaidEndStatus.None;
            this.BossId = string.Empty;
            this.IsAwaked = false;
        }

        public BattleResult(EndRaidResponse r)
        {
            this.Type = Types.Raid;

            this.OldPartyMonster = r.OldPartyMonster;
            this.NewPartyMonster = r.NewPartyMonster;
            this.Friend = r.Friend;

            this.Treasure = r.Treasure;
            this.GetMonster = r.GetMonster;

            this.Stage = r.Stage;
            this.Result = r.Result;

            this.BeforeRanking = r.BeforeRanking;
            this.AfterRanking = r.AfterRanking;
            this.LevelExperiences = r.LevelExperiences;
            this.LevelStamina = r.LevelStamina;
            this.LevelCost = r.LevelCost;
            // Mission-only rewards are null and TreasureCost is 0 for raids, so any code reading
            // them for a raid result must handle null.
            this.GetItem = null;
            this.ClearChallenge = null;
            this.TreasureCost = 0L;
            this.GetTicket = null;
            this.BonusItem = null;

            // The end status, boss id and IsAwaked flag come from the raid response.
            this.EndStatus = r.EndStatus;
            this.BossId = r.BossId;
            this.IsAwaked = r.IsAwaked;
        }
    }
}
