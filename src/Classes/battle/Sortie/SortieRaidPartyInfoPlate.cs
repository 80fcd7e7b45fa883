/*
 * Fills in the raid info plate once. Awake finds SortieData and raises InfoUpdateFlag, and Start
 * caches the base width and height of RaidBg plus the starting positions of the level label and
 * ticket mark. The first Update then calls ShowInformation, which reads the current raid work from
 * GameData and toggles the event ribbon. It also writes the boss name and level, widens the
 * background and shifts the level and ticket marks to fit the name, and shows either the
 * full-attack or the normal ticket mark. Because the layout is computed from the cached base
 * values, running it again would not stack the offsets.
 */
namespace Pluto.Sortie {
	using UnityEngine;
	using Pluto;

	public class SortieRaidPartyInfoPlate : MonoBehaviour {
		private SortieData _sortieData;
		private GameObject obj;							// 自オブジェクト
		/// <summary>
		/// Width in UI units given to each character of the boss name.
		/// </summary>
		private int fontSize = 24;						// フォントサイズ
		private int widthRaidBg;						// RaidBgの横
		private int heightRaidBg;						// RaidBgの縦
		private Vector3 LevelPosition;					// Levelの座標
		private Vector3 TicketPosition;					// TicketMarkの座標

		private bool InfoUpdateFlag;

		void Awake()
		{
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();

			obj = this.gameObject;
			InfoUpdateFlag = true;
		}

		void Start()
		{
			UISprite widget = obj.transform.FindChild("RaidBg").GetComponent<UISprite>();
			UIWidget bgWidget = widget.GetComponent<UIWidget>();
			widthRaidBg = bgWidget.width;
			heightRaidBg = bgWidget.height;

			var label = obj.transform.FindChild("RaidMonsterLevelFont").GetComponent<UILabel>();
			LevelPosition = label.transform.localPosition;

			var ticket = obj.transform.FindChild("RaidInfoMarkBgNormal").GetComponent<UISprite>();
			TicketPosition = ticket.transform.localPosition;
		}

		void Update()
		{
			// Start runs before the first Update, so the cached base sizes are ready when
			// ShowInformation uses them.
			if(InfoUpdateFlag)
			{
				InfoUpdateFlag = false;
				ShowInformation();
			}
		}

		/*
		 * レイド情報を表示する
		 */
		private void ShowInformation(){
			GameData.RaidWork work = Director.GameData.GetRaidWork();		// データ取得
			GameHelper.Log("<color=yellow>Select RaidID:"+work.RaidID+"</color>");

			// ボーナス開催中か？
			var EventRibbonIcon = transform.FindChild("RibbonIcon").gameObject;
			var EventBonusFont = transform.FindChild("RibbonFont").gameObject;
			var EventRibbonFont = EventBonusFont.GetComponent<UILabel>();
			var getScoreRandmess = false;
			
			// The ribbon is shown only when raid event info exists and the score event passes
			// QuestEventOpenCheck. The else branch always hides it, since getScoreRandmess is
			// still false there.
			if(_sortieData.EventInfoRaid.Count > 0)	// _ev_029 フリスパイベント対応
			{
				if(_sortieData.QuestEventOpenCheck(_sortieData.EventInfoRaidGetScore))
				{
					getScoreRandmess = true;
					EventRibbonFont.text = Localized.Text(_sortieData.EventInfoRaidGetScore.Object1);
				}
				
				if(getScoreRandmess)	// (_ev_026)
				{
					EventBonusFont.SetActive(true);
					EventRibbonIcon.SetActive(true);
				}
				else
				{
					EventBonusFont.SetActive(false);
					EventRibbonIcon.SetActive(false);
				}
			}
			else
			{
				if(getScoreRandmess)	// (_ev_026)
				{
					EventBonusFont.SetActive(true);
					EventRibbonIcon.SetActive(true);
				}
				else
				{
					EventBonusFont.SetActive(false);
					EventRibbonIcon.SetActive(false);
				}
			}
			
			var bossName = work.BossName;											// ボス名
			// Example with the 24-unit font size: a 5-character name gives a label width of 120.
			// The background grows by 4 × 24 = 96, and the level and ticket marks move 96 units
			// right. A one-character or empty name leaves the background and marks at their base
			// values.
			int charNum = bossName.Length;
			int addMonsterName = charNum -1;
			
			// Boss名設定
			var fieldName = obj.transform.FindChild("RaidMonsterNameFont").GetComponent<UILabel>();
			fieldName.text = bossName;
			
			// 文字数でBGを調整する
			var fieldNameBg = obj.transform.FindChild("RaidMonsterNameFont").GetComponent<UIWidget>();
			fieldNameBg.width = charNum * fontSize;
			
			if( 1 < charNum)
			{
				var bgImg = obj.transform.FindChild("RaidBg").GetComponent<UISprite>();
				var bgImgSize = bgImg.GetComponent<UIRect>();

				// 大きさ調整
				Vector3 bgImgPos = bgImgSize.transform.localPosition;
				bgImgSize.SetRect(0, 0, widthRaidBg + (addMonsterName * fontSize), heightRaidBg);	// bgの大きさ
				bgImgSize.transform.localPosition = bgImgPos;
				
				// Level等の位置調整
				var lvInfo = obj.transform.FindChild("RaidMonsterLevelFont").GetComponent<UILabel>();
				Vector3 pos = LevelPosition;
				pos.x = LevelPosition.x + (addMonsterName * fontSize);
				lvInfo.transform.localPosition = pos;
				var ticketInfoNormal = obj.transform.FindChild("RaidInfoMarkBgNormal").gameObject;
				var ticketInfoFull = obj.transform.FindChild("RaidInfoMarkBgFull").gameObject;
				// The normal and full ticket marks share the same shifted position, so either one
				// lines up with the name.
				pos = TicketPosition;
				pos.x = TicketPosition.x + (addMonsterName * fontSize);
				ticketInfoNormal.transform.localPosition = pos;
				ticketInfoFull.transform.localPosition = pos;
				
			}
			
			// Level設定
			var levelInfo = obj.transform.FindChild("RaidMonsterLevelFont").GetComponent<UILabel>();
			levelInfo.text = "Lv."+work.BossLevel;
			
			// /*■■■ 全力駆除 表示 ■■■*/
			if(work.IsFullAttack)
			{
				// Full attack shows only the full mark. On a first raid, its count label reads "3"
				// followed by the localized RD_06 text.
				var bonusTicketIcon = obj.transform.FindChild("RaidInfoMarkBgNormal").gameObject;
				bonusTicketIcon.SetActive(false);
				
				var fullChargeTicketIcon = obj.transform.FindChild("RaidInfoMarkBgFull").gameObject;
				fullChargeTicketIcon.SetActive(true);
				
				if(work.IsFirstRaid)
				{
					var ticketInfo = fullChargeTicketIcon.transform.FindChild("ticketNumFont").GetComponent<UILabel>();
					ticketInfo.text = "3"+Localized.Text("RD_06");
				}
			}
			else
			{
				var bonusTicketIcon = obj.transform.FindChild("RaidInfoMarkBgNormal").gameObject;
				bonusTicketIcon.SetActive(true);
				
				var fullChargeTicketIcon = obj.transform.FindChild("RaidInfoMarkBgFull").gameObject;
				fullChargeTicketIcon.SetActive(false);
				
				// On a first raid, the normal mark's count label reads "0" followed by the same
				// text. On later raids, the label keeps whatever it already held.
				if(work.IsFirstRaid)
				{
					var ticketInfo = bonusTicketIcon.transform.FindChild("ticketNumFont").GetComponent<UILabel>();
					ticketInfo.text = "0"+Localized.Text("RD_06");
				}
			}
		}
	}
}
