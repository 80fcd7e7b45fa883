/*
 * Routes the outcome of the shake start call to an IEventListener. onSuccess constructs a
 * StartShakeResponse, which reads nothing from the reply and calls onStartShake from its
 * constructor, so nothing is kept here. onError deserializes the error body, wraps it in
 * DefaultField and hands its Code to onStartShakeFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///シェイク使用開始リスナー
	/// </summary>
	public class StartShakeListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// シェイク使用開始成功時のコールバック
			/// </summary>
			void onStartShake(StartShakeResponse response);
			
			/// <summary>
			/// シェイク使用開始失敗時のコールバック
			/// </summary>
			void onStartShakeFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StartShakeListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartShakeResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onStartShakeFailed(field.Code);
		}
	}

}
