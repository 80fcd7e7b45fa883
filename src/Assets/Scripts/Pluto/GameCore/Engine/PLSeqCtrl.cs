/*
 * Drives one sequence. Tick accumulates elapsed seconds, pins the object to a world position once
 * the Fix setter has run, and passes dt to each direct child that carries a PLCmdBase. IsDead
 * converts the end frame to seconds at 60 frames per second. An end frame of 0 or less never
 * reports dead.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		// シーケンス(スキル1つ分のコマンド群)の制御: 子のコマンドを時間で進める.
		public class PLSeqCtrl : MonoBehaviour
		{
			[SerializeField]
			protected	int				_priority		= 0;	// 割り込みの優先度.

			[SerializeField]
			protected	int				_endFrame		= 0;	// 終了フレーム (0なら自分では終わらない).

			[SerializeField]
			protected	bool			_isWait			= false;	// 待機シーケンスかどうか.

			protected	PLObjUnit		_owner;
			protected	PLObject.DamageTypes	_damageType	= PLObject.DamageTypes.None;
			protected	float			_sumSeconds		= 0.0f;
			protected	bool			_isFixed		= false;
			protected	Vector3			_fix			= Vector3.zero;

			// シーケンス名 (プレハブから作るときにGameObjectの名前にする).
			public	string	Name
			{
				get{ return gameObject.name; }
				set{ gameObject.name = value; }
			}

			public	int		Priority
			{
				get{ return _priority; }
			}

			public	PLObjUnit	Owner
			{
				get{ return _owner; }
				set{ _owner = value; }
			}

			public	PLObject.DamageTypes	DamageType
			{
				get{ return _damageType; }
				set{ _damageType = value; }
			}

			// ワールド座標に固定する (接触エフェクト).
			public	Vector3	Fix
			{
				get{ return _fix; }
				// Setting the position also turns pinning on, and nothing here turns it off again.
				set{ _fix = value; _isFixed = true; }
			}

			public	bool	IsWait
			{
				get{ return _isWait; }
			}

			// 終了フレームを過ぎたかどうか.
			public	bool	IsDead
			{
				get
				{
					if( _endFrame <= 0 )
					{
						return	false;
					}
					// Example: _endFrame 90 gives 1.5 s, so the sequence is dead once _sumSeconds
					// reaches 1.5.
					return (_sumSeconds >= (float)(_endFrame / 60.0));
				}
			}

			public	void	Tick( float dt )
			{
				_sumSeconds += dt;
				// The one-hour clamp stops the float from growing without limit. End frames above
				// 216000 therefore never finish.
				if( _sumSeconds > 3600.0f )
				{
					_sumSeconds = 3600.0f;
				}

				if( _isFixed )
				{
					transform.position = _fix;
				}

				// Only direct children are visited; commands nested deeper get no Tick from here.
				foreach( Transform child in transform )
				{
					PLCmdBase	command = child.GetComponent<PLCmdBase>();
					if( command == null )
					{
						continue;
					}
					command.Tick( dt );
				}
			}
		}
	}
}
