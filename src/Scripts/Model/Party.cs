/*
 * Model for one party slot: which user monster sits in a given slot of a given party. setSchema
 * declares three TEXT columns with a primary key on party number and slot number together.
 * serialize writes the three values as strings in that column order, and parse reads them back
 * from a server dictionary after checkDelete. TableName sends storage to the party table.
 */
using System;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	/// <summary>
	/// パーティ (デッキ) の1枠.
	/// </summary>
	/// <remarks>パーティ番号とスロット番号で1行. 同じ枠は置き換える.</remarks>
	public class Party : ModelBase
	{
		/// <summary>
		/// パーティ番号.
		/// </summary>
		public long PartyNo { get; set; }
		/// <summary>
		/// パーティ内のスロット番号.
		/// </summary>
		public long SlotNo { get; set; }
		/// <summary>
		/// スロットに入っているユーザモンスターID (Monster.Id).
		/// </summary>
		public string UserMonsterId { get; set; }

		protected override void setSchema(List<Schema> param)
		{
			List<Schema> schemas = new List<Schema>();

			schemas.Add(new Schema("TEXT", "party_no"));
			schemas.Add(new Schema("TEXT", "slot_no"));
			schemas.Add(new Schema("TEXT", "user_monster_id"));
			schemas.Add(new PrimaryKey("party_no", "slot_no"));

			base.setSchema(schemas);
		}

		public override List<Column> serialize()
		{
			List<Column> cols = new List<Column>();

			cols.Add(new Column("party_no", PartyNo.ToString()));
			cols.Add(new Column("slot_no", SlotNo.ToString()));
			cols.Add(new Column("user_monster_id", UserMonsterId.ToString()));

			return serialize(cols);
		}

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			// Each value is turned into text before Int64.Parse, so a number sent as a string or
			// as a number both parse; a missing key or non-numeric text throws.
			PartyNo = Int64.Parse(param["party_no"].ToString());
			SlotNo = Int64.Parse(param["slot_no"].ToString());
			UserMonsterId = param["user_monster_id"].ToString();
		}

		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			// NOTE: パーティの列に Base64 エンコードされた文字列はない.
		}

		public override string TableName {
			get {
				return "party";
			}
		}
	}
}
