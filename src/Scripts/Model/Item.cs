/*
 * Item model keyed by its item id, with a nested table of fixed item id strings; parse reads the
 * required server keys and decode turns the name and description from base64 into text.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// アイテム.
	/// </summary>
	public class Item : ModelWithKey<string>
	{
		public Item()
		{
		}

		/// <summary>
		/// Known item ids are kept as strings to match the string ItemId key; LimitGachaTicket
		/// holds the same value as GachaTicket, so comparisons against either match the same items.
		/// </summary>
		public class Id {
			public static readonly string ContinueDrink = "4";
			public static readonly string StaminaDrink = "10";
			public static readonly string GachaTicket = "20";
			public static readonly string SpGachaTicket = "21";
			public static readonly string ExtendStrengthen = "2500";
			public static readonly string LimitGachaTicket = "20";
		}

		/// <summary>
		/// アイテムID.
		/// </summary>
		public string ItemId { get; set; }
		/// <summary>
		/// アイテムモデルID.
		/// </summary>
		public string ItemModel { get; set; }
		/// <summary>
		/// アイテム名.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 注釈.
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// 分類.
		/// </summary>
		public ItemType Type { get; set; }
		/// <summary>
		/// 所持個数.
		/// </summary>
		public long Count { get; set; }
		/// <summary>
		/// バトル時に使用できない条件.
		/// </summary>
		public bool IsItemBox { get; set; }
		
		public override string Key {
			get {
				return ItemId;
			}
		}
		
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			
			ItemId = param["item_id"].ToString();
			ItemModel = param["item_model"].ToString();
			Name = param["name"].ToString();
			Description = param["description"].ToString();
			// The type number is cast to ItemType without a range check.
			Type = (ItemType)(Int64.Parse(param["type"].ToString()));
			Count = Int64.Parse(param["count"].ToString());
			// Boolean.Parse throws FormatException unless is_itembox is "True" or "False" in any
			// letter case.
			IsItemBox = Boolean.Parse(param["is_itembox"].ToString());
		}
		
		public override void decode()
		{
			Name = ModelBase.decodeBase64(Name);
			Description = ModelBase.decodeBase64(Description);
		}
		
		public override string TableName {
			get {
				return "item";
			}
		}
	}
}
