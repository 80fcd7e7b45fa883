/*
 * Routes the outcome of the trade start call to an IEventListener. onSuccess constructs a
 * StartTradeResponse, which reads nothing and calls onStartTrade from its constructor, so the
 * object is not kept here. onError turns the JSON error body into a DefaultField and passes its
 * Code to onStartTradeFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///売買開始リスナー
	/// </summary>
	public class StartTradeListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// 売買開始成功時のコールバック
			/// </summary>
			void onStartTrade(StartTradeResponse response);
			
			/// <summary>
			/// 売買開始失敗時のコールバック
			/// </summary>
			void onStartTradeFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StartTradeListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartTradeResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			// Only the numeric Code of the error reaches the listener; the rest of the body is
			// dropped.
			EventListener.onStartTradeFailed(field.Code);
		}
	}

}
