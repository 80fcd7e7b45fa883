/*
 * Builds and sends the raid start call to "/start_raid", putting the boss id, attack type, party
 * number and friend id into the request's Data map. send wraps a new instance and the listener in
 * DefaultHttpRequest.send.
 */
using Pluto.Model;

namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// レイド戦開始リクエスト
	/// </summary>
	public class StartRaidRequest : ContainerHttpRequest
	{
		
		public StartRaidRequest(string bossId, gv.RaidAttackType attackType, long partyNo, string friendId) : base("/start_raid")
		{
			Data["boss_id"] 		= bossId;
			// The enum is cast to long so its numeric value, not its name, goes into Data.
			Data["attack_type"] 	= (long)attackType;
			Data["party_no"] 		= partyNo;
			Data["friend_id"] 		= friendId;
		}
	 
		public static void send(IEventListener target,string bossId, gv.RaidAttackType attackType, long partyNo, string friendId)
		{
			DefaultHttpRequest.send(new StartRaidRequest(bossId, attackType, partyNo, friendId), target);
		}

	}

}
