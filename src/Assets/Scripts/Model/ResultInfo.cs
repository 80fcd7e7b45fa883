/*
 * Carries one battle result as before and after values for level, experience, ranking index, total
 * score and challenge coin. It also holds the score, percentages, remaining turns and event coin.
 * setSchema, serialize and parse all list the same nineteen column names, so adding a field means
 * changing all three. Every value is a long, stored in a TEXT column as its decimal string.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * バトル結果情報
	 */
	public class ResultInfo : ModelBase
	{
		public ResultInfo()
		{
		}

		public override string TableName
		{
			get
			{
				return "result_info";
			}
		}

		public long BeforeLevel { get; set; }

		public long BeforeExperience { get; set; }

		public long AfterLevel { get; set; }

		public long AfterExperience { get; set; }

		public long BeforeIndexRanking { get; set; }

		public long AfterIndexRanking { get; set; }

		public long Score { get; set; }

		/// <summary>
		/// The percent properties are plain longs with no range check in this class, so values
		/// outside 0 to 100 pass through unchanged.
		/// </summary>
		public long ScoreOfPercent { get; set; }

		public long ChallengePercent { get; set; }

		public long TurnPercent { get; set; }

		public long ComboPercent { get; set; }

		public long BeforeTotalScore { get; set; }

		public long AfterTotalScore { get; set; }

		public long NowExperienceRate { get; set; }

		public long RemainingTurn { get; set; }
		
		public long ChallengeCoin { get; set; }

		public long BeforeChallengeCoin { get; set; }

		public long AfterChallengeCoin { get; set; }

		public long EventCoin { get; set; }

		protected override void setSchema(List<Schema> param)
		{
			// No column carries PRIMARY_KEY, so the schema declares no key for these rows.
			List<Schema> mother = new List<Schema>();

			// NOTE: 取得情報
			mother.Add(new Schema("TEXT", "before_level"));
			mother.Add(new Schema("TEXT", "before_experience"));
			mother.Add(new Schema("TEXT", "after_level"));
			mother.Add(new Schema("TEXT", "after_experience"));
			mother.Add(new Schema("TEXT", "before_index_ranking"));
			mother.Add(new Schema("TEXT", "after_index_ranking"));
			mother.Add(new Schema("TEXT", "score"));
			mother.Add(new Schema("TEXT", "score_of_percent"));
			mother.Add(new Schema("TEXT", "challenge_percent"));
			mother.Add(new Schema("TEXT", "turn_percent"));
			mother.Add(new Schema("TEXT", "combo_percent"));
			mother.Add(new Schema("TEXT", "before_total_score"));
			mother.Add(new Schema("TEXT", "after_total_score"));
			mother.Add(new Schema("TEXT", "now_experience_rate"));
			mother.Add(new Schema("TEXT", "remaining_turn"));
			mother.Add(new Schema("TEXT", "challenge_coin"));
			mother.Add(new Schema("TEXT", "before_challenge_coin"));
			mother.Add(new Schema("TEXT", "after_challenge_coin"));
			mother.Add(new Schema("TEXT", "event_coin"));

			base.setSchema(mother);
		}

		public override List<Column> serialize()
		{
			List<Column> variable = new List<Column>();

			// NOTE: 取得情報
			variable.Add(new Column("before_level", BeforeLevel.ToString()));
			variable.Add(new Column("before_experience", BeforeExperience.ToString()));
			variable.Add(new Column("after_level", AfterLevel.ToString()));
			variable.Add(new Column("after_experience", AfterExperience.ToString()));
			variable.Add(new Column("before_index_ranking", BeforeIndexRanking.ToString()));
			variable.Add(new Column("after_index_ranking", AfterIndexRanking.ToString()));
			variable.Add(new Column("score", Score.ToString()));
			variable.Add(new Column("score_of_percent", ScoreOfPercent.ToString()));
			variable.Add(new Column("challenge_percent", ChallengePercent.ToString()));
			variable.Add(new Column("turn_percent", TurnPercent.ToString()));
			variable.Add(new Column("combo_percent", ComboPercent.ToString()));
			variable.Add(new Column("before_total_score", BeforeTotalScore.ToString()));
			variable.Add(new Column("after_total_score", AfterTotalScore.ToString()));
			variable.Add(new Column("now_experience_rate", NowExperienceRate.ToString()));
			variable.Add(new Column("remaining_turn", RemainingTurn.ToString()));
			variable.Add(new Column("challenge_coin", ChallengeCoin.ToString()));
			variable.Add(new Column("before_challenge_coin", BeforeChallengeCoin.ToString()));
			variable.Add(new Column("after_challenge_coin", AfterChallengeCoin.ToString()));
			variable.Add(new Column("event_coin", EventCoin.ToString()));

			return serialize(variable);
		}

		public override void parse(Dictionary<string, object> param)
		{
			// Each key is read directly with no fallback, so all nineteen must be present or
			// indexing throws KeyNotFoundException, and each value must parse as a long or
			// long.Parse throws FormatException.
			BeforeLevel = long.Parse(param["before_level"].ToString());
			BeforeExperience = long.Parse(param["before_experience"].ToString());
			AfterLevel = long.Parse(param["after_level"].ToString());
			AfterExperience = long.Parse(param["after_experience"].ToString());
			BeforeIndexRanking = long.Parse(param["before_index_ranking"].ToString());
			AfterIndexRanking = long.Parse(param["after_index_ranking"].ToString());
			// Score and the percent fields are read as whole numbers, so a fractional value such
			// as "12.5" makes long.Parse throw rather than being rounded.
			Score = long.Parse(param["score"].ToString());
			ScoreOfPercent = long.Parse(param["score_of_percent"].ToString());
			ChallengePercent = long.Parse(param["challenge_percent"].ToString());
			TurnPercent = long.Parse(param["turn_percent"].ToString());
			ComboPercent = long.Parse(param["combo_percent"].ToString());
			// Before and after values are read independently; nothing here checks that
			// AfterTotalScore is at least BeforeTotalScore or works out one from the other.
			BeforeTotalScore = long.Parse(param["before_total_score"].ToString());
			AfterTotalScore = long.Parse(param["after_total_score"].ToString());
			NowExperienceRate = long.Parse(param["now_experience_rate"].ToString());
			RemainingTurn = long.Parse(param["remaining_turn"].ToString());
			ChallengeCoin = long.Parse(param["challenge_coin"].ToString());
			BeforeChallengeCoin = long.Parse(param["before_challenge_coin"].ToString());
			AfterChallengeCoin = long.Parse(param["after_challenge_coin"].ToString());
			EventCoin = long.Parse(param["event_coin"].ToString());
		}

		/// <summary>
		/// Empty because serialize applies no encoding, so parsed values are final.
		/// </summary>
		public override void decode()
		{
		}
	}
}
