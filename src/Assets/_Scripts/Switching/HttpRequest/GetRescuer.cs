/*
 * Routes the rescuer list reply to the caller's IEventListener. onSuccess builds a
 * GetRescuerResponse, which merges the friend and other lists and then calls onGetRescuer. onError
 * parses the body as a JSON object, wraps it in a DefaultField, and hands its Code to
 * onGetRescuerFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Network {

	/// <summary>
	/// 救援者情報リクエストの応答リスナー.
	/// </summary>
	public class GetRescuerListener : DefaultRequestListener {

		public interface IEventListener {
			void onGetRescuer(GetRescuerResponse response);
			void onGetRescuerFailed(int errorCode);
		}

		public GetRescuerListener(IEventListener listener) { EventListener = listener; }
		IEventListener EventListener { get; set; }

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
			new GetRescuerResponse(EventListener, result);
		}


		public override void onError(HttpResponse response) {
			Dictionary<string, object> result = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onGetRescuerFailed(errorResult.Code);
		}
	}
}
