/*
 * Turns a list of row dictionaries into models of type T and drops those whose delete flag is set.
 */
using System.Collections.Generic;

namespace Pluto.Model
{
    /// モデルのユーティリティ.
    public static class ModelUtils
    {
        #region Methods

        /// Dictionaryをモデルに解体し、List化します.
        /// @param data List<Dictionary<string, object>>.
        public static List<T> Deserialize<T> (List<object> data)
            where T : ModelBase, new()
        {
            List<T> results = new List<T>();

            foreach (Dictionary<string, object> d in data)
            {
                T g = new T();

                g.parse(d);

				// DeleteFlag is whatever parse set. Flagged rows are skipped, so the result can be
				// shorter than data.
				if (g.DeleteFlag)
				{
                    // 削除フラグON
				}
                else
                {
                    results.Add(g);
                }
            }

            return results;
        }

        #endregion
    }
}
