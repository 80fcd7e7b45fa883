/*
 * Builds a horizontal row of poster objects under this transform inside an NGUI scroll panel, lays
 * them out, and works out which poster is centred. Posters live in m_poster, and Sort places
 * poster i at i times the UIGrid cell width. The focus index comes from how far the panel has
 * moved from the start position recorded in Awake. With newOpen set, the last poster starts
 * hidden; SetInitPosterJust, NewPosterSlide, NewOpenIconView and NewOpenEffect then stage its
 * entrance, each acting on the last list element. Most direct scroll moves set the panel's
 * localPosition and its UIPanel clipOffset together.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestPosterSort : MonoBehaviour {
    public QuestCursorSort m_cursor;
    public GameObject pref_PosterData;
    public QuestMenu _questMenu;
    public GameObject m_PosterScroll;
    /// <summary>
    /// Scroll panel's local position captured in Awake. It is the origin for every scroll offset
    /// and for the focus calculation, and it is also handed to each poster's SetData.
    /// </summary>
    Vector3 m_CenterScrollPos;
    /// <summary>
    /// Poster instances in display order: element i sits in grid slot i and was filled from data
    /// element i.
    /// </summary>
    GameObjects m_poster = new GameObjects();
    /// <summary>
    /// Stored by NewPosterSlide and exposed read-only through SlideCallBack; it is not invoked
    /// here.
    /// </summary>
    Action m_NewPosterSlide;
    public Action SlideCallBack
    { get { return m_NewPosterSlide; } }

    void Awake()
    {
        // Must run before anything scrolls the panel, otherwise the recorded origin is already
        // offset.
        m_CenterScrollPos = m_PosterScroll.transform.localPosition;
    }

    /// <summary>
    /// Coroutine that creates one area poster per frame. It appends to m_poster without clearing
    /// it, so any earlier posters stay ahead of the new ones.
    /// </summary>
    public IEnumerator SetPoster(QuestAreaData.UseData[] _useData, bool newOpen)
    {
        for (int i = 0; i < _useData.Length; i++)
        {
            GameObject instance = (GameObject)GameObject.Instantiate(pref_PosterData,
                                transform.position, Quaternion.identity);
            instance.transform.parent = transform;
            instance.name = "AreaData" + _useData[i].areaID;
            // Combines the prefab's own scale with this transform's world scale, e.g. 1 × 0.5
            // gives 0.5. Sort later resets localScale to one.
            float targetScale = instance.transform.localScale.x *
                transform.lossyScale.x;
            instance.transform.localScale = new Vector3
                (targetScale, targetScale, targetScale);

            QuestAreaData data = instance.transform.GetComponent<QuestAreaData>();
            data.SetData(_questMenu, m_CenterScrollPos, _useData[i]);
            data.m_posterSort = GetComponent<QuestPosterSort>();
            // The newest entry starts hidden so it can be slid in later by SetInitPosterJust.
            if (newOpen && i == _useData.Length -1)
            {
                instance.SetActive(false);
            }
            m_poster.Add(instance);
            // Yielding here spreads the instantiation over several frames.
            yield return null;
        }

        Sort();
        yield return null;
    }

    /// <summary>
    /// Stage version, run synchronously. It reuses posters by index and only instantiates when the
    /// list is shorter than the data. Example: 5 existing posters and 3 entries reuse 0–2 and hide
    /// 3–4. The hidden extras stay in m_poster and still count toward Count and toward the last
    /// element.
    /// </summary>
    public void SetPoster(QuestStageData.UseData[] _useData, bool newOpen)
    {
        for (int i = 0; i < _useData.Length; i ++)
        {
            if (i >= m_poster.Count)
            {
                GameObject instance = (GameObject)GameObject.Instantiate(pref_PosterData,
                                    transform.position, Quaternion.identity);
                // The name is set only when the poster is created, so a reused poster keeps the
                // name from its first stage.
                instance.name = "StageData" + _useData[i].stageNo;
                instance.transform.parent = transform;

                float targetScale = instance.transform.localScale.x *
                    transform.lossyScale.x;
                instance.transform.localScale = new Vector3
                    (targetScale, targetScale, targetScale);

                m_poster.Add(instance);
            }

            m_poster[i].SetActive(true);
            // Resets the world position before Sort assigns the grid slot.
            m_poster[i].transform.position = transform.position;
            QuestStageData data = m_poster[i].transform.GetComponent<QuestStageData>();
            data.transform.GetComponent<QuestStageData>()
                .SetData(_questMenu, m_CenterScrollPos, _useData[i]);
            data.m_posterSort = GetComponent<QuestPosterSort>();
            if (newOpen && i == _useData.Length - 1)
            {
                // The hidden new stage starts without its new icon; NewOpenIconView switches it
                // back on.
                data.IsNewIcon = false;
                m_poster[i].SetActive(false);
            }
        }

        for (int i = _useData.Length; i < m_poster.Count; i++)
            m_poster[i].SetActive(false);

        Sort();
    }

    public void DeleatePoster()
    {
        foreach (GameObject _poster in m_poster)
        {
            GameObject.Destroy(_poster);
        }
        // Unity's Destroy takes effect at the end of the frame; the list is replaced at once.
        m_poster = new GameObjects();
    }

    public void InitScrollPos()
    {
        m_PosterScroll.transform.localPosition = new Vector3(
            m_CenterScrollPos.x,
            m_PosterScroll.transform.localPosition.y,
            m_PosterScroll.transform.localPosition.z);

        UIPanel uiPanel = m_PosterScroll.GetComponent<UIPanel>();
        // Example: with centre x 100, the offset becomes (-100, 0).
        uiPanel.clipOffset = new Vector2(-m_CenterScrollPos.x, 0);

    }
    /// <summary>
    /// Passing -1 selects the last poster. Scroll true animates through UICenterOnChild. False
    /// jumps directly: panel x = centre − cellWidth·_no, so cellWidth 200, _no 2 and centre 0 give
    /// −400. The clipOffset is then set to the negated delta of this move only, not to an
    /// accumulated value.
    /// </summary>
    public void SetInitPoster(int _no = -1,bool scroll = true)
    {
        if (_no == -1)
        {
            _no = m_poster.Count - 1;
        }
        if (scroll)
        {
            GameObject[] posters = m_poster.ToArray();
            // The empty-list guard covers only the animated branch.
            if (posters.Length <= 0)
                return;
            transform.GetComponent<UICenterOnChild>().CenterOn(posters[_no].transform);
        }
        else
        {
            float oldposterpos = m_PosterScroll.transform.localPosition.x;
            UIGrid grid = transform.GetComponent<UIGrid>();
            m_PosterScroll.transform.localPosition = new Vector3(
            m_CenterScrollPos.x - (grid.cellWidth * _no),
            m_PosterScroll.transform.localPosition.y,
            m_PosterScroll.transform.localPosition.z);

            oldposterpos = m_PosterScroll.transform.localPosition.x - oldposterpos;

            UIPanel uiPanel = m_PosterScroll.GetComponent<UIPanel>();
            uiPanel.clipOffset = new Vector2(-oldposterpos, 0);
        }
    }

    /// <summary>
    /// Toggles dragging and adds or removes UICenterOnClick on every poster, so clicking centres a
    /// poster only while scrolling is enabled. The null checks keep the component from being added
    /// twice.
    /// </summary>
    public void SetScrollView(bool _flg)
    {
        m_PosterScroll.GetComponent<UIScrollView>().enabled = _flg;

        foreach (GameObject _poster in m_poster)
        {
            if (_flg)
            {
                if (_poster.transform.GetComponent<UICenterOnClick>() == null)
                {
                    _poster.AddComponent<UICenterOnClick>();
                }
            }
            else
            {
                if (_poster.transform.GetComponent<UICenterOnClick>() != null)
                {
                    GameObject.Destroy(_poster.transform.GetComponent<UICenterOnClick>());
                }
            }

        }
    }

    /// <summary>
    /// Area id of the focused poster, or 0 when that poster has no QuestAreaData.
    /// </summary>
    public int GetFoucusAreaId()
    {
        GameObject[] posters = m_poster.ToArray();
        QuestAreaData data = posters[GetForcusPoster()].GetComponent<QuestAreaData>();
        if (data == null)
        {
            return 0;
        }
        return data.GetAreaId();
    }

    /// <summary>
    /// Stage id of the focused poster, or 0 when that poster has no QuestStageData.
    /// </summary>
    public int GetFoucusStageId()
    {
        GameObject[] posters = m_poster.ToArray();
        QuestStageData data = posters[GetForcusPoster()].GetComponent<QuestStageData>();
        if (data == null)
        {
            return 0;
        }
        return data.GetStageId();
    }

    /// <summary>
    /// Prepares the slide-in of the hidden last poster. It positions the panel and sets the from/to
    /// values of each poster's TweenPosition; NewPosterSlide starts the tweens. Positions assume
    /// Sort has already laid the posters out.
    /// </summary>
    public void SetInitPosterJust()
    {
        GameObject[] posters = m_poster.ToArray();
        UIGrid grid = transform.GetComponent<UIGrid>();
        float cellwidth = grid.cellWidth;

        if (posters.Length <= 0)
            return;

        // True when there are at least two posters; the else branch handles a single poster.
        if (posters.Length - 2 >= 0)
        {
            // scroll defaults to true here, so this centres on the second-to-last poster through
            // UICenterOnChild.
            SetInitPoster(posters.Length - 2);

            float oldposterpos = m_PosterScroll.transform.position.x;
            // Example: n = 4, cellWidth 200 gives panel x = centre − 400, which is slot 2, the
            // second-to-last poster.
            m_PosterScroll.transform.localPosition = new Vector3(
                m_CenterScrollPos.x + ((2 - posters.Length) * cellwidth),
                m_PosterScroll.transform.localPosition.y,
                m_PosterScroll.transform.localPosition.z);
            // The old value came from world position.x, while the move is applied to
            // localPosition.
            oldposterpos = ((2 - posters.Length) * cellwidth) + oldposterpos;

            UIPanel uiPanel = m_PosterScroll.GetComponent<UIPanel>();
            uiPanel.clipOffset = new Vector2(-oldposterpos, 0);

            GameObject newopenData = posters[posters.Length - 1];
            newopenData.SetActive(true);
            TweenPosition tween = null;
            TweenPosition[] others = new TweenPosition[posters.Length - 1];

            // The component on the new poster decides which component is read from the other
            // posters, so all posters are expected to be the same kind.
            QuestAreaData AreaData = newopenData.GetComponent<QuestAreaData>();
            if (AreaData != null)
            {
                for (int i = 0; i < posters.Length - 1; i++)
                {
                    QuestAreaData _area = posters[i].GetComponent<QuestAreaData>();
                    others[i] = _area.GetNewSliders();
                }
                tween = AreaData.GetNewSlide();
            }

            QuestStageData StageData = newopenData.GetComponent<QuestStageData>();
            if (StageData != null)
            {
                for (int i = 0; i < posters.Length - 1; i++)
                {
                    QuestStageData _stage = posters[i].GetComponent<QuestStageData>();
                    others[i] = _stage.GetNewSliders();
                }
                tween = StageData.GetNewSlide();
            }

            // Every existing poster slides one cell left, e.g. from 400 to 200.
            for (int i = 0; i < others.Length; i++)
            {
                others[i].from = posters[i].transform.localPosition;
                others[i].to = new Vector3(
                    posters[i].transform.localPosition.x - cellwidth,
                    posters[i].transform.localPosition.y,
                    posters[i].transform.localPosition.z);
            }

            // Example: n = 4, cellWidth 200 gives a start of 1400. The tween below moves it 5
            // cells left to 400, slot 2, where the previous second-to-last poster was.
            newopenData.transform.localPosition = new Vector3(
                cellwidth * (posters.Length + 3),
                newopenData.transform.localPosition.y,
                newopenData.transform.localPosition.z);

            tween.from = newopenData.transform.localPosition;
            tween.to = new Vector3(
                newopenData.transform.localPosition.x - (cellwidth * 5),
                newopenData.transform.localPosition.y,
                newopenData.transform.localPosition.z);
        }
        else
        {
            // Single poster: the panel moves one cell right of centre. The poster starts at 2
            // cells and tweens 1 cell left to x = cellWidth.
            m_PosterScroll.transform.localPosition = new Vector3(
                m_CenterScrollPos.x + cellwidth,
                m_PosterScroll.transform.localPosition.y,
                m_PosterScroll.transform.localPosition.z);

            GameObject newopenData = posters[posters.Length - 1];
            newopenData.SetActive(true);
            // Placeholder that is replaced by whichever data component supplies its tween.
            TweenPosition tween = new TweenPosition();
            QuestAreaData AreaData = newopenData.GetComponent<QuestAreaData>();
            if (AreaData != null)
            {
                tween = AreaData.GetNewSlide();
            }

            QuestStageData StageData = newopenData.GetComponent<QuestStageData>();
            if (StageData != null)
            {
                tween = StageData.GetNewSlide();
            }

            newopenData.transform.localPosition = new Vector3(
                cellwidth * (posters.Length + 1),
                newopenData.transform.localPosition.y,
                newopenData.transform.localPosition.z);

            tween.from = newopenData.transform.localPosition;
            tween.to = new Vector3(
                newopenData.transform.localPosition.x - (cellwidth * 1),
                newopenData.transform.localPosition.y,
                newopenData.transform.localPosition.z);
            QuestStageData stage_component = posters[posters.Length - 1].GetComponent<QuestStageData>();
            if (stage_component != null)
            {
                // The new icon stays off until NewOpenIconView.
                stage_component.IsNewIcon = false; ;
            }
        }
    }

    /// <summary>
    /// Starts the staged slide. The last poster receives TweenNewSlide and all others receive
    /// TweenNewSliders through SendMessage, then the callback is stored.
    /// </summary>
    public void NewPosterSlide(Action callback)
    {
        GameObject[] posters = m_poster.ToArray();
        GameObject newData = posters[posters.Length - 1];
        newData.SendMessage("TweenNewSlide");
        for (int i = 0; i < posters.Length - 1; i++)
        {
            posters[i].SendMessage("TweenNewSliders");
        }
        m_NewPosterSlide = callback;
    }

    /// <summary>
    /// Area posters use NewIconView; stage posters re-enable IsNewIcon and start its animation.
    /// </summary>
    public void NewOpenIconView()
    {
        GameObject[] posters = m_poster.ToArray();
        QuestAreaData AreaData = posters[posters.Length - 1].GetComponent<QuestAreaData>();
        if (AreaData != null)
        {
            AreaData.NewIconView();
        }

        QuestStageData StageData = posters[posters.Length - 1].GetComponent<QuestStageData>();
        if (StageData != null)
        {
            StageData.IsNewIcon = true;
            StageData.StartNewOpenIconAnimation();
        }
    }

    public void NewOpenEffect()
    {
        GameObject[] posters = m_poster.ToArray();
        QuestAreaData AreaData = posters[posters.Length - 1].GetComponent<QuestAreaData>();
        if (AreaData != null)
        {
            AreaData.NewOpenSSAView();
        }

        QuestStageData StageData = posters[posters.Length - 1].GetComponent<QuestStageData>();
        if (StageData != null)
        {
            StageData.NewOpenSSAView();
        }
    }

    /// <summary>
    /// Expects every poster to carry QuestAreaData. The focus index is recomputed on each
    /// iteration.
    /// </summary>
    public void StageSelectTween()
    {
        GameObject[] posters = m_poster.ToArray();
        for (int i = 0; i < posters.Length; i++)
        {
            QuestAreaData AreaData = posters[i].GetComponent<QuestAreaData>();
            if (i == GetForcusPoster())
            {
                AreaData.SelectTween();
            }
            else
            {
                AreaData.NoSelectTween();
            }
        }
    }

    /// <summary>
    /// Lays poster i at (i·cellWidth, 0, 0) with unit scale, e.g. 0, 200, 400 for cellWidth 200. It
    /// disables child tweeners so they cannot move the posters off these slots.
    /// </summary>
    public void Sort()
    {
        UIGrid grid = transform.GetComponent<UIGrid>();
        GameObject[] posters = m_poster.ToArray();
        for (int i = 0; i < posters.Length; i++)
        {
            posters[i].transform.localScale = Vector3.one;
            posters[i].transform.localPosition = new Vector3(
                i * grid.cellWidth, 0, 0);
            // By default GetComponentsInChildren skips inactive objects, so tweeners on posters
            // hidden at this point stay enabled.
            UITweener[] tweeners = posters[i].GetComponentsInChildren<UITweener>();
            foreach (UITweener tweeners_component in tweeners)
            {
                tweeners_component.enabled = false;
            }
        }
    }

    /// <summary>
    /// Same tweener shutdown as Sort, but without re-laying out the posters.
    /// </summary>
    public void TweenerEnd()
    {
        GameObject[] posters = m_poster.ToArray();
        for (int i = 0; i < posters.Length; i++)
        {
            UITweener[] tweeners = posters[i].GetComponentsInChildren<UITweener>();
            foreach (UITweener tweeners_component in tweeners)
            {
                tweeners_component.enabled = false;
            }
        }
    }

    /// <summary>
    /// Computes the focus index. position = −panelX − firstPosterX + centreX. The index is
    /// round(|position| / cellWidth), clamped to 0..Count−1. Example: centre 0, panel −410, first
    /// poster 0, width 200 gives 2.05, so index 2. A negative position, from dragging right past
    /// the start, gives 0.
    /// </summary>
    public int GetForcusPoster()
    {
        UIGrid grid = transform.GetComponent<UIGrid>();

        if (m_poster.Count == 0)
            return 0;

        float position = -1 * m_PosterScroll.transform.localPosition.x - 
            m_poster[0].transform.localPosition.x + m_CenterScrollPos.x;
        int now_Area = Mathf.RoundToInt(Mathf.Abs(position / grid.cellWidth));

        GameHelper.Log("Pos:" + position + " now_Area" + now_Area);
        if (position < 0)
            now_Area = 0;
        if (now_Area > m_poster.Count - 1)
            now_Area = m_poster.Count - 1;

        return now_Area;
    }

    /// <summary>
    /// Acts only when exactly one poster exists: it re-sorts and returns the panel to centre with a
    /// zero clip offset.
    /// </summary>
    public void Reset()
    {
        if (m_poster.Count == 1)
        {
            Sort();
            m_PosterScroll.transform.localPosition = new Vector3(
                m_CenterScrollPos.x,
                m_PosterScroll.transform.localPosition.y,
                m_PosterScroll.transform.localPosition.z);

            UIPanel uiPanel = m_PosterScroll.GetComponent<UIPanel>();
            uiPanel.clipOffset = new Vector2(0, 0);
        }
    }
}
