/*
 * Builds the monster returned by a skill strengthen reply from the first "result_monster" element,
 * refreshes shared tables through RequestHelper, then calls onStrengthenSkill with the result.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StrengthenSkillResponse
	{
		public Monster Result{get;set;}
		
		public StrengthenSkillResponse(StrengthenSkillListener.IEventListener listener,Dictionary<string,object> response)
		{
			// An empty "result_monster" list throws ArgumentOutOfRangeException before the tables
			// are refreshed.
			Result = createMonster((response["result_monster"] as List<object>)[0] as Dictionary<string, object>);
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onStrengthenSkill(this);
		}

		private Monster createMonster(Dictionary<string, object> node)
		{
			Monster result = new Monster();
			result.parse(node);
			return result;
		}
	}
}
