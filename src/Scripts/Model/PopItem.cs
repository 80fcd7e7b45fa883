using System;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	/// <summary>
	/// バトル中に出現するスペシャルアイテム.
	/// </summary>
	/// <remarks>ウェーブごとの配列で受け取る. 種別は gv.PopItem (同名の列挙).</remarks>
	public class PopItem : ModelBase
	{
		/// <summary>
		/// アイテム種別.
		/// </summary>
		public gv.PopItem PopType { get; set; }
		/// <summary>
		/// ウェーブ内で出現するターン.
		/// </summary>
		public long PopTurn { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			PopType = (gv.PopItem)(Int64.Parse(param["pop_type"].ToString()));
			PopTurn = Int64.Parse(param["pop_turn"].ToString());
		}

		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			// NOTE: 出現アイテムに Base64 エンコードされた文字列はない.
		}

		public override string TableName {
			get {
				return "pop_item";
			}
		}
	}
}
