/*
 * Reads whether the chosen user also sent a request and, if so, which user it was, then calls
 * onSelectShake with the result, all inside the constructor.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class SelectShakeResponse
	{
		public bool IsRecieveRequest{get;set;}
		public OtherUser RequestUser{get;set;}

		public SelectShakeResponse(SelectShakeListener.IEventListener listener,Dictionary<string,object> response)
		{
			// bool.Parse reads the text of the value, so a boxed true ("True") parses; a missing
			// key throws KeyNotFoundException.
			IsRecieveRequest = bool.Parse(response["is_receive_request"].ToString());
			if(IsRecieveRequest)
			{
				// Read only when the flag is true; the first element of "request_user" becomes the
				// requesting user.
				RequestUser = createOtherUser((response["request_user"] as List<object>)[0] as Dictionary<string,object>);
			}
			else
			{
				RequestUser = null;
			}
			listener.onSelectShake(this);
		}
		
		private OtherUser createOtherUser(Dictionary<string, object> node)
		{
			OtherUser result = new OtherUser();
			result.parse(node);
			return result;
		}
	}
}
