/*
 * Connects the assistant list call to the caller's IEventListener. onSuccess hands the parsed
 * result to a new GetAssistantResponse, which calls onGetAssistant once it has parsed everything.
 * onError deserializes the body as a JSON object, reads its DefaultField, and forwards the Code to
 * onGetAssistantFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;

using Pluto.Model;

namespace Pluto.Network
{
	public class GetAssistantListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetAssistant(GetAssistantResponse response);
			void onGetAssistantFailed(int errorCode);
		}

		public GetAssistantListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetAssistantResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);

			EventListener.onGetAssistantFailed(errorResult.Code);
		}
	}
}
