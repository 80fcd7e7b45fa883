/*
 * Reads the coin and gear amounts from a sell reply, refreshes shared tables through
 * RequestHelper, then calls onSellMonster. Both amounts are parsed from their text, so a missing
 * key or a non-numeric value throws before the listener is told.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class SellMonsterResponse
	{
		public long GetCoin{get;set;}
		public long GetGear{get;set;}

		public SellMonsterResponse(SellMonsterListener.IEventListener listener,Dictionary<string,object> response)
		{
			GetCoin = long.Parse(response["get_coin"].ToString());
			GetGear = long.Parse(response["get_gear"].ToString());
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onSellMonster(this);
		}
	}
}
