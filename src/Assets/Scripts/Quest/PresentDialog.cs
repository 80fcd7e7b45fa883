/*
 * Shows a gift-received dialog for a list of gifts. It displays the first gift's name, an " x N"
 * count for non-monster gifts above one, a line saying how many others came with it, and a
 * fallback text when the list is empty. The name and count labels are then placed side by side and
 * centred as a group.
 */
using UnityEngine;
using System.Collections.Generic;
using static gv;
using Pluto.Model;


public class PresentDialog : MonoBehaviour

{
    private const int SCROLL_HEIGHT = 300; 
	public UILabel m_label_dialog;
    public UILabel m_label_getWord;
    public UILabel m_label_count;

    //文字リストデータセット
    string UnitString;
    string UpperLimitString;

   
    
    void Start()
    {
        base.gameObject.SetActive(false);
        UnitString       = " x ";
        UpperLimitString = Localized.Text("PR_10");
	}
	
	void Update() { }

    public void SetData(List<Gift> _responseData)
    {
        base.gameObject.SetActive(true);
        m_label_count.gameObject.SetActive(false);
        m_label_count.text = string.Empty;

        #region 一個も取れなかった場合

        // An empty list shows the upper-limit text centred and hides the extra-gifts line.
        if (_responseData.Count == 0)
        {
            // データ無しフレーム
            m_label_dialog.text = UpperLimitString;
            m_label_dialog.transform.localPosition = Vector3.zero;
            m_label_getWord.gameObject.SetActive(false);
            return;
        }

        #endregion
        #region 個数内容設定
        if (_responseData.Count == 1) 
        { 
            m_label_getWord.text = Localized.Text("PR_07");
            m_label_getWord.gameObject.SetActive(true);
        }
        else 
        {
            // PR_12 gets the number of gifts besides the first, so a list of three formats it with
            // 2.
            m_label_getWord.text = string.Format(Localized.Text("PR_12"), _responseData.Count -1);
            m_label_getWord.gameObject.SetActive(true);
        }
        #endregion

        #region 名前と個数設定
        //名前の設定
        if (_responseData[0].GiftKind == GiftType.Monster)
        {
            m_label_dialog.text                    = Localized.Text(_responseData[0].Name);
            m_label_dialog.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_label_dialog.text = Localized.Text(_responseData[0].Name);
            
            if (_responseData[0].Count > 1)
            {
                m_label_count.gameObject.SetActive(true);
                m_label_count.text = UnitString + _responseData[0].Count;
            }
        }

        //位置算出
        float offset = (_responseData[0].Count > 1) ? 10.0f : 0.0f;
        float adjust = m_label_dialog.localSize.x + m_label_count.localSize.x + offset;
        m_label_dialog.transform.localPosition = new Vector3((m_label_dialog.localSize.x - adjust) / 2.0f, 19.0f, 0.0f);
        float pos = m_label_dialog.localSize.x / 2.0f + m_label_dialog.transform.localPosition.x + m_label_count.localSize.x / 2.0f + offset;
        m_label_count.transform.localPosition = new Vector3(pos, m_label_count.transform.localPosition.y, m_label_count.transform.localPosition.z);
        #endregion
    }

    public void EndDialog()
    {
        base.gameObject.SetActive(false);
    }
}
