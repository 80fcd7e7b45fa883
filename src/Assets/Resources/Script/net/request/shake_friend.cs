/*
 * Sends a "/shake_friend" call with no parameters; send wraps a new instance and the listener in
 * DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// シェイクシーン順位が戻るリクエスト
	/// </summary>
	public class ShakeFriendRequest : ContainerHttpRequest
	{
		
		public ShakeFriendRequest() : base("/shake_friend")
		{
		}
	 
		public static void send(IEventListener target)
		{
			DefaultHttpRequest.send(new ShakeFriendRequest(), target);
		}

	}

}
