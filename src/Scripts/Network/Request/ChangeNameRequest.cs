/*
 * Sends a new display name to /change_name and applies the reply. A successful reply has its
 * tables merged through RequestHelper.updateTables before onChangeName is called; an error body is
 * parsed as JSON and its code passed to onChangeNameFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class ChangeNameListener : DefaultRequestListener
		{
			private ChangeNameListener.IEventListener EventListener { get; set; }

			public ChangeNameListener(ChangeNameListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ChangeNameResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onChangeNameFailed(field.Code);
			}

			public interface IEventListener {
				void onChangeName(ChangeNameResponse response);
				void onChangeNameFailed(int errorCode);
			}
		}

		public class ChangeNameRequest : ContainerHttpRequest
		{
			public ChangeNameRequest(string name) : base("/change_name") {
				// The name goes out unmodified under the key name.
				this.Data["name"] = name;
			}

			public static void send(DefaultHttpRequest.IEventListener target, string name) {
				ChangeNameRequest req = new ChangeNameRequest(name);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class ChangeNameResponse
		{
			public ChangeNameResponse(ChangeNameListener.IEventListener listener, Dictionary<string, object> response) {
				// The response has no fields of its own, so the new name reaches the client only
				// through the merged tables; a reply without tables throws before the listener is
				// reached.
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onChangeName(this);
			}
		}
	}
}
