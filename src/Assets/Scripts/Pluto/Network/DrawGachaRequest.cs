/*
 * Draws a gacha of the given type through draw_gacha. The response merges the returned tables,
 * converts get_monsters into a Monster array in server order, and then calls onDrawGacha.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class DrawGachaRequest : ContainerHttpRequest
	{
		public DrawGachaRequest (gv.GachaType type) : base ("/draw_gacha")
		{
			// The enum is sent as its numeric value, cast to long.
			Data ["type"] = (long)type;
		}
		
		public static void send(DefaultHttpRequest.IEventListener target, gv.GachaType type){
			send (new DrawGachaRequest(type), target);
		}
	}
		
	/// <summary>
	/// Holds the parsed reply of a gacha draw.
	/// </summary>
	public class DrawGachaResponse{
		public DrawGachaResponse (DrawGachaListener.IEventListener listener, Dictionary<string, object> response)
		{
				RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
				
				List<object> getMonsters = response ["get_monsters"] as List<object>;
				// The array length matches the number of drawn monsters; an empty get_monsters
				// list gives an empty array.
				this.GachaMonsters = new Monster[getMonsters.Count];
				
				for (int i=0; i < getMonsters.Count; i++) {
						GachaMonsters [i] = createMonster (getMonsters [i] as Dictionary<string, object>);
				}
				
				listener.onDrawGacha (this);
		}

        public Monster[] GachaMonsters{ get; set; }
		
		public Monster createMonster(Dictionary<string, object> node)
				{
						Monster monster = new Monster ();
						monster.parse (node);
						return monster;
				}
	}

}
