/*
 * Sends a bingo id to check_bingo. The response merges the returned tables and then calls
 * onCheckBingo.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
		public class CheckBingoRequest : ContainerHttpRequest
		{
				public CheckBingoRequest (long BingoId) : base ("/check_bingo")
				{
						// The id is sent as a long under bingo_id.
						Data ["bingo_id"] = BingoId;
				}
		
				public static void send (DefaultHttpRequest.IEventListener target, long BingoId)
				{
						send (new CheckBingoRequest (BingoId), target);
				}
		}

		public class CheckBingoResponse
		{
				public CheckBingoResponse (CheckBingoListener.IEventListener listener, Dictionary<string, object> response)
				{
						RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
						listener.onCheckBingo (this);
				}
		}
}
