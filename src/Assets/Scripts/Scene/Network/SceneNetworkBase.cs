/*
 * Runs the sequence a scene needs before it can talk to the server: an optional server-info
 * download and check, then launch, login and, for a new user, character creation. Each request is
 * awaited by polling a flag that the listener callbacks set, under a real-time timeout. Derived
 * scenes either push StateConnect, which starts the coroutine and polls _connecting each frame, or
 * yield CoroutineConnectWithErrorHandling from their own coroutine. Errors from any step gather in
 * one _serverError, where SetServerError keeps the most important code. StateConnectionError then
 * turns that code into a confirm dialog or a reboot into the Boot scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SylaVo.Network;
using Pluto.Network;
using UnityEngine;
using Net = Pluto.Network;
using Result = StateStack.Result;

public class SceneNetworkBase : SceneBase
		, CreateCharacterListener.IEventListener
		, LaunchListener.IEventListener
		, LoginListener.IEventListener
{
	/// <summary>
	/// Phase values for StateConnect, stored in State.Phase; StateDialog also compares against
	/// Start.
	/// </summary>
	private static class Phases
	{
		public const int Start = 0;
		public const int ConnectCheck = 10;
		public const int Complete = 20;
		public const int ErrorHandling = 30;
	}

	[SerializeField]
	protected DialogCommon _dialog;

	/// <summary>
	/// Stays true for the whole CoroutineConnectWithFlags run, reconnect passes included, so
	/// StateConnect can poll it instead of holding the coroutine.
	/// </summary>
	private bool _connecting;
	/// <summary>
	/// Set after a server switch so the loop in CoroutineConnectWithFlags runs the sequence again.
	/// </summary>
	private bool _needsReconnect;
	/// <summary>
	/// Each request flag is cleared before its request and set by both its success and failure
	/// callback, so CoroutineTimeOut stops waiting in either case.
	/// </summary>
	private bool _launchDone;
	private bool _loginDone;
	private bool _createCharacterDone;

	// ------------------------------------------------------------
	// public

	public bool IsConnecting
	{ get {
			// Reports false once logged in, even while the flag is still set.
			return Director.IsLoggedIn == false && _connecting == true;
	}}

	public bool IsConnected
	{ get {
			return Director.IsLoggedIn == true;
	}}

	public Net.ErrorCode ServerError
	{ get {
			return _serverError;
	}}

	// ------------------------------------------------------------
	// utilities for derived class

	protected Result StateConnect()
	{
		// If already logged in, the state removes itself at once. If a connect coroutine is
		// already running, for example one started by CoroutineConnectWithErrorHandling, it skips
		// starting another and goes straight to polling.
		if (State.Begin) {
			if (Director.IsLoggedIn) {
				State.Pull();
				return Result.Continue;
			}
			if (_connecting) {
				State.Phase = Phases.ConnectCheck;
			}
		}

		switch (State.Phase) {
		case Phases.Start:
			State.Phase = Phases.ConnectCheck;
			StartCoroutine(CoroutineConnectWithFlags());
			break;

		// Polled each frame until the coroutine clears _connecting; the error check then picks the
		// next phase.
		case Phases.ConnectCheck:
			if (_connecting == false) {
				State.Phase = HasServerError() ?
					Phases.ErrorHandling :
					Phases.Complete;
			}
			break;

		case Phases.Complete:
			State.Pull();
			break;

		// The state is swapped for StateConnect and the error state is pushed above it, so
		// StateConnect is back on top once the error state is pulled.
		case Phases.ErrorHandling:
			State.Swap(StateConnect);
			State.Push(StateConnectionError);
			break;
		}

		return Result.Yield;
	}


	/// <summary>
	/// Coroutine alternative to StateConnect; on error it pushes StateConnectionError onto the
	/// state stack.
	/// </summary>
	protected IEnumerator CoroutineConnectWithErrorHandling()
	{
		yield return StartCoroutine(CoroutineConnectWithFlags());
		if (HasServerError()) {
			State.Push(StateConnectionError);
		}
	}

	/// <summary>
	/// Each pass clears _needsReconnect first, so a pass that ends without switching server ends
	/// the loop.
	/// </summary>
	IEnumerator CoroutineConnectWithFlags()
	{
		_connecting = true;
		do {
			_needsReconnect = false;
			yield return StartCoroutine(CoroutineConnect());
		} while(_needsReconnect);
		_connecting = false;
	}

	IEnumerator CoroutineConnect()
	{
		// Clears any earlier error so that HasServerError below reflects only this pass.
		ClearServerError(true);

		/* download NetworkConfig.ServerInfo if it has not been set */
		if (NetworkConfig.ServerInfo == null) {
			yield return StartCoroutine(CoroutineDownloadServerInfo());
			if (HasServerError()) {
				yield break;
			}
		}
		// A null ServerInfo, as left by the sbox environment, passes this check.
		if (!CheckServerInfo()) {
			yield break;
		}

		/* LAUNCH */
		if (Director.GameData.LaunchData == null) {
			GameHelper.Log("Launch request...");
			_launchDone = false;
			RequestHelper.launch(this);
			// Waits until OnLaunch or OnLaunchFailed sets _launchDone, or until the timeout
			// records a network error.
			yield return StartCoroutine(CoroutineTimeOut(() => {
				return _launchDone == false;
			}));
			if (HasServerError()) {
				yield break;
			}
		}

		// Changes server and asks CoroutineConnectWithFlags for another full pass.
		if (ShouldSwitchToReviewingEnvironment()) {
			NetworkConfig.changeServer("Rvw env");
			_needsReconnect = true;
			yield break;
		}

		/* LOGIN */
		if (!Director.IsLoggedIn) {
			GameHelper.Log("Login request...");
			_loginDone = false;
			RequestHelper.login(this);
			yield return StartCoroutine(CoroutineTimeOut(() => {
				return _loginDone == false;
			}));
			if (HasServerError()) {
				yield break;
			}
		}

		/* CREATE CHARACTER */
		if( Director.GameData.LoginData.IsNewUser ) {
			GameHelper.Log("Create character request.");
			_createCharacterDone = false;
			RequestHelper.createCharacter(this, Strings.DEFAULT_USER_NAME);
			yield return StartCoroutine(CoroutineTimeOut(() => {
				return _createCharacterDone == false;
			}));
			if (HasServerError()) {
				yield break;
			}
		}
	}

	/// <summary>
	/// For the environment "sbox" nothing is downloaded, and ServerInfo stays null.
	/// </summary>
	IEnumerator CoroutineDownloadServerInfo()
	{
		string env = NetworkConfig.Environment;
		if (env == "sbox") {
			yield break;
		}

		string url = Urls.ServerInfo(env);

		// The request goes to the dated URL, while the log lines print the plain url.
		string datedUrl = NxUrl.AppendNowDate(url);
		using (WWW www = new WWW(datedUrl))
		{
			yield return www;
			// A non-empty error counts as a network failure; text that fails to parse is recorded
			// as Error_Invalid_Params instead.
			if (www.error != null && www.error.Length > 0) {
				// failed
				Debug.LogError(string.Format(
					"Download server info failed, Error: {0}, Url: {1}", www.error, url));
				SetServerError(Net.ErrorCode.Error_Network_Connection_Failed);
				yield break;
			}

			Debug.Log(string.Format(
				"Server info of {0}: {1}\nUrl: {2}",
				NetworkConfig.Environment, www.text, url));
			if (!NetworkConfig.ParseServerInfo(www.text)) {
				SetServerError(Net.ErrorCode.Error_Invalid_Params);
				yield break;
			}
		}
	}

	/// <summary>
	/// Returns false after recording the error, so the caller only checks the result. The update
	/// check comes first, so when both flags are set the update error is the one recorded.
	/// </summary>
	bool CheckServerInfo()
	{
		SylaVo.Network.ServerInfo info = NetworkConfig.ServerInfo;
		if (info == null) {
			return true;
		}

		if (info.appVersionTooLow) {
			SetServerError(Net.ErrorCode.Error_Need_Update);
			return false;
		}

		if (info.underMaintenance) {
			SetServerError(Net.ErrorCode.Error_Maintenance);
			return false;
		}

		return true;
	}

	/// <summary>
	/// True only on the iPhone player or the OSX editor, in the prod environment, when the server's
	/// LatestVersion is below this build's version. For example, bundle 1.3.0 against latest 1.2.5
	/// gives true. A version string that System.Version cannot parse is logged and gives false.
	/// </summary>
	bool ShouldSwitchToReviewingEnvironment()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer &&
			Application.platform != RuntimePlatform.OSXEditor)
		{
			return false;
		}

		if (NetworkConfig.Environment != "prod") {
			return false;
		}

		LaunchResponse lr = Director.GameData.LaunchData;

		try {
			System.Version currentVersion = new System.Version(AppInfo.bundleVersion);
			System.Version latestVersion = new System.Version(lr.LatestVersion);
			return latestVersion < currentVersion;
		} catch(System.Exception e) {
			Debug.LogWarning(string.Format(
				"Parse latest version failed: {0}\n{1}", lr.LatestVersion, e.Message));
			return false;
		}
	}

	// ------------------------------------------------------------
	// LaunchListener

	public void OnLaunch(LaunchResponse response)
	{
		GameHelper.Log("Launch success");
		// The stored LaunchData lets later passes skip the launch request.
		Director.GameData.LaunchData = response;
		_launchDone = true;
	}

	public void OnLaunchFailed(int errorCode)
	{
		GameHelper.Log("Launch failed, error: " + errorCode);
		// The error is recorded before the flag, and CoroutineTimeOut also stops on any error, so
		// CoroutineConnect stops after this step.
		this.SetServerError(errorCode);
		_launchDone = true;
	}

	// ------------------------------------------------------------
	// LoginListener

	public void OnLogin(LoginResponse response)
	{
		// CoroutineConnect checks IsNewUser on this stored data right after the wait.
		Director.GameData.LoginData = response;
		if (response.IsNewUser) {
			GameHelper.Log("Login success, prepare to create new user");
		} else {
			GameHelper.Log("Login success, name: " + UniqueComponent<gv>.Instance.My.Name + ", userId: " + UniqueComponent<gv>.Instance.My.UserId);
		}
		_loginDone = true;
	}

	public void OnLoginFailed(int errorCode)
	{
		GameHelper.Error("Login failed, error: " + errorCode);
		this.SetServerError(errorCode);
		_loginDone = true;
	}

	// ------------------------------------------------------------
	// CreateCharacterListener

	public void OnCreateCharacter(CreateCharacterResponse response)
	{
		GameHelper.Log("Create character success, userId: " + UniqueComponent<gv>.Instance.My.UserId);
		_createCharacterDone = true;
	}

	public void OnCreateCharacterFailed(int errorCode)
	{
		GameHelper.Log("Create character failed, error: " + errorCode);
		this.SetServerError(errorCode);
		_createCharacterDone = true;
	}

	// ------------------------------------------------------------
	// error handlings

	protected Result StateConnectionError()
	{
		if (State.Begin) {
			if (_dialog == null) {
				// No dialog, no movement on the title screen. Pending the flag transmission manually.
				Director.TransitionBase.WakeUpFlag = true;
				GameHelper.Error("Missing dialog in StateConnectionError.");
				State.Pull();
				return Result.Continue;
			}

			// May give an empty id; the branches below fall back to a default id.
			string messageId = Net.ErrorCodeConverter.ToDialogMessageId(_serverError);

			_dialog.SetMessageArgs( new string[] {
				string.Format("code {0:D3}", (int)_serverError)
			});
			if (GetErrorDealing(_serverError) < Net.ErrorDealings.Reboot) {
				// Dialogs(to have a button to confirm)
				if( string.IsNullOrEmpty( messageId ) ) {
					messageId = "ConnectionError";
				}
				_dialog.Id = messageId;
				_dialog.NoBtnDisp = false;
				_dialog.YesBtnLabel = "UI_OK";
				State.Swap(StateDialog);
				// Pushed after the dialog state, so the 0.5 s wait sits on top and runs before the
				// dialog opens.
				if( Director.TransitionBase.WakeUpFlag == false ){
					Director.TransitionBase.WakeUpFlag = true;
					PushStateWaitForRealSeconds(0.5f);
				}
			} else {
				switch ((Net.ErrorCode)_serverError) {
				case Net.ErrorCode.Error_Need_Update:
					Director.RebootReason = Director.RebootReasons.AppUpdate;
					break;
				case Net.ErrorCode.Error_Locked_Player_Id:
					Director.RebootReason = Director.RebootReasons.AccountLock;
					break;
				case Net.ErrorCode.Error_Maintenance:
					Director.RebootReason = Director.RebootReasons.Maintenance;
					break;
				default:
					Director.RebootReason = Director.RebootReasons.FatalError;
					break;
				}
				
				// StateReboot goes underneath first, so a pushed dialog runs before the reboot.
				// Reasons other than FatalError reboot with no dialog.
				State.Swap(StateReboot);
				// Dialogs(to have a button to confirm)
				if( Director.RebootReason == Director.RebootReasons.FatalError){
					if( string.IsNullOrEmpty( messageId ) ) {
						messageId = "ErrorFatal";
					}
					_dialog.Id = messageId;
					_dialog.NoBtnDisp = false;
					_dialog.YesBtnLabel = "UI_OK";
					State.Push(StateDialog);
					if( Director.TransitionBase.WakeUpFlag == false ){
						Director.TransitionBase.WakeUpFlag = true;
						PushStateWaitForRealSeconds(0.5f);
					}
				}
			}
		}
		return Result.Yield;
	}

	/// <summary>
	/// Opens the dialog on entry, then polls until its result leaves None, pulls itself and pushes
	/// a 0.25 s wait for the closing animation.
	/// </summary>
	protected Result StateDialog()
	{
		if (State.Begin) {
			if (_dialog == null) {
				GameHelper.Error("Missing dialog in StateDialog.");
				State.Pull();
				return Result.Continue;
			}

			_dialog.Open();
		}

		if (State.Phase == Phases.Start) {
			if (_dialog.Result != DialogCommon.Results.None) {
				State.Pull();

				// wait for closing dialog's animation
				PushStateWaitForRealSeconds(0.25f);
			}
		}

		return Result.Yield;
	}

	protected Result StateClearServerError()
	{
		ClearServerError(true);
		State.Pull();
		return Result.Yield;
	}

	/// <summary>
	/// Calls Director.Reboot once on entry, then loads Boot: transparently with no delay when
	/// already in Boot, otherwise with a 0.5 argument.
	/// </summary>
	protected Result StateReboot()
	{
		if (State.Begin) {
			Director.Reboot();

			if (Director.ThisScene == "Boot") {
				// quickly go to the title screen.
				Director.LoadLevel("Boot", Director.TransitionModes.Transparent, 0f, true);
			} else {
				Director.LoadLevel("Boot", 0.5f, true);
			}
		}
		return Result.Yield;
	}

	// sugar
	protected void PushStateDialog(string id, bool noButtonDisp = false)
	{
		if (_dialog == null) {
			Debug.LogWarning("Dialog missing, message id: " + id);
			return;
		}
		_dialog.Id = id;
		_dialog.NoBtnDisp = noButtonDisp;
		State.Push(StateDialog);
	}

	// ------------------------------------------------------------
	// utilities

	protected IEnumerator CoroutineTimeOut(Func<bool> expression)
	{
		float deadline = Time.realtimeSinceStartup + Director.TimeOutSeconds;
		do {
			yield return null;
			if (Time.realtimeSinceStartup >= deadline) {
				SetServerError(Net.ErrorCode.Error_Network_Connection_Failed);
			}
		} while( expression() && !HasServerError() );
	}

	public bool HasServerError()
	{
		return _serverError != Net.ErrorCode.Error_None;
	}

	/// <summary>
	/// After this, the next SetServerError stores its code whatever it is.
	/// </summary>
	public void ClearServerError(bool reset = false)
	{
		_serverError = Net.ErrorCode.Error_None;
	}

	/// <summary>
	/// Keeps the more important code. A higher ErrorDealings wins, a tie goes to the numerically
	/// larger code, and a lower one is dropped. For example, a stored timeout error gives way to a
	/// later code with a higher dealing.
	/// </summary>
	public void SetServerError(Net.ErrorCode newErrorCode)
	{
		if( _serverError == Net.ErrorCode.Error_None ) {
			_serverError = newErrorCode;
			return;
		}

		// From the viewpoint of importance.
		Net.ErrorDealings currentScore = GetErrorDealing(_serverError);
		Net.ErrorDealings newScore = GetErrorDealing(newErrorCode);
		if (newScore > currentScore) {
			_serverError = newErrorCode;
		} else if (newScore == currentScore) {
			// For the severe error, a bigger code has a priority.
			if ((int)newErrorCode > (int)_serverError) {
				_serverError = newErrorCode;
			}
		}

	}
	/// <summary>
	/// Callbacks pass raw ints, which are cast to ErrorCode as they are.
	/// </summary>
	public void SetServerError(int errorCode)
	{
		SetServerError( (Net.ErrorCode)errorCode );
	}

	public Net.ErrorDealings GetErrorDealing(Net.ErrorCode code)
	{
		return Net.ErrorCodeConverter.ToErrorDealings(code);
	}

	/// <summary>
	/// Derived classes can read this but only this class can set it.
	/// </summary>
	protected Net.ErrorCode _serverError { get; private set; }

	protected SceneNetworkBase()
	{
		_serverError = Net.ErrorCode.Error_None;
	}
}
