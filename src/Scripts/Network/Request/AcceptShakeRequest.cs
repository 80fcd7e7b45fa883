/*
 * Sends an acceptance of a shake for the target user id and reports the outcome to an
 * AcceptShakeListener.IEventListener. The content of a success reply is not read: the response
 * object only forwards itself to onAcceptShake, while a failure passes the error body's code to
 * onAcceptShakeFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class AcceptShakeListener : DefaultRequestListener
		{
			private AcceptShakeListener.IEventListener EventListener { get; set; }

			public AcceptShakeListener(AcceptShakeListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new AcceptShakeResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onAcceptShakeFailed(field.Code);
			}

			public interface IEventListener {
				void onAcceptShake(AcceptShakeResponse response);
				void onAcceptShakeFailed(int errorCode);
			}
		}

		public class AcceptShakeRequest : ContainerHttpRequest
		{
			/// <summary>
			/// The id travels as a string under target_user_id.
			/// </summary>
			public AcceptShakeRequest(string targetUserId) : base("/accept_shake") {
				this.Data["target_user_id"] = targetUserId;
			}

			public static void send(DefaultHttpRequest.IEventListener target, string targetUserId) {
				AcceptShakeRequest req = new AcceptShakeRequest(targetUserId);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class AcceptShakeResponse
		{
			/// <summary>
			/// No tables are merged here, so a successful accept leaves local data unchanged.
			/// </summary>
			public AcceptShakeResponse(AcceptShakeListener.IEventListener listener, Dictionary<string, object> response) {
				listener.onAcceptShake(this);
			}
		}
	}
}
