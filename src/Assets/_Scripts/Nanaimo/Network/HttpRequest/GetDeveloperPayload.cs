/*
 * Builds a /get_developer_payload request that carries one product id under product_id, and passes
 * it with its callback target to the inherited send.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class GetDeveloperPayloadRequest : ContainerHttpRequest
	{
		public GetDeveloperPayloadRequest(string productId) : base("/get_developer_payload")
		{
			Data["product_id"] = productId;
		}
		public static void send(IEventListener target, string productId)
		{
			send(new GetDeveloperPayloadRequest(productId), target);
		}
	}
}
