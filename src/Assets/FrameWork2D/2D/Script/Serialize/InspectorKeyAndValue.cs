/*
 * One key/value pair in public serialized fields so the inspector can show and edit it;
 * InspectorDictionary's TPair must be this type or derive from it.
 */
using UnityEngine;
using System;

namespace External.Serialize
{
	// インスペクタで編集できるキーと値の組.
	[Serializable]
	public class InspectorKeyAndValue<TKey, TValue>
	{
		[SerializeField]
		public TKey Key;

		[SerializeField]
		public TValue Value;

		public InspectorKeyAndValue(TKey key, TValue value) {
			Key = key;
			Value = value;
		}
	}
}
