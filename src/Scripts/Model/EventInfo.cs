/*
 * Event model keyed by its id, filled from server keys by parse and able to report the time left
 * until LastTime; decode turns only the banner asset name from base64 into text.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// イベント情報.
	/// </summary>
	public class EventInfo : ModelWithKey<string>
	{
		public EventInfo()
		{
		}
		
		/// <summary>
		/// イベントID.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// イベント種類.
		/// </summary>
		public EventType Type { get; set; }
		/// <summary>
		/// イントロSE名.
		/// </summary>
		public string IntroSEF { get; set; }
		/// <summary>
		/// イベントページURL.
		/// </summary>
		public string EventURL { get; set; }
		/// <summary>
		/// バナー画像アセットバンドル名.
		/// </summary>
		public string BannerAssetName { get; set; }
		/// <summary>
		/// イベント終了時間.
		/// </summary>
		public DateTime LastTime { get; set; }
		/// <summary>
		/// 汎用オブジェクト1.
		/// </summary>
		public string Object1 { get; set; }
		/// <summary>
		/// 汎用オブジェクト2.
		/// </summary>
		public string Object2 { get; set; }
		/// <summary>
		/// 汎用オブジェクト3.
		/// </summary>
		public string Object3 { get; set; }
		/// <summary>
		/// 汎用オブジェクト4.
		/// </summary>
		public string Object4 { get; set; }
		/// <summary>
		/// 汎用オブジェクト5.
		/// </summary>
		public string Object5 { get; set; }
		/// <summary>
		/// 汎用オブジェクト6.
		/// </summary>
		public string Object6 { get; set; }
		/// <summary>
		/// アセットの優先度.
		/// </summary>
		public long AssetPriority { get; set; }
		
		public override string Key {
			get {
				return Id;
			}
		}
		
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			// All keys are required; a missing one throws KeyNotFoundException.
			Id = param["id"].ToString();
			Type = (EventType)(Int64.Parse(param["type"].ToString()));
			IntroSEF = param["intro_sef"].ToString();
			EventURL = param["detail_url"].ToString();
			BannerAssetName = param["banner_asset_name"].ToString();
			// DateTime.Parse uses the current culture and throws FormatException on text it cannot
			// read.
			LastTime = DateTime.Parse(param["last_time"].ToString());
			Object1 = param["object1"].ToString();
			Object2 = param["object2"].ToString();
			Object3 = param["object3"].ToString();
			Object4 = param["object4"].ToString();
			Object5 = param["object5"].ToString();
			Object6 = param["object6"].ToString();
			// asset_priority is parsed as Int64 and throws FormatException on non-numeric text.
			AssetPriority = Int64.Parse(param["asset_priority"].ToString());
		}
		
		/// <summary>
		/// サーバから受け取ったJSON文字列のBase64デコード.
		/// </summary>
		public override void decode()
		{
			BannerAssetName = ModelBase.decodeBase64(BannerAssetName);
		}
		
		public TimeSpan getTimeLeft()
		{
			DateTime now = NxDateTime.TaipeiNow();
			// Subtracts the time returned by NxDateTime.TaipeiNow from LastTime; the span turns
			// negative once that time passes LastTime.
			TimeSpan lestTime = LastTime - now;
			return lestTime;
		}
		
		public bool IsEnd()
		{
			// At exactly zero seconds left the event already counts as ended; with LastTime
			// 10:00:00 and now 10:00:30, the span is -30 seconds and IsEnd returns true.
			return getTimeLeft().TotalSeconds <= 0;
		}
		
		public override string TableName {
			get {
				return "event_info";
			}
		}
	}
}
