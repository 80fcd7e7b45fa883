/*
 * Shows a scrollable panel of monster icons, optionally with a leading remove icon. The list is
 * built from a caller-supplied dictionary, filtered by element and tap-skill flags, and sorted by
 * the current mode and direction. Monsters in the farm's in-use id list are placed first. A fixed
 * pool of six-slot rows is reused while scrolling: each row's scroll position decides which part
 * of the sorted list it shows. Callers set the dictionary, in-use ids, conditions and click
 * handler, then call open(). Update runs a phase machine that rebuilds the list, waits for tweens
 * or the sort menu, and gates clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;


namespace Pluto
{
	namespace Menu
	{
		public class ShakeMonsterSelect : MonoBehaviour
		{
			[SerializeField] private GameObject monsterIconPrefab;
			[SerializeField] private UIPanel scrollPanel;
			[SerializeField] private GameObject sortBtnObj;

			/// <summary>
			/// When true, the first slot of the list shows a remove icon instead of a monster, so
			/// every monster shifts one slot later. It takes effect on the next updateList.
			/// </summary>
			public bool AddRemoveIcon
			{
				get{ return isAddRemove; }
				set{ isAddRemove = value; }	
			}

			/// <summary>
			/// Handed to every icon each time updateIcon runs, so a new value appears on the next
			/// list or row refresh.
			/// </summary>
			public MonsterDetails MonsterDetails{ get; set; }

			/// <summary>
			/// Returns the same array the filter reads, not a copy.
			/// </summary>
			public bool[] IsNarrowedElement
			{
				get{ return isNarrowedElement; }
			}

			public bool[] IsNarrowedTap
			{
				get{ return isNarrowedTap; }
			}

			public SceneMonsterBox.SORT_MODE SortMode
			{
				get{ return sortMode; }
			}

			public bool IsDecSort
			{
				get{ return isDecSort; }
			}

			private GameObject memberListObj;
			private GameObject gridObj;
			private UIGrid grid;
			private ShakeUsedMonsterSortMenu sortMenu;

			/// <summary>
			/// Replaced by reference in setMonsterDic. It is only read when updateList rebuilds
			/// monsterList.
			/// </summary>
			private Dictionary<string, Monster> monsterDic = new Dictionary<string, Monster>();
			private List<Monster> monsterList = new List<Monster>();
			private List<string> useMonsterIds = new List<string>();
			//--------------------------------
			//絞り込みフラグ
			private bool[] isNarrowedElement = new bool[]{ true, true, true, true, true };
			/// <summary>
			/// Nine flags indexed by TapSkillId minus 1. isNarrowedTapAll records whether all nine
			/// are true, so updateList can skip the tap check entirely.
			/// </summary>
			private bool[] isNarrowedTap = new bool[]{ true, true, true, true, true, true, true, true, true };
			private bool isNarrowedTapAll = true;
			//絞り込みフラグ
			//--------------------------------

			//--------------------------------
			//ソート用フラグ
			private int[] rowIndex;
			/// <summary>
			/// Defaults to acquisition order, descending. Both values are read by updateList, the
			/// comparers and updateSortBtn.
			/// </summary>
			private SceneMonsterBox.SORT_MODE sortMode = SceneMonsterBox.SORT_MODE.GET;
			private bool isDecSort = true;
			//ソート用フラグ
			//--------------------------------

			private TweenBasicEnterLeave memberSelectTween;
			private TweenBasicEnterLeave sortBtnTween;

			/// <summary>
			/// Localization keys indexed by (int)sortMode, one per sort case in updateList. The
			/// enum's values must therefore run 0 to 7 in this order.
			/// </summary>
			private string[] sortModeName = new string[]
			{
				"MO_62",
				"MO_63",
				"MO_24",
				"MO_23",
				"MO_64",
				"MO_65",
				"MO_25",
				"MO_26"
			};

			/// <summary>
			/// 0 rebuilds the list, 1 waits for the enter tween, 2 is idle with clicks allowed, 10
			/// waits for the sort menu to close, and 100 waits for the leave tween and then hides
			/// the panel.
			/// </summary>
			private int phase = 0;
			/// <summary>
			/// Cleared at the start of every Update and set again only while in phase 2, so clicks
			/// count only once the enter tween has finished.
			/// </summary>
			private bool isEnableClick = false;
			private bool isAddRemove = false;

			//絞り込み・ソート条件の設定
			public void setNarrowedSortCondition(bool[] narrowedElement, bool[] narrowedTap, SceneMonsterBox.SORT_MODE sort, bool dec)
			{
				// Flags are copied, so the arrays passed in must have at least 5 and 9 entries.
				// The list is not refreshed here; the new conditions apply on the next updateList.
				for(int i = 0 ; i < 5 ; ++i)
				{
					isNarrowedElement[i] = narrowedElement[i];
				}

				// Recomputed from scratch, so any single false flag turns the tap filter on.
				isNarrowedTapAll = true;
				for(int i = 0 ; i < 9 ; ++i)
				{
					isNarrowedTap[i] = narrowedTap[i];
					if(isNarrowedTap[i] == false)
					{
						isNarrowedTapAll = false;
					}
				}

				sortMode = sort;
				isDecSort = dec;
			}
	
			//初期化
			private void Awake()
			{
				// Children are found by fixed names: MonsterList/IconGrid for the rows and
				// SortMenu for the sort dialog. Each slot under a row must be named Monster0 to
				// Monster5, because other methods look icons up as "Monster{m}/Icon".
				memberListObj = gameObject.transform.Find("MonsterList").gameObject;
				gridObj = memberListObj.transform.Find("IconGrid").gameObject;
				grid = gridObj.transform.GetComponent<UIGrid>();

				Transform obj = gameObject.transform.Find("SortMenu");
				sortMenu = obj.GetComponent<ShakeUsedMonsterSortMenu>();

				memberSelectTween = gameObject.transform.GetComponent<TweenBasicEnterLeave>();
				sortBtnTween = sortBtnObj.transform.GetComponent<TweenBasicEnterLeave>();

				//アイコン生成
				for(int row = 0; row < gridObj.transform.childCount ; ++row)
				{
					GameObject rowObj = gridObj.transform.GetChild(row).gameObject;
					rowObj.name = "Row" + row;
					
					for(int m = 0 ; m < rowObj.transform.childCount ; ++m)
					{
						GameObject monsterObj = rowObj.transform.GetChild(m).gameObject;
						GameObject iconObj = (GameObject)NGUITools.AddChild(monsterObj,monsterIconPrefab);
						iconObj.SetActive(true);
						iconObj.name = "Icon";
					}
				}

				// The panel stays hidden until open() reactivates it.
				gameObject.SetActive(false);

				if(scrollPanel != null)
				{
					// The clip height grows with screen height, and its centre moves down by half
					// the height beyond 480. For example, UIHeight 960 gives menuH 640 and
					// clipPosY 70 - 80 = -10.
					float heightNormigive = 480.0f;
					float menuH = 160.0f+ Director.UIHeight * 0.5f;
					float clipPosY = 70.0f-(menuH-heightNormigive) * 0.5f;
					scrollPanel.SetRect(0,clipPosY,720.0f,menuH);
					scrollPanel.clipOffset = Vector3.zero;
				}
			}

			private void Update()
			{
				isEnableClick = false;

				switch(phase)
				{
				// Rebuilds on the first frame after open() or a sort change, then waits for the
				// enter tween.
				case 0:
					updateList();
					++phase;
					break;
				
				case 1:
					if(memberSelectTween.IsFinished())
					{
						++phase;
					}
					break;

				case 2:
					isEnableClick = true;
					break;

				// Rebuilds as soon as the sort menu hides itself. Returning to phase 0 rebuilds
				// once more on the next frame and goes through the tween wait again.
				case 10:
					if(sortMenu.gameObject.activeSelf == false)
					{
						updateList();
						phase = 0;
					}
					break;

				// Resetting the phase to 0 before hiding means the next activation starts with a
				// rebuild.
				case 100:
					if(memberSelectTween.IsFinished())
					{
						phase = 0;
						gameObject.SetActive(false);
					}
					break;

				default:
					break;
				}
				
				// Runs every frame, whatever the phase, so rows scrolled by the wrap content are
				// refilled at once.
				rowUpdate();
			}

			/// <summary>
			/// Works out which sorted-list row each pooled row now stands for, from its position:
			/// round(-localY / cellHeight). With cellHeight 150 and y = -450, the row becomes index
			/// 3 and shows list slots 18 to 23. Only rows whose index changed are logged and
			/// refilled.
			/// </summary>
			private void rowUpdate()
			{
				// Null until the first updateList, so nothing is refreshed before the list exists.
				if(rowIndex == null) return;

				for(int row = 0 ; row < gridObj.transform.childCount ; ++row)
				{
					GameObject rowObj = gridObj.transform.GetChild(row).gameObject;
					
					int newRowindex = Mathf.RoundToInt(-rowObj.transform.localPosition.y/grid.cellHeight);
					
					if (newRowindex != rowIndex[row])
					{
						string str = "row:" + row;
						str += " old index:" + rowIndex[row];
						str += " new index:" + newRowindex;
						str += " pos.y:" + rowObj.transform.localPosition.y;
						str += " cellH:" + grid.cellHeight;
						Logger.info(str);

						rowIndex[row] = newRowindex;
						updateIcon(row);
					}
				}
			}

			/// <summary>
			/// Enter tweens start only if they are not already entered. Phase 0 makes the next
			/// Update rebuild the list.
			/// </summary>
			public void open()
			{
				gameObject.SetActive(true);
				if(memberSelectTween.IsEnter == false)
				{
					memberSelectTween.enter();
				}
				if(sortBtnTween.IsEnter == false)
				{
					sortBtnTween.enter();
				}
				phase = 0;
			}

			/// <summary>
			/// The sort button slides out only when asked. Phase 100 hides the panel once the leave
			/// tween finishes.
			/// </summary>
			public void close(bool isSortBtn = false)
			{
				memberSelectTween.leave();
				if(isSortBtn)
				{
					sortBtnTween.leave();
				}
				phase = 100;
			}

			//各モンスターアイコンをタッチしたときのイベント
			public void setIconClickEvent(MonoBehaviour target, string methodName)
			{
				// Registers the handler on every pooled icon once. Because icons are reused while
				// scrolling, this covers every list position. It must run after Awake has created
				// the icons.
				int start = 0;
				int end = gridObj.transform.childCount-1;

				for(int row = start; row <= end ; ++row)
				{
					GameObject rowObj = gridObj.transform.GetChild(row).gameObject;
					
					for(int m = 0 ; m < 6 ; ++m)
					{
						GameObject iconObj = rowObj.transform.Find(string.Format("Monster{0}/Icon",m)).gameObject;
						ShakeMonsterIcon monsterIcon = iconObj.transform.GetComponent<ShakeMonsterIcon>();
						monsterIcon.setClickEvent(target,methodName);
					}
				}
			}
		
			//モンスター辞書
			public void setMonsterDic(Dictionary<string, Monster> dic)
			{
				// Kept by reference; its contents are only filtered and shown when updateList next
				// runs.
				monsterDic = dic;
			}

			//農場で使用中モンスターのidリスト
			public void setUseMonsterIds(List<string> ids)
			{
				useMonsterIds = ids;
			}

			//モンスターを使用中か探る
			public bool checkUseMonster(string id)
			{
				// Matches when any stored id contains the given id as a substring, not only when
				// the two are equal.
				return useMonsterIds.Find(x => x.Contains(id)) != null;
			}

			//リストの更新
			public void updateList()
			{
				//リストにあげるモンスターを挿げ替え
				monsterList.Clear();

				// With an empty dictionary the list stays empty and sorting is skipped, but the
				// counters, grid size and icons are still refreshed.
				if(monsterDic.Count > 0)
				{
					foreach(var item in monsterDic)
					{
						Monster val = item.Value;
				
						// Element is expected to be 1 to 5; any other value makes the array index
						// throw. int.Parse throws if TapSkillId is not a number.
						int element = (int)val.Element - 1;//属性
						int tap = int.Parse(val.TapSkillId) - 1;//タップ効果
						bool f = true;

						//--------------
						//属性フィルター
						if(isNarrowedElement[element] == false)
						{
							f = false;
						}
						//タップフィルター
						else if(isNarrowedTapAll == false)
						{
							// This range check runs only when some tap flag is false. When all are
							// true, every monster passes the element filter whatever its tap id.
							if(tap < 0 || tap >= isNarrowedTap.Length)
							{
								f = false;
							}
							//Tapフィルター
							else if(isNarrowedTap[tap] == false)
							{
								f = false;
							}
						}
						if(f)
						{
							monsterList.Add(val);
						}
					}

					//ソート
					switch(sortMode)
					{
					// Each sort method puts in-use monsters first, then orders by its key, then by
					// LibraryIndex, then by Id.
					case SceneMonsterBox.SORT_MODE.GET://入手順
						sortMonsterGet(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.LEVEL://レベル順
						sortMonsterLevel(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.ATK://攻撃力順
						sortMonsterAttack(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.HP://HP順
						sortMonsterHp(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.ELEMENT://属性順
						sortMonsterElement(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.RARE://レア度順
						sortMonsterRarity(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.TYPE://タイプ順
						sortMonsterType(monsterList);
						break;
					case SceneMonsterBox.SORT_MODE.COST://スキルポイント順
						sortMonsterCost(monsterList);
						break;
					}
				}

				//所持数
				GameObject nowCountObj = gameObject.transform.FindChild("MonsterCount/NowCount").gameObject;
				UILabel nowCountLabel = nowCountObj.transform.GetComponent<UILabel>();
				UILabel maxCountLabel = gameObject.transform.FindChild("MonsterCount/MaxCount").GetComponent<UILabel>();
				TweenColor nowCountColor = nowCountObj.transform.GetComponent<TweenColor>();
				nowCountColor.ResetToBeginning();
			
				// The count shown is the filtered count. Its colour tween is reset, then replayed
				// only when the count exceeds the player's maximum box size.
				nowCountLabel.text = monsterList.Count.ToString();
				maxCountLabel.text = "/" + UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount.ToString();
				//所持数が最大所持数より多かったら色を変えてとりあえず警告
				if(monsterList.Count > UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount)
				{
					nowCountColor.enabled = true;
					nowCountColor.PlayForward();
				}
				else
				{
					nowCountColor.enabled = false;
				}
				
				//グリッドサイズ
				int colums = monsterList.Count;
				// The remove icon takes one slot, so it is counted when sizing the grid.
				if(isAddRemove)
				{
					colums += 1;
				}
				UIWrapContent wrapContent = gridObj.transform.GetComponent<UIWrapContent>();
				// Rows needed minus one, negated; C# division truncates, so 0 slots gives 0. For
				// example, 20 monsters plus the remove icon is 21 slots, giving (20)/6 = 3 and
				// minIndex -3. With 5 pooled rows, wrapping turns on only when minIndex is -6 or
				// lower, which means 37 or more slots. Scrolling needs minIndex of -3 or lower,
				// which means 19 or more slots.
				wrapContent.minIndex = -((colums - 1)/6);
				wrapContent.enabled = wrapContent.minIndex < -gridObj.transform.childCount;
				UIScrollView scrollView = memberListObj.GetComponent<UIScrollView>();
				scrollView.enabled = wrapContent.minIndex <= -3;
				
				//行の位置
				rowIndex = new int[gridObj.transform.childCount];
				// Each pooled row's logical index is reset to its child position, matching the
				// layout grid.Reposition gives below. rowUpdate then sees no change until
				// scrolling moves the rows.
				for(int i = 0 ; i < gridObj.transform.childCount ; ++i)
				{
					rowIndex[i] = i;
				}
				
				updateIcon();
				updateSortBtn();
				
				grid.Reposition();
			}

			//モンスターアイコン更新
			private void updateIcon(int updateRow = -1)
			{
				// updateRow -1 refreshes every pooled row; any other value refreshes only that
				// row.
				if(monsterList == null) return;

				int start= 0;
				int end = gridObj.transform.childCount-1;

				if(updateRow != -1)
				{
					start = updateRow;
					end = updateRow;
				}
				
				for(int row = start; row <= end ; ++row)
				{
					GameObject rowObj = gridObj.transform.GetChild(row).gameObject;
					
					for(int m = 0 ; m < 6 ; ++m)
					{
						//モンスターの番号
						//　行×6＋入れ物番号
						//先頭に強制挿入する場合は
						//モンスターの番号-1しないと-1番目のモンスターが参照される
						int index = rowIndex[row]*6 + m;
						// For slot m of a row at logical index r, the list index is r*6 + m. With
						// the remove icon, index -1 (r 0, m 0) becomes the remove icon and slot 1
						// shows monster 0. Slots past the end get a null monster.
						if(isAddRemove)
						{
							index -= 1;
						}

						GameObject iconObj = rowObj.transform.Find(string.Format("Monster{0}/Icon",m)).gameObject;
						ShakeMonsterIcon monsterIcon = iconObj.transform.GetComponent<ShakeMonsterIcon>();
						monsterIcon.setMonsterDetails(MonsterDetails);
						if(index < 0)//モンスターの番号が負の数なら外すアイコンを出す
						{
							monsterIcon.setMemberRemoveIcon();
						}
						else//モンスターを置くアイコンのとき
						{
							Monster monster = index < monsterList.Count ? monsterList[index] : null;//入れたいモンスター
							monsterIcon.setMemberSelectIcon(monster,sortMode);
						}
					}
				}
			}

			/// <summary>
			/// The ATK and HP modes show their name in the ConditionAdlib label; every other mode
			/// uses ConditionRodin. The direction label's key depends only on isDecSort.
			/// </summary>
			private void updateSortBtn()
			{
				//ソートボタン
				UILocalize localize = null;
				GameObject bigConditionObj = sortBtnObj.transform.FindChild("Button/ConditionRodin").gameObject;
				GameObject littleConditionObj = sortBtnObj.transform.FindChild("Button/ConditionAdlib").gameObject;
				switch(sortMode)
				{
				case SceneMonsterBox.SORT_MODE.ATK:
				case SceneMonsterBox.SORT_MODE.HP:
					//---------------
					//デフォルト（RODIN）を表示しない
					bigConditionObj.SetActive(false);
					//ADLIBを表示する
					littleConditionObj.SetActive(true);
					
					localize = littleConditionObj.GetComponent<UILocalize>();
					break;
					
				default:
					//RODINを表示する
					bigConditionObj.SetActive(true);
					//ADLIBを表示しない
					littleConditionObj.SetActive(false);
					
					localize = bigConditionObj.GetComponent<UILocalize>();
					break;
				}
				localize.key = sortModeName[(int)sortMode];
				localize.value = Localized.Text(localize.key);
				
				
				//並び順
				if(isDecSort)
				{
					localize = sortBtnObj.transform.FindChild("Button/Direction").GetComponent<UILocalize>();
					localize.key = "FR_29";
				}
				else
				{
					localize = sortBtnObj.transform.FindChild("Button/Direction").GetComponent<UILocalize>();
					localize.key = "FR_28";
				}
				localize.value = Localized.Text(localize.key);
			}



			//--------------------------------------------
			//ソートメソッド

			//使用中モンスターを比較して先頭に持ってくる（共通メソッド）
			private int compareUseMonster(Monster a,Monster b)
			{
				//農場で使用中モンスターリストが無ければ何もしない
				if(useMonsterIds.Count == 0) return 0;
				
				// Returns 0 when there are no in-use ids. Descending sorts call the comparer with
				// swapped arguments, so the isDecSort sign flip here means in-use monsters come
				// first in both directions. For example, x in use and y not, descending: the
				// comparer evaluates compare(y,x), gets -1, and x sorts before y.
				bool f_a = checkUseMonster(a.Id);
				bool f_b = checkUseMonster(b.Id);
				if(f_a == f_b)
				{
					return 0;
				}
				else if(f_a)
				{
					return isDecSort ? 1 : -1;
				}
				return isDecSort ? -1 : 1;
			}
			
			//入手順
			private void sortMonsterGet(List<Monster> monsters)
			{
				// Descending swaps the comparer's arguments instead of negating its result, which
				// is why compareUseMonster checks isDecSort to keep in-use monsters first.
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterGet(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterGet(a,b);
					});
				}
			}
			
			
			//入手順 比較
			private int compareMonsterGet(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}
				
				// Acquisition order here is string order of Id, so, for example, "10" sorts before
				// "9".
				return a.Id.CompareTo(b.Id);//比較
			}
			
			//レベル順
			private void sortMonsterLevel(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterLevel(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterLevel(a,b);
					});
				}
			}

			//レベル順 比較
			private int compareMonsterLevel(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}

				//比較
				c = a.Level.CompareTo(b.Level);
				// List.Sort is not stable. Breaking ties by LibraryIndex and then Id means two
				// different monsters never compare equal, so the order stays the same between
				// rebuilds.
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;

				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}

			//攻撃力順
			private void sortMonsterAttack(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterAttack(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterAttack(a,b);
					});
				}
			}
			
			//攻撃力順 比較
			private int compareMonsterAttack(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}
				
				//比較
				long a_i = a.Attack + a.AttackAddition;
				long b_i = b.Attack + b.AttackAddition;
				// Base value plus addition is summed as long, then compared.
				c = a_i.CompareTo(b_i);
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}

			//体力順
			private void sortMonsterHp(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterHp(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterHp(a,b);
					});
				}
			}
			
			//体力順 比較
			private int compareMonsterHp(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}
				
				//比較
				long a_i = a.Hp + a.HpAddition;
				long b_i = b.Hp + b.HpAddition;
				// Same ordering as attack, using Hp plus HpAddition.
				c = a_i.CompareTo(b_i);
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}
			
			//属性順
			private void sortMonsterElement(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterElement(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterElement(a,b);
					});
				}
			}
			
			private int compareMonsterElement(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}

				// Compares the enum by its underlying value, so element order follows the enum's
				// numbering.
				c = a.Element.CompareTo(b.Element);
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}

			//レア度順
			private void sortMonsterRarity(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterRarity(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterRarity(a,b);
					});
				}
			}
			
			//レア度順 比較
			private int compareMonsterRarity(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}

				//比較
				c = a.Rarity.CompareTo(b.Rarity);
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}
			
			//タイプ順
			private void sortMonsterType(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterType(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterType(a,b);
					});
				}
			}
			
			private int compareMonsterType(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}
				
				// Type is compared with its own CompareTo; ties fall through to LibraryIndex and
				// then Id.
				c = a.Type.CompareTo(b.Type);
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}
			
			//cost
			private void sortMonsterCost(List<Monster> monsters)
			{
				if(isDecSort)
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterCost(b,a);
					});
				}
				else
				{
					monsters.Sort((a,b) => 
					{
						return compareMonsterCost(a,b);
					});
				}
			}
			
			//cost 比較
			private int compareMonsterCost(Monster a,Monster b)
			{
				//使用中モンスターフィルター
				int c = compareUseMonster(a,b);
				if(c != 0){return c;}
				
				//比較
				c = a.Cost.CompareTo(b.Cost);
				// Ties on Cost fall through to LibraryIndex and then Id, as in the other
				// comparers.
				if(c != 0) return c;
				
				//図鑑No
				c = a.LibraryIndex.CompareTo(b.LibraryIndex);
				if(c != 0) return c;
				
				//本当に同じなら最後にIDで振り分けて交換できなくさせる
				c = a.Id.CompareTo(b.Id);
				return c;
			}

			//--------------------------------------------
			//ソートボタン
			public void onClickSortMenu()
			{
				// Ignored unless the panel has finished entering (phase 2). Phase 10 then waits
				// for the sort menu to hide itself before rebuilding the list.
				if(isEnableClick == false) return;
				
				sortMenu.open();
				phase = 10;
			}
		}
	}
}
