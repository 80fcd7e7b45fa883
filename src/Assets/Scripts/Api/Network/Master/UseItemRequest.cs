/*
 * Sends a /use_item call with an item id and reports the outcome to a
 * UseItemListener.IEventListener; UseItemRequest.send passes the request to DefaultHttpRequest,
 * which calls back into UseItemListener.
 */
using System.Collections.Generic;
using Pluto.Network;
using MiniJSON;

namespace Pluto.Network
{
	public class UseItemListener : DefaultRequestListener
	{
		public interface IEventListener
		{
			void onUseItem(UseItemResponse response);
			void onUseItemFailed(int errorCode);
		}

		private IEventListener EventListener { get; set; }

		public UseItemListener(IEventListener listener)
		{
			this.EventListener = listener;
		}

		override public void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
		{
			// The UseItemResponse constructor calls onUseItem itself, so nothing more is done with
			// the local variable.
			var response = new UseItemResponse(EventListener, result);
		}

		override public void onError(SylaVo.Network.HttpResponse response)
		{
			var json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			var field = new DefaultHttpRequest.DefaultField(json);
			// A JSON body without result_code throws KeyNotFoundException inside DefaultField
			// before the listener is told.
			this.EventListener.onUseItemFailed(field.Code);
		}
	}

	public class UseItemRequest : ContainerHttpRequest
	{
		public UseItemRequest(string itemId) : base("/use_item")
		{
			this.Data["item_id"] = itemId;
		}

		public static void send(DefaultHttpRequest.IEventListener target, string itemId)
		{
			DefaultHttpRequest.send(new UseItemRequest(itemId), target);
		}
	}
}
