/*
 * Reads the outcome of a monster strengthen reply: the success degree, the resulting monster built
 * from the first "result_monster" element, and a table refresh through RequestHelper, in that
 * order. onStrengthenMonster is called last.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StrengthenMonsterResponse
	{
		/// <summary>
		/// Values follow declaration order, None 0, Success 1, Big_Success 2, Super_Success 3, and
		/// line up with the numbers cast from the reply.
		/// </summary>
		public enum SuccessDegree
		{
			None,
			Success,
			Big_Success,
			Super_Success
		}
		public SuccessDegree Degree{get;set;}
		public Monster Result{get;set;}
		
		public StrengthenMonsterResponse(StrengthenMonsterListener.IEventListener listener,Dictionary<string,object> response)
		{
			// Falls back to "success_rank" when "success_degree" is missing; the value must be a
			// boxed long or the unboxing cast throws, and for example 2 becomes Big_Success.
			if(response.ContainsKey ( "success_degree" )) Degree = (SuccessDegree)(int)((long)response["success_degree"]);
			else Degree = (SuccessDegree)(int)((long)response["success_rank"]);
			Result = createMonster((response["result_monster"] as List<object>)[0] as Dictionary<string, object>);
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			
			listener.onStrengthenMonster(this);
		}

		private Monster createMonster(Dictionary<string, object> node)
		{
			Monster result = new Monster();
			result.parse(node);
			return result;
		}
	}
}
