/*
 * Places a spotlight sprite on a circle around a fixed point above its target unit and turns it to
 * face along the line from that point to the unit.
 */
using UnityEngine;

namespace Pluto.Engine
{
	/// <summary>
	/// バトルでキャラクターをハイライトするときのスポットライト
	/// </summary>
	public class BattleSpotlight : MonoBehaviour
	{
		#region 変数
		/// <summary>
		/// インジェクトしたユニット
		/// </summary>
		PLBtlUnit _target;
		
		/// <summary>
		/// 注視点
		/// </summary>
		Vector3 _rootPosition = Vector3.zero;
		#endregion
		
		#region プロパティ
		/// <summary>
		/// スポットを当てるユニットを設定する
		/// </summary>
		public PLBtlUnit Target
		{
			set
			{
				_target = value;
				// The pivot is fixed when the target is set. It sits 7.5 × Scale above the unit
				// and slightly forward in Z, so later movement of the unit only swings the light
				// around it.
				_rootPosition = value.transform.position + new Vector3(0f, 7.5f * value.Scale, -0.1f);
			}
		}
		#endregion
		
		#region コールバック
		/// <summary>
		/// 更新処理
		/// </summary>
		void Update()
		{
			//スポットの中心を外周に変更する
			Vector3 scrLoc = _target.transform.position - _rootPosition;
			float scrRot = Mathf.Atan2(scrLoc.x, -scrLoc.y) * Mathf.Rad2Deg;
			scrLoc = scrLoc.normalized * 7.5f * _target.Scale;
			
			//中心座標とZ軸の回転を調整する
			transform.position = _rootPosition + scrLoc;
			transform.localEulerAngles = new Vector3(0f, 0f, scrRot);
		}
		#endregion
	}
}
