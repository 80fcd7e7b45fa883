/*
 * Routes the outcome of the end-mission call to an IEventListener: success builds an
 * EndMissionResponse, which parses the payload and reports itself, and failure parses the JSON
 * error body and passes only its numeric code on.
 */
using System.Collections.Generic;
using SylaVo.Network;
using MiniJSON;

namespace Pluto.Network
{
	public class EndMissionListener : DefaultRequestListener
	{
		public EndMissionListener (IEventListener listener)
		{
			EventListener = listener;
		}        

		private IEventListener EventListener{ get; set;}

		// イベント EndMissionRequest
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The object is not kept here; its constructor calls onEndMission itself.
			new EndMissionResponse (EventListener, result);
		}

		// レスポンスエラー
		public override void onError (HttpResponse response)
		{
			var body = Json.Deserialize (response.Body) as Dictionary<string, object>;
			var f = new DefaultHttpRequest.DefaultField (body);          
			EventListener.onEndMissionFailed (f.Code);
		}

		// EndMissionResponseに通知するリスナー
		public interface IEventListener
		{
			void onEndMission (EndMissionResponse response);

			void onEndMissionFailed (int errorCode);
		}
	}
}
