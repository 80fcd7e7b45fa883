/*
 * Sends a "/strengthen_skill" call naming the base monster and the material monsters. send wraps a
 * new instance and the listener in DefaultHttpRequest.send.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// スキル強化リクエスト
	/// </summary>
	public class StrengthenSkillRequest : ContainerHttpRequest
	{
		public StrengthenSkillRequest(Monster baseMonster, List<Monster> materialMonsters) : base("/strengthen_skill")
		{
			Data["base_monster_id"] = baseMonster.Id;
			
			int cnt = materialMonsters.Count;
			string[] monsterIds = new string[cnt];
			for(int i=0; i<cnt; i++) monsterIds[i] = materialMonsters[i].Id;
			// The id array goes under "material_monster_id", without the trailing s the monster
			// strengthen request uses.
			Data["material_monster_id"] = monsterIds;
		}
	 
		public static void send(IEventListener target, Monster baseMonster, List<Monster> materialMonsters)
		{
			DefaultHttpRequest.send(new StrengthenSkillRequest(baseMonster,materialMonsters), target);
		}

	}

}
