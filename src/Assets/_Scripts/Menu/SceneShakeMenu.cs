/*
 * Runs a shake-to-connect screen where the player shakes the device to find nearby users, then
 * trades a monster, draws a gacha or adds a friend with one of them. Each screen step is a state
 * method that smAllocation pushes onto the inherited state stack by name. Each method runs once
 * per frame and advances State.Phase: it enters or leaves panels with tweens, fires a server
 * request, and then polls flags that the listener callbacks set. Requests set isExecConnect or
 * isExecCancel and stamp realCheckTime. Success callbacks clear the flag, a "nothing yet" answer
 * sets isRetry, and failures record a server error that checkServerError turns into a dialog plus
 * the shared Error phase. Control goes Loader, Initialize, ShakeTop, then a mode setup state,
 * Matching, TargetSelect, and the mode's confirm and finish states.
 */
using UnityEngine;
using Pluto.Network.DB;
using System.Collections.Generic;
using System.Linq;
using Pluto.Engine;
using Pluto.Model;
using Pluto.Network;

namespace Pluto.Menu {
	/// <summary>
	/// Every success and failure callback below only clears a busy flag, stores response data or
	/// records an error. None of them advances State.Phase, so all control flow stays in the
	/// per-frame state methods.
	/// </summary>
	public class SceneShakeMenu : SceneShakeBase,
		AcceptShakeListener.IEventListener,
		CancelShakeListener.IEventListener,
		CheckAcceptShakeListener.IEventListener,
		CheckAcceptShakeTradeListener.IEventListener,
		DrawShakeGachaListener.IEventListener,
		EndTradeListener.IEventListener,
		SearchShakeListener.IEventListener,
		SelectShakeListener.IEventListener,
		ShakeFriendListener.IEventListener,
		StartShakeFriendListener.IEventListener,
		StartShakeGachaListener.IEventListener,
		StartShakeListener.IEventListener,
		StartTradeListener.IEventListener,
		IGetMonsterListListener,
		IGetPartyListener,
		IGetGachaListListener {
		/// <summary>
		/// Instantiated by createUserInfo for each search result card and for the requester card
		/// inside the connect dialog.
		/// </summary>
		[SerializeField]
		private GameObject userInfoPrefab;
		/// <summary>
		/// Added under each card's MonsterIcon node and renamed "Icon". Other code finds it by the
		/// path "Button/MonsterIcon/Icon", so the name must stay.
		/// </summary>
		[SerializeField]
		private GameObject monsterIconPrefab;
		[SerializeField]
		private float _editorLatitude;
		[SerializeField]
		private float _editorLongitude;

		#region member

		/// <summary>
		/// Located by object name in Awake. smLoader waits on its IsEndLoad, and smGachaShake
		/// passes its Cache to the campaign advert.
		/// </summary>
		BundleLoad bundle;

		/// <summary>
		/// Child panels are resolved by name in Awake. If a child is renamed in the scene, Find
		/// returns null and the GetComponent calls that follow throw.
		/// </summary>
		protected Transform rightMenuT;
		protected Transform returnBtnT;
		protected Transform shakeTopT;
		protected Transform searchListT;
		protected Transform connectDialogT;
		protected Transform tradeMonsterSelectT;
		protected Transform tradeMatchingT;
		protected Transform tradeConfirmT;
		protected Transform gachaMatchingT;
		protected Transform gachaEffectT;
		protected Transform friendMatchingT;
		protected Transform shadeT;
		protected Transform bingoT;
		protected BingoCardCommon bingo;
		protected Transform debugLabelT;

		/// <summary>
		/// The loader object is active only while a location fetch coroutine runs. updateDebugLabel
		/// treats an inactive loader as "fetch finished".
		/// </summary>
		GPSLoader gpsLoader;
		TweenBasicEnterLeave rightMenuTween;
		TweenBasicEnterLeave returnBtnTween;
		TweenBasicEnterLeave shakeTopTween;
		TweenBasicEnterLeave searchListTween;
		TweenBasicEnterLeave connectDialogTween;
		TweenBasicEnterLeave tradeMatchingTween;
		TweenBasicEnterLeave tradeConfirmTween;
		TweenBasicEnterLeave gachaMatchingTween;
		TweenBasicEnterLeave friendMatchingTween;
		ShakeMonsterSelect tradeMonsterSelect;
		ShakeGachaAdvert advertCampaign;
		/// <summary>
		/// Cached text, so the debug label keeps showing the loading message until the GPS fetch
		/// ends.
		/// </summary>
		string gpsText = string.Empty;

		/// <summary>
		/// Set by onGetParty. smLoader waits on it before it requests the trade monster list.
		/// </summary>
		bool isGetParty;
		bool isGetMonsterList;
		/// <summary>
		/// User monster ids that sit in a party. onGetMonsterList drops these ids, so party members
		/// never reach the trade selector.
		/// </summary>
		List<string> ignoreMonsterList = new List<string>();
		/// <summary>
		/// Keyed by monster Id. Dictionary.Add throws on a duplicate id in one response. Handed to
		/// tradeMonsterSelect in smInitialize.
		/// </summary>
		Dictionary<string, Monster> monsterList = new Dictionary<string, Monster>();
		/// <summary>
		/// The event entry whose Object1 contains the shake gacha id. It stays null when the gacha
		/// list was empty or no event matches.
		/// </summary>
		EventInfo shakeGachaEvent;
		bool isGetGachaInfo;
		/// <summary>
		/// The first entry of the shake gacha list, or null when the list is empty.
		/// </summary>
		GachaInfo shakeGachaInfo;

		/// <summary>
		/// Sound effect names registered with the sound loader in smSELoader before they are
		/// played.
		/// </summary>
		string _seCountUp = "se_countup";
		string _seGachaStart = "se_gacha_start";
		string _seGachaBoxopen = "se_gacha_boxopen";
		string _seGachaDrumroll1 = "se_gacha_drumroll_1";
		string _seGachaDrumroll2 = "se_gacha_drumroll_2";
		string _seMonsterget = "se_monsterget";

		/// <summary>
		/// True from a request helper until the matching success callback clears it. Search and
		/// check callbacks leave it true when the server had no result yet.
		/// </summary>
		bool isExecConnect;
		/// <summary>
		/// True from requestCancelShake until onCancelShake. Cancel phases wait on it before they
		/// leave.
		/// </summary>
		bool isExecCancel;
		/// <summary>
		/// Set by callbacks when the server answered but had no result yet. The polling phases then
		/// call checkIncRetry and wait retryTimer before asking again.
		/// </summary>
		bool isRetry;
		/// <summary>
		/// With a 2 second wait and 10 retries, polling gives up after the tenth retry, about 20
		/// seconds of waiting plus request time, and moves to CommonPhase.TimeOut.
		/// </summary>
		float retryTimerInit = 2.0f;
		float retryTimer;
		int retryCountMax = 10;
		int retryCount;
		/// <summary>
		/// Time.realtimeSinceStartup at the last stamped request. checkServerError reports a
		/// timeout once Director.TimeOutSeconds have passed since this moment.
		/// </summary>
		float realCheckTime;

		/// <summary>
		/// In TargetSelect the user list is refreshed every 6 seconds, at most 10 times. After that
		/// the state goes to TimeOut.
		/// </summary>
		float searchTimerInit = 6.0f;
		float searchTimer;
		int searchCountMax = 10;
		int searchCount;

		/// <summary>
		/// Chooses which panel, tween and label keys Matching and TargetSelect use. The mode setup
		/// states set it just before they request Matching.
		/// </summary>
		gv.ShakeType shakeType;
		/// <summary>
		/// Filled by onSearchShake. setupUserInfoList builds one card per entry.
		/// </summary>
		List<OtherUser> shakeUserList = new List<OtherUser>();
		/// <summary>
		/// Card objects from setupUserInfoList. They are destroyed and cleared before every rebuild
		/// so stale cards never stay in the grid.
		/// </summary>
		List<GameObject> userObjList = new List<GameObject>();
		/// <summary>
		/// The same kept monsters as monsterList, as a list. createDummyUser picks a leader from
		/// it.
		/// </summary>
		List<Monster> dummyMonsterList = new List<Monster>();
		/// <summary>
		/// The chosen partner. It is set by tapping a card, copied from requestUser on accept, or
		/// replaced by the check-accept responses.
		/// </summary>
		OtherUser connectUser;
		/// <summary>
		/// A user who has already asked to connect with us. It comes from search and select
		/// responses and makes TargetSelect show the connect dialog.
		/// </summary>
		OtherUser requestUser;

		/// <summary>
		/// Own monster chosen in the trade selector. Its Id is sent with startShake and startTrade.
		/// </summary>
		Monster tradeMonster;
		/// <summary>
		/// Standalone model of tradeMonster created with no parent. smTradeMonsterSelect destroys
		/// it, so a new pick always gets a new model.
		/// </summary>
		GameObject myMonsterObj;
		/// <summary>
		/// Partner's monster, built from the partner's data in onCheckAcceptShake.
		/// </summary>
		Monster targetMonster;
		GameObject targetMonsterObj;
		/// <summary>
		/// The monster received. onCheckAcceptShakeTrade sets it from the partner, then onEndTrade
		/// or onDrawShakeGacha replaces it; the finish states show it in monster details.
		/// </summary>
		Monster getMonster;

		/// <summary>
		/// Set by the connect dialog buttons. Both are cleared together once TargetSelect phase 12
		/// handles either one.
		/// </summary>
		bool isConnectDialogOk;
		bool isConnectDialogCancel;

		/// <summary>
		/// Shake accumulator; see checkShake. The threshold is 5 and the per-frame decay is 0.3.
		/// </summary>
		float totalShakeCount;
		float _checkShakeCount = 5f;
		float _subShakeCount = 0.3f;

		/// <summary>
		/// Phase numbers shared by every state. They sit at 100 and above, clear of the mode phases
		/// (0 to 51), and +1 and +2 are their follow-up steps. checkServerError writes Error into
		/// State.Phase directly, so every state that calls it must handle Error and Error+1.
		/// </summary>
		enum CommonPhase {
			Cancel = 100,
			Leave = 200,
			TimeOut = 300,
			Error = 400,
		}
		#endregion

		#region unity message
		/// <summary>
		/// Resolves all panels and components once. BundleData and GPSLoader must exist in the
		/// scene and every named child must be present, or a null reference follows here. The
		/// selector shares this screen's monsterDetails.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			bundle = GameObject.Find("BundleData").GetComponent<BundleLoad>();
			rightMenuT = this.transform.Find("RightMenu");
			returnBtnT = this.transform.Find("ReturnBtn");
			shakeTopT = this.transform.Find("ShakeTop");
			searchListT = this.transform.Find("SearchList");
			connectDialogT = this.transform.Find("ConnectDialog");
			tradeMonsterSelectT = this.transform.Find("TradeMonsterSelect");
			tradeMatchingT = this.transform.Find("TradeMatching");
			tradeConfirmT = this.transform.Find("TradeConfirm");
			gachaMatchingT = this.transform.Find("GachaMatching");
			gachaEffectT = this.transform.Find("GachaEffect");
			friendMatchingT = this.transform.Find("FriendMatching");
			shadeT = this.transform.Find("shadePanel");
			debugLabelT = this.transform.Find("DebugLabel");

			rightMenuTween = rightMenuT.GetComponent<TweenBasicEnterLeave>();
			returnBtnTween = returnBtnT.GetComponent<TweenBasicEnterLeave>();
			shakeTopTween = shakeTopT.GetComponent<TweenBasicEnterLeave>();
			searchListTween = searchListT.GetComponent<TweenBasicEnterLeave>();
			connectDialogTween = connectDialogT.GetComponent<TweenBasicEnterLeave>();
			tradeMatchingTween = tradeMatchingT.GetComponent<TweenBasicEnterLeave>();
			tradeConfirmTween = tradeConfirmT.GetComponent<TweenBasicEnterLeave>();
			gachaMatchingTween = gachaMatchingT.GetComponent<TweenBasicEnterLeave>();
			friendMatchingTween = friendMatchingT.GetComponent<TweenBasicEnterLeave>();

			tradeMonsterSelect = tradeMonsterSelectT.GetComponent<ShakeMonsterSelect>();
			tradeMonsterSelect.MonsterDetails = this.monsterDetails;

			gpsLoader = GameObject.Find("GPSLoader").transform.GetComponent<GPSLoader>();
			// The advert button sits under the gacha panel, so it is found through gachaMatchingT
			// rather than from the root.
			advertCampaign = gachaMatchingT.Find("CampaignAdvert/Button").GetComponent<ShakeGachaAdvert>();
		}

		protected override void Start() {
			// The bingo card is resolved in Start, not Awake. The finish states call
			// reloadBingoList on it after a trade, gacha or friend shake completes.
			bingoT = this.gameObject.transform.FindChild("HeaderAreaPanel/HeaderArea/BingoBtn/BingoCard");
			bingo   = bingoT.gameObject.GetComponent<BingoCardCommon> ();

			// Only the top panel starts visible. Every other panel is switched on by the state
			// that enters it.
			shakeTopT.gameObject.SetActive(true);
			searchListT.gameObject.SetActive(false);
			connectDialogT.gameObject.SetActive(false);
			tradeMatchingT.gameObject.SetActive(false);
			tradeConfirmT.gameObject.SetActive(false);
			gachaMatchingT.gameObject.SetActive(false);
			gachaEffectT.gameObject.SetActive(false);
			friendMatchingT.gameObject.SetActive(false);
			rightMenuT.Find("ShakeBtn").gameObject.SetActive(false);
			// Panels are set up before base.Start, so their visibility is already fixed when the
			// inherited start-up runs.
			base.Start();

			AnalyticsManager.LogEvent(AnalyticsManager.SCENE_SHAKE_UI);
		}

		protected override void Update() {
			// The label is refreshed before base.Update, so it shows the state name and phase as
			// they stood at the end of the previous frame.
			updateDebugLabel();
			base.Update();
		}
		#endregion

		#region Utility
		void updateDebugLabel() {
			// Nothing runs unless the DebugLabel object is active, so in normal play this costs
			// nothing per frame.
			if (debugLabelT.gameObject.activeSelf) {
				UILabel dl = debugLabelT.Find("Label").GetComponent<UILabel>();

				dl.text = "State:" + stateName + "\nPhase:" + State.Phase;

				// Input.acceleration is in units of g, so subtracting 1 from its magnitude gives
				// about 0 at rest. checkShake uses the same formula.
				float accel = Mathf.Sqrt((Mathf.Pow(Input.acceleration.x,2) + Mathf.Pow(Input.acceleration.y,2) + Mathf.Pow(Input.acceleration.z,2)))-1f;
				dl.text += "\nAccel:" + accel;

				// GPS処理
				if (!gpsLoader.gameObject.activeSelf) {
					if (gpsLoader.IsGetLocation) {
						gpsText = "\nLatitude:" + gpsLoader.latitude;
						gpsText += "\nLongitude:" + gpsLoader.longitude;
					} else {
						gpsText = "\nget location failed.";
					}
				}
				dl.text += gpsText;
			}
		}

		// GPSの現在位置取得
		void getLocation() {
			// The loader is activated first so updateDebugLabel sees the fetch as running. The
			// callback deactivates it whatever the result; Matching later reads IsGetLocation to
			// learn whether a position was obtained.
			gpsLoader.gameObject.SetActive(true);
			gpsText = "\nget location loading...";
			StartCoroutine(gpsLoader.getLocation((bool r) => {
				gpsLoader.gameObject.SetActive(false);
			}));
		}
		#endregion

		#region Override method
		/// <summary>
		/// Maps the requested state name in nextState to a state method and pushes it. Names not
		/// matched here go to base.smAllocation. Every state change in this screen therefore goes
		/// through setState with one of these strings.
		/// </summary>
		protected override StateStack.Result smAllocation()
		{
			StateStack.Result result = StateStack.Result.Yield;
			switch (nextState) {
			case "ShakeTop":
				updateState();
				State.Push(smShakeTop);
				return result;
			case "TargetSelect":
				updateState();
				State.Push(smTargetSelect);
				return result;
			case "Matching":
				updateState();
				State.Push(smMatching);
				break;
			case "TradeMonsterSelect":
				updateState();
				State.Push(smTradeMonsterSelect);
				return result;
			case "TradeShake":
				updateState();
				State.Push(smTradeShake);
				return result;
			case "TradeConfirm":
				updateState();
				State.Push(smTradeConfirm);
				return result;
			case "TradeFinish":
				updateState();
				State.Push(smTradeFinish);
				return result;
			case "GachaShake":
				updateState();
				State.Push(smGachaShake);
				return result;
			case "GachaFinish":
				updateState();
				State.Push(smGachaFinish);
				return result;
			case "FriendShake":
				updateState();
				State.Push(smFriendShake);
				return result;
			case "FriendFinish":
				updateState();
				State.Push(smFriendFinish);
				return result;
			}
			return base.smAllocation();
		}

		/// <summary>
		/// Phase 0 waits for a connection, then asks for parties, the shake gacha list and the
		/// event list, and starts the advert bundle load.
		/// </summary>
		protected override StateStack.Result smLoader()
		{
			stateName = "Loader";
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				if (IsConnected) {
					RequestHelper.getPartyAll(this);
					RequestHelper.getGachaList(this, gv.GachaType.ShakeGacha);
					RequestHelper.getEventInfoList(this);
					List<string> nameList = new List<string>();
					nameList.Add("ui_gatshainfo_sh");
					this.bundle.SetData(nameList);
					
					State.Phase++;
				}
				break;
			// The trade monster list is requested only after onGetParty has filled
			// ignoreMonsterList, because onGetMonsterList filters by that list. Requesting both at
			// once could let party monsters through.
			case 1:
				if (isGetParty) {
					// トレードモンスターリスト取得リクエスト
					RequestHelper.getTradeMonsterList(this);
					State.Phase++;
				}
				break;
			case 2:
				// Waits for all four results. The gacha event is matched only when a shake gacha
				// exists; otherwise shakeGachaEvent stays null.
				if (isGetMonsterList && isGetGachaInfo && isLoadEvent && bundle.IsEndLoad) {
					if(shakeGachaInfo != null) {
						shakeGachaEvent = eventInfoList.Find(x => x.Object1.Contains(shakeGachaInfo.GachaId));
					}
					State.Pull();
				}
				break;
			}
			return result;
		}

		protected override StateStack.Result smSELoader()
		{
			stateName = "SELoader";
			StateStack.Result result = StateStack.Result.Yield;
			// On first entry it queues every sound this screen plays and pushes the shared loader.
			// When control returns with Begin false, the loader has finished and this state pulls
			// itself.
			if (State.Begin) {
				AddRequestSE(_seButtonCancel);
				AddRequestSE(_seButtonDecide);
				AddRequestSE(_seButtonSelect);
				AddRequestSE(_seCountUp);
				AddRequestSE(_seGachaStart);
				AddRequestSE(_seGachaBoxopen);
				AddRequestSE(_seGachaDrumroll1);
				AddRequestSE(_seGachaDrumroll2);
				AddRequestSE(_seMonsterget);
				State.Push(StateSELoader);
			} else {
				State.Pull();
			}
			return result;
		}

		protected override StateStack.Result smInitialize()
		{
			stateName = "Initialize";
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			// The selector gets the filtered monsters and calls onClickMonsterSelect by name when
			// an icon is clicked.
			tradeMonsterSelect.setMonsterDic(monsterList);
			tradeMonsterSelect.setIconClickEvent(this, "onClickMonsterSelect");
			tradeMonsterSelect.updateList();
			// The GPS fetch starts here, long before Matching needs a position.
			getLocation();
			shakeTopTween.enter();
			rightMenuTween.enter();
			setState("ShakeTop");
			State.Pull();
			return result;
		}

		// シェイクのトップ: トレード・ガチャ・フレンドのボタンを待ち、選ばれたらトップを閉じて次の状態へ
		private StateStack.Result smShakeTop()
		{
			// Phase 0 re-enters the panels, because the state is also reached again from cancel,
			// timeout and finish paths where they may have left.
			stateName = "ShakeTop";
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				shakeTopT.gameObject.SetActive(true);
				if (!shakeTopTween.IsEnter) {
					shakeTopTween.enter();
				}
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter();
				}
				State.Phase++;
				break;
			case 1:
				IsEnableClick = true;
				// Any button callback that called setState ends this state. The top slides out and
				// the pull hands control to smAllocation for the chosen state.
				if (!isNextState("None")) {
					IsEnableClick = false;
					shakeTopTween.leave();
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}

		private StateStack.Result smMatching()
		{
			// The first switch picks the panel, tween and label keys for the current mode. Only
			// Trade sends a monster id; Gacha and Friend send an empty string.
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			UILocalize label = null;
			string cancelLabelKey = string.Empty;
			string resMonsterId = string.Empty;
			Transform parentT = null;
			TweenBasicEnterLeave twe = null;
			switch (shakeType) {
				case gv.ShakeType.Trade:
					label = tradeMatchingT.Find("ExplanWindow/Description").GetComponent<UILocalize>();
					cancelLabelKey = "SH_15";
					resMonsterId = tradeMonster.Id;
					parentT = tradeMatchingT;
					twe = tradeMatchingTween;
					break;
				case gv.ShakeType.Gacha:
					label = gachaMatchingT.Find("ExplanWindow/Description").GetComponent<UILocalize>();
					cancelLabelKey = "SH_15";
					parentT = gachaMatchingT;
					twe = gachaMatchingTween;
					break;
				case gv.ShakeType.Friend:
					label = friendMatchingT.Find("ExplanWindow/Description").GetComponent<UILocalize>();
					cancelLabelKey = "SH_37";
					parentT = friendMatchingT;
					twe = friendMatchingTween;
					break;
			}
			switch (State.Phase) {
			// Clicks stay enabled while the player is asked to shake, so the back button can set a
			// next state and reach Leave without any server cancel, since nothing has been
			// requested yet.
			case 0:
				connectUser = null;
				requestUser = null;
				IsEnableClick = true;
				// シェイク検出
				if (checkShake()) {		// シェイクフラグが有効なら
					if(gpsLoader.IsGetLocation) {
						requestStartShake(shakeType, gpsLoader.latitude, gpsLoader.longitude, resMonsterId);
						label.key = "SH_16";
						label.value = Localized.Text(label.key);
						State.Phase++;
					} else {
						State.Phase = 20;
						setDialog("ShakeGetLocationFailure");
					}
				}
				// イベント検出
				else if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			case 1:
				// Waits for onStartShake before the first search. A failure here goes through
				// checkServerError into the Error phase instead.
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					requestSearchShake();
					State.Phase++;
				}
				break;
			case 2:
				// サーバーエラー検出
				if (!checkServerError()) {
					if (!isExecConnect) {
						LoadingDeactivate();
						setState("TargetSelect");
						State.Phase = (int)CommonPhase.Leave;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 3:
				// During the wait clicks are enabled. A back press here must cancel the shake on
				// the server, so it goes to Cancel rather than Leave.
				IsEnableClick = true;
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestSearchShake();
					State.Phase--;
				} else if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case 20:
				returnBtnTween.leave();
				setState("ShakeTop");
				State.Phase = (int)CommonPhase.Leave;
				break;
			// Cancel sends cancelShake, requests the top and shows loading. The next phase waits
			// for onCancelShake before it leaves.
			case (int)CommonPhase.Cancel:
				requestCancelShake();
				setState("ShakeTop");
				LoadingActivate(0, true);
				State.Phase++;
				break;
			case (int)CommonPhase.Cancel + 1:
				if (!checkServerError() && !isExecCancel) {
					LoadingDeactivate();
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			case (int)CommonPhase.Leave:
				// ShakeTop表示中を前提
				if(myMonsterObj != null) {
					myMonsterObj.SetActive(false);
				}
				twe.leave();
				State.Phase++;
				break;
			case (int)CommonPhase.Leave+1:
				// The description label is reset to its idle key only after the tween ends, so the
				// text does not change visibly while the panel slides out.
				if (twe.IsFinished()) {
					label.key = cancelLabelKey;
					label.value = Localized.Text(label.key);
					parentT.gameObject.SetActive(false);
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				State.Phase++;
				// The timeout dialog is shown with a different Yes label. Yes restarts the search
				// with a fresh retry budget; any other answer cancels and returns to the top.
				setDialog("ConnectionTimeout", null, true);
				_dialog.YesBtnLabel = "GA_21";
				break;
			case (int)CommonPhase.TimeOut + 1:
				if (_dialog.Result == DialogCommon.Results.Yes) {
					resetRetry();
					requestSearchShake();
					State.Phase = 2;
				} else {
					ClearServerError(false);
					requestCancelShake();
					setState("ShakeTop");
					LoadingActivate(0, true);
					returnBtnTween.leave();
					State.Phase++;
				}
				break;
			// エラー
			case (int)CommonPhase.Error:
				ClearServerError(false);
				requestCancelShake();
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut+2:
			case (int)CommonPhase.Error+1:
				// Leaves once the cancel has finished. It also leaves if the cancel itself failed,
				// so a failed cancel cannot keep the screen waiting on isExecCancel.
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					ClearServerError(false);
					LoadingDeactivate();
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			}
			return result;
		}

		private StateStack.Result smTargetSelect()
		{
			// startLabel is the connect dialog message. cancelState goes back to the mode setup
			// screen and successState is the step after a confirmed match.
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			string startLabel = string.Empty;
			string cancelState = string.Empty;
			string successState = string.Empty;
			switch (shakeType) {
				case gv.ShakeType.Trade:
					startLabel = "SH_25";
					cancelState = "TradeShake";
					successState = "TradeConfirm";
					break;
				case gv.ShakeType.Gacha:
					startLabel = "SH_21";
					cancelState = "GachaShake";
					successState = "GachaFinish";
					break;
				case gv.ShakeType.Friend:
					startLabel = "SH_27";
					cancelState = "FriendShake";
					successState = "FriendFinish";
					break;
			}
			switch (State.Phase) {
			case 0:
				searchListT.gameObject.SetActive(true);
				// The search list is not shown when a request is already waiting, because phase 1
				// goes straight to the connect dialog.
				if (requestUser == null && !searchListTween.IsEnter) {
					searchListTween.enter();
				}
				if (!returnBtnTween.IsEnter) {
					returnBtnTween.enter();
				}
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter();
				}
				// A partner model from an earlier confirm screen is destroyed, so a new match
				// builds its own.
				if(targetMonsterObj != null) {
					Destroy(targetMonsterObj);
					targetMonsterObj = null;
				}
				setupUserInfoList();
				// resetRetry sets searchTimer to 0, so phase 1 refreshes the list on its first
				// frame. After that it refreshes every searchTimerInit seconds.
				resetRetry();
				State.Phase++;
				break;
			case 1:
				IsEnableClick = true;
				// リクエストされてたら
				if (requestUser != null) {
					State.Phase = 10;
				}
				// 先に誰かを選択してたら
				else if (connectUser != null) {
					State.Phase = 20;
				}
				// MonsterDetailsへ
				else if (!isNextState("None")) {
					switch (nextState) {
					case "MonsterDetails":
						// Monster details opens over this state without cancelling the shake on
						// the server. Only the panels leave.
						monsterDetails.setEnableLocked(false);
						headerAreaController.EndMainContent ();
						searchListTween.leave();//詳細表示の為
						rightMenuTween.leave();
						returnBtnTween.leave();
						State.Phase = (int)CommonPhase.Leave;
						break;
					default:
						// Any other navigation, including back, cancels the shake on the server
						// first.
						searchListTween.leave();
						State.Phase = (int)CommonPhase.Cancel;
						break;
					}
				} else {
					searchTimer -= Director.DeltaTime;
					// Example: after a successful refresh searchTimer is 6. Once it drops below 0,
					// refresh number searchCount+1 is sent. When searchCount reaches 10 the state
					// times out instead.
					if (searchTimer < 0) {
						if (searchCount < searchCountMax) {
							requestSearchShake();
							searchCount++;
							State.Phase++;
						} else {
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 2:
				// A refresh that returns neither users nor a request sets isRetry. Here that is
				// treated as a lost session: it shows the ShakeCancel dialog and goes to Error.
				if (!checkServerError()) {
					if (!isExecConnect) {
						LoadingDeactivate();
						setupUserInfoList();
						searchTimer = searchTimerInit;
						State.Phase--;
					} else if (isRetry) {
						State.Phase = (int)CommonPhase.Error;
						setDialog("ShakeCancel");
					}
				}
				break;
			case 10:
				connectDialogT.gameObject.SetActive(true);
				connectDialogTween.enter();
				// The old "info" card is destroyed immediately rather than deferred, so a later
				// Find of "info" cannot return the stale card.
				Transform ti = connectDialogT.Find("UserInfoRoot/info");
				if(ti != null) {
					DestroyImmediate(ti.gameObject);
				}

				GameObject go = createUserInfo(connectDialogT.Find("UserInfoRoot").gameObject, requestUser);
				go.name = "info";
				// The card is drawn 10 above the dialog panel, and its colliders are disabled so
				// it cannot be tapped inside the dialog.
				go.GetComponent<UIPanel>().depth = connectDialogT.GetComponent<UIPanel>().depth + 10;
				go.transform.Find("Button").GetComponent<BoxCollider>().enabled = false;
				go.transform.Find("Button/MonsterIcon/Icon").GetComponent<BoxCollider>().enabled = false;

				connectDialogT.Find("Message").GetComponent<UILabel>().text = Localized.Text(startLabel);
				State.Phase++;
				break;
			case 11:
				if (connectDialogTween.IsFinished()) {
					State.Phase++;
				}
				break;
			case 12:
				IsEnableClick = true;
				// OK accepts the requester as partner and then polls checkAcceptShake from phase
				// 13. Cancel drops the request and cancels the shake on the server.
				if (isConnectDialogOk) {
					connectUser = requestUser;
					requestAcceptShake(connectUser.UserId);
					LoadingActivate(0, true);
					isConnectDialogOk = false;
					isConnectDialogCancel = false;
					State.Phase++;
				} else if (isConnectDialogCancel) {
					isConnectDialogOk = false;
					isConnectDialogCancel = false;
					requestUser = null;
					connectDialogTween.leave();
					if (searchListTween.IsEnter) {
						searchListTween.leave();
					}
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case 13:
				// Waits for onAcceptShake, then polls whether both sides agree, sharing phases 50
				// and 51 with the select path.
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					requestCheckAcceptShake();
					State.Phase = 50;
				}
				break;
			case 20:
				// Reached after the player taps a card. The select response may show that this
				// user or another user has requested us in the meantime.
				requestSelectShake(connectUser.UserId);
				LoadingActivate(0, true);
				State.Phase++;
				break;
			case 21:
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					// リクエストされていない
					if (requestUser == null) {
						searchListTween.leave();
						requestCheckAcceptShake();
						State.Phase = 50;
					}
					// リクエストされた
					else {
						LoadingDeactivate();
						State.Phase = 10;
					}
				}
				break;
			case 50:
				// サーバーエラー検出
				if (!checkServerError()) {
					if (!isExecConnect) {
						if (connectDialogTween.IsEnter) {
							connectDialogTween.leave();
						}
						if (searchListTween.IsEnter) {
							searchListTween.leave();
						}
						LoadingDeactivate();
						setState(successState);
						State.Phase = (int)CommonPhase.Leave;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 51:
				IsEnableClick = true;
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestCheckAcceptShake();
					State.Phase -= 1;
				} else if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case (int)CommonPhase.Cancel:
				requestCancelShake();
				if (!isNextState("ChangeSceneOther")) {
					setState(cancelState);
				}
				LoadingActivate(0, true);
				State.Phase++;
				break;
			case (int)CommonPhase.Cancel + 1:
				if (!checkServerError() && !isExecCancel) {
					LoadingDeactivate();
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			case (int)CommonPhase.Leave:
				// The dialog is deactivated once its tween ends. The state pulls only when both
				// the list and the dialog have finished leaving.
				if (connectDialogTween.IsFinished()) {
					connectDialogT.gameObject.SetActive(false);
				}
				if (searchListTween.IsFinished() && !connectDialogT.gameObject.activeSelf) {
					searchListT.gameObject.SetActive(false);
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				// A timeout cancels the shake on the server and shows a dialog. After that the
				// state returns to the top, not to the mode setup screen.
				ClearServerError(false);
				requestCancelShake();
				State.Phase++;
				setDialog("ConnectionTimeout");
				break;
			case (int)CommonPhase.TimeOut + 1:
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// 接続エラー
			case (int)CommonPhase.Error:
				// A connection error returns to the mode setup screen, so the player can shake
				// again.
				ClearServerError(false);
				requestCancelShake();
				setState(cancelState);
				LoadingActivate(0, true);
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut + 2:
			case (int)CommonPhase.Error + 1:
				// This state leaves through Leave so the panels slide out. Compare the finish
				// states, which pull directly.
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					// シェイク中
					ClearServerError(false);
					LoadingDeactivate();
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			}
			return result;
		}
		#endregion

		#region Trade

		StateStack.Result smTradeMonsterSelect()
		{
			// Shows the trade selector. The player's pick goes through onClickMonsterSelect, which
			// requests TradeShake.
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter();
				}
				if(!returnBtnTween.IsEnter) {
					returnBtnTween.enter();
				}
				tradeMonsterSelect.open();
				// The previous own model is destroyed so the newly picked monster gets a new model
				// in TradeShake.
				if(myMonsterObj != null) {
					Destroy(myMonsterObj);
					myMonsterObj = null;
				}
				State.Phase++;
				break;
			case 1:
				IsEnableClick = true;
				if (!isNextState("None")) {
					IsEnableClick = false;
					switch (nextState) {
					case "MonsterDetails":
						// Monster details opens with the selector closed and the menus out. The
						// two close calls pass different flags, and phase 2 waits until the
						// selector has deactivated itself either way.
						monsterDetails.setEnableLocked (true);
						headerAreaController.EndMainContent ();
						tradeMonsterSelect.close (false);
						rightMenuTween.leave ();
						returnBtnTween.leave ();
						State.Phase++;
						break;
					default:
						tradeMonsterSelect.close(true);
						State.Phase++;
						break;
					}
				}
				break;
			case 2:
				if(!tradeMonsterSelect.gameObject.activeSelf) {
					State.Pull();
					return result;
				}
				break;
			}
			return result;

		}

		StateStack.Result smTradeShake() {
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				// If the model prefab is not cached, its id is queued and loaded with a loading
				// overlay, and phase 1 waits for IsLoadMonster. If it is cached, loading is
				// skipped.
				GameObject tagMonsterPrefab = assetsPool.GetMonsterPrefab (tradeMonster.MonsterModelId);
				if (tagMonsterPrefab == null) {
					State.Phase++;
					monsterIdList.Add (tradeMonster.MonsterModelId);
					loadMonster (true);
					LoadingActivate (0, true);
				} else {
					State.Phase = 2;
				}
				break;

			case 1:
				if (IsLoadMonster) {
					LoadingDeactivate ();
					State.Phase++;
				}
				break;


			case 2:
				tradeMatchingT.gameObject.SetActive (true);
				// The matching panel shows the chosen monster's name, level, element and rarity
				// through setupTradeInfo.
				setupTradeInfo (tradeMatchingT.Find ("MyMonster").gameObject, tradeMonster);
				GameObject myCharPrefab = assetsPool.GetMonsterPrefab (tradeMonster.MonsterModelId);
				if (myCharPrefab == null) {
					GameHelper.Error ("myCharPrefab:" + tradeMonster.MonsterModelId + " not found");
					if (myMonsterObj != null) {
						Destroy (myMonsterObj);
						myMonsterObj = null;
					}
				} else if (myMonsterObj == null) {
					myMonsterObj = NGUITools.AddChild (null, myCharPrefab);
					PLBtlUnit myUnit = myMonsterObj.GetComponent<PLBtlUnit> ();
					myUnit.rigidbody2D.isKinematic = true;
					myUnit.IsStandalone = true;
					myUnit.ApplyRequestSequence (PLObjUnit.SkillIdle);
					myUnit.Scale = 1.5f;
				}
				if (myMonsterObj != null) {
					myMonsterObj.transform.localPosition = new Vector3 (-2.6f, -0.615f, 0);
					// Kept hidden until the panel tween finishes, so the model does not appear
					// before the panel has slid in.
					myMonsterObj.SetActive (false);
				}
				if (!returnBtnTween.IsEnter) {
					returnBtnTween.enter ();
				}
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter ();
				}
				tradeMatchingTween.enter ();
				State.Phase++;
				break;
			case 3:
				if (tradeMatchingTween.IsFinished ()) {
					if (myMonsterObj != null) {
						myMonsterObj.SetActive (true);
					}
					// shakeType is set just before Matching runs, because Matching reads it to
					// pick the trade panel and send the monster id.
					shakeType = gv.ShakeType.Trade;
					setState ("Matching");
					State.Pull ();
					return result;
				}
				break;
			}
			return result;
		}

		StateStack.Result smTradeConfirm() {
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				// Loads the partner's monster model if needed, as TradeShake does for the own
				// monster.
				GameObject targetMonsterPrefab = assetsPool.GetMonsterPrefab (targetMonster.MonsterModelId);
				if (targetMonsterPrefab == null) {
					State.Phase++;
					monsterIdList.Add (targetMonster.MonsterModelId);
					loadMonster (true);
					LoadingActivate (0, true);
				} else {
					State.Phase = 2;
				}
				break;

			case 1:
				if (IsLoadMonster) {
					LoadingDeactivate ();
					State.Phase++;
				}
				break;


			case 2:
				tradeConfirmT.gameObject.SetActive (true);
				setupTradeInfo (tradeConfirmT.Find ("MyMonster").gameObject, tradeMonster);
				setupTradeInfo (tradeConfirmT.Find ("TargetMonster").gameObject, targetMonster);
				// The partner's name replaces the name label under the target monster info.
				tradeConfirmT.Find ("TargetMonster/Name").GetComponent<UILabel> ().text = connectUser.Name;

				GameObject targetCharPrefab = assetsPool.GetMonsterPrefab (targetMonster.MonsterModelId);
				if (targetCharPrefab == null) {
					GameHelper.Error ("targetMonster:" + targetMonster.MonsterModelId + " not found");
					if(targetMonsterObj != null) {
						Destroy (targetMonsterObj);
						targetMonsterObj = null;
					}
				} else if(targetMonsterObj == null) {
					targetMonsterObj = NGUITools.AddChild (null, targetCharPrefab);
					PLBtlUnit myUnit = targetMonsterObj.GetComponent<PLBtlUnit> ();
					myUnit.rigidbody2D.isKinematic = true;
					myUnit.IsStandalone = true;
					myUnit.ApplyRequestSequence (PLObjUnit.SkillIdle);
					myUnit.Scale = 1.5f;
					// The partner model is flipped so the two monsters face each other.
					myUnit.IsFlipped = true;
				}

				if (myMonsterObj != null) {
					// The own model is moved slightly higher here than on the matching screen,
					// level with the partner model.
					myMonsterObj.transform.localPosition = new Vector3 (-2.6f, -0.415f, 0);
					myMonsterObj.SetActive (false);
				}
				if (targetMonsterObj != null) {
					targetMonsterObj.transform.localPosition = new Vector3 (1.5f, -0.415f, 0);
					targetMonsterObj.SetActive (false);
				}

				if (!returnBtnTween.IsEnter) {
					returnBtnTween.enter ();
				}
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter ();
				}
				tradeConfirmTween.enter ();
				State.Phase++;
				break;
			case 3:
				if (tradeConfirmTween.IsFinished ()) {
					if (myMonsterObj != null) {
						myMonsterObj.SetActive (true);
					}
					if (targetMonsterObj != null) {
						targetMonsterObj.SetActive (true);
					}
					State.Phase++;
				}
				break;
			case 4:
				// Waits for the player. The confirm button runs onClickTradeFinish, which sends
				// the check request and jumps straight to phase 10.
				IsEnableClick = true;
				if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case 10:
				// Moves on only after the partner has also confirmed (Agree). Until then it polls
				// every 2 seconds, up to 10 times, and the player can still back out from phase
				// 11.
				if (!checkServerError()) {
					if (!isExecConnect) {
						if (connectDialogTween.IsEnter) {
							connectDialogTween.leave();
						}
						if (searchListTween.IsEnter) {
							searchListTween.leave();
						}
						LoadingDeactivate();
						setState("TradeFinish");
						State.Phase = (int)CommonPhase.Leave;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 11:
				IsEnableClick = true;
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestCheckAcceptShakeTrade();
					State.Phase--;
				} else if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case (int)CommonPhase.Cancel:
				requestCancelShake();
				setState("TradeShake");
				LoadingActivate(0, true);
				if (myMonsterObj != null) {
					myMonsterObj.SetActive(false);
				}
				if (targetMonsterObj != null) {
					targetMonsterObj.SetActive(false);
				}
				tradeConfirmTween.leave();
				State.Phase++;
				break;
			case (int)CommonPhase.Cancel + 1:
				if (!checkServerError() && !isExecCancel) {
					LoadingDeactivate();
					// Cancel has already hidden the models and started the tween leaving, so it
					// skips Leave and only waits for the tween.
					State.Phase = (int)CommonPhase.Leave + 1;
				}
				break;
			case (int)CommonPhase.Leave:
				if(myMonsterObj != null) {
					myMonsterObj.SetActive(false);
				}
				if(targetMonsterObj != null) {
					targetMonsterObj.SetActive(false);
				}
				tradeConfirmTween.leave();
				State.Phase++;
				break;
			case (int)CommonPhase.Leave+1:
				if (tradeConfirmTween.IsFinished()) {
					tradeConfirmT.gameObject.SetActive(false);
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				ClearServerError(false);
				requestCancelShake();
				State.Phase++;
				setDialog("ConnectionTimeout");
				break;
			case (int)CommonPhase.TimeOut + 1:
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// 接続エラー
			case (int)CommonPhase.Error:
				ClearServerError(false);
				requestCancelShake();
				setState("TradeShake");
				LoadingActivate(0, true);
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut + 2:
			case (int)CommonPhase.Error + 1:
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					// シェイク中
					ClearServerError(false);
					LoadingDeactivate();
					State.Phase = (int)CommonPhase.Leave;
				}
				break;
			}
			return result;
		}

		StateStack.Result smTradeFinish() {
			StateStack.Result result = StateStack.Result.Yield;
			switch (State.Phase) {
			case 0:
				// The menus leave first. The trade request is sent only once the right menu has
				// finished sliding out.
				headerAreaController.EndMainContent ();
				rightMenuTween.leave();
				returnBtnTween.leave();
				State.Phase++;
				break;
			case 1:
				if (rightMenuTween.IsFinished()) {
					LoadingActivate(0, true);
					requestStartTrade(tradeMonster.Id);
					State.Phase = 10;
				}
				break;
			case 10:
				// startTrade must finish before endTrade. endTrade failing with code 80 is treated
				// as "not ready": it sets isRetry and phase 20 retries every 2 seconds.
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					requestEndTrade();
					State.Phase = 20;
				}
				break;
			case 20:
				// サーバーエラー検出
				if (!checkServerError()) {
					if (!isExecConnect) {
						// The flag is cleared before the refetch, so phase 30 waits for the new
						// list with the traded monster instead of passing on stale data.
						isGetMonsterList = false;
						RequestHelper.getTradeMonsterList(this);
						State.Phase = 30;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 21:
				IsEnableClick = true;
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestEndTrade();
					State.Phase--;
				} else if (!isNextState("None")) {
					State.Phase = (int)CommonPhase.Cancel;
				}
				break;
			case 30:
				if (isGetMonsterList) {
					LoadingDeactivate();
					shadeT.gameObject.SetActive(false);
					// Shows the received monster. ShakeTop is set and committed with updateState,
					// then MonsterDetails is requested as the next state.
					monsterDetails.setMonsterDetails(getMonster);
					monsterDetails.setEnableLocked(false);
					bingo.reloadBingoList();
					setState("ShakeTop");
					updateState();
					setState("MonsterDetails");
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				ClearServerError(false);
				requestCancelShake();
				State.Phase++;
				setDialog("ConnectionTimeout");
				break;
			case (int)CommonPhase.TimeOut + 1:
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// 接続エラー
			case (int)CommonPhase.Error:
				ClearServerError(false);
				requestCancelShake();
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut + 2:
			case (int)CommonPhase.Error + 1:
				// Finish states pull straight after a cancel or error, because their panels have
				// already left in phase 0.
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					// シェイク中
					ClearServerError(false);
					LoadingDeactivate();
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}
		#endregion

		#region GachaShake
		StateStack.Result smGachaShake()
		{
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				gachaMatchingT.gameObject.SetActive(true);

				// The advert plays the gacha's movie when a shake gacha exists, or no movie
				// otherwise, together with the matched event.
				if(shakeGachaInfo != null) {
					advertCampaign.SetAdvertStart(bundle.Cache, 1, shakeGachaInfo.Movie, "sef_introduction_sh", shakeGachaEvent);
				} else {
					advertCampaign.SetAdvertStart(bundle.Cache, 1, null, "sef_introduction_sh", shakeGachaEvent);
				}

				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter();
				}
				if (!returnBtnTween.IsEnter) {
					returnBtnTween.enter();
				}
				gachaMatchingTween.enter();
				State.Phase++;
				break;
			case 1:
				if (gachaMatchingTween.IsFinished()) {
					// As in TradeShake, the mode is set just before Matching, which reads it.
					shakeType = gv.ShakeType.Gacha;
					setState("Matching");
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}

		StateStack.Result smGachaFinish() {
			StateStack.Result result = StateStack.Result.Yield;
			// The effect component is looked up every frame, before the switch, because phases 30
			// and 31 both use it.
			ShakeGachaEffect sge = gachaEffectT.GetComponent<ShakeGachaEffect>();
			switch (State.Phase) {
			case 0:
				headerAreaController.EndMainContent ();
				rightMenuTween.leave();
				returnBtnTween.leave();
				State.Phase++;
				break;
			case 1:
				if (rightMenuTween.IsFinished()) {
					LoadingActivate(0, true);
					requestStartShakeGacha();
					State.Phase = 10;
				}
				break;
			case 10:
				// startShakeGacha must finish before the draw. A draw failing with code 66 sets
				// isRetry and clears the error, so phase 20 retries every 2 seconds.
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					requestDrawShakeGacha();
					State.Phase = 20;
				}
				break;
			case 20:
				// サーバーエラー検出
				if (!checkServerError()) {
					if (!isExecConnect) {
						isGetMonsterList = false;
						RequestHelper.getTradeMonsterList(this);
						State.Phase = 30;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 21:
				// No back button here: clicks are not enabled, so the draw retries until it
				// succeeds or times out.
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestDrawShakeGacha();
					State.Phase--;
				}
				break;
			case 30:
				// After the refreshed monster list arrives, the effect plays for the drawn
				// monster. Phase 31 waits until the effect object deactivates itself.
				if (isGetMonsterList) {
					gachaEffectT.gameObject.SetActive(true);
					sge.SetStart(getMonster);
					State.Phase++;
				}
				break;
			case 31:
				if (!sge.gameObject.activeSelf) {
					shadeT.gameObject.SetActive(false);
					monsterDetails.setMonsterDetails(getMonster);
					bingo.reloadBingoList();
					setState("ShakeTop");
					updateState();
					setState("MonsterDetails");
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				ClearServerError(false);
				requestCancelShake();
				State.Phase++;
				setDialog("ConnectionTimeout");
				break;
			case (int)CommonPhase.TimeOut + 1:
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// 接続エラー
			case (int)CommonPhase.Error:
				ClearServerError(false);
				requestCancelShake();
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut + 2:
			case (int)CommonPhase.Error + 1:
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					// シェイク中
					ClearServerError(false);
					LoadingDeactivate();
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}		
		#endregion

		#region FriendShake

		StateStack.Result smFriendShake() {
			StateStack.Result result = StateStack.Result.Yield;
			IsEnableClick = false;
			switch (State.Phase) {
			case 0:
				friendMatchingT.gameObject.SetActive(true);
				// Shows current and maximum friend counts from the player's own data before the
				// shake starts.
				friendMatchingT.Find("FriendCount/Count").GetComponent<UILabel>().text = gv.Instance.My.FriendCount.ToString();
				friendMatchingT.Find("FriendCount/MaxCount").GetComponent<UILabel>().text = gv.Instance.My.MaxFriendCount.ToString();
				friendMatchingTween.enter();
				if (!rightMenuTween.IsEnter) {
					rightMenuTween.enter();
				}
				if (!returnBtnTween.IsEnter) {
					returnBtnTween.enter();
				}
				State.Phase++;
				break;
			case 1:
				if (friendMatchingTween.IsFinished()) {
					shakeType = gv.ShakeType.Friend;
					setState("Matching");
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}

		StateStack.Result smFriendFinish() {
			StateStack.Result result = StateStack.Result.Yield;
			switch (State.Phase) {
			case 0:
				rightMenuTween.leave();
				returnBtnTween.leave();
				State.Phase++;
				break;
			case 1:
				if (rightMenuTween.IsFinished()) {
					LoadingActivate(0, true);
					requestStartShakeFriend();
					State.Phase = 10;
				}
				break;
			case 10:
				// startShakeFriend must finish before shakeFriend. A failure with code 55 sets
				// isRetry and clears the error, so phase 20 keeps polling every 2 seconds.
				if (!checkServerError() && !isExecConnect) {
					resetRetry();
					requestShakeFriend();
					State.Phase = 20;
				}
				break;
			case 20:
				// サーバーエラー検出
				if (!checkServerError()) {
					if (!isExecConnect) {
						State.Phase = 30;
					} else if (isRetry) {
						if (checkIncRetry()) {
							State.Phase++;
						} else {
							LoadingDeactivate();
							State.Phase = (int)CommonPhase.TimeOut;
						}
					}
				}
				break;
			case 21:
				retryTimer -= Director.DeltaTime;
				if (retryTimer <= 0) {
					requestShakeFriend();
					State.Phase--;
				}
				break;
			case 30:
				LoadingDeactivate();
				State.Phase++;
				returnBtnTween.leave();
				// The completion dialog shows the partner's name. Phase 31 returns to the top once
				// the dialog has any result.
				setDialog("ShakeFriendCompleted", new string[]{connectUser.Name});
				break;
			case 31:
				if ( _dialog.Result != DialogCommon.Results.None ) {
					bingo.reloadBingoList();
					setState("ShakeTop");
					State.Pull();
					return result;
				}
				break;
			// タイムアウト
			case (int)CommonPhase.TimeOut:
				ClearServerError(false);
				requestCancelShake();
				State.Phase++;
				setDialog("ConnectionTimeout");
				break;
			case (int)CommonPhase.TimeOut + 1:
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// 接続エラー
			case (int)CommonPhase.Error:
				ClearServerError(false);
				requestCancelShake();
				setState("ShakeTop");
				LoadingActivate(0, true);
				returnBtnTween.leave();
				State.Phase++;
				break;
			// リクエストキャンセル・サーバーエラー共通処理
			case (int)CommonPhase.TimeOut + 2:
			case (int)CommonPhase.Error + 1:
				if (!isExecCancel || _serverError != ErrorCode.Error_None) {
					// シェイク中
					ClearServerError(false);
					LoadingDeactivate();
					State.Pull();
					return result;
				}
				break;
			}
			return result;
		}

		#endregion

		#region Callback
		// シェイクトップボタン
		public virtual void onClickTrade() {
			// The trade button is blocked once today's count reaches the configured limit.
			// Example: 3 trades today with a limit of 3 gives 3 >= 3, so a dialog is shown and no
			// state changes.
			if (!IsEnableClick) {
				return;
			}
			long crtTime = gv.Instance.Status.ShakeTradeToDay;
			long limitTime = gv.Instance.Config.ShakeTradeCount;
			Director.SoundManager.Play(_seButtonDecide);
			if ( crtTime >= limitTime ) {
				setDialog("ShakeTradeLimited");
			} else {
				setState("TradeMonsterSelect");
			}
		}
		public virtual void onClickGacha() {
			// Same daily limit check for the gacha, using the gacha counters.
			if (!IsEnableClick) {
				return;
			}
			long crtTime = gv.Instance.Status.ShakeGachaToDay;
			long limitTime = gv.Instance.Config.ShakeGachaCount;
			Director.SoundManager.Play(_seButtonDecide);
			if ( crtTime >= limitTime ) {
				setDialog("ShakeTodayLimited");
			} else {
				setState("GachaShake");
			}
		}
		public virtual void onClickFriend() {
			// FriendCount is stored as a string and parsed. long.Parse throws if it is not
			// numeric. Example: "50" with a maximum of 50 shows the full-list dialog.
			if (!IsEnableClick) {
				return;
			}
			long crtCnt = long.Parse( gv.Instance.My.FriendCount);
			long maxCnt = gv.Instance.My.MaxFriendCount;
			Director.SoundManager.Play(_seButtonDecide);
			if ( crtCnt >= maxCnt ) {
				setDialog("ShakeFriendMyMax");
			} else {
				setState("FriendShake");
			}
		}

		// 左上戻るボタン
		public override void onClickReturn() {
			// Maps the current state to where back leads. The running state sees the new next
			// state on its next frame and runs its own cancel or leave steps before control moves.
			if (!IsEnableClick) {
				return;
			}
			Director.SoundManager.Play(_seButtonCancel);
			switch (nowState) {
			case "Matching":
				switch (shakeType) {
				// Back from matching in trade mode returns to the monster selector. Gacha and
				// friend modes go to the top, so the back button leaves there.
				case gv.ShakeType.Trade:
					setState("TradeMonsterSelect");
					break;
				case gv.ShakeType.Gacha:
				case gv.ShakeType.Friend:
					returnBtnTween.leave();
					setState("ShakeTop");
					break;
				}
				break;
			case "TargetSelect":
				// Back from the search list returns to the mode setup screen. TargetSelect cancels
				// the shake on the server on its way out.
				switch (shakeType) {
				case gv.ShakeType.Trade:
					setState("TradeShake");
					break;
				case gv.ShakeType.Gacha:
					setState("GachaShake");
					break;
				case gv.ShakeType.Friend:
					setState("FriendShake");
					break;
				}
				break;
			case "TradeMonsterSelect":
			case "GachaShake":
			case "FriendShake":
				returnBtnTween.leave();
				setState("ShakeTop");
				break;
			case "TradeShake":
				setState("TradeMonsterSelect");
				break;
			case "TradeConfirm":
			case "GachaEffect":
				// Clearing connectUser keeps TargetSelect phase 1 from jumping straight back into
				// selecting the old partner.
				connectUser = null;
				setState("TargetSelect");
				break;
			default:
				break;
			}
		}

		// HOMEボタン
		public override void onClickHome()
		{
			if (!IsEnableClick) {
				return;
			}
			Director.SoundManager.Play(_seButtonDecide);
			changeScene("HomeMenu");
		}

		// トレードダイアログYESボタン
		public void onClickConnectDialogOk() {
			// Only raises a flag. TargetSelect phase 12 acts on it on its next frame and clears
			// both flags.
			if (!IsEnableClick) {
				return;
			}
			Director.SoundManager.Play(_seButtonDecide);
			isConnectDialogOk = true;
		}
		// トレードダイアログNOボタン
		public void onClickConnectDialogCancel() {
			if (!IsEnableClick) {
				return;
			}
			Director.SoundManager.Play(_seButtonCancel);
			isConnectDialogCancel = true;
		}

		// トレード用モンスター選択
		public void onClickMonsterSelect(GameObject iconObj) {
			// Icons whose UISprite is disabled are ignored. Otherwise the icon's monster becomes
			// the trade monster and TradeShake is requested.
			if (!IsEnableClick) {
				return;
			}
			if(!iconObj.transform.GetComponent<UISprite>().enabled) {
				return;
			}
			Director.SoundManager.Play(_seButtonDecide);
			ShakeMonsterIcon icon = iconObj.transform.GetComponent<ShakeMonsterIcon>();
			tradeMonster = icon.MemberMonster;
			setState("TradeShake");
		}

		// ユーザー情報選択
		public void onClickUserInfo(OtherUser user) {
			// Only records the pick. TargetSelect phase 1 turns a non-null connectUser into a
			// select request.
			if (!IsEnableClick) {
				return;
			}
			Director.SoundManager.Play(_seButtonDecide);
			connectUser = user;
		}

		// トレード交換結果確認
		public virtual void onClickTradeFinish() {
			// Sets State.Phase directly, so it relies on smTradeConfirm being the running state.
			// Phase 10 then polls the response this request produces.
			if (!IsEnableClick) {
				return;
			}
			requestCheckAcceptShakeTrade();
			Director.SoundManager.Play(_seButtonDecide);
			LoadingActivate(0, true);
			resetRetry();
			State.Phase = 10;
		}

		// シェイクモーションボタン
		public void onClickShake() {
			if (!IsEnableClick) {
				return;
			}
		}
		#endregion

		#region Connection
		// シェイク検出
		public bool checkShake() {
			// Adds each frame's acceleration beyond 1 g to a running total. A shake counts when
			// the total reaches 5; otherwise it drains by 0.3 per frame, never below 0. Example
			// with a steady 2.0: 0+2 gives 2, minus 0.3 gives 1.7; 1.7+2 gives 3.7, minus 0.3
			// gives 3.4; 3.4+2 gives 5.4, which reaches 5, so the total resets to 0 and the method
			// returns true on the third frame.
			float accel = Mathf.Sqrt((Mathf.Pow(Input.acceleration.x,2) + Mathf.Pow(Input.acceleration.y,2) + Mathf.Pow(Input.acceleration.z,2)))-1f;

			if (totalShakeCount < _checkShakeCount) {
				totalShakeCount += accel;
			}
			if (totalShakeCount >= _checkShakeCount) {
				totalShakeCount = 0;
				return true;
			} else if (totalShakeCount > 0) {
				totalShakeCount -= _subShakeCount;
			}
			if (totalShakeCount < 0) {
				totalShakeCount = 0;
			}
			return false;
		}

		public bool checkServerError() {
			// タイムアウト
			float timeout = Director.TimeOutSeconds;
			// realCheckTime is reset only by the request helpers, so this measures time since the
			// most recent stamped request. It turns into a network failure once that reaches
			// Director.TimeOutSeconds.
			if (Time.realtimeSinceStartup - realCheckTime >= timeout) {
				SetServerError(ErrorCode.Error_Network_Connection_Failed);
			}
			// エラー処理
			string dialog = string.Empty;
			string[] param = new string[]{ string.Empty };
			// Known codes pick a dialog. The first group shows a generic connection error with the
			// code's name as its parameter. Unknown codes push the shared connection error state
			// and return without touching the phase.
			switch(_serverError) {
			case ErrorCode.Error_None:
				return false;

			case ErrorCode.Error_Monster_Has_Been_Used_At_The_Party:
			case ErrorCode.Error_Shake_Gacha_Does_Not_Start:
			case ErrorCode.Error_Is_Already_Receiving:
			case ErrorCode.Error_He_Has_Been_Selected:
			case ErrorCode.Error_Trade_Rarity_3:
			case ErrorCode.Error_Trade_Not_Exist:
			case ErrorCode.Error_Trade_Already:
			case ErrorCode.Error_Assertion_Failed:
			case ErrorCode.Error_Internal_Server_Error:
			case ErrorCode.Error_Monster_Not_Exist:
			case ErrorCode.Error_Monster_Locked:
				// 接続エラー
				dialog = "ConnectionError";
				param[0] = _serverError.ToString();
				break;
			case ErrorCode.Error_Network_Connection_Failed:
				// タイムアウト
				dialog = "ConnectionTimeout";
				break;
			case ErrorCode.Error_It_Is_Already_Friends:
				// すでにフレンドになっている
				dialog = "ShakeFriendAlready";
				break;
			case ErrorCode.Error_Friends_Of_The_Opponent_Is_Full:
				// フレンドが満員
				dialog = "ShakeFriendPartnerMax";
				break;
			case ErrorCode.Error_Friend_Of_His_Is_Full:
				// フレンドが満員
				dialog = "ShakeFriendMyMax";
				break;
			case ErrorCode.Error_Shake_With_This_User_Is_Up_To_1_Times_Per_Day:
				// 1日に1度までユーザーとはシェイクできません
				dialog = "ShakeUserLimited";
				break;
			case ErrorCode.Error_Shake_Is_Up_To_5_Times_A_Day:
				// 1日に5度までしかシェイクできません
				dialog = "ShakeTodayLimited";
				break;
			case ErrorCode.Error_Trade_Same_Date_Time:
				dialog = "ShakeTradeLimited";
				break;
			case ErrorCode.Error_Trade_Same_User:
				// トレードは1ユーザー1回まで
				dialog = "ShakeTradeTwiceSameUser";
				break;
			case ErrorCode.Error_Shake_Cancel:
				dialog = "ShakeCancel";
				break;
			default:
				// その他の接続エラー
				State.Push(StateConnectionError);
				return true;
			}
			// 上のエラー処理用
			State.Phase = (int)CommonPhase.Error;
			setDialog(dialog, param);

			return true;
		}

		public void setupUserInfoList() {
			// Old cards are destroyed immediately, so FindNum and the grid show only the new
			// results when Reposition runs.
			foreach(GameObject go in userObjList) {
				DestroyImmediate(go, true);
			}
			userObjList.Clear();

			Transform scrollT = searchListT.Find("ScrollView");
			Transform gridT = scrollT.Find("Grid");
			searchListT.Find("FindNum").GetComponent<UILabel>().text = shakeUserList.Count.ToString();
			foreach (OtherUser user in shakeUserList) {
				GameObject go = createUserInfo(gridT.gameObject, user);
				// Each card's button calls onClickUserInfo by name with its own user as the
				// parameter.
				EventDelegate ed = new EventDelegate(this, "onClickUserInfo");
				ed.parameters[0].value = user;
				go.transform.Find("Button").GetComponent<UIButton>().onClick.Add(ed);
				// Lets a tap on the card's monster icon open monster details.
				go.transform.Find("Button/MonsterIcon/Icon").GetComponent<ShakeMonsterIcon>().setMonsterDetails(monsterDetails);
				userObjList.Add(go);
			}
			gridT.GetComponent<UIGrid>().Reposition();
		}
		private GameObject createUserInfo(GameObject parent, OtherUser user) {
			GameObject go = NGUITools.AddChild(parent, userInfoPrefab);
			go.SetActive(true);
			Transform buttonT = go.transform.Find("Button");
			Transform lvT = buttonT.Find("Level/Count");
			Transform nameT = buttonT.Find("Name");
			Transform rankT = buttonT.Find("PartyRank");
			Transform messageT = buttonT.Find("Message");
			Transform loginT = buttonT.Find("LastLogin/Count");
			lvT.GetComponent<UILabel>().text = user.Level.ToString();
			nameT.GetComponent<UILabel>().text = user.Name;
			UISprite rankSprite = rankT.GetComponent<UISprite>();
			rankSprite.spriteName = GameHelper.GetRankIconName((int)user.PartyRank);
			rankSprite.MakePixelPerfect();
			messageT.GetComponent<UILabel>().text = user.Message;
			loginT.GetComponent<UILabel>().text = Localized.AgoFromNow(user.LatestDate);
			GameObject icong = NGUITools.AddChild(buttonT.Find("MonsterIcon").gameObject, monsterIconPrefab);
			icong.SetActive(true);
			icong.name = "Icon";
			UISprite icon = icong.GetComponent<UISprite>();
			icon.GetComponent<UIWidget>().depth = 30;
			// The card icon is drawn from a Monster built from the user's data through
			// toMonsterBase, at widget depth 30.
			Monster monster = new Monster();
			user.toMonsterBase(monster);
			ShakeMonsterIcon smi = icong.transform.GetComponent<ShakeMonsterIcon>();
			smi.setMonsterIcon(monster, false);
			return go;
		}
		private void setupTradeInfo(GameObject parent, Monster monster) {
			UILabel nameT = parent.transform.Find("Info/Name").GetComponent<UILabel>();
			UILabel propertyT = parent.transform.Find("Info/Property").GetComponent<UILabel>();
			UISprite rarityS = parent.transform.Find("Info/Rarity").GetComponent<UISprite>();
			UISprite powerS = parent.transform.Find("Info/SkillUpCount").GetComponent<UISprite>();
			nameT.text = Localized.Text(monster.Name);
			// The element label key is "SH_" plus 39 plus Element. Example: Element 2 gives
			// "SH_41".
			string element = string.Format("SH_{0}", 39 + monster.Element);
			propertyT.text = string.Format("{0}{1} {2}", Localized.Text("MO_14"), monster.Level, Localized.Text(element));
			// Example: Rarity 4 selects sprite "icon_rarity4". The power-up badge is shown only
			// when SkillUpCount is above 0.
			rarityS.spriteName = string.Format("icon_rarity{0}", monster.Rarity);
			rarityS.MakePixelPerfect();
			if (monster.SkillUpCount > 0) {
				powerS.gameObject.SetActive(true);
				powerS.spriteName = string.Format("icon_powerup_{0}", monster.SkillUpCount);
			} else {
				powerS.gameObject.SetActive(false);
			}
		}

		private void resetShakeWork() {
			// Clears the mode, the search results, the partner and monster fields and the dialog
			// flags, and destroys the user cards.
			resetRetry();
			shakeType = gv.ShakeType.None;
			shakeUserList.Clear();
			foreach (GameObject go in userObjList) {
				DestroyImmediate(go, true);
			}
			userObjList.Clear();
			connectUser = null;
			requestUser = null;
			tradeMonster = null;
			myMonsterObj = null;
			targetMonster = null;
			targetMonsterObj = null;
			getMonster = null;
			isConnectDialogOk = false;
			isConnectDialogCancel = false;
		}

		// レトライフラグ等をクリア
		void resetRetry() {
			// searchTimer is zeroed as well, so TargetSelect refreshes the list on its next frame.
			isRetry = false;
			retryTimer = 0;
			retryCount = 0;
			searchTimer = 0;
			searchCount = 0;
		}

		// レトライ回数加算確認
		bool checkIncRetry() {
			// Example: the first 10 calls increase retryCount from 0 to 10, clear isRetry and
			// restart the 2 second wait. The 11th call returns false and the caller times out.
			if (retryCount < retryCountMax) {
				isRetry = false;
				retryTimer = retryTimerInit;
				retryCount++;
				return true;
			}
			return false;
		}

		void requestStartShake(gv.ShakeType type, float latitude, float longitude, string userMonsterId) {
			// Each helper sends its request, stamps realCheckTime for the timeout check and marks
			// a call as in flight. The matching success callback clears the flag.
			RequestHelper.startShake(this, type, latitude, longitude, userMonsterId);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestCancelShake() {
			// Uses its own flag and does not restamp realCheckTime, so cancel phases wait on
			// isExecCancel and not on isExecConnect.
			RequestHelper.cancelShake(this);
			isExecCancel = true;
		}
		
		void requestSearchShake() {
			RequestHelper.searchShake(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestSelectShake(string targetUserId) {
			RequestHelper.selectShake(this, targetUserId);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestCheckRequestShake() {
			RequestHelper.checkRequestShake(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}		

		void requestAcceptShake(string targetUserId) {
			RequestHelper.acceptShake(this, targetUserId);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestCheckAcceptShake() {
			RequestHelper.checkAcceptShake(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestCheckAcceptShakeTrade() {
			RequestHelper.checkAcceptShakeTrade(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestStartTrade(string userMonsterId) {
			RequestHelper.startTrade(this, userMonsterId);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestEndTrade() {
			RequestHelper.endTrade(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestStartShakeGacha() {
			RequestHelper.startShakeGacha(this);
			isExecConnect = true;
		}		
		
		void requestDrawShakeGacha() {
			RequestHelper.drawShakeGacha(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestStartShakeFriend() {
			RequestHelper.startShakeFriend(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		
		void requestShakeFriend() {
			RequestHelper.shakeFriend(this);
			realCheckTime = Time.realtimeSinceStartup;
			isExecConnect = true;
		}
		#endregion

		#region Database.IGetMonsterListListener
		public void onGetMonster(Monster result)
		{
		}
		
		public void onGetMonsterList(List<Monster> result)
		{
			// Rebuilds both collections from scratch, leaving out any monster whose Id appears in
			// ignoreMonsterList, then raises the flag that smLoader and the finish states wait on.
			monsterList.Clear();
			dummyMonsterList.Clear();
			foreach (Monster monster in result) {
				if (!ignoreMonsterList.Contains(monster.Id)) {
					onGetMonster(monster);
					monsterList.Add(monster.Id, monster);
					dummyMonsterList.Add(monster);
				}
			}
			isGetMonsterList = true;
		}
		#endregion
		#region Database.IGetPartyListener
		public void onGetParty(List<Party> result) {
			// Adds every party's monster id to the exclusion list used by onGetMonsterList.
			foreach (Party party in result) {
				ignoreMonsterList.Add(party.UserMonsterId);
			}
			isGetParty = true;
		}
		#endregion
		#region Database.IGetGachaListListener
		public void onGetGachaList(List<GachaInfo> result){
			// The flag is set even for an empty or null list. Only the first entry is kept as the
			// shake gacha.
			isGetGachaInfo = true;
			if(result != null && 0 < result.Count){
				shakeGachaInfo = result[0];
			}else{
				shakeGachaInfo = null;
			}
		}
		#endregion
		
		#region Network.StartShakeListener
		public void onStartShake (StartShakeResponse response) {
			isExecConnect = false;
		}
		
		public void onStartShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.CancelShakeListener
		public void onCancelShake (CancelShakeResponse response) {
			isExecCancel = false;
		}
		
		public void onCancelShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.SearchShakeListener
		public void onSearchShake (SearchShakeResponse response) {
			// An incoming request takes precedence over the user list. If the response has
			// neither, isExecConnect stays true and isRetry tells the polling phase to try again.
			shakeUserList.Clear();
			if (response.IsRecieveRequest) {
				isExecConnect = false;
				requestUser = response.RequestUser;
			} else {
				requestUser = null;
				if (response.Users != null && response.Users.Length > 0) {
					foreach (OtherUser user in response.Users) {
						shakeUserList.Add(user);
					}
					isExecConnect = false;
				}
			}
			if (isExecConnect) {
				isRetry = true;
			}
		}
		
		public void onSearchShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.SelectShakeListener
		public void onSelectShake (SelectShakeResponse response) {
			// Always ends the call. The response may show that someone has requested us meanwhile,
			// which TargetSelect phase 21 checks.
			isExecConnect = false;
			if (response.IsRecieveRequest) {
				requestUser = response.RequestUser;
			} else {
				requestUser = null;
			}
		}
		
		public void onSelectShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.AcceptShakeListener
		public void onAcceptShake (AcceptShakeResponse response) {
			isExecConnect = false;
		}
		
		public void onAcceptShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.CheckAcceptShakeListener
		public void onCheckAcceptShake (CheckAcceptShakeResponse response) {
			// On agreement, the partner and a monster built from the partner's data become
			// connectUser and targetMonster. Otherwise the call stays in flight and isRetry starts
			// another poll.
			if (response.Agree) {
				isExecConnect = false;
			connectUser = response.TargetUser;
			targetMonster = new Monster();
			connectUser.toMonsterBase(targetMonster);
			} else {
				isRetry = true;
			}
		}
		
		public void onCheckAcceptShakeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.CheckAcceptShakeTradeListener
		public void onCheckAcceptShakeTrade (CheckAcceptShakeTradeResponse response) {
			// On agreement, the partner's monster is stored as the monster to receive. onEndTrade
			// later replaces it with the server's result.
			if (response.Agree) {
				isExecConnect = false;
				connectUser = response.TargetUser;
				getMonster = new Monster();
				connectUser.toMonsterBase(getMonster);
			} else {
				isRetry = true;
			}
		}
		
		public void onCheckAcceptShakeTradeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.StartTradeListener
		public void onStartTrade (StartTradeResponse response) {
			isExecConnect = false;
		}
		
		public void onStartTradeFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.EndTradeListener
		public void onEndTrade (EndTradeResponse response) {
			isExecConnect = false;
            // Only the first monster in the response is kept.
            getMonster = response.GetMonster[0];
		}
		
		public void onEndTradeFailed (int errorCode) {
			// Clearing the error keeps checkServerError from turning this code into a dialog.
			// isExecConnect stays true, so phase 20 takes the retry branch.
			if (errorCode == 80) {	// お互いのトレードモンスターが一致していない
				isRetry = true;
				ClearServerError(false);
			} else {
				SetServerError((ErrorCode)errorCode);
			}
		}
		#endregion
		#region Network.StartShakeGachaListener
		public void onStartShakeGacha (StartShakeGachaResponse response) {
			isExecConnect = false;
		}
		
		public void onStartShakeGachaFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.DrawShakeGachaListener
		public void onDrawShakeGacha (DrawShakeGachaResponse response) {
			isExecConnect = false;
			// Only the first drawn monster is kept and shown.
			getMonster = response.GachaMonsters[0];
		}
		
		public void onDrawShakeGachaFailed (int errorCode) {
			// Code 66 takes the same retry path as code 80 in onEndTradeFailed: the error is
			// cleared and the draw is sent again after the wait.
			if (errorCode == 66) {
				isRetry = true;
				ClearServerError(false);
			} else {
				SetServerError((ErrorCode)errorCode);
			}
		}
		#endregion
		#region Network.StartShakeFriendListener
		public void onStartShakeFriend (StartShakeFriendResponse response) {
			isExecConnect = false;
		}
		
		public void onStartShakeFriendFailed (int errorCode) {
			SetServerError((ErrorCode)errorCode);
		}
		#endregion
		#region Network.ShakeFriendListener
		public void onShakeFriend (ShakeFriendResponse response) {
			isExecConnect = false;
		}
		
		public void onShakeFriendFailed (int errorCode) {
			// Clearing the error and raising isRetry makes smFriendFinish phase 20 send
			// shakeFriend again after 2 seconds.
			if (errorCode == 55) {	// シェイク中でない場合
				isRetry = true;
				ClearServerError(false);
			} else {
				SetServerError((ErrorCode)errorCode);
			}
		}
		#endregion

		#region DUMMY
		private void createDummyUserList(int num) {
			// Replaces the search results with num generated users and ends the in-flight call, as
			// a real search would.
			shakeUserList.Clear();
			for (int i = 0; i < num; i++) {
				shakeUserList.Add(createDummyUser(i));
			}
			isExecConnect = false;
		}
		private OtherUser createDummyUser(int id) {
			OtherUser user = new OtherUser();
			System.DateTime today = NxDateTime.TaipeiNow();
			string latestDate = today.ToString("yyyy-MM-dd HH:mm:ss");
			string[] partyRankList = new string[] {
			    "G", "G+", "G++", "F", "F+", "F++",
				"E", "E+", "E++", "D", "D+", "D++",
				"C", "C+", "C++", "B", "B+", "B++",
				"A", "A+", "A++", "S", "S+", "S++",
				"SS", "SSS",
			};

			user.Id = id.ToString();
			user.UserId = id.ToString();
			user.Name = "ダミーユーザー" + id.ToString();
			// Random.Range with integers excludes the maximum, so levels fall between 3 and 99 and
			// rank indexes between 0 and 24, which fits the 26 rank names.
			user.Level = Random.Range(3, 100);
			user.Message = "ダミーメッセージ";
			user.IsFriend = (Random.value > 0.5f)? true: false;
			user.LatestDate = latestDate;
			user.PartyRank = Random.Range(0, 25);
			user.PartyRankName = partyRankList[user.PartyRank];
			// The leader is picked from dummyMonsterList, so the monster list must already have
			// been loaded.
			Monster leaderMonster = dummyMonsterList[Random.Range(0, dummyMonsterList.Count-1)];
			user.setLeaderMonster(leaderMonster);
			
			return user;
		}
		#endregion
	}
}
