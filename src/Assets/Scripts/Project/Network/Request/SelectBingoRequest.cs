/*
 * Selects a bingo type and reports back through SelectBingoListener. On success
 * SelectBingoResponse only merges the returned tables and calls onSelectBingo; it carries no
 * fields. On a server error the code from the decoded JSON body goes to onSelectBingoFailed.
 */
using System.Collections.Generic;
using Pluto.Model;
using MiniJSON;

namespace Pluto.Network
{
#region - Response -
public class SelectBingoListener : DefaultRequestListener
{
	private IEventListener EventListener {
		get;
		set;
	}

	public interface IEventListener
	{
		void onSelectBingo (SelectBingoResponse response);
		void onSelectBingoFailed (int errorCode);
	}
	
	public SelectBingoListener (IEventListener listener)
	{
		this.EventListener = listener;
	}
	
	public override void onSuccess (DefaultHttpRequest.DefaultField field, Dictionary<string, object> result)
	{
		new SelectBingoResponse (this.EventListener, result);
	}
	 
	public override void onError (SylaVo.Network.HttpResponse response)
	{
		Dictionary<string, object> data = Json.Deserialize (response.Body) as Dictionary<string, object>;
		DefaultHttpRequest.DefaultField defaultField = new DefaultHttpRequest.DefaultField (data);
		
		this.EventListener.onSelectBingoFailed (defaultField.Code);
	}
}
#endregion

public class SelectBingoRequest : ContainerHttpRequest
{
	public SelectBingoRequest (gv.BingoType type) : base("/select_bingo")
	{		
		// The enum is sent as its underlying number widened to long, so a member with value 3 goes
		// out as 3L. Renumbering the enum changes what the server receives.
		this.Data ["bingo_type"] = (long)type;
	}
	
	public static void send (DefaultHttpRequest.IEventListener target, gv.BingoType type)
	{
		DefaultHttpRequest.send (new SelectBingoRequest (type), target);
	}
}

public class SelectBingoResponse {
	public SelectBingoResponse (SelectBingoListener.IEventListener listener, Dictionary<string, object> response)
	{
		RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
		
		listener.onSelectBingo (this);
	}
}
}
