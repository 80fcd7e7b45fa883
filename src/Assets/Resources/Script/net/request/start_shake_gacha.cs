/*
 * Sends a "/start_shake_gacha" call with no parameters; send wraps a new instance and the listener
 * in DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// シェイクガチャ開始リクエスト
	/// </summary>
	public class StartShakeGachaRequest : ContainerHttpRequest
	{
		
		public StartShakeGachaRequest() : base("/start_shake_gacha")
		{
		}
	 
		public static void send(IEventListener target)
		{
			DefaultHttpRequest.send(new StartShakeGachaRequest(), target);
		}

	}

}
