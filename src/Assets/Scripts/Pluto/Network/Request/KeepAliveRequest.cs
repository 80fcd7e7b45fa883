/*
 * Sends a keep-alive carrying the caller's server time and reports the result through
 * KeepAliveListener. On success a KeepAliveResponse is built with the callback interface. On a
 * server error the JSON body is decoded and its code goes to onKeepAliveFailed. KeepAliveRequest
 * is declared outside the Pluto.Network namespace, unlike its listener.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;
using Pluto.Network;

namespace Pluto.Network
{
	public class KeepAliveListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void onKeepAlive ();
			void onKeepAliveFailed (int errorCode);
		}
		
		public KeepAliveListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new KeepAliveResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.onKeepAliveFailed (defaultField.Code);
		}
	}
}

public class KeepAliveRequest : ContainerHttpRequest
{
	public KeepAliveRequest (string serverTime) : base("/keep_alive")
	{		
		// The time string is placed in Body unchanged; nothing goes into Data.
		Body ["server_time"] = serverTime;
	}

	public static void send (DefaultHttpRequest.IEventListener target,
                         string serverTime)
	{
		DefaultHttpRequest.send (new KeepAliveRequest (serverTime), target);
	}
}
