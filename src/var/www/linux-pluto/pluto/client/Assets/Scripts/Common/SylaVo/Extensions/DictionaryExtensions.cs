/*
 * Reads a dictionary entry as text. It returns the given default when the key is absent or maps to
 * null, and passes any other value through ToString.
 */
using System.Collections.Generic;

namespace SylaVo.Extensions
{
    public static class DictionaryExtensions
    {
        public static string GetStringOptional(this Dictionary<string, object> dict, string key, string defaultValue)
        {
            if (dict.ContainsKey(key) && dict[key] != null) {
                return dict[key].ToString();
            }
            return defaultValue;
        }
    }

}
