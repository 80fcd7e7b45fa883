/*
 * Base MonoBehaviour of the framework's objects, carrying the unit type, group and damage enums
 * and the collision bit helpers. TriggerInfo records are recycled through one static stack:
 * TriggerInfoAlloc pops a record or creates one and clears it, and TriggerInfoFree clears it and
 * pushes it back. The collision helpers test and combine bit masks held in uint values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pluto.Engine
{
	// フレームワークのオブジェクトの基本クラス: 種別・所属・ダメージ種別と衝突情報.
	public class PLObject : MonoBehaviour
	{
		#region 列挙群.
		// ユニットの種別.
		public enum UnitTypes
		{
			None = 0,
			Monster,
			Ball,
			Spawn,
		}

		// ユニットの所属.
		public enum UnitGroups
		{
			None = 0,
			Party,
			Enemy,
			Stray,
			Stuff,
		}

		// シーケンスが与えるダメージの種別.
		public enum DamageTypes
		{
			None = 0,
			Attack,
			Tap,
			Chain,
		}

		// 衝突ビットのずらし幅: 地形は下位4ビット(1:上から 2:着地 4,8:左右), 相手ユニットはR (256-2048), ボールと味方はLR (4096-32768).
		public enum CollisionBits
		{
			/// <summary>
			/// These values are shift amounts, not masks: 1 &lt;&lt; 8 is 256 and 1 &lt;&lt; 12 is
			/// 4096, the lowest bits of the two ranges named above.
			/// </summary>
			None = 0,
			R = 8,
			LR = 12,
		}
		#endregion

		#region サブクラス.
		// 当たり判定の発生源の情報.
		public class CollisionInfo
		{
			public Vector3 Center { get; set; }
		}

		// トリガーで検出した相手の情報.
		public class TriggerInfo
		{
			public GameObject Contact { get; set; }
			public CollisionInfo CollisionInfo { get; set; }
			public bool IsBody { get; set; }
			public bool IsWeak { get; set; }
			public bool IsDone { get; set; }
			public int FixedCount { get; set; }
			public Vector3 Position { get; set; }
			public float Distance { get; set; }

			public void Clear() {
				Contact = null;
				CollisionInfo = null;
				IsBody = false;
				IsWeak = false;
				IsDone = false;
				FixedCount = 0;
				Position = Vector3.zero;
				Distance = 0.0f;
			}
		}
		#endregion

		#region トリガー情報のプール.
		/// <summary>
		/// Static, so one pool is shared by every PLObject for the whole run.
		/// </summary>
		private static readonly Stack<TriggerInfo> _triggerPool = new Stack<TriggerInfo>();

		public static TriggerInfo TriggerInfoAlloc() {
			TriggerInfo info = _triggerPool.Count > 0 ? _triggerPool.Pop() : new TriggerInfo();
			info.Clear();
			return info;
		}

		public static void TriggerInfoFree(TriggerInfo info) {
			// Null and a record already in the pool are ignored, so freeing the same record twice
			// does not hand it out twice; Contains scans the whole stack.
			if (info == null || _triggerPool.Contains(info)) {
				return;
			}
			info.Clear();
			_triggerPool.Push(info);
		}
		#endregion

		#region 衝突ビット.
		// いずれかのビットが立っているか.
		public static bool CollisionCheck(uint value, uint bits) {
			// Example: value 5 (0101) and bits 6 (0110) share the 4 bit, so this returns true,
			// while CollisionEqual(5, 6) is false because 5 & 6 = 4, not 6.
			return (value & bits) != 0;
		}

		// すべてのビットが立っているか.
		public static bool CollisionEqual(uint value, uint bits) {
			return (value & bits) == bits;
		}

		public static uint CollisionOr(uint value, uint bits) {
			return value | bits;
		}
		#endregion

		// 相手が自分から見て味方(Party)・敵(Enemy)・はぐれ(Stray)のどれか.
		public static UnitGroups ConvertUnitGroups(PLObjUnit owner, PLObjUnit other) {
			// Delegates the decision to Pluto.Battle.BattleUtils.ConvertUnitTypes.
			return Pluto.Battle.BattleUtils.ConvertUnitTypes(owner, other);
		}
	}
}
