/*
 * Routes the outcome of the raid start call to an IEventListener. onSuccess constructs a
 * StartRaidResponse, whose constructor parses the whole reply and calls onStartRaid once all
 * properties are set, so nothing is kept here. onError turns the JSON error body into a
 * DefaultField and passes its Code to onStartRaidFailed.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Pluto.Network
{
	/// <summary>
	/// レイド戦開始リスナー
	/// </summary>
	public class StartRaidListener : DefaultRequestListener
	{
		/// <summary>
		/// イベントリスナークラス
		/// </summary>
		public interface IEventListener
		{
			/// <summary>
			/// レイド戦開始成功時のコールバック
			/// </summary>
			void onStartRaid(StartRaidResponse response);
			
			/// <summary>
			/// レイド戦開始失敗時のコールバック
			/// </summary>
			void onStartRaidFailed(int errorCode);
		}

		private IEventListener EventListener{get;set;}
	
		public StartRaidListener(IEventListener listener)
		{
			EventListener = listener;
		}
		
		/// <summary>
		/// 通信成功時
		/// </summary>
		public override void onSuccess(DefaultHttpRequest.DefaultField field,Dictionary<string,object> result)
		{
			new StartRaidResponse(EventListener, result);
		}
		
		/// <summary>
		/// 通信失敗時
		/// </summary>
		public override void onError(SylaVo.Network.HttpResponse response)
		{
			Dictionary<string, object> json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField(json);
			EventListener.onStartRaidFailed(field.Code);
		}
	}

}
