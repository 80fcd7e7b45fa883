/*
 * Applies a login reply to shared state before notifying. It stores the session id, clears tables
 * when asked or for a new user, rebuilds the default tables, and commits the config. It then
 * merges any tables, sets the keep-alive interval and the friend point fields, and finally calls
 * OnLogin.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Network
{
	public class LoginResponse
	{
		public LoginResponse (LoginListener.IEventListener listener,
				Dictionary<string, object> response)
		{
			UniqueComponent<gv>.Instance.SessionId = (string)response ["session_id"];
			
			IsNewUser = bool.Parse (response ["is_new_user"].ToString ());
			// A nonzero cache_clear (for example 1) and a new user lead to the same reset. With
			// cache_clear 0 and an existing user, the tables are kept.
			if (long.Parse (response ["cache_clear"].ToString ()) != 0) {
				RequestHelper.resetTable (null);
			} else if (IsNewUser) {
				RequestHelper.resetTable (null);
			}
			
			RequestHelper.createDefaultTable ();
			ConfigCommitter committer = new ConfigCommitter ();
			committer.commit (response ["config"] as List<object>);
			
			if (response.ContainsKey ("tables")) {
				RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
			}
			
			if (UniqueComponent<RegularHttpRequest>.Instance) {
				Logger.info (string.Format ("KeepAliveInterval:{0}", UniqueComponent<gv>.Instance.Config.KeepAliveInterval));
				// The interval is read only after the config and tables are applied. Multiplying
				// by 1.0f yields a float, so 30 becomes 30.0f.
				UniqueComponent<RegularHttpRequest>.Instance.setInterval (UniqueComponent<gv>.Instance.Config.KeepAliveInterval * 1.0f);
			}
			
			if (response.ContainsKey ("friend_point_history")) {
				Dictionary<string, object> friend_point_history = response ["friend_point_history"] as Dictionary<string, object>;
				UniqueComponent<gv>.Instance.FriendUserName = friend_point_history ["user_name"].ToString ();
				UniqueComponent<gv>.Instance.FriendCount = long.Parse (friend_point_history ["count"].ToString ());
				UniqueComponent<gv>.Instance.FriendPoint = long.Parse (friend_point_history ["point"].ToString ());
			} else {
				// Without a history, all three fields are overwritten, so values from an earlier
				// login do not carry over.
				UniqueComponent<gv>.Instance.FriendUserName = string.Empty;
				UniqueComponent<gv>.Instance.FriendCount = 0L;
				UniqueComponent<gv>.Instance.FriendPoint = 0L;
			}
			
			listener.OnLogin (this);
		}
		
		public bool IsNewUser {
			get;
			set;
		}
	}
}
