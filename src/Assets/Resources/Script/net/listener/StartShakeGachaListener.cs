/*
 * Routes the outcome of the shake gacha start call to an IEventListener. onSuccess constructs a
 * StartShakeGachaResponse, whose constructor refreshes the shared tables and then calls
 * onStartShakeGacha, so the object needs no variable. onError turns the JSON error body into a
 * DefaultField and passes its Code to onStartShakeGachaFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///シェイクガチャ開始リスナー
	/// </summary>
	public class StartShakeGachaListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// シェイクガチャ開始成功時のコールバック
			/// </summary>
			void onStartShakeGacha(StartShakeGachaResponse response);
			
			/// <summary>
			/// シェイクガチャ開始失敗時のコールバック
			/// </summary>
			void onStartShakeGachaFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StartShakeGachaListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartShakeGachaResponse(EventListener, result);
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
			EventListener.onStartShakeGachaFailed(field.Code);
		}
	}

}
