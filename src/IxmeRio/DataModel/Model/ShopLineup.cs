/*
 * Maps one shop lineup row between a property bag and a table row, through the `ModelBase` hooks
 * `setSchema`, `serialize`, `parse` and `decode`. `setSchema` declares every column as TEXT. So
 * `serialize` turns each value into a string: enums as their numeric value, `Name` and
 * `Description` Base64-encoded. `parse` reads the values back from a string-keyed dictionary, with
 * defaults for a few optional keys. `parse` copies `name` and `description` as they arrive, so
 * `decode` has to run afterwards to turn those two Base64 strings back into plain text.
 */
using System.Collections.Generic;
using System;
using UnityLibs;

namespace Pluto.Model
{
	public class ShopLineup : ModelBase
	{
		public ShopLineup ()
		{
		}
		
		#region ModelBase implementation
		
		public override string TableName {
			get { return "shop_lineup"; }
		}

		public string Id { get; set; }
		/// <summary>
		/// Stored as the enum's numeric value, so a `Type` whose underlying value is 2 is written
		/// as "2" and cast back from `Int64.Parse("2")`.
		/// </summary>
		public gv.ShopType Type { get; set; }
		public string MasterId { get; set; }
		public string ProductId { get; set; }
		public string ItemIcon { get; set; }
		/// <summary>
		/// Written with `Double.ToString` and read with `Double.Parse`, both using the current
		/// culture's number format.
		/// </summary>
		public double Price { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// `parse` sets this to true when the source has no "is_buy" key.
		/// </summary>
		public bool IsBuy { get; set; }
		public bool TimeLimit { get; set; }
		public bool CountLimit { get; set; }
		/// <summary>
		/// Only read from the source when `TimeLimit` is true; otherwise `parse` fills it with the
		/// local time at the moment of parsing.
		/// </summary>
		public DateTime LastTime { get; set; }
		/// <summary>
		/// Holds -1 whenever `CountLimit` is false, because `parse` then skips "last_count"
		/// entirely.
		/// </summary>
		public Int64 LastCount { get; set; }
		public string BonusIconId { get; set; }
		public gv.GemForm GemForm { get; set; }
		public gv.GiftType GiftType { get; set; }
		public string GiftId { get; set; }
		public string GiftModelId { get; set; }
		public Int64 GiftCount { get; set; }
		public Int64 GiftMonsterLevel { get; set; }
		/// <summary>
		/// Falls back to 0 when the source has no "sale_gift_count" key.
		/// </summary>
		public Int64 SaleGiftCount { get; set; }
		/// <summary>
		/// Each of the three extra gift slots repeats the main gift's five fields (type, id, model
		/// id, count, monster level) under column names suffixed 1, 2 and 3.
		/// </summary>
		public gv.GiftType AddGiftType1 { get; set; }
		public string AddGiftId1 { get; set; }
		public string AddGiftModelId1 { get; set; }
		public Int64 AddGiftCount1 { get; set; }
		public Int64 AddGiftMonsterLevel1 { get; set; }
		public gv.GiftType AddGiftType2 { get; set; }
		public string AddGiftId2 { get; set; }
		public string AddGiftModelId2 { get; set; }
		public Int64 AddGiftCount2 { get; set; }
		public Int64 AddGiftMonsterLevel2 { get; set; }
		public gv.GiftType AddGiftType3 { get; set; }
		public string AddGiftId3 { get; set; }
		public string AddGiftModelId3 { get; set; }
		public Int64 AddGiftCount3 { get; set; }
		public Int64 AddGiftMonsterLevel3 { get; set; }
		/// <summary>
		/// Builds the full column list locally and passes it to the base class. A column added here
		/// also needs matching entries in `serialize` and `parse` under the same snake_case name.
		/// </summary>
		protected override void setSchema (List<Schema> param)
		{
			List<Schema> schema = new List<Schema> ();
			// "id" is the only primary-key column; every other column is plain TEXT, including the
			// numeric and boolean ones.
			schema.Add (new Schema ("TEXT", "id", Schema.Attribute.PRIMARY_KEY));
			schema.Add (new Schema ("TEXT", "type"));
			schema.Add (new Schema ("TEXT", "master_id"));
			schema.Add (new Schema ("TEXT", "product_id"));
			schema.Add (new Schema ("TEXT", "item_icon"));
			schema.Add (new Schema ("TEXT", "price"));
			schema.Add (new Schema ("TEXT", "name"));
			schema.Add (new Schema ("TEXT", "description"));
			schema.Add (new Schema ("TEXT", "is_buy"));
			schema.Add (new Schema ("TEXT", "time_limit"));
			schema.Add (new Schema ("TEXT", "count_limit"));
			schema.Add (new Schema ("TEXT", "last_time"));
			schema.Add (new Schema ("TEXT", "last_count"));
			schema.Add (new Schema ("TEXT", "bonus_icon_id"));
			schema.Add (new Schema ("TEXT", "gem_form"));
			schema.Add (new Schema ("TEXT", "gift_type"));
			schema.Add (new Schema ("TEXT", "gift_id"));
			schema.Add (new Schema ("TEXT", "gift_model_id"));
			schema.Add (new Schema ("TEXT", "gift_count"));
			schema.Add (new Schema ("TEXT", "gift_monster_level"));
			schema.Add (new Schema ("TEXT", "sale_gift_count"));
			schema.Add (new Schema ("TEXT", "add_gift_type1"));
			schema.Add (new Schema ("TEXT", "add_gift_id1"));
			schema.Add (new Schema ("TEXT", "add_gift_model_id1"));
			schema.Add (new Schema ("TEXT", "add_gift_count1"));
			schema.Add (new Schema ("TEXT", "add_gift_monster_level1"));
			schema.Add (new Schema ("TEXT", "add_gift_type2"));
			schema.Add (new Schema ("TEXT", "add_gift_id2"));
			schema.Add (new Schema ("TEXT", "add_gift_model_id2"));
			schema.Add (new Schema ("TEXT", "add_gift_count2"));
			schema.Add (new Schema ("TEXT", "add_gift_monster_level2"));
			schema.Add (new Schema ("TEXT", "add_gift_type3"));
			schema.Add (new Schema ("TEXT", "add_gift_id3"));
			schema.Add (new Schema ("TEXT", "add_gift_model_id3"));
			schema.Add (new Schema ("TEXT", "add_gift_count3"));
			schema.Add (new Schema ("TEXT", "add_gift_monster_level3"));
			base.setSchema (schema);

		}
		
		/// <summary>
		/// Produces one `Column` per schema entry, in schema order. Every string property must be
		/// non-null, since calling `ToString` on a null reference throws `NullReferenceException`.
		/// </summary>
		public override List<UnityLibs.Column> serialize ()
		{
			List< UnityLibs.Column> colParam = new List< UnityLibs.Column> ();
			colParam.Add (new UnityLibs.Column ("id", this.Id.ToString ()));
			// The enum is cast to long so the column holds digits rather than the enum member's
			// name, which is what `parse` expects.
			colParam.Add (new UnityLibs.Column ("type", ((long)this.Type).ToString ()));
			colParam.Add (new UnityLibs.Column ("master_id", this.MasterId.ToString ()));
			colParam.Add (new UnityLibs.Column ("product_id", this.ProductId.ToString ()));
			colParam.Add (new UnityLibs.Column ("item_icon", this.ItemIcon.ToString ()));
			colParam.Add (new UnityLibs.Column ("price", this.Price.ToString ()));
			// Only `name` and `description` are Base64-encoded. The other string columns are
			// written as-is.
			colParam.Add (new UnityLibs.Column ("name", Model.ModelBase.encodeBase64 (this.Name.ToString ())));
			colParam.Add (new UnityLibs.Column ("description", Model.ModelBase.encodeBase64 (this.Description.ToString ())));
			// `Boolean.ToString` yields "True" or "False", which `Boolean.Parse` in `parse`
			// accepts regardless of case.
			colParam.Add (new UnityLibs.Column ("is_buy", this.IsBuy.ToString ()));
			colParam.Add (new UnityLibs.Column ("time_limit", this.TimeLimit.ToString ()));
			colParam.Add (new UnityLibs.Column ("count_limit", this.CountLimit.ToString ()));
			// Written in the current culture's default date format, the same format
			// `DateTime.Parse` reads back in `parse` when `TimeLimit` is set.
			colParam.Add (new UnityLibs.Column ("last_time", this.LastTime.ToString ()));
			colParam.Add (new UnityLibs.Column ("last_count", this.LastCount.ToString ()));
			colParam.Add (new UnityLibs.Column ("bonus_icon_id", this.BonusIconId.ToString ()));
			colParam.Add (new UnityLibs.Column ("gem_form", ((long)this.GemForm).ToString ()));
			colParam.Add (new UnityLibs.Column ("gift_type", ((long)this.GiftType).ToString ()));
			colParam.Add (new UnityLibs.Column ("gift_id", this.GiftId.ToString ()));
			colParam.Add (new UnityLibs.Column ("gift_model_id", this.GiftModelId.ToString ()));
			colParam.Add (new UnityLibs.Column ("gift_count", this.GiftCount.ToString ()));
			colParam.Add (new UnityLibs.Column ("gift_monster_level", this.GiftMonsterLevel.ToString ()));
			colParam.Add (new UnityLibs.Column ("sale_gift_count", this.SaleGiftCount.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_type1", ((long)this.AddGiftType1).ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_id1", this.AddGiftId1.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_model_id1", this.AddGiftModelId1.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_count1", this.AddGiftCount1.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_monster_level1", this.AddGiftMonsterLevel1.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_type2", ((long)this.AddGiftType2).ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_id2", this.AddGiftId2.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_model_id2", this.AddGiftModelId2.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_count2", this.AddGiftCount2.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_monster_level2", this.AddGiftMonsterLevel2.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_type3", ((long)this.AddGiftType3).ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_id3", this.AddGiftId3.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_model_id3", this.AddGiftModelId3.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_count3", this.AddGiftCount3.ToString ()));
			colParam.Add (new UnityLibs.Column ("add_gift_monster_level3", this.AddGiftMonsterLevel3.ToString ()));
			return base.serialize (colParam);
		}
		
		/// <summary>
		/// Fills every property from the dictionary. Apart from "is_buy", "time_limit",
		/// "count_limit", "sale_gift_count", and "last_time"/"last_count" when their flags are off,
		/// each key must be present. A missing key throws `KeyNotFoundException`, and non-numeric
		/// text in a numeric column throws `FormatException`.
		/// </summary>
		public override void parse (Dictionary<string, object> param)
		{
			// `checkDelete` gets the raw dictionary before any property is assigned.
			this.checkDelete (param);
			this.Id = param["id"].ToString ();
			this.Type = (gv.ShopType)(Int64.Parse (param["type"].ToString ()));
			this.MasterId = param["master_id"].ToString ();
			this.ProductId = param["product_id"].ToString ();
			this.ItemIcon = param["item_icon"].ToString ();
			this.Price = Double.Parse (param["price"].ToString ());
			// Copied without decoding; until `decode` runs, `Name` and `Description` still hold
			// Base64 text.
			this.Name = param["name"].ToString ();
			this.Description = param["description"].ToString ();
			this.IsBuy = param.ContainsKey ("is_buy") ? Boolean.Parse (param["is_buy"].ToString ()) : true;
			// The two limit flags are read before "last_time" and "last_count", because those two
			// reads depend on them.
			this.TimeLimit = param.ContainsKey ("time_limit") ? Boolean.Parse (param["time_limit"].ToString ()) : false;
			this.CountLimit = param.ContainsKey ("count_limit") ? Boolean.Parse (param["count_limit"].ToString ()) : false;
			// Example: with "time_limit" absent, `TimeLimit` becomes false, "last_time" is never
			// looked up, and `LastTime` becomes `DateTime.Now`.
			this.LastTime = this.TimeLimit ? DateTime.Parse (param["last_time"].ToString ()) : DateTime.Now;
			// With `CountLimit` false the "last_count" key may be missing; the -1 marks that no
			// count is tracked.
			this.LastCount = this.CountLimit ? Int64.Parse (param["last_count"].ToString ()) : -1;
			this.BonusIconId = param["bonus_icon_id"].ToString ();
			this.GemForm = (gv.GemForm)(Int64.Parse (param["gem_form"].ToString ()));
			this.GiftType = (gv.GiftType)(Int64.Parse (param["gift_type"].ToString ()));
			this.GiftId = param["gift_id"].ToString ();
			this.GiftModelId = param["gift_model_id"].ToString ();
			this.GiftCount = Int64.Parse (param["gift_count"].ToString ());
			this.GiftMonsterLevel = Int64.Parse (param["gift_monster_level"].ToString ());
			this.SaleGiftCount = param.ContainsKey ("sale_gift_count") ? Int64.Parse (param["sale_gift_count"].ToString ()) : 0;
			// Unlike the main gift's optional sale count, all fifteen extra-gift keys are
			// required.
			this.AddGiftType1 = (gv.GiftType)(Int64.Parse (param["add_gift_type1"].ToString ()));
			this.AddGiftId1 = param["add_gift_id1"].ToString ();
			this.AddGiftModelId1 = param["add_gift_model_id1"].ToString ();
			this.AddGiftCount1 = Int64.Parse (param["add_gift_count1"].ToString ());
			this.AddGiftMonsterLevel1 = Int64.Parse (param["add_gift_monster_level1"].ToString ());
			this.AddGiftType2 = (gv.GiftType)(Int64.Parse (param["add_gift_type2"].ToString ()));
			this.AddGiftId2 = param["add_gift_id2"].ToString ();
			this.AddGiftModelId2 = param["add_gift_model_id2"].ToString ();
			this.AddGiftCount2 = Int64.Parse (param["add_gift_count2"].ToString ());
			this.AddGiftMonsterLevel2 = Int64.Parse (param["add_gift_monster_level2"].ToString ());
			this.AddGiftType3 = (gv.GiftType)(Int64.Parse (param["add_gift_type3"].ToString ()));
			this.AddGiftId3 = param["add_gift_id3"].ToString ();
			this.AddGiftModelId3 = param["add_gift_model_id3"].ToString ();
			this.AddGiftCount3 = Int64.Parse (param["add_gift_count3"].ToString ());
			this.AddGiftMonsterLevel3 = Int64.Parse (param["add_gift_monster_level3"].ToString ());
		}

		/// <summary>
		/// Reverses the Base64 encoding that `serialize` applies, and only to `Name` and
		/// `Description`.
		/// </summary>
		public override void decode ()
		{
			this.Name = Model.ModelBase.decodeBase64 (this.Name);
			this.Description = Model.ModelBase.decodeBase64 (this.Description);
		}
		
		#endregion
	}
}
