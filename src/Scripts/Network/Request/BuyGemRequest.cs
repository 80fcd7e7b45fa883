/*
 * Sends a store purchase for verification and applies the server's result. The request carries the
 * shop id, purchase info and signature. The response reads the product id and granted count,
 * merges the returned tables and only then calls onBuyGem.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class BuyGemListener : DefaultRequestListener
		{
			private BuyGemListener.IEventListener EventListener { get; set; }

			public BuyGemListener(BuyGemListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new BuyGemResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onBuyGemFailed(field.Code);
			}

			public interface IEventListener {
				void onBuyGem(BuyGemResponse response);
				void onBuyGemFailed(int errorCode);
			}
		}

		public class BuyGemRequest : ContainerHttpRequest
		{
			public BuyGemRequest(string masterId, string purchaseInfo, string signature) : base("/buy_gem") {
				this.Data["shop_id"] = masterId;
				// The receipt field is always sent empty; the purchase is described by
				// purchase_info and signature.
				this.Data["receipt"] = string.Empty;
				this.Data["purchase_info"] = purchaseInfo;
				this.Data["signature"] = signature;
			}

			public static void send(DefaultHttpRequest.IEventListener target, string masterId, string purchaseInfo, string signature) {
				BuyGemRequest req = new BuyGemRequest(masterId, purchaseInfo, signature);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class BuyGemResponse
		{
			public string ProductId { get; set; }
			public long Count { get; set; }
			
			public BuyGemResponse(BuyGemListener.IEventListener listener, Dictionary<string, object> response) {
				ProductId = response["product_id"].ToString();
				// The value goes through ToString and long.Parse, so an integer in any numeric or
				// string form works, e.g. 120 becomes "120" and then 120; a fractional or missing
				// value throws.
				Count = long.Parse(response["count"].ToString());
				
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onBuyGem(this);
			}
		}
	}
}
