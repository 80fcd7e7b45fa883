/*
 * Routes the developer payload reply to the caller's IEventListener. A success builds a
 * GetDeveloperPayloadResponse, whose constructor reads the two strings and calls
 * onGetDeveloperPayload. An error parses the body JSON into a DefaultField and reports only its
 * Code through onGetDeveloperPayloadFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;
using Pluto.Model;

namespace Pluto.Network
{
	public class GetDeveloperPayloadListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetDeveloperPayload(GetDeveloperPayloadResponse response);
			void onGetDeveloperPayloadFailed(int errorCode);
		}

		public GetDeveloperPayloadListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetDeveloperPayloadResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onGetDeveloperPayloadFailed(errorResult.Code);
		}
	}
}
