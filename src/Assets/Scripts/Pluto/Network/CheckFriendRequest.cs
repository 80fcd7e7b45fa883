/*
 * Posts to check_friend with no payload. On success the response merges the returned tables into
 * local data, then notifies the listener.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class CheckFriendRequest : ContainerHttpRequest
	{
		public CheckFriendRequest () : base ("/check_friend"){
		}
		
		public static void send(DefaultHttpRequest.IEventListener target)
		{
			send(new CheckFriendRequest(), target);
		}
	}

	public class CheckFriendResponse{
		public CheckFriendResponse (CheckFriendListener.IEventListener listener, Dictionary<string, object> response)
		{
			
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			// The listener runs only after updateTables has returned.
			listener.onCheckFriend (this);
		}

	}

}
