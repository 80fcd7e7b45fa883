/*
 * Flies a ball sprite in an arc from a battle position to the player's locator. ChangeBallThrow
 * picks the sprite, fixes both endpoints and starts the motion. Update then advances a timer until
 * it passes 1. After that, IsFinished turns true on one frame and the object deactivates on the
 * next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Battle
{
	/// <summary>
	/// チェンジした時にボールが動くやつ.
	/// </summary>
	public class BattleChangeBall : MonoBehaviour
	{
		/// <summary>
		/// Seconds for the timer to go from 0 to 1.
		/// </summary>
		private const float UseTime = 0.4f;
		
		[SerializeField]
		private List<Sprite> sprite = new List<Sprite>();
			
		private float timer;
		private bool startFlg;
		private bool finished;
		private Vector3 startPosition = new Vector3();
		private Vector3 endPosition = new Vector3();

		/// <summary>
		/// 終了
		/// </summary>
		public bool IsFinished
		{
			get { return finished; }
		}
		
		/// <summary>
		/// ボールを投げる.
		/// </summary>
		public void ChangeBallThrow(Vector3 start, int element)
		{
			startPosition = SingletonBase<BattleController>.Instance.StateToFieldPoint(start);
			endPosition = transform.Find("/Player/Locator").position;

			// element indexes the serialized list and must be within its range.
			transform.GetComponent<SpriteRenderer>().sprite = sprite[element];
			startFlg = true;
		}
		
		void Update ()
		{
			if (startFlg)
			{
				// With timer/2, sin runs only from 0 to 1, so the ball reaches the end as the
				// timer reaches 1 (sin(π/2)=1). Scale grows from 0.6 to 1 over the same curve.
				float t = Mathf.Sin(Mathf.Clamp01(timer/2) * Mathf.PI);
				float x = Mathf.Lerp(startPosition.x, endPosition.x, t);
				float y = Mathf.Lerp(startPosition.y, endPosition.y, t);
				float s = Mathf.Lerp(0.6f, 1f, t);
				
				// Adds an arc of 0 at both ends, peaking at 1.5 when the timer is 0.5.
				t = Mathf.Sin(Mathf.Clamp01(timer) * Mathf.PI);
				y += Mathf.Lerp(0, 1.5f, t);
				
				transform.position = new Vector3(x,y,-1f);
				transform.localScale = new Vector3(s,s,1);
				
				// Holds at the end for one extra frame with IsFinished true before deactivating,
				// so pollers can see it.
				if (timer > 1)
				{
					if (!finished)
					{
						finished = true;
					}
					else
					{
						this.gameObject.SetActive(false);
					}
				}
				else
				{
					timer += Director.DeltaTime / UseTime;
				}
			}
		}
	}
}
