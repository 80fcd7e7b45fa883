/*
 * Posts an action id to /action_log and reports success or failure to an
 * ActionLogListener.IEventListener. Success ignores the reply body and calls onActionLog straight
 * away; an error body is parsed as JSON and its code goes to onActionLogFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class ActionLogListener : DefaultRequestListener
		{
			private ActionLogListener.IEventListener EventListener { get; set; }

			public ActionLogListener(ActionLogListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ActionLogResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onActionLogFailed(field.Code);
			}

			public interface IEventListener {
				void onActionLog(ActionLogResponse response);
				void onActionLogFailed(int errorCode);
			}
		}

		public class ActionLogRequest : ContainerHttpRequest
		{
			public ActionLogRequest(long actionId) : base("/action_log") {
				// The id is sent under the key action, as a long.
				this.Data["action"] = actionId;
			}

			public static void send(DefaultHttpRequest.IEventListener target, long actionId) {
				ActionLogRequest req = new ActionLogRequest(actionId);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class ActionLogResponse
		{
			/// <summary>
			/// The reply dictionary is not read and no tables are merged.
			/// </summary>
			public ActionLogResponse(ActionLogListener.IEventListener listener, Dictionary<string, object> response) {
				listener.onActionLog(this);
			}
		}
	}
}
