/*
 * Maps string keys to Unity objects through the generic inspector dictionary, using this file's
 * pair subclass as the entry type.
 */
using UnityEngine;
using System;
using External.Serialize;

namespace Pluto.Engine
{
	[Serializable]
	public class PLObjSeqPair : InspectorKeyAndValue<string, UnityEngine.Object>
	{
		public PLObjSeqPair(string key, UnityEngine.Object value) : base(key, value) {}
	}

	[Serializable]
	public class PLObjSeqList : InspectorDictionary<string, UnityEngine.Object, PLObjSeqPair>
	{
	}
}
