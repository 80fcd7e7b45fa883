/*
 * Yes button of the transfer-complete warning. It hides the WarningTransfer child and writes
 * Title_RELOAD, which the transfer state turns into a cache clean and a reboot into Boot.
 */
using UnityEngine;

using Pluto.Menu;

namespace Pluto.Menu
{
public class WarningTransfer : MonoBehaviour {

	public void OnYesClick()
	{
		SceneTitleMenu _titleMenuClass = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
		_titleMenuClass.WarningDisp(false, "WarningTransfer", string.Empty);
        _titleMenuClass.RootId = (int)SceneTitleMenu.TitleMenu_ROOT_ID.Title_RELOAD;
    }

}
}
