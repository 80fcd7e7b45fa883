/*
 * Claims gifts by id and reports the result through ReceiveGiftListener. The id list goes into
 * Data as given. On success a ReceiveGiftResponse updates tables and parses monsters and gifts
 * before calling onReceiveGift. On a server error the decoded JSON body supplies the code for
 * onReceiveGiftFailed.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;

namespace Pluto.Network
{
	public class ReceiveGiftListener : DefaultRequestListener
	{
		private IEventListener EventListener {
			get;
			set;
		}

		public interface IEventListener
		{
			void onReceiveGift (ReceiveGiftResponse response);
			void onReceiveGiftFailed (int errorCode);
		}
		
		public ReceiveGiftListener (IEventListener listener)
		{
			this.EventListener = listener;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			new ReceiveGiftResponse (this.EventListener, result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
			
			this.EventListener.onReceiveGiftFailed (defaultField.Code);
		}
	}
	
	public class ReceiveGiftRequest : ContainerHttpRequest
 	{
		public ReceiveGiftRequest (List<long> ids) : base("/receive_gift")
		{		
			// An empty list is stored as is; nothing here checks its length or contents.
			this.Data ["gift_ids"] = ids;
		}

		public static void send (DefaultHttpRequest.IEventListener target,
                         List<long> ids)
		{
			DefaultHttpRequest.send (new ReceiveGiftRequest (ids), target);
		}
	}
}
