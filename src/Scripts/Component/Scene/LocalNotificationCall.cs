/*
 * Schedules an Android local notification when the app is paused, and stops it when the app
 * resumes. A single static plugin object is shared by all instances. It is created on first use by
 * NotificationMessage and released by StopService.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// Notification.
	/// </summary>
	public class LocalNotificationCall : MonoBehaviour
	{
		/// <summary>
		/// This field is static, so it survives scene loads. Awake in any new instance stops a
		/// service still left from before.
		/// </summary>
		private static AndroidJavaObject	m_plugin = null;


		public void Awake()
		{
			this.ResetService();
		}
		
		private void Start ()
		{
		}
		
		private void Update ()
		{	
		}
		
		public static void NotificationMessage(string message,float sec)
		{
			if(m_plugin == null)
			{
				m_plugin = new AndroidJavaObject("info.velnevio.notify.Notify");
			}
	
			m_plugin.Call("startService",AppInfo.GetPackageName(),message,message,message,sec);
		}


		private void ResetService()
		{
			if( m_plugin != null)
			{
				this.StopService();
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if(pauseStatus)
			{
                if (Director.GameData.StaminaNotify && Director.IsLoggedIn)
                {
                    gv.User gUser = UniqueComponent<gv>.Instance.My;
                    // The time left until stamina recovery, in seconds. The cast truncates, so
                    // 299.9 seconds becomes 299.
                    System.TimeSpan mrt = gUser.RecoveryTime - NxDateTime.TaipeiNow();
                    int sec = (int)mrt.TotalSeconds;
                    
                    GameHelper.Log("Notification time = " + sec + " second(s).");

                    // A notification is sent only if at least 300 seconds remain. With recovery 10
                    // minutes away, sec is 600 and it is sent; with 4 minutes left, sec is 240 and
                    // nothing is sent.
                    if (sec >= 300)
                    {
                        NotificationMessage(Localized.Text("UI_Notify"), sec);
                    }
                }
			}
			else
			{
				// On resume the pending service is stopped and the plugin is cleared, so the next
				// pause creates a new one.
				this.StopService();
			}
		}
		
		private void StopService()
		{
			if( m_plugin != null)
			{
				m_plugin.Call("stopService");
				m_plugin = null;
			}
		}
	}
}
