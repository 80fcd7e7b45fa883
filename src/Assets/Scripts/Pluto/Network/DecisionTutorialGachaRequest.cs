/*
 * Sends the tutorial gacha choice (monster id, rank, level and skill-up count) to
 * decision_tutorial_gacha. The response merges the returned tables first, then rebuilds Monster
 * objects from the user_monster list inside those same tables. Only after that does it hand itself
 * to the listener.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class DecisionTutorialGachaRequest : ContainerHttpRequest
	{
		public DecisionTutorialGachaRequest (long monsterId, long rank, long level, long skillUpCount) : base ("/decision_tutorial_gacha")
		{
			// All four values are sent as longs under snake_case keys.
			Data ["monster_id"] = monsterId;
			Data ["rank"] = rank;
			Data ["level"] = level;
			Data ["skill_up_count"] = skillUpCount;
		}
		
		public static void send(DefaultHttpRequest.IEventListener target, long monsterId, long rank, long level, long skillUpCount){
			send (new DecisionTutorialGachaRequest(monsterId, rank, level, skillUpCount), target);
		}
	}
		
	public class DecisionTutorialGachaResponse{
		public DecisionTutorialGachaResponse (DecisionTutorialGachaListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			// The monsters are taken from tables.user_monster, not from a separate key, so every
			// returned row becomes a monster: three rows give an array of length 3.
			Dictionary<string, object> tables = response["tables"] as Dictionary<string, object>;
			List<object> getMonsters = tables["user_monster"] as List<object>;
			this.GachaMonsters = new Monster[getMonsters.Count];
			for(int i = 0; i < getMonsters.Count; i++){
				GachaMonsters[i] = createMonster(getMonsters[i] as Dictionary<string, object>);
			}
			
			listener.onDecisionTutorialGacha (this);
		}

        public Monster[] GachaMonsters{ get; set; }

		/// <summary>
		/// Each call builds a new Monster and fills it by parsing a single row dictionary.
		/// </summary>
		public Monster createMonster(Dictionary<string, object> node)
				{
						Monster monster = new Monster ();
						monster.parse (node);
						return monster;
				}
	}

}
