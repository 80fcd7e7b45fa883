/*
 * Yes button handler that closes the WarningBravo popup by calling WarningDisp(false, ...) on the
 * RaidMenu scene object.
 */
using UnityEngine;
using Pluto.RaidRanking;
using Pluto.Model;


namespace Pluto.Raid
{
public class WarningBravo : MonoBehaviour 
{
	public void OnYesClick()
	{
		SceneRaidMenu rDmenu = GameObject.Find ("RaidMenu").GetComponent<SceneRaidMenu>();
		rDmenu.WarningDisp (false, "WarningBravo", string.Empty);
	}
	
}
}
