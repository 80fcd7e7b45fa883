/*
 * Loads, caches and refreshes everything the gacha scene shows, and runs each server action from
 * one scene-object component: draws, the monster lock toggle, the tutorial pick and gem or gear
 * exchanges. Each public OnServer… method resets shared flags, sets _loadStep to 0 and pushes a
 * state function onto State. That state function starts a coroutine, waits for its result, and
 * drives the error dialog (retry, skip or give up). Each coroutine sends RequestHelper calls one
 * after another. It waits on the shared _monsterLoaded flag, which every listener callback in the
 * region at the end sets, and it advances _loadStep so that a rerun skips steps already finished.
 * Results land in fields that the scene reads through the properties, along with the redraw flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Gatsha;

using GameItem = Pluto.Model.Item;



/// <summary>
/// Implements every listener interface that RequestHelper reports to. Each success and failure
/// callback sets _monsterLoaded, and failures also record the error through SetServerError, so one
/// flag and one error value serve whichever request is in flight.
/// </summary>
public class GatshaData : ScenePlutoBase,
						  ChangeMonsterFlagListener.IEventListener,
						  CheckInfoEventListener.IEventListener,
						  DecisionTutorialGachaListener.IEventListener,
						  DrawGachaListener.IEventListener,
						  ExchangeGearListener.IEventListener,
						  ExchangeGemListener.IEventListener,
                          TutorialListener.IEventListener,
						  IGetMonsterListener,
						  IGetMonsterListListener,
						  IGetItemListListener,
						  IGetEventInfoListener,
						  IGetGachaListListener,
						  IGetGachaMonsterListListener,
						  IGetShopLineupListListener
{
	/// <summary>
	/// Tabs of the gacha screen. Premium, Friend, Special, Limited and Raid also serve as
	/// _gatshaNowType, which tells onGetGachaMonsterList which list to fill. Shop has no case
	/// there, so a monster list received while it is current is dropped.
	/// </summary>
	public enum UnderBtnIdType
	{
		Premium,
		Friend,
		Special,
		Limited,
		Shop,
		Raid,
	};

	/// <summary>
	/// Overlay switched on while server work runs and off once a coroutine reports back;
	/// SetBtnClickAnime and SetMaskDisp also toggle it for the scene.
	/// </summary>
	public GameObject _maskLayer;
	
	/// <summary>
	/// True after Awake. Every OnServer… entry point sets it false, and its coroutine sets it true
	/// again only when the whole sequence ends with no server error, so readers can poll it for
	/// completion.
	/// </summary>
	private bool _serverLoaded = false;     			/// < サーバデータ読込み状態.
	private bool _tutorialFlag = false;     			/// < チュートリアルフラグ.
	private bool _tutorialHomeFlag = false; 			/// < ホーム遷移チュートリアルフラグ.
	private bool _tutorialGatshaFlag = false; 			/// < ガチャ遷移チュートリアルフラグ.
	/// <summary>
	/// Chooses the ten-draw gacha types in the friend, premium, special, raid and limited draw
	/// coroutines; when false, the single-draw type is sent, or for premium possibly the ticket
	/// type.
	/// </summary>
	private bool _pullTenFlag = false;      			/// < タッチして引く10回フラグ.
	/// <summary>
	/// Set by each draw coroutine just before its request, with a fixed value for each branch, so
	/// later readers can tell which kind of draw produced _gatshaGetMonsters.
	/// </summary>
	private long _drawGatshaId;							/// < ガチャid.
	private bool _underBtnUpdateFlag = false;			/// < 下部ボタン全体再描画フラグ.
	private bool _dialogUpdateFlag = false;				/// < ダイアログ内全体再描画フラグ.
	private bool _iconUpdateFlag = false;				/// < アイコン部分再描画フラグ.
	private bool _detailsUpdateFlag = false;			/// < 詳細ダイアログ再描画フラグ.
	private bool _gatshaUpdateFlag = false;				/// < ガチャダイアログ再描画フラグ.
	private bool _changeGemNoFlag = false;				/// < 交換ダイアログを開いたままかどうか.
	private bool _skipFlag = false;						/// < ガチャスキップフラグ.
	[SerializeField]
	private Pluto.Gatsha.SceneGatsha _sceneBase;
	private UnderBtnIdType _underBtnId = 0; /// < ガチャ切り替え.
	/// <summary>
	/// Monsters from the latest draw. The draw coroutines clear it before requesting, onDrawGacha
	/// appends the response, and the tutorial decision sends its first element.
	/// </summary>
	private List<Monster> _gatshaGetMonsters = new List<Monster>();				/// < ガチャモンスターリスト.
	private List<Monster> _gatshaPreMonsters = new List<Monster>();				/// < プレミアムガチャモンスターリスト.
	private List<Monster> _gatshaPreTuMonsters = new List<Monster>();				/// < プレミアムガチャチュートリアルモンスターリスト.
	private List<Monster> _gatshaFriMonsters = new List<Monster>();				/// < フレンドガチャモンスターリスト.
	private List<Monster> _gatshaSpMonsters = new List<Monster>();				/// < スペシャルガチャモンスターリスト.
	private List<Monster> _gatshaLimMonsters = new List<Monster>();				/// < リミテッドガチャモンスターリスト.
	private List<Monster> _gatshaRaidMonsters = new List<Monster>();				/// < レイドモンスターリスト.
	/// <summary>
	/// Completion flag for whichever request is pending, not only monster requests. Coroutines set
	/// it false before a request and wait until a callback sets it true; failure callbacks set it
	/// too, so callers must check _serverError afterwards.
	/// </summary>
	private bool _monsterLoaded = true;     			/// < モンスターリストのサーバデータ読込み状態.
	private bool _monListEffect = false;				/// < 演出表示フラグ.
	private bool _tutorialDrawDecision = false;			/// < チュートリアル決定フラグ.

	private Monster _detailsMonster;					/// < 詳細表示モンスター.
	private GameObject _detaileMonsterIconObj;			/// < 詳細アイコン.
	private GameObject _detaileMonsterObj;				/// < 詳細モンスター3D.
	private GatshaBundleLoad _gatshaBundle = null;		/// < ガチャ画像読込み.
	
	private GachaInfo _gatshaInfoPreOne;    			/// < プレミアムガチャ1回情報.
	private GachaInfo _gatshaInfoPreTicOne;    			/// < プレミアムチケットガチャ1回情報.
	private GachaInfo _gatshaInfoPreTen;    			/// < プレミアムガチャ10回情報.
	private GachaInfo _gatshaInfoPreTicTen;    			/// < プレミアムチケットガチャ10回情報.
	private GachaInfo _gatshaInfoFriOne;    			/// < フレンドガチャ1回情報.
	private GachaInfo _gatshaInfoFriTen;    			/// < フレンドガチャ10回情報.
	private GachaInfo _gatshaInfoPreTuOne;      		/// < プレミアムチュートリアル1回情報.
	private GachaInfo _gatshaInfoLimOne;    			/// < リミテッドガチャ1回情報.
	private GachaInfo _gatshaInfoLimTen;    			/// < リミテッドガチャ10回情報.
	private GachaInfo _gatshaInfoLimTicOne;    			/// < リミテッドチケットガチャ1回情報.
	private GachaInfo _gatshaInfoLimTicTen;    			/// < リミテッドチケットガチャ10回情報.
	private GachaInfo _gatshaInfoSpOne;    				/// < スペシャルガチャ1回情報.
	private GachaInfo _gatshaInfoSpTen;    				/// < スペシャルガチャ10回情報.
	private GachaInfo _gatshaInfoRaidOne;    			/// < レイドガチャ1回情報.
	private GachaInfo _gatshaInfoRaidTen;    			/// < レイドガチャ10回情報.
	
	private EventInfo _gatshaInfoPreEve;    			/// < プレミアムイベント.
	private EventInfo _gatshaInfoPreTuEve;    			/// < プレミアムチュートリアルイベント.
	private EventInfo _gatshaInfoFriEve;    			/// < フレンドイベント.
	private EventInfo _gatshaInfoSpEve;    				/// < スペシャルイベント.
	private EventInfo _gatshaInfoLimEve;    			/// < リミテッドイベント.
	private EventInfo _gatshaInfoRaidEve;    			/// < レイドイベント.

	/// <summary>
	/// Every GachaInfo received from getGachaList. onGetGachaList appends, so the draw coroutines
	/// clear it before refetching; SetGatshaInfoData and the GetGatshaInfo… lookups search it.
	/// </summary>
	private List<GachaInfo> _gatshaInfoList = new List<GachaInfo>();	/// < ガチャ情報.
	/// <summary>
	/// Set just before each getGachaMonsterList request in the loader, so the response is copied
	/// into the matching per-tab list.
	/// </summary>
	private UnderBtnIdType _gatshaNowType = UnderBtnIdType.Premium;

	private GameObject _lockedBtnObj;                	/// < ロックボタン.
	private GameObject _lockedObj;                    	/// < ロックオブジェクト.

	private ShopLineup _gemChangeData;					/// < ジェム交換データ.
	private ShopLineup _gearChangeData;					/// < ギア交換データ.
	/// <summary>
	/// Premium ticket item. onGetItemList resets it to null before scanning, so it is null when the
	/// player holds none; a count above zero makes a single premium draw use the ticket type.
	/// </summary>
	private Item _gatshaTicketItem;						/// < ガチャチケットデータ.
	private Item _spGatshaTicketItem;					/// < ガチャチケットデータ.
	private Item _limitGatshaTicketItem;				/// < ガチャチケットデータ.

	private List<ShopLineup> _gemChangeLineupList = new List<ShopLineup>();		/// < ジェムラインナップ.
	private List<ShopLineup> _gearChangeLineupList = new List<ShopLineup>();	/// < ジェムラインナップ.
	private List<GameItem> _itemList = new List<GameItem>();					/// < アイテム.
	
	/// <summary>
	/// Full event list from the last getEventInfoList response. The shop lineup handler reads the
	/// exchange-lineup events from it to order and filter the lineups.
	/// </summary>
	private List<EventInfo> _eventInfoRaw = new List<EventInfo>();				/// < サーバから受けたままのイベントデータ.
	/// <summary>
	/// Only the GachaOpen events from the last event list; every open-gacha lookup matches GachaId
	/// against their Object1.
	/// </summary>
	private List<EventInfo> _eventInfoGatsha = new List<EventInfo>();			/// < ガチャイベントデータ.
	/// <summary>
	/// Object4 of the first ExGearAddLineup event whose value is neither empty nor "0". A later
	/// list without such an event leaves the old value in place.
	/// </summary>
	private string _shopSef = string.Empty;                             		/// < 交換所id.	
	/// <summary>
	/// Index of the next step of the running coroutine. Each step runs only when the index equals
	/// its number, so rerunning the same coroutine after an error resumes at the step that failed.
	/// </summary>
	private int _loadStep;
	
	/// <summary>
	/// Starts loaded so the scene is not held waiting before any request has been made.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_serverLoaded = true;
	}
	/// <summary>
	/// Mask starts hidden; it requires _maskLayer to be assigned in the inspector.
	/// </summary>
	protected override void Start () 
	{
		_maskLayer.SetActive(false);
	}

    #region パブリック ゲッターセッター
	public bool ServerLoaded
	{
		get{return _serverLoaded;}
		set{_serverLoaded = value;}
	}
	public bool TutorialFlag
	{
		get{return _tutorialFlag;}
		set{_tutorialFlag = value;}
	}
	public bool TutorialHomeFlag
	{
		get{return _tutorialHomeFlag;}
		set{_tutorialHomeFlag = value;}
	}
	public bool TutorialGatshaFlag
	{
		get{return _tutorialGatshaFlag;}
		set{_tutorialGatshaFlag = value;}
	}
	public bool PullTenFlag
	{
		get{return _pullTenFlag;}
		set{_pullTenFlag = value;}
	}
	public bool UnderBtnUpdateFlag
	{
		get{return _underBtnUpdateFlag;}
		set{_underBtnUpdateFlag = value;}
	}
	public bool DialogUpdateFlag
	{
		get{return _dialogUpdateFlag;}
		set{_dialogUpdateFlag = value;}
	}
	public bool IconUpdateFlag
	{
		get{return _iconUpdateFlag;}
		set{_iconUpdateFlag = value;}
	}
	public bool DetailsUpdateFlag
	{
		get{return _detailsUpdateFlag;}
		set{_detailsUpdateFlag = value;}
	}
	public bool GatshaUpdateFlag
	{
		get{return _gatshaUpdateFlag;}
		set{_gatshaUpdateFlag = value;}
	}
	public bool ChangeGemNoFlag
	{
		get{return _changeGemNoFlag;}
		set{_changeGemNoFlag = value;}
	}
	public bool SkipFlag
	{
		get{return _skipFlag;}
		set{_skipFlag = value;}
	}
	public UnderBtnIdType UnderBtnId 
	{
		get{return _underBtnId;}
		set{_underBtnId = value;}
	}
	public List<Monster> GatshaGetMonsters
	{
		get{return _gatshaGetMonsters;}
		set{_gatshaGetMonsters = value;}
	}
	public List<Monster> GatshaPreMonsters
	{
		get{return _gatshaPreMonsters;}
		set{_gatshaPreMonsters = value;}
	}
	public List<Monster> GatshaPreTuMonsters
	{
		get{return _gatshaPreTuMonsters;}
		set{_gatshaPreTuMonsters = value;}
	}
	public List<Monster> GatshaFriMonsters
	{
		get{return _gatshaFriMonsters;}
		set{_gatshaFriMonsters = value;}
	}
	public List<Monster> GatshaSpMonsters
	{
		get{return _gatshaSpMonsters;}
		set{_gatshaSpMonsters = value;}
	}
	public List<Monster> GatshaLimMonsters
	{
		get{return _gatshaLimMonsters;}
		set{_gatshaLimMonsters = value;}
	}
	public List<Monster> GatshaRaidMonsters
	{
		get{return _gatshaRaidMonsters;}
		set{_gatshaRaidMonsters = value;}
	}
	public Monster DetailsMonster
	{
		get{return _detailsMonster;}
		set{_detailsMonster = value;}
	}
	public GameObject DetaileMonsterObj
	{
		get{return _detaileMonsterObj;}
		set{_detaileMonsterObj = value;}
	}
	public GameObject DetaileMonsterIconObj
	{
		get{return _detaileMonsterIconObj;}
		set{_detaileMonsterIconObj = value;}
	}
	/// <summary>
	/// Fixed scale of 2 for the 3D detail monster; it has no setter.
	/// </summary>
	public float MonsterScale
	{
		get{return 2f;}
	}
	public GatshaBundleLoad GatshaBundle
	{
		get{return _gatshaBundle;}
		set{_gatshaBundle = value;}
	}
	
	public GachaInfo GatshaInfoPreOne
	{
		get{return _gatshaInfoPreOne;}
		set{_gatshaInfoPreOne = value;}
	}
	public GachaInfo GatshaInfoPreTen
	{
		get{return _gatshaInfoPreTen;}
		set{_gatshaInfoPreTen = value;}
	}
	public GachaInfo GatshaInfoPreTicOne
	{
		get{return _gatshaInfoPreTicOne;}
		set{_gatshaInfoPreTicOne = value;}
	}
	public GachaInfo GatshaInfoPreTicTen
	{
		get{return _gatshaInfoPreTicTen;}
		set{_gatshaInfoPreTicTen = value;}
	}
	public GachaInfo GatshaInfoFriOne
	{
		get{return _gatshaInfoFriOne;}
		set{_gatshaInfoFriOne = value;}
	}
	public GachaInfo GatshaInfoFriTen
	{
		get{return _gatshaInfoFriTen;}
		set{_gatshaInfoFriTen = value;}
	}
	public GachaInfo GatshaInfoPreTuOne
	{
		get{return _gatshaInfoPreTuOne;}
		set{_gatshaInfoPreTuOne = value;}
	}
	public GachaInfo GatshaInfoLimOne
	{
		get{return _gatshaInfoLimOne;}
		set{_gatshaInfoLimOne = value;}
	}
	public GachaInfo GatshaInfoLimTen
	{
		get{return _gatshaInfoLimTen;}
		set{_gatshaInfoLimTen = value;}
	}
	public GachaInfo GatshaInfoLimTicOne
	{
		get{return _gatshaInfoLimTicOne;}
		set{_gatshaInfoLimTicOne = value;}
	}
	public GachaInfo GatshaInfoLimTicTen
	{
		get{return _gatshaInfoLimTicTen;}
		set{_gatshaInfoLimTicTen = value;}
	}
	public GachaInfo GatshaInfoSpOne
	{
		get{return _gatshaInfoSpOne;}
		set{_gatshaInfoSpOne = value;}
	}
	public GachaInfo GatshaInfoSpTen
	{
		get{return _gatshaInfoSpTen;}
		set{_gatshaInfoSpTen = value;}
	}
	public GachaInfo GatshaInfoRaidOne
	{
		get{return _gatshaInfoRaidOne;}
		set{_gatshaInfoRaidOne = value;}
	}
	public GachaInfo GatshaInfoRaidTen
	{
		get{return _gatshaInfoRaidTen;}
		set{_gatshaInfoRaidTen = value;}
	}
	/// <summary>
	/// Read-only view of the live _gatshaInfoList, so later draws clear and refill the same list a
	/// caller holds.
	/// </summary>
	public List<GachaInfo> GatshaInfoItems
	{
		get{return _gatshaInfoList;}
	}
	public EventInfo GatshaInfoPreEve
	{
		get{return _gatshaInfoPreEve;}
		set{_gatshaInfoPreEve = value;}
	}
	public EventInfo GatshaInfoPreTuEve
	{
		get{return _gatshaInfoPreTuEve;}
		set{_gatshaInfoPreTuEve = value;}
	}
	public EventInfo GatshaInfoFriEve
	{
		get{return _gatshaInfoFriEve;}
		set{_gatshaInfoFriEve = value;}
	}
	public EventInfo GatshaInfoSpEve
	{
		get{return _gatshaInfoSpEve;}
		set{_gatshaInfoSpEve = value;}
	}
	public EventInfo GatshaInfoLimEve
	{
		get{return _gatshaInfoLimEve;}
		set{_gatshaInfoLimEve = value;}
	}
	public EventInfo GatshaInfoRaidEve
	{
		get{return _gatshaInfoRaidEve;}
		set{_gatshaInfoRaidEve = value;}
	}
	public GameObject LockedBtnObj
	{
		get{return _lockedBtnObj;}
		set{_lockedBtnObj = value;}
	}
	public GameObject LockedObj
	{
		get{return _lockedObj;}
		set{_lockedObj = value;}
	}
	public long DrawGatshaId
	{
		get{return _drawGatshaId;}
		set{_drawGatshaId = value;}
	}
	public List<ShopLineup> GemChangeLineupList
	{
		get{return _gemChangeLineupList;}
		set{_gemChangeLineupList = value;}
	}
	public ShopLineup GemChangeData
	{
		get{return _gemChangeData;}
		set{_gemChangeData = value;}
	}
	public List<ShopLineup> GearChangeLineupList
	{
		get{return _gearChangeLineupList;}
		set{_gearChangeLineupList = value;}
	}
	public ShopLineup GearChangeData
	{
		get{return _gearChangeData;}
		set{_gearChangeData = value;}
	}
	public List<GameItem> ItemData
	{
		get{return _itemList;}
		set{_itemList = value;}
	}
	public Item GatshaTicketItem
	{
		get{return _gatshaTicketItem;}
		set{_gatshaTicketItem = value;}
	}
	public Item SpGatshaTicketItem
	{
		get{return _spGatshaTicketItem;}
		set{_spGatshaTicketItem = value;}
	}
	public Item LimitGatshaTicketItem
	{
		get{return _limitGatshaTicketItem;}
		set{_limitGatshaTicketItem = value;}
	}
	public List<EventInfo> EventInfoRaw
	{
		get{return _eventInfoRaw;}
	}
	public List<EventInfo> EventInfoGatsha
	{
		get{return _eventInfoGatsha;}
		set{_eventInfoGatsha = value;}
	}
	public string ShopSef
	{
		get{return _shopSef;}
	} 
	public bool MonListEffect
	{
		get{return _monListEffect;}
		set{_monListEffect = value;}
	}
	public bool TutorialDrawDecision
	{
		get{return _tutorialDrawDecision;}
		set{_tutorialDrawDecision = value;}
	}
    #endregion

    #region パブリック関数
	/// <summary>
	/// Returns the release tween of the TapReaction on obj so the caller can chain on it, and shows
	/// the mask meanwhile. obj must carry a TapReaction component.
	/// </summary>
	public TweenScale SetBtnClickAnime(GameObject obj)	///< ボタンを光らせる.
	{
		TweenScale tw = obj.GetComponent<TapReaction>().ReleaseTween;
		SetMaskDisp(true);
		return tw;
	}
	public void SetMaskDisp(bool flag)	///< マスク画像の表示非表示設定.
	{
		_maskLayer.SetActive(flag);
	}
	
	/// <summary>
	/// Fills the fifteen GachaInfo fields and six EventInfo fields from _gatshaInfoList and
	/// _eventInfoGatsha. It must run after both the event list and the gacha list have been
	/// received, which is why the coroutines call it right after getGachaList succeeds. Exactly one
	/// of three layouts results, so stale values from an earlier mode never remain.
	/// </summary>
	public void SetGatshaInfoData()	///< ガチャデータ取り出し.
	{
		if(TutorialFlag)
		{
			UnderBtnId = UnderBtnIdType.Premium;
			// In the tutorial only the premium tutorial entry is kept. With gacha-open events it
			// must match an open event; without any it is taken from the list alone.
			if(EventInfoGatsha.Count > 0)
			{
				_gatshaInfoPreTuOne = GetGatshaInfoTuData(gv.GachaType.PremiumGachaOneTicket);
				GatshaInfoPreTuEve = GetGatshaEventInfo(_gatshaInfoPreTuOne);

			}
			else
			{
				_gatshaInfoPreTuOne = GetGatshaInfoDataTuNoEvent(gv.GachaType.PremiumGachaOneTicket);
				GatshaInfoPreTuEve = null;

			}

			// All non-tutorial entries are nulled so that screens checking them for null show only
			// the tutorial gacha.
			_gatshaInfoPreOne = null;
			_gatshaInfoPreTen = null;
			_gatshaInfoPreTicOne = null;
			_gatshaInfoPreTicTen = null;
			GatshaInfoPreEve = null;

			_gatshaInfoFriOne = null;
			_gatshaInfoFriTen = null;
			GatshaInfoFriEve = null;

			_gatshaInfoLimOne = _gatshaInfoSpOne = _gatshaInfoRaidOne = null;
			_gatshaInfoLimTen = _gatshaInfoLimTicOne = _gatshaInfoLimTicTen = null;
			_gatshaInfoSpTen = _gatshaInfoRaidTen = null;
			GatshaInfoRaidEve = GatshaInfoLimEve = GatshaInfoSpEve = null;

		}
		else
		{
			// With events, every type needs an open event whose Object1 equals its GachaId, or the
			// field stays null. The tab's event info is taken from its single-draw entry, so a tab
			// whose single entry is missing has no event info even if its ten-draw entry exists.
			if(EventInfoGatsha.Count > 0)
			{
                _gatshaInfoPreTicOne = GetGatshaInfoData(gv.GachaType.PremiumGachaOneTicket);
                _gatshaInfoPreTicTen = GetGatshaInfoData(gv.GachaType.PremiumGachaTenTicket);
                _gatshaInfoPreOne = GetGatshaInfoData(gv.GachaType.PremiumGachaOneGem);
                _gatshaInfoPreTen = GetGatshaInfoData(gv.GachaType.PremiumGachaTenGem);
				// The premium event is looked up from the single gem entry, not the ticket
				// entries.
				GatshaInfoPreEve = GetGatshaEventInfo(_gatshaInfoPreOne);
				
				_gatshaInfoPreTuOne = null;
				GatshaInfoPreTuEve = null;

				_gatshaInfoFriOne = GetGatshaInfoData(gv.GachaType.FriendGachaOne);
				_gatshaInfoFriTen = GetGatshaInfoData(gv.GachaType.FriendGachaTen);
				GatshaInfoFriEve = GetGatshaEventInfo(_gatshaInfoFriOne);

				_gatshaInfoSpOne = GetGatshaInfoData(gv.GachaType.SpecialGachaOne);
				_gatshaInfoSpTen = GetGatshaInfoData(gv.GachaType.SpecialGachaTen);
				GatshaInfoSpEve = GetGatshaEventInfo(_gatshaInfoSpOne);

                _gatshaInfoLimTicOne = GetGatshaInfoData(gv.GachaType.PremiumLimitedGachaOneTicket);
                _gatshaInfoLimTicTen = GetGatshaInfoData(gv.GachaType.PremiumLimitedGachaTenTicket);
                _gatshaInfoLimOne = GetGatshaInfoData(gv.GachaType.PremiumLimitedGachaOneGem);
                _gatshaInfoLimTen = GetGatshaInfoData(gv.GachaType.PremiumLimitedGachaTenGem);
				GatshaInfoLimEve = GetGatshaEventInfo(_gatshaInfoLimOne);
                
				_gatshaInfoRaidOne = GetGatshaInfoData(gv.GachaType.RaidGachaOne);
				_gatshaInfoRaidTen = GetGatshaInfoData(gv.GachaType.RaidGachaTen);
				GatshaInfoRaidEve = GetGatshaEventInfo(_gatshaInfoRaidOne);
			}
			else
			{
				// Without any gacha-open events only the premium and friend entries are filled,
				// straight from the list. Special, limited and raid are nulled, and the tab is
				// forced back to Premium because the others cannot be shown.
				UnderBtnId = UnderBtnIdType.Premium;
                _gatshaInfoPreTicOne = GetGatshaInfoDataNoEvent(gv.GachaType.PremiumGachaOneTicket);
                _gatshaInfoPreTicTen = GetGatshaInfoDataNoEvent(gv.GachaType.PremiumGachaTenTicket);
                _gatshaInfoPreOne = GetGatshaInfoDataNoEvent(gv.GachaType.PremiumGachaOneGem);
                _gatshaInfoPreTen = GetGatshaInfoDataNoEvent(gv.GachaType.PremiumGachaTenGem);
				GatshaInfoPreEve = null;
				
				_gatshaInfoPreTuOne = null;
				GatshaInfoPreTuEve = null;

				_gatshaInfoFriOne = GetGatshaInfoDataNoEvent(gv.GachaType.FriendGachaOne);
				_gatshaInfoFriTen = GetGatshaInfoDataNoEvent(gv.GachaType.FriendGachaTen);
				GatshaInfoFriEve = null;

				_gatshaInfoLimOne = _gatshaInfoSpOne = _gatshaInfoRaidOne = null;
				_gatshaInfoLimTen = _gatshaInfoLimTicOne = _gatshaInfoLimTicTen = null;
				_gatshaInfoSpTen = _gatshaInfoRaidTen = null;

				GatshaInfoRaidEve = GatshaInfoLimEve = GatshaInfoSpEve = null;
			}
		}
	}

	/// <summary>
	/// Returns the first entry of the given type whose GachaId is not "0" and that some open event
	/// names in Object1. Entries are tried in list order, so an earlier entry with no open event is
	/// passed over in favour of a later one that has one. Returns null when none qualifies.
	/// </summary>
	public GachaInfo GetGatshaInfoData(gv.GachaType type)	///< ガチャの情報を取り出す.
	{
		foreach(GachaInfo info in _gatshaInfoList)
		{
			if(info.Type == type && info.GachaId != "0")
			{
				foreach(EventInfo eInfo in _eventInfoGatsha)
				{
					if(eInfo.Object1 == info.GachaId && GatshaOpenCheck(eInfo))
					{
						return info;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as GetGatshaInfoData but ignores events: the first entry of the type with a
	/// GachaId other than "0", or null.
	/// </summary>
	public GachaInfo GetGatshaInfoDataNoEvent(gv.GachaType type)	///< ガチャ情報を取り出す.
	{
		foreach(GachaInfo info in _gatshaInfoList)
		{
			if(info.Type == type && info.GachaId != "0")
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first entry of the type with no check on GachaId or events, so an entry with id
	/// "0" can be returned here.
	/// </summary>
	public GachaInfo GetGatshaInfoDataTuNoEvent(gv.GachaType type)	///< チュートリアルガチャ情報を取り出す.
	{
		foreach(GachaInfo info in _gatshaInfoList)
		{
			if(info.Type == type)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Like GetGatshaInfoData but without excluding GachaId "0": the first entry of the type that
	/// an open event names.
	/// </summary>
	public GachaInfo GetGatshaInfoTuData(gv.GachaType type)			///< チュートリアルガチャ情報を取り出す.
	{
		foreach(GachaInfo info in _gatshaInfoList)
		{
			if(info.Type == type)
			{
				foreach(EventInfo eInfo in _eventInfoGatsha)
				{
					if(eInfo.Object1 == info.GachaId && GatshaOpenCheck(eInfo))
					{
						return info;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the open gacha event for info: the first in _eventInfoGatsha with Object1 equal to its
	/// GachaId and not yet past LastTime. A null info returns null, so callers can pass lookups
	/// that found nothing.
	/// </summary>
	public EventInfo GetGatshaEventInfo(GachaInfo info)				///< イベント情報を取り出す.
	{
		if(info == null)
		{
			return null;
		}
		foreach(EventInfo eInfo in _eventInfoGatsha)
		{
			if(eInfo.Object1 == info.GachaId && GatshaOpenCheck(eInfo))
			{
				return eInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any stored gacha-open event has Object1 equal to "0".
	/// </summary>
	private bool GatshaTuEventCheck()
	{
		foreach(EventInfo eInfo in _eventInfoGatsha)
		{
			if(eInfo.Object1 == "0")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An event counts as open while its LastTime is at or after the current server time. No start
	/// time is checked. For example, a LastTime 30 seconds ahead gives +30 and is open, and one 1
	/// second behind gives −1 and is closed.
	/// </summary>
	private bool GatshaOpenCheck(EventInfo info)					/// < 期間中かのチェック.
	{
		if((info.LastTime - gv.Instance.Now.ServerTime).TotalSeconds < 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies one colour to every state of a UIButtonColor, pins both ends of any TweenColor to it
	/// so a tween cannot change it back, and sets the widget colour. Both of the first two
	/// components are optional.
	/// </summary>
	public void IconSetColor(GameObject obj , Color color)			///< アイコン色設定.
	{
		UIButtonColor buttonColor = obj.GetComponent<UIButtonColor>();
		if(buttonColor != null)
		{
			buttonColor.defaultColor = buttonColor.hover = buttonColor.pressed = color;
		}
		TweenColor tweenColor = obj.GetComponent<TweenColor>();
		if(tweenColor != null)
		{
			tweenColor.to = tweenColor.from = color;
		}
		// A UISprite on obj is required; the widget colour is reached through it.
		UISprite sprite = obj.GetComponent<UISprite>();
		UIWidget widget = sprite.GetComponent<UIWidget>();
		widget.color = color;
	}
	
	/// <summary>
	/// Puts the fixed gear icon sprite on clone. The atlas object from GetItemIconAtlas is used
	/// without a null check, so the atlas must exist, and the sprite name is set only when the
	/// atlas component was found.
	/// </summary>
	public void SetGearIcon(GameObject clone)	///< アイコン画像設定.
	{
		string itemModel = "TMB_gear_1";
		UISprite uiSprite = clone.GetComponent<UISprite>();
		GameObject atlasLoadObj = GameHelper.GetItemIconAtlas(itemModel);
		uiSprite.atlas = atlasLoadObj.GetComponent<UIAtlas>();
		if(uiSprite.atlas != null)
		{
			uiSprite.spriteName = itemModel;
		}
	}

	/// <summary>
	/// Counts characters whose UTF-8 encoding needs more than one byte. Each UTF-16 unit is
	/// measured separately. For "Aあ1" the lengths are 1, 3 and 1 bytes, so the result is 1.
	/// </summary>
	public int GetFullSizeCharNum(string str)						///< 全角文字数計算.
	{
		int num = 0;
		for (int i = 0; i < str.Length; ++i)
		{
			string tempG = str.Substring(i , 1);
			if(System.Text.Encoding.UTF8.GetByteCount(tempG) > 1)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Shows the premium ticket's icon on obj. It does nothing when no ticket item was loaded, and
	/// it keeps the sprite's current atlas when GetItemIconAtlas returns null.
	/// </summary>
	public void SetGatshaTicketAtlas(GameObject obj)				///< ガチャチケット画像.
	{
		if(GatshaTicketItem == null)
		{
			return;
		}
		UISprite sprite = obj.GetComponent<UISprite>();
		GameObject atlasLoadObj = GameHelper.GetItemIconAtlas(GatshaTicketItem.ItemModel);
		if(atlasLoadObj != null)
		{
			sprite.atlas = atlasLoadObj.GetComponent<UIAtlas>();
		}
		if(sprite.atlas != null)
		{
			sprite.spriteName = GatshaTicketItem.ItemModel;
		}
	}

	/// <summary>
	/// Same as SetGatshaTicketAtlas for any model name. The sprite name is set only when the sprite
	/// ends up with an atlas, whether new or left from before.
	/// </summary>
	public void SetItemAtlas(GameObject obj , string model)			///< アイテム画像.
	{
		UISprite sprite = obj.GetComponent<UISprite>();
		GameObject atlasLoadObj = GameHelper.GetItemIconAtlas(model);
		if(atlasLoadObj != null)
		{
			sprite.atlas = atlasLoadObj.GetComponent<UIAtlas>();
		}
		if(sprite.atlas != null)
		{
			sprite.spriteName = model;
		}
	}

	/**
	 * 効果音を鳴らす
	 * se 鳴らす音のid
	 **/
	public void SePlay( string se )
	{
		// A null id is ignored; anything else goes to the sound manager with both numeric
		// arguments at 1.
		if( se == null ) { return ; }
		Director.SoundManager.Play( se, 1f, 1f );
	}
    #endregion

    #region サーバ通信

    /// <summary>
    /// Starts the full screen load. It shows the mask, clears the scene error code, marks both
    /// loaded flags false and sets the step to 0. Then it clears the state stack so this load
    /// replaces whatever state was running.
    /// </summary>
    public void OnServerGetGatshaList()			///< ガチャ情報読込み、表示処理.
	{
		_maskLayer.SetActive(true);
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_monsterLoaded = _serverLoaded = false;
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;

		State.Phase = 0;
		State.Clear();
		State.Push( StateServerGetGatshaList );
	}
	/// <summary>
	/// Phase 0 starts the coroutine and moves to 1, which idles until the callback chooses 3
	/// (success) or 2 (error dialog shown). Phase 2 waits for the dialog to close and acts on the
	/// chosen handling. Phase 3 pulls this state off the stack. The function always returns Yield.
	/// </summary>
	private StateStack.Result StateServerGetGatshaList()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			// The callback runs when the coroutine ends, so the next phase is picked by the result
			// rather than by this switch.
			StartCoroutine(CoroutineServerGetGatshaList((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		// Retry and any unlisted handling restart phase 0 with _loadStep unchanged, so the
		// coroutine resumes at the failed step. Reboot and any handling above it stay in phase 1
		// behind the mask for good.
		case 2:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					// Warning skips the failed step. For example, a failure fetching the gacha
					// list leaves _loadStep at 2; the increment makes it 3 and the rerun starts at
					// the premium monster list.
					_loadStep++;
					State.Phase = 0;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			// Pulling ends this state; nothing else in the switch ever removes it.
			State.Pull();
			break;
		}
		return result;
	}

	/// <summary>
	/// Entry for a friend draw; it also shows the scene's loading display and resets the step so
	/// the draw is sent again.
	/// </summary>
	public void OnServerDrawFriendGatsha_()				///< フレンドガチャ実行処理.
	{
		_maskLayer.SetActive(true);
		_sceneBase.SetLoadActive();
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_serverLoaded = false;
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerDrawFriendGatsha );
	}
	/// <summary>
	/// Follows the loader's pattern, but its Warning handling ends the sequence instead of skipping
	/// a step.
	/// </summary>
	private StateStack.Result StateServerDrawFriendGatsha()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerDrawFriendGatsha_((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					// Warning is treated as finished: icon redraw is cancelled, the scene route is
					// reset to NONE, error checking is switched off and both error stores are
					// cleared before pulling.
					IconUpdateFlag = false;
					_sceneBase.root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}

	public void OnServerDrawPremiumGatsha_()				///< プレミアムガチャ実行処理.
	{
		_maskLayer.SetActive(true);
		_sceneBase.SetLoadActive();
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_serverLoaded = false;
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerDrawPremiumGatsha );
	}
	/// <summary>
	/// Unlike the loader and friend draw, phase 2 here first waits for the error dialog to finish
	/// opening and only then, in phase 4, for it to close, so a fast close check cannot run against
	/// a dialog still opening.
	/// </summary>
	private StateStack.Result StateServerDrawPremiumGatsha()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			
			_maskLayer.SetActive(true);
			State.Phase = 1;
			StartCoroutine(CoroutineServerDrawPremiumGatsha_((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					IconUpdateFlag = false;
					_sceneBase.root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}

	/// <summary>
	/// Entry for a special draw, with the same resets as the other draw entries.
	/// </summary>
	public void OnServerDrawSpGatsha()
	{
		_maskLayer.SetActive(true);
		_sceneBase.SetLoadActive();
		_serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerDrawSpGatsha );
	}
	private StateStack.Result StateServerDrawSpGatsha()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerDrawSpGatsha((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					IconUpdateFlag = false;
					_sceneBase.root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	/// <summary>
	/// Entry for a raid draw, with the same resets as the other draw entries.
	/// </summary>
	public void OnServerDrawRaidGatsha()
	{
		_maskLayer.SetActive(true);
		_sceneBase.SetLoadActive();
		_serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerDrawRaidGatsha );
	}
	private StateStack.Result StateServerDrawRaidGatsha()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerDrawRaidGatsha((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					IconUpdateFlag = false;
					_sceneBase.root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	/// <summary>
	/// Entry for a limited draw, with the same resets as the other draw entries.
	/// </summary>
	public void OnServerDrawLimitGatsha()						///< リミテッドガチャ実行処理.
	{
		_maskLayer.SetActive(true);
		_serverLoaded = false;
		_sceneBase.SetLoadActive();
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerDrawLimitGatsha );
	}
	private StateStack.Result StateServerDrawLimitGatsha()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerDrawLimitGatsha((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					IconUpdateFlag = false;
					_sceneBase.root_id = SceneGatsha.GATSHA_ROOT_ID.NONE;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	/// <summary>
	/// Entry for toggling the lock on DetailsMonster. It does not touch the loading display, and
	/// LockedBtnObj and LockedObj must already be set because the coroutine recolours them.
	/// </summary>
	public void OnServerChangeMonsterFlag()						///< モンスターフラグ変更.
	{
		_maskLayer.SetActive(true);
		_monsterLoaded = _serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerChangeMonsterFlag );
	}
	/// <summary>
	/// Entry for confirming the tutorial draw. _gatshaGetMonsters must hold at least one monster,
	/// because its first element is sent.
	/// </summary>
	public void OnServerTutorialGatshaDecision()						///< チュートリアル決定.
	{
		_maskLayer.SetActive(true);
		_monsterLoaded = _serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerTutorialGatshaDecision );
	}
	private StateStack.Result StateServerChangeMonsterFlag()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineChangeMonsterFlag((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					// Warning here only clears the errors and finishes; no redraw flag or route is
					// reset.
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	private StateStack.Result StateServerTutorialGatshaDecision()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineTutorialGatshaDecision((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}

	/// <summary>
	/// Entry for a gem exchange. GemChangeData picks the lineup; when it is null the coroutine
	/// sends nothing and reports success.
	/// </summary>
	public void OnServerGemChange()					///< ガチャ交換.
	{
		_maskLayer.SetActive(true);
		_monsterLoaded = _serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerGemChange );
	}
	private StateStack.Result StateServerGemChange()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerGemChange((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					// Warning cancels the icon redraw but leaves the scene route alone.
					IconUpdateFlag = false;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	/// <summary>
	/// Entry for a gear exchange, driven by GearChangeData the same way as the gem exchange.
	/// </summary>
	public void OnServerGearChange()					///< ガチャ交換.
	{
		_maskLayer.SetActive(true);
		_monsterLoaded = _serverLoaded = false;
		_sceneBase.SetErrorCode( ErrorCode.Error_None );
		_sceneBase.ServerErrorCheck = true;
		_loadStep = 0;
		State.Phase = 0;
		State.Clear();
		State.Push( StateServerGearChange );
	}
	private StateStack.Result StateServerGearChange()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		switch (State.Phase)
		{
		case 0:
			State.Phase = 1;
			
			_maskLayer.SetActive(true);
			StartCoroutine(CoroutineServerGearChange((r) => {
				if(r == ErrorCode.Error_None)
				{
					_maskLayer.SetActive(false);
					State.Phase = 3;
				}
				else
				{
					_maskLayer.SetActive(false);
					_sceneBase.SetErrorCode( r );
					_sceneBase.SetErrorCodeDialog();
					_sceneBase.SetLoadDeactivate();
					State.Phase = 2;
				}
			}));
			break;
			
		case 1:
			break;
			
		case 2:
			if(_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
		case 4:
			if(	_sceneBase.GetDialogEnd() )
			{
				if(_sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry)
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot )
				{
					_maskLayer.SetActive(true);
					State.Phase = 1;
				}
				else if( _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning )
				{
					IconUpdateFlag = false;
					_maskLayer.SetActive(false);
					_sceneBase.ServerErrorCheck = false;
					ClearServerError(true);
					_sceneBase.SetErrorCodeCrear();
					State.Phase = 3;
				}
				else
				{
					_sceneBase.SetLoadActive();
					State.Phase = 0;
				}
			}
			break;
			
		case 3:
			State.Pull();
			break;
		}
		return result;
	}
	/// <summary>
	/// Numbered steps run in order: step 0 info check, 1 event list, 2 gacha list plus
	/// SetGatshaInfoData, 3 to 7 the monster lists for premium, friend, special, limited and raid,
	/// 9 and 10 the gem and gear lineups, 11 all items. A step runs only when _loadStep equals its
	/// number and no error is pending; the first error stops every later step and is passed to the
	/// callback.
	/// </summary>
	private IEnumerator CoroutineServerGetGatshaList(System.Action<ErrorCode> callback)
	{
		// Errors from the previous attempt are cleared first, or a rerun would skip every step at
		// once.
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		
		// Each request is followed by a wait that lasts until a callback sets _monsterLoaded; the
		// step counts as done only if that callback stored no error.
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			
			GameHelper.Log( "Get Gatsha List request..." );

			RequestHelper.checkInfoEvent(this);

			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			// Skip branches move the step forward without moving it back. A rerun started at step
			// 2 gives Max(2,1)=2 here, so step 1 is skipped and step 2 runs.
			_loadStep = Math.Max(_loadStep, 1);
		}

		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			
			GameHelper.Log( "Get Gatsha event info request..." );
			
			RequestHelper.getEventInfoList(this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 2);
		}

		if(_loadStep == 2 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			// The cast picks the getGachaList overload for IGetGachaListListener, since this class
			// implements several listener interfaces.
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				// Runs only after both the event list and the gacha list are in, because its
				// lookups need both.
				SetGatshaInfoData();
				_loadStep = 3;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 3);
		}

		GameHelper.Log( "Get Gatsha Monster List request..." );
		
		//プレミアムガチャが無い時は飛ばして問題なしか
		if(_gatshaInfoPreOne != null || _gatshaInfoPreTuOne != null)
		{
			// Premium monsters are fetched only when a premium or tutorial premium entry exists;
			// otherwise the step is skipped to 4.
			if(_loadStep == 3 && _serverError == ErrorCode.Error_None)
			{
				ClearServerError(true);
				_monsterLoaded = false;
				// Set before the request so onGetGachaMonsterList writes into the premium list.
				_gatshaNowType = UnderBtnIdType.Premium;
				GameHelper.Log( "Get Gatsha Monster premiam" );
				
				// The tutorial entry takes precedence, since SetGatshaInfoData nulls the normal
				// premium entry in the tutorial.
				if(_gatshaInfoPreTuOne != null)
				{
					RequestHelper.getGachaMonsterList(this , GatshaInfoPreTuOne.GachaId);
				}
				else
				{
					RequestHelper.getGachaMonsterList(this , _gatshaInfoPreOne.GachaId);
				}
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 4;
				}
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			// No premium entry: skip to at least step 4 so the friend step can run.
			_loadStep = Math.Max(_loadStep, 4);
		}
		
		//フレンドガチャが無い時は飛ばして問題なし
		if(_gatshaInfoFriOne != null)
		{
			// Each later tab repeats this pattern: run when its single-draw entry exists and the
			// step matches, else skip ahead to the next step number.
			if(_loadStep == 4 && _serverError == ErrorCode.Error_None)
			{
				ClearServerError(true);
				_monsterLoaded = false;
				_gatshaNowType = UnderBtnIdType.Friend;
				GameHelper.Log( "Get Gatsha Monster friend" );
				RequestHelper.getGachaMonsterList(this , _gatshaInfoFriOne.GachaId);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 5;
				}
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 5);
		}
		
		//イベントガチャが無い時は飛ばして問題なし
		if(_gatshaInfoSpOne != null)
		{
			if(_loadStep == 5 && _serverError == ErrorCode.Error_None)
			{
				ClearServerError(true);
				_monsterLoaded = false;
				_gatshaNowType = UnderBtnIdType.Special;
				GameHelper.Log( "Get Gatsha Monster event" );
				RequestHelper.getGachaMonsterList(this , _gatshaInfoSpOne.GachaId);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 6;
				}
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 6);
		}
		
		//リミットガチャが無い時は飛ばして問題なし
		if(_gatshaInfoLimOne != null)
		{
			if(_loadStep == 6 && _serverError == ErrorCode.Error_None)
			{
				ClearServerError(true);
				_monsterLoaded = false;
				_gatshaNowType = UnderBtnIdType.Limited;
				GameHelper.Log( "Get Gatsha Monster limited" );
				RequestHelper.getGachaMonsterList(this , _gatshaInfoLimOne.GachaId);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 7;
				}
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 7);
		}

		if(_gatshaInfoRaidOne != null)
		{
			if(_loadStep == 7 && _serverError == ErrorCode.Error_None)
			{
				ClearServerError(true);
				_monsterLoaded = false;
				_gatshaNowType = UnderBtnIdType.Raid;
				GameHelper.Log( "Get Gatsha Monster limited" );
				RequestHelper.getGachaMonsterList(this , _gatshaInfoRaidOne.GachaId);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 8;
				}
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 8);
		}




		//ガチャ交換リスト取り出し
		if(_serverError == ErrorCode.Error_None)
		{
			// Step 8 is never run; with no error the step jumps straight to 9, so the lineup, gear
			// and item requests always run after the monster lists.
			_loadStep = 9;
		}
		if(_loadStep == 9 && _serverError == ErrorCode.Error_None)
		{
			ClearServerError(true);
			_monsterLoaded = false;
			GameHelper.Log( "Get gem change lineup request..." );
			
			// The gem lineup handler orders results by events in _eventInfoRaw, which step 1 has
			// already filled.
			RequestHelper.getShopLineupList(this , gv.ShopType.ExchangeGem);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 10;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 10);
		}
		if(_loadStep == 10 && _serverError == ErrorCode.Error_None)
		{
			ClearServerError(true);
			_monsterLoaded = false;
			GameHelper.Log( "Get gear change lineup request..." );
			
			RequestHelper.getShopLineupList(this , gv.ShopType.ExchangeGear);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 11;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 11);
		}

		if(_loadStep == 11 && _serverError == ErrorCode.Error_None)
		{
			ClearServerError(true);
			_monsterLoaded = false;
			GameHelper.Log( "Get item request..." );
			
			// onGetItemList appends, and nothing in this sequence clears ItemData first.
			RequestHelper.getAllItemList(this , gv.ItemType.All);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 12;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = Math.Max(_loadStep, 12);
		}





		// _serverLoaded becomes true only for a full run without error; on error it stays false
		// while the state function shows the dialog.
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		// Reports the last error, or Error_None; the state function's callback picks the next
		// phase from it.
		callback( _serverError );
	}
	/// <summary>
	/// Draws from the friend gacha, then refetches the gacha list so counts and availability are
	/// current. Step 0 is the draw and step 1 the list.
	/// </summary>
	private IEnumerator CoroutineServerDrawFriendGatsha_(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			//ガチャモンスターリストのクリア.
			_gatshaGetMonsters.Clear();
			GameHelper.Log( "Draw Friend Gatsha request." );
			
			// The ten-draw type is used when PullTenFlag is set, otherwise the single type, each
			// with its own DrawGatshaId.
			if(PullTenFlag)
			{
				DrawGatshaId = 2;
				RequestHelper.drawGacha(this , gv.GachaType.FriendGachaTen);
			}
			else
			{
				DrawGatshaId = 1;
				RequestHelper.drawGacha(this , gv.GachaType.FriendGachaOne);
			}
			// This wait polls every frame until a callback fires, without going through
			// CoroutineTimeOut.
			do
			{
				yield return null;
			} while (!_monsterLoaded);
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			// The skip branch sets the step to 1 outright rather than taking a maximum; with only
			// two steps the result is the same.
			_loadStep = 1;
		}

		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			//ガチャリストのクリア.
			_gatshaInfoList.Clear();
			// The list was cleared just above because onGetGachaList appends.
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				// Rebuilds the per-tab fields from the fresh list, so GatshaInfo… properties
				// reflect counts after the draw.
				SetGatshaInfoData();
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 2;
		}
		
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
	/// <summary>
	/// Premium draw with up to four steps: 0 the draw, 1 the item refresh after a ticket draw, 2 a
	/// tutorial-only reset, 3 the gacha list refetch. On a rerun, a skip branch sets the step to 1,
	/// so a run that failed at step 3 repeats step 1 when its ticket condition still holds.
	/// </summary>
	private IEnumerator CoroutineServerDrawPremiumGatsha_(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			//ガチャモンスターリストのクリア.
			_gatshaGetMonsters.Clear();
			GameHelper.Log( "Draw Premium Gatsha request." );
			//チュートリアルガチャか、リミテッドか1回の決定ガチャか
			if(TutorialHomeFlag)
			{
				// During the home tutorial a single gem draw is always sent, whatever PullTenFlag
				// or the ticket count say.
				DrawGatshaId = 21;
				RequestHelper.drawGacha(this , gv.GachaType.PremiumGachaOneGem);
			}
			else
			{
				if(GatshaInfoPreOne != null)
				{
					GameHelper.Log( "gatsha cnt " + GatshaInfoPreOne.Count.ToString());
				}
				// Priority outside the tutorial: ten-draw first, then a single ticket draw when at
				// least one ticket is held, otherwise a single gem draw.
				if(PullTenFlag)
				{
					DrawGatshaId = 22;
					RequestHelper.drawGacha(this , gv.GachaType.PremiumGachaTenGem);
				}
				else if(GatshaTicketItem != null && GatshaTicketItem.Count > 0)
				{
					DrawGatshaId = 11;
					RequestHelper.drawGacha(this , gv.GachaType.PremiumGachaOneTicket);
				}
				else
				{
					DrawGatshaId = 21;
					RequestHelper.drawGacha(this , gv.GachaType.PremiumGachaOneGem);
				}
			}


			do
			{
				yield return null;
			} while (!_monsterLoaded);
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 1;
		}

		//リミテッドで無い時は飛ばして問題なし
		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			// Items are refetched only after a single ticket draw, using the same condition as the
			// draw choice, so the ticket count shown drops. ItemData is cleared first because
			// onGetItemList appends.
			if(!PullTenFlag && !TutorialHomeFlag && GatshaTicketItem != null && GatshaTicketItem.Count > 0)
			{
				ClearServerError(true);
				ItemData.Clear();
				_monsterLoaded = false;
				GameHelper.Log( "Get item request..." );
				
				RequestHelper.getItemList(this , gv.ItemType.All);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 2;
				}
			}
			else
			{
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 2;
		}

		if(_loadStep == 2 && _serverError == ErrorCode.Error_None)
		{
			//リミテッドで無い時は飛ばして問題なし
			if(TutorialHomeFlag)
			{
				// In the home tutorial this step resets the pending error and the done flag before
				// moving on; otherwise it only advances.
				ClearServerError(true);
				_monsterLoaded = false;
				_loadStep = 3;
			}
			else if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 3;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 3;
		}

		// The refetch runs for every premium draw so that SetGatshaInfoData sees post-draw counts.
		if(_loadStep == 3 && _serverError == ErrorCode.Error_None)
		{
			//ガチャリストのクリア.
			_gatshaInfoList.Clear();
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				SetGatshaInfoData();
				_loadStep = 4;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 4;
		}

		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
	/// <summary>
	/// Special draw, structured as the friend draw: draw, then refetch the gacha list.
	/// </summary>
	private IEnumerator CoroutineServerDrawSpGatsha(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			//ガチャモンスターリストのクリア.
			_gatshaGetMonsters.Clear();
			GameHelper.Log( "Draw Event Gatsha request." );
			
			if(PullTenFlag)
			{
				DrawGatshaId = 52;
				RequestHelper.drawGacha(this , gv.GachaType.SpecialGachaTen);
			}
			else
			{
				DrawGatshaId = 51;
				RequestHelper.drawGacha(this , gv.GachaType.SpecialGachaOne);
			}
			do
			{
				yield return null;
			} while (!_monsterLoaded);
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 1;
		}

		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			//ガチャリストのクリア.
			_gatshaInfoList.Clear();
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				SetGatshaInfoData();
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 2;
		}

		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
	/// <summary>
	/// Raid draw, structured as the friend draw, with the raid gacha types and their own
	/// DrawGatshaId values.
	/// </summary>
	private IEnumerator CoroutineServerDrawRaidGatsha(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			//ガチャモンスターリストのクリア.
			_gatshaGetMonsters.Clear();
			GameHelper.Log( "Draw Event Gatsha request." );
			
			if(PullTenFlag)
			{
				DrawGatshaId = 72;
				RequestHelper.drawGacha(this , gv.GachaType.RaidGachaTen);
			}
			else
			{
				DrawGatshaId = 71;
				RequestHelper.drawGacha(this , gv.GachaType.RaidGachaOne);
			}
			do
			{
				yield return null;
			} while (!_monsterLoaded);
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 1;
		}
		
		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			//ガチャリストのクリア.
			_gatshaInfoList.Clear();
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				SetGatshaInfoData();
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 2;
		}
		
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
	/// <summary>
	/// Limited draw. Both counts use the ticket gacha types; the gem-based limited types are never
	/// sent from here.
	/// </summary>
	private IEnumerator CoroutineServerDrawLimitGatsha(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0 && _serverError == ErrorCode.Error_None)
		{
			_monsterLoaded = false;
			//ガチャモンスターリストのクリア.
			_gatshaGetMonsters.Clear();
			GameHelper.Log( "Draw Limit Gatsha request." );
			
			if(PullTenFlag)
			{
				DrawGatshaId = 32;
				RequestHelper.drawGacha(this , gv.GachaType.PremiumLimitedGachaTenTicket);
			}
			else
			{
				DrawGatshaId = 31;
				RequestHelper.drawGacha(this , gv.GachaType.PremiumLimitedGachaOneTicket);
			}
			do
			{
				yield return null;
			} while (!_monsterLoaded);
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 1;
		}

		if(_loadStep == 1 && _serverError == ErrorCode.Error_None)
		{
			//ガチャリストのクリア.
			_gatshaInfoList.Clear();
			_monsterLoaded = false;
			GameHelper.Log( "Get Gatsha List request..." );
			
			RequestHelper.getGachaList((IGetGachaListListener)this);
			
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				SetGatshaInfoData();
				_loadStep = 2;
			}
		}
		else if(_serverError == ErrorCode.Error_None)
		{
			_loadStep = 2;
		}
		
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
	/// <summary>
	/// Toggles the lock of DetailsMonster on the server and then mirrors it locally. Unlike the
	/// draw coroutines, its step check ignores a pending error, which the ClearServerError call
	/// just above has removed anyway.
	/// </summary>
	private IEnumerator CoroutineChangeMonsterFlag(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(_loadStep == 0)
		{
			_monsterLoaded = false;
			GameHelper.Log( "change monster flag request." );

			List<Monster> monsters = new List<Monster>();
			monsters.Add(DetailsMonster);

			// A locked monster is sent ResetLocked and an unlocked one SetLocked, so the request
			// always flips the current state.
			if(DetailsMonster.Locked)
			{
				RequestHelper.changeMonsterFlag(this, monsters , gv.MonsterFlag.ResetLocked);
			}
			else
			{
				RequestHelper.changeMonsterFlag(this, monsters , gv.MonsterFlag.SetLocked);
			}

			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else
		{
			_loadStep = 1;
		}
		
		if( _serverError == ErrorCode.Error_None )
		{
			// The local flag is flipped only after the server accepts, so the monster and the
			// button agree with the server.
			DetailsMonster.Locked = !DetailsMonster.Locked; 
			if(DetailsMonster.Locked)
			{
				// Locked shows the button at half brightness (0.5 grey) and the lock marker;
				// unlocked restores white and hides the marker.
				IconSetColor( LockedBtnObj , new Color(0.5f , 0.5f , 0.5f));
				LockedObj.SetActive(true);
			}
			else
			{
				IconSetColor(LockedBtnObj , new Color(1 , 1 , 1));
				LockedObj.SetActive(false);
			}
			_serverLoaded = true;
		}
		callback( _serverError );
	}

	/// <summary>
	/// Confirms the tutorial result by sending the first drawn monster's id, rank, level and
	/// skill-up count.
	/// </summary>
	private IEnumerator CoroutineTutorialGatshaDecision(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		
		if(_loadStep == 0)
		{
			_monsterLoaded = false;
			GameHelper.Log( "tutorial gatsha decision request." );
			
			// MonsterId is a string parsed as long; a non-numeric id throws here, and an empty
			// _gatshaGetMonsters throws on the index.
			Monster decisionMonster = _gatshaGetMonsters[0];
			RequestHelper.decisionTutorialGacha(this,long.Parse(decisionMonster.MonsterId),
														decisionMonster.Rank, 
														decisionMonster.Level, 
														decisionMonster.SkillUpCount);
			yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
			
			if( _serverError == ErrorCode.Error_None )
			{
				_loadStep = 1;
			}
		}
		else
		{
			_loadStep = 1;
		}

		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}

	/// <summary>
	/// Exchanges the selected gem lineup, then refetches the gem lineup and signals the scene to
	/// redraw. With GemChangeData null nothing is sent, the errors just cleared stay clear, and the
	/// result is success.
	/// </summary>
	private IEnumerator CoroutineServerGemChange(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		// Step 0 is the exchange and step 1 the lineup refetch; a rerun after the exchange
		// succeeded repeats only the refetch.
		if(GemChangeData != null)
		{
			if(_loadStep == 0)
			{
				GameHelper.Log( "Gem Change id " + GemChangeData.MasterId );
				GameHelper.Log( "Gem Change request.." );
				
				_monsterLoaded = false;
				RequestHelper.exchangeGem(this , GemChangeData.MasterId);
				
				//格納待ち
				do
				{
					yield return null;
				} while (!_monsterLoaded);
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 1;
				}
			}
			else
			{
				_loadStep = 1;
			}

			if(_loadStep == 1)
			{
				ClearServerError(true);
				// Cleared first so that an empty response, which onGetShopLineupList does not
				// store, leaves no old entries.
				_gemChangeLineupList.Clear();
				_monsterLoaded = false;
				GameHelper.Log( "Get gem change lineup request..." );

				RequestHelper.getShopLineupList(this , gv.ShopType.ExchangeGem);

				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 

				if( _serverError == ErrorCode.Error_None )
				{
					IconUpdateFlag = true;
					DialogUpdateFlag = true;
					// On success both redraw flags are set and the scene object named "GatshaMain"
					// shows the item-changed warning; that object must exist in the scene.
					var sce = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
					sce.WarningDisp( true , "WarningChangeItem");
				}
			}
		}
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}

	/// <summary>
	/// Gear counterpart of CoroutineServerGemChange: exchange GearChangeData, refetch the gear
	/// lineup, then flag the redraw and show the same warning.
	/// </summary>
	private IEnumerator CoroutineServerGearChange(System.Action<ErrorCode> callback)
	{
		ClearServerError(true);
		_sceneBase.SetErrorCodeCrear();
		if(GearChangeData != null)
		{
			if(_loadStep == 0)
			{
				GameHelper.Log( "Gear Change id " + GearChangeData.MasterId );
				GameHelper.Log( "Gear Change request.." );
				
				_monsterLoaded = false;
				RequestHelper.exchangeGear(this , GearChangeData.MasterId);
				
				//格納待ち
				do
				{
					yield return null;
				} while (!_monsterLoaded);
				
				if( _serverError == ErrorCode.Error_None )
				{
					_loadStep = 1;
				}
			}
			else
			{
				_loadStep = 1;
			}

			if(_loadStep == 1)
			{
				ClearServerError(true);
				_gearChangeLineupList.Clear();
				_monsterLoaded = false;
				GameHelper.Log( "Get gear change lineup request..." );
				
				RequestHelper.getShopLineupList(this , gv.ShopType.ExchangeGear);
				
				yield return StartCoroutine(CoroutineTimeOut(() => !_monsterLoaded)); 
				
				if( _serverError == ErrorCode.Error_None )
				{
					IconUpdateFlag = true;
					DialogUpdateFlag = true;
					var sce = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
					sce.WarningDisp( true , "WarningChangeItem");
				}
			}
		}
		if( _serverError == ErrorCode.Error_None )
		{
			_serverLoaded = true;
		}
		callback( _serverError );
	}
    #endregion

    #region サーバーレスポンス受け取り

    /// <summary>
    /// Only signals completion; the single event is not stored.
    /// </summary>
    public void onGetEventInfo(EventInfo result)
	{//イベントインフォ
		_monsterLoaded = true;
	}
	/// <summary>
	/// Replaces the raw event list, rebuilds _eventInfoGatsha from the GachaOpen events and picks
	/// _shopSef. It also logs each event's type, Object1 and LastTime.
	/// </summary>
	public void onGetEventInfoList(List< EventInfo > result)
	{//イベントインフォリスト
		_monsterLoaded = true;
        EventInfoGatsha.Clear();
		_eventInfoRaw = result;
		foreach(EventInfo eInfo in result)
		{
			// The first gear-lineup event with a usable Object4 wins; the break stops the search
			// there.
			if(eInfo.Type == gv.EventType.ExGearAddLineup)
			{
				string tempShopSef = eInfo.Object4;
				if(!string.IsNullOrEmpty(tempShopSef) && tempShopSef != "0")
				{
					_shopSef = tempShopSef;
					break;
				}
			}
		}

		StringBuilder build = new StringBuilder();
		build.AppendLine("<Gatsha event info list>");
		foreach(EventInfo eInfo in result)
		{
			build.AppendLine(eInfo.Type.ToString() + " id " + eInfo.Object1 + " time " + eInfo.LastTime.ToString());
			// Only GachaOpen events go into the list used for the open-gacha lookups.
			if(eInfo.Type == gv.EventType.GachaOpen)
			{
				EventInfoGatsha.Add(eInfo);
			}
		}
		GameHelper.Log(build.ToString());
	}

	public void onGetMonster(Monster result)
	{//モンスター都度取得
		_monsterLoaded = true;
	}
	/// <summary>
	/// Replaces the shared game data's monster list with the response.
	/// </summary>
	public void onGetMonsterList(List< Monster > result)
	{//モンスターリスト取得
		GameHelper.Log( "Get Monster List success." );
		
		Director.GameData.Monsters = result;
		
		_monsterLoaded = true;
	}
	/// <summary>
	/// Appends to _gatshaGetMonsters, which the draw coroutine cleared before sending, so the list
	/// holds only this draw.
	/// </summary>
	public void onDrawGacha( DrawGachaResponse response )
	{
		_monsterLoaded = true;
		foreach( Monster mon in response.GachaMonsters )
		{
			_gatshaGetMonsters.Add( mon );
		}
		foreach(Monster monster in _gatshaGetMonsters)
		{
			GameHelper.Log("monster id " + monster.Id );
		}
		GameHelper.Log( "draw gatsha success. monster cnt " + response.GachaMonsters.Length.ToString() );
	}
	
	/// <summary>
	/// A draw failure also ends the wait; the coroutine sees the stored error and stops at this
	/// step.
	/// </summary>
	public void onDrawGachaFailed( int errorCode )
	{
		_monsterLoaded = true;
		SetServerError((ErrorCode)errorCode );
		GameHelper.Log( "draw gatsha error id " + errorCode.ToString() );
	}

	/// <summary>
	/// Appends rather than replaces, so callers clear _gatshaInfoList before requesting when they
	/// want only the latest list.
	/// </summary>
	public void onGetGachaList( List<GachaInfo> result )
	{//ガチャ情報取得.
		foreach(GachaInfo info in result)
		{
			_gatshaInfoList.Add(info);
		}
		_monsterLoaded = true;
	}
	/// <summary>
	/// Replaces the list of the tab chosen by _gatshaNowType with a copy of the response; any other
	/// value stores nothing.
	/// </summary>
	public void onGetGachaMonsterList( List< Monster > result )
	{//ガチャのモンスター取得.
		switch(_gatshaNowType)
		{
		case UnderBtnIdType.Premium:
			_gatshaPreMonsters.Clear();
			foreach(Monster mon in result)
			{
				_gatshaPreMonsters.Add(mon);
			}
			break;
		case UnderBtnIdType.Friend:
			_gatshaFriMonsters.Clear();
			foreach(Monster mon in result)
			{
				_gatshaFriMonsters.Add(mon);
			}
			break;
		case UnderBtnIdType.Special:
			_gatshaSpMonsters.Clear();
			foreach(Monster mon in result)
			{
				_gatshaSpMonsters.Add(mon);
			}
			break;
		case UnderBtnIdType.Limited:
			_gatshaLimMonsters.Clear();
			foreach(Monster mon in result)
			{
				_gatshaLimMonsters.Add(mon);
			}
			break;
		case UnderBtnIdType.Raid:
			_gatshaRaidMonsters.Clear();
			foreach(Monster mon in result)
			{
				_gatshaRaidMonsters.Add(mon);
			}
			break;
		}
		_monsterLoaded = true;
	}
	public void onChangeMonsterFlag( ChangeMonsterFlagResponse response )
	{//モンスターフラグ変更.
		_monsterLoaded = true;
		GameHelper.Log( "change monster success.  " );
		
	}
	
	public void onChangeMonsterFlagFailed( int errorCode )
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
		GameHelper.Log( "change monster error id " + errorCode.ToString() );
	}

	/// <summary>
	/// Appends every item to ItemData and picks out the three ticket kinds. Only the premium ticket
	/// is reset beforehand, so the special and limited ticket fields keep an earlier item when this
	/// response lacks one.
	/// </summary>
	public void onGetItemList(List<GameItem> result)				///< アイテム.
	{
		GatshaTicketItem = null;
		foreach (GameItem item in result)
		{
			ItemData.Add( item );
			if(item.ItemId == Pluto.Model.Item.Id.GachaTicket)
			{
				GatshaTicketItem = item;
			}
			else if(item.ItemId == Pluto.Model.Item.Id.SpGachaTicket)
			{
				SpGatshaTicketItem = item;
			}

			// Checked in its own if rather than an else-if, so the limited ticket test runs for
			// every item.
			if(item.ItemId == Pluto.Model.Item.Id.LimitGachaTicket)
			{
				LimitGatshaTicketItem = item;
			}
		}
		
		_monsterLoaded = true;
	}

	/// <summary>
	/// Keeps only lineups named by exchange-lineup events, in the order given by each event's
	/// Object3. An empty response changes nothing and only ends the wait.
	/// </summary>
	public void onGetShopLineupList(List<ShopLineup> result)		///< ガチャ交換リスト.
	{
		if(result.Count <= 0)
		{
			_monsterLoaded = true;
			GameHelper.Log( "no shop lineup list " );
			return;
		}
		
		// The shop type is taken from the first entry, so the whole response is treated as gem or
		// gear by it alone.
		if(result[0].Type == gv.ShopType.ExchangeGem)
		{
			GameHelper.Log( "gem change lineup success.  " );
			
			List<EventInfo> tempInfoList = new List<EventInfo>();
			foreach( EventInfo info in _eventInfoRaw)
			{
				if(info.Type == gv.EventType.ExGemAddLineup)
				{
					tempInfoList.Add(info);
				}
			}
			// Ascending by Object3 read as an integer. For example, events with Object3 "3", "1",
			// "2" are used in the order 1, 2, 3, and a non-numeric value throws.
			tempInfoList.Sort((a, b) => int.Parse(a.Object3) - int.Parse(b.Object3));
			
			List<ShopLineup> tempShopList = new List<ShopLineup>();
			// For each event in order, every lineup with a matching MasterId is appended. Lineups
			// no event names are dropped, and a lineup named by two events appears twice.
			foreach(EventInfo info in tempInfoList)
			{
				foreach(ShopLineup lineup in result)
				{
					if(info.Object1 == lineup.MasterId)
					{
						tempShopList.Add(lineup);
					}
				}
			}
			_gemChangeLineupList = tempShopList;
		}
		else if(result[0].Type == gv.ShopType.ExchangeGear)
		{
			GameHelper.Log( "gear change lineup success.  " );
			
			List<EventInfo> tempInfoList = new List<EventInfo>();
			foreach( EventInfo info in _eventInfoRaw)
			{
				if(info.Type == gv.EventType.ExGearAddLineup)
				{
					tempInfoList.Add(info);
				}
			}
			tempInfoList.Sort((a, b) => int.Parse(a.Object3) - int.Parse(b.Object3));
			
			List<ShopLineup> tempShopList = new List<ShopLineup>();
			foreach(EventInfo info in tempInfoList)
			{
				foreach(ShopLineup lineup in result)
				{
					if(info.Object1 == lineup.MasterId)
					{
						tempShopList.Add(lineup);
					}
				}
			}
			_gearChangeLineupList = tempShopList;
		}
		_monsterLoaded = true;
	}

	/// <summary>
	/// Success only ends the wait; the coroutine refetches the lineup itself.
	/// </summary>
	public void onExchangeGear( ExchangeGearResponse response )		///< ギア交換.
	{
		_monsterLoaded = true;
		GameHelper.Log( "exchange gear success.  " );
		
	}
	
	public void onExchangeGearFailed( int errorCode )
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
		GameHelper.Log( "exchange gear error id " + errorCode.ToString() );
	}

	/// <summary>
	/// Success only ends the wait; the coroutine then refetches the gem lineup.
	/// </summary>
	public void onExchangeGem( ExchangeGemResponse response )		///< ジェム交換.
	{
		_monsterLoaded = true;
		GameHelper.Log( "exchange gem success.  " );
		
	}
	
	public void onExchangeGemFailed( int errorCode )
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
		GameHelper.Log( "exchange gem error id " + errorCode.ToString() );
	}

	/// <summary>
	/// Tutorial success only ends the wait.
	/// </summary>
	public void onTutorial( TutorialResponse response ) 			///< チュートリアル.
	{
		_monsterLoaded = true;
	}
	
	public void onTutorialFailed( int errorCode )					///< チュートリアル.
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
	}

	/// <summary>
	/// Decision success only ends the wait; the coroutine then sets _serverLoaded.
	/// </summary>
	public void onDecisionTutorialGacha( DecisionTutorialGachaResponse response )		///< チュートリアル.
	{
		_monsterLoaded = true;
	}
	
	/// <summary>
	/// Stores the error, which the decision coroutine passes to its state function to show the
	/// dialog.
	/// </summary>
	public void onDecisionTutorialGachaFailed( int errorCode )					///< チュートリアル.
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
	}


	/// <summary>
	/// The info check response is not used; it only lets step 0 of the loader finish.
	/// </summary>
	public void onCheckInfoEvent( CheckInfoEventResponse response )	///< 情報チェック.
	{
		_monsterLoaded = true;
	}
	/// <summary>
	/// Failure stores the error, so the loader stops before fetching events.
	/// </summary>
	public void onCheckInfoEventFailed( int errorCode )				///< 情報チェック失敗.
	{
		_monsterLoaded = true;
		SetServerError( (ErrorCode)errorCode );
	}
    #endregion
}
