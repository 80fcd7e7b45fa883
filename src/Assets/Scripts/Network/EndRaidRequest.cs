/*
 * Builds the "/end_raid" request body: like EndMissionRequest it flattens result, waves, items and
 * enemy kills into snake_case dictionaries under Data, and it adds the boss id and a damage value
 * at the top level. It sends a smaller field set and, unlike the mission request, leaves the
 * shared play area untouched.
 */
using System;
using System.Collections.Generic;
using SylaVo.Network;
using UnityEngine;

namespace Pluto.Network
{
	public class EndRaidRequest : EndBattleRequest
	{
		public EndRaidRequest (string bossId, 
	                        long damage, 
	                        Result result, 
	                        List<Wave> wave, 
	                        List<Item> item, 
	                        List<KillEnemy> killEnemy)
			: base("/end_raid") {
					
			// No difficulty, continue or is_perfect_clear here, so those Result fields are ignored
			// for raids.
			var r = new Dictionary<string, object> () {
				{ "area_id", result.AreaId },
				{ "stage_id", result.StageId },
				{ "friend_id", result.FriendId },
				{ "turn", result.Turn },
				{ "coin", result.Coin },
				{ "big_coin", result.BigCoin },
				{ "max_combo", result.MaxCombo },
				{ "combo_count", result.ComboCount },
				{ "chain_count", result.ChainCount },
			};
			
			var waveList = new List<Dictionary<string, object>> ();
			for (int i = 0; i < wave.Count; i++) {
				// Waves carry no clear_challenge for raids.
				var w = new Dictionary<string, object> () {
					{ "wave_group_id", wave [i].WaveGroupId },
					{ "index", wave [i].Index },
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
				// Kill records omit wave_index; PopIndex still goes out as "index" and enum fields
				// are cast to long.
				var w = new Dictionary<string, object> () {
					{ "enemy_id", killEnemy [i].EnemyId },
					{ "enemy_type", (long)killEnemy [i].EnemyType },
					{ "drop_type", (long)killEnemy [i].DropType },
					{ "wave_group_id", killEnemy [i].WaveGroupId },
					{ "index", killEnemy [i].PopIndex },
					{ "damage", killEnemy [i].Damage },
					{ "kill", (long)killEnemy [i].Kill },
					{ "kill_num", killEnemy [i].KillNum },
					{ "kill_skill", (long)killEnemy [i].KillSkill },
					{ "kill_weak", (long)killEnemy [i].KillWeak },
					{ "kill_assistant", (long)killEnemy [i].KillAssistant },
					{ "kill_big_monster", (long)killEnemy [i].KillBigMonster },
				};
				killEnemyList.Add (w);
			}
			
			// bossId and damage sit beside the grouped lists rather than inside "result".
			Data ["boss_id"] = bossId;
			Data ["damage"] = damage;
			Data ["result"] = r;
			Data ["wave"] = waveList;
			Data ["item"] = itemList;
			Data ["kill_enemy"] = killEnemyList;
		}

		public static void send (DefaultHttpRequest.IEventListener target, string bossId, long damage, Result result, List<Wave> wave, List<Item> item, List<KillEnemy> killEnemy)
		{
			// Builds the request and dispatches it with the caller's listener in one step.
			send (new EndRaidRequest (bossId, damage, result, wave, item, killEnemy), target);
		}
	}
}
