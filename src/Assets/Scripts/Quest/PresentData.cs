/*
 * Displays one gift row in the present list and forwards taps to PresentBox. SetData fills the
 * labels, icon and deadline from a Gift and stores its id for the click. Start collects every
 * sprite and label under the row, and Update turns their rendering on only while the row is near
 * the vertical centre. SetCheck shows the check icon, which blocks further taps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PresentData : MonoBehaviour
{
    #region Constant
    
    /// <summary>
    /// 文字列表示の最大横幅
    /// </summary>
    private const float MASSAGE_MAX_WIDTH1 = 490.0f;

    /// <summary>
    /// 改行コード
    /// </summary>
    private const char NEXT_LINE_CODE = '\n';

	#endregion

    #region Variable

    private PresentBox _presentBox;

    public UILabel[] label_description;
    public UILabel label_timeLeft;
    public UILabel label_presentName;

    public UILabel label_presentCnt;

    public UISprite icon_present;

    public NumberSprite icon_Lv;
    public NumberSprite icon_LvFont;
    public NumberSprite name_Lv;
    public UILabel name_Count;
    public GameObject icon_check;
    public GameObject time_next;
    public GameObject time_day;
    public GameObject time_Indefinite;

    /// <summary>
    /// Parsed from the gift Id in SetData and passed back to PresentBox.OnClickPresentData on tap.
    /// </summary>
    private int m_presentID;

	private List<UISprite> m_allSprite;
	private List<UILabel> m_allLabel;
    #endregion

    void Awake()
    {
    }

    void Start()
    {
		GameObjects root = GameHelper.CollectGameObjects (this.gameObject);
		m_allSprite = new List<UISprite>();
		m_allLabel = new List<UILabel>();
		foreach(GameObject child in root){
			
			UISprite _sprite = child.transform.GetComponent<UISprite>();
			if(_sprite != null){
				m_allSprite.Add(_sprite);
			}
			
			UILabel _label = child.transform.GetComponent<UILabel>();
			if(_label != null){
				m_allLabel.Add(_label);
			}
		}
    }
    void Update()
    {
		// Shows the row only while its world y is within 1.9 of zero; for example y = 2.0 hides
		// every collected sprite and label, and y = -1.5 shows them.
		if(Mathf.Abs(this.gameObject.transform.position.y) < 1.9f){
			foreach(UISprite _sprite in m_allSprite) _sprite.enabled = true;
			foreach(UILabel _label in m_allLabel) _label.enabled = true;
		}else{
			foreach(UISprite _sprite in m_allSprite) _sprite.enabled = false;
			foreach(UILabel _label in m_allLabel) _label.enabled = false;
		}
    }
    
    void OnClick()
    {
        //受け取った場合は不許可に
        if (icon_check.activeSelf) return;

        _presentBox.OnClickPresentData(m_presentID);
    }

    /// <summary>
    /// Each optional part is switched only one way here: a count of 1 or less or a deadline of "0"
    /// hides its label, and the check icon is always cleared. For other gifts the count reads as "x
    /// 3" for 3 items and sits 15 units right of the name's width. For monsters the level is shown
    /// on the icon and beside the name, and count labels are hidden.
    /// </summary>
    public void SetData(PresentBox _box, Pluto.Model.Gift _data)
    {
        _presentBox = _box;

        //個数が1以下の時不許可に
        if (_data.Count <= 1) label_presentCnt.gameObject.SetActive(false);

        //期限がない場合の処理
        if (_data.Deadline == "0") label_timeLeft.gameObject.SetActive(false);
        
        //届いたプレゼントの受取を可能に
        icon_check.SetActive(false);
        
        //伝言の表示設定
        SetMessage(_data.Message);

        //残り日数
        label_timeLeft.text = SetDeadLine(_data.Deadline);

        //プレゼント名
        string name = Localized.Text(_data.Name);
        if (_data.GiftKind != gv.GiftType.Monster)
        {
            label_presentName.text = name;
            //個数がある場合→name
            name_Count.text = ((int)_data.Count > 1) ? "x " + (int)_data.Count : string.Empty;
            label_presentCnt.text = ((int)_data.Count > 1) ? "x " + (int)_data.Count : string.Empty;
            
            Vector3 pos = Vector3.zero;
            pos.x += label_presentName.localSize.x + 15.0f;
            name_Count.transform.localPosition = pos;

            icon_present.atlas = GameHelper.GetItemIconAtlas(_data.GiftModelId).GetComponent<UIAtlas>();
            icon_present.spriteName = GameHelper.GenerateItemIconName(_data.GiftModelId, true);
            
            name_Lv.gameObject.SetActive(false);
            icon_Lv.gameObject.SetActive(false);
            icon_LvFont.gameObject.SetActive(false);
        }
        else
        {
            label_presentName.text = name;
            // At maximum level the icon shows fixed glyphs instead of the number, while name_Lv
            // still shows "L" with the level.
            if (!_data.IsGiftMonsterLevelMax)
            {
                icon_LvFont.text = "L";
                icon_Lv.text = _data.GiftMonsterLevel.ToString();
            }
            else
            {
                icon_LvFont.text = "M";
                icon_Lv.text = "Y";
            }
            name_Lv.text = "L" + _data.GiftMonsterLevel.ToString();

            Vector3 pos = Vector3.zero;
            pos.x += label_presentName.localSize.x + 15.0f;
            pos.y -= 2.0f;
            name_Lv.transform.localPosition = pos;

            icon_present.atlas = GameHelper.GetMonsetrIconAtlas(_data.GiftModelId).GetComponent<UIAtlas>();
            icon_present.spriteName = GameHelper.GenerateMonsterIconName(_data.GiftModelId, true);

            name_Count.gameObject.SetActive(false);
            label_presentCnt.gameObject.SetActive(false);
        }

        m_presentID = int.Parse(_data.Id);
    }

    public int GetPresentID()
    {
        return m_presentID;
    }


    /// <summary>
    /// 送ったり取ったりした場合に使うよん
    /// </summary>
    public void SetCheck()
    {
        icon_check.SetActive(true);
    }

    /// <summary>
    /// 文字列の設定
    /// </summary>
    /// <param name="_message"></param>
    private void SetMessage(string _message)
    {
        label_description[0].text = string.Empty;
        label_description[1].text = string.Empty;

        int label_id = 0;

        foreach (char c in _message)
        {
            if (label_id == 0)
            {
                if (label_description[label_id].drawingDimensions.z > MASSAGE_MAX_WIDTH1 || c == NEXT_LINE_CODE)
                { label_id = 1; }
            }
            else if (label_id == 1)
            {
                if (label_description[label_id].drawingDimensions.z > MASSAGE_MAX_WIDTH1 || c == NEXT_LINE_CODE)
                { label_description[label_id].text += "..."; break; }
            }
            
            if (c != NEXT_LINE_CODE)label_description[label_id].text += c;
        }
    }

    //現在時刻と期限の日にちを算出
    public string SetDeadLine(string _deadline)
    {
        //残り時間がない場合の処理
        if (string.IsNullOrEmpty(_deadline) || _deadline == "0")
        {
            time_next.SetActive(false);
            time_day.SetActive(false);
            time_Indefinite.SetActive(true);
            return string.Empty;
        }

        string deadline = string.Empty;
        // Remaining whole days plus one, measured from NxDateTime.TaipeiNow. TimeSpan.Days
        // truncates toward zero: 2 days 5 hours left gives "3", and 10 hours left or 10 hours past
        // both give "1". DateTime.Parse throws on a string it cannot read.
        DateTime ttime  = NxDateTime.TaipeiNow();
        DateTime dltime = DateTime.Parse(_deadline);
        deadline = ((dltime - ttime).Days + 1).ToString();
        return deadline;
    }
}
