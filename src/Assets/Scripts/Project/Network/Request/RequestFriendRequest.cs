/*
 * Sends a friend request to a user id and reports back through RequestFriendListener. On success
 * RequestFriendResponse takes the first user_request_friend row from the returned tables, merges
 * those tables and calls onRequestFriend. On a server error the code from the decoded JSON body
 * goes to onRequestFriendFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;
using UnityEngine;

namespace Pluto.Network
{
#region - Response -
public class RequestFriendListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onRequestFriend (RequestFriendResponse response);
		void onRequestFriendFailed (int errorCode);
	}
	
	public RequestFriendListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new RequestFriendResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;		
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		
		this.EventListener.onRequestFriendFailed (defaultField.Code);
	}
}
#endregion

public class RequestFriendRequest : ContainerHttpRequest
{
	public RequestFriendRequest (long userId) : base("/request_friend")
	{
		this.Data ["user_id"] = userId;
	}
	
	public static void send (DefaultHttpRequest.IEventListener target, long userId)
	{
		DefaultHttpRequest.send (new RequestFriendRequest (userId), target);
	}
}

public class RequestFriendResponse {
	public RequestFriend RequestFriendData { get; set; }

	public RequestFriendResponse (RequestFriendListener.IEventListener listener, Dictionary<string, object> response)
	{
		Dictionary<string, object> tables = response ["tables"] as Dictionary<string, object>;
		// The row is read from the reply's own tables before updateTables runs, so both tables and
		// user_request_friend must be present.
		List<object> requestFriends = tables ["user_request_friend"] as List<object>;
		// An empty list leaves RequestFriendData null, so listeners must allow for that. With two
		// rows, only the first is parsed.
		if (requestFriends.Count > 0)
		{
			RequestFriendData = createRequestFriend (requestFriends [0] as Dictionary<string, object>);
		}
		RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
		
		listener.onRequestFriend (this);
	}
	
	private RequestFriend createRequestFriend (Dictionary<string, object> node)
	{
		RequestFriend requestFriend = new RequestFriend ();
		requestFriend.parse (node);
		
		return requestFriend;
	}
}
}
