/*
 * Builds a /get_test_monster request that carries a monster model id and a level, and hands it
 * with its callback target to the inherited send.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class GetTestMonsterRequest : ContainerHttpRequest
	{
		public GetTestMonsterRequest(string modelId, long level)
			: base("/get_test_monster")
		{
			Data["monster_model_id"] = modelId;
			Data["level"] = level;
		}

		public static void send(IEventListener target, string modelId, long level)
		{
			send(new GetTestMonsterRequest(modelId, level), target);
		}
	}
}
