/*
 * Sends one or more user ids to denied_request_friend. The response parses the returned other_user
 * list into OtherUser objects, merges the tables, and then notifies the listener.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class DeniedRequestFriendRequest : ContainerHttpRequest
	{
		public DeniedRequestFriendRequest (List<string> userId) : base ("/denied_request_friend"){
			// The whole list is sent under the single key user_id, so several requests can be
			// denied in one call.
			Data ["user_id"] = userId;
		}
		
		public static void send(DefaultHttpRequest.IEventListener target,  List<string> userId){
			send(new DeniedRequestFriendRequest(userId), target);
		}
	}
		
	public class DeniedRequestFriendResponse{
		public DeniedRequestFriendResponse (DeniedRequestFriendListener.IEventListener listener, Dictionary<string, object> response)
		{
				// other_user must be present as a list; each element becomes one OtherUser in the
				// same order.
				List<object> friendList = response["other_user"] as List<object>;
				DeniedRequestFriend = new OtherUser [friendList.Count];
				
				for (int i=0; i < friendList.Count; i++) {
						DeniedRequestFriend [i] = this.createOtherUser (friendList [i] as Dictionary<string, object>);
				}
				// Tables are merged after the user list is parsed, and before the listener is
				// called.
				RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);

				listener.onDeniedRequestFriend (this);
		}
		
		private OtherUser[] DeniedRequestFriend { get; set; }
		
		private OtherUser createOtherUser (Dictionary<string, object> node)
		{
				OtherUser param = new OtherUser ();
				param.parse (node);
				return param;
		}

	}

}
