/*
 * Sends a "/start_trade" call carrying one user monster id under "user_monster_id"; send wraps a
 * new instance and the listener in DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// 売買開始リクエスト
	/// </summary>
	public class StartTradeRequest : ContainerHttpRequest
	{
		
		public StartTradeRequest(string userMonsterId) : base("/start_trade")
		{
			Data["user_monster_id"] = userMonsterId;
		}
	 
		public static void send(IEventListener target, string userMonsterId)
		{
			DefaultHttpRequest.send(new StartTradeRequest(userMonsterId), target);
		}

	}

}
