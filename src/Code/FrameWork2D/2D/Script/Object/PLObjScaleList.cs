/*
 * Keys Unity objects to float values in the generic inspector dictionary, with this file's pair
 * subclass as the entry type.
 */
using UnityEngine;
using System;
using External.Serialize;

namespace Pluto.Engine
{
	[Serializable]
	public class PLObjScalePair : InspectorKeyAndValue<UnityEngine.Object, float>
	{
		public PLObjScalePair(UnityEngine.Object key, float value) : base(key, value) {}
	}

	[Serializable]
	public class PLObjScaleList : InspectorDictionary<UnityEngine.Object, float, PLObjScalePair>
	{
	}

}
