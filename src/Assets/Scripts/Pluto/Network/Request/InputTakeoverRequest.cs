/*
 * Handles account takeover input: the request carries this device's identifier plus a takeover id
 * and password, and the listener turns the server's answer into InputTakeoverListener callbacks.
 * Server errors are decoded from the JSON body to a code. Client-side errors are forwarded as the
 * ErrorCode value cast to int, so callers see one failure callback for both kinds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;

namespace Pluto.Network
{
	public class InputTakeoverListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void onInputTakeover (InputTakeoverResponse response);
			void onInputTakeoverFailed (int errorCode);
		}
		
		public InputTakeoverListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new InputTakeoverResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.onInputTakeoverFailed (defaultField.Code);
		}
		
		public override void onClientError (SylaVo.Network.HttpResponse response, ErrorCode errorCode)
		{
			this.EventListener.onInputTakeoverFailed ((int)errorCode);
		}
	}
	
	public class InputTakeoverRequest : ContainerHttpRequest
 	{
		public InputTakeoverRequest (string password, 
				string takeoverId)
			: base("/input_takeover", SessionIdUsage.None)
		{
			System.Collections.Hashtable systemInfo = SystemInfo.toHashtable ();
			this.Data ["device_unique_identifier"] = systemInfo ["device_unique_identifier"].ToString ();
			this.Data ["takeover_id"] = takeoverId;
			this.Data ["password"] = password;
		}

		public static void send (DefaultHttpRequest.IEventListener target,
                         string takeoverId,
                         string password)
		{
			// The constructor takes the password first, so the arguments are swapped here to match
			// it; keep both orders in step when editing either signature.
			DefaultHttpRequest.send (new InputTakeoverRequest (password, takeoverId), target);
		}
	}
}
