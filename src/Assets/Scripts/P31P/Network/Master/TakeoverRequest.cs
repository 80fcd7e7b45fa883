/*
 * Sends a /takeover call with two password fields and reports the outcome to a
 * TakeoverListener.IEventListener. TakeoverRequest.send passes the request to DefaultHttpRequest;
 * TakeoverListener.onSuccess builds a TakeoverResponse, which calls onTakeover itself, and onError
 * reports the body's result_code through onTakeoverFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Network;
using UnityEngine;

namespace Pluto.Network {
	public class TakeoverListener : DefaultRequestListener {
		public interface IEventListener {
			void onTakeover(TakeoverResponse response);
			void onTakeoverFailed(int errorCode);
		}

		private IEventListener EventListener { get; set; }

		public TakeoverListener(IEventListener listener) {
			this.EventListener = listener;
		}

		override public void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
			var response = new TakeoverResponse(EventListener, result);
		}

		override public void onError(SylaVo.Network.HttpResponse response) {
			var json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			var field = new DefaultHttpRequest.DefaultField(json);
			this.EventListener.onTakeoverFailed(field.Code);
		}
	}

	public class TakeoverRequest : ContainerHttpRequest
	{
		/// <summary>
		/// Both values travel inside Data, which build later places under the body's data entry.
		/// </summary>
		public TakeoverRequest(string password1, string password2) : base("/takeover") {
			this.Data["password1"] = password1;
			this.Data["password2"] = password2;
		}
		
		public static void send(DefaultHttpRequest.IEventListener target, string password1, string password2) {
			DefaultHttpRequest.send(new TakeoverRequest(password1, password2), target);
		}
	}
}
