using UnityEngine;

namespace UnityLibs
{
	/// <summary>
	/// 主キーの生成
	/// </summary>
	public class PrimaryKey : Schema
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public PrimaryKey( params string[] name) : base() {
			this.Names = name;
		}
		/// <summary>
		/// キーの名称を保管
		/// </summary>
		private string[] Names{ get; set; }
		/// <summary>
		/// Gets the create sql.
		/// </summary>
		/// <value>The create sql.</value>
		public override string CreateSql
		{
			get {
				string line = string.Empty;
				foreach( string n in this.Names) {
					if( line != string.Empty) {
						line += ",";
					}
					line += n;
				}
				line = "PRIMARY KEY(" + line + ")";
				return( line); 
			}
		}
	}
}
