/*
 * Performs the launch call without a session id: the request sends a fixed device_type and the
 * device's unique identifier, and LaunchListener maps the outcome to OnLaunch or OnLaunchFailed.
 * Success builds a LaunchResponse, which parses the payload and then calls back. Server errors
 * pass the code from the decoded JSON body, and client-side errors pass the ErrorCode cast to int.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;

namespace Pluto.Network
{
	public class LaunchListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void OnLaunch (LaunchResponse response);

			void OnLaunchFailed (int errorCode);
		}
		
		public LaunchListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new LaunchResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.OnLaunchFailed (defaultField.Code);
		}
		
		public override void onClientError (SylaVo.Network.HttpResponse response, ErrorCode errorCode)
		{
			this.EventListener.OnLaunchFailed ((int)errorCode);
		}
	}
	
	public class LaunchRequest : ContainerHttpRequest
 	{
		public LaunchRequest () : base("/launch", SessionIdUsage.None)
		{
			// device_type is the fixed value 2 and goes in Body; the device identifier goes into
			// Data instead.
			Body ["device_type"] = 2;

			System.Collections.Hashtable systemInfo = SystemInfo.toHashtable ();
			Data ["device_unique_identifier"] = systemInfo ["device_unique_identifier"].ToString ();
		}

		public static void send (DefaultHttpRequest.IEventListener target)
		{
			DefaultHttpRequest.send (new LaunchRequest (), target);
		}
	}
}
