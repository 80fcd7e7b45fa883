/*
 * Maps one attacker record of a public raid boss to and from a row of the local
 * "raid_attacker_info" table. setSchema declares the six TEXT columns, serialize turns the
 * properties into columns, and parse fills them from a dictionary. serialize Base64-encodes
 * UserName, but parse copies it unchanged, and decode is the separate step that reverses the
 * encoding.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * 公開バトル 攻撃者情報
	 */
	public class RaidAttackerInfo : ModelBase
	{
		public override string TableName
		{
			get
			{
				return "raid_attacker_info";
			}
		}

		/// <summary>
		/// 攻撃者情報ID.
		/// </summary>
		public string Id {get; set;}

		/// <summary>
		/// 攻撃したボスのID (RaidInfo.Id).
		/// </summary>
		public string BossId {get; set;}

		/// <summary>
		/// 攻撃者のユーザID.
		/// </summary>
		public string UserId {get; set;}

		/// <summary>
		/// 攻撃者のユーザ名.
		/// </summary>
		public string UserName {get; set;}

		/// <summary>
		/// 攻撃者がフレンドかどうか ("1":フレンド).
		/// </summary>
		public string UserFriend {get; set;}

		/// <summary>
		/// 与えたダメージ.
		/// </summary>
		public long Damage {get; set;}

		/// <summary>
		/// Damage is declared as TEXT like the rest, and parse reads it back with long.Parse.
		/// </summary>
		protected override void setSchema(List<Schema> param)
		{
			List<Schema> mother = new List<Schema>();

			// NOTE: 取得情報

			mother.Add(new Schema("TEXT", "id", new Schema.Attribute[]{Schema.Attribute.PRIMARY_KEY}));
			mother.Add(new Schema("TEXT", "boss_id"));
			mother.Add(new Schema("TEXT", "user_id"));
			mother.Add(new Schema("TEXT", "user_name"));
			mother.Add(new Schema("TEXT", "user_friend"));
			mother.Add(new Schema("TEXT", "damage"));

			base.setSchema(mother);
		}

		public override List<Column> serialize()
		{
			List<Column> variable = new List<Column>();

			// Each ToString throws if its property is null, so every string property must be set
			// before serialize is called.
			variable.Add(new Column("id", Id.ToString()));
			variable.Add(new Column("boss_id", BossId.ToString()));
			variable.Add(new Column("user_id", UserId.ToString()));
			variable.Add(new Column("user_name", encodeBase64(UserName.ToString())));
			variable.Add(new Column("user_friend", UserFriend.ToString()));
			variable.Add(new Column("damage", Damage.ToString()));

			return serialize(variable);
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			// A missing key throws KeyNotFoundException, and a null value throws on ToString.
			Id = param["id"].ToString();
			BossId = param["boss_id"].ToString();
			UserId = param["user_id"].ToString();
			UserName = param["user_name"].ToString();
			UserFriend = param["user_friend"].ToString();
			// A non-integer damage text throws FormatException here, after the other fields have
			// already been assigned.
			Damage = long.Parse(param["damage"].ToString());
		}

		public override void decode()
		{
			UserName = decodeBase64(UserName);
		}
	}
}
