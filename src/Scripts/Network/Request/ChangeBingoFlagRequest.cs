/*
 * Sends a bingo id to /change_bingo_flag and applies the result. When a successful reply has
 * tables, they are merged through RequestHelper.updateTables before onChangeBingoFlag is called;
 * an error passes the JSON body's code to onChangeBingoFlagFailed.
 */
using System.Collections.Generic;

namespace Pluto {
	namespace Network {
		public class ChangeBingoFlagListener : DefaultRequestListener
		{
			private ChangeBingoFlagListener.IEventListener EventListener { get; set; }

			public ChangeBingoFlagListener(ChangeBingoFlagListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ChangeBingoFlagResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onChangeBingoFlagFailed(field.Code);
			}

			public interface IEventListener {
				void onChangeBingoFlag(ChangeBingoFlagResponse response);
				void onChangeBingoFlagFailed(int errorCode);
			}
		}

		public class ChangeBingoFlagRequest : ContainerHttpRequest
		{
			public ChangeBingoFlagRequest(string bingoId) : base("/change_bingo_flag") {
				// The id is sent as a string under bingo_id.
				this.Data["bingo_id"] = bingoId;
			}

			public static void send(DefaultHttpRequest.IEventListener target, string bingoId) {
				ChangeBingoFlagRequest req = new ChangeBingoFlagRequest(bingoId);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class ChangeBingoFlagResponse
		{
			public ChangeBingoFlagResponse(ChangeBingoFlagListener.IEventListener listener, Dictionary<string, object> response) {
				// The guard lets a null reply, or one without tables, still reach the listener
				// with no merge; a tables value that is not an object reaches updateTables as
				// null.
				if (response != null && response.ContainsKey("tables"))
				{
					RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				}
				listener.onChangeBingoFlag(this);
			}
		}
	}
}
