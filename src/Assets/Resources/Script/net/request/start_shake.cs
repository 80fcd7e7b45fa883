/*
 * Builds and sends the shake start call to "/start_shake", carrying the shake type, coordinates
 * and a user monster id. send wraps a new instance and the listener in DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// シェイク使用開始
	/// </summary>
	public class StartShakeRequest : ContainerHttpRequest
	{
		
		public StartShakeRequest(gv.ShakeType type, float latitude, float longitude, string userMonsterId) : base("/start_shake")
		{
			// The enum is cast to long so its numeric value, not its name, goes into Data.
			Data["shake_type"] 		= (long)type;
			Data["latitude"] 		= latitude;
			Data["longitude"] 		= longitude;
			Data["user_monster_id"] = userMonsterId;
		}
	 
		public static void send(IEventListener target, gv.ShakeType type, float latitude, float longitude, string userMonsterId)
		{
			DefaultHttpRequest.send(new StartShakeRequest(type, latitude, longitude, userMonsterId), target);
		}

	}

}
