/*
 * Parses the reply's monster and enemy objects into a Monster and an Enemy through their parse
 * methods, then notifies the listener with both set.
 */
using Pluto.Model;
using MiniJSON;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetTestMonsterResponse
	{
		public GetTestMonsterResponse(GetTestMonsterListener.IEventListener listener, Dictionary<string, object> response)
		{
			// Both keys are required; a missing one throws KeyNotFoundException before the
			// callback.
			Monster = createMonster(response["monster"] as Dictionary<string, object>);
			Enemy = createEnemy(response["enemy"] as Dictionary<string, object>);
			
			listener.onGetTestMonster(this);
		}
		public Monster Monster {get; set;}
		public Enemy Enemy {get; set;}
		
		public Monster createMonster(Dictionary<string, object> node)
		{
			Monster monster = new Monster();
			monster.parse(node);
			return monster;
		}
		
		public Enemy createEnemy(Dictionary<string, object> node)
		{
			Enemy enemy = new Enemy();
			enemy.parse(node);
			return enemy;
		}
	}
}
