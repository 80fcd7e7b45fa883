/*
 * Static battle helpers that work out how one unit group relates to another, pick the opposing
 * layer, and turn two units' elements into an affinity sign and a damage multiplier.
 */
using Pluto.Engine;

namespace Pluto.Battle
{
	/// <summary>
	/// バトル周りの共通処理
	/// </summary>
	public class BattleUtils
	{
		#region メソッド/距離・アングル
		/// <summary>
		/// 攻撃の対象を選択する
		/// </summary>
		public static PLObject.UnitGroups ConvertUnitTypes(PLObject.UnitGroups owner, PLObject.UnitGroups other)
		{
			if(owner == PLObject.UnitGroups.None)
			{
				return PLObject.UnitGroups.None;
			}
			if(other == PLObject.UnitGroups.None)
			{
				return PLObject.UnitGroups.None;
			}
			// The same-group check comes before the Stray checks, so Stray against Stray gives
			// Party, while owner Party with other Stray gives Stray.
			if(owner == other)
			{
				return PLObject.UnitGroups.Party;
			}
			if(owner == PLObject.UnitGroups.Stray)
			{
				return PLObject.UnitGroups.Enemy;
			}
			if(other == PLObject.UnitGroups.Stray)
			{
				return PLObject.UnitGroups.Stray;
			}
			return PLObject.UnitGroups.Enemy;
		}
		
		/// <summary>
		/// 攻撃の対象を選択する
		/// </summary>
		public static PLObject.UnitGroups ConvertUnitTypes(PLObjUnit owner, PLObjUnit other)
		{
			return ConvertUnitTypes(owner.UnitGroup, other.UnitGroup);
		}
		
		/// <summary>
		/// 相対的な敵のレイヤーを取得する
		/// </summary>
		public static int GetRelativeEnemyLayer(PLObjUnit owner)
		{
			if(owner.IsPartyUnit) return GameHelper.EnemyLayer;
			if(owner.IsEnemyUnit) return GameHelper.PartyLayer;
			// Units that are neither party nor enemy have no opposing layer.
			return -1;
		}
		#endregion
		#region メソッド/属性
		/// <summary>
		/// 属性倍率を取得する
		/// </summary>
		public static float GetAttributeMagnification(PLBtlUnit defence, PLBtlUnit offence)
		{
			//属性相性取得
			int affinity = GetAttributeAffinity(defence, offence);
			
			//相性倍率を返却
			if(affinity == 0)
			{
				//相性がない
				return 1.000f;
			}
			// Only the sign matters: any positive value gives 1.5 and any negative value gives
			// 0.7.
			if(0 < affinity)
			{
				//能力値アップ
				return 1.500f;
			}
			else
			{
				//能力値ダウン
				return 0.700f;
			}
		}
		
		/// <summary>
		/// 属性相性(攻撃デメリット考慮)を取得する
		/// </summary>
		public static int GetAttributeAffinity(PLBtlUnit defence, PLBtlUnit offence)
		{
			//属性を取得
			int defenceElement = defence.Element;
			int offenceElement = offence.Element;
			
			//加算処理を開始
			if(offenceElement == defenceElement)
			{
				//同属性
				return 0;
			}
			if(offenceElement == 0)
			{
				//相性無し
				return 0;
			}
			if(defenceElement == 0)
			{
				//相性無し
				return 0;
			}
			// Elements 1 to 3 affect only each other, and elements 4 and above affect only each
			// other.
			if(offenceElement <= 3)
			{
				if(4 <= defenceElement)
				{
					//相性無し
					return 0;
				}
				// After the shift to 0-based, a defender one step ahead in the 1-3 cycle gives −1,
				// and otherwise the result is +1. For example, offence 1 against defence 2 gives
				// −1, and against defence 3 gives +1.
				offenceElement -= 1; //0ベースへ
				defenceElement -= 1; //0ベースへ
				//加算相性処理
				if((offenceElement + 1) % 3 == defenceElement)
				{
					//能力値ダウン
					return -1;
				}
			}
			else if(defenceElement <= 3)
			{
				//相性無し
				return 0;
			}
			// Any two different elements of 4 and above reach this line and give +1 in both
			// directions.
			return 1;
		}
		#endregion
	}
}
