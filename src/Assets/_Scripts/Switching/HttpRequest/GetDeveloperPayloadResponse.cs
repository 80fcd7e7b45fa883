/*
 * Copies product_id and developer_payload as strings, then notifies the listener. A missing key
 * throws, and a non-string value fails the cast, before the callback.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetDeveloperPayloadResponse
	{
		public GetDeveloperPayloadResponse(GetDeveloperPayloadListener.IEventListener listener, Dictionary<string, object> response)
		{
			ProductId = (string)response["product_id"];
			DeveloperPayload = (string)response["developer_payload"];

			listener.onGetDeveloperPayload(this);
		}
		public string ProductId {get; set;}
		public string DeveloperPayload {get; set;}
	}
}
