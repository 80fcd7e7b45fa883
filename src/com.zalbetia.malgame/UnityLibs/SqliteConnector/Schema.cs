using System.Linq;

namespace UnityLibs
{
	/// <summary>
	/// テーブルの列の定義
	/// </summary>
	public class Schema
	{
		/// <summary>
		/// 列の属性
		/// </summary>
		public enum Attribute
		{
			PRIMARY_KEY,
		}

		/// <summary>
		/// 表の制約 (PrimaryKey) のための初期化
		/// </summary>
		protected Schema() {
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public Schema( string type, string name, params Attribute[] attributes) {
			this.Type = type;
			this.Name = name;
			this.Attributes = attributes;
		}

		public string Type{ get; private set; }

		public string Name{ get; private set; }

		public Attribute[] Attributes{ get; private set; }

		/// <summary>
		/// CREATE TABLE の中の一項目
		/// </summary>
		public virtual string CreateSql
		{
			get {
				string line = this.Name + " " + this.Type;
				if( this.Attributes.Contains( Attribute.PRIMARY_KEY)) {
					line += " PRIMARY KEY";
				}
				return( line);
			}
		}
	}
}
