/*
 * Connects the monster library call to the caller's IEventListener. A successful reply is parsed
 * by a new GetMonsterLibraryResponse, which then calls onGetMonsterLibrary. A failed reply's body
 * is decoded from JSON into a DefaultField, and its Code goes to onGetMonsterLibraryFailed.
 */
using SylaVo.Network;
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetMonsterLibraryListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetMonsterLibrary(GetMonsterLibraryResponse response);
			void onGetMonsterLibraryFailed(int errorCode);
		}

		public GetMonsterLibraryListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetMonsterLibraryResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onGetMonsterLibraryFailed(errorResult.Code);
		}
	}
}
