/*
 * Connects the test monster call to the caller's IEventListener. When it succeeds, a
 * GetTestMonsterResponse parses the monster and enemy and calls onGetTestMonster. When it fails,
 * the body is deserialized into a DefaultField, and its Code is passed to onGetTestMonsterFailed.
 */
using SylaVo.Network;
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetTestMonsterListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onGetTestMonster(GetTestMonsterResponse response);
			void onGetTestMonsterFailed(int errorCode);
		}

		public GetTestMonsterListener(IEventListener listener) {EventListener = listener;}
		IEventListener EventListener {get; set;}

		public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new GetTestMonsterResponse(EventListener, result);
		}
		public override void onError(HttpResponse response)
		{
			Dictionary<string,object> result = Json.Deserialize(response.Body) as Dictionary<string,object>;
			DefaultHttpRequest.DefaultField errorResult = new DefaultHttpRequest.DefaultField(result);
			EventListener.onGetTestMonsterFailed(errorResult.Code);
		}
	}
}
