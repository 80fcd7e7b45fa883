/*
 * Builds a vertical list of present entries from a list of gifts, spawning one prefab per gift
 * over several frames, and keeps that list in m_presentData. Update then turns entries on or off
 * by their world height once spawning has finished and a short delay has passed. CheckItem marks
 * entries whose present ID matches a given gift, and DataDeleate destroys every entry and resets
 * the scroll state before a fresh SetData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pluto.Model;

public class PresentSort : MonoBehaviour
{
    //バグ発生に備えて1Frameに管理できる限界数
    private const int OVER_FREAME_COUNT = 3;

    public GameObject prefab_PresentData;
    public PresentBox _presentBox;
    public UILabel m_label_NowNumber;
    public GameObject _PresentScrollView;
    /// <summary>
    /// Captured in Start so that each SetData can scroll the view back to its starting position.
    /// </summary>
    private Vector3 Reset_PresentScrollViewPos;

    private bool activeChangeFlg = false;
    /// <summary>
    /// Seconds left before culling starts, counted down in Update once activeChangeFlg is set.
    /// </summary>
    private float activeChangeTime = 0;

    private List<PresentData> m_presentData = new List<PresentData>();

    public bool ActiveChangeFlg
    {
        get { return activeChangeFlg; }
    }

	// Use this for initialization
	void Start () 
    {
        Reset_PresentScrollViewPos = _PresentScrollView.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
    {
        //autoキャストで表示範囲外のスプライトのUpdate処理を止めます
        if (activeChangeFlg == true)
        {
            if (activeChangeTime < 0)
            {
                foreach (PresentData data in m_presentData)
                {
                    // An entry stays active only while its world y lies strictly between -2 and 2;
                    // all others are deactivated every frame.
                    if (Mathf.Abs(data.transform.position.y) < 2)
                    {
                        data.gameObject.SetActive(true);
                    }
                    else
                    {
                        data.gameObject.SetActive(false);
                    }
                }
            }
            else
            { 
                activeChangeTime -= Director.DeltaTime;
            }                
        }
        
	}

    public void SetData(List<Pluto.Model.Gift> _data) 
    {
        // A new list is created rather than cleared, so the coroutine below fills the new list.
        m_presentData = new List<PresentData>();
        m_label_NowNumber.text = _data.Count.ToString();
        StartCoroutine(CoroutineDataInstans(_data));

        //ScrollViewのサイズ決め
        if (_data.Count > 3)
        {
            _PresentScrollView.GetComponent<UIScrollView>().enabled = true;
        }
        else
        {
            _PresentScrollView.GetComponent<UIScrollView>().enabled = false;
        }
        _PresentScrollView.transform.localPosition = Reset_PresentScrollViewPos;
    }

    public void CheckItem(List<Pluto.Model.Gift> _data) 
    {
        List<PresentData> _checklist = new List<PresentData>();
        foreach (Gift id in _data)
        { 
            foreach (PresentData data in m_presentData)
            {
                // int.Parse throws a FormatException if a gift Id is not numeric.
                if (data.GetPresentID() == int.Parse(id.Id))
                {
                    _checklist.Add(data);
                }
            }
        }
        foreach (PresentData data in _checklist)
        {
            data.SetCheck();
        }
    }

    public void DataDeleate() 
    {
        foreach (PresentData data in m_presentData)
        {
            Destroy(data.gameObject);
        }
        activeChangeFlg = false;
        m_presentData = new List<PresentData>();
        // Resets the panel's clip offset so the next list starts unscrolled.
        _PresentScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
    }

    private IEnumerator CoroutineDataInstans(List<Pluto.Model.Gift> _data)  
    {
        int count = 0;
        foreach (Gift data in _data)
        {
            GameObject obj = Instantiate(prefab_PresentData) as GameObject;
            obj.transform.parent = transform;
            obj.name = obj.name + data.Id;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Entries are stacked 140 units apart downward: 0, -140, -280 and so on.
            obj.transform.localPosition = new Vector3(0, -140 * count, 0);

            PresentData presentData = obj.GetComponent<PresentData>();
            presentData.SetData(_presentBox, data);
            m_presentData.Add(presentData);

            // Yields after the entries with index 0, 10, 20 and so on; 25 gifts take four frames,
            // counting the final yield.
            if (count % 10 == 0)
                yield return null;

            count++;
        }
        activeChangeFlg = true;
        // Culling starts one second after the last entry is spawned.
        activeChangeTime = 1;
        yield return null;
    }
}
