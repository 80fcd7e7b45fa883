/*
 * Holds one bingo card as parallel arrays: per-cell condition data and per-reward data, each array
 * sized from the static grid constants. The constructor allocates every array once, and parse
 * fills each slot from server keys numbered from 1, resetting absent slots to empty values.
 * ConvertIndex maps a display number to an array index, and decode turns the base64 name into text
 * after parse.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	public class Bingo : ModelWithKey<string>
	{
		public Bingo() {
			ConditionType = new BingoConditionType[ConditionLength];
			ConditionText = new string[ConditionLength];
			ConditionCount = new long[ConditionLength];
			ConditionTarget = new long[ConditionLength];
			ConditionStatus = new BingoStatus[ConditionLength];

			RewardKind = new GiftType[RewardLength];
			RewardName = new string[RewardLength];
			RewardId = new string[RewardLength];
			RewardModelId = new string[RewardLength];
			RewardCount = new long[RewardLength];
			RewardMonsterLevel = new long[RewardLength];
			RewardMonsterMaxLevel = new long[RewardLength];
			RewardStatus = new BingoStatus[RewardLength];
		}

		public static readonly int LineLength = 5;
		/// <summary>
		/// With LineLength 5 this is 25 cells; RewardLength is (25 + 1) / 2 = 13, and CompleteIdx,
		/// the last reward slot, is 12.
		/// </summary>
		public static readonly int ConditionLength = LineLength * LineLength;
		public static readonly int RewardLength = (ConditionLength + 1) / 2; // LineLength % 2 == 1の場合のみしか正常に動作しないので注意！
		public static readonly int CompleteIdx = RewardLength - 1;

		public static int ConvertIndex(int dispNo)
		{
			// mst_bingo.masterdata
			int[] table = {
				13, 2, 23, 15, 21,
				20, 24, 7, 17, 10,
				4, 19, 1, 6, 14, 
				16, 22, 9, 12, 3,
				5, 18, 11, 8, 25
			};

			// dispNo is 1-based, from 1 to 25; the looked-up value is turned into a 0-based index,
			// so dispNo 1 reads 13 and returns 12. Values outside 1 to 25 throw
			// IndexOutOfRangeException.
			return table[dispNo - 1] - 1;
		}

		public string Id { get; set; }
		public string BingoId { get; set; }
		public string Name { get; set; }
		public BingoType Type { get; set; }
		public long Index { get; set; }
		public bool IsNew { get; set; }
		public long AchievementCount { get; set; }

		public BingoConditionType[] ConditionType { get; set; }
		public string[] ConditionText { get; set; }
		public long[] ConditionCount { get; set; }
		public long[] ConditionTarget { get; set; }
		public BingoStatus[] ConditionStatus { get; set; }

		public GiftType[] RewardKind { get; set; }
		public string[] RewardName { get; set; }
		public string[] RewardId { get; set; }
		public string[] RewardModelId { get; set; }
		public long[] RewardCount { get; set; }
		public long[] RewardMonsterLevel { get; set; }
		public long[] RewardMonsterMaxLevel { get; set; }
		public BingoStatus[] RewardStatus { get; set; }
		
		public override string Key {
			get {
				return Id;
			}
		}
		
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			
			Id = param["id"].ToString();
			// An absent bingo_id becomes the string "0"; the other header keys are required and a
			// missing one throws KeyNotFoundException.
			BingoId = param.ContainsKey("bingo_id") ? param["bingo_id"].ToString() : "0";
			Name = param["name"].ToString();
			Type = (BingoType)(Int64.Parse(param["type"].ToString()));
			Index = Int64.Parse(param["bingo_index"].ToString());
			// Boolean.Parse needs "True" or "False" in any letter case and throws FormatException
			// on anything else, such as "1".
			IsNew = Boolean.Parse(param["is_new"].ToString());
			AchievementCount = Int64.Parse(param["achievement_count"].ToString());

			for (int i = 0; i < ConditionLength; ++i) {
				int n = i + 1;
				// Presence of condition_typeN decides the whole slot: when it exists, the other
				// four condition keys for the same N must also exist.
				if (param.ContainsKey(string.Format("condition_type{0}", n))) {
					ConditionType[i] = (BingoConditionType)(Int64.Parse(param[string.Format("condition_type{0}", n)].ToString()));
					ConditionText[i] = param[string.Format("condition_text{0}", n)].ToString();
					ConditionCount[i] = Int64.Parse(param[string.Format("condition_count{0}", n)].ToString());
					ConditionTarget[i] = Int64.Parse(param[string.Format("condition_target{0}", n)].ToString());
					ConditionStatus[i] = (BingoStatus)(Int64.Parse(param[string.Format("condition_status{0}", n)].ToString()));
				}
				else {
					// Every slot is written on each call, so reparsing an instance clears data
					// left from an earlier card.
					ConditionType[i] = BingoConditionType.None;
					ConditionText[i] = string.Empty;
					ConditionCount[i] = 0;
					ConditionTarget[i] = 0;
					ConditionStatus[i] = BingoStatus.None;
				}
			}

            // Reward slots are numbered 1 to RewardLength, which is 13 with the current grid.
            for (int i = 0; i < RewardLength; ++i)
            {
                int n = i + 1;
                // The reward slot is keyed on gift_kindN, but its status comes from reward_statusN
                // rather than a gift_ key.
                if (param.ContainsKey(string.Format("gift_kind{0}", n)))
                {
                    RewardKind[i] = (GiftType)(Int64.Parse(param[string.Format("gift_kind{0}", n)].ToString()));
                    RewardId[i] = param[string.Format("gift_id{0}", n)].ToString();
                    RewardName[i] = param[string.Format("gift_name{0}", n)].ToString();
                    RewardModelId[i] = param[string.Format("gift_model_id{0}", n)].ToString();
                    RewardCount[i] = Int64.Parse(param[string.Format("gift_count{0}", n)].ToString());
                    RewardMonsterLevel[i] = Int64.Parse(param[string.Format("gift_monster_level{0}", n)].ToString());
                    RewardMonsterMaxLevel[i] = Int64.Parse(param[string.Format("gift_monster_max_level{0}", n)].ToString());
                    RewardStatus[i] = (BingoStatus)(Int64.Parse(param[string.Format("reward_status{0}", n)].ToString()));
                }
                else
                {
                    RewardKind[i] = GiftType.None;
                    RewardId[i] = string.Empty;
                    RewardName[i] = string.Empty;
                    RewardModelId[i] = string.Empty;
                    RewardCount[i] = 0;
                    RewardMonsterLevel[i] = 0;
                    RewardMonsterMaxLevel[i] = 0;
                    RewardStatus[i] = BingoStatus.None;
                }
            }
		}
		
		public override void decode()
		{
			// Only Name is decoded; condition and reward texts are used as received.
			Name = ModelBase.decodeBase64(Name);
		}
		
		public override string TableName {
			get {
				return "bingo";
			}
		}
	}
	
}
