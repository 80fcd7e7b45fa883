/*
 * Caches RaidMenuData in Awake, and on a Yes click calls its OnServerTutorial131_ method. Awake
 * must have run before the button can be clicked.
 */
using UnityEngine;
using Pluto.RaidRanking;
using Pluto.Model;


namespace Pluto.Raid
{
public class WarningTutorialRaid01 : MonoBehaviour 
{
	RaidMenuData _raidmenuData;

	// Use this for initialization
	void Awake () 
	{
		_raidmenuData = GameObject.Find ("RaidMenuData").GetComponent<RaidMenuData>();
		
	}

	public void OnYesClick()
	{
		_raidmenuData.OnServerTutorial131_ ();
	}
	
}
}
