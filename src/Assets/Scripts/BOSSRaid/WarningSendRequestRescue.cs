/*
 * Yes button handler that closes the rescue request warning. It finds the RaidMenu scene object
 * and calls WarningDisp with false and this warning's name.
 */
using UnityEngine;
using Pluto.RaidRanking;
using Pluto.Model;


namespace Pluto.Raid
{
public class WarningSendRequestRescue : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
	}
	
	public void OnYesClick()
	{
		SceneRaidMenu rDmenu = GameObject.Find ("RaidMenu").GetComponent<SceneRaidMenu>();
		rDmenu.WarningDisp (false, "WarningSendRequestRescue", string.Empty);
	}

	
}
}
