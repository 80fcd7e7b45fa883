/*
 * Sends "/end_trade" with an empty body; send builds and dispatches it in one call.
 */
using SylaVo.Network;

namespace Pluto.Network
{
	public class EndTradeRequest : ContainerHttpRequest
	{
		public EndTradeRequest ()
				: base("/end_trade")
		{
		}

		public static void send (DefaultHttpRequest.IEventListener target)
		{
			send (new EndTradeRequest (), target);
		}
	}
}
