/*
 * Maps a stage row to and from properties. `setSchema`, `serialize` and `parse` each cover the
 * same sixteen columns, all TEXT and keyed by "area_id". `serialize` writes numbers as decimal
 * strings, and `parse` turns them back with `Int64.Parse`. `TreasureEscapeRate` appears in none of
 * those three methods, so it is neither stored nor loaded through them.
 */
using System.Collections.Generic;
using System;
using UnityLibs;

namespace Pluto.Model
{
	public class StageInfo : ModelBase
	{
		public StageInfo ()
		{
		}
		#region ModelBase implementation
		public override string TableName {
			get { return "stage"; }
		}
		
		/// <summary>
		/// `AreaId` is the table's primary key, so two stages sharing an area id collide on the
		/// same row key.
		/// </summary>
		public string AreaId { get; set; }
		public string NormalBgm { get; set; }
		public string TreasureBgm { get; set; }
		public string BossBgm { get; set; }
		public string Bg { get; set; }
		/// <summary>
		/// `StageId` is an ordinary column, not part of the key.
		/// </summary>
		public string StageId { get; set; }
		public Int64 Difficulty { get; set; }
		public Int64 RecommendedPartyRank { get; set; }
		public Int64 Stamina { get; set; }
		public Int64 Experience { get; set; }
		public Int64 TurnNum { get; set; }
		public Int64 Coin { get; set; }
		public Int64 ChallengeCoin { get; set; }
		public Int64 DropCoin { get; set; }
		public Int64 DropExperience { get; set; }
		public string AssistantId { get; set; }
		public Int64 TreasureEscapeRate { get; set; }
		/// <summary>
		/// Every column, numeric or not, is declared TEXT. Numbers are therefore stored as strings
		/// and rely on `parse` to convert them back.
		/// </summary>
		protected override void setSchema (List<Schema> param)
		{
			List<Schema> schema = new List<Schema> ();
			schema.Add (new Schema ("TEXT", "area_id", Schema.Attribute.PRIMARY_KEY));
			schema.Add (new Schema ("TEXT", "normal_bgm"));
			schema.Add (new Schema ("TEXT", "treasure_bgm"));
			schema.Add (new Schema ("TEXT", "boss_bgm"));
			schema.Add (new Schema ("TEXT", "bg"));
			schema.Add (new Schema ("TEXT", "stage_id"));
			schema.Add (new Schema ("TEXT", "difficulty"));
			schema.Add (new Schema ("TEXT", "recommended_party_rank"));
			schema.Add (new Schema ("TEXT", "stamina"));
			schema.Add (new Schema ("TEXT", "experience"));
			schema.Add (new Schema ("TEXT", "turn_num"));
			schema.Add (new Schema ("TEXT", "coin"));
			schema.Add (new Schema ("TEXT", "challenge_coin"));
			schema.Add (new Schema ("TEXT", "drop_coin"));
			schema.Add (new Schema ("TEXT", "drop_experience"));
			schema.Add (new Schema ("TEXT", "assistant_id"));
			base.setSchema (schema);
		}
		
		/// <summary>
		/// Writes the sixteen columns in schema order. Each string property must be non-null before
		/// this runs, or `ToString` throws `NullReferenceException`.
		/// </summary>
		public override List<UnityLibs.Column> serialize ()
		{
			List<UnityLibs.Column> colParam = new List<UnityLibs.Column> ();
			colParam.Add (new UnityLibs.Column ("area_id", this.AreaId.ToString ()));
			colParam.Add (new UnityLibs.Column ("normal_bgm", this.NormalBgm.ToString ()));
			colParam.Add (new UnityLibs.Column ("treasure_bgm", this.TreasureBgm.ToString ()));
			colParam.Add (new UnityLibs.Column ("boss_bgm", this.BossBgm.ToString ()));
			colParam.Add (new UnityLibs.Column ("bg", this.Bg.ToString ()));
			colParam.Add (new UnityLibs.Column ("stage_id", this.StageId.ToString ()));
			colParam.Add (new UnityLibs.Column ("difficulty", this.Difficulty.ToString ()));
			colParam.Add (new UnityLibs.Column ("recommended_party_rank", this.RecommendedPartyRank.ToString ()));
			colParam.Add (new UnityLibs.Column ("stamina", this.Stamina.ToString ()));
			colParam.Add (new UnityLibs.Column ("experience", this.Experience.ToString ()));
			colParam.Add (new UnityLibs.Column ("turn_num", this.TurnNum.ToString ()));
			colParam.Add (new UnityLibs.Column ("coin", this.Coin.ToString ()));
			colParam.Add (new UnityLibs.Column ("challenge_coin", this.ChallengeCoin.ToString ()));
			colParam.Add (new UnityLibs.Column ("drop_coin", this.DropCoin.ToString ()));
			colParam.Add (new UnityLibs.Column ("drop_experience", this.DropExperience.ToString ()));
			colParam.Add (new UnityLibs.Column ("assistant_id", this.AssistantId.ToString ()));
			return base.serialize (colParam);
		}
		
		/// <summary>
		/// No key is optional here: a dictionary lacking any of the sixteen column names throws
		/// `KeyNotFoundException`.
		/// </summary>
		public override void parse (Dictionary<string, object> param)
		{
			this.AreaId = param["area_id"].ToString ();
			this.NormalBgm = param["normal_bgm"].ToString ();
			this.TreasureBgm = param["treasure_bgm"].ToString ();
			this.BossBgm = param["boss_bgm"].ToString ();
			this.Bg = param["bg"].ToString ();
			this.StageId = param["stage_id"].ToString ();
			// The numeric columns must hold integer text; for example "3" parses to 3, while "3.5"
			// or an empty string throws `FormatException`.
			this.Difficulty = Int64.Parse (param["difficulty"].ToString ());
			this.RecommendedPartyRank = Int64.Parse (param["recommended_party_rank"].ToString ());
			this.Stamina = Int64.Parse (param["stamina"].ToString ());
			this.Experience = Int64.Parse (param["experience"].ToString ());
			this.TurnNum = Int64.Parse (param["turn_num"].ToString ());
			this.Coin = Int64.Parse (param["coin"].ToString ());
			this.ChallengeCoin = Int64.Parse (param["challenge_coin"].ToString ());
			this.DropCoin = Int64.Parse (param["drop_coin"].ToString ());
			this.DropExperience = Int64.Parse (param["drop_experience"].ToString ());
			this.AssistantId = param["assistant_id"].ToString ();
		}

		/// <summary>
		/// No column is Base64-encoded, so this has nothing to undo.
		/// </summary>
		public override void decode ()
		{
		}
		#endregion
	}
}
