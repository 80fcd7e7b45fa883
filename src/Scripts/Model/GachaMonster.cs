/*
 * Monster model extended with a gacha id, storing and reading that one extra column and copying
 * its values into a Monster through toMonster.
 */
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// ガチャ対象モンスター情報.
	/// </summary>
	/// <remarks>モンスターを詰め替えて使用する.専用のPrefab扱い.</remarks>
	public class GachaMonster : MonsterBase
	{
		public GachaMonster()
		{
		}

		public override string TableName {
			get {
				return "gacha_monster";
			}
		}
		
		/// <summary>
		/// ガチャID.
		/// </summary>
		public string GachaId { get; set; }

		protected override void setSchema (List<Schema> param)
		{
			List<Schema> schemas = new List<Schema>();

			// Only gacha_id is added here; the base class receives this list through setSchema.
			schemas.Add(new Schema("TEXT", "gacha_id"));
			
			base.setSchema (schemas);
		}
		
		public override List<Column> serialize ()
		{
			GachaMonster param = this;
			List<Column> cols = new List<Column>();
			
			cols.Add (new Column("gacha_id", param.GachaId));
			
			return param.serialize(cols);
		}
		
		public override void parse(Dictionary<string, object> param)
		{
			// The base fields are parsed first, then gacha_id, which is required.
			base.parse(param);
			
			GachaId = param["gacha_id"].ToString();
		}
		
		///<summary>
		/// サーバから受け取ったモンスター情報のBase64デコード.
		///</summary>
		public override void decode()
		{
			base.decode();
		}

		public void toMonster(Monster dst)
		{
			// Delegates to copyParam with dst as the target.
			copyParam(dst);
		}
	}
}
