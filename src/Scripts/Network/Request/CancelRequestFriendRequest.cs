/*
 * Withdraws sent friend requests for a list of user ids and applies the reply. The ids are copied
 * into a string array under user_id. The response parses the first other_user entry into an
 * OtherUser, merges the returned tables and then calls onCancelRequestFriend, while an error
 * passes the body's code to onCancelRequestFriendFailed.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto {
	namespace Network {
		public class CancelRequestFriendListener : DefaultRequestListener
		{
			private CancelRequestFriendListener.IEventListener EventListener { get; set; }

			public CancelRequestFriendListener(CancelRequestFriendListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new CancelRequestFriendResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onCancelRequestFriendFailed(field.Code);
			}

			public interface IEventListener {
				void onCancelRequestFriend(CancelRequestFriendResponse response);
				void onCancelRequestFriendFailed(int errorCode);
			}
		}

		public class CancelRequestFriendRequest : ContainerHttpRequest
		{
			public CancelRequestFriendRequest(List<string> userId) : base("/cancel_request_friend") {
				// Copying into a new array keeps the request data separate from later changes to
				// the caller's list; an empty list sends an empty array.
				int count = userId.Count;
				string[] sendUserIds = new string[count];
				for(int i = 0; i < count; ++i) {
					sendUserIds[i] = userId[i];
				}
				this.Data["user_id"] = sendUserIds;
			}

			public static void send(DefaultHttpRequest.IEventListener target, List<string> userId) {
				CancelRequestFriendRequest req = new CancelRequestFriendRequest(userId);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class CancelRequestFriendResponse
		{
			private OtherUser CancelRequestFriend { get; set; }

			public CancelRequestFriendResponse(CancelRequestFriendListener.IEventListener listener, Dictionary<string, object> response) {
				// The other_user list must hold at least one entry, or indexing throws before the
				// tables are merged; the parsed user is kept only in a private property.
				this.CancelRequestFriend = createOtherUser((response["other_user"] as List<object>)[0] as Dictionary<string, object>);

				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onCancelRequestFriend(this);
			}

			private OtherUser createOtherUser(Dictionary<string, object> node) {
				OtherUser obj = new OtherUser();
				obj.parse(node);
				return obj;
			}
		}
	}
}
