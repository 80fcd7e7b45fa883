/*
 * Sends a "/select_shake" call carrying the chosen user's id under "target_user_id"; send builds
 * the request and passes it, together with the listener, to DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// シェイク相手選択リクエスト
	/// </summary>
	public class SelectShakeRequest : ContainerHttpRequest
	{
		
		public SelectShakeRequest(string targetUserId) : base("/select_shake")
		{
			Data["target_user_id"] = targetUserId;
		}
	 
		public static void send(IEventListener target,string targetUserId)
		{
			DefaultHttpRequest.send(new SelectShakeRequest(targetUserId), target);
		}

	}

}
