/*
 * Bridges check_info_raid replies to an IEventListener. Success builds a CheckInfoRaidResponse,
 * which notifies the listener from inside a local database query. Server failures pass the body's
 * code to onCheckInfoRaidFailed.
 */
using System.Collections.Generic;
using SylaVo.Network;
using UnityLibs;
using MiniJSON;
using Pluto.Model;

namespace Pluto.Network
{
		public class CheckInfoRaidListener : DefaultRequestListener
		{
				public CheckInfoRaidListener (IEventListener listener)
				{
						this.EventListener = listener;
				}
		
				private IEventListener EventListener { get; set; }
		
				public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
				{
						// The listener is reached through the response's database callback, not
						// directly from here.
						new CheckInfoRaidResponse (EventListener, result);
				}
		   
				public override void onError (HttpResponse response)
				{
						// The error body must deserialize to a JSON object for DefaultField to
						// read its code.
						Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
						DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
						this.EventListener.onCheckInfoRaidFailed (field.Code);
				}
		
				public interface IEventListener
				{
						void onCheckInfoRaid (CheckInfoRaidResponse response);
						void onCheckInfoRaidFailed (int errorCode);
				}
		}
}
