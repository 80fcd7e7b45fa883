/*
 * On Start, projects the bottom edge of the RankingScrollView panel's clip region to screen space.
 * If that edge sits above the screen bottom, the clip region is stretched down to meet it.
 */
using UnityEngine;
using Pluto.RaidRanking;

namespace Pluto.Menu
{
public class RaidRankingMenuUI : MonoBehaviour 
{
	void Awake()
	{
	}

	void Start()
	{
		var cam				= GameObject.Find("Camera").GetComponent<Camera>();
		
		var bottomObj		= GameObject.Find("RankingScrollView").gameObject;
        var scrollRect 		= bottomObj.GetComponent<UIPanel>();
        var rect			= scrollRect.baseClipRegion;
        var localPos		= bottomObj.transform.localPosition;

		// The clip region is a Vector4 of centre x, centre y, width and height. This gives centre
		// y plus clip offset minus half the height, which is the bottom edge.
		localPos.y			= -(rect.w/2 - rect.y - scrollRect.clipOffset.y);
		
		var underPos		= cam.WorldToScreenPoint(bottomObj.transform.TransformPoint(localPos));
		GameHelper.Log("underPos : " + underPos);

		if (0 < underPos.y)
		{
			// The height grows by half the gap and the centre drops by a quarter, so the top edge
			// stays put. With underPos.y 40, y drops by 10 and w grows by 20.
			rect.y			-= (underPos.y / 4);
			rect.w			+= (underPos.y / 2);
			
			scrollRect.baseClipRegion = rect;
			
			GameHelper.Log("resize RankingScrollView : " + rect);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
}
