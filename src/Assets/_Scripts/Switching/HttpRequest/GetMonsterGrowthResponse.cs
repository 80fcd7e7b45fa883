/*
 * Parses the monster_growth list into MonsterGrowth entries, records their number in Count, and
 * notifies the listener. getGrowth then looks up an entry by level.
 */
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetMonsterGrowthResponse
	{
		public GetMonsterGrowthResponse(GetMonsterGrowthListener.IEventListener listener, Dictionary<string, object> response)
		{
			var node = response["monster_growth"] as List<object>;
			
			MonsterGrowth = new MonsterGrowth[node.Count];
			Count = node.Count;
			for(int i=0;i<Count;i++)
			{
				MonsterGrowth[i] = createMonsterGrowth(node[i] as Dictionary<string, object>);
			}
			
			listener.onGetMonsterGrowth(this);
		}
		public MonsterGrowth[] MonsterGrowth {get; set;}
		public long Count {get; set;}
		
		public MonsterGrowth getGrowth(int level)
		{
			if(Count > 0)
			{
				// The lookup assumes one entry per level, rising from the first. For example, a
				// first Level of 5 and a level of 8 gives index 3. A level outside the list throws
				// IndexOutOfRangeException, and an empty list returns null.
				long index = level - MonsterGrowth[0].Level;
				return MonsterGrowth[index];
			}
			
			return null;
		}
		
		public MonsterGrowth createMonsterGrowth(Dictionary<string, object> node)
		{
			MonsterGrowth monster = new MonsterGrowth();
			monster.parse(node);
			return monster;
		}
	}
}
