/*
 * Applies the tables from a gift claim, then collects first-time monsters and received gifts into
 * two lists before calling onReceiveGift.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Network
{
	public class ReceiveGiftResponse
	{
		public List<Monster> IsFirstMonster { get; set; }

		public List<Gift> GetGift { get; set; }
		
		
		public ReceiveGiftResponse (ReceiveGiftListener.IEventListener listener,
		                            Dictionary<string, object> response)
		{
			// This reply must carry tables; the key is read without a presence check.
			RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
			
			// Both lists are created before parsing, so the listener never sees them as null.
			IsFirstMonster = new List<Monster> ();
			GetGift = new List<Gift>();
			
			List<object> monsterNodes = (response ["is_first_monster"]) as List<object>;
			// The key must exist, but a value that is not a list, such as JSON null, leaves the
			// list empty.
			if (monsterNodes != null) {
				for (var i = 0; i < monsterNodes.Count; i++) {
					IsFirstMonster.Add (createMonster (monsterNodes [i] as Dictionary<string, object>));
				}
			}
			
			List<object> giftNodes = (response ["gift"]) as List<object>;
			if (giftNodes != null) {
				for (var i = 0; i < giftNodes.Count; i++) {
					GetGift.Add (createGift (giftNodes [i] as Dictionary<string, object>));
				}
			}

			listener.onReceiveGift (this);
		}

		public Monster createMonster (Dictionary<string, object> node)
		{
			Monster monster = new Monster ();
			monster.parse (node);
			return monster;
		}

		public Gift createGift (Dictionary<string, object> node)
		{
			Gift gift = new Gift ();
			gift.parse (node);
			return gift;
		}
	}
}
