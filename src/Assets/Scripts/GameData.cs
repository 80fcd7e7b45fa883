/*
 * Client-side store of data received from the server. It holds the launch response with its asset
 * bundle list, the login response, the mission and raid choices, and the player's monsters,
 * parties and evolve items. It also holds tutorial state read from gv's user, sound settings and
 * screen transition choices. Setting LaunchData rebuilds the asset list that the Find and Collect
 * methods search by lowercase name or by type. MissionInfo, the raid work and the transition info
 * are single objects handed out by reference, so screens fill them in place for later screens to
 * read. ClearUserData empties the player lists before a reload.
 */
using System.Collections.Generic;

using Pluto.Model;
using Pluto.Network;

// サーバーから受け取ったゲームのデータ
public partial class GameData
{
    // アセットバンドルの情報と読み込み状態
    public class AssetInfo
    {
        /// <summary>
        /// Load state of one bundle; IsLoaded, IsLoading and IsError each test one value, and a new
        /// AssetInfo starts at None.
        /// </summary>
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
            // A shallow copy; every property is a string, number or enum, so changing State on the
            // copy leaves the original unchanged.
            return (AssetInfo)MemberwiseClone();
        }
    }

    private LaunchResponse _launchData;
    private List<AssetInfo> _assetInfos = new List<AssetInfo>();

    // 起動 (launch) の結果: アセットバンドルの一覧を持つ
    public LaunchResponse LaunchData
    {
        get { return _launchData; }
        set
        {
            _launchData = value;
            // The list is replaced on every set, so the load states of earlier AssetInfo objects
            // are dropped; a null response or a null bundle list leaves it empty.
            _assetInfos = new List<AssetInfo>();
            if (value == null || value.AssetBundle == null) {
                return;
            }
            foreach (AssetBundleCatalog catalog in value.AssetBundle) {
                AssetInfo info = new AssetInfo();
                info.Path = catalog.Path;
                // The lookup name is the file name without extension, lowercased: a path
                // "a/Icons_01.unity3d" gives "icons_01".
                info.Name = System.IO.Path.GetFileNameWithoutExtension(catalog.Path).ToLower();
                info.Version = catalog.Version;
                info.Type = catalog.Type;
                _assetInfos.Add(info);
            }
        }
    }

    // 名前 (パスのファイル名) のアセットバンドル (なければnull)
    public AssetInfo FindAssetInfoWithName(string name)
    {
        // The query is lowercased too, so the match ignores case; name must not be null.
        return _assetInfos.Find(x => x.Name == name.ToLower());
    }

    // 種類のアセットバンドルすべて
    public List<AssetInfo> CollectAssetInfoWithType(gv.AssetBundleType type)
    {
        return _assetInfos.FindAll(x => x.Type == type);
    }

    // 名前のアセットバンドルすべて (一覧にない名前は除く)
    public List<AssetInfo> CollectAssetInfoWithStrings(string[] names)
    {
        List<AssetInfo> list = new List<AssetInfo>();
        // Names not in the list are skipped, so the result keeps the order of names but may be
        // shorter.
        foreach (string name in names) {
            AssetInfo info = FindAssetInfoWithName(name);
            if (info != null) {
                list.Add(info);
            }
        }
        return list;
    }

    // チュートリアルの進み具合 (gv.TutorialStep)
    public int TutorialProgress
    {
        // With no user loaded, the progress reads as 0.
        get { return UniqueComponent<gv>.Instance.My == null ? 0 : (int)UniqueComponent<gv>.Instance.My.TutorialProgress; }
    }

    // チュートリアルのバトル中か
    public bool IsTutorialBattle
    {
        get { return TutorialProgress < (long)gv.TutorialStep.MissionEnd; }
    }

    // チュートリアル中か (完全終了の前)
    public bool IsTutorial
    {
        get { return TutorialProgress < (long)gv.TutorialStep.End; }
    }

    // チュートリアルのガチャの前か
    public bool IsTutorialGatsha
    {
        get { return TutorialProgress < (long)gv.TutorialStep.GachaEnd; }
    }

    // チュートリアルの名前入力の前か
    public bool IsTutorialNameEntry
    {
        get { return TutorialProgress < (long)gv.TutorialStep.NameChangeEnd; }
    }

    // チュートリアルのクエスト選択・パーティ編成の前か
    public bool IsTutorialQuestAndPartySelect
    {
        get { return TutorialProgress < (long)gv.TutorialStep.QuestEnd; }
    }

    // チュートリアルのクエストを終え、完全終了だけが残っているか
    public bool IsTutorialEnd
    {
        // True from QuestEnd inclusive up to End exclusive, so it overlaps IsTutorial but never
        // IsTutorialQuestAndPartySelect, which ends at QuestEnd.
        get { return TutorialProgress >= (long)gv.TutorialStep.QuestEnd && TutorialProgress < (long)gv.TutorialStep.End; }
    }

    // ビンゴの説明をまだ見ていないか
    public bool IsTutorialBingoStart
    {
        // A missing user, a missing flag table or a missing step all count as not seen, so this
        // stays true until the flag is stored as true.
        get { return !TutorialFlagAt(gv.TutorialStep.BingoStart); }
    }

    // ビンゴ達成の説明をまだ見ていないか
    public bool IsTutorialBingoAchieve
    {
        get { return !TutorialFlagAt(gv.TutorialStep.BingoAchieve); }
    }

    // 特殊なチュートリアル (gv.User.TutorialFlag) を終えたか
    public bool TutorialFlagAt(gv.TutorialStep step)
    {
        gv.User my = UniqueComponent<gv>.Instance.My;
        bool done;
        // True only when the user, the flag table and the entry all exist and the entry is true.
        return my != null && my.TutorialFlag != null && my.TutorialFlag.TryGetValue((long)step, out done) && done;
    }

    // ログイン (login) の結果
    public LoginResponse LoginData { get; set; }

    public Table<long, PartyRank> PartyRankTable { get; private set; }
    public Table<string, EventInfo> EventTable { get; private set; }
    public Table<string, GachaInfo> GachaTable { get; private set; }
    public Table<string, RankingInfo> RankingTable { get; private set; }

    /// <summary>
    /// The four tables start empty rather than null.
    /// </summary>
    public GameData()
    {
        PartyRankTable = new Table<long, PartyRank>();
        EventTable = new Table<string, EventInfo>();
        GachaTable = new Table<string, GachaInfo>();
        RankingTable = new Table<string, RankingInfo>();
    }

    // 出撃するクエストの内容 (開始 API の結果から作る)
    public Pluto.Battle.BattleMaster MissionMaster { get; private set; }

    public void SetMissionMaster(StartMissionResponse response)
    {
        MissionMaster = new Pluto.Battle.BattleMaster(response);
    }

    public void SetMissionMaster(StartRaidResponse response)
    {
        MissionMaster = new Pluto.Battle.BattleMaster(response);
    }

    // 出撃するクエストの内容をログに出す
    public void DumpMissionMaster()
    {
        if (MissionMaster == null) {
            GameHelper.Log("MissionMaster: none");
            return;
        }
        GameHelper.Log(string.Format("MissionMaster: {0} stage {1}, {2} waves, {3} party monsters",
            MissionMaster.Type,
            MissionMaster.StageData != null ? MissionMaster.StageData.StageId : "-",
            MissionMaster.WaveData != null ? MissionMaster.WaveData.Length : 0,
            MissionMaster.PartyMonsters != null ? MissionMaster.PartyMonsters.Length : 0));
    }

    public StageInfo GetMissionStageInfo()
    {
        return MissionMaster != null ? MissionMaster.StageData : null;
    }

    // index 番目のウェーブ: 最後のウェーブを越えたら最後のウェーブ (クリアした後もその種類を読む)
    public WaveGroup GetMissionWaveAt(long index)
    {
        if (MissionMaster == null || MissionMaster.WaveData == null || MissionMaster.WaveData.Length == 0) {
            return null;
        }
        // Indices past the end read the last wave: with 3 waves, index 5 gives Math.Min(5, 2) = 2.
        // A negative index is passed on unchanged, and an empty or missing wave list gives null.
        return MissionMaster.WaveAt(System.Math.Min(index, MissionMaster.WaveData.Length - 1));
    }

    // 敵のデータをモンスターのデータにする (戦闘ユニットはモンスターとして扱う)
    public Monster ConvertToMonster(Enemy enemy)
    {
        // Only the listed fields are copied; every other Monster field keeps its default, and
        // enemy must not be null.
        Monster monster = new Monster();
        monster.Id = enemy.Id;
        monster.MonsterId = enemy.MonsterId;
        monster.MonsterModelId = enemy.MonsterModelId;
        monster.Type = enemy.Type;
        monster.Name = enemy.Name;
        monster.Level = enemy.Level;
        monster.Experience = enemy.Experience;
        monster.Hp = enemy.Hp;
        monster.HpAddition = enemy.HpAddition;
        monster.Attack = enemy.Attack;
        monster.AttackAddition = enemy.AttackAddition;
        monster.Defence = enemy.Defence;
        monster.DefenceAddition = enemy.DefenceAddition;
        monster.SkillUpCount = enemy.SkillUpCount;
        monster.Element = enemy.Element;
        return monster;
    }

    // 音量 (0〜1): 全体、BGMと効果音
    public float MasterVolume { get; set; } = 1.0f;
    public float BGMVolume { get; set; } = 1.0f;
    public float SEVolume { get; set; } = 1.0f;

    // スタミナ回復をローカル通知で知らせるか
    public bool StaminaNotify { get; set; } = true;

    // プレイヤーのモンスター (一覧を読んだときのもの)
    public List<Monster> Monsters { get; set; } = new List<Monster>();

    public Monster GetMonsterWithId(string id)
    {
        // Returns the first monster with that Id, or null.
        return Monsters.Find(x => x.Id == id);
    }

    // 一覧の index 番目のモンスター (なければnull)
    public Monster GetMonsterAt(int index)
    {
        return index >= 0 && index < Monsters.Count ? Monsters[index] : null;
    }

    // パーティ: 番号と5枠のモンスター (空き枠はnull)
    public class Team
    {
        public const int MemberCount = 5;

        public Team(int number)
        {
            Number = number;
            // Filled with five nulls, so the list already has Count 5 and slots 0 to 4 can be set
            // by index; any other slot throws ArgumentOutOfRangeException.
            Monsters = new List<Monster>(new Monster[MemberCount]);
        }

        public int Number { get; private set; }
        public List<Monster> Monsters { get; set; }
    }

    // パーティの一覧 (番号順)
    public List<Team> Teams { get; private set; } = new List<Team>();

    // number 番のパーティ (なければ作る)
    public Team GetTeamAt(int number)
    {
        // Grows the list up to number, so each team's Number equals its index: with no teams,
        // number 2 adds teams 0, 1 and 2. Reading a team through GetTeamMonsterAt therefore
        // creates it too.
        while (Teams.Count <= number) {
            Teams.Add(new Team(Teams.Count));
        }
        return Teams[number];
    }

    public void SetTeamMonsterAt(int number, int slot, Monster monster)
    {
        // Creates the team if it does not exist yet; slot must be 0 to 4.
        GetTeamAt(number).Monsters[slot] = monster;
    }

    public Monster GetTeamMonsterAt(int number, int slot)
    {
        return GetTeamAt(number).Monsters[slot];
    }

    // 進化素材のアイテム (持っていないものは0個で入る)
    public List<Item> EvolveItems { get; private set; } = new List<Item>();

    public void ClearEvolveItemData()
    {
        EvolveItems.Clear();
    }

    // 進化素材のアイテム (なければnull)
    public Item GetEvolveItemId(string itemId)
    {
        return EvolveItems.Find(x => x.ItemId == itemId);
    }

    // プレイヤーのデータ (モンスター、パーティ、進化素材) を読み直す前に捨てる
    public void ClearUserData()
    {
        // The lists are cleared in place, so any caller still holding Monsters sees it emptied;
        // LaunchData, LoginData and the tables are kept.
        Monsters.Clear();
        Teams.Clear();
        EvolveItems.Clear();
    }

    // 神々 (レイド) への出撃の選択
    public class RaidWork
    {
        public string RaidID { get; set; }
        // 全力攻撃か
        public bool IsFullAttack { get; set; }
        // 初めての挑戦か
        public bool IsFirstRaid { get; set; }
        // 出撃画面に出すボスの名前とレベル
        public string BossName { get; set; }
        public string BossLevel { get; set; }
    }

    /// <summary>
    /// One RaidWork lives as long as this GameData, and GetRaidWork returns that same object, so
    /// what one screen writes the next one reads.
    /// </summary>
    private RaidWork _raidWork = new RaidWork();

    public RaidWork GetRaidWork()
    {
        return _raidWork;
    }

    // チュートリアルの2回目の戦闘中か
    public bool IsTutorialBattleSecond { get; set; }

    // 起動 (launch) を終えたか
    public bool IsLaunched
    {
        // Follows LaunchData: setting it back to null makes this false again.
        get { return _launchData != null; }
    }

    // クエスト画面の開き方: エリアの一覧から / ステージの一覧から
    public enum QuestModes
    {
        AreaSelect,
        StageSelect,
    }

    // クエストの種類: 通常 / イベント
    public enum QuestTypes
    {
        Normal,
        Event,
    }

    // 出撃するクエストの選択 (クエスト画面で選び、出撃で送る)
    public class StartMissionInfo
    {
        public QuestModes QuestMode { get; set; }
        public QuestTypes QuestType { get; set; }
        // まだ選んでいなければ "0" (数値として読まれる)
        public string AreaId { get; set; } = "0";
        public string StageId { get; set; } = "0";
        public long Difficulty { get; set; }
        public long PartyNo { get; set; }
        public string FriendUserId { get; set; }
        // チュートリアルなど、サーバーに送らずに遊ぶ出撃か
        public bool IsStandalone { get; set; }
    }

    /// <summary>
    /// MissionInfo has no setter; only the properties of this one object change between screens.
    /// </summary>
    private StartMissionInfo _missionInfo = new StartMissionInfo();

    public StartMissionInfo MissionInfo
    {
        get { return _missionInfo; }
    }

    // ガチャ画面で開くメニュー (バナーやWebからの遷移先)
    public enum MenuTypes
    {
        None,
        Gatsha,
        GemShop,
        GearShop,
    }

    // ガチャ画面で開くガチャ (None の次からガチャ画面の下ボタンの順)
    public enum GatshaTypes
    {
        None,
        Premium,
        Friend,
        Special,
        Limit,
        Raid = 6,
    }

    public class TransitionInfo
    {
        public MenuTypes MenuType { get; set; }
        public GatshaTypes GatshaType { get; set; }
    }

    private TransitionInfo _transitionInfo = new TransitionInfo();

    // 次のガチャ画面で開くメニューとガチャ
    public void SetTransitionInfo(MenuTypes menuType, GatshaTypes gatshaType)
    {
        // Both fields of the shared instance are overwritten; nothing in this class resets them
        // after the gatsha screen reads them.
        _transitionInfo.MenuType = menuType;
        _transitionInfo.GatshaType = gatshaType;
    }

    public TransitionInfo GetTransitionInfo()
    {
        return _transitionInfo;
    }
}
