/*
 * Runs a shake search with no parameters and reports back through SearchShakeListener. On success
 * SearchShakeResponse reads whether a request was received, the users if they are listed, and the
 * requesting user when the flag is set, then calls onSearchShake. On a server error the code from
 * the decoded JSON body goes to onSearchShakeFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;
using UnityEngine;

namespace Pluto.Network
{
#region - Response -
public class SearchShakeListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onSearchShake (SearchShakeResponse response);
		void onSearchShakeFailed (int errorCode);
	}
	
	public SearchShakeListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new SearchShakeResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		
		this.EventListener.onSearchShakeFailed (defaultField.Code);
	}
}
#endregion

public class SearchShakeRequest : ContainerHttpRequest
{
	public SearchShakeRequest () : base("/search_shake")
	{
	}
	
	public static void send (DefaultHttpRequest.IEventListener target)
	{
		DefaultHttpRequest.send (new SearchShakeRequest (), target);
	}
}

public class SearchShakeResponse {
	public bool IsRecieveRequest{ get; set; }
	public OtherUser[] Users { get; set; }
	public OtherUser RequestUser { get; set; }

	public SearchShakeResponse (SearchShakeListener.IEventListener listener, Dictionary<string, object> response)
	{
		// is_receive_request must be present, and its text is parsed as a bool, such as "True".
		this.IsRecieveRequest = bool.Parse (response ["is_receive_request"].ToString ());
		if (response.ContainsKey ("users"))
		{
			List<object> nodes = response ["users"] as List<object>;
			this.Users = new OtherUser [nodes.Count];
			for (var i = 0; i < nodes.Count; i++) {
				this.Users [i] = createOtherUser (nodes [i] as Dictionary<string, object>);
			}
		} else {
			// A missing users key gives null rather than an empty array, so listeners must tell
			// the two cases apart.
			this.Users = null;
		}
		
		if (IsRecieveRequest) {
			// request_user is read only when the flag is true, and it must then be a list with at
			// least one entry. With the flag false, RequestUser is null.
			this.RequestUser = createOtherUser ((response ["request_user"] as List<object>)[0] as Dictionary<string, object>);
		} else {
			this.RequestUser = null;
		}
		
		listener.onSearchShake (this);
	}
	
	private OtherUser createOtherUser (Dictionary<string, object> node)
	{
		OtherUser otherUser = new OtherUser ();
		otherUser.parse (node);
		
		return otherUser;
	}
}
}
