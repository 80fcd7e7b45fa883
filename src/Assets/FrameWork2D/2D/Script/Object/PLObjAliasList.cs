using UnityEngine;
using System;
using External.Serialize;

namespace Dalledex.Engine
{
	[Serializable]
	public class PLObjAliasPair : InspectorKeyAndValue<string, UnityEngine.Object>
	{
		public PLObjAliasPair(string key, UnityEngine.Object value) : base(key, value) {}
	}
	
	[Serializable]
	public class PLObjAliasList : InspectorDictionary<string, UnityEngine.Object, PLObjAliasPair>
	{
	}
}
