/*
 * Forwards the monster growth call's outcome to the caller's IEventListener. On success a
 * GetMonsterGrowthResponse is built, and it calls onGetMonsterGrowth when parsing ends. On error
 * the JSON body becomes a DefaultField whose Code is passed to onGetMonsterGrowthFailed.
 */
using SylaVo.Network;
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetMonsterGrowthListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetMonsterGrowth(GetMonsterGrowthResponse response);
			void onGetMonsterGrowthFailed(int errorCode);
		}

		public GetMonsterGrowthListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetMonsterGrowthResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onGetMonsterGrowthFailed(errorResult.Code);
		}
	}
}
