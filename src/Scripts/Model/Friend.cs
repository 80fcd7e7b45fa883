/*
 * Friend record that reuses the shared user parsing from its base class and adds the friend code.
 */
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	/// <summary>
	/// フレンド.
	/// </summary>
	public class Friend : OtherUserBase
	{
		public Friend()
		{
		}

		/// <summary>
		/// フレンドコード.
		/// </summary>
		public string FriendCode { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			// friend_code is required; a missing key throws KeyNotFoundException.
			base.parse(param);
			FriendCode = param["friend_code"].ToString();
		}

		public override string TableName {
			get {
				return "friend";
			}
		}
	}
}
