/*
 * Fills the boss info panel with fixed name, level, summoner and HP values, and sizes the HP gauge
 * in proportion. Update accumulates frame time and calls RaidTimer about once per second.
 * RaidTimer counts the 70 seconds set in Awake down on the RestTimeFont label.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidChallengeBossInfo : MonoBehaviour
	{
		GameObject obj;

		float intervalTime = 0f;
		UILabel RestTimeFont;
		int second;

		UISprite Gauge;

		public Font otherFont;

		void Awake()
		{
			obj = gameObject;

			RestTimeFont = obj.transform.Find("RestTimeFont").GetComponent<UILabel>();
			Gauge = obj.transform.Find("GaugeBar").GetComponent<UISprite>();

			second = 70;
		}

		// Use this for initialization
		void Start()
		{
			BossInfo();
		}

		// Update is called once per frame
		void Update()
		{
			intervalTime += Time.deltaTime;
			// Resetting to zero rather than subtracting 1 drops the leftover fraction, so each
			// tick is slightly longer than a second.
			if (1.0f <= intervalTime)
			{
				RaidTimer();
				intervalTime = 0f;
			}
		}

		private void SetGaugeBar()
		{
			long base_hp = 3988;
			long now_hp = 1192;

			// Integer arithmetic: 310 × 1192 / 3988 = 92 local units of a 310-wide bar.
			long viewWidth = 310 * now_hp / base_hp;

			UIRect gauge = Gauge.GetComponent<UIRect>();
			Vector3 basePos = gauge.transform.localPosition;

			// SetRect can move the widget, so the saved position is restored afterwards.
			gauge.SetRect(0f, 0f, viewWidth, 16);

			gauge.transform.localPosition = basePos;
		}

		private void BossInfo()
		{
			UILabel bossName = obj.transform.Find("BossNameFont").GetComponent<UILabel>();
			bossName.text = "八岐大蛇";

			UILabel bossLevel = obj.transform.Find("BossLevelFont").GetComponent<UILabel>();
			long lv = 99;
			bossLevel.text = "Lv." + lv.ToString();

			UILabel bossSummoner = obj.transform.Find("SummonPlayerFont").GetComponent<UILabel>();
			bossSummoner.text = "浪速のモーツァルト";

			UILabel baseHP = obj.transform.Find("HPBaseFont").GetComponent<UILabel>();
			long base_hp = 3988;
			baseHP.text = base_hp.ToString();

			UILabel nowHP = obj.transform.Find("HPNowFont").GetComponent<UILabel>();
			long now_hp = 1192;
			nowHP.text = now_hp.ToString();

			SetGaugeBar();
		}

		public void RaidTimer()
		{
			// Decrements before display, so the first tick shows 69 as "00:01:09".
			second--;
			if (0 < second)
			{
				System.TimeSpan ts = new System.TimeSpan(0, 0, second);
				string hms = ts.ToString();
				RestTimeFont.text = hms.ToString();
			}
			else
			{
				// At zero and every later tick, it switches to otherFont and shows a colour-tagged
				// message instead of the time.
				RestTimeFont.trueTypeFont =otherFont;
				RestTimeFont.fontSize = 20;
				RestTimeFont.text = "[66ffff]逃走しました[-]";
			}
		}
	}
}
