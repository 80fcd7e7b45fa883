/*
 * Bridges check_info_event replies to an IEventListener. Success builds a CheckInfoEventResponse,
 * which merges tables and notifies the listener. Server failures pass the body's code to
 * onCheckInfoEventFailed.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
		public class CheckInfoEventListener : DefaultRequestListener
		{
				public CheckInfoEventListener (IEventListener listener)
				{
						this.EventListener = listener;
				}
		
				private IEventListener EventListener { get; set; }
		
				public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
				{
						// The response notifies the listener from inside its constructor.
						new CheckInfoEventResponse (EventListener, result);
				}
		   
				public override void onError (HttpResponse response)
				{
						// The code comes from the deserialized JSON error body.
						Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
						DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
						this.EventListener.onCheckInfoEventFailed (field.Code);
				}
		
				public interface IEventListener
				{
						void onCheckInfoEvent (CheckInfoEventResponse response);
						void onCheckInfoEventFailed (int errorCode);
				}
		}
}
