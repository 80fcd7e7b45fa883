/*
 * Holds the state of a monster box menu scene. This includes fixed sound cue name strings,
 * references assigned in the Unity inspector, the monsters picked for the select, change, old and
 * detail slots, per-screen sort settings, stat bonus tables, screen root objects and a long run of
 * bool flags. The class declares itself a listener for a set of network and tutorial event
 * interfaces, so it must supply each of their callbacks. Most of this state is reached through
 * plain get/set properties with no checks, so any code holding the scene can read or overwrite it
 * directly. List properties hand out the live list, not a copy.
 */
using static GameData;
using Pluto.Battle;
using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Menu
{
    public partial class SceneMonsterBox : ScenePlutoBase,
          ChangeMonsterFlagListener.IEventListener,
          ChangePartyListener.IEventListener,
          EvolveMonsterListener.IEventListener,
          GetMonsterGrowthListener.IEventListener,
          GetMonsterLibraryListener.IEventListener,
          SellMonsterListener.IEventListener,
          StrengthenMonsterListener.IEventListener,
          StrengthenSkillListener.IEventListener,
          TutorialListener.IEventListener,
          IGetMonsterListener,
          IGetMonsterListListener,
          IGetQuickMonsterListener,
          IGetPartyListener,
          IGetItemListener,
          IGetItemListListener,
          IGetEventInfoListener
    {
        /// <summary>
        /// The sound and music keys below are instance fields with initializers rather than
        /// constants, so each scene object holds its own reference and code in the class could
        /// reassign one at run time.
        /// </summary>
        private string _bgmMenu = "bgm_mainmenu";
        private string _seButtonCancel = "se_button_cancel";
        private string _seButtonDecide = "se_button_decide";
        private string _seButtonSelect = "se_button_select";
        private string _seCountUp = "se_countup";
        private string _seMboxCompStart = "se_mbox_compstart";
        private string _seMboxCompNow = "se_mbox_compnow";
        /// <summary>
        /// The six ball cues are separate fields, not an array, so choosing one from a number needs
        /// an explicit branch for each value from 1 to 6.
        /// </summary>
        private string _seMboxBall1 = "se_mbox_ball_1";
        private string _seMboxBall2 = "se_mbox_ball_2";
        private string _seMboxBall3 = "se_mbox_ball_3";
        private string _seMboxBall4 = "se_mbox_ball_4";
        private string _seMboxBall5 = "se_mbox_ball_5";
        private string _seMboxBall6 = "se_mbox_ball_6";
        private string _seMboxSuccess01 = "se_mbox_success01";
        private string _seMboxSuccess02 = "se_mbox_success02";
        private string _seMboxSuccess03 = "se_mbox_success03";
        private string _seMboxEvolve = "se_mbox_evolve";
        private string _seMboxWazalv = "se_mbox_wazalvup";
        private string _jingleLevelUp = "jingle_levelup";
        /// <summary>
        /// Public, so Unity serializes it: a list saved with the scene or prefab replaces the empty
        /// list from the initializer when the object loads.
        /// </summary>
        public List<string> _monsterIdList = new List<string>();

        /// <summary>
        /// Private fields marked SerializeField are still serialized by Unity and filled from saved
        /// scene or prefab data, so they are null at run time only if left unassigned there.
        /// </summary>
        [SerializeField] private NaviIconCreate _naviPowerUp;
        [SerializeField] private NaviIconCreate _naviEvolve;
        [SerializeField] private NaviIconCreate _naviSkillUp;
        [SerializeField] private GameObject _powerUpMatPanelObj;
        [SerializeField] private GameObject _sellPanelObj;
        [SerializeField] private GameObject _skillUpMatPanelObj;
        [SerializeField] private IllustratedIconCreate _illustratedIconCreate;
        [SerializeField] private GameObject _homeBtnObj;
        [SerializeField] private GameObject _headerBtnObj;
        /// <summary>
        /// As with the public list above, the initializer only supplies the list when no serialized
        /// value exists; a saved empty list overrides it.
        /// </summary>
        [SerializeField] private List<GameObject> _warningObjList = new List<GameObject>();
        [SerializeField] private Camera _camera;
        [SerializeField] private Camera _cameraEnemy;
        [SerializeField] private PartyMemberChangeInfo _partyMemberChangeInfo;
        [SerializeField] private PowerUpSelConSetIcon _powerUpSelConSetIcon;
        /// <summary>
        /// _processLocked has no property, so only members of this class can read or change it.
        /// </summary>
        private bool _processLocked;
        /// <summary>
        /// A public field with no property wrapper: Unity serializes it and any caller can replace
        /// it.
        /// </summary>
        public GameObject _maskLayer;

        /// <summary>
        /// SerializeField makes _requestDone show in the inspector and load from saved data, so it
        /// may start true if it was saved that way.
        /// </summary>
        [SerializeField]
        private bool _requestDone;

        /// <summary>
        /// The load flags start in mixed states. _serverLoaded begins true while the item and party
        /// flags begin false, so code waiting on all of them sees the server part as done until
        /// something sets it to false.
        /// </summary>
        private bool _evolveItemLoaded = false;
        private bool _compPowerUpItemLoaded = false;
        private bool _serverLoaded = true;
        private bool _partyLoaded = false;
        private int _teamCount = 0;

        private GameObject _arrowTuObj;

        /// <summary>
        /// _selectMonster, _changeMonster and _detailsMonster start null, while _oldMonster starts
        /// as a fresh Monster. OldMonster can therefore be read without a null check from the
        /// start, but the other three cannot.
        /// </summary>
        private Monster _selectMonster;
        private Monster _changeMonster;
        private Monster _oldMonster = new Monster();
        private Monster _detailsMonster;

        /// <summary>
        /// The selection lists start empty, not null. Readers may iterate them at once, but any
        /// index access throws ArgumentOutOfRangeException until entries are added.
        /// </summary>
        private List<Monster> _selectMonsters = new List<Monster>();
        private List<Monster> _selectMonstersDummy = new List<Monster>();
        private List<GameObject> _selectNumObj = new List<GameObject>();
        private GameObject _detaileMonsterIconObj;
        private GameObject _detaileMonsterObj;

        /// <summary>
        /// _illustratedDetailsMonster starts null, the two illustrated lists start empty, and the
        /// count and page fields below start at zero.
        /// </summary>
        private Monster _illustratedDetailsMonster;
        private List<Monster> _illustratedMonsters = new List<Monster>();
        private List<Monster> _illustratedServerMonsters = new List<Monster>();
        private long _illustratedMaxCount;
        private long _illustratedServerMaxCount;
        private int _illustratedNowPage;
        private int _illustratedMaxPage;

        /// <summary>
        /// _oldTeamList starts empty and the string fields after it start null.
        /// </summary>
        private List<Team> _oldTeamList = new List<Team>();
        private string _selectEvolveItemName;
        private string _selectMonsterId;
        private int _powerUpSuccessDegree;
        private int _compPowerUpItem;
        private int _selectPartyId;
        private int _selectPartySlotId;
        /// <summary>
        /// The coin, exp and stat amounts are long, so sums of them do not wrap until past about
        /// nine quintillion. Each starts at zero until set through its property.
        /// </summary>
        private long _needCoinNum;
        private long _getExpNum;
        private long _getHpAdd;
        private long _getAtkAdd;
        private long _getHpUp;
        private long _getAtkUp;
        private long _monsterListNum;
        private long _sellCoinNum;
        private long _sellGeaNum;
        /// <summary>
        /// These three ints start at 210, 56 and 100, but each has a public setter, so any holder
        /// of the scene can change them at run time.
        /// </summary>
        private int _monsterIllustratedMaxNum = 210;
        private int _monsterIllustratedNum = 56;
        private int _partyMaxCost = 100;
        private int _skillUpBaseMonsterConut;

        /// <summary>
        /// Every bool flag from here to _monsterMatIconResetFlag starts false and has a property
        /// with a plain setter. A raised flag stays raised until some caller sets it back to false.
        /// </summary>
        private bool _monsterMatUpdateFlag;
        private bool _powerUpMatUpdateFlag;
        private bool _powerUpResultFlag;
        private bool _powerUpMatSelUpdateFlag;
        private bool _evolveIconUpdateFlag;
        private bool _evolveAfterUpdateFlag;
        private bool _sellInfoUpdateFlag;
        private bool _monsterMenuUpdateFlag;
        private bool _partyUpdateFlag;
        private bool _partyMemberUpdateFlag;
        private bool _partyChangeUpdateFlag;
        private bool _partyChangeFlag;
        private bool _evolveItemUpdateFlag;
        private bool _evolveGetItemUpdateFlag;
        /// <summary>
        /// _evolveGetItemId is the only int among these flags and starts at 0, so a reader cannot
        /// tell an unset id from an id of 0.
        /// </summary>
        private int _evolveGetItemId;
        private bool _skillUpBaseUpdateFlag;
        private bool _enterBtnUpdateFlag;
        private bool _promotionUpdateFlag;
        private bool _rareIconUpdateFlag;
        private bool _levelUpUpdateFlag;
        private bool _iconUpdateFlag;
        private bool _iconConfUpdateFlag;
        private bool _tutorialFlag;
        private bool _tutorialEndFlag;
        private bool _skillUpOpenFlag;
        private bool _monsterBaseIconResetFlag;
        private bool _monsterMatIconResetFlag;
        /// <summary>
        /// _getMonsterLibraryUpdate is the one flag in this block that starts true, and it has no
        /// property, so only the class itself can clear it.
        /// </summary>
        private bool _getMonsterLibraryUpdate = true;

        /// <summary>
        /// _sortPlace holds the enum's zero value until it is assigned.
        /// </summary>
        private SortPlaceMode _sortPlace;
        /// <summary>
        /// Ten sort groups of five fields follow: an unnamed one, then PwBa, PwMa, EvBa, SkBa,
        /// SkMa, Sell, MoLi, ill and Dummy. Each group has an order flag that starts true, element
        /// and tap lists that start empty, an int id that starts at 0 and a select-all flag that
        /// starts true.
        /// </summary>
        private bool _sortOrderFlag = true;
        /// <summary>
        /// The element and tap lists start with no entries, so code that reads them by index must
        /// fill them first or it throws.
        /// </summary>
        private List<bool> _sortElementFlag = new List<bool>();
        private List<bool> _sortTapFlag = new List<bool>();
        private int _sortFlagId;
        private bool _sortSelectAllFlag = true;

        /// <summary>
        /// Each group starts with its own list instances, so a change through one group's list does
        /// not show in another unless a setter makes two groups share a list.
        /// </summary>
        private bool _sortPwBaOrderFlag = true;
        private List<bool> _sortPwBaElementFlag = new List<bool>();
        private List<bool> _sortPwBaTapFlag = new List<bool>();
        private int _sortPwBaFlagId;
        private bool _sortPwBaSelectAllFlag = true;

        private bool _sortPwMaOrderFlag = true;
        private List<bool> _sortPwMaElementFlag = new List<bool>();
        private List<bool> _sortPwMaTapFlag = new List<bool>();
        private int _sortPwMaFlagId;
        private bool _sortPwMaSelectAllFlag = true;

        private bool _sortEvBaOrderFlag = true;
        private List<bool> _sortEvBaElementFlag = new List<bool>();
        private List<bool> _sortEvBaTapFlag = new List<bool>();
        private int _sortEvBaFlagId;
        private bool _sortEvBaSelectAllFlag = true;

        private bool _sortSkBaOrderFlag = true;
        private List<bool> _sortSkBaElementFlag = new List<bool>();
        private List<bool> _sortSkBaTapFlag = new List<bool>();
        private int _sortSkBaFlagId;
        private bool _sortSkBaSelectAllFlag = true;

        private bool _sortSkMaOrderFlag = true;
        private List<bool> _sortSkMaElementFlag = new List<bool>();
        private List<bool> _sortSkMaTapFlag = new List<bool>();
        private int _sortSkMaFlagId;
        private bool _sortSkMaSelectAllFlag = true;

        private bool _sortSellOrderFlag = true;
        private List<bool> _sortSellElementFlag = new List<bool>();
        private List<bool> _sortSellTapFlag = new List<bool>();
        private int _sortSellFlagId;
        private bool _sortSellSelectAllFlag = true;

        private bool _sortMoLiOrderFlag = true;
        private List<bool> _sortMoLiElementFlag = new List<bool>();
        private List<bool> _sortMoLiTapFlag = new List<bool>();
        private int _sortMoLiFlagId;
        private bool _sortMoLiSelectAllFlag = true;

        private bool _illSortOrderFlag = true;
        private List<bool> _illSortElementFlag = new List<bool>();
        private List<bool> _illSortTapFlag = new List<bool>();
        private int _illSortFlagId;
        private bool _illSortSelectAllFlag = true;

        /// <summary>
        /// The Dummy group has the same shape and defaults as the groups above. Assigning one of
        /// its lists to another field copies only the reference, so both fields then see the same
        /// entries.
        /// </summary>
        private bool _sortOrderFlagDummy = true;
        private List<bool> _sortElementFlagDummy = new List<bool>();
        private List<bool> _sortTapFlagDummy = new List<bool>();
        private int _sortFlagIdDummy;
        private bool _sortSelectAllFlagDummy = true;

        /// <summary>
        /// The three sort flags start false and _sortMonsterList starts empty.
        /// </summary>
        private bool _sortUpdateFlag;
        private bool _sortInfoUpdateFlag;
        private bool _sortIllustratedFlag;
        private List<Monster> _sortMonsterList = new List<Monster>();

        /// <summary>
        /// These object fields are private and not serialized, so they start null until code
        /// assigns them.
        /// </summary>
        private MonsterMenuBundleLoad _monsterBundel;
        private GameObject _lockedBtnObj;
        private GameObject _lockedObj;
        /// <summary>
        /// _monsterGrowthList and _eventInfoMonster start empty. The five single EventInfo fields
        /// below start null, so reading a member of any of them before it is set throws
        /// NullReferenceException.
        /// </summary>
        private List<MonsterGrowth> _monsterGrowthList = new List<MonsterGrowth>();
        private List<EventInfo> _eventInfoMonster = new List<EventInfo>();
        private EventInfo _eventInfoMixBigSuccess;
        private EventInfo _eventInfoMixSuperSuccess;
        private EventInfo _eventInfoMixBSSuccess;
        private EventInfo _eventInfoMixCostEvolve;
        private EventInfo _eventInfoMixCostSkillUp;

        /// <summary>
        /// _requestStep starts at 0 and has no property, so only the class moves it.
        /// </summary>
        private int _requestStep;

        /// <summary>
        /// Both id arrays hold 18 entries in fixed order. Any code that pairs them by index relies
        /// on their counts and order staying in step. _evolveMatItemIds is public, so its entries
        /// can be replaced from outside.
        /// </summary>
        public string[] _evolveMatItemIds = { "100", "101", "102", "200", "201", "202", "300", "301", "302", "400", "401", "402", "500", "501", "502", "600", "601", "602" };
        string[] _evolveItemIds = { "TMB_evol01_1_r1", "TMB_evol01_1_r2", "TMB_evol01_1_r3", "TMB_evol01_2_r1", "TMB_evol01_2_r2", "TMB_evol01_2_r3", "TMB_evol01_3_r1", "TMB_evol01_3_r2", "TMB_evol01_3_r3", "TMB_evol01_4_r1", "TMB_evol01_4_r2", "TMB_evol01_4_r3", "TMB_evol01_5_r1", "TMB_evol01_5_r2", "TMB_evol01_5_r3", "TMB_evol02_5_r1", "TMB_evol02_5_r2", "TMB_evol02_5_r3" };
        /// <summary>
        /// Six public tables of 7 entries each, valid at indexes 0 to 6. Index 0 is 0 in all six,
        /// so that index adds nothing, and an index outside 0 to 6 throws IndexOutOfRangeException.
        /// Because the arrays are public, Unity also serializes them, so saved values can replace
        /// these initializers. For example, index 3 reads 750 from the HP param table and 20 from
        /// the HP revise table.
        /// </summary>
        public double[] _monsterHpPlusParamTbl = { 0, 250, 500, 750, 1000, 1250, 1500 };
        public double[] _monsterHpPlusReviseTbl = { 0, 0, 10, 20, 20, 30, 30 };
        /// <summary>
        /// At the same index 3 the attack tables give 250 and 10. The attack revise table stays 0
        /// through index 2, so index 3 is its first nonzero entry.
        /// </summary>
        public double[] _monsterAtkPlusParamTbl = { 0, 80, 170, 250, 330, 420, 500 };
        public double[] _monsterAtkPlusReviseTbl = { 0, 0, 0, 10, 10, 10, 10 };
        /// <summary>
        /// The two skill-up tables grow by a fixed step per index, 50 for HP and 20 for attack. For
        /// example, index 4 gives 200 and 80, and index 6 gives 300 and 120.
        /// </summary>
        public double[] _monsterSkillUpHpPlusTbl = { 0, 50, 100, 150, 200, 250, 300 };
        public double[] _monsterSkillUpAtkPlusTbl = { 0, 20, 40, 60, 80, 100, 120 };

        /// <summary>
        /// The screen root objects are private and not serialized, so each is null until code
        /// assigns it.
        /// </summary>
        private GameObject _monsterbox_root;
        private GameObject _partydetails_root;
        private GameObject _membersel_root;
        private GameObject _memberbackbg_root;
        private GameObject _memberchange_root;
        private GameObject _monsterdetails_root;
        private GameObject _powerupsel_root;
        private GameObject _powerupselconfirm_root;
        private GameObject _powerupconfirm_root;
        private GameObject _powerupmatsel_root;
        private GameObject _powerupdirect_root;
        private GameObject _powerupresult_root;
        private GameObject _evolvebasesel_root;
        private GameObject _evolveconfirm_root;
        private GameObject _evolvedirect_root;
        private GameObject _evolveresult_root;
        private GameObject _sellmonster_root;
        private GameObject _evolveitembox_root;
        private GameObject _monsterlist_root;
        private GameObject _skillupbasesel_root;
        private GameObject _skillupconfirm_root;
        private GameObject _skillupmatsel_root;
        private GameObject _skillupdirect_root;
        private GameObject _skillupresult_root;
        private GameObject _illustratedsel_root;
        private GameObject _powerupresult_title;

        /// <summary>
        /// _uiRoot and the six MonsterBoxMainContent fields start null. The six content fields
        /// share one type but are set independently.
        /// </summary>
        private UIRoot _uiRoot;
        private MonsterBoxMainContent _mainContent;
        private MonsterBoxMainContent _mainHomeBtn;
        private MonsterBoxMainContent _mainBackBtn;
        private MonsterBoxMainContent _mainEnterBtn;
        private MonsterBoxMainContent _mainSortBtn;
        private MonsterBoxMainContent _mainHeader;
        /// <summary>
        /// The three root id fields start at the enum's zero value. They are independent, so
        /// keeping next, before and now consistent is up to the code that writes them.
        /// </summary>
        private MONSTERBOX_ROOT_ID _monsterbox_next_root_id;
        private MONSTERBOX_ROOT_ID _monsterbox_bef_root_id;
        private MONSTERBOX_ROOT_ID _monsterBoxNowRootId;
        private SceneMode _sceneId;
        /// <summary>
        /// _monsterData has the class's own type and starts null.
        /// </summary>
        private SceneMonsterBox _monsterData;
        /// <summary>
        /// These load and check flags start false and have no properties, so only the class sets
        /// them.
        /// </summary>
        private bool _assetbundleLoadFlag;
        private bool _dialogLoadFlag;
        private bool _monsterLoadFlag;
        private bool _objInCheck;
        private GameObject _warningObj;
        private Pluto.Engine.AssetsController _assetsPool;
        /// <summary>
        /// Wraps _serverLoaded, which starts true, with no check on writes.
        /// </summary>
        public bool ServerLoaded
        {
            get { return _serverLoaded; }
            set { _serverLoaded = value; }
        }

        /// <summary>
        /// Returns null until assigned, because _selectMonster has no initializer.
        /// </summary>
        public Monster SelectMonster
        {
            get { return _selectMonster; }
            set { _selectMonster = value; }
        }

        public Monster ChangeMonster
        {
            get { return _changeMonster; }
            set { _changeMonster = value; }
        }

        /// <summary>
        /// Starts as a fresh Monster, but the setter accepts null, so the value stays non-null only
        /// until a caller stores null.
        /// </summary>
        public Monster OldMonster
        {
            get { return _oldMonster; }
            set { _oldMonster = value; }
        }

        public Monster DetailsMonster
        {
            get { return _detailsMonster; }
            set { _detailsMonster = value; }
        }

        public GameObject ArrowTuObj
        {
            get { return _arrowTuObj; }
            set { _arrowTuObj = value; }
        }

        /// <summary>
        /// The getter returns the live list, so adding or removing through it changes the scene's
        /// own selection. The setter replaces the reference and accepts null.
        /// </summary>
        public List<Monster> SelectMonsters
        {
            get { return _selectMonsters; }
            set { _selectMonsters = value; }
        }

        public List<Monster> SelectMonstersDummy
        {
            get { return _selectMonstersDummy; }
            set { _selectMonstersDummy = value; }
        }

        /// <summary>
        /// Like SelectMonsters, this hands out the live list of GameObjects rather than a copy.
        /// </summary>
        public List<GameObject> SelectNumObj
        {
            get { return _selectNumObj; }
            set { _selectNumObj = value; }
        }

        public List<Monster> IllustratedMonsters
        {
            get { return _illustratedMonsters; }
            set { _illustratedMonsters = value; }
        }

        public List<Monster> IllustratedServerMonsters
        {
            get { return _illustratedServerMonsters; }
            set { _illustratedServerMonsters = value; }
        }

        public GameObject DetaileMonsterIconObj
        {
            get { return _detaileMonsterIconObj; }
            set { _detaileMonsterIconObj = value; }
        }

        public GameObject DetaileMonsterObj
        {
            get { return _detaileMonsterObj; }
            set { _detaileMonsterObj = value; }
        }

        public Monster IllustratedDetailsMonster
        {
            get { return _illustratedDetailsMonster; }
            set { _illustratedDetailsMonster = value; }
        }

        /// <summary>
        /// The illustrated counts are long while the page fields below are int, so assigning a
        /// count to a page needs an explicit cast and can truncate.
        /// </summary>
        public long IllustratedMaxCount
        {
            get { return _illustratedMaxCount; }
            set { _illustratedMaxCount = value; }
        }

        public long IllustratedServerMaxCount
        {
            get { return _illustratedServerMaxCount; }
            set { _illustratedServerMaxCount = value; }
        }

        /// <summary>
        /// No bounds check ties IllustratedNowPage to IllustratedMaxPage, so the setter accepts any
        /// int, including negatives or values past the last page.
        /// </summary>
        public int IllustratedNowPage
        {
            get { return _illustratedNowPage; }
            set { _illustratedNowPage = value; }
        }

        public int IllustratedMaxPage
        {
            get { return _illustratedMaxPage; }
            set { _illustratedMaxPage = value; }
        }

        /// <summary>
        /// Returns null until a name is assigned.
        /// </summary>
        public string SelectEvolveItemName
        {
            get { return _selectEvolveItemName; }
            set { _selectEvolveItemName = value; }
        }

        public int SelectPartyId
        {
            get { return _selectPartyId; }
            set { _selectPartyId = value; }
        }

        public int SelectPartySlotId
        {
            get { return _selectPartySlotId; }
            set { _selectPartySlotId = value; }
        }

        public List<Team> OldTeamList
        {
            get { return _oldTeamList; }
            set { _oldTeamList = value; }
        }

        /// <summary>
        /// The setter takes any long, including negatives, with no check against what the player
        /// holds.
        /// </summary>
        public long NeedCoinNum
        {
            get { return _needCoinNum; }
            set { _needCoinNum = value; }
        }

        public long GetExpNum
        {
            get { return _getExpNum; }
            set { _getExpNum = value; }
        }

        public long GetHpAdd
        {
            get { return _getHpAdd; }
            set { _getHpAdd = value; }
        }

        public long GetAtkAdd
        {
            get { return _getAtkAdd; }
            set { _getAtkAdd = value; }
        }

        public long GetHpUp
        {
            get { return _getHpUp; }
            set { _getHpUp = value; }
        }

        public long GetAtkUp
        {
            get { return _getAtkUp; }
            set { _getAtkUp = value; }
        }

        public long MonsterListNum
        {
            get { return _monsterListNum; }
            set { _monsterListNum = value; }
        }

        public long SellCoinNum
        {
            get { return _sellCoinNum; }
            set { _sellCoinNum = value; }
        }

        public long SellGeaNum
        {
            get { return _sellGeaNum; }
            set { _sellGeaNum = value; }
        }

        /// <summary>
        /// Nothing here keeps MonsterIllustratedNum at or below MonsterIllustratedMaxNum; either
        /// setter can break that order.
        /// </summary>
        public int MonsterIllustratedMaxNum
        {
            get { return _monsterIllustratedMaxNum; }
            set { _monsterIllustratedMaxNum = value; }
        }

        public int MonsterIllustratedNum
        {
            get { return _monsterIllustratedNum; }
            set { _monsterIllustratedNum = value; }
        }

        /// <summary>
        /// Starts at 100. The setter accepts zero or negative values without a check.
        /// </summary>
        public int PartyMaxCost
        {
            get { return _partyMaxCost; }
            set { _partyMaxCost = value; }
        }

        public int SkillUpBaseMonsterConut
        {
            get { return _skillUpBaseMonsterConut; }
            set { _skillUpBaseMonsterConut = value; }
        }

        /// <summary>
        /// The flag properties from here on are plain pass-throughs: reading does not clear a flag,
        /// so a caller that consumes one must set it back to false itself.
        /// </summary>
        public bool MonsterMatUpdateFlag
        {
            get { return _monsterMatUpdateFlag; }
            set { _monsterMatUpdateFlag = value; }
        }

        public bool PowerUpMatUpdateFlag
        {
            get { return _powerUpMatUpdateFlag; }
            set { _powerUpMatUpdateFlag = value; }
        }

        public bool PowerUpResultFlag
        {
            get { return _powerUpResultFlag; }
            set { _powerUpResultFlag = value; }
        }

        public bool PowerUpMatSelUpdateFlag
        {
            get { return _powerUpMatSelUpdateFlag; }
            set { _powerUpMatSelUpdateFlag = value; }
        }

        public bool EvolveIconUpdateFlag
        {
            get { return _evolveIconUpdateFlag; }
            set { _evolveIconUpdateFlag = value; }
        }

        public bool EvolveAfterUpdateFlag
        {
            get { return _evolveAfterUpdateFlag; }
            set { _evolveAfterUpdateFlag = value; }
        }

        public bool SellInfoUpdateFlag
        {
            get { return _sellInfoUpdateFlag; }
            set { _sellInfoUpdateFlag = value; }
        }

        public bool MonsterMenuUpdateFlag
        {
            get { return _monsterMenuUpdateFlag; }
            set { _monsterMenuUpdateFlag = value; }
        }

        public bool SkillUpBaseUpdateFlag
        {
            get { return _skillUpBaseUpdateFlag; }
            set { _skillUpBaseUpdateFlag = value; }
        }

        public bool PartyUpdateFlag
        {
            get { return _partyUpdateFlag; }
            set { _partyUpdateFlag = value; }
        }

        public bool PartyMemberUpdateFlag
        {
            get { return _partyMemberUpdateFlag; }
            set { _partyMemberUpdateFlag = value; }
        }

        public bool PartyChangeUpdateFlag
        {
            get { return _partyChangeUpdateFlag; }
            set { _partyChangeUpdateFlag = value; }
        }

        public bool PartyChangeFlag
        {
            get { return _partyChangeFlag; }
            set { _partyChangeFlag = value; }
        }

        public bool EvolveItemUpdateFlag
        {
            get { return _evolveItemUpdateFlag; }
            set { _evolveItemUpdateFlag = value; }
        }

        public bool EvolveGetItemUpdateFlag
        {
            get { return _evolveGetItemUpdateFlag; }
            set { _evolveGetItemUpdateFlag = value; }
        }

        /// <summary>
        /// Pass-through for the int id, which reads 0 until set.
        /// </summary>
        public int EvolveGetItemId
        {
            get { return _evolveGetItemId; }
            set { _evolveGetItemId = value; }
        }

        public bool EnterBtnUpdateFlag
        {
            get { return _enterBtnUpdateFlag; }
            set { _enterBtnUpdateFlag = value; }
        }

        public bool PromotionUpdateFlag
        {
            get { return _promotionUpdateFlag; }
            set { _promotionUpdateFlag = value; }
        }

        public bool RareIconUpdateFlag
        {
            get { return _rareIconUpdateFlag; }
            set { _rareIconUpdateFlag = value; }
        }

        public bool LevelUpUpdateFlag
        {
            get { return _levelUpUpdateFlag; }
            set { _levelUpUpdateFlag = value; }
        }

        public bool IconUpdateFlag
        {
            get { return _iconUpdateFlag; }
            set { _iconUpdateFlag = value; }
        }

        public bool IconConfUpdateFlag
        {
            get { return _iconConfUpdateFlag; }
            set { _iconConfUpdateFlag = value; }
        }

        public bool TutorialFlag
        {
            get { return _tutorialFlag; }
            set { _tutorialFlag = value; }
        }

        public bool TutorialEndFlag
        {
            get { return _tutorialEndFlag; }
            set { _tutorialEndFlag = value; }
        }

        public bool SkillUpOpenFlag
        {
            get { return _skillUpOpenFlag; }
            set { _skillUpOpenFlag = value; }
        }

        public bool MonsterBaseIconResetFlag
        {
            get { return _monsterBaseIconResetFlag; }
            set { _monsterBaseIconResetFlag = value; }
        }

        public bool MonsterMatIconResetFlag
        {
            get { return _monsterMatIconResetFlag; }
            set { _monsterMatIconResetFlag = value; }
        }

        /// <summary>
        /// Plain pass-through for the sort place enum, which starts at its zero value.
        /// </summary>
        public SortPlaceMode SortPlace
        {
            get { return _sortPlace; }
            set { _sortPlace = value; }
        }

        public bool SortOrderFlag
        {
            get { return _sortOrderFlag; }
            set { _sortOrderFlag = value; }
        }

        /// <summary>
        /// Returns the live element list of the unnamed sort group, so entries changed through it
        /// change that group's settings directly.
        /// </summary>
        public List<bool> SortElementFlag
        {
            get { return _sortElementFlag; }
            set { _sortElementFlag = value; }
        }

        public List<bool> SortTapFlag
        {
            get { return _sortTapFlag; }
            set { _sortTapFlag = value; }
        }

        public int SortFlagId
        {
            get { return _sortFlagId; }
            set { _sortFlagId = value; }
        }

        public bool SortSelectAllFlag
        {
            get { return _sortSelectAllFlag; }
            set { _sortSelectAllFlag = value; }
        }

        /// <summary>
        /// The PwBa properties mirror the unnamed group's properties field for field, each as a
        /// plain pass-through.
        /// </summary>
        public bool SortPwBaOrderFlag
        {
            get { return _sortPwBaOrderFlag; }
            set { _sortPwBaOrderFlag = value; }
        }

        public List<bool> SortPwBaElementFlag
        {
            get { return _sortPwBaElementFlag; }
            set { _sortPwBaElementFlag = value; }
        }

        public List<bool> SortPwBaTapFlag
        {
            get { return _sortPwBaTapFlag; }
            set { _sortPwBaTapFlag = value; }
        }

        public int SortPwBaFlagId
        {
            get { return _sortPwBaFlagId; }
            set { _sortPwBaFlagId = value; }
        }

        public bool SortPwBaSelectAllFlag
        {
            get { return _sortPwBaSelectAllFlag; }
            set { _sortPwBaSelectAllFlag = value; }
        }

        /// <summary>
        /// The PwMa properties follow the same pattern over their own fields, so changing them
        /// leaves the PwBa and unnamed groups alone.
        /// </summary>
        public bool SortPwMaOrderFlag
        {
            get { return _sortPwMaOrderFlag; }
            set { _sortPwMaOrderFlag = value; }
        }

        public List<bool> SortPwMaElementFlag
        {
            get { return _sortPwMaElementFlag; }
            set { _sortPwMaElementFlag = value; }
        }

        public List<bool> SortPwMaTapFlag
        {
            get { return _sortPwMaTapFlag; }
            set { _sortPwMaTapFlag = value; }
        }

        public int SortPwMaFlagId
        {
            get { return _sortPwMaFlagId; }
            set { _sortPwMaFlagId = value; }
        }

        public bool SortPwMaSelectAllFlag
        {
            get { return _sortPwMaSelectAllFlag; }
            set { _sortPwMaSelectAllFlag = value; }
        }

        public bool SortEvBaOrderFlag
        {
            get { return _sortEvBaOrderFlag; }
            set { _sortEvBaOrderFlag = value; }
        }

        /// <summary>
        /// Returns the live EvBa element list, which starts empty, and the setter accepts any list
        /// including null.
        /// </summary>
        public List<bool> SortEvBaElementFlag
        {
            get { return _sortEvBaElementFlag; }
            set { _sortEvBaElementFlag = value; }
        }
    }
}
