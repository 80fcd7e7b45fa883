/*
 * Logs in without a session id, sending the full system info table, the device type and the
 * caller's server time; LoginListener routes the reply. Success builds a LoginResponse, which
 * stores the session and shared state before calling OnLogin. Server errors pass the code from the
 * decoded JSON body, and client-side errors pass the ErrorCode cast to int.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;
using Pluto.Network;

namespace Pluto.Network
{
	public class LoginListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void OnLogin (LoginResponse response);
			void OnLoginFailed (int errorCode);
		}
		
		public LoginListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new LoginResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.OnLoginFailed (defaultField.Code);
		}
		
		public override void onClientError (SylaVo.Network.HttpResponse response, ErrorCode errorCode)
		{
			this.EventListener.OnLoginFailed ((int)errorCode);
		}
	}
}

public class LoginRequest : ContainerHttpRequest
{
	public LoginRequest (string serverTime) : base("/login", SessionIdUsage.None)
	{		
		// Unlike the launch call, the whole system info Hashtable goes into Data here rather than
		// only the device identifier.
		Data ["system_info"] = Pluto.SystemInfo.toHashtable ();
		Body ["device_type"] = 2;
		Body ["server_time"] = serverTime;
	}

	public static void send (DefaultHttpRequest.IEventListener target,
	                         string serverTime)
	{
		DefaultHttpRequest.send (new LoginRequest (serverTime), target);
	}
}
