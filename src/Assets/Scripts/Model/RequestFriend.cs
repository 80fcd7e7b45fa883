/*
 * Adds a friend code and a sender enum to the other-user fields that OtherUserBase parses, under
 * the "request_friend" table name.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/**
	 * 友達リクエスト情報
	 */
	public class RequestFriend : OtherUserBase
	{
		public RequestFriend()
		{
		}

		public string FriendCode { get; set; }

		public gv.RequestFriendSender Sender { get; set; }

		public override void parse(Dictionary<string, object> param)
		{
			base.parse (param);

			FriendCode = param ["friend_code"].ToString ();
			// Both keys are required; sender arrives as a number and is cast to the enum.
			Sender = (gv.RequestFriendSender)long.Parse(param ["sender"].ToString ());
		}

		#region implements OtherUserBase
		public override string TableName
		{
			get
			{
				return "request_friend";
			}
		}
		#endregion
	}
}
