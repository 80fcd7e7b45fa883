/*
 * Shows leader skill text as a banner driven by a state stack. It idles in StateWait until
 * ApplyEnterText sets the label and pushes StateEnter. StateEnter plays the enter tween, StateMain
 * holds the text, and StateLeave plays the leave tween before swapping back to waiting. Each state
 * yields every frame.
 */
using UnityEngine;
using static gv;
using Pluto.Model;
using Pluto.Engine;

namespace Pluto.Battle
{
    public class BattleLeaderSkillUI : BattleUIBase
	{
		#region SerializeField members
		[SerializeField]
		private UILabel textLabel;
		#endregion SerializeField members
		

		protected override void Start()
		{
			base.Start();

            // ウェイト状態
            State.Push(StateWait);
		}


		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			
		}

		public void ApplyEnterText(string skillEffectDiscription, int value)
		{
			skillEffectDiscription = Localized.Text(skillEffectDiscription);
			// A value of 0 shows the localized text unchanged; any other value is inserted as
			// format argument {0}.
			if (value == 0)
			{
				textLabel.text = skillEffectDiscription;
			}
			else
			{
				textLabel.text = string.Format(skillEffectDiscription, value);
			}
			
			State.Push(StateEnter);
		}

		private StateStack.Result StateWait()
		{
			return StateStack.Result.Yield;
		}

		private StateStack.Result StateEnter()
		{
			// The tween is started only while State.Begin is set, not again on every frame of the
			// state.
			if (State.Begin)
			{
				PlayTweenWithTagId("SkillTextEnter", true);
			}

			if (TweenEndFlg)
			{
                State.Swap(StateMain);
			}
			
			return StateStack.Result.Yield;
		}

		private StateStack.Result StateMain()
		{
			// The timer is checked before it is advanced, so the text holds until more than one
			// second has accumulated.
			if (State.Timer > 1.0f)
			{
                State.Swap(StateLeave);
			}

			State.Timer += Director.DeltaTime;
			
			return StateStack.Result.Yield;
		}

		private StateStack.Result StateLeave()
		{
			if (State.Begin)
			{
				PlayTweenWithTagId("SkillTextLeave", true);
			}

			if (TweenEndFlg)
			{
                State.Swap(StateWait);
			}
			
			return StateStack.Result.Yield;
		}
	}
	
}
