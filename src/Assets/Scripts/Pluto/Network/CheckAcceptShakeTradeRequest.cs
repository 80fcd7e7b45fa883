/*
 * Posts to check_accept_shake_trade with no payload and wraps the reply in a
 * CheckAcceptShakeTradeResponse. That response reads agree, parses the partner only on agreement,
 * then notifies the listener through onCheckAcceptShakeTrade.
 */
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class CheckAcceptShakeTradeRequest : ContainerHttpRequest
	{
		public CheckAcceptShakeTradeRequest () : base ("/check_accept_shake_trade"){
		}
		
		public static void send(DefaultHttpRequest.IEventListener target)
		{
			send(new CheckAcceptShakeTradeRequest(), target);
		}
	}

	public class CheckAcceptShakeTradeResponse{
		public CheckAcceptShakeTradeResponse (CheckAcceptShakeTradeListener.IEventListener listener, Dictionary<string, object> response)
		{
			// The value is printed with ToString and then parsed, so a JSON boolean and the
			// strings "true" or "false" are read the same way.
			this.Agree = bool.Parse(response["agree"].ToString());
			if(this.Agree) {
				// When agree is true, target_user must be a non-empty list; its first element
				// becomes TargetUser and any further elements are ignored.
				this.TargetUser = this.createOtherUser((response["target_user"] as List<object>)[0] as Dictionary<string, object>);
			} else {
				this.TargetUser = null;
			}
			
			listener.onCheckAcceptShakeTrade(this);
		}

		public bool Agree{
				get;set;
		}
		
		public OtherUser TargetUser {
			get;set;
		}
		private OtherUser createOtherUser(Dictionary<string, object> node)
		{
			OtherUser param = new OtherUser();
			param.parse(node);
			return param;
		}

	}

}
