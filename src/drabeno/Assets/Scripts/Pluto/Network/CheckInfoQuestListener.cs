/*
 * Bridges check_info_quest replies to an IEventListener. Success builds a CheckInfoQuestResponse,
 * which merges tables, reads an optional raid flag, and notifies the listener.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
		public class CheckInfoQuestListener : DefaultRequestListener
		{
				public CheckInfoQuestListener (IEventListener listener)
				{
						this.EventListener = listener;
				}
		
				private IEventListener EventListener { get; set; }
		
				public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
				{
						// The response constructor performs the success callback.
						new CheckInfoQuestResponse (EventListener, result);
				}
		   
				public override void onError (HttpResponse response)
				{
						// Server failures report the code read from the JSON error body.
						Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
						DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
						this.EventListener.onCheckInfoQuestFailed (field.Code);
				}
		
				public interface IEventListener
				{
						void onCheckInfoQuest (CheckInfoQuestResponse response);
						void onCheckInfoQuestFailed (int errorCode);
				}
		}
}
