/*
 * Routes the outcome of the evolve-monster call to an IEventListener: success builds an
 * EvolveMonsterResponse from the result dictionary, and failure reads the JSON error body and
 * forwards only its numeric code to onEvolveMonsterFailed.
 */
using System.Collections.Generic;
using SylaVo.Network;
using MiniJSON;

namespace Pluto.Network
{
	public class EvolveMonsterListener : DefaultRequestListener
	{
		public EvolveMonsterListener (IEventListener listener)
		{
			EventListener = listener;
		}        

		private IEventListener EventListener{ get; set;}

		// イベント EvolveMonsterRequest
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The constructed response is not kept by this listener.
			new EvolveMonsterResponse (EventListener, result);
		}

		// レスポンスエラー
		public override void onError (HttpResponse response)
		{
			var body = Json.Deserialize (response.Body) as Dictionary<string, object>;
			var f = new DefaultHttpRequest.DefaultField (body);          
			EventListener.onEvolveMonsterFailed (f.Code);
		}

		// EvolveMonsterResponseに通知するリスナー
		public interface IEventListener
		{
			void onEvolveMonster (EvolveMonsterResponse response);

			void onEvolveMonsterFailed (int errorCode);
		}
	}
}
