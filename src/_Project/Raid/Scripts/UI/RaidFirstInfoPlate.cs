/*
 * Drives a raid info plate. It picks an icon from raidStatus whenever RaidMenuData's update flag
 * is false. It also counts sec down once per elapsed second and shows it as hh:mm:ss. On reaching
 * zero it clears the display, resets menu flags, destroys the detail monster and hides the
 * warning, once.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidFirstInfoPlate : MonoBehaviour
	{
		float intervalTime = 0f;
		bool timerExpired = false;

		GameObject obj;

		[SerializeField]
		public long sec = 100;
		NumberOfSprites RestTitmer;

		[SerializeField]
		public long raidStatus = 0;
		[SerializeField]
		public long RaidAliveStatus = 0;

		RaidMenuData _raidmenuData;

		UISprite infoLabel;

		void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			obj = gameObject;
			RestTitmer = obj.transform.FindChild("RestTitmer").GetComponent<NumberOfSprites>();
			infoLabel = obj.transform.FindChild("ReliefMark").GetComponent<UISprite>();
		}

		// Use this for initialization
		void Start()
		{
		}

		private void SetInfo()
		{
			// Status 1, and any value other than 2 or 3, shows icon_self.
			switch (raidStatus)
			{
				case 1:
					infoLabel.spriteName = "icon_self";
					break;
				case 2:
					infoLabel.spriteName = "icon_rescue";
					break;
				case 3:
					infoLabel.spriteName = "icon_enter";
					break;
				default:
					infoLabel.spriteName = "icon_self";
					break;
			}
		}

		// Update is called once per frame
		void Update()
		{
			// Setting the flag true makes this a one-shot: SetInfo runs again only after something
			// else clears it.
			if (_raidmenuData.RaidChallengeInfoUpdateFlag == false)
			{
				_raidmenuData.RaidChallengeInfoUpdateFlag = true;
				SetInfo();
			}

			intervalTime += Time.deltaTime;
			// Resetting to zero drops any overshoot past one second, so each tick takes at least a
			// second.
			if (1.0f <= intervalTime)
			{
				RaidTimer();
				intervalTime = 0f;
			}

		}

		public void RaidTimer()
		{
			// Decrementing first means sec = 1 goes straight to the expiry branch.
			sec--;
			if (0 < sec)
			{
				System.TimeSpan ts = new System.TimeSpan(0, 0, (int)sec);
				// Days fold into hours, so 90061 seconds shows as "25:01:01".
				long hour = ts.Days * 24 + ts.Hours;
				long minute = ts.Minutes;
				long second = ts.Seconds;
				string hms = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
				RestTitmer.text = hms;
				// Clearing the flag lets expiry cleanup run again if sec is raised later.
				timerExpired = false;
			}
			else if (!timerExpired)
			{
				timerExpired = true;
				RestTitmer.text = string.Empty;
				_raidmenuData.SetMaskDisp(false);
				_raidmenuData.ShowBossFlag = false;
				_raidmenuData.AttackListUpdateFlag = false;

				if (_raidmenuData.DetaileMonsterObj != null)
				{
					Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
					_raidmenuData.DetaileMonsterObj = null;
				}

				SceneRaidMenu sc = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
				sc.WarningDisp(false, "WarningRaidMenuFirstChallenge", string.Empty);
			}
		}
	}
}
