/*
 * Makes a model tied to one table give its name and column schemas, and turn into columns and
 * back.
 */
using System.Collections.Generic;

namespace UnityLibs
{
	/// <summary>
	/// データベースのテーブルと対になるモデル
	/// </summary>
	public interface IModel
	{
		string TableName { get; }

		List<Schema> Schemas { get; }

		List<Column> serialize();

		void deserialize(Dictionary<string, object> param);
	}
}
