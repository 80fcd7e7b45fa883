/*
 * Holds one library entry per library index and moves it between a server dictionary, a local
 * table row and typed properties. parse fills the properties from server values by parsing their
 * string forms, after first calling checkDelete. serialize turns every property into a string
 * Column and hands the list to the base serialize. setSchema declares every column as TEXT, with
 * library_index as the primary key, so writing an existing index replaces that row. decode has
 * nothing to do here.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// 図鑑のモンスター (図鑑番号ごとの簡易情報).
	/// </summary>
	/// <remarks>図鑑番号で1行. 同じ図鑑番号は置き換える.</remarks>
	public class QuickMonster : ModelBase
	{
		/// <summary>
		/// 図鑑番号.
		/// </summary>
		public long LibraryIndex { get; set; }
		/// <summary>
		/// 入手済みの場合のユーザモンスターID.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// 3DモデルID.
		/// </summary>
		public string MonsterModelId { get; set; }
		/// <summary>
		/// 属性.
		/// </summary>
		public MonsterType Type { get; set; }
		/// <summary>
		/// エレメント.
		/// </summary>
		public long Element { get; set; }
		/// <summary>
		/// レアリティ.
		/// </summary>
		public long Rarity { get; set; }
		/// <summary>
		/// コスト.
		/// </summary>
		public long Cost { get; set; }
		/// <summary>
		/// タップスキルID.
		/// </summary>
		public string TapSkillId { get; set; }
		/// <summary>
		/// 入手済みフラグ.
		/// </summary>
		public bool IsGet { get; set; }
		/// <summary>
		/// 閲覧フラグ.
		/// </summary>
		public bool IsLook { get; set; }

		/// <summary>
		/// The incoming list is not used; the full column list is built here and passed to the base
		/// instead.
		/// </summary>
		protected override void setSchema(List<Schema> param)
		{
			List<Schema> schemas = new List<Schema>();

			// As the primary key, library_index decides which row an INSERT OR REPLACE overwrites.
			schemas.Add(new Schema("TEXT", "library_index", Schema.Attribute.PRIMARY_KEY));
			schemas.Add(new Schema("TEXT", "id"));
			schemas.Add(new Schema("TEXT", "monster_model_id"));
			schemas.Add(new Schema("TEXT", "type"));
			schemas.Add(new Schema("TEXT", "element"));
			schemas.Add(new Schema("TEXT", "rarity"));
			schemas.Add(new Schema("TEXT", "cost"));
			schemas.Add(new Schema("TEXT", "tap_skill_id"));
			schemas.Add(new Schema("TEXT", "is_get"));
			schemas.Add(new Schema("TEXT", "is_look"));

			base.setSchema(schemas);
		}

		public override List<Column> serialize()
		{
			List<Column> cols = new List<Column>();

			cols.Add(new Column("library_index", LibraryIndex.ToString()));
			// Id, MonsterModelId and TapSkillId must not be null here, because calling ToString on
			// null throws.
			cols.Add(new Column("id", Id.ToString()));
			cols.Add(new Column("monster_model_id", MonsterModelId.ToString()));
			// Type is written as its numeric value, which is the form parse reads back with
			// Int64.Parse and a cast.
			cols.Add(new Column("type", ((long)Type).ToString()));
			cols.Add(new Column("element", Element.ToString()));
			cols.Add(new Column("rarity", Rarity.ToString()));
			cols.Add(new Column("cost", Cost.ToString()));
			cols.Add(new Column("tap_skill_id", TapSkillId.ToString()));
			// bool.ToString gives "True" or "False", and Boolean.Parse in parse accepts both.
			cols.Add(new Column("is_get", IsGet.ToString()));
			cols.Add(new Column("is_look", IsLook.ToString()));

			return serialize(cols);
		}

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			// Every key must be present, or the indexer throws KeyNotFoundException. A non-numeric
			// value throws FormatException, and properties set before the failure keep their new
			// values.
			LibraryIndex = Int64.Parse(param["library_index"].ToString());
			Id = param["id"].ToString();
			MonsterModelId = param["monster_model_id"].ToString();
			// The number is cast to MonsterType without a range check, so an undefined value is
			// kept as it is.
			Type = (MonsterType)(Int64.Parse(param["type"].ToString()));
			Element = Int64.Parse(param["element"].ToString());
			Rarity = Int64.Parse(param["rarity"].ToString());
			Cost = Int64.Parse(param["cost"].ToString());
			TapSkillId = param["tap_skill_id"].ToString();
			IsGet = Boolean.Parse(param["is_get"].ToString());
			IsLook = Boolean.Parse(param["is_look"].ToString());
		}

		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			// NOTE: 図鑑の列に Base64 エンコードされた文字列はない (名前は持たない).
		}

		public override string TableName {
			get {
				// Database concatenates this name into its SQL for create, replace and select.
				return "quick_monster";
			}
		}
	}
}
