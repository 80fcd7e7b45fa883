/*
 * Wraps the caller's IEventListener for the login bonus call. onSuccess creates a
 * GetLoginBonusResponse, which parses the gift lists and calls onGetLoginBonus itself. onError
 * decodes the body as a JSON object, reads it as a DefaultField, and forwards the Code to
 * onGetLoginBonusFailed.
 */
using System.Collections.Generic;
using MiniJSON;

using SylaVo.Network;

using SylaVo;
using Pluto.Model;

namespace Pluto.Network
{
	public class GetLoginBonusListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetLoginBonus(GetLoginBonusResponse response);
			void onGetLoginBonusFailed(int errorCode);
		}

		public GetLoginBonusListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetLoginBonusResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);

			EventListener.onGetLoginBonusFailed(errorResult.Code);
		}
	}
}
