/*
 * Parses a login bonus reply into up to four Gift arrays, for the basic, event, beginner and
 * comeback keys. It then applies the optional tables section and notifies the listener. Every key
 * here is optional: an absent key leaves its array null, while a present but empty list gives a
 * zero-length array.
 */
using System.Collections.Generic;

using Pluto.Model;

namespace Pluto.Network
{
	public class GetLoginBonusResponse
	{
		public GetLoginBonusResponse(GetLoginBonusListener.IEventListener listener, Dictionary<string,object> response)
		{
			// Each of the four blocks follows the same pattern: size the array from the list
			// count, then parse each element with createGift in list order.
			if(response.ContainsKey("login_bonus_basic")){
				var login_bonus_node = response["login_bonus_basic"] as List<object>;
				LoginBonus= new Gift[(int)login_bonus_node.Count];
				for(int i=0;i<login_bonus_node.Count;i++)
				{
					LoginBonus[i] = createGift (login_bonus_node [i] as Dictionary<string,object>);
				}
			}

			// 新たに確認するログインボーナス
			if(response.ContainsKey("login_bonus_event")){
				var login_event_bonus_node = response["login_bonus_event"] as List<object>;
				LoginEventBonus = new Gift [login_event_bonus_node.Count];
				for (int i = 0; i < login_event_bonus_node.Count; i++) {
					LoginEventBonus [i] = createGift (login_event_bonus_node [i] as Dictionary<string,object>);
				}
			}

			if(response.ContainsKey("login_bonus_beginner")){
				var login_beginner_bonus_node = response["login_bonus_beginner"] as List<object>;
				LoginBeginnerBonus= new Gift[(int)login_beginner_bonus_node.Count];
				for(int i=0;i<login_beginner_bonus_node.Count;i++)
				{
					LoginBeginnerBonus[i] = createGift (login_beginner_bonus_node [i] as Dictionary<string,object>);
				}
			}

			if (response.ContainsKey ("login_bonus_comeback")) {
				var login_comeback_bonus_node = response ["login_bonus_comeback"] as List<object>;
				LoginComebackBonus = new Gift[(int)login_comeback_bonus_node.Count];
				for (int i = 0; i < login_comeback_bonus_node.Count; i++) {
					LoginComebackBonus [i] = createGift(login_comeback_bonus_node[i] as Dictionary<string,object>);
				}
			}

			// Tables are applied only when the reply carries them, and always before the callback,
			// so the listener reads updated tables.
			if (response.ContainsKey ("tables")) {
				RequestHelper.updateTables (response ["tables"] as Dictionary<string,object>);
			}

			listener.onGetLoginBonus(this);
		}
		public Gift[] LoginBonus {get; set;}
		public Gift[] LoginEventBonus {get; set;}
		public Gift[] LoginBeginnerBonus {get; set;}
		public Gift[] LoginComebackBonus { get; set; }

		/// <summary>
		/// Public helper that returns a fresh Gift filled by Gift.parse. A list element that is not
		/// a JSON object reaches parse as null.
		/// </summary>
		public Gift createGift(Dictionary<string,object> node)
		{
			Gift gift = new Gift ();
			gift.parse (node);
			return gift;
		}
	}
}
