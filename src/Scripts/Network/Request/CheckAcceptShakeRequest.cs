/*
 * Routes the reply of a shake acceptance check to a CheckAcceptShakeListener.IEventListener.
 * Success builds a CheckAcceptShakeResponse from the result dictionary; an error parses the JSON
 * body into a DefaultField and passes its code to onCheckAcceptShakeFailed.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto {
	namespace Network {
		public class CheckAcceptShakeListener : DefaultRequestListener
		{
			private CheckAcceptShakeListener.IEventListener EventListener { get; set; }

			public CheckAcceptShakeListener(CheckAcceptShakeListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				// The new response object is not stored here.
				new CheckAcceptShakeResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onCheckAcceptShakeFailed(field.Code);
			}

			public interface IEventListener {
				void onCheckAcceptShake(CheckAcceptShakeResponse response);
				void onCheckAcceptShakeFailed(int errorCode);
			}
		}

	}
}
