/*
 * Yes button of the no-input warning. It hides the WarningNoInput child of the TitleMenu object
 * through WarningDisp.
 */
using UnityEngine;

using Pluto.Menu;

namespace Pluto.Menu
{
public class WarningNoInput : MonoBehaviour {

	public void OnYesClick()
	{
		SceneTitleMenu _titleMenuClass = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
		_titleMenuClass.WarningDisp(false, "WarningNoInput", string.Empty);
	}
}
}
