/*
 * Reads password and takeover_id as strings and sets IsNew before calling onTakeover; an empty
 * takeover_id gives IsNew 1, any other value gives 0.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network {
	public class TakeoverResponse {
		public TakeoverResponse(TakeoverListener.IEventListener listener, Dictionary<string, object> response) {
			this.Password = response["password"].ToString();
			this.TakeoverId = response["takeover_id"].ToString();

			IsNew = TakeoverId == string.Empty ? 1 : 0;
			listener.onTakeover(this);
		}

		public string Password { get; set; }
		public string TakeoverId { get; set; }
		public long IsNew { get; set; }
	}
}
