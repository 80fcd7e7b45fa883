/*
 * Wraps the caller's IEventListener for the treasure call. onSuccess hands the result to a new
 * GetTreasureResponse, which updates the tables and then calls onGetTreasure. onError decodes the
 * body from JSON into a DefaultField and reports its Code through onGetTreasureFailed.
 */
using System.Collections.Generic;
using MiniJSON;

using SylaVo.Network;

using SylaVo;
using Pluto.Model;

namespace Pluto.Network
{
    public class GetTreasureListener : DefaultRequestListener
    {
        public interface IEventListener
        {
            void onGetTreasure(GetTreasureResponse response);
			void onGetTreasureFailed(int errorCode);
        }

        public GetTreasureListener(IEventListener listener) {EventListener = listener;}
        IEventListener EventListener {get; set;}

        public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
        {
            new GetTreasureResponse(EventListener, result);
        }
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);

			EventListener.onGetTreasureFailed(errorResult.Code);
		}
    }
}
