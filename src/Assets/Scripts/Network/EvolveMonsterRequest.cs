/*
 * Builds the "/evolve_monster" call with only the base monster's Id as "base_monster_id"; it sits
 * outside any namespace, so it names the Pluto.Network types in full.
 */
using SylaVo.Network;
using Pluto.Model;

public class EvolveMonsterRequest : Pluto.Network.ContainerHttpRequest
{
	public EvolveMonsterRequest (Monster baseMonster)
		: base("/evolve_monster")
	{
		Data ["base_monster_id"] = baseMonster.Id;
	}

	public static void send (Pluto.Network.DefaultHttpRequest.IEventListener target, Monster baseMonster)
	{
		Pluto.Network.DefaultHttpRequest.send (new EvolveMonsterRequest (baseMonster), target);
	}
}
