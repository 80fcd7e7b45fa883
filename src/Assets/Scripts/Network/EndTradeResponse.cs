/*
 * Refreshes the shared tables from the end-trade payload, turns any "get_monster" list into
 * Monster objects and then passes itself to the listener.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;
using System;

namespace Pluto.Network
{
	public class EndTradeResponse
	{
		public Monster[] GetMonster{ get; set; }

		public EndTradeResponse (EndTradeListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
			// Both the key and a list value are optional; without them GetMonster stays null, not
			// empty.
			if (response.ContainsKey ("get_monster")) {
				var getMonster = response ["get_monster"] as List<System.Object>;
				if (getMonster != null) {
					GetMonster = new Monster[getMonster.Count];
					for (int i = 0; i < getMonster.Count; i++) {
						GetMonster [i] = createMonster (getMonster [i] as Dictionary<string, object>);
					}
				}
			}
					
			// Runs last, so GetMonster is final when the callback fires.
			listener.onEndTrade (this);
		}

		public Monster createMonster (Dictionary<string, object> node)
		{
			var monster = new Monster ();
			monster.parse (node);
			return monster;
		}
	}
}
