/*
 * Refreshes the shared tables from the reply's "tables" entry, then calls onStartShakeGacha; it
 * holds no data of its own.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartShakeGachaResponse
	{
		
		public StartShakeGachaResponse(StartShakeGachaListener.IEventListener listener,Dictionary<string,object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.onStartShakeGacha(this);
		}
	}
}
