/*
 * Sends a "/summon_raid" call with no parameters; send wraps a new instance and the listener in
 * DefaultHttpRequest.send.
 */
namespace Pluto.Network
{
	/**********************************************************
	 * リクエスト
	 **********************************************************/
	/// <summary>
	/// レイド戦開始リクエスト
	/// </summary>
	public class SummonRaidRequest : ContainerHttpRequest
	{
		
		public SummonRaidRequest() : base("/summon_raid")
		{
		}
	 
		public static void send(IEventListener target)
		{
			DefaultHttpRequest.send(new SummonRaidRequest(), target);
		}

	}

}
