/*
 * Parses library_monster into Monster objects and max_count into a long, then notifies the
 * listener.
 */
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetMonsterLibraryResponse
	{
		public GetMonsterLibraryResponse(GetMonsterLibraryListener.IEventListener listener, Dictionary<string, object> response)
		{
			var node = response["library_monster"] as List<object>;
			MonsterLibrary = new Monster[node.Count];
			for(int i=0;i<node.Count;i++)
			{
				MonsterLibrary[i] = createMonster(node[i] as Dictionary<string, object>);
			}
			
			// max_count passes through ToString and long.Parse, so a JSON number and a numeric
			// string both work. A null value or a missing key throws.
			MaxCount = long.Parse(response["max_count"].ToString());
			
			listener.onGetMonsterLibrary(this);
		}
		public Monster[] MonsterLibrary {get; set;}
		public long MaxCount {get; set;}
		
		public Monster createMonster(Dictionary<string, object> node)
		{
			Monster monster = new Monster();
			monster.parse(node);
			return monster;
		}
	}
}
