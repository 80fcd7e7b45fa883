/*
 * Parses an assistant list reply into OtherUser arrays for friend_assistant and other_assistant,
 * plus up to three Monster arrays from sync_monster1 to sync_monster3, then hands itself to the
 * listener's onGetAssistant. Both assistant lists are required, and a missing one throws
 * KeyNotFoundException before the callback. A sync key that is absent or holds an empty list
 * leaves its array null rather than empty, so readers must check for null.
 */
using System.Collections.Generic;

using Pluto.Model;
using MiniJSON;

namespace Pluto.Network
{
	public class GetAssistantResponse
	{
		public GetAssistantResponse(GetAssistantListener.IEventListener listener, Dictionary<string, object> response)
		{
			var friend_node = response["friend_assistant"] as List<object>;
			var other_node = response["other_assistant"] as List<object>;
			// These arrays are sized from the list counts, so an empty friend or other list gives
			// a zero-length array, unlike the sync arrays.
			FriendAssistant = new OtherUser[friend_node.Count];
			OtherAssistant = new OtherUser[other_node.Count];
			for(int i=0;i<friend_node.Count;i++)
			{
				FriendAssistant[i] = createOtherUser(friend_node[i] as Dictionary<string, object>);
			}
			
			for(int i=0;i<other_node.Count;i++)
			{
				OtherAssistant[i] = createOtherUser(other_node[i] as Dictionary<string, object>);
			}
			
			// 存在するか確認
			if (response.ContainsKey("sync_monster1")) {
				// If this key holds something other than a list, the as-cast yields null, and the
				// Count check that follows throws NullReferenceException.
				var sync_monster1_node = response["sync_monster1"] as List<object>;
				// １件以上あれば
				if (sync_monster1_node.Count > 0) {
					SyncMonsters1 = new Monster[sync_monster1_node.Count];
					for(int i=0;i<sync_monster1_node.Count;i++) {
						SyncMonsters1[i] = createMonster(sync_monster1_node[i] as Dictionary<string, object>);
					}
				}
			}
			// 存在するか確認
			if (response.ContainsKey("sync_monster2")) {
				var sync_monster2_node = response["sync_monster2"] as List<object>;
				// １件以上あれば
				if (sync_monster2_node.Count > 0) {
					SyncMonsters2 = new Monster[sync_monster2_node.Count];
					for(int i=0;i<sync_monster2_node.Count;i++) {
						SyncMonsters2[i] = createMonster(sync_monster2_node[i] as Dictionary<string, object>);
					}
				}
			}
			// 存在するか確認
			if (response.ContainsKey("sync_monster3")) {
				var sync_monster3_node = response["sync_monster3"] as List<object>;
				// １件以上あれば
				if (sync_monster3_node.Count > 0) {
					SyncMonsters3 = new Monster[sync_monster3_node.Count];
					for(int i=0;i<sync_monster3_node.Count;i++) {
						SyncMonsters3[i] = createMonster(sync_monster3_node[i] as Dictionary<string, object>);
					}
				}
			}

			// The callback runs last, after every array is filled, so the listener always receives
			// a fully parsed object.
			listener.onGetAssistant(this);
		}
		public OtherUser[] FriendAssistant {get; set;}
		public OtherUser[] OtherAssistant {get; set;}

		// 同期モンスター1
		public Monster[] SyncMonsters1 { get; set; }

		// 同期モンスター2
		public Monster[] SyncMonsters2 { get; set; }

		// 同期モンスター3
		public Monster[] SyncMonsters3 { get; set; }

		/// <summary>
		/// Each entry is filled by OtherUser.parse. A list element that is not a JSON object
		/// reaches parse as null.
		/// </summary>
		private OtherUser createOtherUser(Dictionary<string, object> node)
		{
			var user = new OtherUser();
			user.parse(node);
			return user;
		}
		
		private Monster createMonster(Dictionary<string, object>  node)
		{
			var monster = new Monster();
			monster.parse(node);
			return monster;
		}
	}
}
