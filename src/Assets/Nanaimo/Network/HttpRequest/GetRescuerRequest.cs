using SylaVo.Network;
using Pluto.Model;
using UnityEngine;
using MiniJSON;

namespace Pluto.Network {
	/// <summary>
	/// 救援者一覧情報リクエスト.
	/// </summary>
	public class GetRescuerRequest : ContainerHttpRequest {

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetRescuerRequest() : base("/get_rescuer") {}

		/// <summary>
		/// 送信.
		/// </summary>
		/// <param name="target">コールバック先.</param>
		public static void send(IEventListener target) {
			send(new GetRescuerRequest(), target);
		}
	}
}
