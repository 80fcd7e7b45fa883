/*
 * Posts to the check_accept_shake endpoint with no payload and wraps the reply in a
 * CheckAcceptShakeResponse. That response reads the agree flag, builds the partner user only when
 * agree is true, and then passes itself to the listener.
 */
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class CheckAcceptShakeRequest : ContainerHttpRequest
	{
		public CheckAcceptShakeRequest () : base ("/check_accept_shake"){
		}
		
		public static void send(DefaultHttpRequest.IEventListener target)
		{
			send(new CheckAcceptShakeRequest(), target);
		}
	}

	public class CheckAcceptShakeResponse{
		public CheckAcceptShakeResponse (CheckAcceptShakeListener.IEventListener listener, Dictionary<string, object> response)
		{
			// bool.Parse on the printed value accepts only true or false in any letter case; any
			// other value throws before the listener is called.
			this.Agree = bool.Parse(response["agree"].ToString());
			if(this.Agree) {
				// Only the first element of target_user is parsed, so an empty list throws here.
				this.TargetUser = this.createOtherUser((response["target_user"] as List<object>)[0] as Dictionary<string, object>);
			} else {
				this.TargetUser = null;
			}
			
			listener.onCheckAcceptShake(this);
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
