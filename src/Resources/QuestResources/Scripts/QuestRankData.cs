/*
 * Fills ranking rows with a name, points and a rank badge from UseData entries. It also plays
 * tagged tweens to show, hide or reposition the panel. Awake sets the scale to zero, so the panel
 * starts invisible.
 */
using UnityEngine;

public class QuestRankData : QuestTweenBase
{

    public UISprite[] m_icon_rank_no;
    public UILabel[] m_label_rankname;
    public UILabel[] m_label_rankpoint;
    public UILabel[] m_label_rank_no;
    public GameObject[] m_icon_noRibon_rank_no;

    string[] RANKING_ICON_NAME = new string[3]
    {
        "icon_medal_1", "icon_medal_2" , "icon_medal_3"
    };

    void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    public void SetData(UseData[] _data)
    {
        // Counts only filled rows. An entry with an empty name and zero points is skipped, so data
        // [A, empty, B] fills rows 0 and 1.
        int index = 0;
        for (int i = 0; i < _data.Length; ++i)
        {
            if (_data[i].name == string.Empty
                && _data[i].point == 0)
                continue;

            m_label_rankname[index].text = _data[i].name;
            m_label_rankpoint[index].text = _data[i].point.ToString ();
            SetRankNo(_data[i].rankNo, _data[i].point, index);
            index++;
        }
    }

    /// <summary>
    /// Rank 0 hides both badges. Ranks 1–3 show the medal sprite RANKING_ICON_NAME[rank−1]. Higher
    /// ranks show the numeric badge.
    /// </summary>
    void SetRankNo(int _rankNo,int point, int _root)
    {
        if (_rankNo == 0)
        {
            m_icon_noRibon_rank_no[_root].gameObject.SetActive(false);
            m_icon_rank_no[_root].gameObject.SetActive(false);
        }
        else if (_rankNo <= 3)
        {
            m_icon_noRibon_rank_no[_root].gameObject.SetActive(false);
            m_icon_rank_no[_root].gameObject.SetActive(true);
            m_icon_rank_no[_root].spriteName =
                RANKING_ICON_NAME[_rankNo - 1];
        }
        else
        {
            // Badge width grows with the digit count, capped at 5. Rank 12 gives 2·6 + 24 = 36;
            // rank 1234567 gives 5·6 + 24 = 54.
            int rankLength = _rankNo.ToString().Length > 5 ? 5 : _rankNo.ToString().Length;
            m_icon_noRibon_rank_no[_root].gameObject.SetActive(true);
            m_icon_rank_no[_root].gameObject.SetActive(false);
            UISprite rankBack = m_icon_noRibon_rank_no[_root].GetComponent<UISprite>(); 
            rankBack.width = (rankLength * 6) + 24;
            m_label_rank_no[_root].text = _rankNo.ToString();
        }
    }

    public void SetView(bool view)
    {
        if (view)
        {
            PlayTweenWithTagId("RankDataEnter", true);
        }
        else
        {
            PlayTweenWithTagId("RankDataLeave", true);
        }
    }   

    public void SetTweenPosition(bool isArea)
    {
        if (isArea)
        {
            PlayTweenWithTagId("RankDataAreaPos", true);
        }
        else
        {
            PlayTweenWithTagId("RankDataStagePos", true);
        }
    }

    public void SetPosition(bool isArea)
    {
        // Only the stage layout gets a fixed position; the area layout keeps the current one.
        if (!isArea)
        {
            transform.localPosition = new Vector3(110.5f, 190, 0);
        }
    }

   public struct UseData
    {
        public int rankNo;
        public string name;
        public int point;
    }
}
