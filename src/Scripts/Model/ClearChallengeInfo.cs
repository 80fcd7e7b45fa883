using System;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	/// <summary>
	/// デッキのモンスター4体のクリア調整情報
	/// </summary>
	public class ClearChallengeInfo : ModelBase
	{
		/// <summary>
		/// ChallengeClearかどうか.
		/// </summary>
		/// <returns><c>true</c> if this instance is challenge clear; otherwise, <c>false</c>.</returns>
		public bool ClearChallenge { get; set; }
		/// <summary>
		/// チャレンジモード何番目の条件かを指定する
		/// </summary>
		public long ChallengeType { get; set; }
		/// <summary>
		/// 条件の match_count, target_level, combo_count, area の
		/// 実行結果の数値が返却される
		/// </summary>
		public long ChallengeNum { get; set; }

		public override void parse(Dictionary<string, object> param)
		{
			ClearChallenge = Int64.Parse(param["clear_challenge"].ToString()) == 2;
			ChallengeType = Int64.Parse(param["challenge_type"].ToString());
			ChallengeNum = Int64.Parse(param["challenge_num"].ToString());
		}
		
		public override void decode()
		{
		}

		public override string TableName {
			get {
				return "clear_charenge_info";
			}
		}
	}
}
