/*
 * Builds the scrollable item list. SetData creates one ItemData row per item over several frames,
 * then repositions the grid. After a one-second delay, each frame it activates only the rows near
 * world y 0. DataDeleate destroys the rows, stops that culling and resets the scroll clip offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pluto.Model;

public class ItemSort : MonoBehaviour {
	public GameObject prefab_ItemData;
	List<ItemData> m_itemData = new List<ItemData>();
	
	public UILabel m_label_NowNumber;
	public GameObject _ItemScrollView;
	
	private Vector3 Reset_ItemScrollViewPos;
	
	private const int OVER_FREAME_COUNT = 3;

	private bool  activeChangeFlg = false;
	private float activeChangeTime;
	// Use this for initialization
	void Start () {
		Reset_ItemScrollViewPos = _ItemScrollView.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if(activeChangeFlg)
		{
			if(activeChangeTime < 0.0f)
			{
				foreach(ItemData item in m_itemData)
				{
					// Rows more than 2 world units above or below y 0 are deactivated.
					if(Mathf.Abs(item.transform.position.y) < 2.0f)
					{
						item.gameObject.SetActive(true);
					}
					else
					{
						item.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				activeChangeTime -= Director.DeltaTime;
			}
		}
	}
	
	public void SetData(List<Item> _data)
	{
		m_itemData = new List<ItemData>();
		
		m_label_NowNumber.text = _data.Count.ToString();
		
		StartCoroutine(this.CoroutineDataInstans(_data));
		
		// Scrolling is enabled only for more than three items.
		if(_data.Count > OVER_FREAME_COUNT)
		{
			_ItemScrollView.GetComponent<UIScrollView>().enabled =  true;
		}
		else
		{
			_ItemScrollView.GetComponent<UIScrollView>().enabled =  false;
		}
	
		_ItemScrollView.transform.localPosition = Reset_ItemScrollViewPos;
	}
	
	public void DataDeleate()
	{
		foreach (ItemData data in m_itemData)
		{
			Destroy(data.gameObject);
		}
		activeChangeFlg = false;
		m_itemData = new List<ItemData>();
		_ItemScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
	}
	
	private IEnumerator CoroutineDataInstans(List<Item> _data)
	{
		int count = 0;
		foreach (Item data in _data) 
		{
		    GameObject obj = Instantiate(prefab_ItemData) as GameObject;
		    obj.transform.parent = transform;
			obj.name = data.Name;
		    obj.transform.localScale = new Vector3(1, 1, 1);
	
		    ItemData itemData = obj.GetComponent<ItemData>();
		    itemData.SetData(data);
			m_itemData.Add(itemData);
			// Yields a frame after items 0, 5, 10 and so on, spreading instantiation of large
			// lists across frames.
			if(count % 5 == 0) yield return null;
		    count++;
		}
		transform.GetComponent<UIGrid>().repositionNow =  true;
		activeChangeFlg = true;
		// Delay before culling starts, counted down by Director.DeltaTime in Update.
		activeChangeTime = 1.0f;
		yield return null;
	}
}
