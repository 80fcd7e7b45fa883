/*
 * Sends a push_bravo call with no parameters and reports back through PushBravoListener. On
 * success a PushBravoResponse applies any returned tables and then calls onPushBravo. On a server
 * error the JSON body is decoded and its code goes to onPushBravoFailed.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;

namespace Pluto.Network
{
	public class PushBravoListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void onPushBravo (PushBravoResponse response);
			void onPushBravoFailed (int errorCode);
		}
		
		public PushBravoListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new PushBravoResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.onPushBravoFailed (defaultField.Code);
		}
	}
	
	public class PushBravoRequest : ContainerHttpRequest
 	{
		/// <summary>
		/// The constructor adds no fields, so only what the base class sets up is sent.
		/// </summary>
		public PushBravoRequest () : base("/push_bravo")
		{		
		}

		public static void send (DefaultHttpRequest.IEventListener target)
		{
			DefaultHttpRequest.send (new PushBravoRequest (), target);
		}
	}
}
