/*
 * Looks up a user by friend id and reports back through SearchFriendListener. On success
 * SearchFriendResponse parses the first other_user entry into an OtherUser and calls
 * onSearchFriend without touching any tables. On a server error the code from the decoded JSON
 * body goes to onSearchFriendFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;
using UnityEngine;

namespace Pluto.Network
{
#region - Response -
public class SearchFriendListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onSearchFriend (SearchFriendResponse response);
		void onSearchFriendFailed (int errorCode);
	}
	
	public SearchFriendListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new SearchFriendResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		
		this.EventListener.onSearchFriendFailed (defaultField.Code);
	}
}
#endregion

public class SearchFriendRequest : ContainerHttpRequest
{
	public SearchFriendRequest (string friendId) : base("/search_friend")
	{
		// The friend id is sent as the caller's string, unlike the friend calls that send a long
		// user id.
		this.Data ["friend_id"] = friendId;
	}
	
	public static void send (DefaultHttpRequest.IEventListener target, string friendId)
	{
		DefaultHttpRequest.send (new SearchFriendRequest (friendId), target);
	}
}

public class SearchFriendResponse {
	public OtherUser SearchFriend{ get; set; }

	public SearchFriendResponse (SearchFriendListener.IEventListener listener, Dictionary<string, object> response)
	{	
		// Only index 0 is read, so the reply must list at least one user; later entries are
		// dropped.
		this.SearchFriend = createOtherUser ((response ["other_user"] as List<object>)[0] as Dictionary<string, object>);
		
		listener.onSearchFriend (this);
	}
	
	private OtherUser createOtherUser (Dictionary<string, object> node)
	{
		OtherUser otherUser = new OtherUser ();
		otherUser.parse (node);
		
		return otherUser;
	}
}
}
