/*
 * Builds and sends the mission start call to "/start_mission", putting the area, stage,
 * difficulty, party number and friend id into the request's Data map. send wraps a new instance
 * and the listener in DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// クエスト開始リクエスト
	/// </summary>
	public class StartMissionRequest : ContainerHttpRequest
	{
		
		public StartMissionRequest(string areaId, string stageId, long Difficulty, long partyNo, string FriendId) : base("/start_mission")
		{
			Data["area_id"] 		= areaId;
			Data["stage_id"] 		= stageId;
			// The values are stored as given; nothing here checks their ranges.
			Data["difficulty"] 		= Difficulty;
			Data["party_no"] 		= partyNo;
			Data["friend_id"] 		= FriendId;
		}
	 
		public static void send(IEventListener target,string areaId, string stageId, long Difficulty, long partyNo, string FriendId)
		{
			DefaultHttpRequest.send(new StartMissionRequest(areaId, stageId, Difficulty, partyNo, FriendId), target);
		}

	}

}
