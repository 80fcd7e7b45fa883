/*
 * Fills a raid result panel with the boss name, level, requester name, maximum and current HP, an
 * escaped notice and an HP bar. Awake caches the notice label and the gauge sprite from named
 * children, and Start, which Unity runs after Awake, writes the other labels and then calls
 * SetGaugeBar. Every value is written once, and Update does nothing.
 */
using UnityEngine;

namespace Pluto
{
	namespace Raid
	{
		/// <summary>
		/// 戦闘結果画面のレイドボス情報表示用スクリプト.
		/// </summary>
		public class RainMenuResultInfoPlate : MonoBehaviour
		{
			private GameObject obj;

			// 逃走しましたフォント.
			private UILabel RestTimeFont;
			public Font otherFont;

			// HPゲージ画像.
			private UISprite Gauge;

			/// <summary>
			/// If a named child is missing, Find returns null and the GetComponent call throws, so
			/// Start and SetGaugeBar would then fail.
			/// </summary>
			void Awake()
			{
				// ゲームオブジェクトの取得.
				obj = gameObject;

				// 逃走しましたフォント.
				RestTimeFont = obj.transform.Find("RestTimeFont").GetComponent<UILabel>();

				// HPゲージ画像.
				Gauge = obj.transform.Find("GaugeBar").GetComponent<UISprite>();
			}

			void SetGaugeBar()
			{
				// HPゲージ設定.
				long hpMax = 300;
				long hp = 0;
				// Multiplying before dividing keeps integer precision: hp 0 of 300 gives width 0,
				// while hp 150 would give 310 * 150 / 300 = 155.
				long width = 310 * hp / hpMax;
				UIRect Rect = Gauge.GetComponent<UIRect>();
				Vector3 localPosition = Rect.transform.localPosition;
				// The local position saved before SetRect is written back afterwards, so only the
				// bar's size changes.
				Rect.SetRect(0, 0, width, 16);
				Rect.transform.localPosition = localPosition;
			}

			// Use this for initialization
			void Start()
			{
				// ボスの名前フォント取得.
				UILabel BossNameFont = obj.transform.Find("BossNameFont").GetComponent<UILabel>();
				BossNameFont.text = "八岐大蛇";

				// ボスのレベルフォント取得.
				UILabel BossLevelFont = obj.transform.Find("BossLevelFont").GetComponent<UILabel>();
				long BossLevel = 99;
				BossLevelFont.text = ("Lv." + BossLevel.ToString());

				// 救援者名のフォント取得.
				UILabel SummonPlayerFont = obj.transform.Find("SummonPlayerFont").GetComponent<UILabel>();
				SummonPlayerFont.text = "浪速のモーツァルト";

				// ボスのHPのフォント取得.
				UILabel HPBaseFont = obj.transform.Find("HPBaseFont").GetComponent<UILabel>();
				long hpMax = 3988;
				HPBaseFont.text = hpMax.ToString();

				// ボスの現在のHPのフォント取得.
				UILabel HPNowFont = obj.transform.Find("HPNowFont").GetComponent<UILabel>();
				long HP = 0;
				HPNowFont.text = HP.ToString();

				// 表示期限終了.
				RestTimeFont.trueTypeFont = otherFont;
				RestTimeFont.fontSize = 20;
				// The bracket tags are NGUI colour markup, and [-] ends the colour after the text.
				RestTimeFont.text = "[66ffff]" + "逃走しました" + "[-]";

				// HPゲージ設定.
				SetGaugeBar();
			}

			void Update()
			{
			}
		}
	}
}
