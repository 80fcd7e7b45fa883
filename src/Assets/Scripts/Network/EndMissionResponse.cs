/*
 * Converts the end-mission success payload into typed model data and then hands itself to the
 * listener. The constructor refreshes shared tables first, then reads each key in turn, using
 * small create helpers that new up a model and call its parse on the sub-dictionary. Every key is
 * indexed directly and so must exist, except "treasure_cost" and "level_friend", which are checked
 * first; "friend", "treasures" and "get_monster" may also hold null and then leave their property
 * null, while the other lists must be real lists, possibly empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;
using SylaVo.Network;

namespace Pluto.Network
{
	public class EndMissionResponse
	{
		public Monster[] OldPartyMonster{ get; set; }

		public Monster[] NewPartyMonster{ get; set; }

		public OtherUser Friend{ get; set; }

		public Item[] Treasure{ get; set; }

		public long TreasureCost{ get; set; }

		public Item[] GetItem{ get; set; }

		public Item[] GetTicket{ get; set; }

		public Monster[] GetMonster{ get; set; }

		public ClearChallengeInfo[] ClearChallenge{ get; set; }

		public StageInfo Stage{ get; set; }

		public ResultInfo Result{ get; set; }

		public RankingInfo[] BeforeRanking{ get; set; }

		public RankingInfo[] AfterRanking{ get; set; }

		public long[] LevelExperiences{ get; set; }

		public long[] LevelStamina{ get; set; }

		public long[] LevelCost { get; set; }

		public long[] LevelFriend { get; set; }

		public PerfectItem[] BonusItem { get; set; }

		public EndMissionResponse (EndMissionListener.IEventListener listener, Dictionary<string, object> response)
		{

			// Runs first, so the tables are updated even if a later key fails to parse.
			RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);

			// The local names are the reverse of their keys: oldPM holds "new_monster" and fills
			// NewPartyMonster, newPM holds "old_monster" and fills OldPartyMonster.
			var oldPM = response ["new_monster"] as List<System.Object>;
			var newPM = response ["old_monster"] as List<System.Object>;
			
			NewPartyMonster = new Monster[oldPM.Count];
			OldPartyMonster = new Monster[newPM.Count];
			
			// One loop bounded by the "new_monster" count fills both arrays, so "old_monster"
			// needs at least that many entries; with 3 new and 5 old, OldPartyMonster keeps two
			// null slots at the end.
			for (int i = 0; i < oldPM.Count; i++) {
				NewPartyMonster [i] = createMonster (oldPM [i] as Dictionary<string, object>);
				OldPartyMonster [i] = createMonster (newPM [i] as Dictionary<string, object>);
			}
			
			var friend = response ["friend"] as Dictionary<string, object>;
			// A null or non-object "friend" value leaves Friend null.
			if (friend != null) {
				Friend = createFriend (friend);
			}
			
			Stage = createStage (response ["stage"] as Dictionary<string, object>);
			
			Result = createResultInfo (response ["result_info"] as Dictionary<string, object>);
			
			var beforeRankings = response ["before_ranking"] as List<System.Object>;
			BeforeRanking = new RankingInfo[beforeRankings.Count];
			for (int i = 0; i < beforeRankings.Count; i++) {
				BeforeRanking [i] = createRankingInfo (beforeRankings [i] as Dictionary<string, object>);
			}
			var afterRankings = response ["after_ranking"] as List<System.Object>;
			AfterRanking = new RankingInfo[afterRankings.Count];
			for (int i = 0; i < afterRankings.Count; i++) {
				AfterRanking [i] = createRankingInfo (afterRankings [i] as Dictionary<string, object>);
			}
			
			var challenges = response ["clear_challenge"] as List<System.Object>;
			ClearChallenge = new ClearChallengeInfo[challenges.Count];
			for (int i = 0; i < challenges.Count; i++) {
				ClearChallenge [i] = createClearChallengeInfo (challenges [i] as Dictionary<string, object>);
			}

			// Unlike the rankings and challenges above, a null or non-list "treasures" value
			// leaves Treasure null instead of throwing.
			var treasures = response ["treasures"] as List<System.Object>;
			if (treasures != null) {
				Treasure = new Item[treasures.Count];
				for (int i = 0; i < treasures.Count; i++) {
					Treasure [i] = createItem (treasures [i] as Dictionary<string, object>);
				}
			}

			// The value goes through ToString so long.Parse accepts whichever boxed numeric type
			// the JSON parser produced; 1500 becomes 1500, a fractional value would throw, and a
			// missing key gives 0.
			TreasureCost = response.ContainsKey ("treasure_cost") ? long.Parse (response ["treasure_cost"].ToString()) : 0;
			    
			var getMonster = response ["get_monster"] as List<System.Object>;
			if (getMonster != null) {
				GetMonster = new Monster[getMonster.Count];
				for (int i = 0; i < getMonster.Count; i++) {
					GetMonster [i] = createMonster (getMonster [i] as Dictionary<string, object>);
				}
			}
			
			var getItem = response ["get_item"] as List<System.Object>;
			GetItem = new Item[getItem.Count];
			for (int i = 0; i < getItem.Count; i++) {
				GetItem [i] = createItem (getItem [i] as Dictionary<string, object>);
			}
			
			var getTicket = response ["get_ticket"] as List<System.Object>;
			GetTicket = new Item[getTicket.Count];
			for (int i = 0; i < getTicket.Count; i++) {
				GetTicket [i] = createItem (getTicket [i] as Dictionary<string, object>);
			}
			
			var levelExperience = response ["level_experiences"] as List<System.Object>;
			LevelExperiences = new long[levelExperience.Count];
			for (int i = 0; i < levelExperience.Count; i++) {
				// Same ToString-and-parse conversion as treasure_cost, applied to each entry of
				// the level tables.
				LevelExperiences [i] = long.Parse (levelExperience [i].ToString ());
			}
			
			var levelStamina = response ["level_stamina"] as List<System.Object>;
			LevelStamina = new long[levelStamina.Count];
			for (int i = 0; i < levelStamina.Count; i++) {
				LevelStamina [i] = long.Parse (levelStamina [i].ToString ());
			}

			var levelCost = response ["level_cost"] as List<System.Object>;
			LevelCost = new long[levelCost.Count];
			for (int i = 0; i < levelCost.Count; i++) {
				LevelCost [i] = long.Parse (levelCost [i].ToString ());
			}

			// When the key is absent LevelFriend stays null, not an empty array.
			if (response.ContainsKey ("level_friend")) {
				var levelFriend = response ["level_friend"] as List<System.Object>;
				LevelFriend = new long[levelFriend.Count];
				for (int i = 0; i < levelFriend.Count; i++) {
					LevelFriend [i] = long.Parse (levelFriend [i].ToString ());	
				}
			}


			// Read unconditionally like get_item, so "perfect_reward" must be a list, possibly
			// empty.
			var perfectBonus = response ["perfect_reward"] as List<System.Object>;
			
			BonusItem = new PerfectItem[perfectBonus.Count];
			for (int i = 0; i < perfectBonus.Count; i++) {
				BonusItem [i] = createBonusItem (perfectBonus [i] as Dictionary<string, object>);
				
			}

			// Called from the constructor, so the listener gets this object before the new
			// expression in EndMissionListener returns.
			listener.onEndMission (this);
		}

		/// <summary>
		/// Each create helper follows the same three steps: new model, parse on the node, return
		/// it.
		/// </summary>
		public Monster createMonster (Dictionary<string, object> node)
		{
			var monster = new Monster ();
			monster.parse (node);
			return monster;
		}

		public OtherUser createFriend (Dictionary<string, object> node)
		{
			var friend = new OtherUser ();
			friend.parse (node);
			return friend;
		}

		public StageInfo createStage (Dictionary<string, object> node)
		{
			var stage = new StageInfo ();
			stage.parse (node);
			return stage;
		}

		public Item createItem (Dictionary<string, object> node)
		{
			var item = new Item ();
			item.parse (node);
			return item;
		}

		public RankingInfo createRankingInfo (Dictionary<string, object> node)
		{
			var ranking = new RankingInfo ();
			ranking.parse (node);
			return ranking;
		}

		public ResultInfo createResultInfo (Dictionary<string, object> node)
		{
			var result = new ResultInfo ();
			result.parse (node);
			return result;
		}

		public ClearChallengeInfo createClearChallengeInfo (Dictionary<string, object> node)
		{
			var clear = new ClearChallengeInfo ();
			clear.parse (node);
			return clear;
		}

		public PerfectItem createBonusItem (Dictionary<string, object> node)
		{
			var item = new PerfectItem ();
			item.parse (node);
			return item;
		}
	}
}
