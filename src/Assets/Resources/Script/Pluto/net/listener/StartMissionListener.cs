/*
 * Routes the outcome of the mission start call to an IEventListener. onSuccess only constructs a
 * StartMissionResponse, whose constructor parses the reply and calls onStartMission itself, so the
 * new object is not kept here. onError reads the error body as JSON, wraps it in DefaultField and
 * passes its Code to onStartMissionFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	///クエスト開始リスナー
	/// </summary>
	public class StartMissionListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// クエスト開始成功時のコールバック
			/// </summary>
			void onStartMission(StartMissionResponse response);
			
			/// <summary>
			/// クエスト開始失敗時のコールバック
			/// </summary>
			void onStartMissionFailed(int errorCode);
		}

		/// <summary>
		/// The same object receives both the success and the failure callback.
		/// </summary>
		private IEventListener EventListener{get;set;}
	
		public StartMissionListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartMissionResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onStartMissionFailed(field.Code);
		}
	}
}
