/*
 * Builds an /exchange_gem request with the given id under gem_shop_id and sends it to the callback
 * target.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class ExchangeGemRequest : ContainerHttpRequest
	{
		public ExchangeGemRequest(string masterId) : base("/exchange_gem")
		{
			Data["gem_shop_id"] = masterId;
		}
		public static void send(IEventListener target, string masterId)
		{
			send(new ExchangeGemRequest(masterId), target);
		}
	}
}
