/*
 * Runs a pop-up menu that edits the filter and sort settings for a monster list held by a
 * ShakeMonsterSelect. Each time the menu is enabled, it loads that component's element and
 * tap-effect filter flags, sort mode and order into local copies. Button handlers change only
 * these copies and reserve a redraw, which Update hands to sortUpdate to restyle every button in
 * one pass. A phase counter in Update gates input, so clicks count only after the enter tween has
 * finished and stop once closing starts. OK writes the copies back before closing, while Cancel
 * closes without writing, so the next OnEnable reloads the stored values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto
{
	namespace Menu
	{
		public class ShakeUsedMonsterSortMenu : MonoBehaviour
		{
			[SerializeField] private ShakeMonsterSelect memberSelect;



			/// <summary>
			/// The first five names are element buttons and the other nine are tap-effect buttons;
			/// a name's position is its index, so TapIcon3 at index 7 maps to isNarrowedTap[2].
			/// </summary>
			private string[] narrowedBtnName = new string[]
			{
				"ElementIconFire",
				"ElementIconWater",
				"ElementIconWood",
				"ElementIconLight",
				"ElementIconDark",
				
				"TapIcon1",
				"TapIcon2",
				"TapIcon3",
				"TapIcon4",
				"TapIcon5",
				"TapIcon6",
				"TapIcon7",
				"TapIcon8",
				"TapIcon9",
			};
			
			/// <summary>
			/// The order must match SORT_MODE, because entry (int)m is the button for mode m.
			/// </summary>
			private string[] sortBtnName = new string[]
			{
				"GetBtn",
				"LevelBtn",
				"AtkBtn",
				"HpBtn",
				"ElementBtn",
				"RareBtn",
				"TypeBtn",
				"CostBtn"
			};

			private Dictionary<string, int> narrowedBtnDic;
			private Dictionary<string, SceneMonsterBox.SORT_MODE> sortBtnDic;

			
			//属性
			private bool[] isNarrowedElement = new bool[]{ true, true, true, true, true };
			//タップ効果
			private bool[] isNarrowedTap = new bool[]{ true, true, true, true, true, true, true, true, true };
			
			private SceneMonsterBox.SORT_MODE sortMode = SceneMonsterBox.SORT_MODE.GET;
			private bool isDecSort = true;
			
			/// <summary>
			/// Any change sets this; sortUpdate then redraws at most once per frame and clears it.
			/// </summary>
			private bool reserveUpdate = false;
			/// <summary>
			/// This is true only from an Update in phase 1 until the next Update; every click
			/// handler returns early otherwise.
			/// </summary>
			private bool isEnableClick = false;

			private GameObject narrowedObj;
			private GameObject sortObj;
			private TweenBasicEnterLeave sortMenuTween;
			private TweenBasicEnterLeave sortMenuMaskTween;
			
			//初期化
			private void Awake()
			{
				narrowedObj = gameObject.transform.FindChild("Narrowed").gameObject;
				sortObj = gameObject.transform.FindChild("Sort").gameObject;
				
				narrowedBtnDic = new Dictionary<string, int>();
				for(int i = 0 ; i < narrowedBtnName.Length ; ++i)
				{
					narrowedBtnDic.Add(narrowedBtnName[i],i);
				}
				
				sortBtnDic = new Dictionary<string, SceneMonsterBox.SORT_MODE>();
				// The loop walks GET to COST, so those modes must be consecutive and line up with
				// sortBtnName entries 0 to 7; a repeated name would make Add throw.
				for(SceneMonsterBox.SORT_MODE m = SceneMonsterBox.SORT_MODE.GET ; m <= SceneMonsterBox.SORT_MODE.COST ; ++m)
				{
					sortBtnDic.Add(sortBtnName[(int)m],m);
				}
				
				sortMenuTween = gameObject.transform.GetComponent<TweenBasicEnterLeave>();
				sortMenuMaskTween = gameObject.transform.Find("Mask").GetComponent<TweenBasicEnterLeave>();
			}
			
			private void OnEnable()
			{
				// The stored settings are reloaded on every enable, which is what throws away
				// edits left after Cancel.
				for(int i = 0 ; i < isNarrowedElement.Length ; ++i)
				{
					isNarrowedElement[i] = memberSelect.IsNarrowedElement[i];
				}
				for(int i = 0 ; i < isNarrowedTap.Length ; ++i)
				{
					isNarrowedTap[i] = memberSelect.IsNarrowedTap[i];
				}
				
				sortMode = memberSelect.SortMode;
				isDecSort = memberSelect.IsDecSort;
				
				//セットアップ
				reserveUpdate = true;
				
				Logger.info("OnEnable");
			}
			
			/// <summary>
			/// Phase 0 waits for the enter tween, 1 accepts input, 10 starts the leave tweens, and
			/// 11 hides the menu once they finish; other values do nothing.
			/// </summary>
			private int phase = 0;
			private void Update()
			{
				isEnableClick = false;
				
				switch(phase)
				{
				case 0:
					if(sortMenuTween.IsEnter)
					{
						Logger.info("sortMenuTween.IsEnter");
						++phase;
					}
					break;
					
				case 1:
					isEnableClick = true;
					break;
					
				case 10:
					Logger.info("close");
					isEnableClick = false;
					sortMenuTween.leave();
					sortMenuMaskTween.leave();
					++phase;
					break;
					
				case 11:
					if(sortMenuTween.IsFinished())
					{
						gameObject.SetActive(false);
					}
					break;
					
				default:
					break;
				}
				
				// This runs after the phase step on every frame, but returns at once unless a
				// redraw was reserved.
				sortUpdate();
			}
			
			private void sortUpdate()
			{
				if(reserveUpdate == false) return;
				Logger.info("sortUpdate");
				reserveUpdate = false;
				
				
				//属性
				bool f = true;//全属性有効？
				// A disabled filter is drawn grey (0.3) and clears f, so f stays true only if all
				// fourteen flags are set.
				for(int i = 0 ; i < narrowedBtnName.Length ; ++i)
				{
					GameObject btnObj = narrowedObj.transform.FindChild(narrowedBtnName[i]).gameObject;
					
					Color c = new Color(1,1,1,1);
					
					bool isNarrowed = true;
					if(i < isNarrowedElement.Length)
					{
						isNarrowed = isNarrowedElement[i];
					}
					else
					{
						// Indices 5 to 13 fall past the element flags, so subtracting 5 gives the
						// tap slot 0 to 8.
						isNarrowed = isNarrowedTap[i - isNarrowedElement.Length];
					}
					
					if(isNarrowed == false)//無効ならグレーにする
					{
						c.r = c.g = c.b = 0.3f;
						f = false;
					}
					
					UIButtonColor b = btnObj.GetComponent<UIButtonColor>();
					if(b != null)
					{
						b.defaultColor = b.hover = b.pressed = c;
					}
					
					UISprite s = btnObj.GetComponent<UISprite>();
					UIWidget w = s.GetComponent<UIWidget>();
					w.color = c;
				}
				
				//属性　全選択
				GameObject selAllObj = narrowedObj.transform.FindChild("SelectAllBtn").gameObject;
				UIButton selAllBtn = selAllObj.transform.GetComponent<UIButton>();
				UISprite selAllLabel = selAllObj.transform.FindChild("SelectAllLabel").GetComponent<UISprite>();
				
				// Select All is clickable only while some filter is off, since pressing it with
				// all filters on would change nothing.
				if(f == false)//属性が一つでも付いていなかったら
				{
					selAllBtn.isEnabled = true;
					selAllLabel.spriteName = "icon_text_all_off";
				}
				else//全属性付いていたらスプライト変更してボタンを無効にする
				{
					selAllBtn.isEnabled = false;
					selAllLabel.spriteName = "icon_text_all_on";
				}
				
				//----------------
				//昇順・降順
				GameObject ascObj = sortObj.transform.FindChild("AscendingBtn").gameObject;
				GameObject desObj =  sortObj.transform.FindChild("DescendingBtn").gameObject;
				
				UIButton ascBtn = ascObj.transform.GetComponent<UIButton>();
				UISprite ascLabel = ascObj.transform.FindChild("AscendingLabel").GetComponent<UISprite>();
				
				UIButton desBtn = desObj.transform.GetComponent<UIButton>();
				UISprite desLabel = desObj.transform.FindChild("DescendingLabel").GetComponent<UISprite>();
				
				// The current order's button shows its on sprite and is disabled, so only the
				// other order can be clicked.
				if(isDecSort)
				{
					ascBtn.isEnabled = true;
					desBtn.isEnabled = false;
					
					ascLabel.spriteName = "icon_text_up_off";
					desLabel.spriteName = "icon_text_down_on";
				}
				else
				{
					ascBtn.isEnabled = false;
					desBtn.isEnabled = true;
					
					ascLabel.spriteName = "icon_text_up_on";
					desLabel.spriteName = "icon_text_down_off";
				}
				
				//----------------------
				
				for(SceneMonsterBox.SORT_MODE m = SceneMonsterBox.SORT_MODE.GET ; m <= SceneMonsterBox.SORT_MODE.COST ; ++m)
				{
					GameObject tgObj = sortObj.transform.FindChild(sortBtnName[(int)m]).gameObject;
					UISprite sp = tgObj.transform.GetComponent<UISprite>();
					UIButton btn = tgObj.transform.GetComponent<UIButton>();
					UILabel label = tgObj.transform.FindChild("Label").GetComponent<UILabel>();
					// The selected mode gets a green background and a yellow label; every other
					// mode gets grey and white.
					if(m == sortMode)//選択中のスプライト
					{
						sp.spriteName = "btn_bg_green_5";
						label.color = new Color(1.0f,1.0f,0.0f);
					}
					else
					{
						sp.spriteName = "btn_bg_gray_5";
						label.color = new Color(1.0f,1.0f,1.0f);
					}
					// The chosen background is copied into the button's normal sprite so the
					// UIButton shows the same sprite in its normal state.
					btn.normalSprite = sp.spriteName;
				}
			}
			
			public void open()
			{
				Debug.Log("SortMenuOpen");
				// Activating an inactive object runs OnEnable, which reloads the settings and
				// reserves a redraw; phase goes back to 0 so input waits for the new enter tween.
				gameObject.SetActive(true);
				sortMenuTween.enter();
				sortMenuMaskTween.enter();
				phase = 0;
				Debug.Log("open");
			}

			//属性・タップ効果絞り込みボタンが押されたとき（子オブジェクトを対象にタッチイベントを判定して、親オブジェクトからイベントハンドラが呼ばれる）
			public void onClickNarrowed(GameObject parentObj)
			{
				if(isEnableClick == false) return;
				
				// The dictionary indexer throws if the object's name is not one of
				// narrowedBtnName.
				int index = narrowedBtnDic[parentObj.name];
				
				if(index < isNarrowedElement.Length)
				{
					// Each press flips the single flag for that button.
					isNarrowedElement[index] = (isNarrowedElement[index] == false);
				}
				else
				{
					isNarrowedTap[index - isNarrowedElement.Length] = (isNarrowedTap[index - isNarrowedElement.Length] == false);
				}
				
				Logger.info("onClickNarrowed");
				reserveUpdate = true;
			}
			
			//属性・タップ効果絞り込みすべてボタンが押されたとき
			public void onClickNarrowedAll()
			{
				if(isEnableClick == false) return;
				
				//属性
				for(int i = 0 ; i < isNarrowedElement.Length ; ++i)
				{
					isNarrowedElement[i] = true;
				}
				
				//タップ効果
				for(int i = 0 ; i < isNarrowedTap.Length ; ++i)
				{
					isNarrowedTap[i] = true;
				}
				
				Logger.info("onClickNarrowedAll");
				reserveUpdate = true;
			}
			
			//ソートモード変更ボタンが押されたとき
			public void onClickSortMode(GameObject parentObj)
			{
				if(isEnableClick == false) return;
				
				Logger.info("onClickSortMode");
				
				// As above, a name outside sortBtnName throws.
				sortMode = sortBtnDic[parentObj.name];
				
				reserveUpdate = true;
			}
			
			//ソート順変更ボタンが押されたとき
			public void onClickSortOrder()
			{
				if(isEnableClick == false) return;
				
				Logger.info("onClickSortOrder");
				
				// Each press switches between descending and ascending.
				isDecSort = (isDecSort == false);
				
				reserveUpdate = true;
			}

			//OKボタン
			public void onClickOK()
			{
				if(isEnableClick == false) return;
				
				// Only OK hands the local flags, mode and order back; phase 10 then starts closing
				// on the next Update.
				memberSelect.setNarrowedSortCondition(isNarrowedElement,isNarrowedTap,sortMode,isDecSort);
				Logger.info("onClickOK");

				phase = 10;
			}
			
			//キャンセルボタン
			public void onClickCancel()
			{
				if(isEnableClick == false) return;
				Logger.info("onClickCancel");

				// The menu closes without handing anything back, and the edits are lost when
				// OnEnable reloads the stored settings.
				phase = 10;
			}
		}
	}
}
