/*
 * Holds one ranking entry on top of the other-user fields that OtherUserBase parses, under the
 * "ranking_info" table name.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * ランキング情報
	 */
	public class RankingInfo : OtherUserBase
	{
		public RankingInfo()
		{
		}

		public gv.RankingType Type { get; set; }

		public string RankingId { get; set; }

		public long Rank { get; set; }

		public long Score { get; set; }

		public long HighScore { get; set; }

		public override void parse(Dictionary<string, object> param)
		{
			base.parse(param);

			// Only score is required here; a missing type, rank or high_score falls back to 0, and
			// a missing ranking_id falls back to the string "0".
			Type = (param.ContainsKey("type")) ? (gv.RankingType)long.Parse(param["type"].ToString()) : 0;
			RankingId = (param.ContainsKey("ranking_id")) ? param["ranking_id"].ToString() : "0";
			Rank = (param.ContainsKey("rank")) ? long.Parse(param["rank"].ToString()) : 0;
			Score = long.Parse(param["score"].ToString());
			HighScore = (param.ContainsKey("high_score")) ? long.Parse(param["high_score"].ToString()) : 0;
		}

		/**
		 * モンスター情報へ変換
		 */
		public void toMonster(Monster dst)
		{
			// Delegates entirely to toMonsterBase from OtherUserBase, which fills the
			// caller-supplied dst.
			toMonsterBase(dst);
		}

		#region implements OtherUserBase
		public override string TableName
		{
			get
			{
				return "ranking_info";
			}
		}
		#endregion
	}
}
