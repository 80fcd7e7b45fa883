using SylaVo.Network;

namespace Pluto.Network
{
	/// <summary>
	/// お宝取得のリクエスト.
	/// </summary>
	public class GetTreasureRequest : ContainerHttpRequest
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetTreasureRequest(bool isFirst, bool isUseGem) : base("/get_treasure")
		{
			Data["is_first"] = isFirst;
			Data["is_use_gem"] = isUseGem;
		}

		/// <summary>
		/// 送信.
		/// </summary>
		/// <param name="target">コールバック先.</param>
		public static void send(IEventListener target, bool isFirst, bool isUseGem)
		{
			send(new GetTreasureRequest(isFirst, isUseGem), target);
		}
	}
}
