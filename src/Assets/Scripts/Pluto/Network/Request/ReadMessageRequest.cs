/*
 * Tells the server a message was read. ReadMessageListener then hands back the message box list it
 * was given through onResetMessageBoxFlag, on success and on server error alike.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Pluto;
using Pluto.Model;
using Pluto.Network.DB;

namespace Pluto.Network
{
	public class ReadMessageListener : DefaultRequestListener
	{
		private IResetMessageBoxFlag _listener;
		/// <summary>
		/// Held only to be passed back unchanged; the server's result dictionary is not used.
		/// </summary>
		private List<Pluto.Model.MessageBox> _result;
		
		public ReadMessageListener (IResetMessageBoxFlag listener, List<Pluto.Model.MessageBox> result)
		{
			_listener = listener;
			_result = result;
		}
		
		public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			_listener.onResetMessageBoxFlag (_result);
		}
		 
		public override void onError (SylaVo.Network.HttpResponse response)
		{
			// The error path calls the same method as success, so the caller proceeds the same way
			// whichever way the call ends.
			_listener.onResetMessageBoxFlag (_result);
		}
	}
	
	public class ReadMessageRequest : ContainerHttpRequest
 	{
		public ReadMessageRequest (string messageId) : base("/read_message")
		{		
			this.Data ["message_id"] = messageId;
		}

		public static void send (DefaultHttpRequest.IEventListener target,
                         string messageId)
		{
			DefaultHttpRequest.send (new ReadMessageRequest (messageId), target);
		}
	}
}
