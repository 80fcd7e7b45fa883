/*
 * Bridges check_bingo replies to an IEventListener. Success builds a CheckBingoResponse, which
 * merges tables and calls onCheckBingo. Server errors report the code parsed from the body.
 */
using System.Collections.Generic;
using SylaVo.Network;

namespace Pluto.Network
{
		public class CheckBingoListener : DefaultRequestListener
		{
				public CheckBingoListener (IEventListener listener)
				{
						this.EventListener = listener;
				}
		
				private IEventListener EventListener { get; set; }
		
				public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
				{
					// Construction alone delivers onCheckBingo to the stored listener.
					new CheckBingoResponse (EventListener, result);
				}
		   
				public override void onError (HttpResponse response)
				{
						// The error body must be a JSON object carrying the code that DefaultField
						// reads.
						Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize (response.Body) as Dictionary<string, object>;
						DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(jsonDict);
						this.EventListener.onCheckBingoFailed (field.Code);
				}
		
				public interface IEventListener
				{
						void onCheckBingo (CheckBingoResponse response);
						void onCheckBingoFailed (int errorCode);
				}
		}
}
