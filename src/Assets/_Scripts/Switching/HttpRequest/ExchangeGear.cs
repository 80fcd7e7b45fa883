/*
 * Adapts the generic request listener to the gear exchange call. On success it builds an
 * ExchangeGearResponse, whose constructor itself notifies the wrapped IEventListener. On error it
 * parses the JSON body into a DefaultField and passes only its Code to onExchangeGearFailed.
 */
using SylaVo.Network;
using MiniJSON;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	public class ExchangeGearListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onExchangeGear(ExchangeGearResponse response);
			void onExchangeGearFailed(int errorCode);
		}

		public ExchangeGearListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new ExchangeGearResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onExchangeGearFailed(errorResult.Code);
		}
	}
}
