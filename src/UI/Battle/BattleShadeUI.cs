/*
 * Keeps a full-screen tinted sprite centred on the battle camera and fades it in while shading is
 * requested or any party unit is in a chain. ApplySetEnabled and ApplySetDisabled only set a flag
 * and the tint's full alpha; Update turns them into a 0-to-1 intensity each frame and derives the
 * sprite alpha from it.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Pluto.Battle
{
	/// <summary>
	/// バトルでキャラクターをハイライトするときの暗転UI
	/// </summary>
	public class BattleShadeUI : MonoBehaviour
	{
		#region 変数(SerializeField)
		/// <summary>
		/// バトルのコントローラー
		/// </summary>
		[SerializeField] BattleController _controller;
		
		/// <summary>
		/// 暗転に使用するSpriteRenderer
		/// </summary>
		[SerializeField] SpriteRenderer _renderer;
		
		/// <summary>
		/// 暗転に使用する色
		/// </summary>
		[SerializeField] Color _color = new Color(0f, 0f, 0f, 0.375f);
		
		/// <summary>
		/// 暗転する速度
		/// </summary>
		[SerializeField] float _speed = 2f;
		#endregion
		
		#region 変数
		/// <summary>
		/// 暗転の切換え
		/// </summary>
		bool _enabled;
		
		/// <summary>
		/// 暗転の強度
		/// </summary>
		float _alpha;
		
		/// <summary>
		/// 暗転の解除を待つタイマー
		/// </summary>
		float _timer;
		#endregion
		
		#region コールバック
		/// <summary>
		/// 初期化処理
		/// </summary>
		void Awake()
		{
			//UIのサイズを画面サイズにあわせる
			transform.localScale = new Vector3(
				_controller.CameraController.OrthoWidth * 133f,
				_controller.CameraController.OrthoHeight * 133f,
				1f);
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		void Update()
		{
			if(_controller != null)
			{
				//スクリーン座標をワールドに合わせる
				Vector3 pos = _controller.CameraController.transform.position;
				// The sprite follows the camera in X and Y but keeps its own Z, so its draw depth
				// does not change.
				pos.z = transform.position.z;
				transform.position = pos;
			}
			
			bool flg = false;
			List<Pluto.Engine.PLBtlUnit> list = _controller.PartyUnits;
			foreach(Pluto.Engine.PLBtlUnit unit in list)
			{
				// One chained party unit is enough to hold the shade on, even after
				// ApplySetDisabled.
				if(unit.IsInTheChain)
				{
					flg = true;
					break;
				}
			}
			
			//暗転する強弱を制御する
			float dt = Director.RealTime;
			if(_enabled || flg)
			{
				// Intensity moves by _speed times the Director.RealTime value each frame, so with
				// the default 2 it goes from 0 to 1 once that value has summed to 0.5.
				_alpha = Mathf.Clamp01(_alpha + dt * _speed);
			}
			else if(_timer > 0f)
			{
				_timer = Mathf.Clamp01(_timer - dt);
			}
			else
			{
				_alpha = Mathf.Clamp01(_alpha - dt * _speed);
			}
			
			//SpriteRenderの色を変更する
			Color color = _color;
			// Intensity scales the configured alpha: with _color.a at 0.375 and _alpha at 0.5, the
			// sprite alpha is 0.1875.
			color.a = Mathf.Lerp(0f, _color.a, _alpha);
			_renderer.color = color;
			
			//透明になったら非表示
			_renderer.enabled = (color.a >= float.Epsilon);
		}
		#endregion
		
		#region メソッド
		/// <summary>
		/// 暗転を開始する
		/// </summary>
		public void ApplySetEnabled(float alpha = 0.375f, bool value = true)
		{
			// If the current intensity is above the requested value, it is lowered to that value,
			// and the requested value becomes the tint's full alpha.
			if(_alpha > alpha)
			{
				_alpha = alpha;
			}
			
			_color.a = alpha;
			_enabled = value;
		}
		
		/// <summary>
		/// 暗転を終了する
		/// </summary>
		public void ApplySetDisabled()
		{
			_enabled = false;
		}
		#endregion
	}
}
