/*
 * Routes the outcome of the end-trade call: success builds an EndTradeResponse, which parses the
 * payload and calls onEndTrade itself, and failure reads the JSON error body and passes only its
 * numeric code to onEndTradeFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;

namespace Pluto.Network
{
	public class EndTradeListener : DefaultRequestListener
	{
		public EndTradeListener (IEventListener listener)
		{
			EventListener = listener;
		}        

		private IEventListener EventListener{ get; set;}

		// イベント EndTradeRequest
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// Nothing else happens after construction; the response reports itself.
			new EndTradeResponse (EventListener, result);
		}

		// レスポンスエラー
		public override void onError (HttpResponse response)
		{
			var body = Json.Deserialize (response.Body) as Dictionary<string, object>;
			var f = new DefaultHttpRequest.DefaultField (body);          
			EventListener.onEndTradeFailed (f.Code);
		}

		// EndTradeResponseに通知するリスナー
		public interface IEventListener
		{
			void onEndTrade (EndTradeResponse response);

			void onEndTradeFailed (int errorCode);
		}
	}
}
