/*
 * Plays a reveal sequence for newly obtained monsters, one at a time, driven by a state stack.
 * Assigning NewMonster drops repeated model IDs and queues model requests. ApplyAction activates
 * the object and starts the shade-in, which loads the ui_decoration bundle and the models when
 * needed. Each monster then gets a pop-in (model, jingle, rarity word, frame and light), a wait
 * for a tap, and a pop-out. Tween completion arrives through TweenEnd and taps through
 * OnClickTouch. After the last monster the shade-out reports END, calls the end callback and hides
 * the object.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Pluto.Network;
using Pluto.Engine;
using Pluto.Model;

public class NewMonsterMenu : ScenePlutoBase 
{
	/// <summary>
	/// Resource names indexed by rarity minus one, so rarity 1 uses index 0; lightPrefab is indexed
	/// by the tier 0 to 3 instead.
	/// </summary>
	[SerializeField]
	private List<string>	wordPrefab	= new List<string>();
	[SerializeField]
	private List<string>	framePrefab	= new List<string>();
	[SerializeField]
	private	List<string>	lightPrefab	= new List<string>();
	[SerializeField]
	private	List<UIPanel>	panelList	= new List<UIPanel>();

	[SerializeField]
	private UITexture		backGround;
	[SerializeField]
	private Texture			backTexture;

	[SerializeField]
	private GameObject		mobRoot;
	[SerializeField]
	private GameObject		nameFrame;
	[SerializeField]
	private GameObject		shadeFrame;

	[SerializeField]
	private UILabel			monsterName;

	/// <summary>
	/// Added to every listed panel's depth in Awake and to the draw-queue offsets of the rarity
	/// word and frame effects.
	/// </summary>
	[SerializeField]
	private int				depthNorm;

	private	UITweener[]		shadeTween;

	private OneShotSSA		wordOne;
	private OneShotSSA		frameOne;
	private GameObject		lightObj;

	private Action			endCallBack;
	private Action<ActionBack>	fadeCallBack;

	/// <summary>
	/// Cleared whenever a matching tagged tween starts and set by TweenEnd; the shade states and
	/// OnClickTouch poll it.
	/// </summary>
	private bool			isTweenEnd;

	/// <summary>
	/// Render queue for the monster sprites; the light particles get one less.
	/// </summary>
	private int				renderQueue				= 3060;
	private int				monsterCnt				= 0;
	private GameObject		monsterObj			= null;
	/// <summary>
	/// True while the wait state expects a tap; OnClickTouch clears it.
	/// </summary>
	private bool			touchFlg				= false;

	private QuestBundleLoad		loadBundles;
	private AssetsController	assetPool;
	/// <summary>
	/// Set by the NewMonster setter so the next shade-in reloads the monster models.
	/// </summary>
	private bool			loadModelFlg;

	public enum ActionBack
	{
		START,
		END	
	}

	private List<Monster>	newMonster				= new List<Monster>();

	public List<Monster> NewMonster
	{
		set
		{
			// Keeps the first monster of each model ID in input order; for example, IDs A, B, A
			// yield two entries and two model requests.
			newMonster = new List<Monster>();

			//MonsterのModelIDが同じものが存在していたら登録しない
			List<string> modelIDList = new List<string>();
			for (int i = 0; i < value.Count; i++)
			{
				bool flag = false;
				for (int j = 0; j < modelIDList.Count; j++)
				{
					if (modelIDList[j] == value[i].MonsterModelId)
					{
						flag = true;
					}
				}
				if (!flag)
				{
					modelIDList.Add(value[i].MonsterModelId);
					newMonster.Add(value[i]);
				}
			}

			// Requests are rebuilt from scratch, so only this batch's model IDs are loaded.
			_requestUnits.Clear();
			foreach (String mId in modelIDList)
			{
				AddRequestUnit(mId);
			}
			loadModelFlg = true;
		}
	}

	public string[] SoundString
	{
		get
		{
			return(soundString);
		}
	}
	/// <summary>
	/// Jingles indexed by the tier chosen in StateMonsterPopIn: rarity 2 or less, 3, 4, and 5 or
	/// more.
	/// </summary>
	private string[]		soundString				= { "JINGLE_newmonster01", "JINGLE_newmonster02", "JINGLE_newmonster03", "JINGLE_newmonster04" };

	public Action<ActionBack> FadeCallBack
	{
		set
		{
			fadeCallBack = value;
		}
	}

	// Use this for initialization
	protected override void Awake () 
	{
		assetPool = SingletonBase<AssetsController>.Instance;
		loadBundles = transform.GetComponent<QuestBundleLoad>();
		shadeTween = gameObject.GetComponentsInChildren<UITweener>();

		// 背景設定
		backGround.mainTexture = backTexture;
		// コールバック設定
		fadeCallBack = (r) =>{ return;};

		// panelのdepth調整
		foreach (var panel in panelList)
		{
			panel.depth += depthNorm;
		}

		// 縦長対応
		if (Director.UIHeight > 640)
		{
			// On screens taller than 640 UI units, the monster root moves down by half the extra
			// height and the name frame by all of it; for example, a height of 800 gives sY = -500
			// - 80 = -580, and the frame drops 160.
			var	sY = -500f - (Director.UIHeight - 640f) / 2f;
			mobRoot.transform.localPosition = new Vector3(0f, sY, 0f);
			var fPos = nameFrame.transform.localPosition;
			nameFrame.transform.localPosition = new Vector3(0f, fPos.y - (Director.UIHeight - 640f), 0f);
		}
		// Starts hidden; ApplyAction reactivates it.
		gameObject.SetActive(false);
		backGround.gameObject.SetActive(false);
		Update();
	}

	protected override void Update()
	{
		base.Update();
	}
	#region PUBLIC_METHOD
	/// <summary>
	///
	/// </summary>
	/// <param name="callback"></param>
	public void ApplyAction(Action callback, bool shadeIn = true)
	{
		// Hands control straight back through the callback when there is nothing to show or a
		// sequence is already running (object active).
		if (newMonster.Count == 0 || newMonster == null || gameObject.activeSelf)
		{
			callback();
			return;
		}

		// シェード調整
		if (shadeIn)
		{
			// With shadeIn false, the shade frame is scaled to zero for this run.
			shadeFrame.transform.localScale = Vector3.one;
		}
		else
		{
			shadeFrame.transform.localScale = Vector3.zero;
		}

		gameObject.SetActive(true);
		// Stored until StateShadeOut calls it at the very end.
		endCallBack = callback;
		// ステート設定
		State.Push(StateInit);
	}

	#endregion
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateInit()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			monsterCnt	= 0;
		}

		// The index resets only on entry, then this state replaces itself with the shade-in.
		State.Swap(StateShadeIn);
		return result;
	}

	/// <summary>
	///
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateShadeIn()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			PlayTweenWithTagId("ShadeIn", true);
			// Phase is set to 1 before any loader is pushed, so this state resumes at phase 1
			// after they pull. The loader pushed last (the model loader) runs first.
			State.Phase++;

			//Bundleロード
			if(loadBundles.GetLoadFlg() == 0)
			{
				// A load flag of 0 means no bundle load has started; StateBundleLoad treats 1 as
				// done and 2 as failed.
				State.Push(StateBundleLoad);
			}

			if(loadModelFlg)
			{
				_stateCache.ClearResources();
				State.Push(StateMonsterLoader);
			}
			return result;
		}
		switch(State.Phase)
		{
			case  1:
				loadModelFlg = false;
				assetPool.MonsterPrefabs.Clear();
				// Hands the models cached by the loader to the shared asset pool, then empties the
				// local cache.
				assetPool.MonsterPrefabs.AddRange(CachedUnits);
				assetPool.Refresh();

				CachedUnits.Clear();

				State.Phase++;
				break;
			case  2://Tween終了待ち
				if (isTweenEnd)
				{
					// Once the covering tween finishes, the listener hears START and the
					// background is shown under the cover before ShadeOut uncovers it.
					fadeCallBack(ActionBack.START);
					backGround.gameObject.SetActive(true);
					PlayTweenWithTagId("ShadeOut", true);
					State.Phase++;
				}
				break;
			case  3:// Tween終了待ち
				if (isTweenEnd)
				{
					State.Swap(StateMonsterPopCheck);
				}
				break;
			default:
				break;
		}
		return result;
	}

	/// <summary>
	/// モンスターを表示するかのチェック
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateMonsterPopCheck()
	{
		var result = StateStack.Result.Yield;
		// Pushed in reverse so they run pop-in, wait, pop-out; after they pull, this check runs
		// again with monsterCnt advanced.
		if (monsterCnt < newMonster.Count)
		{
			State.Push(StateMonsterPopOut);
			State.Push(StateMonsterPopWait);
			State.Push(StateMonsterPopIn);
		}
		else
		{
			State.Swap(StateShadeOut);
		}
		return result;
	}

	/// <summary>
	///
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateMonsterPopIn()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			//モンスター
			var prefab = assetPool.GetMonsterPrefab(newMonster[monsterCnt].MonsterModelId);

			if (prefab != null)
			{
				monsterObj	= UnityEngine.Object.Instantiate(prefab,
																	 mobRoot.transform.position,
																	 Quaternion.identity) as GameObject;
				var unit = monsterObj.GetComponent<PLBtlUnit>();
				unit.rigidbody2D.isKinematic	= true;// Rigidbodyによるスリップ対策
				unit.IsStandalone				= true;// 配置が個別か

				monsterName.text				= Localized.Text(newMonster[monsterCnt].Name);

				unit.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
				PlayTweenWithTagId("NameEnter", true);

				// とりあえずハードコード
				unit.Scale	= 2.0f;

				// レイヤーの変更
				var childSprites = monsterObj.GetComponentsInChildren<SpriteRenderer>();
				foreach (var child in childSprites)
				{
					child.renderer.material.renderQueue = renderQueue;
				}
			}

			int typeFlag = 0;
			int rank = (int)newMonster[monsterCnt].Rarity;
			// Maps rarity to a tier for the jingle and light; for example, rarity 4 gives tier 2,
			// selecting soundString[2] and lightPrefab[2].
			if (rank <= 2)
			{
				typeFlag = 0;
			}
			else if (rank == 3)
			{
				typeFlag = 1;
			}
			else if (rank == 4)
			{
				typeFlag = 2;
			}
			else if (rank >= 5)
			{
				typeFlag = 3;
			}
			Director.SoundManager.Play(soundString[typeFlag]);

			// レアリティ表示
			var cache		= loadBundles.GetCache();
			// Word and frame prefabs are looked up by rarity minus one, so rarity must be at least
			// 1 and within the list length.
			var res			= cache.GetResource(wordPrefab[(rank - 1)], typeof(GameObject)) as GameObject;
			if (res != null)
			{

				wordOne			= OneShotSSA.Factory(res,null, false);
				wordOne.transform.parent = transform;
				wordOne.transform.localScale = Vector3.one;
				wordOne.transform.localPosition = Vector3.zero;

				wordOne.Prefab = res;
				//座標変更
				wordOne.SSView.OffsetDrawQueue = 201 + depthNorm;
				wordOne.StopFrame				= 55;
				// When the word effect plays, its whole hierarchy moves to the UI layer; the frame
				// effect moves to the party layer instead.
				wordOne.PlayCallback			= () =>
				{
					// レイヤー変更
					GameHelper.SetLayerToAllGameObjects(wordOne.gameObject,
						GameHelper.UILayer);
				};
			}

			// フレーム表示
			var res2			= cache.GetResource(framePrefab[(rank - 1)], typeof(GameObject)) as GameObject;
			if (res2 != null)
			{
				frameOne		= OneShotSSA.Factory(res2,null, false);
				//座標変更
				frameOne.SSView.OffsetDrawQueue = 4000 + depthNorm;
				// The frame is not parented here, so it sits at the world origin at 1/100 scale.
				frameOne.transform.localScale	= Vector3.one * 0.01f;
				frameOne.transform.position		= Vector3.zero;

				frameOne.Prefab = res2;
				frameOne.StopFrame				=  55;
				frameOne.PlayCallback			=  () =>
				{
					// レイヤー変更
					GameHelper.SetLayerToAllGameObjects(frameOne.gameObject,
						GameHelper.PartyLayer);
				};
			}

			var lightPrefab	= assetPool.GetParticlePrefab(this.lightPrefab[typeFlag]);
			if (lightPrefab != null)
			{
				// 光パーティクル再生
				lightObj = UnityEngine.Object.Instantiate(lightPrefab) as GameObject;
				lightObj.transform.parent = transform;
				lightObj.transform.localScale = new Vector3(312f, 312f, 312f);
				lightObj.transform.localRotation = new Quaternion(-0f, -0f, -0f, -0f);
				lightObj.SetActive(true);

				// 光のレイヤー変更
				var child = lightObj.GetComponentsInChildren<ParticleSystem>();
				foreach (var c in child)
				{
					c.renderer.material.renderQueue = renderQueue - 1;
				}
			}

			// The pushed wait runs first; when it ends, this state resumes past Begin and pulls
			// itself.
			PushStateWaitForSeconds(0.5f);

			return result;
		}

		State.Pull();
		return result;
	}

	private StateStack.Result StateMonsterPopWait()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			touchFlg = true;
		}

		if (!touchFlg)
		{
			// Stays here until a tap clears touchFlg.
			State.Pull();
		}
		return result;
	}

	/// <summary>
	///
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateMonsterPopOut()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			if (wordOne != null)
			{
				wordOne.ApplyReplaySSA(1);
				wordOne.ExitCallback = () =>
				{
					// Each effect's exit, or its absence, adds one to Phase, so Phase reaches 2
					// only after both the word and the frame are done.
					State.Phase++;
					return false;
				};
			}
			else
			{
				State.Phase++;
			}

			if (frameOne != null)
			{
				frameOne.ApplyReplaySSA(1);
				frameOne.ExitCallback = () =>
				{
					State.Phase++;
					return false;
				};
			}
			else
			{
				State.Phase++;
			}

			// The last monster's model is kept on screen; the shade-out destroys it under cover.
			if ((monsterCnt + 1) < newMonster.Count)
			{
				if (monsterObj != null)
				{
					Destroy(monsterObj);
					monsterObj	= null;
				}
			}

			if (lightObj != null)
			{
				Destroy(lightObj);
				lightObj	= null;
			}

			PlayTweenWithTagId("NameLeave", true);
		}

		if (State.Phase == 2)
		{
			// Advances to the next monster and leaves a one-second pause on top of
			// StateMonsterPopCheck before it runs again.
			monsterCnt++;
			State.Pull();

			PushStateWaitForSeconds(1.0f);
		}

		return result;
	}

	/// <summary>
	///
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateShadeOut()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			// Reuses the ShadeIn tween to cover the screen. Under cover it destroys the last model
			// and reports END, then uncovers with ShadeOut while the background is hidden.
			PlayTweenWithTagId("ShadeIn", true);
		}

		switch(State.Phase)
		{
			case  0:	// Tween終了待ち
				if (isTweenEnd)
				{
					if (monsterObj != null)
					{
						Destroy(monsterObj);
						monsterObj	= null;
					}

					fadeCallBack(ActionBack.END);
					backGround.gameObject.SetActive(false);
					PlayTweenWithTagId("ShadeOut", true);
					State.Phase++;
				}
				break;
			case  1:	// Tween終了待ち
				if (isTweenEnd)
				{
					// Resets the count and list, so a later ApplyAction without new data returns
					// at once.
					monsterCnt = 0;
					newMonster = new List<Monster>();
					endCallBack();
					State.Pull();
					gameObject.SetActive(false);
				}
				break;
			default:
				break;
		}

		return result;
	}

	/// <summary>
	///
	/// </summary>
	/// <returns></returns>
	private StateStack.Result StateBundleLoad()
	{
		var result = StateStack.Result.Yield;
		if (State.Begin)
		{
			var bundles	= new[] { "ui_decoration" };
			loadBundles.StartBundleLoad(bundles);
		}
		if(loadBundles.GetLoadFlg() == 1)
		{
			State.Pull();
		}
		else if(loadBundles.GetLoadFlg() == 2)
		{
			// On failure this state swaps itself back in, so it starts the load again from Begin
			// after the connection error state pulls.
			State.Swap(StateBundleLoad);
			SetServerError(ErrorCode.Error_AssetBundle_Load_Failed);
			State.Push(StateConnectionError);
		}

		return result;
	}

	#region UI_INPUT
	/// <summary>
	///
	/// </summary>
	/// <param name="tagId"></param>
	private void PlayTweenWithTagId(string tagId, bool reset = false)
	{
		// Starts every child tween whose tag matches, so several tweens can share one tag;
		// isTweenEnd is cleared only if at least one matches.
		foreach (var tween in shadeTween)
		{
			if (tween.tweenTagId == tagId)
			{
				if (reset)
				{
					tween.ResetToBeginning();
				}

				isTweenEnd = false;
				tween.enabled = true;
				tween.PlayForward();
			}
		}
	}

	/// <summary>
	///
	/// </summary>
	public void OnClickTouch()
	{
		// A tap counts only when the wait state is active and the last tween has finished.
		if (touchFlg && isTweenEnd)
		{
			touchFlg = false;
		}
	}

	public void TweenEnd()
	{
	    isTweenEnd = true;
	}

    #endregion
}
