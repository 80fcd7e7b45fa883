/*
 * Closes the generic inspector dictionary over string keys and Unity object values, with its own
 * pair subclass as the entry type.
 */
using UnityEngine;
using System;
using External.Serialize;

namespace Pluto.Engine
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
