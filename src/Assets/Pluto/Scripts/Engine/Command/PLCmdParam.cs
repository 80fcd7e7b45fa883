/*
 * Applies one battle effect from the spawner unit to the owner unit, once, on the first tick after
 * the command starts running. The effects are damage, recovery, a blocked-hit popup, a full heal,
 * an enlarge toggle and a guard toggle, and OffenceUp does nothing here. Damage scales the
 * spawner's Offence by the ratio percentage, the attribute magnification and any tap or chain
 * bonus, then subtracts Defence and raises the result to at least 1. It reports the HP-capped
 * amount to the battle controller, applies the full amount to the target and reports a death when
 * ApplyDamage returns true. Spawner and PopObject must be set before the command wakes, because
 * the effect reads the spawner's stats and every popup is placed relative to PopObject's
 * transform.
 */
using System;
using UnityEngine;
using Pluto.Battle;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdParam
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdParam : PLCmdBase
		{
			//---------------------------------------------------------------------------
			/// <summary>
			/// Effects
			/// </summary>
			//---------------------------------------------------------------------------
			public enum Effects {
				Damage,
				Recovery,
				OffenceUp,
				Blocking,
				NaviHeal,
				NaviHuge,
				NaviWall,
			}

			/// <summary>
			/// Selects which branch of Tick runs when the command wakes.
			/// </summary>
			[SerializeField]
			private Effects _effect = new Effects();
			/// <summary>
			/// Percentage of the spawner's Offence, so 100 means 1x; Tick multiplies it by 0.01 for
			/// both damage and recovery.
			/// </summary>
			[Range(0f, 200f)]
			[SerializeField]
			private float _ratio = 100.0f;
			[SerializeField]
			private bool _correction = false;
			/// <summary>
			/// Gate for IsWeakHit: while false, a weak hit recorded in _isWeakHit neither reaches
			/// ApplyDamage nor triggers the critical popup.
			/// </summary>
			[SerializeField]
			private bool _isWeakEnabled = false;

			private PLBtlUnit _spawner = null;
			/// <summary>
			/// Raw weak-point flag set from outside; IsWakeUp does not reset it, so it keeps its
			/// value between wakes.
			/// </summary>
			private bool _isWeakHit = false;
			private GameObject _popObject = null;
			private Vector3 _popPosition = Vector3.zero;
			/// <summary>
			/// Starts true, so a weak hit shows the critical popup unless a caller turns it off.
			/// </summary>
			private bool _popCritical = true;

			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "param";
				}
			}

			//---------------------------------------------------------------------------
			public Effects Effect {
				get {
					return _effect;
				}
			}

			//---------------------------------------------------------------------------
			public float Ratio {
				get {
					return _ratio;
				}
				set {
					_ratio = value;
				}
			}

			//---------------------------------------------------------------------------
			public bool Correction {
				get {
					return _correction;
				}
				set {
					_correction = value;
				}
			}

			//---------------------------------------------------------------------------
			public PLBtlUnit Spawner {
				get {
					return _spawner;
				}
				set {
					_spawner = value;
				}
			}

            //---------------------------------------------------------------------------
            public bool IsWeakHit
            {
                // True only when a weak hit was recorded and weak hits are enabled for this
                // command.
                get
                {
                    return _isWeakHit && _isWeakEnabled;
                }
                set
                {
                    _isWeakHit = value;
                }
            }

            //---------------------------------------------------------------------------
            public bool IsWeakIntersect
            {
                // Reports the raw recorded flag whatever _isWeakEnabled says.
                get
                {
                    return _isWeakHit;
                }
            }

			//---------------------------------------------------------------------------
			public GameObject PopObject {
				get {
					return _popObject;
				}
				set {
					_popObject = value;
				}
			}

			//---------------------------------------------------------------------------
			public Vector3 PopPosition {
				get {
					return _popPosition;
				}
				set {
					_popPosition = value;
				}
			}

			//---------------------------------------------------------------------------
			public bool PopCritical {
				get
				{
					return _popCritical;
				}
                set
                {
                    _popCritical = value;
                }
            }

            //---------------------------------------------------------------------------
            /// <summary>
            /// Ctrl
            /// </summary>
            //---------------------------------------------------------------------------
            protected override void Awake()
            {
                base.Awake();

                return;
            }

            //---------------------------------------------------------------------------
            /// <summary>
            /// Ctrl
            /// </summary>
            //---------------------------------------------------------------------------
            protected override void Start()
            {
                return;
            }

            //---------------------------------------------------------------------------
            /// <summary>
            /// Ctrl
            /// </summary>
            //---------------------------------------------------------------------------
            protected override void Update()
            {
                return;
            }

            //---------------------------------------------------------------------------
            /// <summary>
            /// Update
            /// </summary>
            //---------------------------------------------------------------------------
            public override bool Tick(float dt)
            {
                // A false result from the base tick is passed straight up and nothing below runs.
                if (base.Tick(dt) != true) {
                    return false;
                }

                //	リクエスト受け付け状態ならば
                if (IsRunning == true && IsWakeUp == false) {
                    // IsWakeUp is set before the null checks, so the effect is tried at most once
                    // per wake even when the spawner or target is missing.
                    IsWakeUp = true;
                    
                    PLBtlUnit spawner = Spawner;
                    PLBtlUnit target = OwnerUnit as PLBtlUnit;
                    // A missing spawner, or an owner that is not a PLBtlUnit, skips the effect but
                    // still returns true.
                    if (spawner == null || target == null) {
                        return true;
                    }

                    BattleController battleCtrl = target.Controller;
                    
                    if (_effect == Effects.Damage) {
                        // Retired or guarding targets take no damage: no combo, no damage report
                        // and no popup.
                        if (target.IsRetired || target.IsGuard) {
                            return true;
                        }

                        // The combo count goes up for party or ball spawners before the damage is
                        // worked out, even if that damage ends up as the minimum of 1.
                        if (spawner.IsPartyUnit || spawner.IsBall) {
                            battleCtrl.ApplyIncCombo();
                        }

                        // Only the sign of the affinity is used, and only to pick the popup style
                        // further down.
                        int aff = BattleUtils.GetAttributeAffinity(target, spawner);
                        // Example: _ratio 150 with magnification 1.2 gives 1.8; on a Tap sequence
                        // with TapRatio 0.5 it becomes 1.8 * 1.5 = 2.7.
                        float ratio = _ratio * 0.01f * BattleUtils.GetAttributeMagnification(target, spawner);
                        if (Sequence.DamageType == PLObject.DamageTypes.Tap) {
                            ratio *= 1.0f + spawner.TapRatio;
                        }
                        if (Sequence.DamageType == PLObject.DamageTypes.Chain) {
                            ratio *= 1.0f + spawner.ChainRatio;
                        }

                        // Example: Offence 100, ratio 1.8 and Defence 50 give ceil(130) = 130. If
                        // Defence is larger than the scaled Offence, the clamp below still deals
                        // 1.
                        int val = Mathf.CeilToInt(spawner.Offence * ratio - target.Defence);
                        if (val < 1) {
                            val = 1;
                        }

						// HPを超えたダメージは減らす
						int realDamage = val;
						// Example: Hp 40 and val 130 report 40 to ApplyUnitDamaged, while
						// ApplyDamage and the popup still get the full 130.
						if( realDamage > target.Hp) {
							realDamage = target.Hp;
						}
						// Keeps the reported amount at 0 or above if Hp is already negative.
						if( realDamage < 0) {
							realDamage = 0;
						}
						battleCtrl.ApplyUnitDamaged( target, realDamage );

                        // A true result leads to the death handler matching the target's side; a
                        // target that is neither a party nor an enemy monster gets no death call.
                        if (target.ApplyDamage(val, IsWeakHit)) {
                            if (target.IsPartyMonster) {
                                battleCtrl.ApplyPartyDead(target, spawner);
                            } else if (target.IsEnemyMonster) {
                                battleCtrl.ApplyEnemyDead(target, this, spawner);
                            }
                        }

                        // A positive affinity shows the Strong style, a negative one Weak, and
                        // zero Normal.
                        BattleHpNumber.Types type = BattleHpNumber.Types.Normal;
                        if (aff > 0) {
                            type = BattleHpNumber.Types.Strong;
                        } else if (aff < 0) {
                            type = BattleHpNumber.Types.Weak;
                        }
                        BattleHpNumber hpnumber = battleCtrl.ApplyPopHpNumber(_popObject.transform.position + _popPosition, type, val);
                        // A critical weak hit enlarges the number by 1.5 in x and y and shows a
                        // critical marker 0.5 units above it.
                        if (IsWeakHit && _popCritical == true) {
                            hpnumber.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
                            battleCtrl.ApplyPopCritical(_popObject.transform.position + _popPosition + new Vector3(0.0f, 0.5f, 0.0f));
                        }
                    } else if (_effect == Effects.Recovery) {
                        // Recovery ignores Defence, affinity and tap or chain bonuses; for
                        // example, Offence 80 at _ratio 50 heals ceil(40) = 40, and never less
                        // than 1.
                        float ratio = _ratio * 0.01f;
                        int val = Mathf.CeilToInt(spawner.Offence * ratio);
                        if (val < 1) {
                            val = 1;
                        }
                        target.ApplyRecovery(val);
                        BattleHpNumber hpnumber = battleCtrl.ApplyPopHpNumber(_popObject.transform.position + _popPosition, BattleHpNumber.Types.Recover, val);
                    } else if (_effect == Effects.OffenceUp) {
                    } else if (_effect == Effects.Blocking) {
                        // Blocking changes no HP and only shows a 0 in the Weak style.
                        BattleHpNumber hpnumber = battleCtrl.ApplyPopHpNumber(_popObject.transform.position + _popPosition, BattleHpNumber.Types.Weak, 0);
                    } else if (_effect == Effects.NaviHeal) {
                        // Passing HpMax as the amount asks for a full heal; how much is actually
                        // restored depends on ApplyRecovery.
                        target.ApplyRecovery(target.HpMax);
                    } else if (_effect == Effects.NaviHuge) {
                        target.ApplyHuge(true);
                    } else if (_effect == Effects.NaviWall) {
                        target.ApplyGuard(true);
                    }
                }

                return true;
            }
        }
    }
}
