using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カーソルの座標と現在の座標で、何番目のポスターを選択しているかをわかるようにする
/// </summary>
public class QuestCursorSort : MonoBehaviour 
{
	public GameObject	pref_cursor;
	public GameObject	m_anchorobj;

	private const string FORCUS_SPRITE = "icon_carousel_on";
	private const string NOT_SPRITE = "icon_carousel_off";

	private float CURSOR_SPACE = 25.0f;
	private float AREA_SPACE = 400.0f;

	private float m_startpos_x;

	private List<UISprite> m_cursorList = new List<UISprite>();

	private int	m_posterCnt;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		AREA_SPACE *= transform.lossyScale.x;
		CURSOR_SPACE *= transform.lossyScale.x;
		m_startpos_x = m_anchorobj.transform.position.x;
		m_startpos_x = 0;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
	
	}

	/// <summary>
	/// カーソルのセット
	/// </summary>
	/// <param name="_count">Count.</param>
	public void SetCursor(int _count)
	{
		m_posterCnt = _count;
	}

	/// <summary>
	/// カーソル削除
	/// </summary>
	public void DeleateCursor()
	{
		foreach (var v in m_cursorList) {
			GameObject.Destroy(v.gameObject);
		}
		m_cursorList = new List<UISprite>();
	}

	/// <summary>
	/// スライドアニメーションが終わったときに、その中心位置から何番目のポスターを表示させているかを返す
	/// </summary>
	/// <returns>The fircus poster.</returns>
	public int GetForcusPoster()
	{
		//cmp ダウンキャスト Int
		int cmp = Mathf.RoundToInt(Mathf.Abs((m_anchorobj.transform.position.x-m_startpos_x)/AREA_SPACE));

		if(m_anchorobj.transform.position.x - m_startpos_x > 0) {
			cmp = 0;
		}

		if(cmp > m_posterCnt-1) {
			cmp = m_posterCnt-1;
		}

		return cmp;
	}
}
