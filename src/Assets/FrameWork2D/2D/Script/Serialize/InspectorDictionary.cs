/*
 * A serializable list of key/value pairs that Unity's inspector can edit, turned into a Dictionary
 * on demand. GetList hands out the live list, and GetTable builds a new table from it on every
 * call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace External.Serialize
{
	// インスペクタで編集できる辞書: 組のリストとして持ち、引くときに辞書にする.
	[Serializable]
	public class InspectorDictionary<TKey, TValue, TPair> where TPair : InspectorKeyAndValue<TKey, TValue>
	{
		[SerializeField]
		private List<TPair> _list = new List<TPair>();

		// 組のリスト (追加・削除はこちらに).
		public List<TPair> GetList() {
			return _list;
		}

		// キーから値を引く辞書: 同じキーは後の組が勝つ.
		public Dictionary<TKey, TValue> GetTable() {
			Dictionary<TKey, TValue> table = new Dictionary<TKey, TValue>();
			foreach (TPair pair in _list) {
				// Null pairs and null keys are skipped because a Dictionary cannot take a null
				// key.
				if (pair == null || pair.Key == null) {
					continue;
				}
				table[pair.Key] = pair.Value;
			}
			return table;
		}
	}
}
