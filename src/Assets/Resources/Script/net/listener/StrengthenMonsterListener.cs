/*
 * Routes the outcome of the monster strengthen call to an IEventListener. onSuccess constructs a
 * StrengthenMonsterResponse, which reads the success degree and result monster, refreshes tables
 * and calls onStrengthenMonster from its constructor, so nothing is kept here. onError
 * deserializes the error body, wraps it in DefaultField and hands its Code to
 * onStrengthenMonsterFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// モンスター強化リスナー
	/// </summary>
	public class StrengthenMonsterListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// モンスター強化成功時のコールバック
			/// </summary>
			void onStrengthenMonster(StrengthenMonsterResponse response);
			
			/// <summary>
			/// モンスター強化失敗時のコールバック
			/// </summary>
			void onStrengthenMonsterFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StrengthenMonsterListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StrengthenMonsterResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onStrengthenMonsterFailed(field.Code);
		}
	}

}
