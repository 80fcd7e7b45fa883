/*
 * Sends an acceptance of a friend request by user id and turns the server's reply into a callback.
 * On success the listener builds a response that reads the first user_request_friend row, merges
 * every returned table through RequestHelper.updateTables and then calls onAcceptRequestFriend; on
 * error it parses the body as JSON and passes the code to onAcceptRequestFriendFailed.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto {
	namespace Network {
		public class AcceptRequestFriendListener : DefaultRequestListener
		{
			private AcceptRequestFriendListener.IEventListener EventListener { get; set; }

			public AcceptRequestFriendListener(AcceptRequestFriendListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new AcceptRequestFriendResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				// The error body is expected to be a JSON object, and its code is read through
				// DefaultField.
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onAcceptRequestFriendFailed(field.Code);
			}

			public interface IEventListener {
				void onAcceptRequestFriend(AcceptRequestFriendResponse response);
				void onAcceptRequestFriendFailed(int errorCode);
			}
		}

		public class AcceptRequestFriendRequest : ContainerHttpRequest
		{
			public AcceptRequestFriendRequest(long userId) : base("/accept_request_friend") {
				this.Data["user_id"] = userId;
			}

			public static void send(DefaultHttpRequest.IEventListener target, long userId) {
				AcceptRequestFriendRequest req = new AcceptRequestFriendRequest(userId);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class AcceptRequestFriendResponse
		{
			public Pluto.Model.RequestFriend AcceptRequestFriend { get; set; }

			public AcceptRequestFriendResponse(AcceptRequestFriendListener.IEventListener listener, Dictionary<string, object> response) {
				Dictionary<string, object> tables = response["tables"] as Dictionary<string, object>;
				List<object> acceptRequestFriendTable = tables["user_request_friend"] as List<object>;
				// With an empty table AcceptRequestFriend stays null; rows after the first are
				// ignored.
				if(acceptRequestFriendTable.Count >= 1) this.AcceptRequestFriend = createRequestFriend(acceptRequestFriendTable[0] as Dictionary<string, object>);
				// Tables are merged before the listener is called, so its handler already sees the
				// updated data.
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onAcceptRequestFriend(this);
			}

			private RequestFriend createRequestFriend(Dictionary<string, object> node) {
				RequestFriend obj = new RequestFriend();
				obj.parse(node);
				return obj;
			}
		}
	}
}
