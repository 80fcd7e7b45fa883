/*
 * Runs the experience-gain part of a battle result screen as a state machine driven by Update.
 * When the shared ResultMenuData first holds a BattleMaster, it spawns the player, the party units
 * and, outside tutorials, a friend unit on the stage, each idling and each party unit carrying a
 * hidden experience gauge. When a BattleResult arrives it plays the win effects, switches the
 * units to their win poses, then animates each party gauge from old to new experience, chaining
 * tween finish callbacks once per level gained. Timed waits go through setInterval and the
 * Interval mode, which share one CheckTime with the other phases. Once every gauge reports done
 * and the final wait passes, the gauges are hidden and isEnd becomes true for the owner to poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pluto.Engine;
using Pluto.Model;
using Pluto.Battle;

namespace Pluto.Menu
{

public class ResultMenuGetExp : MonoBehaviour
{
	/// <summary>
	/// Top-level phases run by Update. ModeNum also serves as the last phase: reaching it hides the
	/// gauges and sets isEnd.
	/// </summary>
	private enum Mode
	{
		InGetExp,		//獲得リザルト出現
		WaitToWin,	//待機＆勝利
		ExpAdd,			//経験値加算
		OutGetExp,	//獲得リザルト消失
		Interval,		//戻り値用(すでにある値を使うときに使う
		ModeNum,
	}

	/// <summary>
	/// Steps inside a phase. Update stores the step as an int, so subMode++ in Interval moves
	/// SubMain on to SubEnd.
	/// </summary>
	private enum SubMode
	{
		SubStart,
		SubMain,
		SubEnd,
	}

	/// <summary>
	/// Pending wait for the Interval mode: how many seconds to wait, and which Mode, stored as an
	/// int, to enter afterwards.
	/// </summary>
	private struct IntervalTime
	{
		public float waitTime;
		public int nextMode;
	}

	/// <summary>
	/// Stopwatch over Time.realtimeSinceStartup, so waits ignore Time.timeScale. Check compares the
	/// elapsed seconds with ct. Without a SetStart call the start is 0, so it measures from app
	/// startup.
	/// </summary>
	private class CheckTime
	{
		private float StartTime{ get; set; }

		public void SetStart()
		{
			StartTime = Time.realtimeSinceStartup;
		}

		public bool Check(float ct)
		{
			return (Time.realtimeSinceStartup - StartTime >= ct);
		}
	}

	/// <summary>
	/// Copy of the inspector timings, taken in Start. addExpUpTime and addExpFadeTime are also
	/// label tween durations, and expGaugeSpeed is seconds per percent of gauge fill.
	/// </summary>
	private struct TwTime
	{
		public float waitToWinTime;
		public float waitEndWinTime;
		public float addExpUpTime;
		public float addExpFadeTime;
		public float expGaugeSpeed;
	}

	/// <summary>
	/// Per party slot: how many refills the finish callbacks still owe, and whether that slot's
	/// gauge chain has finished.
	/// </summary>
	private struct ExpUpData
	{
		public long levelUpNum;
		public bool isEnd;
	}

	/// <summary>
	/// RMGE_INT_Start is the wait before InGetExp and RMGE_INT_End the wait before ModeNum, both in
	/// seconds.
	/// </summary>
	public float RMGE_INT_Start;
	public float RMGE_INT_AddExp;
	public float RMGE_INT_End;
	
	/// <summary>
	/// Added under each party unit. Later lookups find the instance by the child name
	/// "Expgauge(Clone)", which Unity gives to instantiated copies.
	/// </summary>
	public GameObject expGaugePr;

	public float RMGE_WaitToWinTime;
	public float RMGE_WaitEndWinTime;
	public float RMGE_AddExpUpTime;
	public float RMGE_AddExpFadeTime;
	public float RMGE_ExpGaugeSpeed;
	
	private ResultMenuData resultMenuData;					//受け渡し用
	private AssetsController assetsController;
	private SceneResultMenu resultMenu;
	private GameObject playerObj;		//プレイヤー
	private GameObject friendObj;		//フレンド
	/// <summary>
	/// Party units in spawn order. The index i here also reads OldPartyMonster, NewPartyMonster and
	/// expUpData, and picks the gauge callback.
	/// </summary>
	private List<GameObject> partyObj = new List<GameObject>();
	private BattleMaster battleMaster;
	private BattleResult battleResult;
	
	private Mode mode;
	private int subMode;
	private IntervalTime intervalTime;
	private CheckTime checkTime = new CheckTime();
	private TwTime twTime;

	private ExpUpData[] expUpData;

	private bool isDataLoad;
	private bool isFriend;

	/// <summary>
	/// While true, Update plays the count-up sound every frame. It is set when any unit gained
	/// experience and cleared once all gauges finish.
	/// </summary>
	private bool isSeCountUp;

	/// <summary>
	/// Polled from outside. It turns true in ModeNum and stays true.
	/// </summary>
	public bool isEnd{ get; set; }

	void Awake()
	{
	}

	/// <summary>
	/// Begins in Interval, so InGetExp starts RMGE_INT_Start seconds after the battle result
	/// becomes available. ResultMenuData is found by hierarchy path, so an object named
	/// "ResultMenu" with a child "ResultMenuData" must exist.
	/// </summary>
	void Start()
	{
		isEnd = false;
		setInterval((int)Mode.InGetExp, RMGE_INT_Start);
		
		twTime.waitToWinTime = RMGE_WaitToWinTime;
		twTime.waitEndWinTime = RMGE_WaitEndWinTime;
		twTime.addExpUpTime = RMGE_AddExpUpTime;
		twTime.addExpFadeTime = RMGE_AddExpFadeTime;
		twTime.expGaugeSpeed = RMGE_ExpGaugeSpeed;

		resultMenu = gameObject.transform.parent.GetComponent<SceneResultMenu>();
		assetsController = resultMenu.assetsController;

		resultMenuData = GameObject.Find ("ResultMenu").transform.Find ("ResultMenuData").GetComponent<ResultMenuData> ();
	}

	/// <summary>
	/// Places the unit 10 units right of the "P" marker inside the "Wave00" stage object. If either
	/// is missing, the unit keeps the position AddChild gave it.
	/// </summary>
	private void SetPlayerObjStartPos(GameObject obj)
	{
		GameObject findObj = resultMenu.StageObjects.Find(item => item.name == "Wave00");
		if(findObj != null)
		{
			GameObjects gObjs = GameHelper.CollectGameObjects(findObj);
			GameObject targetObj = gObjs.Find(item => item.name == "P");
			if(targetObj != null)
			{
				obj.transform.localPosition = targetObj.transform.localPosition + Vector3.right * 10f;
			}
		}
	}

	/// <summary>
	/// Fixed left-side position that needs no stage markers.
	/// </summary>
	private void SetPlayerObjStartPosDummy(GameObject obj)
	{
		obj.transform.localPosition = new Vector3 (-5.6f, -3.7f, 0f);
	}

	/// <summary>
	/// Same placement as the player, but at the "E06" marker.
	/// </summary>
	private void SetFriendObjStartPos(GameObject obj)
	{
		GameObject findObj = resultMenu.StageObjects.Find(item => item.name == "Wave00");
		if(findObj != null)
		{
			GameObjects gObjs = GameHelper.CollectGameObjects(findObj);
			GameObject targetObj = gObjs.Find(item => item.name == "E06");
			if(targetObj != null)
			{
				obj.transform.localPosition = targetObj.transform.localPosition + Vector3.right * 10f;
			}
		}
	}

	private void SetFriendObjStartPosDummy(GameObject obj)
	{
		obj.transform.localPosition = new Vector3 (5.6f, -3.7f, 0f);
	}

	/// <summary>
	/// Slot no maps to marker "E0" + (no + 1), so slot 0 uses "E01" and slot 4 uses "E05". The same
	/// 10-unit right offset applies.
	/// </summary>
	private void setMonsObjStartPos(GameObject obj, int no)
	{
		GameObject findObj = resultMenu.StageObjects.Find(item => item.name == "Wave00");
		if(findObj != null)
		{
			GameObjects gObjs = GameHelper.CollectGameObjects(findObj);
			GameObject targetObj = gObjs.Find(item => item.name == "E0" + (no + 1));
			if(targetObj != null)
			{
				obj.transform.localPosition = targetObj.transform.localPosition + Vector3.right * 10f;
			}
		}
	}

	/// <summary>
	/// Fixed positions for slots 0 to 4, three in a lower row and two above. Any other slot goes to
	/// the origin.
	/// </summary>
	private void setMonsObjStartPosDummy(GameObject obj, int no)
	{
		Vector3 pos = Vector3.zero;
		switch(no)
		{
		case 0:
			pos = new Vector3(-2.8f, -3.7f, 0f);
			break;
		case 1:
			pos = new Vector3(0.0f, -3.7f, 0f);
			break;
		case 2:
			pos = new Vector3(2.8f, -3.7f, 0f);
			break;
		case 3:
			pos = new Vector3(-1.4f, -1.75f, 0f);
			break;
		case 4:
			pos = new Vector3(1.4f, -1.75f, 0f);
			break;
		}
		
		obj.transform.localPosition = pos;
	}

	/// <summary>
	/// Queues a timed wait: Interval counts _waitTime seconds, then enters _nextMode at SubStart.
	/// </summary>
	private void setInterval(int _nextMode, float _waitTime)
	{
		mode = Mode.Interval;
		subMode = (int)SubMode.SubStart;
		intervalTime.waitTime = _waitTime;
		intervalTime.nextMode = _nextMode;
	}

	/// <summary>
	/// On the first frames Update only spawns units. Afterwards the state machine runs only while
	/// resultMenuData.battleResult is non-null, and it refreshes the cached battleResult every
	/// frame.
	/// </summary>
	void Update()
	{
		if(!isDataLoad)
		{
			// Spawning happens once, on the first frame a BattleMaster is present. That frame
			// returns without running any phase.
			if(resultMenuData.battleMaster != null)
			{
				battleMaster = resultMenuData.battleMaster;
				GameObject setPrefab;
				// The player unit comes from a fixed model id. A missing prefab is logged and the
				// player is not spawned.
				setPrefab = assetsController.GetMonsterPrefab("M9800_0_r0");
				if(setPrefab == null)
				{
					GameHelper.Error("playerPrefab not found");
				}
				else
				{
					playerObj = NGUITools.AddChild(resultMenu.StageObject, setPrefab);
					// Units are scaled by 100 for the stage, made kinematic so physics does not
					// move them, and started on the idle sequence.
					playerObj.transform.localScale = new Vector3(100f, 100f, 1f);
					
					SetPlayerObjStartPos(playerObj);

					PLBtlUnit plbtlUnit = playerObj.GetComponent<PLBtlUnit>();
					plbtlUnit.rigidbody2D.isKinematic = true;
					plbtlUnit.IsStandalone = true;
					plbtlUnit.ApplyRequestSequence(PLObjUnit.SkillIdle);
				}
				
				Monster[] monsters = battleMaster.PartyMonsters;
				int mlen = monsters.Length;

				// Outside tutorials the last PartyMonsters entry is the friend, so the loop stops
				// one short and spawns that entry separately below. For example, 6 entries give
				// party slots 0 to 4 and the friend at index 5.
				if (!battleMaster.IsTutorial) {
					mlen--;
				}
				for(int i = 0; i < mlen; i ++)
				{
					setPrefab = assetsController.GetMonsterPrefab(monsters[i].MonsterModelId);
					
					if(setPrefab == null)
					{
						GameHelper.Error(monsters[i].MonsterModelId + " not found");
					}
					else
					{
						GameObject parObj2;
						parObj2 = NGUITools.AddChild(resultMenu.StageObject, setPrefab);
						partyObj.Add(parObj2);
						parObj2.transform.localScale = new Vector3(100f, 100f, 1f);

						setMonsObjStartPos(parObj2, i);

						PLBtlUnit plbtlUnit = parObj2.GetComponent<PLBtlUnit>();
						plbtlUnit.rigidbody2D.isKinematic = true;
						plbtlUnit.IsStandalone = true;
						plbtlUnit.ApplyRequestSequence(PLObjUnit.SkillIdle);

						// The gauge starts hidden and is shown in ExpAdd. Its panel depth is
						// raised by 10 so it draws over lower-depth panels, and the 0.01 scale
						// cancels the parent's scale of 100.
						GameObject expGaugeObj = NGUITools.AddChild(parObj2, expGaugePr);
						expGaugeObj.SetActive(false);
						expGaugeObj.GetComponent<UIPanel>().depth += 10;
						expGaugeObj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
						
						GameObject expframeObj = expGaugeObj.transform.Find("Expframe").gameObject;
						expframeObj.transform.localPosition = new Vector3(0f, 180f, 0f);
						// The bar's x scale is the current experience percent divided by 100, so
						// 45 gives 0.45.
						expframeObj.transform.Find("Expbar").localScale = new Vector3(monsters[i].NowExperienceRate*1f/100f, 1f, 1f);
					}
				}
				
				if(!resultMenu.IsTutorial){
					// monsters[mlen] is the entry the loop skipped. If no prefab is found,
					// isFriend is false and the win step leaves the friend out.
					setPrefab = assetsController.GetMonsterPrefab(monsters[mlen]. MonsterModelId);
					
					if(setPrefab == null)
					{
						isFriend = false;
						GameHelper.Error("friend prefab not found");
					}
					else
					{
						friendObj = NGUITools.AddChild(resultMenu.StageObject, setPrefab);
						resultMenuData.FriendObject = friendObj;
						friendObj.transform.localScale = new Vector3(100f, 100f, 1f);
						
						SetFriendObjStartPos(friendObj);
						PLBtlUnit plbtlUnit = friendObj.GetComponent<PLBtlUnit>();
						plbtlUnit.rigidbody2D.isKinematic = true;
						plbtlUnit.IsStandalone = true;
						plbtlUnit.ApplyRequestSequence(PLObjUnit.SkillIdle);

						isFriend = true;
					}
				}

				// Sized by every PartyMonsters entry, the friend included, so it has at least one
				// slot per spawned party unit.
				expUpData = new ExpUpData[monsters.Length];

				isDataLoad = true;
			}
			
			return;
		}
		
		if(resultMenuData.battleResult == null)
		{
			return;
		}
		battleResult = resultMenuData.battleResult;
		
		switch(mode)
		{
		// A wait spans three steps: SubStart stamps the time, SubMain polls until waitTime has
		// passed, and SubEnd switches to the queued mode, which then begins on the following
		// frame.
		case Mode.Interval:
			switch((SubMode)subMode)
			{
			case SubMode.SubStart:
				checkTime.SetStart();
				subMode = (int)SubMode.SubMain;
				break;
			case SubMode.SubMain:
				if(checkTime.Check(intervalTime.waitTime))
				{
					subMode ++;
				}
				break;
			case SubMode.SubEnd:
				mode = (Mode)intervalTime.nextMode;
				subMode = (int)SubMode.SubStart;
				break;
			}
			break;
		case Mode.InGetExp:
			switch((SubMode)subMode)
			{
			// The pennant and title effects play in every case. For a lost raid, the radiation,
			// the tape and the win poses are skipped, and ExpAdd's waitEndWinTime counts from the
			// stamp taken here.
			case SubMode.SubStart:
				checkTime.SetStart();
				SefPennantStart();
				SefStageClearStart();
				if(battleResult.IsRaidBattle && battleResult.EndStatus == gv.RaidEndStatus.Lose)
				{
					mode = Mode.ExpAdd;
					subMode = (int)SubMode.SubStart;
				}
				else
				{
					SefRadiationStart();
					PefTapeStart();
					subMode = (int)SubMode.SubMain;
				}
				break;
			case SubMode.SubMain:
				// After waitToWinTime every spawned unit switches to the win sequence; the friend
				// does so only when its prefab loaded.
				if(checkTime.Check(twTime.waitToWinTime))
				{
					PLBtlUnit plbtlUnit;
					plbtlUnit = playerObj.GetComponent<PLBtlUnit>();
					plbtlUnit.ApplyRequestSequence(PLBtlUnit.SkillWin);
					if(isFriend)
					{
						plbtlUnit = friendObj.GetComponent<PLBtlUnit>();
						plbtlUnit.ApplyRequestSequence(PLBtlUnit.SkillWin);
					}
					foreach(var v in partyObj)
					{
						plbtlUnit = v.GetComponent<PLBtlUnit>();
						plbtlUnit.ApplyRequestSequence(PLBtlUnit.SkillWin);
					}
					subMode = (int)SubMode.SubEnd;
				}
				break;
			// Restamps the timer so ExpAdd's waitEndWinTime counts from the win poses.
			case SubMode.SubEnd:
				checkTime.SetStart();
				mode = Mode.ExpAdd;
				subMode = (int)SubMode.SubStart;
				break;
			}
			break;
		case Mode.ExpAdd:
			switch((SubMode)subMode)
			{
			// After waitEndWinTime each gauge is shown and set up. checkTime is restamped inside
			// the loop, so SubMain's timing counts from the last unit handled.
			case SubMode.SubStart:
				if(checkTime.Check(twTime.waitEndWinTime))
				{
					for(int i = 0; i < partyObj.Count; i ++)
					{
						GameObject parObj = partyObj[i];
						Monster oldMonster = battleResult.OldPartyMonster[i];
						Monster newMonster = battleResult.NewPartyMonster[i];
						GameObject expGaugeObj = parObj.transform.Find("Expgauge(Clone)").gameObject;
						expGaugeObj.SetActive(true);
						GameObject expframeObj = expGaugeObj.transform.Find("Expframe/AddExp").gameObject;
						// The gain is shown as "＋" followed by the difference. The label rises 80
						// units over addExpUpTime and fades in over addExpFadeTime. A gain of zero
						// or less hides the label.
						long aExp = newMonster.Experience - oldMonster.Experience;
						if(aExp > 0)
						{
							expframeObj.GetComponent<UILabel>().text = "＋" + aExp;
							TweenPosition.Begin(expframeObj, twTime.addExpUpTime, Vector3.up * 80f);
							TweenAlpha tweenObj = TweenAlpha.Begin(expframeObj, twTime.addExpFadeTime, 1);
							tweenObj.from = 0;
							isSeCountUp = true;
						}
						else
						{
							expframeObj.SetActive(false);
						}
						
						checkTime.SetStart();
						GameObject expbarObj = expGaugeObj.transform.Find("Expframe/Expbar").gameObject;
						long addLevel = newMonster.Level - oldMonster.Level;
						TweenScale tweenObj2;
						long gaugeSpeed;
						// With no level change, the bar tweens to the new rate, and the tween
						// lasts the percent difference times expGaugeSpeed. For example, 30 to 70
						// at speed 0.02 takes 0.8 s and ends at 0.7. With a level gain, the bar
						// first fills to 1 from the old rate; from 30 that takes 70 × speed.
						if(addLevel == 0)
						{
							gaugeSpeed = newMonster.NowExperienceRate - oldMonster.NowExperienceRate;
							tweenObj2 = TweenScale.Begin(expbarObj, gaugeSpeed * twTime.expGaugeSpeed, new Vector3(newMonster.NowExperienceRate*1f/100f, 1f, 1f));
						}
						else
						{
							gaugeSpeed = 100 - oldMonster.NowExperienceRate;
							tweenObj2 = TweenScale.Begin(expbarObj, gaugeSpeed * twTime.expGaugeSpeed, new Vector3(1f, 1f, 1f));
						}
						expUpData[i].levelUpNum = addLevel;
						expUpData[i].isEnd = false;
						// EventDelegate.Set takes a parameterless method, so each of slots 0 to 4
						// has its own wrapper that carries the index. A zero-length fill gets no
						// callback, and the slot is marked done at once.
						switch(i)
						{
						case 0:
							if(gaugeSpeed > 0)
							{
								EventDelegate.Set(tweenObj2.onFinished, expGaugeUpEnd0);
							}
							else
							{
								expUpData[i].isEnd = true;
							}
							break;
						case 1:
							if(gaugeSpeed > 0)
							{
								EventDelegate.Set(tweenObj2.onFinished, expGaugeUpEnd1);
							}
							else
							{
								expUpData[i].isEnd = true;
							}
							break;
						case 2:
							if(gaugeSpeed > 0)
							{
								EventDelegate.Set(tweenObj2.onFinished, expGaugeUpEnd2);
							}
							else
							{
								expUpData[i].isEnd = true;
							}
							break;
						case 3:
							if(gaugeSpeed > 0)
							{
								EventDelegate.Set(tweenObj2.onFinished, expGaugeUpEnd3);
							}
							else
							{
								expUpData[i].isEnd = true;
							}
							break;
						case 4:
							if(gaugeSpeed > 0)
							{
								EventDelegate.Set(tweenObj2.onFinished, expGaugeUpEnd4);
							}
							else
							{
								expUpData[i].isEnd = true;
							}
							break;
						}
						
					}
					
					subMode = (int)SubMode.SubMain;
				}
				break;
			case SubMode.SubMain:
				// The fade-out starts addExpFadeTime before the rise ends, so both finish
				// together. With 1.0 and 0.3, it runs from 0.7 s to 1.0 s after the timer stamp.
				if(checkTime.Check(twTime.addExpUpTime - twTime.addExpFadeTime))
				{
					for(int i = 0; i < partyObj.Count; i ++)
					{
						GameObject parObj = partyObj[i];
						GameObject expGaugeObj = parObj.transform.Find("Expgauge(Clone)/Expframe/AddExp").gameObject;
						TweenAlpha.Begin(expGaugeObj, twTime.addExpFadeTime, 0);
					}
					subMode = (int)SubMode.SubEnd;
				}
		break;
			// Scans for the first slot whose chain is unfinished. When none remain, i reaches
			// Count, the count-up sound stops and the final wait before ModeNum is queued. With no
			// party units this passes at once.
			case SubMode.SubEnd:
				{
				var i = 0;
					for(; i < partyObj.Count; i ++)
					{
						if(!expUpData[i].isEnd)
						{
							break;
						}
					}
				if (i >= partyObj.Count)
					{
						isSeCountUp = false;
						setInterval((int)Mode.ModeNum, RMGE_INT_End);
					}
				}
				break;
			}
			break;
		// Runs every frame once reached, hiding the gauges again and keeping isEnd true.
		case Mode.ModeNum:
			foreach(var v in partyObj)
			{
				v.transform.Find("Expgauge(Clone)").gameObject.SetActive(false);
			}
			isEnd = true;
			break;
		}
		
		// Played every frame while set, but only when the sound manager reports ready.
		if(isSeCountUp)
		{
			if(Director.SoundManager.IsReady){
				Director.SoundManager.Play("SE_countup", 1.0f, 1.0f);
			}
		}
		
	}

	/// <summary>
	/// Fixed-index wrappers for the tween finish callbacks, chosen by the slot switch.
	/// </summary>
	private void expGaugeUpEnd0()
	{
		expGaugeUpEnd(0);
	}

	private void expGaugeUpEnd1()
	{
		expGaugeUpEnd(1);
	}

	private void expGaugeUpEnd2()
	{
		expGaugeUpEnd(2);
	}

	private void expGaugeUpEnd3()
	{
		expGaugeUpEnd(3);
	}

	private void expGaugeUpEnd4()
	{
		expGaugeUpEnd(4);
	}

	/// <summary>
	/// Runs when a gauge tween finishes. With no level-ups left, it marks the slot done. Otherwise
	/// it uses up one level, plays the level-up effect, jingle and win pose, and restarts the bar
	/// from empty: to full if more levels remain, else to the new rate. For example, two levels
	/// gained ending at 40 percent from 30 go 30→100, 0→100, 0→40, and the next call sets isEnd.
	/// </summary>
	private void expGaugeUpEnd(int no)
	{
		if(expUpData[no].levelUpNum <= 0)
		{
			expUpData[no].isEnd = true;
			return;
		}
		expUpData[no].levelUpNum --;

		SefLevelUpStart(no);
		
		GameObject expbarObj = partyObj[no].transform.Find("Expgauge(Clone)/Expframe/Expbar").gameObject;
		Monster newMonster = battleResult.NewPartyMonster[no];
		TweenScale tweenObj;
		long gaugeSpeed = 0;
		PLBtlUnit plbtlUnit = partyObj[no].GetComponent<PLBtlUnit>();
		plbtlUnit.DetachSequence();
		plbtlUnit.ApplyRequestSequence(PLBtlUnit.SkillWin);

		Director.SoundManager.Play("JINGLE_levelup", 1.0f, 1.0f);


		// If the new rate is 0, the last tween has zero length, and the slot is marked done with
		// no further callback.
		if(expUpData[no].levelUpNum == 0)
		{
			gaugeSpeed = newMonster.NowExperienceRate;
			tweenObj = TweenScale.Begin(expbarObj, gaugeSpeed * twTime.expGaugeSpeed, new Vector3(newMonster.NowExperienceRate*1f/100f, 1f, 1f));
			tweenObj.from = new Vector3(0, 1, 1);
		}
		else
		{
			gaugeSpeed = 100;
			tweenObj = TweenScale.Begin(expbarObj, gaugeSpeed * twTime.expGaugeSpeed, Vector3.one);
			tweenObj.from = new Vector3(0, 1, 1);
		}
		switch(no)
		{
		case 0:
			if(gaugeSpeed > 0)
			{
				EventDelegate.Set(tweenObj.onFinished, expGaugeUpEnd0);
			}
			else
			{
				expUpData[no].isEnd = true;
			}
			break;
		case 1:
			if(gaugeSpeed > 0)
			{
				EventDelegate.Set(tweenObj.onFinished, expGaugeUpEnd1);
			}
			else
			{
				expUpData[no].isEnd = true;
			}
			break;
		case 2:
			if(gaugeSpeed > 0)
			{
				EventDelegate.Set(tweenObj.onFinished, expGaugeUpEnd2);
			}
			else
			{
				expUpData[no].isEnd = true;
			}
			break;
		case 3:
			if(gaugeSpeed > 0)
			{
				EventDelegate.Set(tweenObj.onFinished, expGaugeUpEnd3);
			}
			else
			{
				expUpData[no].isEnd = true;
			}
			break;
		case 4:
			if(gaugeSpeed > 0)
			{
				EventDelegate.Set(tweenObj.onFinished, expGaugeUpEnd4);
			}
			else
			{
				expUpData[no].isEnd = true;
			}
			break;
		}
	}

	#region 演出
	private void SefPennantStart()
	{
		StartCoroutine (SefPennantCoroutine_ ());
	}

	/// <summary>
	/// Spawns left and right pennants, in the raid or normal variant, each set to play once. It
	/// pauses both when the left one reaches frame 58.
	/// </summary>
	private IEnumerator SefPennantCoroutine_()
	{
		string sefstr;

		if(battleResult.IsRaidBattle)
		{
			sefstr = "sef_rr_win_pennant";
		}
		else
		{
			sefstr = "sef_win_pennant";
		}
		
		SojournSSA sefl = SojournSSA.Factory(assetsController, sefstr);
		SojournSSA sefr = SojournSSA.Factory(assetsController, sefstr);
		
		if(sefl == null || sefr == null)
		{
			GameHelper.Error(sefstr + " not found");
			yield break;
		}
		sefl.PlayTimes = 1;
		sefr.PlayTimes = 1;
		sefl.Layer = GameHelper.UILayer;
		sefr.Layer = GameHelper.UILayer;
		sefl.transform.localScale = Vector3.one * 0.003125f;
		sefr.transform.localScale = Vector3.one * 0.003125f;

		//アスペクト比
		float windowaspect = (float)Director.ScreenWidth / (float)Director.ScreenHeight;
		string dValue = System.String.Format("{0:f4}", windowaspect);
		float factor = Director.ScreenHeight / (Director.ScreenWidth / ((float)Director.ScreenWidth / (float)Director.ScreenHeight * 2f));
		sefl.transform.localPosition = new Vector3 (((float)(-Director.ScreenWidth / 2 + 128)), ((float)(Director.ScreenHeight / 2 + 48)), 0f) * 0.003125f;
        sefr.transform.localPosition = new Vector3 (((float)(Director.ScreenWidth / 2 - 128)), ((float)(Director.ScreenHeight / 2 + 48)), 0f) * 0.003125f;
        GameHelper.Log("factor:" + factor + " dValue:" + dValue);
        GameHelper.Log("lpos.x:" + sefl.transform.localPosition.x + " lpos.y:" + sefl.transform.localPosition.y);
		// The final positions are fixed offsets, multiplied by the same 0.003125 factor as the
		// scale.
		sefl.transform.localPosition = new Vector3(-352f, 368f, 0f) * 0.003125f;
		sefr.transform.localPosition = new Vector3(352f, 368f, 0f) * 0.003125f;

		sefl.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
		sefr.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
		sefl.SSView.OffsetDrawQueue = 0;
		sefr.SSView.OffsetDrawQueue = 0;

		Script_SpriteStudio_PartsRoot ssal = sefl.SSRoot;
		Script_SpriteStudio_PartsRoot ssar = sefr.SSRoot;

		// One frame passes before polling so the animation has started. Only the left copy's frame
		// decides when both pause.
		yield return null;

		while(ssal.FrameNoNow < 58)
		{
			yield return null;
		}

		ssal.AnimationPause(true);
		ssar.AnimationPause(true);

		// Never returns, so the coroutine keeps running until the component stops it or is
		// destroyed.
		while(true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Attaches the level-up effect to the unit's gauge frame, so it follows that unit, and plays a
	/// sound alongside it.
	/// </summary>
	private void SefLevelUpStart(int pno)
	{
		GameObject partyObject = partyObj[pno];
		GameObject expGaugeObj = partyObject.transform.Find("Expgauge(Clone)").gameObject;
		GameObject expframeObj = expGaugeObj.transform.Find("Expframe").gameObject;
		
		string sefstr = "sef_br_levelup";

		OneShotSSA sef = OneShotSSA.Factory(assetsController, sefstr);

		if(sef == null)
		{
			GameHelper.Error(sefstr + " not found");
			return;
		}

		sef.transform.parent = expframeObj.transform;
		sef.Layer = GameHelper.FieldLayer;
		sef.transform.localScale = Vector3.one * 1.5f;
		sef.transform.localPosition = new Vector3(0f, 30f, 0f);
		sef.SSView.OffsetDrawQueue = 202;
		Director.SoundManager.Play("SE_gacha_boxopen", 1.0f, 1.3f);
	}
	
	private void SefRadiationStart()
	{
		StartCoroutine(SefRadiationCoroutine_());
	}
	
	/// <summary>
	/// Apart from the error path there is no yield, so the whole body runs inside the
	/// StartCoroutine call.
	/// </summary>
	private IEnumerator SefRadiationCoroutine_()
	{
		string sefstr = "sef_win_radiation";
		
		OneShotSSA sef = OneShotSSA.Factory(assetsController, sefstr);
		
		if(sef == null)
		{
			GameHelper.Error(sefstr + " not found");
			yield break;
		}
		
		sef.Layer = GameHelper.UILayer;
		
		sef.transform.localScale = new Vector3(0.003125f, 0.003125f, 1f);
		sef.transform.localPosition = Vector3.zero;
		// Offset 201 keeps the radiation below the title effect, which uses 203 on the same UI
		// layer.
		sef.SSView.OffsetDrawQueue = 201;
	}
	
	private void SefStageClearStart()
	{
		StartCoroutine( SefStageClearCoroutine_ () );
	}
	
	/// <summary>
	/// Raid wins and normal wins get the win title and two sounds; a lost raid gets the continue
	/// title and one sound. Like the radiation coroutine, it completes inside StartCoroutine.
	/// </summary>
	private IEnumerator SefStageClearCoroutine_()
	{
		string sefstr;
		
		if(resultMenuData.battleResult.IsRaidBattle)
		{
			if(resultMenuData.battleResult.EndStatus != gv.RaidEndStatus.Lose)
			{
				Director.SoundManager.Play("SE_gacha_boxopen", 1.2f, 1.0f);
				Director.SoundManager.Play("SE_battlestart", 1.2f, 1.0f);
				sefstr = "sef_rr_win_font";
			}
			else
			{
				Director.SoundManager.Play("SE_gacha_boxopen", 1.2f, 1.0f);
				sefstr = "sef_rr_continue_font";
			}
		}
		else
		{
			Director.SoundManager.Play("SE_gacha_boxopen", 1.2f, 1.0f);
			Director.SoundManager.Play("SE_battlestart", 1.2f, 1.0f);
			sefstr = "sef_win_font";
		}
		
		OneShotSSA sef = OneShotSSA.Factory(assetsController, sefstr);
		
		if(sef == null)
		{
			GameHelper.Error(sefstr + " not found");
			yield break;
		}
		
		sef.Layer = GameHelper.UILayer;
		
		sef.transform.localScale = new Vector3(0.003125f, 0.003125f, 1f);
		sef.transform.localPosition = Vector3.up * 1f;
		sef.SSView.OffsetDrawQueue = 203;
	}

	/// <summary>
	/// The tape particles are instantiated without a parent at (0, 8, 0), and every child object
	/// moves to StrayLayer. A missing prefab is logged and no tape is shown.
	/// </summary>
	private void PefTapeStart()
	{
		GameObject tapePr = assetsController.GetParticlePrefab("PEF_tape_t01");

		if(tapePr == null)
		{
			GameHelper.Error("PEF_tape_t01 not found");
			return;
		}

		GameObject tape = Instantiate(tapePr) as GameObject;

		tape.transform.localPosition = new Vector3(0, 8f, 0);
		tape.layer = GameHelper.StrayLayer;
		GameHelper.SetLayerToAllGameObjects(tape, GameHelper.StrayLayer);
	}
	#endregion
}
}
