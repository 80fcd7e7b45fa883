/*
 * Keeps models in a SortedDictionary by Key, so lookups and FindAll follow key order. Replace
 * merges a batch of raw dictionaries rather than swapping the whole table. Each row is parsed into
 * a new model; flagged rows are removed, and the others are inserted or overwrite the entry with
 * the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pluto.Model
{
	public class Table<TKey, TValue> where TValue : ModelWithKey<TKey>, new()
	{
	    SortedDictionary<TKey, TValue> _dictionary = new SortedDictionary<TKey, TValue>();
	    List<TValue> _cachedList;
	
	    public void Clear()
	    {
	        _dictionary.Clear();
	        _cachedList = null;
	    }
	
	    public void Replace(List<object> table)
	    {
	        foreach (Dictionary<string, object> dict in table) {
	
	            TValue model = new TValue();
	            try {
	                model.parse(dict);
	            } catch (Exception) {
	                Debug.LogError(string.Format("Model parse failed, key: {0}", model.Key));
	                // One unparsable row aborts the batch, and rows merged before it stay in the
	                // table.
	                throw;
	            }
	
	            TKey modelKey = model.Key;
	            if (model.DeleteFlag) {
	                if (_dictionary.ContainsKey(modelKey)) {
	                    _dictionary.Remove(modelKey);
	                }
	            } else {
	                if (_dictionary.ContainsKey(modelKey)) {
	                    _dictionary[modelKey] = model;
	                } else {
	                    _dictionary.Add(modelKey, model);
	                }
	            }
	        }
	        _cachedList = null;
	    }
	
	    public TValue Find(TKey key)
	    {
	        TValue outValue = null;
	        _dictionary.TryGetValue(key, out outValue);
	        return outValue;
	    }
	
	    public List<TValue> FindAll(Predicate<TValue> match)
	    {
	        List<TValue> results = new List<TValue>();
	
	        foreach (var value in _dictionary.Values) {
	            if (match(value)) {
	                results.Add(value);
	            }
	        }
	
	        return results;
	    }
	
	    public List<TValue> ToList()
	    {
	        // The same list instance is returned until Clear or Replace resets it, so a caller
	        // that modifies it changes what later callers see.
	        if (_cachedList == null) {
	            _cachedList = _dictionary.Values.ToList();
	        }
	        return _cachedList;
	    }
	}
}
