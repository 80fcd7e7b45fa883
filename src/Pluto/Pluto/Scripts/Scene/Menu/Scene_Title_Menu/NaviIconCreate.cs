/*
 * Keeps a single SpriteStudio navigator animation as a child of this object. The first
 * SetNaviIconStart loads "SEF_decision" from the cache, puts it on the UI layer, and stores its
 * root and view; later calls only move it and change its draw offset. Update restarts the "loop"
 * label once playback reaches the clip's end or the frame limit. SetNaviIconEnd raises that limit
 * to 120 for the "end" label, after which the limit returns to 80.
 */
using UnityEngine;

public class NaviIconCreate : MonoBehaviour 
{
	private SojournSSA m_naviSSA;
	private Script_SpriteStudio_PartsRoot m_naviSSPR;
	private Script_SpriteStudio_DrawManagerView m_naviDMV;

	private int m_naviEndFrame = 80;

	void Update () 
	{
		if (m_naviDMV != null) {
			// With the default limit of 80, the loop restarts at frame 80 or at the clip's end,
			// whichever comes first.
			if (m_naviSSPR.FrameNoNow >= m_naviSSPR.FrameNoEnd || m_naviSSPR.FrameNoNow >= m_naviEndFrame) {
				m_naviEndFrame = 80;
				m_naviSSA.PlayWithLabel ("loop", "end");
			}
		}
	}

	// マップ上のナビゲーターアイコン生成
	public void SetNaviIconStart(ResourceCache cache, Vector3 pos, int drawOfs)
	{
		if(m_naviSSA == null){
			GameObject naviIllustObj = cache.GetResource("SEF_decision",typeof(GameObject))as GameObject;
			if(naviIllustObj != null){
				m_naviSSA = SojournSSA.Factory(naviIllustObj, null, true);
				if(m_naviSSA != null){
					m_naviSSA.transform.parent = transform;
					m_naviSSA.gameObject.layer = LayerMask.NameToLayer("UI");
					// Iterating a Transform visits direct children only, so deeper descendants
					// keep their original layer.
					foreach(var child in m_naviSSA.gameObject.transform){
						Transform t = (Transform)child;
						t.gameObject.layer = LayerMask.NameToLayer("UI");
					}
					m_naviSSA.transform.localPosition = pos;
					m_naviSSA.transform.localScale = gameObject.transform.localScale;
					m_naviSSPR = m_naviSSA.SSRoot;
					m_naviDMV = m_naviSSA.SSView;
					m_naviDMV.OffsetDrawQueue = drawOfs;
				}
			}
		} else {
			m_naviSSA.transform.localPosition = pos;
			m_naviDMV.OffsetDrawQueue = drawOfs;
		}
		m_naviSSA.PlayWithLabel ("loop", "end");
	}
	public void SetNaviIconEnd()
	{
		if (m_naviSSA == null) {
			return;
		}
		// The higher limit gives the "end" label room to play past frame 80 before Update sends it
		// back to "loop".
		m_naviEndFrame = 120;
		m_naviSSA.PlayWithLabel ("end", "_end");
	}

	// ナビゲーターアイコン破棄
	public void DestroyNaviIcon()
	{
		if(m_naviSSA != null){
			// Clearing the reference makes the next SetNaviIconStart build a new instance from the
			// cache.
			DestroyImmediate(m_naviSSA.gameObject,true);
			m_naviSSA = null;
		}
	}
}
