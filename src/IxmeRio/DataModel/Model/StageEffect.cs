/*
 * Maps a stage effect row of four TEXT columns to and from properties. Two properties are stored
 * under different column names: `Id` as "effect_id" and `Rate` as "value".
 */
using System.Collections.Generic;
using System;
using UnityLibs;

namespace Pluto.Model
{
	public class StageEffect : ModelBase
	{
		public StageEffect ()
		{
		}
		
		#region ModelBase implementation
		
		public override string TableName {
			get { return "stage_effect"; }
		}
		
		public string Id { get; set; }
		public gv.StageEffectType Type { get; set; }
		/// <summary>
		/// Persisted under the column name "value", not "rate".
		/// </summary>
		public Int64 Rate { get; set; }
		public Int64 BpRate { get; set; }
		protected override void setSchema (List<Schema> param)
		{
			List<Schema> schema = new List<Schema> ();
			schema.Add (new Schema ("TEXT", "effect_id", Schema.Attribute.PRIMARY_KEY));
			schema.Add (new Schema ("TEXT", "type"));
			schema.Add (new Schema ("TEXT", "value"));
			schema.Add (new Schema ("TEXT", "bp_rate"));
			base.setSchema (schema);
		}
		
		public override List<UnityLibs.Column> serialize ()
		{
			List<UnityLibs.Column> colParam = new List<UnityLibs.Column> ();
			colParam.Add (new UnityLibs.Column ("effect_id", this.Id.ToString ()));
			// Written via an int cast but read back with `Int64.Parse`, so the stored digits are
			// the same either way.
			colParam.Add (new UnityLibs.Column ("type", ((int)this.Type).ToString ()));
			colParam.Add (new UnityLibs.Column ("value", this.Rate.ToString ()));
			colParam.Add (new UnityLibs.Column ("bp_rate", this.BpRate.ToString ()));
			return base.serialize (colParam);
		}
		
		public override void parse (Dictionary<string, object> param)
		{
			this.Id = param["effect_id"].ToString ();
			this.Type = (gv.StageEffectType)(Int64.Parse (param["type"].ToString ()));
			this.Rate = Int64.Parse (param["value"].ToString ());
			this.BpRate = Int64.Parse (param["bp_rate"].ToString ());
		}

		/// <summary>
		/// Nothing here is Base64-encoded, so there is nothing to decode.
		/// </summary>
		public override void decode ()
		{
		}
		
		#endregion
	}
}
