/*
 * Fills the selected-quest info panel with the stage name, zero-padded stage number, recommended
 * rank icon, stamina and wave counts, difficulty badge, raid ticket cost and event ribbon, all
 * read from the shared SortieData object found by name at Start. Update polls that object's update
 * flag each frame, clears it and then rebuilds the panel, so the panel is redrawn once per raised
 * flag. SetParameter finds its child widgets by fixed path names, so a renamed child stops the
 * rebuild. The ticket layout runs before the ribbon section because the no-event branch only
 * shifts the ticket frame if the ticket block activated it.
 */
using UnityEngine;
using Pluto;

namespace Pluto
{
	namespace Sortie {
		// 選択クエスト情報クラス
		public class PartySelStageInfo : MonoBehaviour {
			
			// 内部データのクラス
			private SortieData _sortieData;
			/// <summary>
			/// Ticket widgets set in the inspector; the frame is only switched on for open raids
			/// whose stage costs stamina.
			/// </summary>
			public UISprite m_TicketFrame;
			public UILabel m_TicketCnt;
			public UILabel m_TicketUnit;
			public GameObject m_TicketGet;

			/// <summary>
			/// These three tables are indexed by StageDifficulty-1, so difficulty must be 1 to 3;
			/// for example, difficulty 2 reads the second entry of each table.
			/// </summary>
			private string[] _diffFont = {
				"QU_07", "QU_08", "QU_09"
			};
			private int[] _diffSize = {
				64, 64, 64
			};
			private float[] _diffPosX = {
				-260.0f, -260.0f, -260.0f
			};
			
			// Use this for initialization
			void Start()
			{
				// Looked up once here; Update does nothing until this is assigned.
				_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			}

			// ステージ、クエスト情報のセット
			private void SetParameter()
			{
				//----------
				//ステージ名
				GameObject label = transform.FindChild("StageNameFont").gameObject;
				UILabel nameFont = label.GetComponent<UILabel>();

				// ローカライズ対応
				nameFont.text = Localized.Text(_sortieData.SelectStageProg.AreaName).Replace("\n", string.Empty);

				// ステージ番号
				label = transform.FindChild("StageNumFont").gameObject;
				nameFont = label.GetComponent<UILabel>();
				// StageId is a string parsed to int and padded to three digits, e.g. "7" becomes
				// "007"; a non-numeric id makes int.Parse throw.
				nameFont.text = string.Format("{0:D3}", int.Parse(_sortieData.SelectStageProg.StageId));

				//--------------------
				//推奨編成レベルの計算

				GameObject level = transform.FindChild("LevelFont").gameObject;
				UISprite levelSpr = level.GetComponent<UISprite>();
				
				if (levelSpr != null)
				{
					levelSpr.spriteName = GameHelper.GetRankIconName((int)_sortieData.SelectStageProg.StageRecommendedPartyRank);
					
					UIWidget widget = levelSpr.GetComponent<UIWidget>();
					if(widget != null)
					{
						// The widget is resized to the sprite's own atlas size, so rank icons of
						// different sizes are not stretched.
						UISpriteData data = levelSpr.atlas.GetSprite(levelSpr.spriteName);
						widget.width = data.width;
						widget.height = data.height;
					}
				}


				//--------------
				//スタミナの数値
				GameObject numFontObj = transform.FindChild("StaminaNumFont/NguiNumberPrefab").gameObject;
				NguiSimpleNumber nguiNum = numFontObj.GetComponent<NguiSimpleNumber>();
				// When the normal and campaign stamina costs differ, the campaign cost is shown.
				if (_sortieData.SelectStageProg.StageStamina == _sortieData.SelectStageProg.CampaignStageStamina)
				{
					nguiNum.Value = (int)_sortieData.SelectStageProg.StageStamina;
				}
				else
				{
					nguiNum.Value = (int)_sortieData.SelectStageProg.CampaignStageStamina;
				}

				numFontObj = transform.FindChild("WaveNumFont/NguiNumberPrefab").gameObject;
				nguiNum = numFontObj.GetComponent<NguiSimpleNumber>();
				nguiNum.Value = (int)_sortieData.SelectStageProg.StageWaveNum;



				//--------
				//難易度
				{
					GameObject bg = transform.FindChild("DiffBg").gameObject;
					UISprite sprite = bg.GetComponent<UISprite>();
					UIWidget widget = sprite.GetComponent<UIWidget>();

					// Badge width and x position come from the difficulty tables.
					widget.width = _diffSize[_sortieData.SelectStageProg.StageDifficulty-1];

					Vector3 pos = bg.transform.localPosition;
					pos.x = _diffPosX[_sortieData.SelectStageProg.StageDifficulty-1];
					bg.transform.localPosition = pos;

					GameObject obj = transform.FindChild("DiffFont").gameObject;
					UILabel label2 = obj.GetComponent<UILabel>();
					UILocalize local = obj.GetComponent<UILocalize>();
					local.key = _diffFont[_sortieData.SelectStageProg.StageDifficulty-1];
					// The value is set from the key right away, so the label shows the new
					// difficulty text in this same call.
					local.value = Localized.Text(local.key);
					pos = obj.transform.localPosition;
					pos.x = _diffPosX[_sortieData.SelectStageProg.StageDifficulty-1];
					obj.transform.localPosition = pos;
				}

				// If this condition fails, the ticket frame is not deactivated here and keeps
				// whatever active state it had.
				if( _sortieData.OpenRaidFlag == true && (int)_sortieData.SelectStageProg.StageStamina > 0)
				{
					//お札表示
					m_TicketFrame.gameObject.SetActive( true );
					// Tickets needed are stamina divided by five, rounded up: 12 stamina gives
					// 2.4, so 3 tickets; 10 gives exactly 2.
					int need_item = Mathf.CeilToInt(_sortieData.SelectStageProg.StageStamina / 5f);
					m_TicketCnt.text = need_item.ToString();
					int cnt_pos_x = 78;
					// A count of two or more digits widens the frame to 230 and moves the count
					// left by half its width around x 78; a 40-wide count lands at x 58.
					if( need_item.ToString().Length >= 2 )
					{
						m_TicketFrame.width = 230;
						m_TicketFrame.height = 61;
						Vector3 ppos = m_TicketCnt.transform.localPosition;
						ppos.x = cnt_pos_x - m_TicketCnt.localSize.x / 2f;
						m_TicketCnt.transform.localPosition = ppos;
					}
					else
					{
						m_TicketFrame.width = 210;
						m_TicketFrame.height = 61;
						Vector3 ppos = m_TicketCnt.transform.localPosition;
						ppos.x = cnt_pos_x;
						m_TicketCnt.transform.localPosition = ppos;
					}
					Vector3 unit_pos = m_TicketUnit.transform.localPosition;
					// The unit label sits one count-width along, and the get marker sits 8 units
					// past the unit label's width.
					unit_pos.x = m_TicketCnt.localSize.x;
					m_TicketUnit.transform.localPosition = unit_pos;
					Vector3 get_pos = m_TicketGet.transform.localPosition;
					get_pos.x = m_TicketUnit.localSize.x + 8;
					m_TicketGet.transform.localPosition = get_pos;
				}
				// イベント情報はあるか？
				if (_sortieData.EventInfoQuest.Count > 0)
				{
					bool open_flag = false;
					//----------
					//特別ドロップ名
					label = transform.FindChild("RibbonFont").gameObject;
					nameFont = label.GetComponent<UILabel>();

					// The event types are checked in this fixed order, and only the first open one
					// supplies the ribbon text.
					if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestCostStamina) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestCostStamina.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestDrop) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestDrop.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestBonusWave) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestBonusWave.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestGetCoin) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestGetCoin.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestGetExp) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestGetExp.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestGetScore) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestGetScore.Object1);
					}
					else if (_sortieData.QuestEventOpenCheck(_sortieData.EventInfoQuestTreasure) == true)
					{
						open_flag = true;
						nameFont.text = Localized.Text(_sortieData.EventInfoQuestTreasure.Object1);
					}

					// Ribbon text and icon are shown or hidden together.
					if (open_flag == true)
					{
						label.SetActive(true);
						
						label = transform.FindChild("RibbonIcon").gameObject;
						label.SetActive(true);
					}
					else
					{
						label.SetActive(false);

						label = transform.FindChild("RibbonIcon").gameObject;
						label.SetActive(false);
					}
				}
				else
				{
					// With no event info, the ribbon is hidden and an active ticket frame moves to
					// x -432 into the freed space.
					GameObject label_icon = transform.FindChild("RibbonIcon").gameObject;
					label_icon.SetActive(false);
					GameObject label_num = transform.FindChild("RibbonFont").gameObject;
					label_num.SetActive(false);

					// お札があった場合ずらす
					if (m_TicketFrame.gameObject.activeSelf == true) {
						Vector3 ppos = m_TicketFrame.transform.localPosition;
						ppos.x = -432;
						m_TicketFrame.transform.localPosition = ppos;
					}
				}
			}

			// 毎フレーム呼ばれます
			void Update()
			{
				if (_sortieData != null)
				{
					if (_sortieData.PartyStageInfoUpdateFlag == true)
					{
						// The flag is cleared before rebuilding, so raising it again during
						// SetParameter causes one more rebuild on the next frame.
						_sortieData.PartyStageInfoUpdateFlag = false;
						SetParameter();
					}
				}
			}
			
		} // class PartySelStageInfo
	} // namespace Sortie
}// namespace Pluto
