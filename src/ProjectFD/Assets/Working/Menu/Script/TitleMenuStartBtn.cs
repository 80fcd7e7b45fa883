/*
 * Start-game tap. It logs an analytics event, plays the button sound and writes Title_HOME. The
 * title state's checking phase turns that into the loading and exit sequence.
 */
using UnityEngine;

using Pluto.Menu;
using Pluto;

namespace Pluto.Menu
{
public class TitleMenuStartBtn : MonoBehaviour
{
	TitleMenuData _titlemenuData;

	[SerializeField] string _seName;

    // Use this for initialization
    void Start ()
	{
		_titlemenuData = GameObject.Find("TitleMenuData").GetComponent<TitleMenuData>();
	}

	//ホーム画面へ進むボタン
	public void OnHomeBtnClick()
	{
		AnalyticsManager.LogEvent(AnalyticsManager.CLICK_TAP_SCREEN);
        _titlemenuData.SePlay(_seName);

		SceneTitleMenu _titleMenu = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();

		//ホーム画面へ遷移
        _titleMenu.RootId = (int)SceneTitleMenu.TitleMenu_ROOT_ID.Title_HOME;
    }
}
}
