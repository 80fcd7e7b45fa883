/*
 * Builds a /get_monster_growth request that carries one monster id under user_monster_id, and
 * hands it with its callback target to the inherited send.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class GetMonsterGrowthRequest : ContainerHttpRequest
	{
		public GetMonsterGrowthRequest(string userMonsterId)
			: base("/get_monster_growth")
		{
			Data["user_monster_id"] = userMonsterId;
		}
		
		public static void send(IEventListener target, string userMonsterId)
		{
			send(new GetMonsterGrowthRequest(userMonsterId), target);
		}
	}
}
