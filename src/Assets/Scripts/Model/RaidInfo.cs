/*
 * Maps one raid battle record between a "raid_info" table row and typed properties. setSchema
 * declares fifteen TEXT columns with id as the primary key. serialize turns each property into a
 * string Column, and parse reads them back from a dictionary keyed by the same column names. The
 * two name fields go through encodeBase64 on the way out, but parse stores them as read, so decode
 * must run after parse to restore them.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * 公開バトル情報
	 */
	public class RaidInfo : ModelBase
	{
		public RaidInfo()
		{
		}

		public override string TableName
		{
			get
			{
				return "raid_info";
			}
		}

		public string Id {get; set;}

		public string MonsterId {get; set;}

		public string MonsterModelId {get; set;}

		public string Name {get; set;}

		public gv.RaidSummonStatus SummonStatus {get; set;}

		public gv.RaidAliveStatus AliveStatus {get; set;}

		public long Level {get; set;}

		public long Hp {get; set;}

		public long MaxHp {get; set;}

		public string SummonerName {get; set;}

		public System.DateTime LastTime {get; set;}

		public System.TimeSpan LimitTime {get; set;}

		public long NormalCost {get; set;}

		public long FullPowerCost {get; set;}

		public long GachaChip {get; set;}

		protected override void setSchema(List<Schema> param)
		{
			// Every column is typed TEXT, including levels, costs, enums and times, so numbers are
			// kept as their decimal strings and parsed again on read.
			List<Schema> mother = new List<Schema>();

			// NOTE: 取得情報

			mother.Add(new Schema("TEXT", "id", new Schema.Attribute[]{Schema.Attribute.PRIMARY_KEY}));
			mother.Add(new Schema("TEXT", "monster_id"));
			mother.Add(new Schema("TEXT", "monster_model_id"));
			mother.Add(new Schema("TEXT", "name"));
			mother.Add(new Schema("TEXT", "summon_status"));
			mother.Add(new Schema("TEXT", "alive_status"));
			mother.Add(new Schema("TEXT", "level"));
			mother.Add(new Schema("TEXT", "hp"));
			mother.Add(new Schema("TEXT", "max_hp"));
			mother.Add(new Schema("TEXT", "summoner_name"));
			mother.Add(new Schema("TEXT", "last_time"));
			mother.Add(new Schema("TEXT", "limit_time"));
			mother.Add(new Schema("TEXT", "normal_cost"));
			mother.Add(new Schema("TEXT", "fullpower_cost"));
			mother.Add(new Schema("TEXT", "gacha_chip"));

			base.setSchema(mother);
		}

		public override List<Column> serialize()
		{
			List<Column> variable = new List<Column>();

			// ToString is called on each string property, so Id, MonsterId, MonsterModelId, Name
			// and SummonerName must be non-null before serialize or it throws.
			variable.Add(new Column("id", Id.ToString()));
			variable.Add(new Column("monster_id", MonsterId.ToString()));
			variable.Add(new Column("monster_model_id", MonsterModelId.ToString()));
			variable.Add(new Column("name", encodeBase64(Name.ToString())));
			// Enums are stored as their numeric value: a status of 2 becomes the text "2", and
			// parse casts long.Parse("2") back to the enum.
			variable.Add(new Column("summon_status", ((long)SummonStatus).ToString()));
			variable.Add(new Column("alive_status", ((long)AliveStatus).ToString()));
			variable.Add(new Column("level", Level.ToString()));
			variable.Add(new Column("hp", Hp.ToString()));
			variable.Add(new Column("max_hp", MaxHp.ToString()));
			variable.Add(new Column("summoner_name", encodeBase64(SummonerName.ToString())));
			// LastTime and LimitTime are written with their default ToString and read back with
			// DateTime.Parse and TimeSpan.Parse, so the date text follows the current culture's
			// format on both sides.
			variable.Add(new Column("last_time", LastTime.ToString()));
			variable.Add(new Column("limit_time", LimitTime.ToString()));
			variable.Add(new Column("normal_cost", NormalCost.ToString()));
			variable.Add(new Column("fullpower_cost", FullPowerCost.ToString()));
			variable.Add(new Column("gacha_chip", GachaChip.ToString()));

			return serialize(variable);
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			// Each key is indexed directly, so a missing column throws KeyNotFoundException and a
			// non-numeric value in a number column throws FormatException.
			Id = param["id"].ToString();
			MonsterId = param["monster_id"].ToString();
			MonsterModelId = param["monster_model_id"].ToString();
			Name = param["name"].ToString();
			SummonStatus = (gv.RaidSummonStatus)long.Parse(param["summon_status"].ToString());
			AliveStatus = (gv.RaidAliveStatus)long.Parse(param["alive_status"].ToString());
			Level = long.Parse(param["level"].ToString());
			Hp = long.Parse(param["hp"].ToString());
			MaxHp = long.Parse(param["max_hp"].ToString());
			SummonerName = param["summoner_name"].ToString();
			LastTime = System.DateTime.Parse(param["last_time"].ToString());
			LimitTime = System.TimeSpan.Parse(param["limit_time"].ToString());
			NormalCost = long.Parse(param["normal_cost"].ToString());
			FullPowerCost = long.Parse(param["fullpower_cost"].ToString());
			GachaChip = long.Parse(param["gacha_chip"].ToString());
		}

		public override void decode()
		{
			// Only the two name fields were encoded in serialize, so only they are decoded here;
			// the other fields are already usable after parse.
			Name = decodeBase64(Name);
			SummonerName = decodeBase64(SummonerName);
		}
	}
}
