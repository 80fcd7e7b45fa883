/*
 * Holds the friend menu's data and runs its server exchanges: the friend list, pending friend
 * requests, a searched user, the selected user's profile and leader stats, and the sort and filter
 * settings. Public action methods store the target user id, reset a completion flag and push a
 * phase-driven state function onto State. In phase 0, that state starts a coroutine that sends a
 * RequestHelper call and waits on the flag. The listener callbacks at the bottom store each
 * response and set the flag, or record a server error. The coroutine's callback then moves the
 * state to phase 2, which pulls it and hides the mask, or to phase 9, which waits on a dialog and
 * then retries or pulls. Successful accept, deny and remove actions push further states that
 * reload the lists, filter and sort them, and rebuild the NGUI grid cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Pluto.Menu;
using Pluto.Model;
using Pluto;
using Pluto.Network;
using Pluto.Network.DB;

/// <summary>
/// Implements each network listener interface so that RequestHelper calls given `this` report back
/// through the on... methods. The success handler of a check call issues the matching get call, so
/// every list load takes two round trips before its list handler sets the loaded flag.
/// </summary>
public class FriendMenuData : ScenePlutoBase, AcceptRequestFriendListener.IEventListener,
										 CheckFriendListener.IEventListener,
										 CheckRequestFriendListener.IEventListener,
										 DeniedRequestFriendListener.IEventListener,
										 KeepAliveListener.IEventListener,
										 RejectFriendListener.IEventListener,
										 RequestFriendListener.IEventListener,
										 SearchFriendListener.IEventListener,
										 IGetRequestFriendListListener,
										 IGetFriendListListener
{

	public enum FRIEND_SCENE_MODE
	{
		ToMain = 0,
// メインページへ
		Main,
// フレンドページ
		AfterMain,
// 戻りありフレンドページ
	}

	// 表示中のタブ (TabPosition): 0 がフレンド一覧
	public enum FRIEND_TAB_POSITION : long
	{
		/// <summary>
		/// The explicit 1 leaves 0 outside this enum, so a freshly created _tabPosition, whose
		/// default is 0, denotes the friend list.
		/// </summary>
		FRIEND_DETAIL = 1,
// フレンド詳細
		FRIEND_REQUEST,
// 申請通知一覧
		FRIEND_REQUEST_DETAIL,
// 申請通知の詳細
		FRIEND_ADD,
// フレンド検索
		FRIEND_ADD_RESULT,
// フレンド検索の結果
	}

	public enum SORT_MODE
	{
		/// <summary>
		/// Members run from 0 to 7 in this order. _sortFlagId stores the int, and SortFriendsBase
		/// and SortRequestFriendsBase cast it back, so reordering members changes which comparator
		/// a stored id picks.
		/// </summary>
		LOGIN = 0,
// ログイン
		LEVEL,
// レベル
		ATK,
// 攻撃力
		HP,
// HP
		USERRANG,
// 称号
		PARTYRANK,
// パーティーランク
		RARE,
// レアリティ
		SKILL,
		// スキル
	}

	/// <summary>
	/// Only Awake and this setter write _serverLoaded. Awake sets it true.
	/// </summary>
	public bool ServerLoaded
	{
		get { return _serverLoaded; }
		set{ _serverLoaded = value; }
	}

	/// <summary>
	/// FriendRequestLoading goes true when a request-list load starts and false when a state
	/// callback finishes it. _friendrequestLoaded is set by onGetRequestFriendList, and also by
	/// onRequestFriend and onRequestFriendFailed, because the friend-request send reuses that flag.
	/// </summary>
	public bool FriendRequestLoading
	{
		get{ return _friendrequestLoading; }
	}
	public bool FriendRequestLoaded
	{
		get{ return _friendrequestLoaded; }
	}
	/// <summary>
	/// _friendLoaded is set only by onGetFriendList, and is cleared by OnServerFriendConnector_ and
	/// RefreshFriendListCell. _friendLoading is cleared only in StateFriend_'s success callback.
	/// </summary>
	public bool FriendLoaded
	{
		get{ return _friendLoaded; }
	}
	public bool FriendLoading
	{
		get{ return _friendLoading; }
	}
	/// <summary>
	/// Holds a flag for the detail view, which is true at start. No method here reads or writes it
	/// apart from this property.
	/// </summary>
	public bool DetailUpdateFlag {
		get { return _detailUpdateFlag; }
		set { _detailUpdateFlag = value; }
	}
	/// <summary>
	/// Profile of the user shown in the detail view. FindFriendCheck fills these fields from the
	/// first search result. RequestFriend later sends long.Parse of InfoFriendUserID, so that value
	/// must be a numeric string.
	/// </summary>
	public string InfoFriendCode
	{
		get { return _infofriendCode;}
		set{ _infofriendCode = value; }
	}
	public string InfoFriendUserID
	{
		get { return _infofriendUserID;}
		set{ _infofriendUserID = value; }
	}
	public string InfoFriendName
	{
		get { return _infofriendName;}
		set{ _infofriendName = value; }
	}
	public string InfoFriendMessage
	{
		get { return _infofriendMessage;}
		set{ _infofriendMessage = value; }
	}
	public long InfoFriendLevel
	{
		get { return _infofriendLevelNum;}
		set{ _infofriendLevelNum = value; }
	}
	public long InfoFriendRank
	{
		get { return _infofriendRankNum;}
		set{ _infofriendRankNum = value; }
	}
	public bool InfoFriendIsFriend
	{
		get { return _infofriendIsFriend; }
		set{ _infofriendIsFriend = value; }
	}
	#region InfoFriend用リーダーデースデータ
	/// <summary>
	/// Leader monster data of the same user, also copied by FindFriendCheck. InfoLeaderType holds
	/// the search result's LeaderType cast to long.
	/// </summary>
	public string InfoLeaderMonsterModelId
	{
		get { return _infoleader_monster_model_id; }
		set{ _infoleader_monster_model_id = value; }
	}
	public string InfoLeaderName
	{
		get { return _infoleader_name; }
		set{ _infoleader_name = value; }
	}
	public long InfoLeaderLevel
	{
		get { return _infoleader_level; }
		set{ _infoleader_level = value; }
	}
	public long InfoLeaderType
	{
		get { return _infoleader_type; }
		set{ _infoleader_type = value; }
	}
	public long InfoLeaderRarity
	{
		get { return _infoleader_rarity; }
		set{ _infoleader_rarity = value; }
	}
	public long InfoLeaderMaxLevel
	{
		get { return _infoleader_maxlevel; }
		set{ _infoleader_maxlevel = value; }
	}
	public long InfoLeaderHp
	{
		get { return _infoleader_hp; }
		set{ _infoleader_hp = value; }
	}
	public long InfoLeaderAtk
	{
		get { return _infoleader_atk; }
		set{ _infoleader_atk = value; }
	}
	public long InfoLeaderCost
	{
		get { return _infoleader_cost; }
		set{ _infoleader_cost = value; }
	}
	public long InfoLeaderHpAdd
	{
		get { return _infoleader_hpadd; }
		set{ _infoleader_hpadd = value; }
	}
	public long InfoLeaderAtkAdd
	{
		get { return _infoleader_atkadd; }
		set{ _infoleader_atkadd = value; }
	}
	public long TabPosition
	{
		get { return _tabPosition;}
		set{ _tabPosition = value; }
	}
	public bool FirstViewFlag
	{
		get { return _firstViewFlag;}
		set{ _firstViewFlag = value; }
	}
	public string InfoLeaderAttackSkillId
	{
		get { return _infoleader_skill_id; }
		set{ _infoleader_skill_id = value; }
	}
	public string InfoLeaderAttackDescription
	{
		get { return _infoleader_skill_description; }
		set{ _infoleader_skill_description = value; }
	}
	public string Infoleader_tapskill_id
	{
		get { return _infoleader_tapskill_id; }
		set{ _infoleader_tapskill_id = value; }
	}

	public string Infoleader_LeaderSkillEffectValue
	{
		get { return _infoleader_LeaderSkillEffectValue; }
		set{ _infoleader_LeaderSkillEffectValue = value; }
	}
	#endregion

	/// <summary>
	/// Both flags start true. StateRequestFriend_ clears RequestFriendCountMaxViewFlag only when
	/// the FriendRequestList panel is inactive, right after it updates that panel's count label.
	/// The reload states set both flags back to true.
	/// </summary>
	public bool FriendCountMaxViewFlag
	{
		get{ return _friendCountMaxViewFlag; }
		set{ _friendCountMaxViewFlag = value; }
	}
	public bool RequestFriendCountMaxViewFlag
	{
		get{ return _requestFriendCountMaxViewFlag; }
		set{ _requestFriendCountMaxViewFlag = value; }
	}
	/// <summary>
	/// AcceptFriendRequest, DeniedFriendRequest and RemoveFriend each copy their id into
	/// _select_userid and send it, so set the matching id first. Accept and remove ids go through
	/// long.Parse, which throws on a non-numeric or null id. The deny id is sent as a string.
	/// </summary>
	public string AcceptRequestUserID
	{
		get { return _acept_userid; }
		set{ _acept_userid = value; }
	}
	public string DeniedRequestUserID
	{
		get { return _denied_userid; }
		set{ _denied_userid = value; }
	}
	public string RemoveFriendUserID
	{
		get { return _remove_userid; }
		set{ _remove_userid = value; }
	}
	public string AcceptRequestUserName
	{
		get { return _acept_name; }
		set{ _acept_name = value; }
	}
	public string DeniedRequestUserName
	{
		get { return _denied_name; }
		set{ _denied_name = value; }
	}
	public string SelectUserID
	{
		get { return _select_userid; }
		set{ _select_userid = value; }
	}
	/// <summary>
	/// Sent by CoroutineServerSearchFriend_, and copied into InfoFriendCode when a search finds
	/// someone.
	/// </summary>
	public string SearchFriendCode
	{
		get { return _search_friendcode; }
		set{ _search_friendcode = value; }
	}
	public bool SearchTxtUpdateFlag
	{
		get { return _searchTxtUpdateFlag; }
		set{ _searchTxtUpdateFlag = value; }
	}

	/// <summary>
	/// Raw lists as received. onGetRequestFriendList only appends to FriendRequestList.
	/// onGetFriendList clears and refills FriendList. onSearchFriend leaves exactly one entry in
	/// SearchFriendList.
	/// </summary>
	public List<RequestFriend> FriendRequestList
	{
		get { return _friendrquestList; }
		set{ _friendrquestList = value; }
	}
	public List<Friend> FriendList
	{
		get { return _friendList; }
		set{ _friendList = value; }
	}
	public List<OtherUser> SearchFriendList
	{
		get { return _searchFriendList; }
		set{ _searchFriendList = value; }
	}

	public bool SortInfoUpdateFlag {
		get { return _sortInfoUpdateFlag; }
		set { _sortInfoUpdateFlag = value; }
	}
	public bool SortOrderFlag {
		get { return _sortOrderFlag; }
		set { _sortOrderFlag = value; }
	}

	/// <summary>
	/// Five element filter flags, indexed by LeaderElement - 1, and nine tap-skill filter flags,
	/// indexed by TapSkillId - 1. A false entry drops matching users when the sorted lists are
	/// rebuilt.
	/// </summary>
	public List<bool> SortElementFlag {
		get { return _sortElementFlag; }
		set { _sortElementFlag = value; }
	}

	public List<bool> SortTapFlag {
		get { return _sortTapFlag; }
		set { _sortTapFlag = value; }
	}
	public int SortFlagId {
		get { return _sortFlagId; }
		set { _sortFlagId = value; }
	}

	public bool SortUpdateFlag {
		get { return _sortUpdateFlag; }
		set { _sortUpdateFlag = value; }
	}

	/// <summary>
	/// A second set of sort settings, reset together with the live set by SortParamInit and
	/// SortSelectAll. The sort methods in this class read only the non-dummy fields.
	/// </summary>
	public bool SortOrderFlagDummy {
		get { return _sortOrderFlagDummy; }
		set { _sortOrderFlagDummy = value; }
	}

	public List<bool> SortElementFlagDummy {
		get { return _sortElementFlagDummy; }
		set { _sortElementFlagDummy = value; }
	}

	public List<bool> SortTapFlagDummy {
		get { return _sortTapFlagDummy; }
		set { _sortTapFlagDummy = value; }
	}
	public int SortFlagIdDummy {
		get { return _sortFlagIdDummy; }
		set { _sortFlagIdDummy = value; }
	}

	public bool SortRequestModeFlag {
		get { return _sort_requestmode; }
		set { _sort_requestmode = value; }
	}

	public bool SortSelectAllFlag {
		get { return _sortSelectAllFlag; }
		set { _sortSelectAllFlag = value; }
	}
	/// <summary>
	/// Filtered and reordered views over the raw lists. They hold the same objects, and
	/// SortRequestFriendsBase and SortFriendsBase rebuild them from scratch on every sort.
	/// </summary>
	public List<RequestFriend> SortFriendRequestList {
		get { return _sortFriendRequestList; }
		set { _sortFriendRequestList = value; }
	}
	public List<Friend> SortFriendList {
		get { return _sortFriendList; }
		set { _sortFriendList = value; }
	}

	/// ソート処理用変数宣言
	bool _sortOrderFlag = true; //昇り・降りフラグ
	/// <summary>
	/// Both lists start empty. Start calls SortParamInit, which fills them with 5 and 9 true
	/// entries, so sorting before Start would index an empty list and throw.
	/// </summary>
	List<bool> _sortElementFlag = new List<bool>();
	List<bool> _sortTapFlag = new List<bool>();
	// ソート処理（ダミー）用変数宣言
	bool _sortOrderFlagDummy = true; //昇り・降りフラグ
	List<bool> _sortElementFlagDummy = new List<bool>();
	List<bool> _sortTapFlagDummy = new List<bool>();

	/// <summary>
	/// Recomputed by SortSelectAllCheck from the two filter lists.
	/// </summary>
	bool _sortSelectAllFlag = true;         // 全選択
	bool _sort_requestmode = true;
	int _sortFlagId = (int)SORT_MODE.LOGIN; //ソート基準値
	int _sortFlagIdDummy = (int)SORT_MODE.LOGIN; //ソート基準値（ダミー用）

	/// <summary>
	/// StaterReloadFriendListRemove_ sets this flag just before it re-sorts after a removal. No
	/// method in this class clears it.
	/// </summary>
	public bool NoResetPositionFlg {
		get{ return _noResetPositionFlg;}
		set{ _noResetPositionFlg = value; }
	}

// server state
	public GameObject _maskLayer;               // マスクレイヤー
	private bool _serverLoaded = true;
	/// <summary>
	/// Scene controller that every load uses to show and hide the loading indicator. Phases 3 and 4
	/// of each state poll its dialog and error-dealing state, so it must be assigned in the
	/// inspector.
	/// </summary>
	[SerializeField]
	private SceneFriendMenu _sceneBase = null;

// detail data
	private bool _detailUpdateFlag = true;                 // 詳細情報取得
// 現在選択しているフレンドのコード
	private string _infofriendCode;
	private string _infofriendUserID;
	private string _infofriendName;
	private string _infofriendMessage;
	private long _infofriendLevelNum;
	private long _infofriendRankNum;
	private bool _infofriendIsFriend;
// friend data
	// current friend info Leader_dataegu
	private string _infoleader_monster_model_id;
	private string _infoleader_name;
	private long _infoleader_level;
	private long _infoleader_type;
	private long _infoleader_rarity;
	private long _infoleader_maxlevel;
	private long _infoleader_hp;
	private long _infoleader_atk;
	private long _infoleader_cost;
	private long _infoleader_hpadd;
	private long _infoleader_atkadd;
	private string _infoleader_skill_id;
	private string _infoleader_skill_description;
	private string _infoleader_tapskill_id;
	private string _infoleader_LeaderSkillEffectValue;

// accept data
	private string _acept_userid;
	private string _denied_userid;
	private string _acept_name;
	private string _denied_name;

// reject data
	private string _remove_userid;

// common data
	private string _select_userid;

// search data
	private bool _searchTxtUpdateFlag;
	private bool _firstViewFlag;
	private bool _requestFriendCountMaxViewFlag = true;
	private bool _friendCountMaxViewFlag = true;
	/// <summary>
	/// Found by name in Awake and refreshed whenever DestroyListGridChildren clears that grid.
	/// SortRequestFriends checks it for null. RefreshRequestFriendListCellAccept and
	/// RefreshRequestFriendListCellDenied call GetComponent on it directly, so the grid must exist
	/// by then.
	/// </summary>
	private GameObject _friendRequestListGrid;
	// detail data
	private string _search_friendcode;

	private List<RequestFriend> _friendrquestList = new List<RequestFriend>();
	private List<Friend> _friendList = new List<Friend>();
	private List<RequestFriend> _sortFriendRequestList = new List<RequestFriend>();
	private List<Friend> _sortFriendList = new List<Friend>();
	private List<OtherUser> _searchFriendList = new List<OtherUser>();

	/// <summary>
	/// Completion flags that the coroutines' wait predicates read. Each load method sets the
	/// loading flag true and the loaded flag false before pushing its state.
	/// </summary>
	private bool _friendrequestLoading;
	private bool _friendrequestLoaded;
	private bool _friendLoaded;
	private bool _friendLoading;
	private bool _sortUpdateFlag;

	private bool _sortInfoUpdateFlag;
	/// <summary>
	/// The action methods reset _isRejectFried, _isDeniedFrind and _isnAcceptdFrind. Both the
	/// success and the failed listener set them true, so a wait ends either way. onSearchFriend
	/// sets _isSearchFrind, and so do the not-found and self branches of the search callback.
	/// </summary>
	private bool _isRejectFried;
	private bool _isDeniedFrind;
	private bool _isnAcceptdFrind = false;
	private bool _isSearchFrind;
	/// <summary>
	/// Exit target read in StateExitFriend_ phase 2: 0 goes home, any other value goes to my page.
	/// </summary>
	private long _tabPosition;
	private int _backMode;
	/// <summary>
	/// Written by setDialog. Phase 9 of every state reads it to choose between retrying from phase
	/// 0 and pulling.
	/// </summary>
	private bool _isDialogError;

	// 再リスト化したときの現在地バグ対策
	private bool _noResetPositionFlg;

	/// <summary>
	/// Exit handshake. StateExitFriend_ raises the start flag on its first tick. While the flag is
	/// up, each onGetRequestFriendList call sets the finished flag. Only OnServerFriendConnector_
	/// lowers both flags.
	/// </summary>
	private bool m_isExitKeepAliveStart;
	private bool m_isExitKeepAliveFinished;
	
// Unity message
	protected override void Awake ()
	{
		_serverLoaded = true;
		// If the grid is not in the scene yet, the field stays null until DestroyListGridChildren
		// finds an object with this name.
		_friendRequestListGrid = GameObject.Find ("FriendRequestListGrid");
	}

	/// <summary>
	/// Builds the filter lists and default sort key. The sort methods index those lists, so they
	/// must not run before this.
	/// </summary>
	protected override void Start ()
	{
		//　ソート項目初期化
		SortParamInit ();
	}
	/// <summary>
	/// A null sound name is ignored. Any other name is played through Director.SoundManager.
	/// </summary>
	public void SePlay (string se) {
		if (se == null) {
			return;
		}
		Director.SoundManager.Play (se, 1.0f, 1.0f);
	}
	/// <summary>
	/// Scales obj from 0.9 back to 1 over 0.3 seconds with ease-in, and raises the input mask. The
	/// mask stays up until something calls SetMaskDisp(false), and the tween is returned so the
	/// caller can hook its end.
	/// </summary>
	public TweenScale SetBtnClickAnime (GameObject obj) {
		var anim = TweenScale.Begin (obj, 0.3F, Vector3.one);
		anim.from = new Vector3 (0.9f, 0.9f, 1f);
		anim.method = UITweener.Method.EaseIn;
		SetMaskDisp (true);
		return anim;
	}
	/// <summary>
	/// _maskLayer must be assigned. Every state calls this with true on each tick and with false
	/// when it pulls.
	/// </summary>
	public void SetMaskDisp (bool flag) {
		_maskLayer.SetActive (flag);
	}
	/// <summary>
	/// With isError false, it sets the shared _dialog's id and optional message arguments, turns on
	/// its No button, and pushes StateDialog. With isError true, the name and arguments are not
	/// used and StateConnectionError is pushed. In both cases the flag is kept for phase 9, where a
	/// Yes answer either restarts the request from phase 0 or ends the state.
	/// </summary>
	public void setDialog (string dialogName, string[] args, bool isError = false) {
		_isDialogError = isError;
		if (!isError) {
			_dialog.Id = dialogName;
			_dialog.NoBtnDisp = false;
			if (args != null) {
				_dialog.SetMessageArgs (args);
			}
			State.Push (StateDialog);
			State.Extra = _dialog;
		}else {
			State.Push (StateConnectionError);
		}
	}

	/// <summary>
	/// Starts a pending-request load. It marks the load as loading and not loaded so the wait in
	/// CoroutineServerFriendRequestList_ holds until onGetRequestFriendList, shows the loading
	/// indicator, and pushes StateRequestFriend_. It does not clear FriendRequestList;
	/// RefreshRequestFriendListCell does that before calling here.
	/// </summary>
	public void OnServerRequestFriendConnector_ ()
	{
		GameHelper.Log ("OnServerRequestFriendConnector_");
		_friendrequestLoading = true;
		_friendrequestLoaded = false;
		_sceneBase.SetLoadActive();
		State.Push (StateRequestFriend_);
	}

	/// <summary>
	/// Starts a friend-list load. It also lowers both exit keep-alive flags, so request-list
	/// responses stop counting as exit keep-alive completion after this call.
	/// </summary>
	public void OnServerFriendConnector_ ()
	{
		GameHelper.Log ("OnServerFriendConnector_");
		m_isExitKeepAliveFinished = false;
		m_isExitKeepAliveStart = false;
		_friendLoading = true;
		_friendLoaded = false;
		_sceneBase.SetLoadActive();
		State.Push (StateFriend_);
	}

	/// <summary>
	/// Reads _acept_userid, so AcceptRequestUserID must be set first. The request list and its grid
	/// are emptied before the call because StaterReloadFriendRequestListAccept_ reloads them
	/// afterwards, and onGetRequestFriendList only appends.
	/// </summary>
	public void AcceptFriendRequest ()
	{
		_select_userid = _acept_userid;
		_isnAcceptdFrind = false;
		_friendrquestList.Clear ();
		_friendrequestLoaded = false;
		_friendrequestLoading = true;
		_sceneBase.SetLoadActive();
		DestroyListGridChildren ("FriendRequestListGrid");
		State.Push (StaterAcceptFriendRequestList_);
	}

	/// <summary>
	/// Mirror of AcceptFriendRequest for a single deny. It reads _denied_userid and ends in
	/// StaterReloadFriendRequestListDenied_.
	/// </summary>
	public void DeniedFriendRequest ()
	{
		_select_userid = _denied_userid;
		_isDeniedFrind = false;
		_friendrquestList.Clear ();
		_friendrequestLoaded = false;
		_friendrequestLoading = true;
		_sceneBase.SetLoadActive();
		DestroyListGridChildren ("FriendRequestListGrid");
		State.Push (StaterDeniedFriendRequestList_);
	}

	/// <summary>
	/// Called from the deny state's success callback, or after its plain notice dialog. The pushed
	/// state reloads the pending list and rebuilds its cells.
	/// </summary>
	public void RefreshFriendListDenied ()
	{
		State.Push (StaterReloadFriendRequestListDenied_);
	}

	/// <summary>
	/// Sends _remove_userid. Unlike accept and deny, no list is touched here;
	/// RefreshFriendListRemove clears the friend list only after the server confirms.
	/// </summary>
	public void RemoveFriend ()
	{
		
		_select_userid = _remove_userid;
		_isRejectFried = false;
		State.Push (StaterRemoveFriend_);
	}

	/// <summary>
	/// Unlike a single deny, _friendrquestList is kept intact because
	/// CoroutineServerALLRemoveFriendList_ builds its id list from it. Only the grid cells are
	/// destroyed here, and the list is emptied once the server accepts.
	/// </summary>
	public void AllDeniedFriendRequest ()
	{
		_isDeniedFrind = false;
		_friendrequestLoaded = false;
		_friendrequestLoading = true;
		_sceneBase.SetLoadActive();
		DestroyListGridChildren ("FriendRequestListGrid");
		State.Push (StaterAllDeniedFriendList_);
	}

	/// <summary>
	/// Pushed from the accept state's success callback, or after a plain notice. The pushed state
	/// reloads pending requests and then chains the friend-list reload.
	/// </summary>
	public void RefreshFriendListAccept ()
	{
		GameHelper.Log ("RefreshFriendListAccept");
		State.Push (StaterReloadFriendRequestListAccept_);
	}

	/// <summary>
	/// Runs after a confirmed removal. It empties FriendList and pushes the reload state, which
	/// re-sorts, redraws and then starts one more full friend-list load.
	/// </summary>
	public void RefreshFriendListRemove ()
	{
		_friendList.Clear ();
		State.Push (StaterReloadFriendListRemove_);
	}

	/// <summary>
	/// Sends SearchFriendCode. The mask raised here is dropped by onSearchFriend on success, or
	/// when the search state pulls.
	/// </summary>
	public void SearchFriend ()
	{
		_isSearchFrind = false;
		SetMaskDisp (true);
		State.Push (StaterSearchFriend_);
	}

	/// <summary>
	/// Sends a friend request to InfoFriendUserID, which FindFriendCheck set from the last search
	/// result.
	/// </summary>
	public void RequestFriend ()
	{
		GameHelper.Log ("申請開始");
		State.Push (StaterSearchRequestFriend_);
	}

	public void ExitFriend2Home ()
	{
		_backMode = 0;
		State.Push (StateExitFriend_);
	}

	public void ExitFriend2Mypage()
	{
		_backMode = 1;
		State.Push(StateExitFriend_);
	}

	/// <summary>
	/// Exit state. It sends a keep-alive, waits until the pending-request list that onKeepAlive
	/// asks for has arrived, and then sets the menu's root_id to home or my page. A failure shows
	/// the connection dialog, and Yes restarts from phase 0.
	/// </summary>
	private StateStack.Result StateExitFriend_()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);

		// State.Begin marks the first tick after the push. Raising the start flag here lets
		// onGetRequestFriendList, reached through onKeepAlive, mark the keep-alive finished.
		if (State.Begin)
		{
			m_isExitKeepAliveStart = true;
		}

		switch (State.Phase)
		{
			case 0:
				State.Phase = 1;
				ClearServerError (false);
				// The coroutine's wait ends on completion or on a recorded error. Error_None moves
				// to phase 3, which checks the finished flag before going on. Any other code shows
				// the retrying connection dialog.
				StartCoroutine(CoroutineServerKeepAlive_(r =>
				{
					if (r == ErrorCode.Error_None)
					{
						State.Phase = 3;
					}
					else
					{
						State.Phase = 9;
						setDialog("ConnectionError", null, true);
					}
				}));
				break;

			case 1:
				break;

			case 2:
				State.Pull();
				SetMaskDisp(false);

                // The object named FriendMenu must carry SceneFriendMenu. The state has already
                // pulled, so root_id is the only hand-off to the menu.
                SceneFriendMenu menu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
                if (_backMode == 0)
				{
					menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_HOME;
				}
				else
				{
					menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_MYPAGE;
				}
                break;

			case 3:
				// Normally already true when phase 3 is reached, because the wait ends as soon as
				// the finished flag rises. The state stays here until the flag is set.
				if (m_isExitKeepAliveFinished)
				{
					State.Phase = 2;
				}
				break;

			case 9:
				if (_dialog.Result == DialogCommon.Results.Yes)
				{
					if (_isDialogError) {
						State.Phase = 0;
					} else {
						State.Pull ();
						SetMaskDisp (false);
					}
				}
				break;
		}

		return result;
	}

	/// <summary>
	/// Sends keepAlive. onKeepAlive then requests the pending list, and the wait holds until
	/// onGetRequestFriendList sets m_isExitKeepAliveFinished or a failure records a server error.
	/// That response is also appended to FriendRequestList.
	/// </summary>
	IEnumerator CoroutineServerKeepAlive_ (Action<ErrorCode> callback)
	{
		ClearServerError (true);
		GameHelper.Log ("CoroutineServerKeepAlive_");

		RequestHelper.keepAlive(this);

		yield return StartCoroutine (CoroutineTimeOut (() => !m_isExitKeepAliveFinished && !HasServerError()));

		callback (ServerError);
	}

	/// <summary>
	/// Pending-request load. Phase 0 starts it, 1 idles while the coroutine runs, and 2 pulls.
	/// Phases 3 and 4 wait for a scene dialog to open and close, then route by its error dealing:
	/// Retry and Warning restart at 0, and Reboot or higher parks the state at the idle phase 1.
	/// Phase 9 acts once the setDialog dialog returns Yes. Every state below follows this layout.
	/// </summary>
	private StateStack.Result StateRequestFriend_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);

		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerFriendRequestList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					// Sorting runs only when something arrived, and SortRequestFriends also
					// rebuilds the grid cells.
					if (0 < (_friendrquestList.Count)) {
						SortRequestFriends ();
					}
					GameObject obj = _sceneBase.transform.FindChild("FriendRequestList").gameObject;
					// When the FriendRequestList panel is active, the max-count view flag is
					// re-armed. When it is inactive, the count label under MainContent is
					// refreshed now and the flag is cleared. Each FindChild step must match the
					// scene hierarchy, or the chain throws.
					if (obj.activeSelf) {
						_requestFriendCountMaxViewFlag =true;
					}else {
						FriendRequestListUI cs = obj.transform.FindChild("MainContent").FindChild("FriendRequestListFrame").FindChild("FriendRequestListNum").GetComponent<FriendRequestListUI>();
						cs.NumUpdate();
						_requestFriendCountMaxViewFlag =false;
					}
					_friendrequestLoading = false;
					_sceneBase.SetLoadDeactivate();
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			// Every branch also requires GetDialogEnd, so nothing changes until the dialog closes.
			// The >= test depends on the order of ErrorDealings members. Only the Retry branch
			// re-shows the loading indicator.
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				_sceneBase.SetLoadActive();
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}

		return result;
	}

	/// <summary>
	/// Friend-list load with the same phase layout as StateRequestFriend_. Sorting waits until
	/// phase 2 instead of running in the callback.
	/// </summary>
	private StateStack.Result StateFriend_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);

		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerFriendList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					_friendLoading = false;
					_sceneBase.SetLoadDeactivate();
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			// SortFriends also destroys and regenerates the in-game friend grid. With an empty
			// list the old cells are left alone here.
			if (0 < (_friendList.Count)) {
				SortFriends ();
			} 
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Accept state. It sends long.Parse(_acept_userid) and, on success, chains the pending-list
	/// reload. Phases 5 to 8 are plain dialog waits, and phase 8 also sends the menu home.
	/// </summary>
	private StateStack.Result StaterAcceptFriendRequestList_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			// A missing user and any unlisted code use the retrying error dialog, so Yes resends
			// the accept. Already-friends and a full list on either side are plain notices. After
			// such a notice, phase 9 pulls and still reloads the pending list.
			StartCoroutine(CoroutineServerAcceptFriendRequestList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log("リクエスト承諾処理終了");
					// Pushes the reload state while this state waits at phase 2, where it pulls
					// itself.
					RefreshFriendListAccept();
				} else if (r == ErrorCode.Error_User_Not_Exist) {
					State.Phase = 9;
					setDialog("FriendNotFound", null, true);
				} else if (r == ErrorCode.Error_It_Is_Already_Friends) {
					State.Phase = 9;
					setDialog("ShakeFriendAlready", null, false);
				} else if (r == ErrorCode.Error_Friends_Of_The_Opponent_Is_Full) {
					State.Phase = 9;
					setDialog("ShakeFriendPartnerMax", null, false);
				} else if (r == ErrorCode.Error_Friend_Of_His_Is_Full) {
					State.Phase = 9;
					setDialog("ShakeFriendMyMax", null, false);
				} else {
					State.Phase = 9;
					setDialog("FriendAcceptFailure", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		// Phases 5 to 8 each wait for a scene dialog to open and then to close before pulling.
		case 5:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
			}
			break;
			
		case 7:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 8;
			}
			break;
			
		case 8:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
				SceneFriendMenu menu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_HOME;
			}
			break;
			
		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
					RefreshFriendListAccept ();
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Reloads pending requests after an accept. It re-filters them, replaces the cells and,
	/// through RefreshRequestFriendListCellAccept, pushes StaterAcceptFriendList_ to reload friends
	/// as well.
	/// </summary>
	private StateStack.Result StaterReloadFriendRequestListAccept_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			// AcceptFriendRequest cleared _friendrequestLoaded, so this wait holds until the new
			// list arrives.
			StartCoroutine(CoroutineServerFriendRequestList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log ("リクエストフレンド再読み込み");
					// SortRequestFriendsBase only rebuilds the sorted list and leaves the grid
					// untouched. The next call replaces the cells and chains the friend-list
					// reload.
					SortRequestFriendsBase ();
					RefreshRequestFriendListCellAccept ();
					_friendrequestLoading = false;
					_sceneBase.SetLoadDeactivate();
					_friendCountMaxViewFlag = true;
					_requestFriendCountMaxViewFlag = true;
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				_sceneBase.SetLoadActive();
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	// フレンドリストの再読み込み(リクエスト承諾後)
	private StateStack.Result StaterAcceptFriendList_ ()
	{
		// Last link of the accept chain. It reloads the friend list so the new friend is included,
		// rebuilds the sorted friend list, and closes the acceptance confirmation warning.
		// FriendList was emptied by RefreshRequestFriendListCellAccept just before this state was
		// pushed.
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerFriendList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log ("フレンドリスト再読み込み処理終了");
					// Only the sorted friend list is rebuilt here; this state does not regenerate
					// the friend grid cells.
					SortFriendsBase();
					_friendrequestLoading = false;
					_sceneBase.SetLoadDeactivate();
					_friendCountMaxViewFlag =true;
					_requestFriendCountMaxViewFlag = true;
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			{
				// The warning closes only after both the pending list and the friend list have
				// reloaded.
				GameObject obj2 = GameObject.Find ("FriendMenu");
				SceneFriendMenu cs = obj2.GetComponent<SceneFriendMenu>();
				cs.WarningDisp (false, "WarningFriendAgreementConfirm", string.Empty);
			}
			SetMaskDisp(false);
			State.Pull();
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				_sceneBase.SetLoadActive();
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Deny state. It sends _denied_userid and, on success, chains
	/// StaterReloadFriendRequestListDenied_. Phase 6 waits for a dialog to close, and then the menu
	/// returns home.
	/// </summary>
	private StateStack.Result StaterDeniedFriendRequestList_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			// Error_Not_Been_Request_Friend shows a plain notice, after which the pending list is
			// reloaded anyway. Any other failure shows the same message as a retrying error
			// dialog.
			StartCoroutine(CoroutineServerDeniedFriendRequestList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log("リクエスト拒否処理終了");
					RefreshFriendListDenied();
				} else if (r == ErrorCode.Error_Not_Been_Request_Friend) {
					State.Phase = 9;
					setDialog("FriendRejectFailure", null, false);
				} else {
					State.Phase = 9;
					setDialog("FriendRejectFailure", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		case 5:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
				SceneFriendMenu menu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_HOME;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
					RefreshFriendListDenied ();
				}
			}
			break;
		}
		
		return result;
	}

	// フレンドリストの再読み込み(リクエスト拒否後)
	private StateStack.Result StaterReloadFriendRequestListDenied_ ()
	{
		// Reloads pending requests after a deny, re-filters them, and hands off to
		// RefreshRequestFriendListCellDenied, which replaces the cells and closes the reject
		// warning.
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerFriendRequestList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log ("リクエストリスト再読み込み処理終了-拒否");
					SortRequestFriendsBase ();
					RefreshRequestFriendListCellDenied ();
					_friendrequestLoading = false;
					_sceneBase.SetLoadDeactivate();
					_friendCountMaxViewFlag = true;
					_requestFriendCountMaxViewFlag = true;
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				_sceneBase.SetLoadActive();
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Remove state. It sends long.Parse(_remove_userid) and, on success, pushes
	/// StaterReloadFriendListRemove_. Error_Not_A_Friend is a plain notice that ends the state, and
	/// other failures offer a retry.
	/// </summary>
	private StateStack.Result StaterRemoveFriend_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerRemoveFriendList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					GameHelper.Log("フレンド解除処理終了");
					RefreshFriendListRemove();
				} else if (r == ErrorCode.Error_Not_A_Friend) {
					State.Phase = 9;
					setDialog("FriendCancelFailure", null, false);
				} else {
					State.Phase = 9;
					setDialog("FriendCancelFailure", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		case 5:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	// フレンドリストの再読み込み(フレンド解除後)
	private StateStack.Result StaterReloadFriendListRemove_ ()
	{

		// Reloads friends after a removal. Its wait reads _friendLoaded, which this path does not
		// clear beforehand. On success it sets the menu to my page, re-sorts and redraws, and then
		// starts one more load through RefreshFriendListCell.
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerFriendList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					_friendCountMaxViewFlag = true;
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		// The order is: send the menu to my page and close the remove warning; flag the position
		// to be kept and sort, which rebuilds the cells; pull; then call RefreshFriendListCell,
		// which empties FriendList and pushes a fresh StateFriend_.
		case 2:
			{
				GameObject obj2 = GameObject.Find ("FriendMenu");
				SceneFriendMenu menu = obj2.GetComponent<SceneFriendMenu>();
				menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_MYPAGE;
				menu.WarningDisp (false, "WarningFriendRemoveConfirm", string.Empty);
			}
			SetMaskDisp(false);
			NoResetPositionFlg = true;
			SortFriends();
			State.Pull();
			RefreshFriendListCell();
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	// リクエスト申請
	private StateStack.Result StaterSearchRequestFriend_ ()
	{
		
		// Friend-request send state. On success it simply pulls; onRequestFriend has already shown
		// the sent-request warning.
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			// A missing user and any unlisted code use the retrying error dialog. Already friends,
			// a full list on either side, a full inbox on the other side, and an already-sent
			// request are notices that end the state on Yes.
			StartCoroutine(CoroutineServerSearchRequestFriend_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
				} else if (r == ErrorCode.Error_User_Not_Exist) {
					State.Phase = 9;
					setDialog("FriendNotFound", null, true);
				} else if (r == ErrorCode.Error_It_Is_Already_Friends) {
					State.Phase = 9;
					setDialog("ShakeFriendAlready", null, false);
				} else if (r == ErrorCode.Error_Friends_Of_The_Opponent_Is_Full) {
					State.Phase = 9;
					setDialog("ShakeFriendPartnerMax", null, false);
				} else if (r == ErrorCode.Error_Friend_Of_His_Is_Full) {
					State.Phase = 9;
					setDialog("ShakeFriendMyMax", null, false);
				} else if (r == ErrorCode.Error_Friend_Request_To_The_Opponent_Is_Full) {
					State.Phase = 9;
					setDialog("FriendMaxRequestFailure", null, false);
				} else if (r == ErrorCode.Error_It_Is_Already_Request_Friends) {
					State.Phase = 9;
					setDialog("FriendRequestAlready", null, false);
				} else {
					State.Phase = 9;
					setDialog("FriendSendRequestFailure", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		case 5:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
			}
			break;

		case 7:
			if (_sceneBase.GetDialogOpenEnd())
			{
				State.Phase = 8;
			}
			break;
			
		case 8:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
				SceneFriendMenu menu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
				menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_HOME;
			}
			break;
			
		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	// フレンド発見時の検査
	private StateStack.Result StaterSearchFriend_ ()
	{
		
		// Search state. A hit fills the profile fields and opens the search result page. A miss or
		// a search for oneself clears the input box and shows a notice, and other codes offer a
		// retry.
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine(CoroutineServerSearchFriend_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					// FindFriendCheck reads index 0, so it runs only when the search returned
					// someone.
					if (0 < (_searchFriendList.Count)) {
						FindFriendCheck();
						GameHelper.Log ("検索終了");
					}
				} else if (r == ErrorCode.Error_User_Not_Exist) {
					// Clears the results and the input box, raises _searchTxtUpdateFlag so the
					// text gets redrawn, and sets _isSearchFrind, then shows a notice that ends
					// the state on Yes.
					_searchFriendList.Clear();
					GameObject go = GameObject.Find("InputFriendID");
					var cb = go.GetComponent<UIInput>();
					cb.value = String.Empty;
					_searchTxtUpdateFlag = true;
					_isSearchFrind = true;
					State.Phase = 9;
					setDialog("FriendNotFound", null, false);
				} else if (r == ErrorCode.Error_He_Has_Been_Selected) {//自分は弾く
					GameObject go = GameObject.Find("InputFriendID");
					var cb = go.GetComponent<UIInput>();
					cb.value = String.Empty;
					_searchTxtUpdateFlag = true;
					_isSearchFrind = true;
					State.Phase = 9;
					setDialog("FriendSearchSelf", null, false);
				} else {
					State.Phase = 9;
					setDialog("ConnectionError", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		case 5:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Deny-all state. It sends every pending requester's id at once. On success it empties both
	/// request lists locally instead of reloading them, and closes the reject-all warning in phase
	/// 2.
	/// </summary>
	private StateStack.Result StaterAllDeniedFriendList_ ()
	{
		var result = StateStack.Result.Yield;
		SetMaskDisp(true);
		
		switch (State.Phase) {
		case 0:
			State.Phase = 1;
			ClearServerError(false);
			StartCoroutine (CoroutineServerALLRemoveFriendList_(r => {
				if (r == ErrorCode.Error_None) {
					State.Phase = 2;
					// The server has denied all pending requests, so the lists are cleared here
					// and the load is marked finished without another round trip.
					_sortFriendRequestList.Clear();
					_friendrquestList.Clear();
					_friendrequestLoaded = true;
					_friendrequestLoading = false;
					_sceneBase.SetLoadDeactivate();
				} else if (r == ErrorCode.Error_Not_A_Friend) {
					State.Phase = 9;
					setDialog("FriendRejectFailure", null, false);
				} else {
					State.Phase = 9;
					setDialog("FriendRejectFailure", null, true);
				}
			}));
			break;

		case 1:
			break;

		case 2:
			State.Pull();
			SetMaskDisp(false);
			{
				GameObject obj2 = GameObject.Find ("FriendMenu");
				SceneFriendMenu cs = obj2.GetComponent<SceneFriendMenu>();
				cs.WarningDisp (false, "WarningAllRequestRejectConfirm", string.Empty);
			}
			break;
			
		case 3:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 4;
			}
			break;
			
		case 4:
			if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Retry) {
				State.Phase = 0;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() >= ErrorDealings.Reboot) {
				State.Phase = 1;
			}else if (_sceneBase.GetDialogEnd() && _sceneBase.GetMainBaseErrorDealing() == ErrorDealings.Warning) {
				State.Phase = 0;
			}
			break;
			
		case 5:
			if (_sceneBase.GetDialogOpenEnd()){
				State.Phase = 6;
			}
			break;
			
		case 6:
			if (_sceneBase.GetDialogEnd()){
				State.Pull();
				SetMaskDisp(false);
			}
			break;

		case 9:
			if (_dialog.Result == DialogCommon.Results.Yes) {
				if (_isDialogError) {
					State.Phase = 0;
				} else {
					State.Pull ();
					SetMaskDisp (false);
					// After a plain notice, the pending list is reloaded from the server, since it
					// was left as it was when the call was refused.
					RefreshRequestFriendListCell ();
				}
			}
			break;
		}
		
		return result;
	}

	// リクエストフレンドの再表示(承諾後)
	public void RefreshRequestFriendListCellAccept ()
	{
		// Replaces the pending-request cells, empties FriendList, and pushes
		// StaterAcceptFriendList_ on _stateStack to reload friends. _friendRequestListGrid must
		// already hold the grid.
		DestroyListGridChildren("FriendRequestListGrid");

		GenerateFriendRequestList task = null;
		task = _friendRequestListGrid.GetComponent<GenerateFriendRequestList>();
		task.CreateCell();
		_friendList.Clear();
		// フレンドリストの再読み込み
		_stateStack.Push(StaterAcceptFriendList_);
	}

	// リクエストフレンドの再表示(拒否後)
	public void RefreshRequestFriendListCellDenied ()
	{
		// Replaces the pending-request cells and closes the reject confirmation warning. This is
		// the end of the deny chain.
		DestroyListGridChildren("FriendRequestListGrid");

		GenerateFriendRequestList task = null;
		task = _friendRequestListGrid.GetComponent<GenerateFriendRequestList>();
		task.CreateCell();
		GameObject obj2 = GameObject.Find ("FriendMenu");
		SceneFriendMenu cs = obj2.GetComponent<SceneFriendMenu>();
		cs.WarningDisp (false, "WarningFriendRejectConfirm", string.Empty);
	}

	// リクエストフレンドの再表示
	public void RefreshRequestFriendListCell ()
	{
		// Empties the pending list and restarts a full load through
		// OnServerRequestFriendConnector_, which sets the same loading flags again.
		GameHelper.Log ("RefreshRequestFriendListCell");
		_friendrequestLoading = true;
		_friendrequestLoaded = false;
		_friendrquestList.Clear ();
		_sceneBase.SetLoadActive();
		OnServerRequestFriendConnector_ ();
	}

	// フレンドリストの再表示(解除後)
	public void RefreshFriendListCell ()
	{
		// Empties FriendList and restarts a full load through OnServerFriendConnector_, which also
		// lowers the exit keep-alive flags.
		GameHelper.Log ("RefreshFriendListCell");
		_friendLoading = true;
		_friendLoaded = false;
		_friendList.Clear ();
		_sceneBase.SetLoadActive();
		OnServerFriendConnector_ ();
	}

	public void SortSelectAllCheck ()
	{
			
		// _sortSelectAllFlag ends true only when every element flag and every tap-skill flag is
		// true, and empty lists count as all selected. flag2 is never cleared, so flag alone
		// decides.
		bool flag = true;
		bool flag2 = true; 
			
		foreach (bool f in _sortElementFlag) {
				
			if (!f) {
				flag = false;
				break;
			}
		}
		foreach (bool t in _sortTapFlag) {
				
			if (!t) {
				flag = false;
				break;
			}
		}
			
		if (flag && flag2) {
				
			_sortSelectAllFlag = true;
				
		} else {
				
			_sortSelectAllFlag = false;
				
		}
			
	}

	/// <summary>
	/// Rebuilds all four filter lists as all true, with 5 element and 9 tap entries each. It leaves
	/// the order direction and the sort key as they are.
	/// </summary>
	public void SortSelectAll ()
	{
			
		// 属性リセット
		_sortElementFlag.Clear ();
			
		// タップ属性リセット
		_sortTapFlag.Clear ();
			
		// 属性リセット
		_sortElementFlagDummy.Clear ();
			
		// タップ属性リセット
		_sortTapFlagDummy.Clear ();
			
		//属性変更
		for (int i = 0; i < 5; i++) {
				
			// One flag per LeaderElement value 1 to 5.
			bool b = true;
			_sortElementFlag.Add (b);
			_sortElementFlagDummy.Add (b);
				
		}
			
		// One flag per TapSkillId value 1 to 9.
		for (int i = 0; i < 9; i++) {
				
			bool b = true;
			_sortTapFlag.Add (b);
			_sortTapFlagDummy.Add (b);
				
		}
	}
			
	/// ソート関連初期化
	public void SortParamInit ()
	{		
		// ソートパラメータ
		_sortOrderFlag = true; //昇り・降りフラグ
		// Together with the line above, it resets the live direction to true and the key to LOGIN,
		// then sets every filter to true. The dummy set starts with direction false instead.
		_sortFlagId = (int)SORT_MODE.LOGIN; //ソート基準値
		// 属性リセット
		_sortElementFlag.Clear ();
		// タップ属性リセット
		_sortTapFlag.Clear ();
		
		// ソートパラメータ（ダミー装備中）
		_sortOrderFlagDummy = false; //昇り・降りフラグ
		_sortFlagIdDummy = (int)SORT_MODE.LOGIN; //ソート基準値
		// 属性リセット
		_sortElementFlagDummy.Clear ();
		// タップ属性リセット
		_sortTapFlagDummy.Clear ();
			
		//属性変更
		for (int i = 0; i < 5; i++) {
				
			bool b = true;
			_sortElementFlag.Add (b);
			_sortElementFlagDummy.Add (b);
				
		}
			
		for (int i = 0; i < 9; i++) {
				
			bool b = true;
			_sortTapFlag.Add (b);
			_sortTapFlagDummy.Add (b);
				
		}
	}

	public void SortRequestFriendsBase ()
	{		
		//ソート再作成
		_sortFriendRequestList.Clear ();

		foreach (RequestFriend friend in _friendrquestList) {

			// LeaderElement 1 to 5 maps to index 0 to 4. A value outside that range makes the List
			// indexer throw ArgumentOutOfRangeException.
			if (!_sortElementFlag [(int)(friend.LeaderElement - 1)]) {
				continue;
			}
				
			// TapSkillId is a numeric string. Ids 1 to 9 are filtered by their flag, any other
			// number always passes, and a non-numeric string makes int.Parse throw.
			if (int.Parse (friend.TapSkillId) >= 1 
				&& int.Parse (friend.TapSkillId) <= 9 
				&& !_sortTapFlag [int.Parse (friend.TapSkillId) - 1]) {
				continue;
			}

			_sortFriendRequestList.Add (friend);
		}

		if (_sortFriendRequestList.Count == 0) {
			return;
		}
			
		// Selection sort over a copy. Each pass starts from temp[0], keeps whichever entry wins
		// against each other entry, appends the winner and removes it. LEVEL with the true flag
		// and levels 3, 7, 5: the first pass keeps 7, the next keeps 5, and the last takes 3,
		// giving 7, 5, 3.
		List<RequestFriend> temp = new List<RequestFriend>();
			
		foreach (RequestFriend friend in _sortFriendRequestList) {
			temp.Add (friend);
		}
			
		_sortFriendRequestList.Clear ();
			
		while (temp.Count > 0) {
			RequestFriend a = temp [0];
				
			foreach (RequestFriend friend in temp) {
					
				// Skips comparing the current pick with itself, matched by Id. Because a changes
				// during the loop, the skip follows the best entry so far.
				if (friend.Id == a.Id) {
					continue;  
				}
					
				// Each helper returns obj only when it strictly beats a, so ties keep the earlier
				// entry and equal users stay in their received order.
				switch ((SORT_MODE)_sortFlagId) {
				case SORT_MODE.LOGIN:
					//ログイン順
					a = SortRequestFriendLOGIN (a, friend);
					break;
				case SORT_MODE.LEVEL:
					//レベル順
					a = SortRequestFriendLevel (a, friend);
					break;
				case SORT_MODE.ATK:
					//攻撃力順
					a = SortRequestFriendAtk (a, friend);
					break;
				case SORT_MODE.HP:
					//体力順
					a = SortRequestFriendHp (a, friend);
					break;
				case SORT_MODE.USERRANG:
					//称号順
					a = SortRequestFriendUSERRANG (a, friend);
					break;
				case SORT_MODE.PARTYRANK:
					//パーティーランク順
					a = SortRequestFriendPARTYRANK (a, friend);
					break;
				case SORT_MODE.RARE:
					//レアリティ順
					a = SortRequestFriendRARE (a, friend);
					break;
				case SORT_MODE.SKILL:
					//スキル順
					a = SortRequestFriendSkillLv (a, friend);
					break;
				}
					
			}
				
			_sortFriendRequestList.Add (a);
			temp.Remove (a);
		}
	}	

	public void SortFriendsBase ()
	{		
		//ソート再作成
		_sortFriendList.Clear ();

		foreach (Friend friend in _friendList) {

			// Same filter rules as for requests: the element flag is indexed by LeaderElement - 1,
			// and tap ids 1 to 9 are checked against their flag.
			if (!_sortElementFlag [(int)(friend.LeaderElement - 1)]) {
				continue;
			}
				
			if (int.Parse (friend.TapSkillId) >= 1 
				&& int.Parse (friend.TapSkillId) <= 9 
				&& !_sortTapFlag [int.Parse (friend.TapSkillId) - 1]) {
				continue;
			}
	
			_sortFriendList.Add (friend);
		}

		if (_sortFriendList.Count == 0) {
			return;
		}
			
		List<Friend> temp = new List<Friend>();
			
		foreach (Friend friend in _sortFriendList) {
			temp.Add (friend);
		}
			
		_sortFriendList.Clear ();
			
		// Same selection sort as for requests. HP with the true flag, totals of 900, 1500 and 1200
		// come out as 1500, 1200, 900.
		while (temp.Count > 0) {
			Friend a = temp [0];
				
			foreach (Friend friend in temp) {
					
				if (friend.Id == a.Id) {
					continue;  
				}
					
				switch ((SORT_MODE)_sortFlagId) {
				case SORT_MODE.LOGIN:
					//ログイン順
					a = SortFriendLOGIN (a, friend);
					break;
				case SORT_MODE.LEVEL:
					//レベル順
					a = SortFriendLevel (a, friend);
					break;
				case SORT_MODE.ATK:
					//攻撃力順
					a = SortFriendAtk (a, friend);
					break;
				case SORT_MODE.HP:
					//体力順
					a = SortFriendHp (a, friend);
					break;
				case SORT_MODE.USERRANG:
					//称号順
					a = SortFriendUSERRANG (a, friend);
					break;
				case SORT_MODE.PARTYRANK:
					//パーティーランク順
					a = SortFriendPARTYRANK (a, friend);
					break;
				case SORT_MODE.RARE:
					//レアリティ順
					a = SortFriendRARE (a, friend);
					break;
				case SORT_MODE.SKILL:
					//スキル順
					a = SortFriendSkillLv (a, friend);
					break;
				}
					
			}
				
			_sortFriendList.Add (a);
			temp.Remove (a);
		}
	}	

	public void SortRequestFriends ()
	{		
		// Re-filters and sorts, then clears the pending grid. Cells are regenerated only when at
		// least one request passed the filter and the grid object is known.
		SortRequestFriendsBase ();
		
		if (0 < (_sortFriendRequestList.Count)) {
					
			DestroyListGridChildren ("FriendRequestListGrid");

			if (_friendRequestListGrid != null) {
				GenerateFriendRequestList task = null;
				task = _friendRequestListGrid.GetComponent<GenerateFriendRequestList>();
				task.CreateCell();
			}
		}else {
			DestroyListGridChildren ("FriendRequestListGrid");
		}
	}
	
	private RequestFriend SortRequestFriendLOGIN (RequestFriend friend, RequestFriend obj)
	{   
		//ログイン順
		if (_sortOrderFlag) {	//降順
			// LatestDate strings are parsed with DateTime.Parse on every comparison, so an
			// unparsable date throws. The true flag puts the most recent login first.
			if (DateTime.Parse (obj.LatestDate) > DateTime.Parse (friend.LatestDate)) {
				friend = obj;
			}
		} else {	//昇順
			if (DateTime.Parse (obj.LatestDate) < DateTime.Parse (friend.LatestDate)) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private RequestFriend SortRequestFriendLevel (RequestFriend friend, RequestFriend obj)
	{
		//レベル順
		if (_sortOrderFlag) {
			if (obj.LeaderLevel > friend.LeaderLevel) {
				friend = obj;
			}
		} else {
			if (obj.LeaderLevel < friend.LeaderLevel) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private RequestFriend SortRequestFriendAtk (RequestFriend friend, RequestFriend obj)
	{   
		//攻撃力順
		if (_sortOrderFlag) {
			// Compares base plus addition: 1200 + 300 = 1500 beats 1400 + 0 when the flag is true.
			if ((obj.LeaderAttack + obj.LeaderAttackAddition) > (friend.LeaderAttack + friend.LeaderAttackAddition)) {
				friend = obj;
			}
		} else {
			if ((obj.LeaderAttack + obj.LeaderAttackAddition) < (friend.LeaderAttack + friend.LeaderAttackAddition)) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private RequestFriend SortRequestFriendHp (RequestFriend friend, RequestFriend obj)
	{
		//体力順
		if (_sortOrderFlag) {
			if ((obj.LeaderHp + obj.LeaderHpAddition) > (friend.LeaderHp + friend.LeaderHpAddition)) {
				friend = obj;
			}
		} else {
			if ((obj.LeaderHp + obj.LeaderHpAddition) < (friend.LeaderHp + friend.LeaderHpAddition)) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private RequestFriend SortRequestFriendUSERRANG (RequestFriend friend, RequestFriend obj)
	{
		//称号順
		if (_sortOrderFlag) {
			// Unlike level or party rank, the true flag here puts the lower Level first.
			if (obj.Level < friend.Level) {
				friend = obj;
			}
		} else {
			if (obj.Level > friend.Level) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private RequestFriend SortRequestFriendPARTYRANK (
		RequestFriend friend, RequestFriend obj)
	{
		//パーティーランク順
		if (_sortOrderFlag) {
			if (obj.PartyRank > friend.PartyRank) {
				friend = obj;
			}
		} else {
			if (obj.PartyRank < friend.PartyRank) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private RequestFriend SortRequestFriendRARE (
		RequestFriend friend, RequestFriend obj)
	{
		//レアリティ順
		if (_sortOrderFlag) {
			// As with Level, the true flag puts the lower LeaderRarity first.
			if (obj.LeaderRarity < friend.LeaderRarity) {
				friend = obj;
			}
		} else {
			if (obj.LeaderRarity > friend.LeaderRarity) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private RequestFriend SortRequestFriendSkillLv (RequestFriend friend, RequestFriend obj)
	{
		//スキルLv順
		if (_sortOrderFlag) {
			// Orders by LeaderSkillUpCount, with the higher count first when the flag is true.
			if (obj.LeaderSkillUpCount > friend.LeaderSkillUpCount) {
				friend = obj;
			}
		} else {
			if (obj.LeaderSkillUpCount < friend.LeaderSkillUpCount) {
				friend = obj;
			}
		}
			
		return friend;
	}		

	/// フレンドリストをソートして表示
	//***********************************************
	// ソート中のものを表示(フレンドゲームリスト)
	//***********************************************
	public void SortFriends ()
	{		
		// Re-filters and sorts the friend list, then clears the in-game friend grid. Cells are
		// regenerated only when something passed the filter.
		SortFriendsBase ();
		
		if (0 < (_sortFriendList.Count)) {
					
			DestroyListGridChildren ("FriendListInGameGrid");

			// Walks a fixed path under FriendMenu. Any missing level makes FindChild return null,
			// and the next step throws.
			GameObject gobj = GameObject.Find ("FriendMenu").transform.FindChild ("FriendListInGame").transform.FindChild ("MainContent").transform.FindChild ("FriendListMainPlate").transform.FindChild ("FriendListInGameScrollView").transform.FindChild ("FriendListInGameGrid").gameObject; //当該フレンドグリッド

			GenerateFriendList task = null;
			task = gobj.GetComponent<GenerateFriendList>();
			// CreateCell is skipped while the generator's awakeUp is false. In that case the grid
			// stays empty after the clear above.
			if (task.awakeUp) { //exceptio対策
				task.CreateCell();
			}
					
		} else {
					
			DestroyListGridChildren ("FriendListInGameGrid");
		}
	}
	
	/// <summary>
	/// Friend versions of the request comparators, with the same fields and the same direction per
	/// key. LOGIN parses LatestDate on each call.
	/// </summary>
	private Friend SortFriendLOGIN (Friend friend, Friend obj)
	{
		//ログイン順					
		if (_sortOrderFlag) {	//降順
			if (DateTime.Parse (obj.LatestDate) > DateTime.Parse (friend.LatestDate)) {
				friend = obj;
			}
		} else {	//昇順
			if (DateTime.Parse (obj.LatestDate) < DateTime.Parse (friend.LatestDate)) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private Friend SortFriendLevel (Friend friend, Friend obj)
	{
		//レベル順
		if (_sortOrderFlag) {
			if (obj.LeaderLevel > friend.LeaderLevel) {
				friend = obj;
			}
		} else {
			if (obj.LeaderLevel < friend.LeaderLevel) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private Friend SortFriendAtk (Friend friend, Friend obj)
	{   
		//攻撃力順
		if (_sortOrderFlag) {
			if ((obj.LeaderAttack + obj.LeaderAttackAddition) > (friend.LeaderAttack + friend.LeaderAttackAddition)) {
				friend = obj;
			}
		} else {
			if ((obj.LeaderAttack + obj.LeaderAttackAddition) < (friend.LeaderAttack + friend.LeaderAttackAddition)) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private Friend SortFriendHp (Friend friend, Friend obj)
	{
		//体力順
		if (_sortOrderFlag) {
			if ((obj.LeaderHp + obj.LeaderHpAddition) > (friend.LeaderHp + friend.LeaderHpAddition)) {
				friend = obj;
			}
		} else {
			if ((obj.LeaderHp + obj.LeaderHpAddition) < (friend.LeaderHp + friend.LeaderHpAddition)) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private Friend SortFriendUSERRANG (Friend friend, Friend obj)
	{
		//称号順
		if (_sortOrderFlag) {
			// As for requests, the true flag puts the lower Level first.
			if (obj.Level < friend.Level) {
				friend = obj;
			}
		} else {
			if (obj.Level > friend.Level) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private Friend SortFriendPARTYRANK (Friend friend, Friend obj)
	{
		//パーティーランク順
		if (_sortOrderFlag) {
			if (obj.PartyRank > friend.PartyRank) {
				friend = obj;
			}
		} else {
			if (obj.PartyRank < friend.PartyRank) {
				friend = obj;
			}
		}
			
		return friend;
	}
		
	private Friend SortFriendRARE (Friend friend, Friend obj)
	{
		//レアリティ順
		if (_sortOrderFlag) {
			if (obj.LeaderRarity < friend.LeaderRarity) {
				friend = obj;
			}
		} else {
			if (obj.LeaderRarity > friend.LeaderRarity) {
				friend = obj;
			}
		}
			
		return friend;
	}

	private Friend SortFriendSkillLv (Friend friend, Friend obj)
	{
		//スキルLv順
		if (_sortOrderFlag) {
			if (obj.LeaderSkillUpCount > friend.LeaderSkillUpCount) {
				friend = obj;
			}
		} else {
			if (obj.LeaderSkillUpCount < friend.LeaderSkillUpCount) {
				friend = obj;
			}
		}
			
		return friend;
	}		

	public void DestroyListGridChildren (string name)
	{
		// Does nothing when no object has this name. Otherwise it destroys every child cell and,
		// for the pending grid, caches the object for later CreateCell calls.
		GameObject gobj = GameObject.Find (name);
			
		if (gobj != null) {
				
			Transform gridparent = gobj.transform;
				
			//古いセルを削除する
			while (0 < gridparent.childCount) {
					
				// The loop ends only because each NGUITools.Destroy call takes the child out of
				// the grid at once, so childCount drops on every pass.
				NGUITools.Destroy(gridparent.GetChild(0).gameObject);
			}

			if (name == "FriendRequestListGrid") {
				_friendRequestListGrid = gobj;
			}
		}
	}

	public void FindFriendCheck ()
	{
		// ユーザ情報格納
		_infofriendCode = _search_friendcode;
		// Copies the first search result into the detail fields. The caller checks that the list
		// is not empty, since an empty list would throw here.
		_infofriendUserID = _searchFriendList [0].UserId;
		_infofriendName = _searchFriendList [0].Name;
		_infofriendMessage = _searchFriendList [0].Message;
		_infofriendLevelNum = _searchFriendList [0].Level;
		_infofriendRankNum = _searchFriendList [0].PartyRank;
		_infofriendIsFriend = _searchFriendList [0].IsFriend;

		_infoleader_monster_model_id = _searchFriendList [0].LeaderMonsterModelId;
		_infoleader_name = _searchFriendList [0].LeaderName;
		_infoleader_level = _searchFriendList [0].LeaderLevel;
		_infoleader_rarity = _searchFriendList [0].LeaderRarity;
		_infoleader_type = (long)_searchFriendList [0].LeaderType;
		_infoleader_hp = _searchFriendList [0].LeaderHp;
		_infoleader_atk = _searchFriendList [0].LeaderAttack;
		_infoleader_cost = _searchFriendList [0].LeaderCost;
		_infoleader_hpadd = _searchFriendList [0].LeaderHpAddition;
		_infoleader_atkadd = _searchFriendList [0].LeaderAttackAddition;
		_infoleader_skill_id = _searchFriendList [0].LeaderSkillName;
		_infoleader_skill_description = _searchFriendList [0].LeaderSkillDescription;
		_infoleader_LeaderSkillEffectValue = _searchFriendList [0].LeaderSkillEffectValue;
		_infoleader_tapskill_id = _searchFriendList [0].TapSkillId;

		// Clears the search box and flags the text for redraw, then switches the menu to the
		// search-result page. InputFriendID must be present in the scene.
		GameObject go = GameObject.Find ("InputFriendID");
		var cb = go.GetComponent<UIInput>();
		cb.value = String.Empty;
		_searchTxtUpdateFlag = true;

		SceneFriendMenu menu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
		menu.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_SEARCH_RESULT;
	}

    IEnumerator CoroutineServerAcceptFriendRequestList_(Action<ErrorCode> callback)
    {
        // Sends the accept and waits until onAcceptRequestFriend or onAcceptRequestFriendFailed
        // sets _isnAcceptdFrind. The callback then receives whatever ServerError the failed path
        // recorded.
        ClearServerError(true);
        GameHelper.Log("CoroutineServerAcceptFriendRequestList_:" + _acept_userid);

        RequestHelper.acceptRequestFriend(this, long.Parse(_acept_userid));

        yield return StartCoroutine(CoroutineTimeOut(() => !_isnAcceptdFrind));

        callback(ServerError);
    }

    IEnumerator CoroutineServerFriendRequestList_(Action<ErrorCode> callback)
    {
        // The wait predicate reads _friendrequestLoaded, which the caller must clear first.
        // onCheckRequestFriend then calls getRequestFriendList, and the list handler sets the
        // flag.
        ClearServerError(true);
        GameHelper.Log("CoroutineServerFriendRequestList_");

        RequestHelper.checkRequestFriend(this);

        yield return StartCoroutine(CoroutineTimeOut(() => !_friendrequestLoaded));

        callback(ServerError);
    }

    IEnumerator CoroutineServerFriendList_(Action<ErrorCode> callback)
    {
        // Same two-step exchange for friends: checkFriend, then onCheckFriend calls getFriendList,
        // then onGetFriendList sets _friendLoaded.
        ClearServerError(true);
        GameHelper.Log("CoroutineServerFriendList_");

        RequestHelper.checkFriend(this);

        yield return StartCoroutine(CoroutineTimeOut(() => !_friendLoaded));

        callback(ServerError);
    }

    IEnumerator CoroutineServerDeniedFriendRequestList_(Action<ErrorCode> callback)
    {
        ClearServerError(true);
        GameHelper.Log("CoroutineServerDeniedFriendRequestList_");

        // Sends a one-element id list to the same deny endpoint that the deny-all path uses with
        // many ids.
        var userIds = new List<string>();
        userIds.Add(_denied_userid.ToString());

        RequestHelper.deniedRequestFriend(this, userIds);

        yield return StartCoroutine(CoroutineTimeOut(() => !_isDeniedFrind));

        callback(ServerError);
    }

    IEnumerator CoroutineServerRemoveFriendList_(Action<ErrorCode> callback)
    {
        ClearServerError(true);
        GameHelper.Log("CoroutineServerRemoveFriendList_");

        // Sends the removal and waits until onRejectFriend or onRejectFriendFailed sets
        // _isRejectFried.
        RequestHelper.rejectFriend(this, long.Parse(_remove_userid));

        yield return StartCoroutine(CoroutineTimeOut(() => !_isRejectFried));

        callback(ServerError);
    }

    IEnumerator CoroutineServerALLRemoveFriendList_(Action<ErrorCode> callback)
    {
        GameHelper.Log("CoroutineServerALLRemoveFriendList_");
        ClearServerError(true);

        // Collects the UserId of every pending request still held in _friendrquestList. This is
        // why AllDeniedFriendRequest does not clear that list.
        var userIds = new List<string>();
        foreach (var friend in _friendrquestList)
        {
            userIds.Add(friend.UserId.ToString());
        }

        RequestHelper.deniedRequestFriend(this, userIds);

        GameHelper.Log("全て拒否!");

        yield return StartCoroutine(CoroutineTimeOut(() => !_isDeniedFrind));

        callback(ServerError);
    }

    IEnumerator CoroutineServerSearchFriend_(Action<ErrorCode> callback)
    {
        ClearServerError(true);
        GameHelper.Log("CoroutineServerSearchFriend_");
        // Resets _isSearchFrind here as well as in SearchFriend, so a result from an earlier
        // search cannot end this wait.
        _isSearchFrind = false;

        RequestHelper.searchFriend(this, _search_friendcode);

        yield return StartCoroutine(CoroutineTimeOut(() => !_isSearchFrind));

        callback(ServerError);
    }

    IEnumerator CoroutineServerSearchRequestFriend_(Action<ErrorCode> callback)
    {
        ClearServerError(true);
        GameHelper.Log("CoroutineServerSearchRequestFriend_");

        // Reuses _friendrequestLoaded as its completion flag, and the wait also ends on a recorded
        // error. Any request-list response arriving during this wait would end it as well.
        _friendrequestLoaded = false;
        RequestHelper.requestFriend(this, long.Parse(_infofriendUserID));

        yield return StartCoroutine(CoroutineTimeOut(() => !_friendrequestLoaded && !HasServerError()));

        callback(ServerError);
    }

    // リクエスト申請中一覧の取得
    public void onGetRequestFriendList(List<RequestFriend> result)
    {
        // Appends to FriendRequestList without clearing it first. It then marks the request list
        // loaded and, while the exit handshake is active, marks the keep-alive finished.
        GameHelper.Log("onGetRequestFriendList");
        foreach (var friend in result)
        {
	        Logger.info ("<color=yellow>" + String.Format("RequestFriend Id : {0} FriendUserId : {1} LeaderElement : {2} Sender : {3} ", 
	                                                      friend.Id, friend.UserId, friend.LeaderElement, friend.Sender) + "</color>");
			Logger.info ("<color=yellow>" + String.Format("R_LeaderSkillEffectValue Id : {0} ", 
				friend.LeaderSkillEffectValue) + "</color>");
			// Entries whose Sender equals gv.RequestFriendSender.Sender are skipped; every other
			// entry is appended.
			if (friend.Sender == gv.RequestFriendSender.Sender) {
				continue;
			}

			// フレンドリストに積む
			FriendRequestList.Add (friend);
		}
		_friendrequestLoaded = true;
		if (m_isExitKeepAliveStart)
		{
			m_isExitKeepAliveFinished = true;
		}
	}

	// フレンド一覧の取得
	public void onGetFriendList (List<Friend> result) {
		// Replaces FriendList with only the entries whose IsFriend is true, then sets
		// _friendLoaded to end the wait.
		GameHelper.Log ("onGetFriendList");
		// リストクリア
		FriendList.Clear ();
		foreach (Friend friend in result) {
			Logger.info ("<color=yellow>" + String.Format ("Friend Id : {0} FriendId : {1} IsFriend : {2} LeaderElement : {3}", 
	                                               friend.Id, friend.UserId, friend.IsFriend, friend.LeaderElement) + "</color>");
			Logger.info ("<color=yellow>" + String.Format ("LeaderSkillEffectValue Id : {0} ", 
				friend.LeaderSkillEffectValue) + "</color>");

			if (!friend.IsFriend) {
				continue;
			}
			FriendList.Add (friend);
		}
		_friendLoaded = true;
	}

	public void onAcceptRequestFriend (AcceptRequestFriendResponse response)
	{
		// Setting the flag is all that success needs; the accept state decides the next step from
		// ServerError.
		_isnAcceptdFrind = true;
	}

	public void onAcceptRequestFriendFailed (Int32 errorCode)
	{
		// On failure, it closes the acceptance warning, sets the flag so the wait ends, and
		// records the code for the accept state's callback.
		GameObject go = GameObject.Find ("FriendMenu");
		SceneFriendMenu scene = go.GetComponent<SceneFriendMenu>();
		scene.WarningDisp (false, "WarningFriendAgreementConfirm", string.Empty);
		_isnAcceptdFrind = true;
		SetServerError((ErrorCode)errorCode);
	}

	public void onDeniedRequestFriend (DeniedRequestFriendResponse response)
	{
		_isDeniedFrind = true;
	}

	public void onDeniedRequestFriendFailed (Int32 errorCode)
	{
		// On failure, it closes the reject warning, ends the wait, and records the code. This
		// serves both the single deny and the deny-all paths.
		GameObject go = GameObject.Find ("FriendMenu");
		SceneFriendMenu scene = go.GetComponent<SceneFriendMenu>();
		scene.WarningDisp (false, "WarningFriendRejectConfirm", string.Empty);
		_isDeniedFrind = true;
		SetServerError((ErrorCode)errorCode);
	}

	public void onRejectFriend (RejectFriendResponse response)
	{
		_isRejectFried = true;
	}

	public void onRejectFriendFailed (Int32 errorCode)
	{
		// On failure, it closes the remove warning, ends the wait, and records the code.
		GameObject go = GameObject.Find ("FriendMenu");
		SceneFriendMenu scene = go.GetComponent<SceneFriendMenu>();
		scene.WarningDisp (false, "WarningFriendRemoveConfirm", string.Empty);
		_isRejectFried = true;
		SetServerError((ErrorCode)errorCode);
	}

// search event
	public void onSearchFriend (SearchFriendResponse response)
	{
		// Keeps only this result in _searchFriendList, drops the mask, and sets _isSearchFrind to
		// end the wait.
		Logger.info ("<color=green>onSearchFriend" + String.Format (" User:{0}", response.SearchFriend.Id) + "</color>");
		// 検索したユーザを検索フレンドリストに追加
		_searchFriendList.Clear ();
		_searchFriendList.Add (response.SearchFriend);

		GameHelper.Log ("response.SearchFriend.LeaderMonsterModelId : " + response.SearchFriend.LeaderMonsterModelId);
		GameHelper.Log ("response.SearchFriend.LeaderSkillName : " + response.SearchFriend.LeaderSkillName);
		GameHelper.Log ("response.SearchFriend.LeaderSkillDescription : " + response.SearchFriend.LeaderSkillDescription);
		

		SetMaskDisp(false);
		_isSearchFrind = true;
	}

	public void onSearchFriendFailed (Int32 errorCode)
	{
		// Records the code for the search state's callback, which maps not-found and self-search
		// to notices.
		SetServerError((ErrorCode)errorCode);
	}

	// request event
	public void onRequestFriend (RequestFriendResponse response)
	{
		// Ends the send wait through the shared loaded flag and shows the sent-request warning
		// through the menu.
		_friendrequestLoaded = true;
		GameHelper.Log ("申請終了");
		GameObject go = GameObject.Find ("FriendMenu");
		SceneFriendMenu scene = go.GetComponent<SceneFriendMenu>();
		scene.WarningDisp (true, "WarningSendFriendRequest", string.Empty);
	}

	public void onRequestFriendFailed (Int32 errorCode)
	{
		// Sets the flag as well as the error; the wait checks both conditions.
		_friendrequestLoaded = true;
		SetServerError((ErrorCode)errorCode);
	}

	// keepAlive event
	public void onKeepAlive ()
	{
		// After a successful keep-alive, it fetches the pending list. That list's handler is what
		// completes the exit handshake.
		Logger.info("[FriendMenuData] Success KeepAlive");
		
		RequestHelper.getRequestFriendList(this);
	}

	public void onKeepAliveFailed (Int32 errorCode)
	{
		Logger.info("[FriendMenuData] Failed KeepAlive : " + errorCode);
		
		// The recorded error ends the exit coroutine's wait, and StateExitFriend_ then shows the
		// connection dialog.
		SetServerError((ErrorCode)errorCode);
	}

	public void onCheckFriend (CheckFriendResponse response)
	{
		// First step of a friend-list load succeeded, so the list itself is requested next.
		RequestHelper.getFriendList(this);
		Logger.info("<color=green>onCheckFriend</color>");
	}

	public void onCheckFriendFailed (Int32 errorCode)
	{
		Logger.info("<color=yellow>" + String.Format("onCheckFriendFailed:{0}<{1}>", 
			errorCode, ((ErrorCode)errorCode).ToString()) + "</color>");
		// Records the failure; the loading state's callback then shows the retrying connection
		// dialog.
		SetServerError((ErrorCode)errorCode);
	}

	public void onCheckRequestFriend (CheckRequestFriendResponse response)
	{
		// First step of a request-list load succeeded, so the pending list itself is requested
		// next.
		RequestHelper.getRequestFriendList(this);
		Logger.info("<color=green>onCheckRequestFriend</color>");
	}

	public void onCheckRequestFriendFailed (Int32 errorCode)
	{
		Logger.info("<color=yellow>" + String.Format("onCheckRequestFriendFailed:{0}<{1}>", 
			errorCode, ((ErrorCode)errorCode).ToString()) + "</color>");
		SetServerError((ErrorCode)errorCode);
	}
}
