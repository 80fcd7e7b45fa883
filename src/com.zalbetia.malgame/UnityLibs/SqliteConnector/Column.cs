/*
 * Carries a column name and value, used for writes. With a comparison and a joiner, the same
 * object also becomes one WHERE term. WhereSql writes only the placeholder it is given, and
 * Database binds the value to that placeholder. For example, (a, Equal, None) followed by (b,
 * GreaterThanEqual, And) gives "a = @w0 AND b >= @w1".
 */
namespace UnityLibs
{
	/// <summary>
	/// 列の値、または検索の条件
	/// </summary>
	public class Column
	{
		/// <summary>
		/// 比較
		/// </summary>
		public enum ConditionType
		{
			Equal,
			GreaterThanEqual,
		}

		/// <summary>
		/// 前の条件とのつなぎ
		/// </summary>
		public enum ConjuctionType
		{
			None,
			And,
			Or,
		}

		/// <summary>
		/// 値として初期化
		/// </summary>
		public Column( string name, object value) : this( name, value, ConditionType.Equal, ConjuctionType.None) {
		}

		/// <summary>
		/// 条件として初期化
		/// </summary>
		public Column( string name, object value, ConditionType condition, ConjuctionType conjuction = ConjuctionType.None) {
			this.Name = name;
			this.Value = value;
			this.Condition = condition;
			this.Conjuction = conjuction;
		}

		public string Name{ get; private set; }

		public object Value{ get; private set; }

		public ConditionType Condition{ get; private set; }

		public ConjuctionType Conjuction{ get; private set; }

		/// <summary>
		/// WHERE の中の一項目
		/// </summary>
		public string WhereSql( string parameter)
		{
			// Any condition other than GreaterThanEqual becomes "=".
			string op = this.Condition == ConditionType.GreaterThanEqual ? ">=" : "=";
			string line = this.Name + " " + op + " " + parameter;
			// Database concatenates the terms with no separator, so every term after the first
			// needs And or Or.
			switch( this.Conjuction) {
				case ConjuctionType.And: return( " AND " + line);
				case ConjuctionType.Or: return( " OR " + line);
				default: return( line);
			}
		}
	}
}
