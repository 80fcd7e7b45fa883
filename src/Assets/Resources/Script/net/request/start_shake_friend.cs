/*
 * Sends a "/start_shake_friend" call with no parameters; send wraps a new instance and the
 * listener in DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// シェイクシーン順位開始リクエスト
	/// </summary>
	public class StartShakeFriendRequest : ContainerHttpRequest
	{
		
		public StartShakeFriendRequest() : base("/start_shake_friend")
		{
		}
	 
		public static void send(IEventListener target)
		{
			DefaultHttpRequest.send(new StartShakeFriendRequest(), target);
		}

	}

}
