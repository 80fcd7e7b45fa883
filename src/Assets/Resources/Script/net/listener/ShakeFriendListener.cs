/*
 * Routes the outcome of the shake friend call to an IEventListener. onSuccess constructs a
 * ShakeFriendResponse, whose constructor refreshes the shared tables and then calls onShakeFriend,
 * so the new object needs no variable. onError deserializes the error body, wraps it in
 * DefaultField and hands its Code to onShakeFriendFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///シェイクシーン順位が戻るリスナー
	/// </summary>
	public class ShakeFriendListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// シェイクシーン順位が戻る成功時のコールバック
			/// </summary>
			void onShakeFriend(ShakeFriendResponse response);
			
			/// <summary>
			/// シェイクシーン順位が戻る失敗時のコールバック
			/// </summary>
			void onShakeFriendFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public ShakeFriendListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new ShakeFriendResponse(EventListener, result);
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
			EventListener.onShakeFriendFailed(field.Code);
		}
	}

}
