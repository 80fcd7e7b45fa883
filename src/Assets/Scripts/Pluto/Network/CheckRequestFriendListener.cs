/*
 * Adapts the generic request callbacks to the check-request-friend listener. Success builds a
 * CheckRequestFriendResponse, which notifies the listener itself. Server errors and client errors
 * both end in onCheckRequestFriendFailed with an integer code.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
	public class CheckRequestFriendListener : DefaultRequestListener
	{
		public CheckRequestFriendListener(IEventListener listener){
			this.EventListener = listener;
		}
		
		private IEventListener EventListener{get;set;}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The response object is not kept here; its constructor updates the tables and calls
			// onCheckRequestFriend.
			new CheckRequestFriendResponse (EventListener, result);
		}   
	
		public override void onError (HttpResponse response)
		{
			// The error body must deserialize to a JSON object, because the code is read through
			// DefaultField.
			Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
			this.EventListener.onCheckRequestFriendFailed (field.Code);
		}

        public override void onClientError(HttpResponse response, ErrorCode errorCode)
        {
            // The client ErrorCode enum is cast to int, so client and server failures share one
            // callback.
            this.EventListener.onCheckRequestFriendFailed((int)errorCode);
        }
	
		public interface IEventListener {
			void onCheckRequestFriend (CheckRequestFriendResponse response);
			void onCheckRequestFriendFailed (int errorCode);
		}
	}
}
