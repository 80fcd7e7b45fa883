/*
 * Runs a periodic keep-alive call from a Unity component. Update adds frame time while the
 * component is enabled and calls RequestHelper.keepAlive once the elapsed time passes a positive
 * interval; the Requesting flag blocks further calls until onKeepAlive or onKeepAliveFailed resets
 * both the flag and the timer. Other code steers it through setInterval, sleep, resume and
 * setResumeRequest, and returning from an app pause can trigger an immediate call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Network
{
	public partial class RegularHttpRequest : UniqueComponent<RegularHttpRequest>, KeepAliveListener.IEventListener
	{
		[SerializeField]
		List<string> IgnoreScenes;

		public RegularHttpRequest()
		{
		}

		private bool DisabledScene { get; set; }
		private bool Sleeping { get; set; }
		private bool Requesting { get; set; }
		public bool ResumeRequest { get; set; }

		private float ElapsedTime { get; set; }

		private float IntervalTime { get; set; }

		public bool Enabled
		{
			get { return !DisabledScene && !Sleeping; }
		}

		override protected void initialize()
		{
			setValidScene();
		}

		void OnLevelWasLoaded(int level)
		{
			setValidScene();
		}

		private bool canAbleRequest()
		{
			// With the default interval of 0 nothing is sent; with an interval of 30, for example,
			// the call fires on the first frame where elapsed time exceeds 30.
			return !Requesting && ElapsedTime > IntervalTime && IntervalTime > 0;
		}

		private void reset()
		{
			Requesting = false;
			ElapsedTime = 0.0f;
		}

		void Update()
		{
			if(Enabled)
			{
				// Time keeps accumulating while a request is in flight, but canAbleRequest holds
				// back a new call until reset runs.
				ElapsedTime += UnityEngine.Time.deltaTime;
				if(canAbleRequest())
				{
					Requesting = true;
					Logger.info("<color=green>RequestHelper.keepAlive:" + string.Format("{0}" , ElapsedTime) + "</color>");
					RequestHelper.keepAlive(this);
				}
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if (!pauseStatus)
			{
				Logger.info("Resume to KeepAlive:" + ElapsedTime.ToString());
				// Fires on unpause regardless of Enabled or the interval; a request already in
				// flight is not sent twice.
				if (ResumeRequest && !Requesting) {
					Requesting = true;
					RequestHelper.keepAlive(this);
				}
			}
		}

		#region KeepAliveListener.IEventListener

		public void onKeepAlive()
		{
			this.reset();
			Logger.info("[RegularHttpRequest] Success KeepAlive");
		}

		public void onKeepAliveFailed(int errorCode)
		{
			this.reset();
			Logger.info("[RegularHttpRequest] Failed KeepAlive");
		}

		#endregion KeepAliveListener.IEventListener


		/// <summary>
		/// リクエストの間隔設定
		/// </summary>
		public void setInterval(float interval)
		{
			this.ElapsedTime = 0.0f;
			this.IntervalTime = interval;
			Logger.info("<color=yellow>SetInterval to KeepAlive:" + interval.ToString() + "</color>");
		}

		/// <summary>
		/// 処理開始
		/// </summary>
		public void resume(bool resetTime = false)
		{
			this.Sleeping = false;
			if(resetTime)
			{
				ElapsedTime = 0;
				Logger.info("resume resetTime.");
			}
		}

		/// <summary>
		/// 現状処理を止める
		/// </summary>
		public void sleep()
		{
			this.Sleeping = true;
		}

		public void setResumeRequest(bool enable)
		{
			this.ResumeRequest = enable;
		}

	}
}
