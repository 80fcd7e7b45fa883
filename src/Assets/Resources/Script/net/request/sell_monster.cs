/*
 * Sends a "/sell_monster" call that lists the ids of the monsters to sell; send builds the request
 * and passes it, together with the listener, to DefaultHttpRequest.send.
 */
using System.Collections.Generic;
using Pluto.Model;
using Pluto.Network;

/**********************************************************
 * リクエスト
 **********************************************************/
/// <summary>
/// モンスター売却リクエスト
/// </summary>
public class SellMonsterRequest : ContainerHttpRequest
{
	
	public SellMonsterRequest(List<Monster> sellMonsters) : base("/sell_monster")
	{
		// Ids are copied in list order, so an empty list sends an empty array and a null list
		// throws before anything is sent.
		string[] ids = new string[sellMonsters.Count];
		for(int ii=0; ii < sellMonsters.Count; ii++)
			ids[ii] = sellMonsters[ii].Id;
		
		Data["sell_monster_ids"] = ids;
	}
 
	public static void send(IEventListener target,List<Monster> sellMonsters)
	{
		DefaultHttpRequest.send(new SellMonsterRequest(sellMonsters), target);
	}

}
