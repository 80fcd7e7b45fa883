/*
 * Routes the outcome of the monster sell call to an IEventListener. onSuccess constructs a
 * SellMonsterResponse, which reads the coin and gear amounts, refreshes tables and calls
 * onSellMonster from its constructor, so the object is not kept here. onError turns the JSON error
 * body into a DefaultField and passes its Code to onSellMonsterFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// モンスター売却リスナー
	/// </summary>
	public class SellMonsterListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// モンスター売却成功時のコールバック
			/// </summary>
			void onSellMonster(SellMonsterResponse response);
			
			/// <summary>
			/// モンスター売却失敗時のコールバック
			/// </summary>
			void onSellMonsterFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public SellMonsterListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new SellMonsterResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onSellMonsterFailed(field.Code);
		}
	}
}
