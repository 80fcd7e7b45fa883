/*
 * Builds a /get_assistant request with no parameters and hands it to the inherited send.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class GetAssistantRequest : ContainerHttpRequest
	{
		public GetAssistantRequest() : base("/get_assistant")
		{
		}
		public static void send(IEventListener target)
		{
			send(new GetAssistantRequest(), target);
		}
	}
}
