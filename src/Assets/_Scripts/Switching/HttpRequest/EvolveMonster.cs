/*
 * Turns a successful evolution reply into a Monster. The constructor parses the first entry of
 * result_monster, then applies the tables section through RequestHelper.updateTables, and only
 * after that calls the listener's onEvolveMonster, so the callback sees refreshed tables.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;

using Pluto.Model;

namespace Pluto.Network
{
	public class EvolveMonsterResponse
	{
		public EvolveMonsterResponse(EvolveMonsterListener.IEventListener listener, Dictionary<string, object> response)
		{
			// Only index 0 is read. An empty result_monster list throws before the tables are
			// updated or the listener is called.
			Result = createMonster((response["result_monster"] as List<object>)[0] as Dictionary<string, object>);

			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onEvolveMonster(this);
		}
		
		public bool IsNew { get; set; }

		public Monster Result { get; set; }
		
		private Monster createMonster(Dictionary<string, object> node)
		{
			var monster = new Monster();
			monster.parse(node);
			return monster;
		}
	}
}
