/*
 * Drives the row of party icons that slides across the battle screen: it hides every PartyIcon
 * object at start and then runs as a stack of states on the inherited State object.
 * ApplyStartSlide sets up the icons and ranks the units that are still in play, then slides them
 * in from the left. Each ApplyAISlide drops the next icon in rank order and shifts the rest left.
 * ApplyAIEnd drops every remaining icon and returns to the wait state. The icon list, the
 * slot-indexed position and order arrays, and the aiSlideCount counter are shared by all the
 * states, so the states must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using static gv;
using Pluto.Model;
using Pluto.Engine;

namespace Pluto.Battle
{
    public class BattleIconSlideUI : BattleUIBase
	{
		#region definition
		private const float StartSlideTime = 2.0f;
		private const float AISlideTime = 0.5f;
		private const float IconInterval = 1.0f;
		#endregion definition
		#region SerializeField members
		[SerializeField]
		private GameObject layOutLB;
		[SerializeField]
		private GameObject chainPrefab;
		#endregion SerializeField members

		/// <summary>
		/// Holds icons in party-slot order, only for slots that have a mission monster, so a
		/// position in this list can differ from the slot number; the "SlideIcon" + i tween tags
		/// use this list position.
		/// </summary>
		private GameObjects slideIcons = new GameObjects();
		/// <summary>
		/// Indexed by unit PopId, which assumes PopId stays within 0..5.
		/// </summary>
		private float[] slidePosX = new float[6];
		/// <summary>
		/// Number of icons ranked in the current round; StateMain returns to waiting once
		/// aiSlideCount reaches it.
		/// </summary>
		private int activeIcon = 0;
		private bool initFlg = false;
		private int aiSlideCount = 0;
		/// <summary>
		/// Maps a PopId to its rank in the current round, which is the AI slide step that removes
		/// that icon; -1 means the icon takes no part.
		/// </summary>
		private int[] aiSlideOrder = new int[6];
        private PLBtlUnit selectUnit = null;
        private bool isActive = false;

		public GameObjects SlideIcon
		{
			get{ return slideIcons; }
		}
		
		public bool IsActive
		{
			get{ return isActive; }
		}

		protected override void Start()
		{
			base.Start();
			GameObjects objs = GameHelper.CollectGameObjects(gameObject);
			
			// Matches names that begin with PartyIcon; this object is skipped in case its own name
			// matches.
			List<GameObject> slides = objs.FindAll(item => new Regex("^PartyIcon", RegexOptions.None).IsMatch(item.name));
			foreach (GameObject go in slides)
			{
				if (go.name != gameObject.name)
					go.SetActive(false);
			}

            // ウェイト状態
            State.Push(StateWait);
		}


		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			
		}

        /// <summary>
        /// Swap replaces the wait state on top of the stack with StateInit; the given unit stays
        /// visible in the round even if it would otherwise fail the duty check.
        /// </summary>
        public void ApplyStartSlide(PLBtlUnit unit)
        {
            selectUnit = unit;
            State.Swap(StateInit);
        }

        /// <summary>
        /// Pushed rather than swapped so that StateAISlide runs above StateMain and its Pull hands
        /// control back to StateMain.
        /// </summary>
        public void ApplyAISlide()
        {
            State.Push(StateAISlide);
        }

        public void ApplyAIEnd()
        {
            State.Swap(StateAIEnd);
        }

		/// <summary>
		/// monsterNo is a position in slideIcons; the effect is parented to the icon so it moves
		/// with it, placed 0.5 higher and 2.0 lower in z than the icon.
		/// </summary>
		public void ApplyChainEffect(int monsterNo)
		{
            int i = 0;
			foreach (GameObject go in slideIcons)
			{
                if (monsterNo != i)
                {
                    i++;
                    continue;
                }

                Vector3 chainTrans = new Vector3(go.transform.position.x, go.transform.position.y + 0.5f, go.transform.position.z - 2.0f);
				GameObject effect = Instantiate(chainPrefab, chainTrans, Quaternion.identity) as GameObject;
				effect.transform.parent = go.transform;

                i++;
			}
		}

        private StateStack.Result StateWait()
        {
            isActive = false;
            return StateStack.Result.Yield;
        }

		private StateStack.Result StateInit()
		{
			if (State.Begin)
			{
				// The icon list is built only once; later rounds only refresh visibility and
				// ranking.
				if (!initFlg)
				{
					slideIcons = new GameObjects();
					for (int i = 0 ; i < 6; i++)
					{
						Monster monster = Director.GameData.GetMissionMonsterAt(i);
						if (monster == null)
							continue;
						
						// Expects a child named PartyIcon0..PartyIcon5 for every slot that has a
						// monster.
						GameObject go = transform.FindChild("PartyIcon" + i).gameObject as GameObject;
						PLBtlUnit unit = _controller.PartyUnits[i];
						BattlePartyIcon battlePartyIcon = go.GetComponent<BattlePartyIcon>();
						battlePartyIcon.OwnerUnit = unit;
						battlePartyIcon.SetSprite(GameHelper.GetMonsterIcon(monster.MonsterModelId));
						slideIcons.Add(go);
					}
					
					initFlg = true;
				}

				// 表示をオンにする
				int indexPos = 0;
                List<PLBtlUnit> findUnits = new List<PLBtlUnit>();
				foreach (GameObject go in slideIcons)
				{
					bool valid = false;
                    List<PLBtlUnit> unitList = _controller.PartyUnits;
                    GameObject findGo = go;
                    // Looks for the unit named Party01, Party02 and so on by icon position; if no
                    // unit matches, findGo stays the icon itself and the PLBtlUnit is read from
                    // it.
                    foreach (PLBtlUnit _u in unitList)
                    {
                        if (_u.name == string.Format("Party{0:00}", 1 + indexPos))
                        {
                            findGo = _u.gameObject;
                        }
                    }
                    PLBtlUnit unit = findGo.GetComponent<PLBtlUnit>();
					// Check of Duty
					if (unit.Exists && !unit.IsDefeated && !unit.IsAIEnd)
					{
						valid = true;
                        findUnits.Add(unit);
					}

					else if (selectUnit == unit)
					{
						valid = true;
						findUnits.Add(unit);
					}

					go.SetActive(valid);
					indexPos++;
				}

				// The second sort sets the final order, Offence ascending, so the weakest unit
				// gets rank 0 and slides out first.
				findUnits.Sort(delegate(PLBtlUnit a, PLBtlUnit b) { return (b.PopId - a.PopId); });
				findUnits.Sort(delegate(PLBtlUnit a, PLBtlUnit b) { return (a.Offence - b.Offence); });
				int posCount = 0;
				// Reset every round so that icons left out of this round never match an
				// aiSlideCount value.
				aiSlideOrder = new int[6] {-1,-1,-1,-1,-1,-1,};
				foreach (PLBtlUnit unit in findUnits)
				{
					aiSlideOrder[unit.PopId] = posCount;
					// Example: three valid units give x = 0.66, 1.66 and 2.66, and activeIcon = 3.
					slidePosX[unit.PopId] = 0.66f + (IconInterval * posCount);
					posCount++;
				}
				activeIcon = posCount;

				isActive = true;
				SetContinuedLeaderSkill(true);


                State.Swap(StateLeftSlide);
			}

			return StateStack.Result.Yield;
		}

		private StateStack.Result StateLeftSlide()
		{
            int i = 0;
			if (State.Begin)
			{
				foreach (GameObject go in slideIcons)
				{
					if (!go.activeSelf)
					{
						i++;
						continue;
					}
					
					TweenPosition tweenPos = go.GetComponent<TweenPosition>();
					// Starts each icon past the left edge of the layOutLB anchor, spaced one
					// IconInterval apart, so the row slides in together.
					tweenPos.from = new Vector3(-layOutLB.transform.localPosition.x - 2.5f + i * IconInterval, 0.0f, 0.0f);
					tweenPos.to = new Vector3(slidePosX[i], 0.0f, 0.0f);
					PlayTweenWithTagId("SlideIcon" + i, true);
					i++;
				}
			}

			SetContinuedLeaderSkill(true);
			// The state waits on TweenEndFlg and leaves only after the slide-in tweens report they
			// are done.
			if (TweenEndFlg)
			{
                State.Swap(StateMain);
			}

			return StateStack.Result.Yield;
		}

		private StateStack.Result StateMain()
		{
			if (State.Begin)
			{
				aiSlideCount = 0;
			}

			SetContinuedLeaderSkill(true);
			// Once every ranked icon has slid out, the whole round ends and the component goes
			// back to waiting.
			if (activeIcon <= aiSlideCount)
			{
                State.Swap(StateWait);
			}
			
			return StateStack.Result.Yield;
		}

		public StateStack.Result StateAISlide()
		{
            int i = 0;
			if (State.Begin)
			{
				SetContinuedLeaderSkill(true);
				foreach (GameObject go in slideIcons)
				{
					if (!go.activeSelf)
					{
                        i++;
						continue;
					}
					
					TweenPosition tweenPos = go.GetComponent<TweenPosition>();
					// The icon whose rank equals the current step drops 2 units, and the others
					// move left by one IconInterval to close the gap.
					if (aiSlideOrder[i] == aiSlideCount)
					{
						tweenPos.from = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
						tweenPos.to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 2.0f, go.transform.localPosition.z);
					}
					else
					{
						tweenPos.from = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
						tweenPos.to = new Vector3(go.transform.localPosition.x - 1.0f, go.transform.localPosition.y, go.transform.localPosition.z);
					}

					PlayTweenWithTagId("SlideIcon" + i, true);
					i++;
				}
			}
			
			if (TweenEndFlg)
			{
				i = 0;
				foreach (GameObject go in slideIcons)
				{
					// Hides only the icon that dropped; after the increment the next call takes
					// the next rank.
					if (aiSlideOrder[i] == aiSlideCount)
					{
						go.gameObject.SetActive(false);
					}
					i++;
				}
				aiSlideCount++;
                State.Pull();
			}
			
			return StateStack.Result.Yield;
		}

		public StateStack.Result StateAIEnd()
		{
            int i = 0;
			if (State.Begin)
			{
				// The swap takes effect on the stack, but the tweens below still start in this
				// same frame.
				if (activeIcon <= aiSlideCount)
				{
                    State.Swap(StateWait);
				}

				foreach (GameObject go in slideIcons)
				{
					if (!go.activeSelf)
					{
						i++;
						continue;
					}
					
					TweenPosition tweenPos = go.GetComponent<TweenPosition>();
					tweenPos.from = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
					tweenPos.to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 2.0f, go.transform.localPosition.z);
					PlayTweenWithTagId("SlideIcon" + i, true);
					i++;
				}
			}
			
			// After the drop finishes, every icon is hidden whether it was active or not.
			if (TweenEndFlg)
			{
				i = 0;
				foreach (GameObject go in slideIcons)
				{
					go.gameObject.SetActive(false);
					i++;
				}
				aiSlideCount++;
                State.Swap(StateWait);
			}
			
			return StateStack.Result.Yield;
		}

		/// <summary>
		/// Applies the leader-skill display flag to every icon in the list, hidden ones included.
		/// </summary>
		private void SetContinuedLeaderSkill(bool _view)
		{
			foreach (GameObject go in slideIcons)
			{
				BattlePartyIcon battlePartyIcon = go.GetComponent<BattlePartyIcon>();
				battlePartyIcon.SetContinuedLeaderSkill(_view);
			}
		}
	}
}
