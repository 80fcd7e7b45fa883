/*
 * Updates local tables from the reply's required tables entry, then reports itself to the listener
 * through onTutorial.
 */
using System.Collections.Generic;
using Pluto.Network;

namespace Pluto.Network {
	/**
	 * チュートリアルフラグの登録
	 */
	public class TutorialResponse {
		public TutorialResponse(TutorialListener.IEventListener listener, Dictionary<string, object> response) {
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			
			listener.onTutorial(this);
		}
	}
}
