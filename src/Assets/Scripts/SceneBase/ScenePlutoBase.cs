/*
 * Scene base class that runs its loading and dialog flows as state functions on a stack (State)
 * and drives them by Phase values set partly from asset-bundle completion callbacks. Each loader
 * requests a bundle group from one of the Director's ResourceCache objects or sound managers,
 * waits, then finishes. On failure it sets a server error, pushes StateConnectionError and resets
 * its phase so that the request runs again when the error state returns. The Add* request lists
 * are the data shared between loaders: the monster loader grows the unit and common SSA lists, and
 * StateCommonSSALoader consumes and clears the SSA list. The navi states show a list of dialog
 * pages with optional enter and leave animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static gv;
using Pluto.Network;
using Pluto.UI;

public class ScenePlutoBase : SceneNetworkBase
{
	// Serialized Fields

	[SerializeField] protected NaviDialog		_naviDialog = null;
	[SerializeField] protected Pluto.UI.UIOverlay _uiOverlay = null;
	/// <summary>
	/// May be left unassigned; LoadingActivate and LoadingDeactivate then do nothing.
	/// </summary>
	[SerializeField] protected UILoading		_uiLoading = null;

	/// <summary>
	/// Serialized so the inspector can preload names; the Add methods append to it without
	/// duplicates.
	/// </summary>
	[SerializeField] protected List<string>		_requestBgm = new List<string>();
	[SerializeField] protected List<string>		_requestSe = new List<string>();

	// Protected Fields

	protected int						_serverPhase = 0;
	protected bool						_toTitleMenu = false;

	/// <summary>
	/// Names of shared SSA effect bundles waiting to load; StateCommonSSALoader clears it once its
	/// load finishes, so only names added later are requested by the next run.
	/// </summary>
	protected List<string>				_commonSsa = new List<string>();
	/// <summary>
	/// Unit names for StateMonsterLoader; it grows during loading as units name further units
	/// through "obj_" entries.
	/// </summary>
	protected List<string>				_requestUnits = new List<string>();
	/// <summary>
	/// Per-scene cache that StateMonsterLoader loads units and their sounds into; it is ticked in
	/// Update.
	/// </summary>
	protected ResourceCache				_stateCache = new ResourceCache();

	protected GameObjects				_stageObjects = null;
	/// <summary>
	/// Loaded unit GameObjects that carry a PLBtlUnit, gathered by StateMonsterLoader without
	/// duplicates.
	/// </summary>
	protected List<GameObject>			_cachedUnits = new List<GameObject>();
	protected List<UnityEngine.Object>		_cachedAssets = new List<UnityEngine.Object>();

	/// <summary>
	/// Pages that StateNaviMessage_ steps through; PushStateNaviMessage replaces the list for each
	/// message.
	/// </summary>
	protected List<NaviMessageBox.Page>	_naviPages = new List<NaviMessageBox.Page>();

	// Properties

	public GameObjects StageObjects
		{
			// Created on first read, so callers can add to it without a null check.
			get { if (_stageObjects == null) { _stageObjects = new GameObjects(); } return _stageObjects; }
		}
	public GameObject StageObject
		{
			get
				{
					// Unlike StageObjects this getter never creates the collection; it returns
					// null when there is no list or the list is empty.
					if (_stageObjects == null) { return null; }
					if (_stageObjects.Count <= 0) { return null; }
					return _stageObjects[0];
				}
		}
	public List<GameObject> CachedUnits { get { return _cachedUnits; } }
	public List<UnityEngine.Object>  CachedAssets { get { return _cachedAssets; } }

	// Unityイベント

	protected override void Awake()
	{
		// Fixes the frame rate and time scale, keeps the screen awake, turns off multi-touch and
		// turns on server sync for every scene built on this class.
		Application.targetFrameRate = 60;
		Director.TimeScale = 1.0f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		MultiTouch = false;
		Director.IsServerSync = true;
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
		base.Update();
		// Ticks the scene's own unit cache after the base update so its pending bundle requests
		// can make progress.
		_stateCache.Update();
	}

	private void OnDestroy()
	{
		Director director = SingletonBase<Director>.Instance;
		if (director != null)
		{
			// Cached quest-menu and home resources are released first, so the unload and
			// collection below can reclaim what those caches were holding.
			director.ClearQuestMenuResourceCache();
			director.ClearHomeResourceCache();
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// Multi Touch

	protected bool MultiTouch { get { return Input.multiTouchEnabled; } set { Input.multiTouchEnabled = value; } }

	protected bool GetTouchAt(int index, out Touch t)
	{
		// The out parameter needs a value on every path; the failure path returns this default
		// Touch.
		t = new Touch();

		int touches = Input.touchCount;
		// An index at or past the current touch count gives false, e.g. index 1 with only one
		// finger down.
		if (index >= touches) { return false; }
		t = Input.GetTouch(index);
		return true;
	}

	protected bool GetTouchWithId(int id, out Touch t)
	{
		t = new Touch();

		// fingerId stays with a finger while its index can change between frames, so lookup is a
		// linear scan over the current touches.
		int touches = Input.touchCount;
		if (touches <= 0) { return false; }

		for (int i = 0; i < touches; i++)
		{
			Touch finger = Input.GetTouch(i);
			if (finger.fingerId == id)
			{
				t = finger;
				return true;
			}
		}
		return false;
	}

	// Mouse

	protected bool IsMouseHold { get { return (Input.touchCount == 1); } }
	protected bool IsMouseDown { get { if (Input.touchCount < 1) { return false; } return (Input.GetTouch(0).phase == TouchPhase.Began); } }
	/// <summary>
	/// Both Ended and Canceled count as a release, so a touch canceled by the system still ends a
	/// press.
	/// </summary>
	protected bool IsMouseUp { get { if (Input.touchCount < 1) { return false; } Touch t = Input.GetTouch(0); return (t.phase == TouchPhase.Ended || t.phase ==  TouchPhase.Canceled); } }
	protected Vector2 MousePosition { get
								{
									// With no touch the position falls back to the screen centre,
									// e.g. 1136 by 640 gives (568, 320).
									if (Input.touchCount < 1) { return new Vector2(Director.ScreenWidth * 0.5f, Director.ScreenHeight * 0.5f); }
									else { return Input.GetTouch(0).position; }
								}
	}

	// Request

	public void AddRequestBGM(string request) { if (!_requestBgm.Contains(request)) { _requestBgm.Add(request); } }
	public void AddRequestBGMs(string[] items) { foreach (string item in items) { AddRequestBGM(item); } }

	public void AddRequestSE(string request) { if (!_requestSe.Contains(request)) { _requestSe.Add(request); } }
	public void AddRequestSEs(string[] items) { foreach (string item in items) { AddRequestSE(item); } }

	public void AddCommonSSA(string request) { if (!_commonSsa.Contains(request)) { _commonSsa.Add(request); } }
	public void AddCommonSSAs(string[] items) { foreach (string item in items) { AddCommonSSA(item); } }

	public void AddRequestUnit(string request) { if (!_requestUnits.Contains(request)) { _requestUnits.Add(request); } }
	public void AddRequestUnits(string[] items) { foreach(string item in items) { AddRequestUnit(item); } }

	// Assetバンドル取得

	public virtual void LoadingActivate(float initialAlpha = 0.0f, bool showSSA = true)
		{
			if (_uiLoading == null) { return; }
			// Shows first, then sets the starting alpha, so the overlay begins at initialAlpha (0
			// by default).
			_uiLoading.ApplyShow(showSSA);
			_uiLoading.Alpha = initialAlpha;
		}

	public virtual void LoadingDeactivate()
		{
			if (_uiLoading == null) { return; }
			_uiLoading.ApplyHide();
		}

	/// <summary>
	/// Loads the dialog text bundles into Director.TextResource and applies the localization table
	/// from them. Phase 0 requests, 1 waits for the callback, 2 parses, 3 exits, 9 handles failure.
	/// </summary>
	protected StateStack.Result StateTextLoader()
		{
	        StateStack.Result result = StateStack.Result.Yield;
		    GameData gameData = Director.GameData;

 	        if (this.State.Phase == 0)
			{
		        ResourceCache cache = Director.TextResource;
		        List<GameData.AssetInfo> assets = gameData.CollectAssetInfoWithType(AssetBundleType.DialogText);
			    int numLoads = 0;
			    // Counts bundles not yet in the cache; if all are loaded the request is skipped
			    // and the state goes straight to phase 3.
			    for (int i = 0; i < assets.Count; ++i)
			    {
			        GameData.AssetInfo asset = assets[i];
			        if (cache.IsLoadedAsset(asset) == false) { numLoads++; }
			    }

		        if (numLoads > 0)
		        {
		            this.State.Phase = 1;
		            // The whole list is passed, not only the unloaded ones; the callback moves the
		            // phase to 2 on success or 9 on failure.
		            cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) =>
		                                                                            {
		                                                                                if (r == true)
		                                                                                {
		                                                                                    this.State.Phase = 2;
		                                                                                    GameHelper.Log("DialogResource load success.");
		                                                                                }
		                                                                                else
		                                                                                {
		                                                                                    this.State.Phase = 9;
		                                                                                    GameHelper.Log("DialogResource load failure.");
		                                                                                }
		                                                                            } );
		        }
		        else
		        {
		            // 1つもローディングリクエストしなかったので、次のステートへ
		            this.State.Phase = 3;
		            result = StateStack.Result.Continue;
		        }
			}
 		    else if (this.State.Phase == 1)
 		    { /* Waiting */ }
 		    else if (this.State.Phase == 2)
			{
		        this.State.Phase = 3;

		        ResourceCache textResource = Director.TextResource;
		        TextAsset textAsset = textResource.GetResource<TextAsset>("text");
                // Japanese is set before parsing, and the language is switched to Chinese only
                // when LoadCSV succeeds; on failure an error is logged and Japanese stays
                // selected.
                Localization.language = "Japanese";

                bool result_parsingData = Localization.LoadCSV(textAsset);
                // 各国言語採用時に削除する可能性があります。
                if (result_parsingData)
                {
                    // CSVの解析がOKならば、中国語を表示する
                    Localization.language = "Chinese";
                }
                else
                {
                    GameHelper.Error("Localization text load failure.");
                }

		        result = StateStack.Result.Continue;
	        }
			else if (this.State.Phase == 3)
			{
			    // During a tutorial battle this state is replaced by the tutorial bundle loader
			    // instead of simply ending.
			    if (Director.GameData.IsTutorialBattle == true)
			    {
			        this.State.Swap(StateTutorialLoader);
			    }
			    else
			    {
			        this.State.Pull();
			    }
			}
			else if (this.State.Phase == 9)
			{
		        // Phase goes back to 0 before the error state is pushed, so when that state
		        // returns the load is requested again.
		        this.State.Phase = 0;
				SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
				this.State.Push(StateConnectionError);
			}
	        return result;
		}

	/// <summary>
	/// Loads the icon bundles into Director.IconResource after the text loader (and, in a tutorial
	/// battle, the tutorial loader) have been pushed on its first run.
	/// </summary>
	protected virtual StateStack.Result StateAssetsLoader()
		{
			StateStack.Result result = StateStack.Result.Yield;
		    GameData gameData = Director.GameData;

		    // 最初にTextAssetbundleローディングステートを積む
		    if (this.State.Begin)
			{
				if (Director.GameData.IsTutorialBattle == true)
				{
				    // The tutorial loader is pushed before the text loader, so the text loader is
				    // the most recently pushed and is expected to run first.
				    this.State.Push(StateTutorialLoader);
				}
				this.State.Push(StateTextLoader);
		        return result;
			}
			
 	        if (this.State.Phase == 0)
			{
		        ResourceCache cache = Director.IconResource;
		        List<GameData.AssetInfo> assets = gameData.CollectAssetInfoWithType(AssetBundleType.Icon);
		        // Unlike the text loader this one does not check what is already cached; any icon
		        // bundle info found is requested.
		        if (assets.Count > 0)
		        {
		            this.State.Phase = 1;
		            cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) =>
		                                                                            {
		                                                                                if (r == true)
		                                                                                {
		                                                                                    this.State.Phase = 2;
		                                                                                    GameHelper.Log("IconResource load success.");
		                                                                                }
		                                                                                else
		                                                                                {
		                                                                                    this.State.Phase = 9;
		                                                                                    GameHelper.Log("IconResource load failure.");
		                                                                                }
		                                                                            } );
		        }
		        else
		        {
		            // 1つもローディングリクエストしなかったので、次のステートへ
		            this.State.Phase = 2;
		            result = StateStack.Result.Continue;
		        }
			}
 		    else if (this.State.Phase == 1)
 		    { /* Waiting */ }
 		    else if (this.State.Phase == 2)
			{
		        this.State.Pull();
		        result = StateStack.Result.Continue;
	        }
			else if (this.State.Phase == 9)
			{
		        this.State.Phase = 0;
				SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
				this.State.Push(StateConnectionError);
			}
	        return result;
		}
	
	/// <summary>
	/// Loads the single bundle named "tutorial" into Director.TutorialResource, skipping straight
	/// to the exit phase when no such asset info exists.
	/// </summary>
	protected StateStack.Result StateTutorialLoader()
    {
        StateStack.Result result = StateStack.Result.Yield;
        GameData gameData = Director.GameData;

        if (this.State.Phase == 0)
        {
            ResourceCache cache = Director.TutorialResource;
            List<GameData.AssetInfo> assets = new List<GameData.AssetInfo>();
            GameData.AssetInfo asset =  gameData.FindAssetInfoWithName("tutorial");
            if (asset != null)
            {
                assets.Add(asset);
            }
            
            if (assets.Count > 0)
            {
                this.State.Phase = 1;
                cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) =>
                {
                    if (r == true)
                    {
                        this.State.Phase = 2;
                        GameHelper.Log("TutorialResource load success.");
                    }
                    else
                    {
                        this.State.Phase = 9;
                        GameHelper.Log("TutorialResource load failure.");
                    }
                });
            }
            else
            {
                // 1つもローディングリクエストしなかったので、次のステートへ
                this.State.Phase = 2;
                result = StateStack.Result.Continue;
            }
        }
        else if (this.State.Phase == 1)
        { /* Waiting */ }
        else if (this.State.Phase == 2)
        {
            this.State.Pull();
            result = StateStack.Result.Continue;
        }
        else if (this.State.Phase == 9)
        {
            this.State.Phase = 0;
            SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
            this.State.Push(StateConnectionError);
        }

        return result;
    }

	/// <summary>
	/// Loads particle and battle effect bundles together into Director.EffectResource with one
	/// request.
	/// </summary>
	protected StateStack.Result StateEffectLoader()
		{
	        StateStack.Result result = StateStack.Result.Yield;
		    GameData gameData = Director.GameData;

	        if (this.State.Phase == 0)
			{
		        ResourceCache cache = Director.EffectResource;
		        List<GameData.AssetInfo> particleAssets = gameData.CollectAssetInfoWithType(AssetBundleType.Particle);
				List<GameData.AssetInfo> battleEffectAssets = gameData.CollectAssetInfoWithType(AssetBundleType.BattleEffect);
				// The two lists are joined so one callback decides success for both types.
				List<GameData.AssetInfo> assets = particleAssets.Concat(battleEffectAssets).ToList();
		        if (assets.Count > 0)
		        {
		            this.State.Phase = 1;
		            cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) =>
		                                                                            {
		                                                                                if (r == true)
		                                                                                {
		                                                                                    this.State.Phase = 2;
		                                                                                    GameHelper.Log("EffectResource load success.");
		                                                                                }
		                                                                                else
		                                                                                {
		                                                                                    this.State.Phase = 9;
		                                                                                    GameHelper.Log("EffectResource load failure.");
		                                                                                }
		                                                                            } );
		        }
		        else
		        {
		            // 1つもローディングリクエストしなかったので、次のステートへ
		            this.State.Phase = 2;
		            result = StateStack.Result.Continue;
		        }
			}
 		    else if (this.State.Phase == 1)
 		    { /* Waiting */ }
 		    else if (this.State.Phase == 2)
			{
		        this.State.Pull();
		        result = StateStack.Result.Continue;
	        }
			else if (this.State.Phase == 9)
			{
		        this.State.Phase = 0;
				SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
				this.State.Push(StateConnectionError);
			}
	        return result;
		}

	/// <summary>
	/// Queues a fixed set of shared SSA effect names and hands over to StateCommonSSALoader in its
	/// place, which loads them in the same tick since Continue is returned.
	/// </summary>
	protected virtual StateStack.Result StateDefaultSSALoader()
		{
			string[] assets = {
				"sef_be_spotlight",
				"sef_br_spotlight",
				"sef_challenge",
				"sef_damage_cross",
				"sef_drop",
			    "sef_itemdrop",
				"sef_enter_1_t01",
				"sef_enter_2_t01",
				"sef_enter_3_t01",
				"sef_enter_4_t01",
				"sef_enter_5_t01",
				"sef_gameover",
			    "sef_itemget_armor",
			    "sef_itemget_armor_b",
			    "sef_itemget_armor_d",
			    "sef_itemget_big",
			    "sef_itemget_big_b",
			    "sef_itemget_big_d",
			    "sef_itemget_coin",
			    "sef_itemget_healing",
			    "sef_itemget_healing_d",
                "sef_leaderskill_atkup_b",
                "sef_leaderskill_atkup_s",
                "sef_leaderskill_healing_i",
                "sef_leaderskill_healing_m",
                "sef_leaderskill_hpup_b",
                "sef_leaderskill_hpup_s",
                "sef_lockon",
                "sef_wave"
			};

			AddCommonSSAs(assets);
			State.Swap(StateCommonSSALoader);
			return StateStack.Result.Continue;
		}

	/// <summary>
	/// Loads every name in _commonSsa into Director.EffectResource, then rebinds materials on the
	/// loaded SpriteStudio objects.
	/// </summary>
	protected StateStack.Result StateCommonSSALoader()
		{
			StateStack.Result result = StateStack.Result.Yield;
			GameData gameData = Director.GameData;
			ResourceCache cache = Director.EffectResource;

			if (State.Phase == 0) {
				// Names with no matching asset info yield an empty list, in which case the request
				// is skipped and the state exits.
				List<GameData.AssetInfo> assets = gameData.CollectAssetInfoWithStrings(_commonSsa.ToArray());
				if (assets.Count > 0) {
					State.Phase = 1;
					cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) => 
						{
							if (r == true) {
								State.Phase = 2;
								GameHelper.Log("SSAResource load success.");
							} else {
								State.Phase = 9;
								GameHelper.Log("SSAResource load failure.");
							}
						});
				} else {
					// 1つもローディングリクエストしなかったので、次のステートへ
					State.Phase = 2;
					result = StateStack.Result.Continue;
				}
			} else if (State.Phase == 1)
			{ /* Waiting */ }
			else if (State.Phase == 2) {
				 
				//キャッシュからSSAデータの読み込み
				foreach(var item in cache.Items)
				{
					var gameObj = (item.Data as GameObject);
					if (gameObj == null){ continue; }

					var partsRoot = gameObj.GetComponent<Script_SpriteStudio_PartsRoot>();
					var assetMemo = gameObj.GetComponent<AssetMemo>();
					if (partsRoot == null || assetMemo == null) { continue; }

					// The memo text lists material names joined by '|', and each name fills the
					// matching TableMaterial slot; "a|b" sets slot 0 to material a and slot 1 to
					// material b, so TableMaterial must have at least as many slots as names.
					var materialNames = assetMemo.Text.Split('|');
					for(int i = 0; i < materialNames.Length; ++i)
					{
						partsRoot.TableMaterial[i] = cache.GetResource<Material>(materialNames[i]);
					}
				}

				// Clearing the list means the next run of this loader only requests names added
				// after this point.
				_commonSsa.Clear();
				State.Pull();
				result = StateStack.Result.Continue;
			} else if (State.Phase == 9) {
				State.Phase = 0;
				SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
				State.Push(StateConnectionError);
			}
			return result;
		}

	protected StateStack.Result StateBGMLoader()
		{
			StateStack.Result result = StateStack.Result.Yield;
			// The main-menu BGM is added on every tick; the duplicate check keeps it to one entry.
			AddRequestBGM ("bgm_mainmenu");
			if (_requestBgm.Count <= 0) {
				// 1つもローディングリクエストしなかったので、次のステートへ
				State.Pull ();
				return StateStack.Result.Continue;
			}

			MusicManager musicManager = Director.MusicManager;
			if (State.Phase == 0) {
				// The whole request list is handed to the MusicManager, and phase 1 then polls its
				// IsError and IsReady flags each tick.
				musicManager.RequestAssetBundle (_requestBgm);
				State.Phase = 1;
			} else if (State.Phase == 1) {
						
				// An error is checked before readiness; phase 0 is restored so the request is sent
				// again after the connection error state returns.
				if (musicManager.IsError) {
					State.Phase = 0;
					SetServerError (ErrorCode.Error_AssetBundle_Load_Failed);
					State.Push (StateConnectionError);
				} else if (musicManager.IsReady) {
					State.Pull ();
				}
			}
			return result;
		}
		
	protected StateStack.Result StateSELoader()
		{
			StateStack.Result result = StateStack.Result.Yield;
			SoundManager soundManager = Director.SoundManager;
			if (State.Phase == 0) {
				State.Phase = 1;
				// These common UI sounds are always added to the request list alongside any names
				// queued earlier.
				string[] seNames = {"SE_button_decide", "SE_button_select", "SE_button_cancel", "SE_countup", "SE_contents_open", "SE_bingo_complete", "JINGLE_levelup"};
				foreach (string se in seNames) {
					AddRequestSE(se);
				}

				if (_requestSe.Count > 0) {
					// Completion is polled in phase 1 through the SoundManager's IsError and
					// IsReady flags.
					soundManager.RequestAssetBundle (_requestSe);
				} else {
					// 1つもローディングリクエストしなかったので、次のステートへ
					State.Pull ();
					result = StateStack.Result.Continue;
				}
			} else if (State.Phase == 1) {
				if (soundManager.IsError) {
					State.Phase = 0;
					SetServerError (ErrorCode.Error_AssetBundle_Load_Failed);
					State.Push (StateConnectionError);
				} else if (soundManager.IsReady) {
					State.Pull ();
				}
			} else if (State.Phase == -1) {
				State.Pull ();
				result = StateStack.Result.Continue;
			}
			return result;
		}

	// 敵データ用ローダ
	protected StateStack.Result StateMonsterLoader()
	{
		// 最初にEffectassetbundleローディングステートを積む
		if (State.Begin)
		{
			// On its first run the effect loader is pushed, so effect bundles are loaded before
			// units, which the alias lookup below depends on.
			State.Push(StateEffectLoader);
			return StateStack.Result.Continue;
		}
	
		StateStack.Result result = StateStack.Result.Yield;
		ResourceCache cache = _stateCache;
		GameData gameData = Director.GameData;


		if (State.Phase == 0)
		{
			var assets = new List<GameData.AssetInfo>();
			foreach (string unit in _requestUnits)
			{
				string localUnit = unit;
				GameData.AssetInfo asset = gameData.FindAssetInfoWithName(localUnit);
				// Units already in the cache are skipped; when every requested unit is loaded the
				// else branch resolves aliases and ends the loader.
				if (asset != null && cache.IsLoadedAsset(asset) == false)
				{
					assets.Add(asset);
				}
			}

			if (assets.Count > 0)
			{
				State.Phase = 1;
				// Only main assets are loaded here; success moves to phase 10 to scan what was
				// loaded.
				cache.RequestAssetBundle(assets, ResourceCache.LoadTypes.Main, ResourceCache.Dependencies.No, (bool r) =>
				{
					if (r == true)
					{
						State.Phase = 10;
					}
					else
					{
						State.Phase = 9;
					}
				});
			}
			else
			{
				// ユニットのエイリアス解決
				foreach (var monsterAsset in _cachedUnits)
				{
					// Alias lookup looks first in the effect cache and then in this scene's unit
					// cache; the first match wins and the entry is skipped if neither has it.
					ResourceCache cachedAssets = Director.EffectResource;
					var plBtlUnit = monsterAsset.GetComponent<Pluto.Engine.PLBtlUnit>();
					if (plBtlUnit == null){ continue; }
					
					foreach(var assetName in plBtlUnit.Assets)
					{
						// An entry must have exactly three space-separated tokens; for "a b c" the
						// object named c is bound under the name b.
						var splitArray = assetName.Split(' ');
						if (splitArray.Length != 3)	{ continue; }
						
						var alias = splitArray[2]; 
						UnityEngine.Object priorCamdat = 
							cachedAssets.GetResource(alias);
						
						if (priorCamdat != null)
						{
							var pair = new Pluto.Engine.PLObjAliasPair(splitArray[1], priorCamdat);

							plBtlUnit.Aliases.GetList().Add(pair);
							continue;
						}
						
						// effectにキャメラがなければユニットのキャッシュから対応する名前を探す
						UnityEngine.Object cachedCamdat = cache.GetResource(alias);
						
						if (cachedCamdat != null)
						{
							var pair = new Pluto.Engine.PLObjAliasPair(splitArray[1], cachedCamdat);

							plBtlUnit.Aliases.GetList().Add(pair);
							continue;
						}
					}
				}
				
				// Logs the unit cache contents before the loader ends.
				GameHelper.Log (cache.DumpString);
				State.Pull();
			}
		}
		else if (State.Phase == 1)
		{ /* Waiting */ }
		else if (State.Phase == 9)
		{
			// Phase 0 is restored so the unit request is retried when the error state returns.
			State.Phase = 0;
			SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
			State.Push(StateConnectionError);
		}
		else if (State.Phase == 10)
		{
			//-----------------------
			// ユニットキャッシュ検索
			//-----------------------
			foreach (var item in cache.Items)
			{
				var gameObj = (item.Data as GameObject);
				if (gameObj == null) { continue; }

				var plBtlUnit = gameObj.GetComponent<Pluto.Engine.PLBtlUnit>();
				if (plBtlUnit == null) { continue; }

				if (_cachedUnits.Contains(gameObj)) { continue; }
				_cachedUnits.Add(gameObj);
			}

			//--------------------------
			//キャッシュ済アセット検索
			//---------------------------
			// キャッシュユニットの解析
			var quests = new List<string>();
			// Collects the asset entries of every cached unit, including units from earlier
			// passes, before sorting them by their type token.
			foreach (var cachedUnit in _cachedUnits)
			{
				var unit = cachedUnit.GetComponent<Pluto.Engine.PLBtlUnit>();
				foreach (var q in unit.Assets)
				{
					quests.Add(q);
				}
			}
			
			var loadAssets = new List<GameData.AssetInfo>();

			foreach (var quest in quests)
			{
				var splitArray = quest.Split(' '); 
				if (splitArray.Length != 3)	{ continue; }

				// Type and name are lowercased, so prefix tests and lookups ignore case.
				var type = splitArray[1].ToLower();
				var name = splitArray[2].ToLower();
			
				if (type.StartsWith("se_"))
				{
					// sound
					var localName = name;
					var asset = gameData.FindAssetInfoWithName(localName);
					if (asset == null) { continue; }
			
					// A sound is queued only if it is not in the unit cache and not already queued
					// in this pass.
					if (cache.IsLoadedAsset(localName) == false)
					{
						var found = loadAssets.Find((GameData.AssetInfo item) =>
						{
							return (item.Name == localName);
						});
						if (found == null)
						{
							loadAssets.Add(asset);
						}
					}
				}
				else if (type.StartsWith("sef_"))
				{
					// effect

					// GameObject.Instantiateでインスタンス化不要なアセットはコモンSSAにして登録を避ける様にする
					var localName = name;
					var asset = gameData.FindAssetInfoWithName(localName);
					if (asset == null) { continue; }

					// Effects already in the effect cache are not queued again; the rest go to the
					// common SSA list for StateCommonSSALoader.
					if (Director.EffectResource.IsLoadedAsset(localName) == false) {
						AddCommonSSA(localName);
					}
				}
				else if (type.StartsWith("pef_"))
				{
					// particle
				}
				else if (type.StartsWith("obj_"))
				{
					// unit
					AddRequestUnit(name);
				}
			}
			
			//--------------------
			// サウンドアセットロード対象
			//--------------------
			if (loadAssets.Count > 0)
			{
				State.Phase = 11;
				// Sounds load into the same unit cache; success moves to phase 12, failure to 19.
				cache.RequestAssetBundle(loadAssets, ResourceCache.LoadTypes.Main, ResourceCache.Dependencies.No, (bool r) =>
				                         {
				    				if (r == true)
				    				{
				    					State.Phase = 12;
				    				}
				    				else
				    				{
				    				     State.Phase = 19;
				    				}
				    			   });
			}
			else
			{
				// With no sounds to load the loader goes straight to the restart phase.
				State.Phase = 12;
			}
		}
		else if (State.Phase == 11)
		{ // Waiting
		}
		else if (State.Phase == 12)
		{
		    // Swapping in a fresh run of this loader sends control back through phase 0, so units
		    // added by "obj_" entries get loaded; the loop ends once a pass finds nothing new to
		    // load.
		    State.Swap(StateMonsterLoader);
			// Pushed after the swap, so the common SSA loader runs before the restarted monster
			// loader.
			if (_commonSsa.Count > 0) { State.Push(StateCommonSSALoader); }
		}
		else if (State.Phase == 19)
		{
			// Phase 10 is restored instead of 0 so the retry rescans the units and requests the
			// sounds again.
			State.Phase = 10;
			SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
			State.Push(StateConnectionError);
		}

		return result;
	}

	// ------------------------
	// Naviメッセージダイアログ
	// ------------------------
	StateStack.Result StateNaviMessage_()
		{
	        StateStack.Result result = StateStack.Result.Yield;

		    // 0 - 3 退場ありのルート
		    // 10 - 12 退場なしのルート
	        if ((State.Phase == 0) || (State.Phase == 10))
		    { 
		        // The phase moves on before the enter state is pushed, so this state resumes in
		        // the page phase once entering finishes.
		        this.State.Phase++;
		        PushStateNaviEnter();
		    }
	        else if ((State.Phase == 1) || (State.Phase == 11))
		    {
		        // Each tick pushes the next page until all are shown; with two pages Count goes 0,
		        // 1, 2 and at 2 the phase advances and Count is reset to 0.
		        if (State.Count >= _naviPages.Count)
		        { State.Phase++; State.Count = 0; }
		        else
		        {
		            var naviPage = _naviPages[State.Count]; State.Count++;
		            PushStateNaviPage(naviPage);
		        }
		    }
	        else if (State.Phase == 2)
		    {
		        State.Phase++;
		        PushStateNaviLeave();
		    }
	        else if ((State.Phase == 3) || (State.Phase == 12))
		    {
		        this.State.Pull();
		    }

	        return result;
		}

	StateStack.Result StateNaviEnter_()
		{
	        StateStack.Result result = StateStack.Result.Yield;
	        if (this.State.Begin)
		    {
		        // When ApplyEnter returns true a half-second wait is pushed; on the next run, no
		        // longer at Begin, the state ends.
		        if (_naviDialog.ApplyEnter() == true)
		        { PushStateWaitForSeconds(0.5f); }
		    }
	        else
		    { this.State.Pull(); }
	        return result;
		}

	StateStack.Result StateNaviPage_()
		{
	        StateStack.Result result = StateStack.Result.Yield;

		    // Waits until the dialog reports an answer, then ends this state and pushes a short
		    // wait before the next page.
		    if (_naviDialog.Result != NaviDialog.Results.Yield)
		    { this.State.Pull(); PushStateWaitForSeconds(0.25f); }
	        return result;
		}

	StateStack.Result StateNaviLeave_()
		{
	        StateStack.Result result = StateStack.Result.Yield;
	        if (this.State.Begin)
		    {
		        // Mirrors the enter state: a half-second wait after ApplyLeave returns true, then
		        // the state ends.
		        if (_naviDialog.ApplyLeave() == true)
		        { PushStateWaitForSeconds(0.5f); }
		    }
	        else
		    { this.State.Pull(); }
	        return result;
		}

	protected void PushStateNaviMessage(List<NaviMessageBox.Page> naviPages, bool withLeave = true)
		{
		    // The page list is shared by reference and read page by page while the message runs.
		    _naviPages = naviPages; this.State.Push(StateNaviMessage_);
		    // Set after the Push so that Phase 10 starts the new navi state on the route that
		    // skips the leave animation.
		    if (withLeave == false) { this.State.Phase = 10; }
		}
	protected void PushStateNaviEnter()
		{ this.State.Push(StateNaviEnter_); }
	protected void PushStateNaviPage(NaviMessageBox.Page page)
		{
			// The dialog content is changed before the page state is pushed, so the page state
			// only waits for the answer.
			_naviDialog.ApplyModifyPage(page);
		    this.State.Push(StateNaviPage_);
		}
	protected void PushStateNaviPage(string textId)
		 {
		     // Builds a Type01 page with the given text id and fixed OK and Cancel label ids.
		     var modalPage = new NaviMessageBox.Page(
		         NaviMessageBox.Styles.Type01,
		         textId,
		         "UI_OK", "UI_CANCEL");
		     PushStateNaviPage(modalPage);
		 }
	protected void PushStateNaviLeave()
		{ this.State.Push(StateNaviLeave_); }
}
