/*
 * Sends a "/strengthen_monster" call naming the monster to strengthen and the monsters used as
 * material. send wraps a new instance and the listener in DefaultHttpRequest.send.
 */
using System.Collections.Generic;
using Pluto.Model;
using Pluto.Network;

/**********************************************************
 * リクエスト
 **********************************************************/
/// <summary>
/// モンスター強化リクエスト
/// </summary>
public class StrengthenMonsterRequest : ContainerHttpRequest
{
	public StrengthenMonsterRequest(Monster baseMonster, List<Monster> materialMonsters) : base("/strengthen_monster")
	{
		Data["base_monster_id"] = baseMonster.Id;
		
		// Material ids keep list order; two materials give a two-element array, and none gives an
		// empty array.
		int cnt = materialMonsters.Count;
		string[] monsterIds = new string[cnt];
		for(int i=0; i<cnt; i++) monsterIds[i] = materialMonsters[i].Id;
		Data["material_monster_ids"] = monsterIds;
	}
 
	public static void send(IEventListener target, Monster baseMonster, List<Monster> materialMonsters)
	{
		DefaultHttpRequest.send(new StrengthenMonsterRequest(baseMonster,materialMonsters), target);
	}

}
