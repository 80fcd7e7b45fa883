/*
 * After a takeover, clears the tables through resetTable(null), ignores the payload, and then
 * hands itself to onInputTakeover.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Network
{
	public class InputTakeoverResponse
	{
		public InputTakeoverResponse (InputTakeoverListener.IEventListener listener,
				Dictionary<string, object> response)
		{
			RequestHelper.resetTable (null);
			
			listener.onInputTakeover (this);
		}
	}
}
