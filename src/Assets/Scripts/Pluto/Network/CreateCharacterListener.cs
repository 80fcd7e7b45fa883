/*
 * Routes replies from create_character to an IEventListener. Success constructs a
 * CreateCharacterResponse, which merges the tables and calls OnCreateCharacter. Both server and
 * client failures report an int code through OnCreateCharacterFailed.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
	public class CreateCharacterListener : DefaultRequestListener
	{
		public CreateCharacterListener (IEventListener listener){
			this.Listener = listener;
		}
		
		private IEventListener Listener{get;set;}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// Construction alone delivers the success callback; no reference to the response is
			// kept.
			new CreateCharacterResponse (Listener, result);
		}   

		public override void onError (HttpResponse response)
		{
			Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (jsonDict);
			// The server's failure code is read from the JSON error body through DefaultField.
			this.Listener.OnCreateCharacterFailed (field.Code);
		}

        public override void onClientError(HttpResponse response, ErrorCode errorCode)
        {
            // Client-side failures pass the ErrorCode enum value as an int.
            this.Listener.OnCreateCharacterFailed((int)errorCode);
        }

		public interface IEventListener {
			void OnCreateCharacter (CreateCharacterResponse response);
			void OnCreateCharacterFailed (int errorCode);
		}
	}
}
