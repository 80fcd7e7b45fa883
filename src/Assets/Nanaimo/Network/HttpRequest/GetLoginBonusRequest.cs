using SylaVo.Network;

namespace Pluto.Network
{
	/// <summary>
	/// ログインボーナスを取得リクエスト.
	/// </summary>
	public class GetLoginBonusRequest : ContainerHttpRequest
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetLoginBonusRequest() : base("/get_login_bonus")
		{
		}

		/// <summary>
		/// 送信.
		/// </summary>
		/// <param name="target">コールバック先.</param>
		public static void send(IEventListener target)
		{
			send(new GetLoginBonusRequest(), target);
		}
	}
}
