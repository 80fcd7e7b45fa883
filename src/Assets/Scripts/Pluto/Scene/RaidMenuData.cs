/*
 * Shared state for the raid menu scene. Other objects read its properties and set its update
 * flags, and it runs every server call. Connect_ wraps a request in a coroutine that clears old
 * errors, fires the request, and waits through CoroutineTimeOut while _responded is false. It then
 * either shows the scene's error dialog or runs a follow-up action. Success listeners set
 * _responded; failure listeners only record the error code. Follow-ups read the boss and attacker
 * lists from local data through IGetRaidInfoListener and replace the held lists wholesale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Raid;

// レイドメニューの共有データ: ボス・討伐者・救援者・イベントの情報を持ち、サーバとの通信を受け持つ.
// (RaidMenu シーンの "RaidMenuData" にあり、ボタンやリストが GameObject.Find で引く)
public class RaidMenuData : ScenePlutoBase
	, CheckInfoEventListener.IEventListener
	, CheckInfoRaidListener.IEventListener
	, SummonRaidListener.IEventListener
	, GetRescuerListener.IEventListener
	, RequestRescueListener.IEventListener
	, PushBravoListener.IEventListener
	, RequestFriendListener.IEventListener
	, TutorialListener.IEventListener
	, IGetRaidInfoListener
	, IGetEventInfoListener
{
	public GameObject _maskLayer;

	/// <summary>
	/// True when no call is in flight; each call sets it false until its wait ends.
	/// </summary>
	private bool _serverLoaded = true;
	/// <summary>
	/// Set only by success listeners; the wait continues while it is false.
	/// </summary>
	private bool _responded;

	public bool ServerLoaded { get { return _serverLoaded; } }

	// 読み込みの結果: 0 読み込み中 / 1 レイドあり / 2 レイドのイベントなし (ランキングへ)
	public int LoadType { get; private set; }
	/// <summary>
	/// Set false when a load starts and true by the matching list listener, so callers can poll for
	/// completion.
	/// </summary>
	public bool EventInfoLoaded { get; private set; }
	public bool RaidInfoLoaded { get; private set; }
	public bool AttackerInfoLoaded { get; private set; }

	// サーバから受け取ったもの
	public CheckInfoRaidResponse CheckInfoRaidResponse { get; set; }
	public SummonRaidResponse SummonRaidResponse { get; set; }
	/// <summary>
	/// onGetRaidInfoList replaces this list rather than changing it, so read the property instead
	/// of keeping an old reference.
	/// </summary>
	public List<RaidInfo> RaidInfo { get; set; }
	public List<RaidAttackerInfo> RaidAttackerInfo { get; set; }
	public List<BravoLog> BravoLog { get; set; }
	public List<OtherUser> RescueList { get; set; }
	public List<EventInfo> EventInfoRaid { get; set; }
	public EventInfo EventInfoRaidGetScore { get; set; }
	public string OpenURL { get; set; }
	/// <summary>
	/// Takes the banner of the last RaidOpen event in the list.
	/// </summary>
	public string AssetName { get; set; }
	public DateTime SummonLastTime { get; set; }
	public string InfoRaidID { get; set; }
	public long InfoRaidHP { get; set; }

	// 選んだボスと、挑戦・結果の表示用に取っておくもの
	public int SelectRaidMonster { get; set; }
	public List<RaidInfo> RaidInfoChallengeTmp { get; set; }
	public long HaveTicketTmp { get; set; }
	public RaidInfo RaidResult { get; set; }
	public List<RaidAttackerInfo> RaidResultAttackerInfo { get; set; }
	public string DeleteRaidMonster { get; set; }
	public string FriendUserID { get; set; }
	public GameObject DetaileMonsterObj { get; set; }
	public RaidMenuBundleLoad RaidBundle { get; set; }

	// 再生中の演出: 0 なし / 1 通常召喚 / 2 覚醒召喚 / 3 討伐後の覚醒
	public int PlaySSAType { get; set; }

	// 表示の更新を頼むフラグ
	public bool ShowBossFlag { get; set; }
	public bool RaidListUpdateFlag { get; set; }
	public bool AttackListUpdateFlag { get; set; }
	public bool AttackResultListUpdateFlag { get; set; }
	public bool RaidChallengeInfoUpdateFlag { get; set; }
	public bool RaidResultInfoUpdateFlag { get; set; }
	public bool RescueListUpdateFlag { get; set; }
	public bool RescueListRetryFlag { get; set; }
	public bool ReSelectionFlag { get; set; }
	public bool ReSelectionBtnUpdateFlag { get; set; }

	// レイドのチュートリアル (131 トップ / 132 救援中 / 133 ブレイブ中) を見せるか、見せ終えたか
	public bool Tutorial131Flag { get; set; }
	public bool Tutorial132Flag { get; set; }
	public bool Tutorial133Flag { get; set; }
	public bool IsTutorialFlag { get; private set; }

	public float MonsterScale
	{
		get { return 2f; }
	}

	private SceneRaidMenu Scene
	{
		// Finds the "RaidMenu" object on every access and throws NullReferenceException if it is
		// absent.
		get { return GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>(); }
	}

	protected override void Awake()
	{
		base.Awake();
		// The lists start empty so that readers before the first load see no entries rather than
		// null.
		RaidInfo = new List<RaidInfo>();
		RaidInfoChallengeTmp = new List<RaidInfo>();
		RaidAttackerInfo = new List<RaidAttackerInfo>();
		RaidResultAttackerInfo = new List<RaidAttackerInfo>();
		BravoLog = new List<BravoLog>();
		RescueList = new List<OtherUser>();
		EventInfoRaid = new List<EventInfo>();
	}

	/// <summary>
	/// An empty override, so the base class's Start logic does not run here.
	/// </summary>
	protected override void Start()
	{
	}

	public void SetMaskDisp(bool flag)
	{
		_maskLayer.SetActive(flag);
	}

	public void SePlay(string se)
	{
		// Null sound names are ignored without any message.
		if (se == null) {
			return;
		}
		Director.SoundManager.Play(se, 1.0f, 1.0f);
	}

	// ボタンの押下アニメーション (終わるまで多重クリックを防ぐ)
	public TweenScale SetBtnClickAnime(GameObject obj)
	{
		// obj must carry a TapReaction. The mask is shown and stays up until a later
		// SetMaskDisp(false).
		TweenScale t = obj.GetComponent<TapReaction>().ReleaseTween;
		SetMaskDisp(true);
		return t;
	}

	// イベントが開催中か
	public bool QuestEventOpenCheck(EventInfo info)
	{
		if (info == null) {
			return false;
		}
		// Open while LastTime is at or after server time. Example: LastTime 10 s ahead gives 10 ≥
		// 0, which is open, and equal times also count as open.
		TimeSpan sa = info.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
		return 0 <= sa.TotalSeconds;
	}

	// 結果・再挑戦のボスをリストから選ぶ
	public void Check_ListPosition()
	{
		RaidInfo target = CheckInfoRaidResponse == null ? null : CheckInfoRaidResponse.Result;
		// Example: ids [a,b,c] with result b gives index 1. A missing response, a missing result
		// or an unknown id gives -1.
		int index = target == null ? -1 : RaidInfo.FindIndex(x => x.Id == target.Id);
		// -1 is clamped to 0, so the first boss is selected.
		SelectRaidMonster = Math.Max(index, 0);
	}

	// 結果を見せ終えたボスをリストから除く
	public void DeleteRaidBoss()
	{
		// Removes every entry with that id, then asks the list to redraw.
		RaidInfo.RemoveAll(x => x.Id == DeleteRaidMonster);
		DeleteRaidMonster = string.Empty;
		RaidListUpdateFlag = true;
	}

	// 召喚の演出の後: 初めての挑戦のダイアログへ
	public void OnShowFirstAttack_()
	{
		// Resetting to 0 marks the effect as finished.
		PlaySSAType = 0;
		Scene.HideSkipCover();
		Scene.OnServerFirstBossSummonsConnector_();
	}

	// 討伐されたボスの覚醒の演出
	public void ShowRaidAwakeAnimation_()
	{
		PlaySSAType = 3;
		Scene.ShowSkipCover();
		GameObject.Find("GenerateBattleAwakeSSA").GetComponent<GenerateBattleAwakeSSA>().Generate();
	}

	// 覚醒の演出の後: 結果のダイアログへ
	public void OnShowAfterAwake_()
	{
		PlaySSAType = 0;
		Scene.HideSkipCover();
		Scene.ResultWinCheck();
	}

	// ------------------------------------------------------------
	// サーバとの通信

	// 通信を始め、終わったら結果を渡す (失敗はシーンのエラーのダイアログへ)
	private void Connect_(Action request, Action done)
	{
		StartCoroutine(CoroutineConnect_(request, done));
	}

	private IEnumerator CoroutineConnect_(Action request, Action done)
	{
		_serverLoaded = false;
		// Flags are reset before request() because a listener called within the request sets
		// _responded, and resetting afterward would lose that.
		_responded = false;
		// Clearing first keeps an error from an earlier call from being read as this call's
		// result.
		ClearServerError(true);
		request();
		yield return StartCoroutine(CoroutineTimeOut(() => !_responded));
		_serverLoaded = true;
		// The error path skips done and drops the mask so the dialog can be used.
		if (HasServerError()) {
			SetMaskDisp(false);
			Scene.SetErrorCode(ServerError);
			Scene.SetErrorCodeDialog();
			yield break;
		}
		if (done != null) {
			done();
		}
	}

	// イベントの情報 (check_info_event の後に表から)
	public void OnServerFirstEventInfoConnector_()
	{
		EventInfoLoaded = false;
		// The event list is read from local data only after check_info_event has responded without
		// error.
		Connect_(() => RequestHelper.checkInfoEvent(this), () => RequestHelper.getEventInfoList(this));
	}

	// レイドの情報 (check_info_raid の後に、ボスと討伐者の表から)
	public void OnServerFirstRaidConnector_()
	{
		LoadType = 0;
		RaidInfoLoaded = false;
		AttackerInfoLoaded = false;
		Connect_(() => RequestHelper.checkInfoRaid(this), () => {
			RequestHelper.getRaidInfoList(this);
			RequestHelper.getRaidAttackerInfoList(this);
			// EventInfoRaid must already be filled by the event load. Example: one RaidOpen event
			// that is still open gives 1; no RaidOpen event, or only closed ones, gives 2.
			LoadType = EventInfoRaid.Exists(x => x.Type == gv.EventType.RaidOpen && QuestEventOpenCheck(x)) ? 1 : 2;
		});
	}

	// レイドの情報を読み直す (リストは作り直される)
	public void OnServerRaidInfoUpdateConnector_()
	{
		Connect_(() => RequestHelper.checkInfoRaid(this), () => {
			RequestHelper.getRaidInfoList(this);
			RequestHelper.getRaidAttackerInfoList(this);
			// Unlike the first load, this follow-up drops the mask after requesting the lists.
			SetMaskDisp(false);
		});
	}

	// ボスの召喚 (summon_raid): 召喚したボスをレイドの作業に持ち、召喚の演出へ
	public void OnServerSummonConnector_()
	{
		Connect_(() => RequestHelper.summonRaid(this), () => {
			SummonLastTime = SummonRaidResponse.SummonRaid.LastTime;
			InfoRaidID = SummonRaidResponse.SummonRaid.Id;
			// The raid id is also stored in GameData's raid work for later steps.
			Director.GameData.GetRaidWork().RaidID = InfoRaidID;
			InfoRaidHP = SummonRaidResponse.SummonRaid.Hp;
			Scene.WarningDisp(false, "WarningRaidMenuSummons");
			Scene.ShowSkipCover();
			// PlaySSAType records which effect is running, 2 for awake and 1 for normal;
			// OnShowFirstAttack_ resets it.
			if (SummonRaidResponse.IsAwake) {
				PlaySSAType = 2;
				GameObject.Find("GenerateAwakeSSA").GetComponent<GenerateAwakeSSA>().Generate();
			} else {
				PlaySSAType = 1;
				GameObject.Find("GenerateNormalSSA").GetComponent<GenerateNormalSSA>().Generate();
			}
		});
	}

	// 救援を頼める人の一覧 (get_rescuer): 救援のダイアログへ
	public void OnServerRescueListConnector_()
	{
		Connect_(() => RequestHelper.getRescuer(this), () => {
			RescueListUpdateFlag = true;
			ReSelectionBtnUpdateFlag = true;
			// A caller sets RescueListRetryFlag to refresh the list without reopening the warning
			// dialog; the flag is cleared here.
			if (!RescueListRetryFlag) {
				Scene.WarningDisp(true, "WarningRaidMenuRelief");
			}
			RescueListRetryFlag = false;
			SetMaskDisp(false);
		});
	}

	// 一覧の人に救援を頼む (request_rescue)
	public void OnServerSendRescueConnector_()
	{
		// Sends the whole RescueList as onGetRescuer built it.
		Connect_(() => RequestHelper.requestRescue(this, RescueList), () => {
			Scene.WarningDisp(false, "WarningRaidMenuRelief");
			Scene.WarningDisp(true, "WarningSendRequestRescue");
		});
	}

	// ブレイブ (push_bravo)
	public void OnServerBravoConnector_()
	{
		Connect_(() => RequestHelper.pushBravo(this), () => {
			// Clears CanBravo on the held response without reloading from the server.
			CheckInfoRaidResponse.CanBravo = false;
			Scene.WarningDisp(true, "WarningBravo");
		});
	}

	// 討伐者へのフレンド申請 (request_friend)
	public void RequestFriend()
	{
		// Does not use Connect_. On error it shows a warning instead of the error dialog, and
		// there is no follow-up.
		_serverLoaded = false;
		_responded = false;
		ClearServerError(true);
		// FriendUserID must hold a decimal user id, otherwise long.Parse throws.
		RequestHelper.requestFriend(this, long.Parse(FriendUserID));
		StartCoroutine(CoroutineRequestFriend_());
	}

	private IEnumerator CoroutineRequestFriend_()
	{
		yield return StartCoroutine(CoroutineTimeOut(() => !_responded));
		_serverLoaded = true;
		Scene.WarningDisp(true, HasServerError() ? "WarningSendFriendRequestError" : "WarningSendFriendRequest");
	}

	// レイドのチュートリアルを見た印 (tutorial)
	public void OnServerTutorial131_() { OnServerTutorial_(gv.TutorialStep.RaidTop); }
	public void OnServerTutorial132_() { OnServerTutorial_(gv.TutorialStep.RaidRescue); }
	public void OnServerTutorial133_() { OnServerTutorial_(gv.TutorialStep.RaidBravo); }

	private void OnServerTutorial_(gv.TutorialStep step)
	{
		IsTutorialFlag = false;
		// IsTutorialFlag is false during the call and becomes true only on success, so it stays
		// false after an error.
		Connect_(() => RequestHelper.tutorial(this, (long)step), () => IsTutorialFlag = true);
	}

	// ------------------------------------------------------------
	// listeners

	public void onCheckInfoEvent(CheckInfoEventResponse response) { _responded = true; }
	public void onCheckInfoEventFailed(int errorCode) { SetServerError(errorCode); }

	public void onCheckInfoRaid(CheckInfoRaidResponse response)
	{
		CheckInfoRaidResponse = response;
		// Copied into a fresh list, so later changes to BravoLog do not touch the response's
		// collection.
		BravoLog = new List<BravoLog>(response.BravoLog);
		OpenURL = response.EventInfoURL;
		_responded = true;
	}
	public void onCheckInfoRaidFailed(int errorCode) { SetServerError(errorCode); }

	public void onSummonRaid(SummonRaidResponse response)
	{
		SummonRaidResponse = response;
		_responded = true;
	}
	public void onSummonRaidFailed(int errorCode) { SetServerError(errorCode); }

	public void onGetRescuer(GetRescuerResponse response)
	{
		RescueList = new List<OtherUser>();
		// Friend rescuers come before others, and either group is skipped when null.
		if (response.FriendRescuer != null) RescueList.AddRange(response.FriendRescuer);
		if (response.OtherRescuer != null) RescueList.AddRange(response.OtherRescuer);
		ReSelectionFlag = response.CanReselect;
		_responded = true;
	}
	public void onGetRescuerFailed(int errorCode) { SetServerError(errorCode); }

	public void onRequestRescue(RequestRescueResponse response) { _responded = true; }
	public void onRequestRescueFailed(int errorCode) { SetServerError(errorCode); }

	public void onPushBravo(PushBravoResponse response) { _responded = true; }
	public void onPushBravoFailed(int errorCode) { SetServerError(errorCode); }

	public void onRequestFriend(RequestFriendResponse response) { _responded = true; }
	public void onRequestFriendFailed(int errorCode) { SetServerError(errorCode); }

	public void onTutorial(TutorialResponse response) { _responded = true; }
	public void onTutorialFailed(int errorCode) { SetServerError(errorCode); }

	/// <summary>
	/// Required by the interface but unused here.
	/// </summary>
	public void onGetRaidInfo(RaidInfo result) { }
	public void onGetRaidInfoList(List<RaidInfo> result)
	{
		// Keeps the passed list itself, so later edits such as DeleteRaidBoss change that list.
		RaidInfo = result;
		RaidInfoLoaded = true;
		RaidListUpdateFlag = true;
	}
	public void onGetRaidAttackerInfo(RaidAttackerInfo result) { }
	public void onGetRaidAttackerInfoList(List<RaidAttackerInfo> result)
	{
		RaidAttackerInfo = result;
		AttackerInfoLoaded = true;
	}

	public void onGetEventInfo(EventInfo result) { }
	public void onGetEventInfoList(List<EventInfo> result)
	{
		// Rebuilt from scratch, keeping only RaidOpen and RaidGetScore events. With several events
		// of one type, AssetName and EventInfoRaidGetScore take the last one in list order.
		EventInfoRaid.Clear();
		EventInfoRaidGetScore = null;
		foreach (EventInfo info in result) {
			if (info.Type == gv.EventType.RaidOpen) {
				EventInfoRaid.Add(info);
				AssetName = info.BannerAssetName;
			} else if (info.Type == gv.EventType.RaidGetScore) {
				EventInfoRaid.Add(info);
				EventInfoRaidGetScore = info;
			}
		}
		EventInfoLoaded = true;
	}
}
