/*
 * Drives one stage poster in the horizontal quest list. SetData fills in the stage number, rank,
 * difficulty colours, stamina, clear badge, wave count and ticket count. On every frame,
 * MainUpdate measures how far the poster is from the focus x position. It then scales, brightens,
 * raises and moves the poster and its ticket frame toward the front as the poster nears the
 * centre. Awake saves the default panel render queues and collider size, and the per-frame offsets
 * are built on those saved values. A click only counts when the poster is centred; event area
 * types also check the deadline and remaining count before forwarding to QuestMenu.
 */
using System;
using UnityEngine;

/// <summary>
/// Questステージデータ
/// </summary>
public class QuestStageData : QuestTweenBase
{
    /// <summary>
    /// Not read by any shown code.
    /// </summary>
    private const float MIN_COLOR = 0.5f;

    /// <summary>
    /// Poster scale at the edge of the focus band; the centred poster reaches this plus 0.17, which
    /// is 0.85.
    /// </summary>
    private const float POSTER_MIN_SCALE = 0.68f;

    // ステージ番号ラベル
    public UILabel m_label_stageNo;

    // ランクスプライト
    public UISprite m_sprite_rank;

    // なぐりスプライト
    public NumberSprite m_label_wave;

    // ポスター枠スプライト
    public UISprite m_poster_frame;

    // ポスターフェードスプライト
    public UISprite m_poster_fade;

    // ステージタイプスプライト
    public UISprite m_icon_Type;

    //選択中外フェードスプライト
    public UISprite m_icon_clear;

    // SSAパネル
    public GameObject m_ssaPanel;

    // チケットフレーム
    public UISprite m_TicketFrame;

    //チケット数
    public UILabel m_TicketCnt;

    //チケット単位
    public UILabel m_TicketUnit;

    //チケット獲得表示
    public GameObject m_TicketGet;

    // フェードの影
    public UISprite m_TicketFrameSh;

    public UISprite[] m_SetTypeColorSprite;

    public UILabel[] m_SetTypeColorLabel;

    /// <summary>
    /// Focus percent from the last frame; MainUpdate uses it to skip repeated updates once the
    /// poster has settled outside the band.
    /// </summary>
    private float m_oldParcent;

    /// <summary>
    /// Same as m_oldParcent, but for the wider band used by the render-queue depth.
    /// </summary>
    private float m_oldParcent3;

    public QuestPosterSort m_posterSort;

    public enum ClearSituation
    {
        NONE = 0,
        NEW,
        CLEAR,
        PERFECT
    }

    public GameObject[] m_StaminaObj;

    /// <summary>
    /// Half-width of the scaling band in world x. SetData multiplies it by the menu's lossy scale
    /// once, on the first call.
    /// </summary>
    private float AREA_SPACE = 210.0f;

    /// <summary>
    /// Largest render-queue boost, given to the poster at the exact focus position.
    /// </summary>
    private int MAX_DEPTH = 2000;

    /// <summary>
    /// World x where a poster counts as centred. It is scaled together with AREA_SPACE.
    /// </summary>
    private float FORCUS_POSX = -62;

    /// <summary>
    /// Colours indexed by difficulty 1..3 mapped to 0..2; they tint the stage number and the type
    /// labels and sprites.
    /// </summary>
    private Color[] StageTypeColor = new Color[3]
    {
        new Color(83.0f / 255.0f, 43.0f / 255.0f, 19.0f / 255.0f, 255.0f / 255.0f),
        new Color(54.0f / 255.0f, 73.0f / 255.0f, 24.0f / 255.0f, 255.0f / 255.0f),
        new Color(152.0f / 255.0f, 33.0f / 255.0f, 33.0f / 255.0f, 255.0f / 255.0f)
    };

    public Vector3 m_ScrollCenter;

    // 描画順を変更するパネル
    public UIPanel[] m_UIPanels;

    // タッチ判定
    private BoxCollider touchCollider;

    /// <summary>
    /// Collider size recorded in Awake; UpdatePosterScale multiplies it by the current poster scale
    /// so the touch area follows the poster.
    /// </summary>
    private Vector3 touchDefaltSize;

    /// <summary>
    /// new_icon
    /// </summary>
    public bool IsNewIcon
    {
        // Setting true shows the "new" effect, creating it from the quest bundle the first time;
        // setting false only hides an existing one.
        set
        {
            if (m_newSSA != null)
            {
                m_newSSA.SetActive(value);
            }
            else if (value)
            {
                GameObject ssaPrefab = m_questBundle.GetCache().GetResource("SEF_new", typeof(GameObject)) as GameObject;
                if (ssaPrefab != null)
                {
                    SojournSSA sojourn = SojournSSA.Factory(ssaPrefab, m_ssaPanel, true);
                    sojourn.PlayTimes = 0;
                    sojourn.SSRoot.NameLabelStart = "loop";
                    sojourn.transform.parent = m_ssaPanel.transform;
                    sojourn.transform.localScale = Vector3.one;
                    sojourn.transform.localPosition = Vector3.zero;
                    GameHelper.SetLayerToAllGameObjects(sojourn.gameObject, GameHelper.UILayer);
                    m_newSSA = sojourn;
                    // Placed toward the poster's upper left, after the reset to zero above.
                    m_newSSA.transform.localPosition = new Vector3(-95, 160, 0);
                }
            }
        }
    }

    /// <summary>
    /// Starting render queue of each panel in m_UIPanels, saved in Awake as the base for
    /// UpdateDepth.
    /// </summary>
    int[] m_UIPanelDefaultDepth;

    /// <summary>
    /// Draw offset the effect panel had in Awake; UpdateDepth adds its boost to this value.
    /// </summary>
    int m_SSAPanelDepth;

    QuestMenu _questMenu;

    /// <summary>
    /// Makes sure the band widths are scaled only once; each later SetData call would otherwise
    /// multiply them again.
    /// </summary>
    private bool m_firstSet = true;

    private int m_stageNo;

    private QuestBundleLoad m_questBundle;

    private SojournSSA m_newSSA;

    // 巻物に付ける
    private int m_areaType;
    private string m_eventEndTime;
    private int m_eventCount;

    /// <summary>
    /// イベント期間に超えているかみます
    /// </summary>
    bool IsTimeOut
    {
        get
        {
            // An empty end time means there is no deadline, so the stage never times out.
            if (m_eventEndTime == string.Empty)
            {
                return false;
            }

            DateTime current = gv.Instance.Now.ServerTime;
            DateTime end = DateTime.Parse(m_eventEndTime);

            // Each check returns false as soon as any part of the remaining time is positive. Only
            // a zero or past difference passes them all; for example -1 day, or exactly 0, gives
            // true.
            var diff = end - current;

            if (diff.Days > 0)
            {
                return false;
            }

            if (diff.Hours > 0)
            {
                return false;
            }

            if (diff.Minutes > 0)
            {
                return false;
            }

            if (diff.Seconds > 0)
            {
                return false;
            }

            // すべて0なので judge
            return true;
        }
    }

    /// <summary>
    /// Values QuestMenu passes to SetData for one poster.
    /// </summary>
    public struct UseData
    {
        public int stageNo;
        public int stageLv;
        public ClearSituation clearSituation;
        /// <summary>
        /// 1, 2 and 3 pick the colour and stage type; any other value falls back to index 0.
        /// </summary>
        public int difficulty;
        public int defaultStamina;
        public int campaignStamina;
        public int wave;

        // 巻物に使用
        public int areaType;
        public string eventEndTime;
        public int eventCount;
        public bool ticketFlg;
    }

    /// <summary>
    /// Plays the "new" effect once, from its start up to the "loop" label. When it exits, the
    /// callback destroys it and sets IsNewIcon to true, which makes a fresh instance that starts at
    /// "loop".
    /// </summary>
    public void StartNewOpenIconAnimation()
    {
        if (m_newSSA == null)
        {
            return;
        }
        var ssRoot = m_newSSA.SSRoot;
        ssRoot.NameLabelStart = string.Empty;
        ssRoot.NameLabelEnd = "loop";
        ssRoot.PlayTimes = 1;

        m_newSSA.ExitCallback = () =>
        {
            Destroy(m_newSSA.gameObject);
            m_newSSA = null;
            // m_newSSA is null here, so the setter builds a new effect instead of only showing an
            // old one.
            this.IsNewIcon = true;
            return true;
        };
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        m_questBundle = transform.Find("/QuestMenu/BundleLoader/UIQuestBundle").GetComponent<QuestBundleLoad>();

        // panelのデフォルトを視る
        m_UIPanelDefaultDepth = new int[m_UIPanels.Length];
        // Index i follows the foreach so each saved value lines up with its panel.
        int i = 0;
        foreach (var item in m_UIPanels)
        {
            m_UIPanelDefaultDepth[i] = item.startingRenderQueue;
            ++i;
        }

        Script_SpriteStudio_DrawManagerView view = m_ssaPanel.transform.GetComponent<Script_SpriteStudio_DrawManagerView>();
        if (view != null)
        {
            m_SSAPanelDepth = view.OffsetDrawQueue;
        }

        // レコードコライダー
        touchCollider = GetComponent<BoxCollider>();
        touchDefaltSize = touchCollider.size;

        // おおもと
        base.Start();
    }

    void OnEnable()
    {
        // 初期値
        m_oldParcent = 1.0f;
        m_oldParcent3 = 1.0f;

        MainUpdate();
    }
    /// <summary>
    /// UIPanelとかスケールとか変更
    /// </summary>
    protected override void Update()
    {
        // Replaces the base Update, so it runs the state stack itself after updating the poster.
        MainUpdate();
        State.Update();
    }

    /// <summary>
    /// stageデータセット
    /// </summary>
    /// <param name="_questmenu"></param>
    /// <param name="_pos"></param>
    /// <param name="_data"></param>
    public void SetData(QuestMenu _questmenu, Vector3 _pos, UseData _data)
    {
        if (m_firstSet)
        {
            // Turns the local-unit spacing into world units to match transform.position; 210 at a
            // lossy scale of 0.5 becomes 105.
            AREA_SPACE *= _questmenu.transform.lossyScale.x;
            FORCUS_POSX *= _questmenu.transform.lossyScale.x;
        }
        m_firstSet = false;

        int colorNo = 0;
        switch (_data.difficulty)
        {
            case 1:
                colorNo = 0;
                break;
            case 2:
                colorNo = 1;
                break;
            case 3:
                colorNo = 2;
                break;
        }

        m_ScrollCenter = _pos;
        _questMenu = _questmenu;
        m_stageNo = _data.stageNo;
        m_label_stageNo.color = StageTypeColor[colorNo];
        // Zero-padded to three digits, so 7 shows as "007".
        m_label_stageNo.text = string.Format("{0:D3}", _data.stageNo);
        m_sprite_rank.spriteName = GameHelper.GetRankIconName(_data.stageLv);

        // 巻物に使用
        m_areaType = _data.areaType;
        m_eventCount = _data.eventCount;
        m_eventEndTime = _data.eventEndTime;

        // 幅の算出のため
        var atlasSprite = m_sprite_rank.GetAtlasSprite();
        m_sprite_rank.SetDimensions(atlasSprite.width, atlasSprite.height);

        SetTicket(_data.ticketFlg);
        SetStageType(colorNo);
        SetStamina(_data.defaultStamina, _data.campaignStamina);
        SetClearSituation(_data.clearSituation);

        // ウェーブ数の設定
        m_label_wave.text = _data.wave.ToString();

        // The ticket count is worked out from the default stamina, not the campaign stamina.
        RaidTicketInit(_data.defaultStamina);
    }

    /// <summary>
    /// チケットの表示非表示を決める
    /// </summary>
    /// <param name="_flg"></param>
    void SetTicket(bool _flg)
    {
        m_TicketFrame.gameObject.SetActive(_flg);
    }

    /// <summary>
    /// stage_typeを設定
    /// </summary>
    /// <param name="_type">0ならノーマル,1なら中ボス,2なら大ボス</param>
    void SetStageType(int _type)
    {
        for (int i = 0; i < m_SetTypeColorLabel.Length; i++)
        {
            m_SetTypeColorLabel[i].color = StageTypeColor[_type];
        }

        for (int i = 0; i < m_SetTypeColorSprite.Length; i++)
        {
            m_SetTypeColorSprite[i].color = StageTypeColor[_type];
        }

        string[] iconType = new string[] { "icon_stage_normal_new", "icon_stage_mediumboss_new", "icon_stage_bigboss_new" };
        m_icon_Type.spriteName = iconType[_type];
    }

    /// <summary>
    /// デフォルトスタミナと現在スタミナで2枚になる
    /// </summary>
    /// <param name="_defStamina"></param>
    /// <param name="_camStamina"></param>
    void SetStamina(int _defStamina, int _camStamina)
    {
        GameObjects gameObjects = null;
        // Equal values use object 0, with a single number; a campaign change uses object 1, which
        // shows both numbers.
        if (_defStamina == _camStamina)
        {
            m_StaminaObj[1].SetActive(false);
            m_StaminaObj[0].SetActive(true);

            gameObjects = GameHelper.CollectGameObjects(m_StaminaObj[0]);
        }
        else
        {
            m_StaminaObj[0].SetActive(false);
            m_StaminaObj[1].SetActive(true);

            gameObjects = GameHelper.CollectGameObjects(m_StaminaObj[1]);
        }

        // Sets the numbers by searching the active object's collected descendants by name.
        foreach (var item in gameObjects)
        {
            // 配列に入っていないので
            if (item == null)
            {
                continue;
            }

            if (item.name == "DefaultStamina")
            {
                NumberSprite sprite = item.transform.GetComponent<NumberSprite>();
                if (sprite != null)
                {
                    sprite.text = _defStamina.ToString();
                }
            }

            if (item.name == "CampaignStamina")
            {
                NumberSprite sprite = item.transform.GetComponent<NumberSprite>();
                if (sprite != null)
                {
                    sprite.text = _camStamina.ToString();
                }
            }
        }
    }

    /// <summary>
    /// ポスターの拡大サイズ実行
    /// </summary>
    /// <param name="_parcent"></param>
    void UpdatePosterScale(float _parcent)
    {
        // The scale grows linearly from POSTER_MIN_SCALE: 0.68 at percent 0, 0.765 at 0.5 and 0.85
        // at 1.
        float scale = 0.17000002f;
        float final = (scale * _parcent) + POSTER_MIN_SCALE;
        m_poster_frame.transform.localScale = new Vector3(final, final, final);
        m_poster_fade.transform.localScale = new Vector3(final, final, final);

        touchCollider.size = touchDefaltSize * final;
    }

    /// <summary>
    /// ポスターのやみれべる
    /// </summary>
    /// <param name="_parcent"></param>
    void UpdatePosterFade(float _parcent)
    {
        // The shadow is fully clear at the centre and 50% black at the band edge; percent 0.4
        // gives alpha 0.3.
        m_poster_fade.color = new Color(0, 0, 0, 0.5f * (1.0f - _parcent));
        m_TicketFrameSh.color = new Color(0, 0, 0, 0.5f * (1.0f - _parcent));
    }

    /// <summary>
    /// パネルのデプスパネル
    /// </summary>
    /// <param name="_parcent"></param>
    void UpdateDepth(float _parcent)
    {
        int i = 0;
        foreach (var item in m_UIPanels)
        {
            // The boost is added to the saved base, so calls do not build on each other; base 3000
            // at percent 0.25 gives 3500.
            item.startingRenderQueue = (int)(m_UIPanelDefaultDepth[i] + (MAX_DEPTH * _parcent));
            item.depth = (int)(m_UIPanelDefaultDepth[i] + (MAX_DEPTH * _parcent));
            ++i;
        }

        Script_SpriteStudio_DrawManagerView view = m_ssaPanel.transform.GetComponent<Script_SpriteStudio_DrawManagerView>();
        if (view != null)
        {
            view.OffsetDrawQueue = (int)(m_SSAPanelDepth + (MAX_DEPTH * _parcent));

            // 描画してるやつのみ実行させる
            if (view.ArrayListMeshDraw != null)
            {
                // Pushes the new queue into meshes that are already drawing; otherwise they would
                // keep their old order.
                view.ArrayListMeshDraw.RenderQueueSet(view.KindRenderQueueBase, view.OffsetDrawQueue);
            }
        }
    }

    /// <summary>
    ///	選択したときに座標がｙ変化する
    /// </summary>
    /// <param name="_parcent"></param>
    void UpdatePartsPosition(float _parcent)
    {
        // A hidden ticket frame is left where it is.
        if (m_TicketFrame.gameObject.activeSelf)
        {
            Vector2 a = new Vector2(m_TicketFrame.transform.localPosition.x, -165);
            Vector2 b = new Vector2(m_TicketFrame.transform.localPosition.x, -140);
            // x stays the same while y goes from -140 at percent 0 to -165 at percent 1; 0.5 gives
            // -152.5.
            float x = Mathf.Lerp(b.x, a.x, _parcent);
            float y = Mathf.Lerp(b.y, a.y, _parcent);
            m_TicketFrame.transform.localPosition = new Vector3(x, y, 0f);
        }
    }

    /// <summary>
    /// boxcolliderがあるのでクリックイベントでクエスト選択シーン行くよ
    /// </summary>
    void OnClick()
    {
        // Ignores clicks on posters that are not centred within 0.05 world units, such as one that
        // is still scrolling.
        float delta = Mathf.Abs(this.transform.position.x - FORCUS_POSX);
        if (delta > 0.05f)
        {
            return;
        }

        // Area types 10 to 19 pass -1 when the deadline has passed and -2 when no count is left;
        // other cases pass 0.
        if (m_areaType >= 10 && m_areaType < 20)
        {
            // ゲームが終了しているかどうか
            if (IsTimeOut)
            {
                _questMenu.OnClickSelectStage(-1);
            }
            else if (m_eventCount == 0)
            {
                _questMenu.OnClickSelectStage(-2);
            }
            else
            {
                _questMenu.OnClickSelectStage(0);
            }
        }
        else
        {
            _questMenu.OnClickSelectStage(0);
        }
    }

    void SetClearSituation(ClearSituation _situation)
    {
        string[] spriteName = new string[]
        {
            "badge_clear",
            "badge_perfect",
        };

        // Hides any earlier "new" effect and shows the badge before choosing the state, so reused
        // posters start from a known look.
        IsNewIcon = false;
        m_icon_clear.gameObject.SetActive(true);

        switch (_situation)
        {
            case ClearSituation.NEW:
                {
                    IsNewIcon = true;
                    m_icon_clear.gameObject.SetActive(false);
                }
                break;

            case ClearSituation.CLEAR:
                {
                    m_icon_clear.spriteName = spriteName[0];
                }
                break;

            case ClearSituation.PERFECT:
                {
                    m_icon_clear.spriteName = spriteName[1];
                }
                break;

            case ClearSituation.NONE:
                {
                    m_icon_clear.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// UI関係の更新
    /// </summary>
	void MainUpdate()
	{
		// 拡大
		float parcent = 0f;
		// Inside the band, percent falls linearly with distance from the focus: 1 at the focus and
		// 0 at AREA_SPACE. With AREA_SPACE 210, a distance of 105 gives 0.5.
		if ( this.transform.position.x <= AREA_SPACE + FORCUS_POSX && this.transform.position.x >= -AREA_SPACE + FORCUS_POSX)
		{
			parcent = (AREA_SPACE - Mathf.Abs(this.transform.position.x - FORCUS_POSX)) / AREA_SPACE;
			// 比較
			UpdatePosterFade (parcent);
			UpdatePartsPosition (parcent);
			UpdatePosterScale (parcent);
			m_oldParcent = parcent;
		}
		else{	
			// On leaving the band, the poster is set to percent 0 one time and then skipped while
			// it stays outside.
			if( m_oldParcent != 0f ){	// 前回と同じなら処理は飛ばす
				UpdatePosterFade (parcent);
				UpdatePartsPosition (parcent);
				UpdatePosterScale (parcent);
			}
			m_oldParcent = 0f;
		}

		float parcent3 = 0f;
		// Depth uses a band three times wider, so neighbouring posters still sort by distance; 210
		// × 3 = 630, and a distance of 315 gives 0.5.
		if ( this.transform.position.x <= AREA_SPACE * 3 + FORCUS_POSX && this.transform.position.x >= -AREA_SPACE * 3 + FORCUS_POSX)
		{
			parcent3 = (AREA_SPACE * 3 - Mathf.Abs(this.transform.position.x - FORCUS_POSX)) / (AREA_SPACE * 3);
			UpdateDepth (parcent3);
		}
		else{
			if(m_oldParcent3 != 0f){	// 前回と同じなら処理は飛ばす
				UpdateDepth (parcent3);
			}
		}
		m_oldParcent3 = parcent3;

	}

    public int GetStageId()
    {
        return m_stageNo;
    }

    // パネルを挿入肩　～次ポスター来るよおっす～
    public void TweenNewSlide()
    {
        // Reset first so the slide always runs from its start position.
        PlayTweenWithTagId("NewSlide", true);
    }

    public void TweenNewSliders()
    {
        PlayTweenWithTagId("NewSliders", true);
    }

    // スライド終了時のコールバック
    public void SlideTweenEnd()
    {
        // SlideCallBack may be unset, so it is checked before it is called.
        if (m_posterSort.SlideCallBack != null)
        {
            m_posterSort.SlideCallBack();
        }
    }

    /// <summary>
    /// ポスター上の開きキラキラ
    /// </summary>
    public void NewOpenSSAView()
    {
        // Each call spawns a new one-shot unlock effect on the effect panel. Its play-end callback
        // is NewOpenSSAEnd.
        var ssaPrefab = m_questBundle.GetCache().GetResource("SEF_unlock_stage", typeof(GameObject)) as GameObject;
        if (ssaPrefab != null)
        {
            OneShotSSA oneShot = OneShotSSA.Factory(ssaPrefab, m_ssaPanel, true);
            oneShot.transform.parent = m_ssaPanel.transform;
            oneShot.transform.localScale = Vector3.one;
            oneShot.transform.localPosition = Vector3.zero;
            var ss = oneShot.SSRoot;
            ss.PlayTimes = 1;
            ss.FunctionPlayEnd = NewOpenSSAEnd;

            GameHelper.SetLayerToAllGameObjects(ss.gameObject, GameHelper.UILayer);
        }
    }

    /// <summary>
    /// Raid_チケットの種類によるいろいろ
    /// </summary>
    /// <param name="stamina"></param>
    public void RaidTicketInit(int stamina)
    {
        //　デフォルトスタミナからチケット枚数の算出	5スタミナにつき1チケット
        float tmpTicketCnt = stamina / 5f;
        // Rounded up, so 12 stamina gives 2.4, shown as 3 tickets, and 5 gives exactly 1.
        int ticketCnt = Mathf.CeilToInt(tmpTicketCnt);

        // 枚数
        m_TicketCnt.text = ticketCnt.ToString();

        // 枚数を桁数によって取る位置を変更する（Ticketの幅を変更しても同じ座標に）
        const int ticketNumPos = 78;
        // Two or more digits widen the frame from 210 to 230. The left edge moves from -105 to
        // -115, and the number is centred on x 78 by moving it left by half its width.
        if (ticketCnt.ToString().Length >= 2)
        {
            m_TicketFrame.width = 230;
            m_TicketFrame.height = 61;

            Vector3 pos1 = m_TicketFrame.transform.localPosition;
            pos1.x = -115;
            m_TicketFrame.transform.localPosition = pos1;

            Vector3 pos2 = m_TicketCnt.transform.localPosition;
            pos2.x = ticketNumPos - (m_TicketCnt.localSize.x / 2);
            m_TicketCnt.transform.localPosition = pos2;
        }
        else
        {
            m_TicketFrame.width = 210;
            m_TicketFrame.height = 61;

            Vector3 pos1 = m_TicketFrame.transform.localPosition;
            pos1.x = -105;
            m_TicketFrame.transform.localPosition = pos1;

            Vector3 pos2 = m_TicketCnt.transform.localPosition;
            pos2.x = ticketNumPos;
            m_TicketCnt.transform.localPosition = pos2;
        }

        //　枚数の桁によって場所を変える
        Vector3 unitPos = m_TicketUnit.transform.localPosition;
        // The unit label starts at the number's width, and the "get" label sits 8 units past the
        // unit's width.
        unitPos.x = m_TicketCnt.localSize.x;
        m_TicketUnit.transform.localPosition = unitPos;

        // 単位の幅によって場所を変更する
        Vector3 ticketGetPos = m_TicketGet.transform.localPosition;
        ticketGetPos.x = m_TicketUnit.localSize.x + 8;
        m_TicketGet.transform.localPosition = ticketGetPos;
    }

    /// <summary>
    /// 存在しない側面をコールバックですぐ消す
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    private bool NewOpenSSAEnd(GameObject go)
    {
        return false;
    }

    // tweenアクセサ
    public TweenPosition GetNewSlide()
    {
        return GetPosTweenTagId("NewSlide");
    }

    public TweenPosition GetNewSliders()
    {
        return GetPosTweenTagId("NewSliders");
    }
}
