/*
 * Submits a new profile comment to /change_comment and applies the server's reply. On success the
 * returned tables are merged before onChangeComment runs, so the handler sees the updated data; on
 * error the JSON body is parsed and its code passed to onChangeCommentFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class ChangeCommentListener : DefaultRequestListener
		{
			private ChangeCommentListener.IEventListener EventListener { get; set; }

			public ChangeCommentListener(ChangeCommentListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ChangeCommentResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onChangeCommentFailed(field.Code);
			}

			public interface IEventListener {
				void onChangeComment(ChangeCommentResponse response);
				void onChangeCommentFailed(int errorCode);
			}
		}

		public class ChangeCommentRequest : ContainerHttpRequest
		{
			public ChangeCommentRequest(string message) : base("/change_comment") {
				// The message is sent as given under the key message.
				this.Data["message"] = message;
			}

			public static void send(DefaultHttpRequest.IEventListener target, string message) {
				ChangeCommentRequest req = new ChangeCommentRequest(message);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class ChangeCommentResponse
		{
			public ChangeCommentResponse(ChangeCommentListener.IEventListener listener, Dictionary<string, object> response) {
				// A reply without a tables key throws here, and the listener is not called.
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onChangeComment(this);
			}
		}
	}
}
