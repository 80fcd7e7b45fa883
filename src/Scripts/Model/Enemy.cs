/*
 * Model for one enemy row that moves between three forms: a server dictionary read by parse, a
 * local table declared by setSchema, and a column list built by serialize. Every column is
 * declared TEXT, so numbers and enums are stored as strings, with enums cast to Int64 first. The
 * name stays base64 in storage: parse keeps it as received, decode turns it into text, and
 * serialize encodes it again, so decode has to run before serialize or the name is encoded twice.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	public class Enemy : ModelBase
	{
		public Enemy()
		{

		}

		public override string TableName {
			get {
				return "enemy";
			}
		}

		/// <summary>
		/// エネミーID.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// モンスターのID.
		/// </summary>
		public string MonsterId { get; set; }
		/// <summary>
		/// モンスターモデルのID.
		/// </summary>
		public string MonsterModelId { get; set; }
		/// <summary>
		/// エネミーの縮尺.
		/// </summary>
		public long Scale { get; set; }
		/// <summary>
		/// モンスタータイプ.
		/// </summary>
		public MonsterType Type { get; set; }
		/// <summary>
		/// モンスターの名前.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// モンスターのレベル.
		/// </summary>
		public long Level { get; set; }
		/// <summary>
		/// モンスターのHPパラメータ.
		/// </summary>
		public long Hp { get; set; }
		/// <summary>
		/// モンスターの攻撃値.
		/// </summary>
		public long Attack { get; set; }
		/// <summary>
		/// モンスターの防御判定.
		/// </summary>
		public long Defence { get; set; }
		/// <summary>
		/// モンスターの属性.
		/// </summary>
		public long Element { get; set; }
		/// <summary>
		/// エネミーIDに紐付く.
		/// </summary>
		public string EnemyId { get; set; }
		/// <summary>
		/// エネミーが出現する波.
		/// </summary>
		public long PopWave { get; set; }
		/// <summary>
		/// エネミーイベントの結果.
		/// </summary>
		public long PopIndex { get; set; }
		/// <summary>
		/// ボスかどうか.
		/// </summary>
		/// <remarks>
		/// AUTO_OR_MANUAL(1), AUTO(2), MANUAL(3), SPECIAL_MANUAL(4), BOSS(5)
		/// </remarks>
		public EnemyType EnemyType { get; set; }
		/// <summary>
		/// エネミーから落とせるExp.
		/// </summary>
		public long DropExperience { get; set; }
		/// <summary>
		/// エネミーから落とせるCoin.
		/// </summary>
		public long DropCoin { get; set; }
		/// <summary>
		/// エネミーから取得できるドロップアイテム種別.
		/// </summary>
		public DropType DropType { get; set; }
		/// <summary>
		/// スキル発動に必要なチェーン数.
		/// </summary>
		public long SkillUpCount { get; set; }
		/// <summary>
		/// 獲得できるモンスター経験値
		/// </summary>
		public long Experience { get; set; }
		/// <summary>
		/// HP加算値
		/// </summary>
		public long HpAddition { get; set; }
		/// <summary>
		/// 攻撃値の加算値
		/// </summary>
		public long AttackAddition { get; set; }
		/// <summary>
		/// 防御値の加算値
		/// </summary>
		public long DefenceAddition { get; set; }

		/// <summary>
		/// Builds its own column list rather than extending param, and hands it to the base
		/// implementation; id is the primary key.
		/// </summary>
		protected override void setSchema (List<Schema> param)
		{
			List<Schema> schemas = new List<Schema> ();

			// Schema column names are the same keys parse reads from the server dictionary, so one
			// naming serves both.
			schemas.Add (new Schema ("TEXT", "id", Schema.Attribute.PRIMARY_KEY));
			schemas.Add (new Schema ("TEXT", "monster_id"));
			schemas.Add (new Schema ("TEXT", "monster_model_id"));
			schemas.Add (new Schema ("TEXT", "scale"));
			schemas.Add (new Schema ("TEXT", "type"));
			schemas.Add (new Schema ("TEXT", "name"));
			schemas.Add (new Schema ("TEXT", "level"));
			schemas.Add (new Schema ("TEXT", "hp"));
			schemas.Add (new Schema ("TEXT", "attack"));
			schemas.Add (new Schema ("TEXT", "defence"));
			schemas.Add (new Schema ("TEXT", "element"));
			schemas.Add (new Schema ("TEXT", "enemy_id"));
			schemas.Add (new Schema ("TEXT", "pop_wave"));
			schemas.Add (new Schema ("TEXT", "pop_index"));
			schemas.Add (new Schema ("TEXT", "enemy_type"));
			schemas.Add (new Schema ("TEXT", "drop_experience"));
			schemas.Add (new Schema ("TEXT", "drop_coin"));
			schemas.Add (new Schema ("TEXT", "drop_type"));
			schemas.Add (new Schema ("TEXT", "skill_up_count"));

			base.setSchema (schemas);
		}

		/// <summary>
		/// Column names and order match setSchema, so a field added to one list also needs adding
		/// to the other and to parse.
		/// </summary>
		public override List<Column> serialize ()
		{
			Enemy param = this;
			List<Column> cols = new List<Column> ();
			
			cols.Add (new Column ("id", param.Id));
			cols.Add (new Column ("monster_id", param.MonsterId));
			cols.Add (new Column ("monster_model_id", param.MonsterModelId));
			// Scale and the other numbers are written with ToString, the text form that parse
			// reads back with Int64.Parse.
			cols.Add (new Column ("scale", param.Scale.ToString()));
			cols.Add (new Column ("type", ((Int64)param.Type).ToString()));
			// The name is encoded to base64 again here, the same form that decode turns back into
			// text.
			cols.Add (new Column ("name", ModelBase.encodeBase64 (param.Name.ToString())));
			cols.Add (new Column ("level", param.Level.ToString()));
			cols.Add (new Column ("hp", param.Hp.ToString()));
			cols.Add (new Column ("attack", param.Attack.ToString()));
			cols.Add (new Column ("defence", param.Defence.ToString()));
			cols.Add (new Column ("element", param.Element.ToString()));
			// EnemyId, Name and the other string fields must be non-null here, since ToString or
			// encodeBase64 on a null property throws.
			cols.Add (new Column ("enemy_id", param.EnemyId.ToString()));
			cols.Add (new Column ("pop_wave", param.PopWave.ToString()));
			cols.Add (new Column ("pop_index", param.PopIndex.ToString()));
			cols.Add (new Column ("enemy_type", ((Int64)param.EnemyType).ToString()));
			cols.Add (new Column ("drop_experience", param.DropExperience.ToString()));
			cols.Add (new Column ("drop_coin", param.DropCoin.ToString()));
			cols.Add (new Column ("drop_type", ((Int64)param.DropType).ToString()));
			cols.Add (new Column ("skill_up_count", param.SkillUpCount.ToString()));
			
			// Passes the columns to the overload of serialize that takes a list.
			return param.serialize(cols);
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			
			Id = param["id"].ToString();
			MonsterId = param["monster_id"].ToString();
			MonsterModelId = param["monster_model_id"].ToString();
			// Every key is required; a missing key throws KeyNotFoundException, and non-numeric
			// text throws FormatException from Int64.Parse.
			Scale = Int64.Parse(param["scale"].ToString());
			// MonsterType is stored as its Int64 number, the same form that serialize writes back.
			Type = (MonsterType)(Int64.Parse(param["type"].ToString()));
			Name = param["name"].ToString();
			Level = Int64.Parse(param["level"].ToString());
			Hp = Int64.Parse(param["hp"].ToString());
			Attack = Int64.Parse(param["attack"].ToString());
			Defence = Int64.Parse(param["defence"].ToString());
			Element = Int64.Parse(param["element"].ToString());
			EnemyId = param["enemy_id"].ToString();
			PopWave = Int64.Parse(param["pop_wave"].ToString());
			PopIndex = Int64.Parse(param["pop_index"].ToString());
			// Enum values are cast from the parsed number without a range check, so an unknown
			// number becomes an undefined EnemyType rather than an error.
			EnemyType = (EnemyType)(Int64.Parse(param["enemy_type"].ToString()));
			DropExperience = Int64.Parse(param["drop_experience"].ToString());
			DropCoin = Int64.Parse(param["drop_coin"].ToString());
			DropType = (DropType)(Int64.Parse(param["drop_type"].ToString()));
			SkillUpCount = Int64.Parse(param["skill_up_count"].ToString());
		}

		/// <summary>
		/// サーバから受け取ったモンスター情報のBase64デコード.
		/// </summary>
		public override void decode()
		{
			// Only Name is decoded; the other fields are used as parsed.
			Name = ModelBase.decodeBase64(Name);
		}
	}
}
