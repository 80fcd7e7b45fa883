/*
 * Sends a campaign code to the server and reports the outcome through a caller-supplied callback
 * interface. InputCampaignCodeRequest.send builds the request and hands it, with its target, to
 * DefaultHttpRequest.send. InputCampaignCodeListener then handles the reply: on success it builds
 * an InputCampaignCodeResponse, and on a server error it passes on the error code from the JSON
 * body.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;

namespace Pluto.Network
{
	public class InputCampaignCodeListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void onInputCampaignCode (InputCampaignCodeResponse response);
			void onInputCampaignCodeFailed (int errorCode);
		}
		
		public InputCampaignCodeListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The response object delivers itself to the listener from its own constructor, so the
			// new instance needs no variable here.
			new InputCampaignCodeResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.onInputCampaignCodeFailed (defaultField.Code);
		}
	}
	
	public class InputCampaignCodeRequest : ContainerHttpRequest
 	{
		public InputCampaignCodeRequest (string code) : base("/input_campaign_code")
		{		
			// server_time goes into Body as an empty string, while the code itself goes into Data.
			Body ["server_time"] = string.Empty;
			Data ["code"] = code;
		}

		public static void send (DefaultHttpRequest.IEventListener target,
                         string code)
		{
			DefaultHttpRequest.send (new InputCampaignCodeRequest (code), target);
		}
	}
}
