/*
 * Debug scene that jumps to other scenes, resets tutorial progress on the server, clears the asset
 * cache, toggles local resource loading and shows live GPS readings. Most buttons call
 * LoadingActivate and then Director.LoadLevel with a transparent 0.5 second transition. Server
 * work goes through the inherited State stack. Start pushes an idle state, Update ticks the stack
 * every frame, and the tutorial buttons push StateTutorialReset_. The request that state sends
 * answers through the IEventListener callbacks at the bottom, which close the loading overlay.
 * While the GPSLoader object is active, updateGPS refreshes its readings every frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class SceneDebugMenu : ScenePlutoBase, Pluto.Network.TutorialListener.IEventListener
{
	[SerializeField]
	private UIRoot _uiRoot;

	[SerializeField]
	private UILabel _openURL;

    [SerializeField]
    private UILabel _localDataLabel;

    [SerializeField]
    private UIButton _localDataButton;

	/// <summary>
	/// Progress value sent with the tutorial request. The reset button sets -1 and the end button
	/// sets 6 before pushing StateTutorialReset_.
	/// </summary>
	private long _tutorialProgress = -1;

	protected override void Awake()
	{
		// Makes the NGUI root fit the screen height, using Director.UIHeight as its design height.
		// This is skipped when no root is assigned.
		if (_uiRoot != null)
		{
			_uiRoot.fitHeight = true;
			_uiRoot.manualHeight = (int)Director.UIHeight;
		}
	}

	protected override void Start()
	{
		_openURL.text = "URLScheme : " + PlayerPrefs.GetString("URLScheme", "none");
        UpdateLoadLocalFilesInfo();

        // StateIdle_ only yields, so the scene does nothing on its own until a button pushes
        // another state on top.
        State.Push(StateIdle_, 0, 0, 0, null);

        // The local-data toggle is kept only in the Windows and macOS editors. On any other
        // platform its label and button are hidden.
        if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            _localDataLabel.gameObject.SetActive(false);
            _localDataButton.gameObject.SetActive(false);
        }
	}

    void UpdateLoadLocalFilesInfo()
    {
        _localDataLabel.text = "Local Data: " + ResourceCache.loadLocalFiles;
    }

	protected override void Update()
	{
        // Runs before State.Update, so the GPS labels refresh even while a state is pending.
        updateGPS();

		State.Update(); //MonoBehaviourのUpdateで動いてます.
	}

//-------------------------------------------------------------------
	//net

	StateStack.Result StateIdle_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		return result;
	}

//-------------------------------------------------------------------
	//pluto API

	StateStack.Result StateTutorialReset_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		// The first pass pushes StateConnect above this state. When control comes back here, the
		// tutorial request is sent with _tutorialProgress and this state pops itself. The result
		// arrives later in onTutorial or onTutorialFailed.
		if (State.Begin)
		{
			State.Push(StateConnect);
		}
		else
		{
			Pluto.Network.RequestHelper.tutorial(this, _tutorialProgress);
			State.Pull();
		}

		return result;
	}

//-------------------------------------------------------------------
	public void OnButton_()
	{
	}

	public void OnButtonToHomeMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("HomeMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToMyPage_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("MyPage", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToMonsterBox_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("MonsterBox", Director.TransitionModes.Transparent, 0.5f, true);
	}

	//*****************************
	public void OnButtonToQuestMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("QuestMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToShakeMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("ShakeMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToRaidMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("RaidMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToSortieMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("SortieMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToResultMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("ResultMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}


	public void OnButtonToTitleMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("TitleMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToWebViewMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("WebView", Director.TransitionModes.Transparent, 0.5f, true);
	}

	//**********************
	public void OnButtonToFriendMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("FriendMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToOptionMenu_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("OptionMenu", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToGatshaShop_()
	{
		LoadingActivate(0.0f, true);
		Director.LoadLevel("Gatsha", Director.TransitionModes.Transparent, 0.5f, true);
	}

	public void OnButtonToLaunch_()
	{
		LoadingActivate(0.0f, true);
		// Returns to the scene recorded in Director.PrevScene, or to Boot when that is null or
		// empty.
		string src = Director.PrevScene;
		if (string.IsNullOrEmpty(src)) {
			Director.LoadLevel("Boot", Director.TransitionModes.Transparent, 0.5f, true);
		} else {
			Director.LoadLevel(src, Director.TransitionModes.Transparent, 0.5f, true);
		}
	}
//-------
	public void OnButtonResetTutorial_()
	{
		LoadingActivate(0.0f, true);
		_tutorialProgress = -1;
		State.Push(StateTutorialReset_);
	}

	public void OnButtonEndOfTutorial_()
	{
		LoadingActivate(0.0f, true);
		_tutorialProgress = 6;
		State.Push(StateTutorialReset_);
	}
//-------
	public void OnButtonCleanCache_()
	{
		// The loading overlay stays up until the coroutine calls back, at least one second after
		// the cache is cleaned. The agreement key below is deleted at once, without waiting for
		// the coroutine.
		LoadingActivate(0.0f, true);
		StartCoroutine(CoroutineCleanCache_(result => {
			LoadingDeactivate();
		}));

		//利用規約取得済みフラグも削除する
		PlayerPrefs.DeleteKey("agreement");
	}

	public void OnButtonLocalData_()
	{
        // 存在フラグを反転
        ResourceCache.loadLocalFiles = !ResourceCache.loadLocalFiles;
        // The label is refreshed after the flip so it shows the new value.
        UpdateLoadLocalFilesInfo();
	}

	public void OnButtonGPSLoader_()
	{
		// Turns the GPSLoader object and its log panel on or off together. When turning them on,
		// it resets every value label to "loading..." and starts a location fetch whose callback
		// calls putLog. updateGPS fills the labels afterwards.
		GameObject go1 = _uiRoot.gameObject.transform.Find("GPSLoader").gameObject;
		GPSLoader gpsLoader = go1.transform.GetComponent<GPSLoader>();
		Transform go2 = _uiRoot.gameObject.transform.Find("ScrollView/Grid/PanelUser2/ButtonGPSLoader/Log");
		
		if (go1.activeSelf) {
			go1.SetActive(false);
			go2.gameObject.SetActive(false);
		} else {
			go1.SetActive(true);
			go2.gameObject.SetActive(true);
			UILabel latitudeLabel = go2.Find("Latitude/Value").GetComponent<UILabel>();
			UILabel longitudeLabel = go2.Find("Longitude/Value").GetComponent<UILabel>();
			UILabel altitudeLabel = go2.Find("Altitude/Value").GetComponent<UILabel>();
			UILabel horizontalAccuracyLabel = go2.Find("HorizontalAccuracy/Value").GetComponent<UILabel>();
			UILabel timestampLabel = go2.Find("Timestamp/Value").GetComponent<UILabel>();
			
			latitudeLabel.text = "loading...";
			longitudeLabel.text = "loading...";
			altitudeLabel.text = "loading...";
			horizontalAccuracyLabel.text = "loading...";
			timestampLabel.text = "loading...";
			
			StartCoroutine(gpsLoader.getLocation(result => {
				gpsLoader.putLog();
			}));
		}
	}
	
	void updateGPS()
	{
		// Called every frame and does nothing while GPSLoader is inactive. When IsGetLocation is
		// true, values are copied only after Input.location has left the Initializing status, so
		// the labels keep their previous text until then. When it is false, every label shows
		// "Failed.".
		GameObject go1 = _uiRoot.gameObject.transform.Find("GPSLoader").gameObject;
		GPSLoader gpsLoader = go1.transform.GetComponent<GPSLoader>();
		if (go1.activeSelf) {
			Transform go2 = _uiRoot.gameObject.transform.Find("ScrollView/Grid/PanelUser2/ButtonGPSLoader/Log");
			UILabel latitudeLabel = go2.Find("Latitude/Value").GetComponent<UILabel>();
			UILabel longitudeLabel = go2.Find("Longitude/Value").GetComponent<UILabel>();
			UILabel altitudeLabel = go2.Find("Altitude/Value").GetComponent<UILabel>();
			UILabel horizontalAccuracyLabel = go2.Find("HorizontalAccuracy/Value").GetComponent<UILabel>();
			UILabel timestampLabel = go2.Find("Timestamp/Value").GetComponent<UILabel>();
			if (gpsLoader.IsGetLocation) {
				if (Input.location.status != LocationServiceStatus.Initializing) {
					latitudeLabel.text = gpsLoader.latitude.ToString();
					longitudeLabel.text = gpsLoader.longitude.ToString();
					altitudeLabel.text = gpsLoader.altitude.ToString();
					horizontalAccuracyLabel.text = gpsLoader.horizontalAccuracy.ToString();
					timestampLabel.text = gpsLoader.timestamp.ToString();
				}
			} else {
				latitudeLabel.text = "Failed.";
				longitudeLabel.text = "Failed.";
				altitudeLabel.text = "Failed.";
				horizontalAccuracyLabel.text = "Failed.";
				timestampLabel.text = "Failed.";
			}
		}
	}

	IEnumerator CoroutineCleanCache_(Action<bool> callback)
	{
		// Waits frame by frame until the cache system is ready, cleans it, then waits one more
		// second before calling back with true.
		while (!Caching.ready) {
			yield return null;
		}
		Caching.CleanCache();
		yield return new WaitForSeconds(1.0f);

		if (callback != null) {
			callback(true);
		}
	}
//-------------------------------------------------------------------
//of Pluto.Network.TutorialListener.IEventListener

	public void onTutorial(Pluto.Network.TutorialResponse response)
	{
		// Both outcomes only log and hide the loading overlay that the tutorial buttons showed.
		// errorCode is used only in the log text.
		GameHelper.Log("*** Reset tutorial success.");

		LoadingDeactivate();
	}

	public void onTutorialFailed(int errorCode)
	{
		GameHelper.Log("*** Reset tutorial failed(" + errorCode + ").");

		LoadingDeactivate();
	}
}
