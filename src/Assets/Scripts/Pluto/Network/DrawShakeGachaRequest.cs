/*
 * Draws the shake gacha through draw_shake_gacha with no payload. The response merges the tables,
 * builds one Monster per get_monsters entry, and then calls onDrawShakeGacha.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
	public class DrawShakeGachaRequest : ContainerHttpRequest
	{
		public DrawShakeGachaRequest () : base ("/draw_shake_gacha")
		{}
		
		public static void send(DefaultHttpRequest.IEventListener target){
			send (new DrawShakeGachaRequest(), target);
		}
	}
		
	public class DrawShakeGachaResponse{
		public DrawShakeGachaResponse (DrawShakeGachaListener.IEventListener listener, Dictionary<string, object> response)
		{
				RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
				
				// get_monsters must be present; its order is kept in GachaMonsters.
				List<object> getMonsters = response ["get_monsters"] as List<object>;
				this.GachaMonsters = new Monster[getMonsters.Count];
				
				for (int i=0; i < getMonsters.Count; i++) {
						GachaMonsters [i] = createMonster (getMonsters [i] as Dictionary<string, object>);
				}
				
				listener.onDrawShakeGacha (this);
		}

        public Monster[] GachaMonsters{ get; set; }
		
		private OtherUser ShakeUser{ get; set; }
		
		/// <summary>
		/// Creates a new Monster and fills it with the fields of the node.
		/// </summary>
		public Monster createMonster(Dictionary<string, object> node)
				{
						Monster monster = new Monster ();
						monster.parse (node);
						return monster;
				}

	}

}
