/*
 * Maps one ranking reward entry between a "rank_gift" table row and typed properties. It follows
 * the same setSchema, serialize and parse pattern as the other models, with eight TEXT columns.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * ランキング報酬情報
	 */
	public class RankGift : ModelBase
	{
		public RankGift()
		{
		}

		public override string TableName
		{
			get
			{
				return "rank_gift";
			}
		}

		public string RankingId {get; set;}

		public long IndexTop {get; set;}

		public long IndexBottom {get; set;}

		public gv.GiftType GiftKind { get; set;}

		public string GiftId { get; set;}

		public string GiftModelId { get; set;}

		public long GiftCount {get; set;}

		public long GiftMonsterLevel { get; set;}

		protected override void setSchema(List<Schema> param)
		{
			List<Schema> mother = new List<Schema>();

			// No column here is given Attribute.PRIMARY_KEY, so the schema declares no key for
			// these rows.
			mother.Add(new Schema("TEXT", "ranking_id"));
			mother.Add(new Schema("TEXT", "index_top"));
			mother.Add(new Schema("TEXT", "index_bottom"));
			mother.Add(new Schema("TEXT", "gift_kind"));
			mother.Add(new Schema("TEXT", "gift_id"));
			mother.Add(new Schema("TEXT", "gift_model_id"));
			mother.Add(new Schema("TEXT", "gift_count"));
			mother.Add(new Schema("TEXT", "gift_monster_level"));

			base.setSchema(mother);
		}

		public override List<Column> serialize()
		{
			List<Column> variable = new List<Column>();

			variable.Add(new Column("ranking_id", RankingId.ToString()));
			variable.Add(new Column("index_top", IndexTop.ToString()));
			variable.Add(new Column("index_bottom", IndexBottom.ToString()));
			// GiftKind is stored as its numeric enum value and cast back from long.Parse in parse.
			variable.Add(new Column("gift_kind", ((long)GiftKind).ToString()));
			// RankingId, GiftId and GiftModelId are serialized through ToString, so all three must
			// be non-null.
			variable.Add(new Column("gift_id", GiftId.ToString()));
			variable.Add(new Column("gift_model_id", GiftModelId.ToString()));
			variable.Add(new Column("gift_count", GiftCount.ToString()));
			variable.Add(new Column("gift_monster_level", GiftMonsterLevel.ToString()));

			return serialize(variable);
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			RankingId = param["ranking_id"].ToString();
			IndexTop = long.Parse(param["index_top"].ToString());
			IndexBottom = long.Parse(param["index_bottom"].ToString());
			GiftKind = (gv.GiftType)long.Parse(param["gift_kind"].ToString());
			// Keys are looked up by name, so reading gift_model_id before gift_id does not change
			// the result; any missing key throws KeyNotFoundException.
			GiftModelId = param["gift_model_id"].ToString();
			GiftId = param["gift_id"].ToString();
			GiftCount = long.Parse(param["gift_count"].ToString());
			GiftMonsterLevel = long.Parse(param["gift_monster_level"].ToString());
		}

		/// <summary>
		/// Left empty because serialize encodes no field, so parsed values need no further step.
		/// </summary>
		public override void decode()
		{
		}
	}
}
