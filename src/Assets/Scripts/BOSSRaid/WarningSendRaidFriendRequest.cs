/*
 * Yes button handler that closes the friend request warning by calling WarningDisp with false on
 * the scene object named RaidMenu.
 */
using UnityEngine;
using Pluto.RaidRanking;
using Pluto.Model;


namespace Pluto.Raid
{
public class WarningSendRaidFriendRequest : MonoBehaviour 
{
	public void OnYesClick()
	{
		SceneRaidMenu rDmenu = GameObject.Find ("RaidMenu").GetComponent<SceneRaidMenu>();
		rDmenu.WarningDisp (false, "WarningSendFriendRequest", string.Empty);
	}
	
}
}
