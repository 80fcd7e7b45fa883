/*
 * Drives the perfect-bonus reward popup on the result screen as a per-frame state machine. Update
 * waits until ResultMenuData holds a battle result. With no bonus item it sets isEnd at once.
 * Otherwise it waits RMTG_INT_StartWindow seconds, plays a sound and starts a coroutine that
 * builds the SpriteStudio effect with the reward icon and name label. The coroutine loops the
 * effect and sets sefMode to PushWait, which Update turns into waiting for a click. The click sets
 * sefMode to End, which stops the coroutine, and hooks an exit callback whose firing sets isEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Pluto.Menu {
	public class ResultMenuPerfectReward : MonoBehaviour {

		[SerializeField]
		private float RMTG_INT_StartWindow;
		[SerializeField]
		private float RMTG_WindowScaleTime;
		
		[SerializeField]
		private float RMTG_TreasureDispWait;

		[SerializeField]
		private GameObject dummyItemObjPr;
		[SerializeField]
		private GameObject TreasureItemNameTextPr;
		
		enum Mode {
			Interval,
			StartAnim,
			StartAnimWait,
			ChooseWait,
			ChooseAnim,
			PushWait,
			GetAllWait,
			EndAnimWait,

			ModeNum
		};
		
		enum SubMode {
			SubStart,
			SubMain,
			SubEnd
		};
		
		enum SefMode {
			Start,
			PushWait,
			End
		};
		
		private ResultMenuData resultMenuData;

		public bool isEnd { get; set; }
		
		private Pluto.Battle.BattleResult battleResult;
		private Pluto.Engine.AssetsController assetsController;
		
		/// <summary>
		/// Times waits with Time.realtimeSinceStartup, so they ignore Time.timeScale; SetStart must
		/// run before Check.
		/// </summary>
		class CheckTime {
			public CheckTime() {
			}
			
			private float StartTime {
				get; set;
			}
			
			public void SetStart() {
				StartTime = Time.realtimeSinceStartup;
			}
			
			/// <summary>
			/// True once at least ct seconds have passed since SetStart; started at 10.0 with ct
			/// 0.5, it returns false at 10.4 and true from 10.5 on.
			/// </summary>
			public bool Check(float ct) {
				if( Time.realtimeSinceStartup - StartTime >= ct) {
					return true;
				}
				
				return false;
			}
		}
		
		private CheckTime checkTime = new CheckTime();
		
		private Mode mode = Mode.Interval;
		private SubMode subMode = SubMode.SubStart;
		private SefMode sefMode = SefMode.Start;

		/// <summary>
		/// Pending wait for Interval mode: after waitTime seconds, Update switches mode to
		/// nextMode.
		/// </summary>
		private struct IntervalTime {
			public float	waitTime;
			public Mode		nextMode;
		};

		private IntervalTime intervalTime;

		private struct TwTime {
			public float	windowScaleTime;
			public float	treasureDispWait;
		};
		
		private TwTime twTime;

		/// <summary>
		/// While false, Update only polls resultMenuData for a battle result and runs no state.
		/// </summary>
		private bool isDataLoad = false;
		private SojournSSA _perfectBonusSef = null;
		/// <summary>
		/// Set by SefFinish when the effect's exit callback fires; EndAnimWait polls it to set
		/// isEnd.
		/// </summary>
		private bool _sefEndAnim = false;
		
		void Awake() {
			
		}
		
		// Use this for initialization
		void Start () {
			isEnd = false;
			
			twTime.windowScaleTime = RMTG_WindowScaleTime;
			twTime.treasureDispWait = RMTG_TreasureDispWait;

			// Finds the data object by scene name; Update reads resultMenuData every frame until
			// loading, so this lookup must succeed.
			resultMenuData = GameObject.Find("ResultMenu").transform.Find("ResultMenuData").GetComponent<ResultMenuData>();

			// Needs a SceneResultMenu on the parent; its assetsController is what SefCoroutine_
			// uses to create the effect.
			assetsController = this.gameObject.transform.parent.GetComponent<SceneResultMenu>().assetsController;
		}
		
		/// <summary>
		/// Enters Interval at SubStart so the timer restarts on the next frame, then hands control
		/// to _nextMode after _waitTime seconds.
		/// </summary>
		void setInterval(Mode _nextMode, float _waitTime) {
			mode = Mode.Interval;
			subMode = SubMode.SubStart;

			intervalTime.waitTime = _waitTime;
			intervalTime.nextMode = _nextMode;
		}
		
		// Update is called once per frame
		void Update () {
			if( isDataLoad == false ) {
				if( resultMenuData.battleResult != null ) {
					battleResult = resultMenuData.battleResult;
					if(battleResult.BonusItem == null){
						isEnd = true;
						// ModeNum matches no case in the switch below, so later frames do nothing.
						mode = Mode.ModeNum;
						return;
					}
					setInterval(Mode.StartAnim, RMTG_INT_StartWindow);

					isDataLoad = true;
				}
				return;
			}
			
			switch(mode) {
				// An interval spans at least three frames: record the start time, poll until
				// elapsed, then switch modes.
				case Mode.Interval: {
						switch (subMode) {
							case SubMode.SubStart: {
									checkTime.SetStart();
									
									subMode = SubMode.SubMain;
								} break;

							case SubMode.SubMain: {
									if( checkTime.Check(intervalTime.waitTime) == true) {
										subMode = SubMode.SubEnd;
									}
								} break;

							case SubMode.SubEnd: {
									mode = intervalTime.nextMode;
									subMode = SubMode.SubStart;
								} break;
						}

					} break;
					
				case Mode.StartAnim: {
						switch (subMode) {
							case SubMode.SubStart: {
									// Reset before the coroutine starts because its loop runs
									// until sefMode becomes End.
									sefMode = SefMode.Start;
									Director.SoundManager.Play("SE_bingo_complete", 1f, 1f);
									SefStart();
									
									subMode = SubMode.SubMain;
								} break;
							
							case SubMode.SubMain: {
									// The coroutine sets PushWait once the animation first reaches
									// frame 53.
									if( sefMode == SefMode.PushWait ) {
										mode = Mode.PushWait;
										subMode = SubMode.SubStart;
									}
								} break;
						}
						
					} break;
				
				case Mode.PushWait: {
					if( Input.GetMouseButtonDown(0) ) {
						// Setting End makes the coroutine's loop exit on its next resume; SefEnd
						// then hooks the effect's exit callback.
						sefMode = SefMode.End;
							mode = Mode.EndAnimWait;
							subMode = SubMode.SubStart;
							_sefEndAnim = false;
							SefEnd();
							Director.SoundManager.Play("SE_button_select", 1f, 1f);
					}
				} break;

				case Mode.EndAnimWait: {
						// isEnd is raised once and the flag cleared, so later frames change
						// nothing.
						if( _sefEndAnim == true ) {
							isEnd = true;
							_sefEndAnim = false;
						}
					} break;
			}
		}

		/// <summary>
		/// Assigns the item atlas and sprite name from the model id; with no atlas it logs an error
		/// and leaves the sprite as it was.
		/// </summary>
		void setItemIcon(UISprite _iiSpr, string _mld)
		{
			GameObject atlasObj = GameHelper.GetItemIconAtlas(_mld);
			if (atlasObj == null) {
				GameHelper.Error(_mld + "not found");
				return;
			}
			_iiSpr.atlas = atlasObj.GetComponent<UIAtlas>();
			_iiSpr.spriteName = GameHelper.GenerateItemIconName(_mld, true);
		}

		/// <summary>
		/// Same as setItemIcon but looks up the monster icon atlas and name.
		/// </summary>
		void setMonsterIcon(UISprite _iiSpr, string _mld)
		{
			GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(_mld);
			if (atlasObj == null) {
				GameHelper.Error(_mld + "not found");
				return;
			}
			_iiSpr.atlas = atlasObj.GetComponent<UIAtlas>();
			_iiSpr.spriteName = GameHelper.GenerateMonsterIconName(_mld, true);
		}

		void SefStart()
		{
			StartCoroutine(SefCoroutine_());
		}

		/// <summary>
		/// Builds the effect under this object, places the reward icon and name label on named pop
		/// points, then runs once per frame until sefMode is End.
		/// </summary>
		IEnumerator SefCoroutine_()
		{
			GameObject itemObj = null;
			GameObject textPopObj = null;
			GameObject textObj = null;
			Vector3 ItemNumDiffPos = Vector3.zero;

			GameObject bObj = gameObject;

			string sefstr = "sef_br_perfectbonus";
			// If the effect cannot be created, the error is logged and the coroutine stops with
			// nothing built.
			SojournSSA sef = SojournSSA.Factory(assetsController, sefstr, null, true);
			if (sef == null) {
				GameHelper.Error(sefstr + " not found");
				yield break;
			}
			GameObjects sefObjs = GameHelper.CollectGameObjects(sef.gameObject);
			
			sef.PlayTimes = 1;
			sef.Layer = GameHelper.UILayer;
			sef.transform.parent = bObj.transform;
			sef.transform.localScale = Vector3.one;
			sef.transform.localPosition = new Vector3(0, 0);
			
			Script_SpriteStudio_PartsRoot ssa = sef.SSRoot;
			
			// ポップポイント取得
			GameObject popObj = sefObjs.Find((item) => { return item.name == "item_poppoint_04"; });
			// The icon is added only when the effect contains the pop point; monster rewards use
			// monster icons, others item icons.
			if( popObj != null ) {
				// アイテムアイコン用
				itemObj = NGUITools.AddChild(popObj, dummyItemObjPr);
				if (itemObj != null) {
					if(battleResult.BonusItem.GiftKind == gv.GiftType.Monster){
						setMonsterIcon(itemObj.GetComponent<UISprite>(), battleResult.BonusItem.GiftModelId);
					}else{
						setItemIcon(itemObj.GetComponent<UISprite>(), battleResult.BonusItem.GiftModelId);
					}
					
					itemObj.transform.localPosition = new Vector3(0, 0);
					itemObj.GetComponent<UISprite>().depth = 550;
					itemObj.SetActive(false);
				}
			}
			
			// ポイント取得
			textPopObj = sefObjs.Find((item) => { return item.name == "text_poppoint_01"; });
			if(textPopObj != null ) {
				// テキスト用のオブジェクト追加
				textObj = NGUITools.AddChild(textPopObj, TreasureItemNameTextPr);
				textObj.transform.localPosition = new Vector3(0, 0);

				// テキスト表記生成
				if(battleResult.BonusItem.GiftKind != gv.GiftType.Monster && 1 < battleResult.BonusItem.Count) {
					string baseStr = Localized.Text("BA_33");
					textObj.GetComponent<UILabel>().text =  string.Format(baseStr, Localized.Text(battleResult.BonusItem.Name), battleResult.BonusItem.Count);
				}else{
					string baseStr = Localized.Text("BA_32");
					textObj.GetComponent<UILabel>().text =  string.Format(baseStr, Localized.Text(battleResult.BonusItem.Name));
				}
				


				
				textObj.GetComponent<UILabel>().depth = 551;
				textObj.SetActive(false);
			}
			
			// The effect draws in the background queue offset by 550, next to the icon and label
			// depths 550 and 551.
			sef.SSView.KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.BACKGROUND;
			sef.SSView.OffsetDrawQueue = 550;
			
			_perfectBonusSef = sef;
			
			yield return null;
			yield return null;
			
			itemObj.SetActive(true);
			
			// Each frame the label follows the text pop point; ItemNumDiffPos stays zero, so it
			// adds no offset.
			while (sefMode != SefMode.End) {
				if( textPopObj != null ) {
					textObj.transform.position = textPopObj.transform.position;
					textObj.transform.localPosition += ItemNumDiffPos;
					textObj.SetActive(true);
				}
				
				switch (sefMode) {
					case SefMode.Start:
					case SefMode.PushWait: {
													// start(04) - end(49) でループ
							if( 53 <= ssa.FrameNoNow ) {
								ssa.AnimationPlay(-1, 1, 49, 0.0f,
							              Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
							              string.Empty, int.MinValue, string.Empty, int.MaxValue);
								
								sefMode = SefMode.PushWait;
							}
						 }break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Relies on _perfectBonusSef, which the coroutine sets before its first yield.
		/// </summary>
		void SefEnd()
		{
			_perfectBonusSef.ExitCallback = SefFinish;
		}

		/// <summary>
		/// Runs when the effect exits; flags EndAnimWait to finish.
		/// </summary>
		bool SefFinish()
		{
			_sefEndAnim = true;
			return true;
		}
	}
}
