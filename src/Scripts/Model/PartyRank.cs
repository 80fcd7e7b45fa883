/*
 * Master model for party-rank thresholds, keyed by Rank. parse reads the rank and value from a
 * server dictionary after checkDelete, and decode has nothing to convert.
 */
using System;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	/**
	 * パーティランクの閾値 (マスタ)
	 */
	public class PartyRank : ModelWithKey<long>
	{
		public long Rank { get; private set; }
		public long Value { get; private set; }

		public override long Key {
			get {
				return Rank;
			}
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			Rank = Int64.Parse(param["rank"].ToString());
			Value = Int64.Parse(param["value"].ToString());
		}

		public override void decode()
		{
		}

		public override string TableName {
			get {
				return "party_rank";
			}
		}
	}
}
