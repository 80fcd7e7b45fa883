/*
 * Cancels the current shake with a request to /cancel_shake that carries no data fields, and
 * reports the outcome to a CancelShakeListener.IEventListener. On success the reply is not read
 * and onCancelShake is called at once; on error the JSON body's code goes to onCancelShakeFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class CancelShakeListener : DefaultRequestListener
		{
			private CancelShakeListener.IEventListener EventListener { get; set; }

			public CancelShakeListener(CancelShakeListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new CancelShakeResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onCancelShakeFailed(field.Code);
			}

			public interface IEventListener {
				void onCancelShake(CancelShakeResponse response);
				void onCancelShakeFailed(int errorCode);
			}
		}

		public class CancelShakeRequest : ContainerHttpRequest
		{
			/// <summary>
			/// No data fields are added; the path alone identifies the action.
			/// </summary>
			public CancelShakeRequest() : base("/cancel_shake") {
			}

			public static void send(DefaultHttpRequest.IEventListener target) {
				CancelShakeRequest req = new CancelShakeRequest();
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class CancelShakeResponse
		{
			/// <summary>
			/// No tables are merged, so local data stays as it was.
			/// </summary>
			public CancelShakeResponse(CancelShakeListener.IEventListener listener, Dictionary<string, object> response) {
				listener.onCancelShake(this);
			}
		}
	}
}
