/*
 * Asks the chosen users for rescue and reports back through RequestRescueListener. The request
 * sends only their user ids. On success RequestRescueResponse parses every request_users entry
 * into an OtherUser array, merges tables when present and calls onRequestRescue. On a server error
 * the code from the decoded JSON body goes to onRequestRescueFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;
using UnityEngine;

namespace Pluto.Network
{
#region - Response -
public class RequestRescueListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onRequestRescue (RequestRescueResponse response);
		void onRequestRescueFailed (int errorCode);
	}
	
	public RequestRescueListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new RequestRescueResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;		
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		
		this.EventListener.onRequestRescueFailed (defaultField.Code);
	}
}
#endregion

public class RequestRescueRequest : ContainerHttpRequest
{
	public RequestRescueRequest (List<OtherUser> rescuers) : base("/request_rescue")
	{
		// Ids are collected in list order, so two rescuers give a two-element list. An empty input
		// sends an empty list.
		List<string> rescuerUserIds = new List<string> ();
		foreach (OtherUser rescuer in rescuers) {
			rescuerUserIds.Add(rescuer.UserId);
		}
		this.Data ["rescuer_user_ids"] = rescuerUserIds;
	}
	
	public static void send (DefaultHttpRequest.IEventListener target, List<OtherUser> rescuers)
	{
		DefaultHttpRequest.send (new RequestRescueRequest (rescuers), target);
	}
}

public class RequestRescueResponse {
	public OtherUser[] RequestUsers { get; set; }

	public RequestRescueResponse (RequestRescueListener.IEventListener listener, Dictionary<string, object> response)
	{
		//	リクエストユーザーを格納
		List<object> nodes = response ["request_users"] as List<object>;
		// request_users must be present and must be a list. The array is sized to match it, so an
		// empty list gives an empty array, not null.
		this.RequestUsers = new OtherUser [nodes.Count];
		for (var i = 0; i < nodes.Count; i++) {
			this.RequestUsers [i] = createOtherUser (nodes [i] as Dictionary<string, object>);
		}

		// Tables are optional in this reply and are merged after the users are parsed.
		if (response.ContainsKey ("tables")) {
			RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
		}
		
		listener.onRequestRescue (this);
	}
	
	private OtherUser createOtherUser (Dictionary<string, object> node)
	{
		OtherUser otherUser = new OtherUser ();
		otherUser.parse (node);
		
		return otherUser;
	}
}
}
