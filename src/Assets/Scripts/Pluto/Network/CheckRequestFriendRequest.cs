/*
 * Posts to check_request_friend with no payload. The response merges the returned tables and then
 * calls onCheckRequestFriend.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class CheckRequestFriendRequest : ContainerHttpRequest
	{
		public CheckRequestFriendRequest () : base ("/check_request_friend"){
		}
		
		public static void send(DefaultHttpRequest.IEventListener target)
		{
			send(new CheckRequestFriendRequest(), target);
		}
	}

	public class CheckRequestFriendResponse{
		public CheckRequestFriendResponse (CheckRequestFriendListener.IEventListener listener, Dictionary<string, object> response)
		{
			// The tables key must hold a JSON object for the merge to receive a dictionary.
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.onCheckRequestFriend (this);
		}

	}

}
