/*
 * Applies the reply's tables through RequestHelper.updateTables, then hands itself to the
 * listener's onUseGem.
 */
using System.Collections.Generic;
using Pluto.Network;

namespace Pluto.Network
{
	// アイテム使用（ギフトの使用）
	public class UseGemResponse
	{
		public UseGemResponse(UseGemListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.onUseGem(this);
		}
	}
}
