/*
 * Reads nothing from the reply; the constructor only calls onStartTrade with itself.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartTradeResponse
	{
		public StartTradeResponse(StartTradeListener.IEventListener listener,Dictionary<string,object> response)
		{
			listener.onStartTrade(this);
		}
	}
}
