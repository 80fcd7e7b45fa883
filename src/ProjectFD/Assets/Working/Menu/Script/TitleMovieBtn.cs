/*
 * Button that asks for the next title movie. It plays its sound, resets the idle countdown to 30
 * seconds and writes Title_NextMOVIE for the title state to act on.
 */
using UnityEngine;

using Pluto.Menu;


namespace Pluto.Menu
{
public class TitleMovieBtn : MonoBehaviour
{
	TitleMenuData _titlemenuData;

	[SerializeField] string _seName;

	// Use this for initialization
	void Start ()
	{
		_titlemenuData = GameObject.Find("TitleMenuData").GetComponent<TitleMenuData>();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnBtnClick()
	{
		_titlemenuData.SePlay(_seName);

		TitleTimer _title_timer = GameObject.Find("TouchScreenFont").GetComponent<TitleTimer>();
		// Resets the TitleTimer countdown to 30 seconds.
		_title_timer.sec = 30;

		SceneTitleMenu _titleMenu = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
		_titleMenu.RootId = (int)SceneTitleMenu.TitleMenu_ROOT_ID.Title_NextMOVIE;
	}
}
}
