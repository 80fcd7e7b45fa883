/*
 * Sends a /use_gem call with an item id and reports the outcome to a
 * UseGemListener.IEventListener. UseGemRequest.send hands the request to DefaultHttpRequest, which
 * calls back into UseGemListener once the server replies.
 */
using System.Collections.Generic;
using Pluto.Network;
using MiniJSON;

namespace Pluto.Network
{
	public class UseGemListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onUseGem(UseGemResponse response);
			void onUseGemFailed(int errorCode);
		}

		private IEventListener EventListener { get; set; }

		public UseGemListener(IEventListener listener)
		{
			this.EventListener = listener;
		}

		override public void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			var response = new UseGemResponse(EventListener, result);
		}

		/// <summary>
		/// Re-reads result_code from the body; this also runs through onClientError, where the body
		/// held code 0, so onUseGemFailed then receives 0.
		/// </summary>
		override public void onError(SylaVo.Network.HttpResponse response)
		{
			var json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			var field = new DefaultHttpRequest.DefaultField(json);
			this.EventListener.onUseGemFailed(field.Code);
		}
	}

	public class UseGemRequest : ContainerHttpRequest
	{
		public UseGemRequest(string itemId) : base("/use_gem")
		{
			this.Data["item_id"] = itemId;
		}

		public static void send(DefaultHttpRequest.IEventListener target, string itemId)
		{
			DefaultHttpRequest.send(new UseGemRequest(itemId), target);
		}
	}
}
