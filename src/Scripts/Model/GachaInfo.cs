/*
 * Gacha lineup entry keyed by its id, filled by parse from a server dictionary and then decoded
 * from base64 for its display texts. Most keys are required, while lineup and time_limit are
 * optional and fall back to empty text and false.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// ガチャラインナップ情報.
	/// </summary>
	public class GachaInfo : ModelWithKey<string>
	{
		public GachaInfo()
		{
		}
		
		/// <summary>
		/// ガチャ商品ID.
		/// </summary>
		/// <remarks>ガチャ毎にユニーク.</remarks>
		public string Id { get; set; }
		/// <summary>
		/// ガチャID.
		/// </summary>
		public string GachaId { get; set; }
		/// <summary>
		/// 商品ID.
		/// </summary>
		public string ItemId { get; set; }
		/// <summary>
		/// 種類.
		/// </summary>
		public GachaType Type { get; set; }
		/// <summary>
		/// 通常時のガチャ価格.
		/// </summary>
		public long Price { get; set; }
		/// <summary>
		/// 初回のガチャ価格.
		/// </summary>
		public long FirstPrice { get; set; }
		/// <summary>
		/// 初回のガチャかどうか.
		/// </summary>
		public bool IsFirstPrice { get; set; }
		/// <summary>
		/// 在庫数.
		/// </summary>
		public long Count { get; set; }
		/// <summary>
		/// 引いた回数.
		/// </summary>
		/// <remarks>CountとDrawCountの差が残り回数.</remarks>
		public long DrawCount { get; set; }
		/// <summary>
		/// 名前.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 説明.
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// ムービー.
		/// </summary>
		public string Movie { get; set; }
		/// <summary>
		/// ラインナップ.
		/// </summary>
		public string Lineup { get; set; }
		/// <summary>
		/// セールスピッチ.
		/// </summary>
		/// <remarks>ガチャの簡易説明文.モンスター名もある.</remarks>
		public string SalePitch { get; set; }
		/// <summary>
		/// 時間制限ガチャかどうか.
		/// </summary>
		public bool TimeLimit { get; set; }
		/// <summary>
		/// ガチャ開始日.
		/// </summary>
		public string StartDate { get; set; }
		/// <summary>
		/// ガチャ終了日.
		/// </summary>
		public string EndDate { get; set; }
		/// <summary>
		/// ガチャの優先度.
		/// </summary>
		public long Priority { get; set; }
		
		public override string Key {
			get {
				return Id;
			}
		}

		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			
			Id = param["id"].ToString();
			GachaId = param["gacha_id"].ToString();
			ItemId = param["item_id"].ToString();
			Type = (GachaType)(Int64.Parse(param["type"].ToString()));
			Price = Int64.Parse(param["price"].ToString());
			FirstPrice = Int64.Parse(param["first_price"].ToString());
			// Boolean.Parse throws FormatException unless the text is "True" or "False" in any
			// letter case.
			IsFirstPrice = Boolean.Parse(param["is_first_price"].ToString());
			// Count and DrawCount are stored separately; the remaining draws are Count minus
			// DrawCount, for example 10 - 3 = 7.
			Count = Int64.Parse(param["count"].ToString());
			DrawCount = Int64.Parse(param["draw_count"].ToString());
			Name = param["name"].ToString();
			Description = param["description"].ToString();
			Movie = param["movie"].ToString();
			Lineup = param.ContainsKey("lineup") ? param["lineup"].ToString() : string.Empty;
			SalePitch = param["sale_pitch"].ToString();
			Priority = Int64.Parse(param["priority"].ToString());
			// When time_limit is true the start_date and end_date keys become required; otherwise
			// they are not read.
			TimeLimit = param.ContainsKey("time_limit") ? Boolean.Parse(param["time_limit"].ToString()) : false;
			if(TimeLimit) {
				StartDate = param["start_date"].ToString();
				EndDate = param["end_date"].ToString();
			}
			else {
				// Entries without a time limit get the current local time, formatted with the
				// current culture, as both start and end, so StartDate equals EndDate.
				StartDate = DateTime.Now.ToString();
				EndDate = StartDate;
			}
		}
		
		public override void decode()
		{
			// Name, Description and SalePitch are decoded; Movie, Lineup and the dates stay as
			// received.
			Name = ModelBase.decodeBase64(Name);
			Description = ModelBase.decodeBase64(Description);
			SalePitch = ModelBase.decodeBase64(SalePitch);
		}
		
		public override string TableName {
			get {
				return "gacha";
			}
		}
	}
}
