/*
 * Routes the outcome of the shake friend start call to an IEventListener. onSuccess constructs a
 * StartShakeFriendResponse, which reads nothing and calls onStartShakeFriend from its constructor,
 * so the object is not kept here. onError deserializes the error body, wraps it in DefaultField
 * and hands its Code to onStartShakeFriendFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///シェイクシーン順位開始リスナー
	/// </summary>
	public class StartShakeFriendListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// シェイクシーン順位開始成功時のコールバック
			/// </summary>
			void onStartShakeFriend(StartShakeFriendResponse response);
			
			/// <summary>
			/// シェイクシーン順位開始失敗時のコールバック
			/// </summary>
			void onStartShakeFriendFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StartShakeFriendListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartShakeFriendResponse(EventListener, result);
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
			EventListener.onStartShakeFriendFailed(field.Code);
		}
	}

}
