/*
 * Rejects a friend request from the given user id and reports back through RejectFriendListener.
 * On success RejectFriendResponse parses the first other_user entry into an OtherUser, merges the
 * returned tables and calls onRejectFriend. On a server error the JSON body is decoded and its
 * code goes to onRejectFriendFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;
using UnityEngine;

namespace Pluto.Network
{
#region - Response -
public class RejectFriendListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onRejectFriend (RejectFriendResponse response);
		void onRejectFriendFailed (int errorCode);
	}
	
	public RejectFriendListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new RejectFriendResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;		
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		this.EventListener.onRejectFriendFailed (defaultField.Code);
	}
}
#endregion

public class RejectFriendRequest : ContainerHttpRequest
{
	public RejectFriendRequest (long userId) : base("/reject_friend")
	{
		// The user id is stored as a long, not a string.
		this.Data ["user_id"] = userId;
	}
	
	public static void send (DefaultHttpRequest.IEventListener target, long userId)
	{
		DefaultHttpRequest.send (new RejectFriendRequest (userId), target);
	}
}

public class RejectFriendResponse {
	public OtherUser RejectFriend { get; set; }

	public RejectFriendResponse (RejectFriendListener.IEventListener listener, Dictionary<string, object> response)
	{
		// Only index 0 is read, so the list must hold at least one dictionary; any later entries
		// are ignored. The user is parsed before the tables are merged.
		this.RejectFriend = createOtherUser ((response ["other_user"] as List<object>)[0] as Dictionary<string, object>);
		RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
		
		listener.onRejectFriend (this);
	}
	
	private OtherUser createOtherUser (Dictionary<string, object> node)
	{
		OtherUser otherUser = new OtherUser ();
		otherUser.parse (node);
		
		return otherUser;
	}
}
}
