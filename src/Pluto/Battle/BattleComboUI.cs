/*
 * Shows the combo count, its ratio and the turn's total damage through a stack-based state
 * machine. Callers post requests with ApplyBoot, ApplyTotalDamage or ApplyHide, and the states
 * consume them. Init waits for a Boot request with at least 2 combos, then the enter tween and the
 * main state run. The main state pushes StateCount_ on top for each combo step and resumes when it
 * pops. On a total request it plays the total-damage sequence, then hides and resets back to init.
 * SetDigit lays out the digit objects and their scale tweens. TotalJumpEnd is the outside signal
 * that ends the total-damage jump phase.
 */
namespace Pluto.Battle
{
	using Pluto.Engine;
	using System;
	using UnityEngine;

	/// <summary>
	/// コンボ表示UI.
	/// </summary>
	public class BattleComboUI : BattleUIBase
	{
		//====================================================================================================
		//
		// 公開型定義
		//
		//
		public enum States
		{
			None = 0,    //何もしていいないとき
			Boot = 1,    //コンボが毎回表示される
			Total = 2,   //コンボのトータルダメージが表示される
			Hide = 3,    //UI非表示
		}
		
		//====================================================================================================
		//
		// コンポーネント定義
		//

		[SerializeField]
		private SimpleDigit[] _comboNumber;
		
		[SerializeField]
		private SimpleNumber _comboRatioDec;

		[SerializeField]
		private SimpleNumber _comboRatioOne;

		[SerializeField]
		private GameObject _comboRatioObj;
		
		[SerializeField]
		private GameObject _comboCountObj;
		
		[SerializeField]
		private GameObject _comboUI;

		[SerializeField]
		private GameObject _totalDamageUI;

		[SerializeField]
		private TotalDamageNumber _damageNumObj;

		[SerializeField]
		private GameObject _totalWordObj;
		
		//====================================================================================================
		//
		// メンバー変数
		//
		
		private int _comboCount = 1;

		/// <summary>
		/// Holds only the latest request; a later Apply call overwrites one that has not been
		/// consumed yet.
		/// </summary>
		private States _requestState = States.None;

		/// <summary>
		/// Set only by TotalJumpEnd and reset on init; the total-damage sequence waits on it.
		/// </summary>
		private bool _totalEnd = false;
		
		//====================================================================================================
		//
		// Events.
		//
		protected override void Start()
		{
			base.Start();
			
			State.Push((Func<StateStack.Result>)StateInit_);

			// Lays the digits out for a count of 2 ahead of time, since 2 is the first count the
			// UI ever shows.
			SetDigit(2);
		}

		//--------------------------------------------------------

		protected override void Update()
		{
			base.Update();
		}

		//--------------------------------------------------------
		
		public void ApplyBoot()
		{
			_requestState = States.Boot;
		}
		
		//==========================================================//
		// Public methods
		//
		
		public void ApplyTotalDamage()
		{
			_requestState = States.Total;
		}
		
		//--------------------------------------------------------
		
		public void ApplyHide()
		{
			_requestState = States.Hide;
		}
		
		
		//====================================================================================================
		//
		// States
		//

		private StateStack.Result StateInit_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (State.Begin == true) {
				_comboCount = 1;
				
				_comboRatioObj.SetActive(false);
				_comboCountObj.SetActive(false);
				
				_totalWordObj.SetActive(false);
				_totalEnd = false;

				_damageNumObj.Value = 0;
			}
			
			if (_requestState == States.Boot)
			{
				int newComboCount = _controller.ComboCount;
				
				// _comboCount is 1 here, so this fires once the controller reports 2 or more.
				// Until then the Boot request stays pending and is rechecked each tick.
				if (_comboCount < 2 && newComboCount >= 2)
				{
					State.Swap((Func<StateStack.Result>)StateShow_);
					
					_requestState = States.None;
				}
			}
			

			return res;
		}
		
		//--------------------------------------------------------

		private StateStack.Result StateShow_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (State.Begin == true)
			{
				this.PlayTweenWithTagId(
					"ComboEnter",
					true
				);
			}

			if (TweenEndFlg == true)
			{
				State.Swap((Func<StateStack.Result>)StateMain_);
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateMain_()
		{
			StateStack.Result res = StateStack.Result.Yield;
			
			if (State.Begin == true)
			{
				_comboUI.transform.localScale = Vector3.one;
				
				_comboRatioObj.SetActive(true);
				_comboCountObj.SetActive(true);
			}
			
			// Hide wins over everything else. Any request besides None, Total or Hide, including
			// Boot, logs an error and aborts.
			if (_requestState == States.Hide)
			{
				State.Swap( (Func<StateStack.Result>)StateHide_ );
				
				_requestState = States.None;
				return (res);
			}
			else if (_requestState != States.None && _requestState != States.Total)
			{
				GameHelper.Error("Invalid request states.");
				
				State.Swap( (Func<StateStack.Result>)StateAbort );
				return (res);
			}
			
			int newComboCount = _controller.ComboCount;
			
			// Counts up one per tick rather than jumping. For example, a jump from 2 to 5 takes
			// three steps, and each step pushes its own count animation.
			if (newComboCount > _comboCount)
			{
				++_comboCount;
				SetDigit(_comboCount);
				
				// Ratio 150 gives a ones part of 1 and a decimal part of 50.
				_comboRatioDec.Value = (_controller.GetComboRatio(_comboCount)%100);
				_comboRatioOne.Value = (_controller.GetComboRatio(_comboCount)/100);
				
				// Pushed rather than swapped, so StateCount_'s Pull resumes main. The total
				// request waits until the count has caught up.
				State.Push( (Func<StateStack.Result>)StateCount_ );
			}
			else if (_requestState == States.Total)
			{
				State.Swap( (Func<StateStack.Result>)StateTotalDamage_ );
			}

			return res;
		}
		
		//--------------------------------------------------------

		private StateStack.Result StateTotalDamage_()
		{
			StateStack.Result res = StateStack.Result.Yield;
			
			if (State.Begin == true)
			{
				_requestState = States.None;
				
				// Digit count comes from the decimal string. For example, 12345 has 5 digits, so
				// the in-tweens last 0.15 + 4 × InDelayOnce.
				int digits = _controller.DamageInTurn.ToString().Length;
				_damageNumObj.Digits = digits;
				_damageNumObj.Value = _controller.DamageInTurn;

				UITweener[] tweens = GetTweenWithTagId("TotalDamageIn");

				foreach (UITweener ut in tweens)
				{
					ut.duration = 0.15f + ((digits-1) * _damageNumObj.InDelayOnce);
				}
			}
			else if (State.Phase == 0)
			{			
				// Shifts the panel left from 1.65 by 0.375 of the visible number width, so wider
				// totals stay in frame.
				float delay = 1.65f - (_damageNumObj.VisibleNumberAllWidth*0.75f/2);
				
				_totalDamageUI.transform.localPosition = new Vector3(delay, -0.4f, _totalDamageUI.transform.localPosition.z);
				_totalDamageUI.transform.localScale = Vector3.zero;
				
				// Puts the total word just right of the number's left edge.
				_totalWordObj.transform.localPosition = new Vector3(-_damageNumObj.VisibleNumberAllWidth/2 + 0.2f, 0.45f, -0.5f);
				_totalWordObj.SetActive(true);
				
				PlayTweenWithTagId("TotalDamageIn", true);
				_damageNumObj.PlayTweenWithTagId("TotalDigitIn", true);
				PlayTweenWithTagId("ComboInTotalDamageScale", true);
				
				State.Phase += 1;
				
			}
			else if (State.Phase == 1)
			{
				//ドトンと入ってくるまで
				if (TweenEndFlg)
				{
					// Waits for the slam-in tweens started in phase 0 to end.
					State.Phase += 1;
				}
			}
			else if (State.Phase == 2)
			{
				//ジャンプが始まるまちょい待ち
				if (State.Timer > 0.1f)
				{
					_damageNumObj.PlayTweenWithTagId("TotalDigitJumpUp", true);
					
					State.Phase += 1;
				}
				
				// Timer grows only while in phase 2; the jump starts once it passes 0.1 s.
				State.Timer += Director.DeltaTime;
			}
			else if (State.Phase == 3)
			{
				//位のジャンプが終わるまで
				if (_totalEnd)
				{
					// Stays in phase 3 until TotalJumpEnd is called from outside.
					State.Phase += 1;
					// Reset so that the final phase measures a 1-second hold.
					State.Timer = 0f;
				}
			}
			else
			{
				//数秒間余韻
				State.Timer += Director.DeltaTime;
				if (State.Timer >= 1f)
				{
					State.Swap( (Func<StateStack.Result>)StateHide_ );
					// Clears again, so any Total or Hide posted during the sequence is dropped.
					_requestState = States.None;
				}
			}
			

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateHide_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (State.Begin == true) {
				this.PlayTweenWithTagId(
					"ComboLeave",
					true
				);
			}

			if (TweenEndFlg == true) {
				State.Swap((Func<StateStack.Result>)StateTerm_);
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateTerm_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			// Restores the layout for a count of 2 before init can show the UI again.
			SetDigit(2);
			State.Swap((Func<StateStack.Result>)StateInit_);

			return res;
		}
		
		//--------------------------------------------------------

		private StateStack.Result StateCount_()
		{
			StateStack.Result res = StateStack.Result.Yield;
			
			const float timerUse		= 0.002f;
			
			if (State.Begin == true)
			{
				// Phase 2 with Timer 0.004 accounts for the three tags started explicitly below.
				// Once Timer / 0.002 exceeds Phase, tags 3 through 8 start one per tick.
				State.Phase = 2;
				State.Timer = State.Phase * timerUse;
				
				// On counts such as 5, 10 or 15, the mirrored digits 3 to 5 appear and play the
				// stronger "Five" tweens.
				if (_comboCount % 5 == 0) //コンボが5で割れたら5がつく
				{
					_comboNumber[3].gameObject.SetActive(true);
					_comboNumber[4].gameObject.SetActive(true);
					_comboNumber[5].gameObject.SetActive(true);
					
					PlayTweenWithTagId("ComboFivePingpong" + 0, true);
					PlayTweenWithTagId("ComboFivePingpong" + 1, true);
					PlayTweenWithTagId("ComboFivePingpong" + 2, true);
				}
				else
				{
					_comboNumber[3].gameObject.SetActive(false);
					_comboNumber[4].gameObject.SetActive(false);
					_comboNumber[5].gameObject.SetActive(false);
					
					PlayTweenWithTagId("ComboPingpong" + 0, true);
					PlayTweenWithTagId("ComboPingpong" + 1, true);
					PlayTweenWithTagId("ComboPingpong" + 2, true);
				}
				
				PlayTweenWithTagId("ComboRatioPingpong", true);
			}
			
			// With frame times above 0.002 s, every tick qualifies, so one more tag starts per
			// tick until Phase reaches 8.
			if (State.Phase < 8 && State.Phase < (int)(State.Timer / timerUse))
			{
				State.Phase++;
				
				PlayTweenWithTagId("ComboPingpong" + State.Phase, true);
			}
			
			// When the tweens end, popping back to main lets it take the next combo step.
			if (TweenEndFlg == true)
			{
				State.Pull();
				return (res);
			}
			
			int newComboCount = _controller.ComboCount;
			
			// A new combo or any pending request cuts the animation short, so main can handle it
			// at once.
			if (newComboCount > _comboCount || _requestState != States.None)
			{
				State.Pull();
				return (res);
			}
			
			State.Timer += Director.DeltaTime;

			return res;
		}
		
		//====================================================================================================
		//
		// File scope methods
		//

		private void SetDigit(int _count)
		{
			// Splits the count into hundreds, tens and ones across digits 0 to 2, and mirrors them
			// into 3 to 5. For 123 all three show; for 105 tens shows 0 because hundreds is
			// visible; for 7 only ones shows and digits becomes 1.
			int 	value = _count;
			int[] 	exps   = new int[] {100, 10, 1};
			int 	digits = 3;								// 桁数
			
			int num = value / exps[0];
			
			if (num > 0)
			{
				_comboNumber[0].gameObject.SetActive(true);
				_comboNumber[0].Number = num;
				_comboNumber[3].Number = num;
			}
			else
			{
				_comboNumber[0].gameObject.SetActive(false);
			}
			
			value = value % exps[0];
			num = value / exps[1];
			
			if (_comboNumber[0].gameObject.activeSelf)
			{
				_comboNumber[1].gameObject.SetActive(true);
				_comboNumber[1].Number = num;
				_comboNumber[4].Number = num;
			}
			else if (num > 0)
			{
				_comboNumber[1].gameObject.SetActive(true);
				_comboNumber[1].Number = num;
				_comboNumber[4].Number = num;
				digits = 2;
			}
			else
			{
				_comboNumber[1].gameObject.SetActive(false);
				digits = 1;
			}
			
			value = value % exps[1];
			
			_comboNumber[2].Number = value;
			_comboNumber[5].Number = value;
			
			float fivePlus = 1.1f;
			// Scale target is 1.8 times the base on multiples of 5 and 1.1 times otherwise. For
			// example, three digits scale from 0.7 to 1.26.
			if (_count % 5 == 0)
				fivePlus = 1.8f;
			
			switch (digits)
			{
			case 3:
				//３桁の場合
				for (int i = 1; i < 3; i++)
				{
					TweenScale[] tweens = _comboNumber[i].transform.GetComponents<TweenScale>();
					
					// Three digits: tens sits at -0.35 and ones at 0.15. The hundreds digit is not
					// moved.
					float to = 0.15f + (i-2) * 0.5f;
					
					foreach (TweenScale tw in tweens)
					{
						tw.from = new Vector3(0.7f, 0.7f, 0.7f);
						tw.to   = new Vector3(0.7f*fivePlus, 0.7f*fivePlus, 0.7f*fivePlus);
					}
					
					_comboNumber[i].transform.localPosition = new Vector3( to, _comboNumber[i].transform.localPosition.y, _comboNumber[i].transform.localPosition.z);
				}
				break;

			case 2:
				//２桁の場合
				for (int i = 1; i < 3; i++)
				{
					TweenScale[] tweens = _comboNumber[i].transform.GetComponents<TweenScale>();
					
					// Two digits: tens sits at -0.45 and ones at 0.10.
					float to =  0.10f + (i-2)*0.55f;

					foreach (TweenScale tw in tweens)
					{
						tw.from = new Vector3(0.9f, 0.9f, 0.9f);
						tw.to   = new Vector3(0.9f*fivePlus, 0.9f*fivePlus, 0.9f*fivePlus);
					}
					
					_comboNumber[i].transform.localPosition = new Vector3( to, _comboNumber[i].transform.localPosition.y, _comboNumber[i].transform.localPosition.z);
				}
				break;
				
			case 1:
				//１桁の場合
				TweenScale[] tweens2 = _comboNumber[2].transform.GetComponents<TweenScale>();
				
				// A single digit is centred at 0 with a base scale of 1.
				float to2 = 0.00f;

				foreach (TweenScale tw in tweens2)
				{
					tw.from = new Vector3(1.0f, 1.0f, 1.0f);
					tw.to   = new Vector3(1.0f*fivePlus, 1.0f*fivePlus, 1.0f*fivePlus);
				}
				
				_comboNumber[2].transform.localPosition = new Vector3( to2, _comboNumber[2].transform.localPosition.y, _comboNumber[2].transform.localPosition.z);
				break;
			}
		}

		/// <summary>
		/// Must be called for StateTotalDamage_ to leave phase 3 and hide.
		/// </summary>
		public void TotalJumpEnd()
		{
			_totalEnd = true;
		}
	}
}
