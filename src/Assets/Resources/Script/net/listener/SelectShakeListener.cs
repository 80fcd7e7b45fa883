/*
 * Routes the outcome of the shake partner selection call to an IEventListener. onSuccess
 * constructs a SelectShakeResponse, which parses the reply and calls onSelectShake from its own
 * constructor, so nothing is kept here. onError deserializes the error body, wraps it in
 * DefaultField and hands its Code to onSelectShakeFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///シェイク相手順位リスナー
	/// </summary>
	public class SelectShakeListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// シェイク相手順位成功時のコールバック
			/// </summary>
			void onSelectShake(SelectShakeResponse response);
			
			/// <summary>
			/// シェイク相手順位失敗時のコールバック
			/// </summary>
			void onSelectShakeFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public SelectShakeListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new SelectShakeResponse(EventListener, result);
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
			EventListener.onSelectShakeFailed(field.Code);
		}
	}

}
