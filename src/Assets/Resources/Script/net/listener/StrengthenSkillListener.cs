/*
 * Routes the outcome of the skill strengthen call to an IEventListener. onSuccess constructs a
 * StrengthenSkillResponse, which builds the result monster, refreshes tables and calls
 * onStrengthenSkill from its constructor, so the object needs no variable. onError turns the JSON
 * error body into a DefaultField and passes its Code to onStrengthenSkillFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// スキル強化リスナー
	/// </summary>
	public class StrengthenSkillListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// スキル強化成功時のコールバック
			/// </summary>
			void onStrengthenSkill(StrengthenSkillResponse response);
			
			/// <summary>
			/// スキル強化失敗時のコールバック
			/// </summary>
			void onStrengthenSkillFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StrengthenSkillListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StrengthenSkillResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			// Json.Deserialize returns a Dictionary only for a JSON object body; any other body
			// yields null through as.
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onStrengthenSkillFailed(field.Code);
		}
	}

}
