using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	/// <summary>
	/// パーフェクトクリア報酬.
	/// </summary>
	public class PerfectItem : ModelBase
	{
		/// <summary>
		/// 報酬種類.
		/// </summary>
		public GiftType GiftKind { get; set; }
		/// <summary>
		/// 報酬がモンスター、アイテム等の場合のモデルID.
		/// </summary>
		public string GiftModelId { get; set; }
		/// <summary>
		/// 報酬名称.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 報酬個数.
		/// </summary>
		public long Count { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			GiftKind = (GiftType)(Int64.Parse(param["gift_kind"].ToString()));
			GiftModelId = param["gift_model_id"].ToString();
			Name = param["name"].ToString();
			Count = Int64.Parse(param["count"].ToString());
		}

		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			Name = ModelBase.decodeBase64(Name);
		}

		public override string TableName {
			get {
				return "perfect_item";
			}
		}
	}
}
