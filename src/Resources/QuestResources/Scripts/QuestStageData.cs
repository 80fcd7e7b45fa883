/*
 * Shows one area header: a localized area name, an optional campaign ribbon, and an icon
 * instantiated from a ResourceCache entry. Awake sets the scale to zero. SetData deactivates the
 * object, and SetView(true) starts the enter tween and reactivates it.
 */
using UnityEngine;

public class QuestStageAreaData : QuestTweenBase
{
    const float CAMPAIGN_HEIGHT = -12.0f;
    public UILocalize m_label_ribbon;
    public GameObject m_icon_ribbon;
    public GameObject m_sprite_area_pos;
    public UILocalize m_label_areaname;

    private GameObject m_sprite_area;

    void Awake()
    {
        transform.localScale = Vector3.zero;
    }
    public void SetData(QuestAreaData.UseData _data, ResourceCache _cache)
    {
        SetCampaign(_data.SetCampaign);

        m_label_areaname.key = _data.areaName;

        // After this, only SetView(true) reactivates the object.
        gameObject.SetActive(false);
        // Removes the previous icon so repeated SetData calls do not stack icons.
        Destroy(m_sprite_area);
        GameObject go = _cache.GetResource("Icon", typeof(GameObject)) as GameObject;
        if (go != null)
        {
            // The icon is parented under m_sprite_area_pos with zero local offset and unit scale.
            // It gets depth 302, and its whole hierarchy is put on the UI layer.
            m_sprite_area = Instantiate(go, m_sprite_area_pos.transform.localPosition,
                Quaternion.identity) as GameObject;
            m_sprite_area.transform.parent = m_sprite_area_pos.transform;
            m_sprite_area.transform.localScale = Vector3.one;
            m_sprite_area.transform.localPosition = Vector3.zero;

            m_sprite_area.GetComponent<UI2DSprite>().depth = 302;
            GameHelper.SetLayerToAllGameObjects(m_sprite_area, GameHelper.UILayer);
        }
    }

    /// <summary>
    /// An empty string hides the ribbon and puts the name at y 0. Any other value, including null,
    /// shows the ribbon, lowers the name to CAMPAIGN_HEIGHT (−12) and sets the ribbon key.
    /// </summary>
    void SetCampaign(string _text)
    {
        if (_text == string.Empty)
        {
            m_icon_ribbon.SetActive(false);
            m_label_areaname.transform.localPosition = new Vector3(m_label_areaname.transform.localPosition.x,
                0,
                m_label_areaname.transform.localPosition.z);
        }
        else
        {
            m_icon_ribbon.SetActive(true);
            m_label_areaname.transform.localPosition = new Vector3(m_label_areaname.transform.localPosition.x,
                CAMPAIGN_HEIGHT,
                m_label_areaname.transform.localPosition.z);
            m_label_ribbon.key = _text;
        }
    }

    public void SetView(bool view)
    {
        if (view)
        {
            PlayTweenWithTagId("StageAreaEnter", true);
            gameObject.SetActive(true);
        }
        else
        {
            // Leaving plays the tween but does not deactivate the object.
            PlayTweenWithTagId("StageAreaLeave", true);
        }
    }
}
