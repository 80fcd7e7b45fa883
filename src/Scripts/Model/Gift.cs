/*
 * Gift model keyed by its gift id, filled from a server dictionary by parse, after which decode
 * turns the name and message from base64 into text. Every key read by parse is required, and the
 * deadline and start date are kept as strings without parsing.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// ギフト.
	/// </summary>
	public class Gift : ModelWithKey<string>
	{
		public Gift()
		{
		}
		
		/// <summary>
		/// ギフトID.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// ユーザID.
		/// </summary>
		public string UserId { get; set; }
		/// <summary>
		/// ギフト種類.
		/// </summary>
		public GiftType GiftKind { get; set; }
		/// <summary>
		/// ギフトに該当するID.
		/// </summary>
		public string GiftId { get; set; }
		/// <summary>
		/// ギフトがモンスター、アイテム等の場合に使用する.
		/// </summary>
		public string GiftModelId { get; set; }
		/// <summary>
		/// ギフト名称.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// ギフト個数.
		/// </summary>
		public long Count { get; set; }
		/// <summary>
		/// ギフトがモンスター場合のギフト時のレベル.
		/// </summary>
		public long GiftMonsterLevel { get; set; }
		/// <summary>
		/// ギフトがモンスター場合のギフト時のレベルが最大かどうか.
		/// </summary>
		public bool IsGiftMonsterLevelMax { get; set; }
		/// <summary>
		/// 無期限フラグ.
		/// </summary>
		public long IndefinitePeriod { get; set; }
		/// <summary>
		/// ギフトメッセージ.
		/// </summary>
		public string Message { get; set; }
		/// <summary>
		/// ギフト受け取り期限.
		/// </summary>
		/// <remarks>YYYY-MM-DD hh:mm:ddの形式でBase64エンコードされていない.</remarks>
		public string Deadline { get; set; }
		/// <summary>
		/// ギフト送付日.
		/// </summary>
		/// <remarks>YYYY-MM-DD hh:mm:ddの形式でBase64エンコードされていない.</remarks>
		public string StartDate { get; set; }
		
		public override string Key {
			get {
				return Id;
			}
		}
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			           
			Id = param["id"].ToString();
			UserId = param["user_id"].ToString();
			// The kind number is cast to GiftType without a range check, so an unknown number
			// yields an undefined enum value.
			GiftKind = (GiftType)(Int64.Parse(param["gift_kind"].ToString()));
			GiftId = param["gift_id"].ToString();
			GiftModelId = param["gift_model_id"].ToString();
			Name = param["name"].ToString();
			Count = Int64.Parse(param["count"].ToString());
			GiftMonsterLevel = Int64.Parse(param["gift_monster_level"].ToString());
			// Boolean.Parse throws FormatException unless the text is "True" or "False", ignoring
			// case.
			IsGiftMonsterLevelMax = Boolean.Parse(param["is_gift_monster_level_max"].ToString());
			Message = param["message"].ToString();			           
			// indefinite_period is parsed as Int64, so non-numeric text throws FormatException.
			IndefinitePeriod = Int64.Parse(param["indefinite_period"].ToString());
			Deadline = param["deadline"].ToString();
			StartDate = param["start_date"].ToString();
		}
		
		public override void decode()
		{
			// decode is meant to run once after parse, since a second call would decode text that
			// is no longer base64.
			Name = ModelBase.decodeBase64(Name);
			Message = ModelBase.decodeBase64(Message);
		}
		
		public override string TableName {
			get {
				return "gift";
			}
		}
	}
}
