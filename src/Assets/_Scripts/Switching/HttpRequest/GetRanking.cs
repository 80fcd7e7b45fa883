/*
 * Wraps the caller's IEventListener for the ranking call. A success creates a GetRankingResponse,
 * which reports itself through onGetRanking. A failure decodes the body JSON into a DefaultField
 * and passes its Code to onGetRankingFailed.
 */
using System.Collections.Generic;
using MiniJSON;

using SylaVo.Network;

using Pluto.Model;

namespace Pluto.Network
{
	public class GetRankingListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetRanking(GetRankingResponse response);
			void onGetRankingFailed(int errorCode);
		}

		public GetRankingListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetRankingResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);

			EventListener.onGetRankingFailed(errorResult.Code);
		}
	}
}
