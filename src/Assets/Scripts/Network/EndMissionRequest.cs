/*
 * Builds the "/end_mission" request body from one battle's result, waves, items and enemy kills,
 * copying each typed record into a dictionary with snake_case keys and storing the four groups
 * under Data; it also writes the area id and difficulty into the shared play area at construction
 * time, before send dispatches the request.
 */
using System.Collections.Generic;
using SylaVo.Network;
using UnityEngine;
using System;

namespace Pluto.Network
{
	public class EndMissionRequest : EndBattleRequest
	{
		public EndMissionRequest (Result result, List<Wave> wave, List<Item> item, List<KillEnemy> killEnemy)
				: base("/end_mission")
		{
			var r = new Dictionary<string, object> () {
				{ "area_id", result.AreaId },
				{ "stage_id", result.StageId },
				{ "difficulty", result.Difficulty },
				{ "friend_id", result.FriendId },
				{ "turn", result.Turn },
				{ "coin", result.Coin },
				{ "big_coin", result.BigCoin },
				{ "continue", result.Continue },
				{ "max_combo", result.MaxCombo },
				{ "is_perfect_clear", result.IsParfectClear },
				{ "combo_count", result.ComboCount },
				{ "chain_count", result.ChainCount },
			};
	
			var waveList = new List<Dictionary<string, object>> ();
			// All three lists must be non-null; an empty list still puts an empty list under its
			// key.
			for (int i = 0; i < wave.Count; i++) {
				var w = new Dictionary<string, object> () {
					{ "wave_group_id", wave [i].WaveGroupId },
					{ "index", wave [i].Index },
					{ "clear_challenge", wave [i].ClearChallenge },
				};
				waveList.Add (w);
			}
	
			var itemList = new List<Dictionary<string, object>> ();
			for (int i = 0; i < item.Count; i++) {
				var w = new Dictionary<string, object> () {
					{ "item_id", item [i].ItemId },
				};
				itemList.Add (w);
			}
	
			var killEnemyList = new List<Dictionary<string, object>> ();
			for (int i = 0; i < killEnemy.Count; i++) {
				// PopIndex goes out as "index", and the enum fields are cast to long so the body
				// holds plain integers.
				var w = new Dictionary<string, object> () {
					{ "enemy_id", killEnemy [i].EnemyId },
					{ "wave_group_id", killEnemy [i].WaveGroupId },
					{ "wave_index", killEnemy [i].WaveIndex },
					{ "index", killEnemy [i].PopIndex },
					{ "enemy_type", (long)killEnemy [i].EnemyType },
					{ "drop_type", (long)killEnemy [i].DropType },
					{ "damage", killEnemy [i].Damage },
					{ "kill_num", killEnemy [i].KillNum },
					{ "kill", (long)killEnemy [i].Kill },
					{ "kill_skill", (long)killEnemy [i].KillSkill },
					{ "kill_weak", (long)killEnemy [i].KillWeak },
					{ "kill_assistant", (long)killEnemy [i].KillAssistant },
					{ "kill_big_monster", (long)killEnemy [i].KillBigMonster },
				};
				killEnemyList.Add (w);
			}
	
			Data ["result"] = r;
			Data ["wave"] = waveList;
			Data ["item"] = itemList;
			Data ["kill_enemy"] = killEnemyList;

			// The area is created on demand, and since this runs in the constructor the values are
			// stored even if the request later fails.
			if (UniqueComponent<gv>.Instance.Area == null) {
				UniqueComponent<gv>.Instance.Area = new gv.PlayArea ();
			}
			UniqueComponent<gv>.Instance.Area.AreaId = result.AreaId.ToString ();
			// Difficulty is cast from long directly, so its number must match a
			// QuestMenu.DifficultType value.
			UniqueComponent<gv>.Instance.Area.Difficult = (QuestMenu.DifficultType)result.Difficulty;
		}

		public static void send (DefaultHttpRequest.IEventListener target, Result result, List<Wave> wave, List<Item> item, List<KillEnemy> killEnemy)
		{
			send (new EndMissionRequest (result, wave, item, killEnemy), target);
		}
	}
}
