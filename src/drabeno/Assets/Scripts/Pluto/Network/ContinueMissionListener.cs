/*
 * Bridges continue_mission replies to an IEventListener. Success builds a ContinueMissionResponse,
 * which merges tables and calls onContinueMission. Server failures report the body's code.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
		public class ContinueMissionListener : DefaultRequestListener
		{
				public ContinueMissionListener (IEventListener listener)
				{
						this.EventListener = listener;
				}
		
				private IEventListener EventListener { get; set; }
		
				public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
				{
						// The response constructor delivers the success callback.
						new ContinueMissionResponse (EventListener, result);
				}
		   
				public override void onError (HttpResponse response)
				{
						// The failure code comes from the JSON error body through DefaultField.
						Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
						DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
						this.EventListener.onContinueMissionFailed (field.Code);
				}
		
				public interface IEventListener
				{
						void onContinueMission (ContinueMissionResponse response);
						void onContinueMissionFailed (int errorCode);
				}
		}
}
