/*
 * Builds a summon-raid result from a server reply: applies tables only if present, parses
 * summon_raid into a RaidInfo and is_awake into IsAwake, then hands itself to the listener.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Model;
using Pluto.Network;
using UnityEngine;

namespace Pluto.Network
{
	public class SummonRaidResponse
	{
		public SummonRaidResponse(SummonRaidListener.IEventListener listener, Dictionary<string, object> response)
		{
			if (response.ContainsKey("tables"))
			{
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			}

			this.SummonRaid = createRaidInfo(response["summon_raid"] as Dictionary<string, object>);
			// ToString then bool.Parse accepts a boxed bool or a true/false string in any letter
			// case; anything else throws FormatException.
			this.IsAwake = bool.Parse(response["is_awake"].ToString());
			listener.onSummonRaid(this);
		}
		public RaidInfo SummonRaid { get; set; }
		public bool IsAwake { get; set; }

		public RaidInfo createRaidInfo(Dictionary<string, object> node)
		{
			var info = new RaidInfo();
			info.parse(node);
			return info;
		}
	}
}
