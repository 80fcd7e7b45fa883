/*
 * Drives one area poster in the quest menu carousel. SetData fills the name, ribbon, bingo
 * percentages, event time and count, and an optional area animation from a UseData. Then, on
 * enable and in Update, _StateMain turns the distance between this poster's world x and the focus
 * x into 0–1 factors. Those factors set the animation frame, banner and poster scale, shadow
 * alpha, part positions and render depth. OnClick reports to QuestMenu only when the poster sits
 * at the focus position. The tween and effect methods add selection motion and "new" or unlock
 * effects, loading the effects from the scene's QuestBundleLoad cache.
 */
using UnityEngine;
using System;

/// <summary>
/// エリアのデータ
/// </summary>
public class QuestAreaData : QuestTweenBase
{
	/**インスペクタからの登録するパス**/
	public GameObject m_icon_ticket;
	public UISprite m_icon_ribbon;
	public UILabel m_label_ribbon;
	public UILabel m_label_areaName;
	public UISprite m_sprite_shadow;
	public UISprite m_event_shadow;
	public UISprite m_event_bottom_shadow;
	public UILabel m_time_localize;
	public UILabel[] m_labelAct;
	public GameObject m_iconAct;
	public UISprite m_raidShadow;
	public UISprite m_raidBottomShadow;
	public UILabel[] m_label_bingo_achieve;
	public GameObject m_icon_cnt_time;
	public UILabel m_label_area_time;
	public UILabel m_label_area_cnt;
	public UIPanel[]	m_UIPanels;//描画順位を変更する、ポスターパネル

	/// <summary>
	/// Area animation built in SetData; stays null when the data has no cache or no "SSA" resource,
	/// so every user checks for null.
	/// </summary>
	private Script_SpriteStudio_PartsRoot m_ssa;
	/// <summary>
	/// Root of the "new" effect; the effect's exit callback replaces it with a looping copy.
	/// </summary>
	private GameObject m_NewSSA;
	public GameObject m_poster_frame;
	public GameObject m_poster_banner;
	public GameObject m_ssaPanel;
	public GameObject m_eventTime;
	public GameObject m_eventCnt;

	/**定数**/
	private float AREA_SPACE = 210;
	/// <summary>
	/// Both this and AREA_SPACE are multiplied by QuestMenu's lossyScale in SetData to turn them
	/// into world units, so each further SetData call scales them again.
	/// </summary>
	private float FORCUS_POSX = -62;
	/// <summary>
	/// Added, times the depth factor, to each default render queue, so the focused poster draws up
	/// to 2000 above its neighbours.
	/// </summary>
	private int MAX_DEPTH = 2000;
	/// <summary>
	/// Shadow alpha when the poster is farthest from focus (factor 0).
	/// </summary>
	private float MIN_COLOR = 0.5f;
	/// <summary>
	/// Multiplies only the y scale of the frame and shadow; at 1.0 they scale evenly.
	/// </summary>
	private float m_poster_campaignSize = 1.0f;

	/**ステータス**/
	private int m_areaNo;
	private int m_areaID;
	private QuestMenu _questMenu;

	/// <summary>
	/// Empty means the area has no timed event, which turns off both IsTimeOut and the countdown;
	/// otherwise it is parsed with DateTime.Parse on every check.
	/// </summary>
	private string m_eventEndTime = string.Empty;

	/// <summary>
	/// Read by OnClick: 0 makes the click report -2. SetAreaTimeCnt treats -1 as "no count" and
	/// hides the count display.
	/// </summary>
	private int m_eventCount;

	/// <summary>
	/// Set by SetBingoAchieve and read by SetCampaign, so SetData must call them in that order.
	/// </summary>
	private bool m_bingoAchiveView;

	public Vector3 m_ScrollCenter;

	/// <summary>
	/// Render queues captured in Awake; UpdateDepth always offsets from these, so repeated calls do
	/// not accumulate.
	/// </summary>
	private int[]	m_UIPanelDefaultDepth;
	private int		m_ssaPanelDefaultDepth;

	/// <summary>
	/// Its size is scaled with the poster so the touch area matches the visible poster.
	/// </summary>
	private BoxCollider touchCollider;
	private Vector3		touchDefaltSize;

	public QuestPosterSort	m_posterSort;
	private QuestBundleLoad		m_questBundle;

	const float NOT_CAMPAIGN_FRAME_SIZE_H = 0.95f;
	const float NOT_CAMPAIGN_BANNER_Y = -140.0f;
	const float NOT_CAMPAIGN_NAME_Y = 16.0f;
	const float SSA_SCALE = 0.65f;
	/// <summary>
	/// Poster scale runs from this value at factor 0 up to 0.80 at full focus.
	/// </summary>
	const float POSTER_MIN_SCALE = 0.64f;

	/// <summary>
	/// 終了時間が来たかどうか
	/// </summary>
	private bool IsTimeOut {
		// True once the remaining time has no positive day, hour, minute or second part, so both a
		// past end time and under one second left count as timed out (e.g. 0d 0h 0m 0.4s gives
		// true).
		get {
			if(m_eventEndTime == string.Empty)
				return false;
			
			// Compares against the game's server time.
			System.DateTime now = UniqueComponent<gv>.Instance.Now.ServerTime;
			System.DateTime endtime = System.DateTime.Parse(m_eventEndTime);
			
			System.TimeSpan ts = endtime - now;
			
			if(ts.Days > 0)
				return false;
			if(ts.Hours > 0)
				return false;
			if(ts.Minutes > 0)
				return false;
			if(ts.Seconds > 0)	//秒はないか
				return false;
			
			return true;
		}
	}

	//----------------------------------------------------
	// 初期化


	private void Awake()
	{
		// Looks the loader up by absolute scene path; this throws if that object is absent.
		m_questBundle = transform.Find("/QuestMenu/BundleLoader/UIQuestBundle").GetComponent<QuestBundleLoad>();

		// Runs the base class Start here so its setup is in place before OnEnable first calls
		// _StateMain.
		base.Start();

		// Record each panel's starting render queue, by index, for UpdateDepth.
		m_UIPanelDefaultDepth = new int[m_UIPanels.Length];
		int cnt = 0;
		foreach (var v in m_UIPanels) {
			m_UIPanelDefaultDepth[cnt] = v.startingRenderQueue;
			cnt++;
		}
		// The animation panel's draw offset is recorded the same way.
		Script_SpriteStudio_DrawManagerView draw = m_ssaPanel.GetComponent<Script_SpriteStudio_DrawManagerView>();
		m_ssaPanelDefaultDepth = draw.OffsetDrawQueue;
		touchCollider = GetComponent<BoxCollider>();
		touchDefaltSize = touchCollider.size;
	}

	private void OnEnable()
	{
		// Lays the poster out as soon as it is enabled. Before SetData runs, the spacing constants
		// are still in unscaled units.
		_StateMain();
	}

	/// <summary>
	/// ポスタークリック
	/// </summary>
	private void OnClick()
	{
		// Only the poster within 0.05 world units of the focus x reacts; clicks on side posters
		// are ignored.
		float range = Mathf.Abs(transform.position.x - FORCUS_POSX);
		if(range > 0.05f)
			return;

		GameHelper.Log("range" + range + "posx" + transform.position.x);

		// The count/time icon is active only for area types 10–19. Timeout is checked first (-1),
		// then an exhausted count (-2).
		if(m_icon_cnt_time.activeSelf) {
			if(IsTimeOut) {
				_questMenu.OnClickSelectArea(-1);
			} else if(m_eventCount == 0) {
				_questMenu.OnClickSelectArea(-2);
			} else {
				_questMenu.OnClickSelectArea(m_areaNo);
			}
		} else {
			_questMenu.OnClickSelectArea(m_areaNo);
		}
	}


	/// <summary>
	/// エリアの設定
	/// </summary>
	/// <param name="_pos">Position.</param>
	/// <param name="_data">Data.</param>
	public void SetData(QuestMenu _questmenu, Vector3 _pos, UseData _data)
	{
		AREA_SPACE *= _questmenu.transform.lossyScale.x;
		FORCUS_POSX *= _questmenu.transform.lossyScale.x;

		_questMenu = _questmenu;
		m_areaNo = _data.areaNo;
		m_areaID = _data.areaID;

		//ラベルの登録.
		string areaname = Localized.Text(_data.areaName).Replace("\n", string.Empty);
		m_label_areaName.text = areaname;

		SetTicket(_data.ticketFlg);
		//リボンアイコン
		SetBingoAchieve(_data.bingoAchieve, _data.areaType);

		SetCampaign(_data.SetCampaign, _data.areaType);

		SetAreaTimeCnt(_data.areaType, _data.lastTime, _data.lastCnt);

		// The area animation is optional and is added only when a cache holds an "SSA" GameObject.
		if(_data.cache != null) {
			GameObject res = _data.cache.GetResource("SSA", typeof(GameObject)) as GameObject;
			if(res != null) {
				SojournSSA obj = SojournSSA.Factory(res, m_ssaPanel, true);
				obj.transform.parent = m_ssaPanel.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				m_ssa = obj.SSRoot;
				m_ssa.transform.localScale = new Vector3(SSA_SCALE, SSA_SCALE, SSA_SCALE);
				
				// Moved to the UI layer so it renders with the rest of the poster.
				GameHelper.SetLayerToAllGameObjects(obj.SSRoot.gameObject, GameHelper.UILayer);
			}
		}
		
	}

	protected override void Update()
	{
		//カメラの移動以外でもスケールがずれるので
		//同じスケールならひとまとめでセットアップする
		if(_questMenu.transform.lossyScale == transform.lossyScale) {
			_StateMain();
		}

		//再生中　子供がいなかったら描画をOFFにする
		if(m_ssaPanel.transform.childCount == 0)
			m_ssaPanel.SetActive(false);
		else
			m_ssaPanel.SetActive(true);

		UpdateEventTimeCount();
	}
	

	/// <summary>
	/// チケットアイコン処理
	/// </summary>
	private void SetTicket(bool _flg)
	{
		m_icon_ticket.SetActive(_flg);
	}

	/// <summary>
	/// キャンペーン処理
	/// </summary>
	private void SetCampaign(string _text, int areaType)
	{
		float ypos = 0.0f;
		if(m_bingoAchiveView == false) {
			// Shifts the name 16 units down when bingo is hidden; this shift is applied only in
			// the campaign branch.
			ypos -= NOT_CAMPAIGN_NAME_Y;
		}

		// Empty campaign text shows the act label instead. Raid types 10–19 get one centred label.
		// Others get the label plus the area ID laid side by side and centred as a pair, e.g.
		// widths 80 and 40 place them at -60 and 20.
		if(_text == string.Empty) {
			m_iconAct.SetActive(true);
			//襲撃なら襲撃イベントと表示する。

			if(10 <= areaType && areaType < 20) {
				m_labelAct[0].text = Localized.Text("QU_17");
				Vector3 pos = Vector3.zero;
				pos.x = -m_labelAct[0].localSize.x/2;
				m_labelAct[0].transform.localPosition = pos;
				m_labelAct[1].gameObject.SetActive(false);
			}else {
				m_labelAct[0].text = Localized.Text("QU_16");
				m_labelAct[1].text = m_areaID.ToString();
				Vector3 pos = Vector3.zero;
				pos.x = -(m_labelAct[0].localSize.x+m_labelAct[1].localSize.x)/2;
				m_labelAct[0].transform.localPosition = pos;
				pos.x += m_labelAct[0].localSize.x;
				m_labelAct[1].transform.localPosition = pos;
			}

			m_icon_ribbon.gameObject.SetActive(false);
		} else {
			m_iconAct.SetActive(false);
			Vector3 bansec0 = m_label_areaName.transform.localPosition;
			m_label_areaName.transform.localPosition = new Vector3(m_label_areaName.transform.localPosition.x,
			                                                       bansec0.y+ypos,
			                                                       m_label_areaName.transform.localPosition.z);


			// The ribbon is widened to 1.24 times the label's width when narrower and is never
			// shrunk; a 100-wide label gives a 124-wide ribbon.
			m_label_ribbon.text = Localized.Text(_text);

			//ラベルの大きさに合わせてキャンペーンアイコンをリサイズする
			Vector2 size = m_label_ribbon.GetComponent<UILabel>().localSize * 1.24f;
			if(size.x > m_icon_ribbon.localSize.x) {
				m_icon_ribbon.SetDimensions((int)size.x, (int)m_icon_ribbon.localSize.y);
			}
		}
	}

	/// <summary>
	/// ビンゴアチーブ処理
	/// </summary>
	private void SetBingoAchieve(int[] _par, int areaType)
	{
		// For raid types, the parent of each of the first _par.Length labels is hidden.
		if(10 <= areaType && areaType < 20) {
			for(int i = 0; i < _par.Length; i++) {
				m_label_bingo_achieve[i].transform.parent.gameObject.SetActive(false);
			}
			m_bingoAchiveView = false;
			return;
		}
		// m_label_bingo_achieve needs at least _par.Length entries.
		for(int i = 0; i < _par.Length; i++) {
			m_label_bingo_achieve[i].text = _par[i].ToString() + "%";
			// Only exactly 100 turns yellow; other values keep whatever colour the label already
			// had.
			if(_par[i] == 100) {
				m_label_bingo_achieve[i].color = new Color(1.0f, 1.0f, 0.0f);
			}
		}
		m_bingoAchiveView = true;
	}


	/// <summary>
	/// エリアに関わる時間とカウントを表示する処理
	/// </summary>
	/// <param name="areaType">Area type.</param>
	private void SetAreaTimeCnt(int areaType, string _time, int _cnt)
	{
		// Non-raid areas hide the icon and leave m_eventEndTime empty.
		if(areaType < 10 || 20 <= areaType) {
			m_icon_cnt_time.SetActive(false);
			return;
		} else {
			m_eventEndTime = _time;
			m_eventCount = _cnt;

			m_label_area_cnt.text = _cnt.ToString();
			// A count of -1 shrinks the icon and shadow to height 50, moves the time up to y 25
			// and hides the count.
			if(_cnt == -1) {
				m_icon_cnt_time.GetComponent<UISprite>().height = 50;
				m_eventTime.transform.localPosition = new Vector3(m_eventTime.transform.localPosition.x,
				                                                  25.0f,
				                                                  m_eventTime.transform.localPosition.z);
				m_event_shadow.GetComponent<UISprite>().height = 50;
				m_eventCnt.SetActive(false);
			}
		}
	}

	/// <summary>
	/// イベントの残り時間更新
	/// </summary>
	private void UpdateEventTimeCount() 
	{
		if(m_eventEndTime == string.Empty)
			return;

		// The countdown uses NxDateTime.TaipeiNow, not the server time that IsTimeOut uses.
		System.DateTime now = NxDateTime.TaipeiNow();
		System.DateTime endtime = System.DateTime.Parse(m_eventEndTime);

		System.TimeSpan ts = endtime - now;

		// Shows the largest positive unit: 1d 5h shows "1" with QU_11, 3h 20m shows "3", and 45m
		// shows "45". Minutes are clamped to 0 after the end, and 30 seconds left also shows 0.
		if(ts.Days > 0) {
			m_label_area_time.text = ts.Days.ToString();
			m_time_localize.text = Localized.Text("QU_11");
		} else if(ts.Hours > 0) {
			m_label_area_time.text = ts.Hours.ToString();
			m_time_localize.text = Localized.Text("QU_13");
		} else {
			int min = ts.Minutes >= 0 ? ts.Minutes : 0;
			m_label_area_time.text = min.ToString();
			m_time_localize.text = Localized.Text("QU_15");
		}
		// Places the number to the left of the unit label with a 5-unit gap.
		m_label_area_time.transform.localPosition = new Vector3(m_time_localize.transform.localPosition.x - (m_time_localize.localSize.x+5),
		                                                        -1.0f, 0);

	}

	//----------------------------------------------------
	// 更新
	/// <summary>
	/// SSAのアニメーションを読み込む
	/// </summary>
	/// <param name="_parcent">Parcent.</param>
	private void UpdateSSA(float _parcent)
	{
		if(m_ssa == null)
			return;

		int end = m_ssa.FrameNoEnd-1;
		// Focus plays frame 0 and the far edge plays the last frame; with FrameNoEnd 31 and a
		// factor of 0.5, the frame is ceil(30 × 0.5) = 15.
		int frame = Mathf.CeilToInt(end*(1.0f-_parcent));
		m_ssa.AnimationPlay(0, 0, frame,0f,Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
		                    string.Empty,int.MinValue,string.Empty,int.MaxValue);
		m_ssa.AnimationFraming(true);
	}

	/// <summary>
	/// ポスターの更新
	/// </summary>
	/// <param name="_parcent">Parcent.</param>
	private void UpdatePosterScale(float _parcent)
	{
		float maxScale = 0.80f - POSTER_MIN_SCALE;
		// Factor 0 gives 0.64, 0.5 gives 0.72 and 1 gives 0.80.
		float scale = maxScale * _parcent + POSTER_MIN_SCALE;

		m_poster_frame.transform.localScale = new Vector3(scale, scale * m_poster_campaignSize, scale);
		//外枠　幅をキャンペーンサイズをかけない
		m_sprite_shadow.transform.localScale = new Vector3(scale, scale*m_poster_campaignSize, scale);
		touchCollider.size = touchDefaltSize * scale;
	}

	/// <summary>
	/// ポスターが横にスライドしていくとき、アクティブなポスターから描画順を決める
	/// </summary>
	/// <param name="_parcent">Parcent.</param>
	private void UpdateDepth(float _parcent)
	{
		int cnt = 0;
		foreach (var v in m_UIPanels) {
			// Both the render queue and depth get the same offset, e.g. default 3000 at factor 0.5
			// becomes 4000.
			v.startingRenderQueue = (int)(m_UIPanelDefaultDepth[cnt] + MAX_DEPTH * _parcent);
			v.depth = (int)(m_UIPanelDefaultDepth[cnt] + MAX_DEPTH * _parcent);
			cnt++;
		}
		Script_SpriteStudio_DrawManagerView draw = m_ssaPanel.GetComponent<Script_SpriteStudio_DrawManagerView>();
		draw.OffsetDrawQueue = (int)(m_ssaPanelDefaultDepth + MAX_DEPTH * _parcent);
		Script_SpriteStudio_DrawMeshAll all = draw.ArrayListMeshDraw;
		// Mesh render queues are pushed only when the draw manager has a mesh list.
		if(all != null) {
			all.RenderQueueSet(draw.KindRenderQueueBase,
			                   draw.OffsetDrawQueue);
		}
	}

	/// <summary>
	/// リボンやアイコンのポスターの大きさに合わせてUIも大きさを変更する
	/// </summary>
	/// <param name="_parcent">Parcent.</param>
	private void UpdateBannerScale(float _parcent)
	{
		float maxScale = 0.8f;
		// Scale goes from 0 (invisible) at factor 0 to 0.8 at focus.
		float scale = maxScale * _parcent;

		m_icon_ticket.transform.localScale = new Vector3(scale, scale, scale);
		m_poster_banner.transform.localScale = new Vector3(scale, scale, scale);
	}


	private void UpdateColor(float _parcent)
	{
		// Alpha falls from 0.5 at factor 0 to 0 at focus; the animation's materials get the same
		// black tint.
		float color = MIN_COLOR * (1-_parcent);

		Color col = new Color(0.0f, 0.0f, 0.0f, color);

		m_sprite_shadow.color = col;
		m_event_shadow.color = col;
		m_event_bottom_shadow.color = col;
		m_raidShadow.color = col;
		m_raidBottomShadow.color = col;

		if(m_ssa != null) {
			 
			foreach (var v in m_ssa.TableMaterial) {
				v.color = col;
			}
		}
	}

	/// <summary>
	/// 赤丸のHP(数字)はキャンペーン01では下の方、襲撃は上の方にする処理
	/// </summary>
	/// <param name="_parcent">Parcent.</param>
	private void UpdatePartsPosition(float _parcent)
	{
		if(m_icon_cnt_time.activeSelf) {
			// Each active part moves linearly from its min position (factor 0) to its max (factor
			// 1); here a factor of 0.5 gives (155, 112.5).
			Vector2 maxPos = new Vector2(190, 130);
			Vector2 minPos = new Vector2(120, 95);
			
			float x = Mathf.Lerp(minPos.x, maxPos.x, _parcent);
			float y = Mathf.Lerp(minPos.y, maxPos.y, _parcent);
			
			m_icon_cnt_time.transform.localPosition = new Vector3(x, y, 0);
		}
		
		if(m_icon_ticket.activeSelf) {
			Vector2 maxPos = new Vector2(-30, 130);
			Vector2 minPos = new Vector2(0, 95);
			
			float x = Mathf.Lerp(minPos.x, maxPos.x, _parcent);
			float y = Mathf.Lerp(minPos.y, maxPos.y, _parcent);
			
			m_icon_ticket.transform.localPosition = new Vector3(x, y, 0);
		}
		
		if(m_NewSSA != null && m_NewSSA.activeSelf) {
			Vector2 maxPos = new Vector2(-80, 100);
			Vector2 minPos = new Vector2(-60, 75);
			
			float x = Mathf.Lerp(minPos.x, maxPos.x, _parcent);
			float y = Mathf.Lerp(minPos.y, maxPos.y, _parcent);
			
			m_NewSSA.transform.localPosition = new Vector3(x, y, 0);
		}

		if(m_ssa != null && m_ssa.gameObject.activeSelf) {
			Vector2 maxPos = new Vector2(0,0);
			Vector2 minPos = new Vector2(0, -30);
			
			float x = Mathf.Lerp(minPos.x, maxPos.x, _parcent);
			float y = Mathf.Lerp(minPos.y, maxPos.y, _parcent);
			
			m_ssa.transform.localPosition = new Vector3(x, y, 0);
		}
		
		if(m_icon_ribbon != null && m_icon_ribbon.gameObject.activeSelf) {
			Vector2 maxPos = new Vector2(0, -60);
			Vector2 minPos = new Vector2(0, -80);
			float x = Mathf.Lerp(minPos.x, maxPos.x, _parcent);
			float y = Mathf.Lerp(minPos.y, maxPos.y, _parcent);
			
			m_icon_ribbon.transform.localPosition = new Vector3(x, y, 0);
			
		}
	}


	/// <summary>
	/// 通常状態
	/// </summary>
	private void _StateMain()
	{
		// Three factors use (window − distance) / window: one window of AREA_SPACE for animation,
		// banner, colour and parts; one of 3 × AREA_SPACE for depth; one of AREA_SPACE for poster
		// scale. With AREA_SPACE 210, focus -62 and x = 43, the distance is 105 and the factor is
		// 0.5.
		float parcentSSA = 0.0f;
		if(transform.position.x <= AREA_SPACE + FORCUS_POSX) {
			if(transform.position.x >= -AREA_SPACE + FORCUS_POSX) {
				parcentSSA = (AREA_SPACE - Mathf.Abs(transform.position.x - FORCUS_POSX))/ AREA_SPACE;
				// Values just under full focus snap to 1 so the focused poster reaches its final
				// look exactly.
				if(parcentSSA > 0.98f)
					parcentSSA = 1.0f;
				UpdateSSA(parcentSSA);
				UpdateBannerScale(parcentSSA);
				UpdateColor(parcentSSA);
				UpdatePartsPosition(parcentSSA);
			}
		}else {
			UpdateSSA(parcentSSA);
			UpdateBannerScale(parcentSSA);
			UpdateColor(parcentSSA);
			UpdatePartsPosition(parcentSSA);
		}

		float parcentDepth = 0.0f;
		if(transform.position.x <= AREA_SPACE*3 + FORCUS_POSX) {
			if(transform.position.x >= -AREA_SPACE*3 + FORCUS_POSX) {
				parcentDepth = (AREA_SPACE*3 - Mathf.Abs(transform.position.x - FORCUS_POSX))/ (AREA_SPACE*3);

				if(parcentDepth > 0.99f)
					parcentDepth = 1.0f;

				UpdateDepth(parcentDepth);
			}
		}else {
			UpdateDepth(parcentDepth);
		}

		float parcentPoster = 0.0f;
		if(transform.position.x <= AREA_SPACE*1 + FORCUS_POSX) {
			if(transform.position.x >= -AREA_SPACE*1 + FORCUS_POSX) {
				parcentPoster = (AREA_SPACE*1 - Mathf.Abs(transform.position.x - FORCUS_POSX))/ (AREA_SPACE*1);

				if(parcentPoster > 0.99f)
					parcentPoster = 1.0f;

				UpdatePosterScale(parcentPoster);
			}
		}else {
			UpdatePosterScale(parcentPoster);
		}
	}

	/// <summary>
	/// エリアId
	/// </summary>
	/// <returns>The area identifier.</returns>
	public int GetAreaId()
	{
		return m_areaID;
	}

	/// <summary>
	/// スライドしたTweenの終了コールバック
	/// シーンにセットアップされ、次のポスターの選択が可能になる
	/// </summary>
	public void SlideTweenEnd()
	{
		// The sorter's callback is called only when one is set.
		if(m_posterSort.SlideCallBack != null) {
			m_posterSort.SlideCallBack();
		}
	}

	/// <summary>
	/// New表示
	/// </summary>
	public void NewIconView()
	{
		// Plays "SEF_new" once; when it exits, it is replaced by an endless copy that starts at
		// the "loop" label.
		GameObject res = m_questBundle.GetCache().GetResource("SEF_new", typeof(GameObject)) as GameObject;
		if(res != null) {
			SojournSSA obj = SojournSSA.Factory(res, m_ssaPanel, true);
			obj.transform.parent = m_ssaPanel.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			
			//一応SSAが消えたら自分自身を消しておく
			obj.PlayTimes = 1;

			m_NewSSA = obj.SSRoot.gameObject;
			GameHelper.SetLayerToAllGameObjects(m_NewSSA, GameHelper.UILayer);
			obj.SSRoot.NameLabelStart = string.Empty;
			obj.SSRoot.NameLabelEnd = "loop";
			obj.ExitCallback = delegate() {
				GameObject.Destroy(m_NewSSA);
				m_NewSSA = null;
				// Reassigns the captured variable, so the replacement is built from the same
				// resource and panel.
				obj = SojournSSA.Factory(res, m_ssaPanel, true);
				obj.transform.parent = m_ssaPanel.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				
				obj.PlayTimes = 0;
				
				m_NewSSA = obj.SSRoot.gameObject;
				obj.SSRoot.NameLabelStart = "loop";
				GameHelper.SetLayerToAllGameObjects(m_NewSSA, GameHelper.UILayer);
				return true;
			};
		}
	}

	/// <summary>
	/// New表示(明示的に新しい物と表示)
	/// </summary>
	public void NewOpenSSAView()
	{
		// One-shot unlock effect played once on the animation panel, with NewOpenSSAEnd set as its
		// play-end callback.
		GameObject res = m_questBundle.GetCache().GetResource("SEF_unlock_area", typeof(GameObject)) as GameObject;
		if(res != null) {
			OneShotSSA obj = OneShotSSA.Factory(res, m_ssaPanel, true);
			obj.transform.parent = m_ssaPanel.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			
			//一応SSAが消えたら自分自身を消しておく
			obj.PlayTimes = 1;
			obj.SSRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(NewOpenSSAEnd);

			GameHelper.SetLayerToAllGameObjects(obj.SSRoot.gameObject, GameHelper.UILayer);
		}
	}

	private bool NewOpenSSAEnd(GameObject go)
	{
		return false;
	}

	/// <summary>
	/// ポスタークリックでセットする
	/// </summary>
	public void SelectTween()
	{
		// The SelectPosition endpoints are set from the current position before the tweens play.
		SetTweenPosition(m_areaNo);
		PlayTweenWithTagId("SelectScale",true);
		PlayTweenWithTagId("SelectPosition",true);
	}

	/// <summary>
	/// おすすめエリアNEWアイコン移動
	/// </summary>
	public void TweenNewSlide()
	{
		PlayTweenWithTagId("NewSlide",true);
	}

	/// <summary>
	/// NEWアイコン移動
	/// </summary>
	public void TweenNewSliders()
	{
		PlayTweenWithTagId("NewSliders",true);
	}

	/// <summary>
	/// 縮小
	/// </summary>
	public void NoSelectTween()
	{
		PlayTweenWithTagId("NoSelectScale", true);
	}

	private void SetTweenPosition(int id = 0)
	{
		TweenPosition tween = GetPosTweenTagId("SelectPosition");
		Vector3 from = transform.localPosition;
		tween.from = new Vector3(from.x, 0, 0);
		// Moves 280 units left and up to y 295; from.x = 100 gives (-180, 295, 0).
		tween.to = new Vector3(from.x - (210.0f +70.0f) , 295f, 0);

	}

	/// <summary>
	/// NEWアイコン取得
	/// </summary>
	public TweenPosition GetNewSlide()
	{
		return GetPosTweenTagId("NewSlide");
	}

	/// <summary>
	/// NEWアイコン取得
	/// </summary>
	public TweenPosition GetNewSliders()
	{
		return GetPosTweenTagId("NewSliders");
	}

	//==================================================================================
	//-- 構造体

	public struct UseData
	{
		public int		areaID;
		public int		areaNo;
		public string	areaName;
		public bool		ticketFlg;
		public string	SetCampaign;
		public int[]	bingoAchieve;

		/// <summary>
		/// Types 10–19 are raids: they hide bingo, show the raid act label and enable the
		/// time/count icon.
		/// </summary>
		public int		areaType;		//襲撃時のデータ
		/// <summary>
		/// Parsed with DateTime.Parse; a count of -1 hides the count display, and 0 makes clicks
		/// report -2.
		/// </summary>
		public string	lastTime;
		public int		lastCnt;

		public string	assetBundle;
		public ResourceCache cache;

		public bool		initFlg;
		public int		areaPriority;
	}
}
