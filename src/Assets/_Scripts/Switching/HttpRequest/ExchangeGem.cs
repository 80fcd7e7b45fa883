/*
 * Wraps a caller's IEventListener for the gem exchange call. A successful reply goes to a new
 * ExchangeGemResponse, which reports itself through onExchangeGem. A failed reply's JSON body is
 * wrapped in a DefaultField so that only its error Code reaches onExchangeGemFailed.
 */
using SylaVo.Network;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class ExchangeGemListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onExchangeGem(ExchangeGemResponse response);
			void onExchangeGemFailed(int errorCode);
		}

		public ExchangeGemListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new ExchangeGemResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onExchangeGemFailed(errorResult.Code);
		}
	}
}
