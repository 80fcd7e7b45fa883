/*
 * Routes the outcome of the end-raid call to an IEventListener: success builds an EndRaidResponse
 * from the result dictionary, while failure reads the JSON error body and passes only its numeric
 * code to onEndRaidFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;
using Pluto.Model;

namespace Pluto.Network
{
	public class EndRaidListener : DefaultRequestListener
	{
		public EndRaidListener (IEventListener listener)
		{
			EventListener = listener;
		}        

		private IEventListener EventListener{ get; set;}

		// イベント EndRaidRequest
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The response object is not stored by this listener.
			new EndRaidResponse (EventListener, result);
		}

		// レスポンスエラー
		public override void onError (HttpResponse response)
		{
			var body = Json.Deserialize (response.Body) as Dictionary<string, object>;
			var f = new DefaultHttpRequest.DefaultField (body);          
			EventListener.onEndRaidFailed (f.Code);
		}

		// EndRaidResponseに通知するリスナー
		public interface IEventListener
		{
			void onEndRaid (EndRaidResponse response);

			void onEndRaidFailed (int errorCode);
		}
	}
}
