/*
 * Builds a /get_monster_library request for the page given by index and count, and hands it with
 * its callback target to the inherited send.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class GetMonsterLibraryRequest : ContainerHttpRequest
	{
		public GetMonsterLibraryRequest(long index, long count)
			: base("/get_monster_library")
		{
			Data["index"] = index;
			Data["count"] = count;
		}

		public static void send(IEventListener target, long index, long count)
		{
			send(new GetMonsterLibraryRequest(index, count), target);
		}
	}
}
