/*
 * Builds an /exchange_gear request, sending the given id under gear_shop_id, and hands it with its
 * callback target to the inherited send.
 */
using SylaVo.Network;
using MiniJSON;
using Pluto.Model;

namespace Pluto.Network
{
	public class ExchangeGearRequest : ContainerHttpRequest
	{
		public ExchangeGearRequest(string masterId) : base("/exchange_gear")
		{
			Data["gear_shop_id"] = masterId;
		}

		public static void send(IEventListener target, string masterId)
		{
			send(new ExchangeGearRequest(masterId), target);
		}
	}
}
