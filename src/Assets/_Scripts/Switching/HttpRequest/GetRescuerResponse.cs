/*
 * Parses a rescuer reply into friend and other OtherUser arrays. It then joins them into Rescuer
 * with friends first, sums both the counts and the maximums, reads the reselect flag, and notifies
 * the listener. The two max counts and can_reselect are required; the two lists are optional.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;
using MiniJSON;

namespace Pluto.Network {
	/// <summary>
	/// 救援者リストの応答.
	/// </summary>
	public class GetRescuerResponse {

		/// <summary>
		/// 救援者一覧
		/// </summary>
		public OtherUser[] Rescuer { get; set; }

		/// <summary>
		/// 救援者一覧の数
		/// </summary>
		public long RescuerCount { get; set; }

		/// <summary>
		/// 救援者の最大数
		/// </summary>
		public long MaxRescuerCount { get; set; }

		/// <summary>
		/// フレンド救援者一覧
		/// </summary>
		public OtherUser[] FriendRescuer { get; set; }

		/// <summary>
		/// フレンド救援者一覧の数
		/// </summary>
		public long FriendRescuerCount { get; set; }
		
		/// <summary>
		/// フレンド救援者の最大数
		/// </summary>
		public long MaxFriendRescuerCount { get; set; }

		/// <summary>
		/// その他救援者一覧
		/// </summary>
		public OtherUser[] OtherRescuer { get; set; }

		/// <summary>
		/// その他救援者一覧の数
		/// </summary>
		public long OtherRescuerCount { get; set; }
		
		/// <summary>
		/// その他救援者の最大数
		/// </summary>
		public long MaxOtherRescuerCount { get; set; }

		/// <summary>
		/// リセレ可能か
		/// </summary>
		public bool CanReselect { get; set; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetRescuerResponse(GetRescuerListener.IEventListener listener, Dictionary<string, object> response) {
			// The maximums are read first; MaxRescuerCount is set later as their sum.
			MaxFriendRescuerCount = long.Parse(response["max_friend_rescuer_count"].ToString());
			MaxOtherRescuerCount = long.Parse(response["max_other_rescuer_count"].ToString());

			// フレンド救援者
			// friend_rescuer
			if (response.ContainsKey("friend_rescuer")) {
				List<object> friendList = response["friend_rescuer"] as List<object>;
				// If friend_rescuer is absent, FriendRescuerCount stays 0 and FriendRescuer stays
				// null. The copy loop below then runs zero times, so the null array is never read.
				FriendRescuerCount = friendList.Count;
				FriendRescuer = new OtherUser[FriendRescuerCount];
				// フレンドリストの分だけループ
				for (int i = 0; i < FriendRescuerCount; i++) {
					FriendRescuer[i] = createOtherUser(friendList[i] as Dictionary<string, object>);
				}
			}

			// その他救援者
			// other_rescuer
			if (response.ContainsKey("other_rescuer")) {
				// The same rule holds for other_rescuer: when it is absent, the count stays 0 and
				// the array stays null.
				List<object> otherList = response["other_rescuer"] as List<object>;
				OtherRescuerCount = otherList.Count;
				OtherRescuer = new OtherUser[OtherRescuerCount];
				for (int i = 0; i < OtherRescuerCount; i++) {
					OtherRescuer[i] = createOtherUser(otherList[i] as Dictionary<string, object>);
				}
			}

			// 合算して、救援者にする
			RescuerCount = FriendRescuerCount + OtherRescuerCount;
			// When both lists are absent or empty, RescuerCount is zero, which gives an empty but
			// non-null array.
			Rescuer = new OtherUser[RescuerCount];
			MaxRescuerCount = MaxFriendRescuerCount + MaxOtherRescuerCount;

			// フレンド救援者
			for (long i = 0; i < FriendRescuerCount; i++) {
				Rescuer[i] = FriendRescuer[i];
			}

			// その他救援者
			for (long i = 0; i < OtherRescuerCount; i++) {
				// Other rescuers follow the friends. With 3 friends and 2 others, the others land
				// at indexes 3 and 4.
				long index = FriendRescuerCount + i;
				Rescuer[index] = OtherRescuer[i];
			}
			// 追加でリセレ情報(可能か)も取得
			CanReselect = bool.Parse(response["can_reselect"].ToString());

			// リスナを通して、受け渡す
			listener.onGetRescuer(this);
		}

		/// <summary>
		/// Fills a new OtherUser with OtherUser.parse. A list element that is not a JSON object
		/// reaches parse as null.
		/// </summary>
		private OtherUser createOtherUser(Dictionary<string, object> node) {
			var user = new OtherUser();
			user.parse(node);
			return user;
		}
	}
}
