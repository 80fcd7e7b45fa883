/*
 * Turns a trigger-collider hit volume on a battle unit into hit sequences attached to the monsters
 * it touches. The 2D trigger callbacks feed Trigger_, which keeps one TriggerInfo per touched unit
 * in _triggers and marks it as a body hit, with a raycast hit point and distance, or as a
 * weak-point hit. Tick, driven by the command framework, enables the colliders on the first
 * running tick through SetupPhysics_. On later ticks it takes each body trigger not yet done,
 * instantiates the owner's passive sequence and configures its commands: force hypocenter, damage
 * ratio, and alias prefabs and sounds. It then attaches the sequence to the target and marks the
 * trigger done. Every TriggerInfo shares the one _collisionInfo object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pluto {
	namespace Engine {
		public class PLCmdIntersect : PLCmdBase {
			/// <summary>
			/// Converted to _lifetime at 60 frames per second, so the default of 10 frames gives
			/// about 0.167 seconds.
			/// </summary>
			[SerializeField]
			private int _lifeFrame = 10;

			[SerializeField]
			private string _attachNode = string.Empty;

			[SerializeField]
			private bool _isTriggerChain = false;

			[SerializeField]
			private bool _isTriggerOwner = false;

			[SerializeField]
			private bool _isTriggerParty = false;

			[SerializeField]
			private bool _isTriggerEnemy = false;

			[SerializeField]
			private string _passiveSeq = string.Empty;

			/// <summary>
			/// Percentage applied as _ratio * 0.01, only to PLCmdParam commands that have
			/// Correction set: 100 leaves the ratio unchanged and 200 doubles it.
			/// </summary>
			[SerializeField, Range(0.0f, 200.0f)]
			private float _ratio = 100.0f;
			/// <summary>
			/// Seconds left, set from _lifeFrame in Awake and Rewind and reduced in Tick. While it
			/// is above zero, chain contacts in Trigger_ can cancel detection.
			/// </summary>
			private float _lifetime = 0.1f;
			private bool _isContact = true;
			private PLObject.CollisionInfo _collisionInfo = new PLObject.CollisionInfo();
			private List<PLObject.TriggerInfo> _triggers = new List<PLObject.TriggerInfo>();
			/// <summary>
			/// _runPhysics copies IsWakeUp at each physics step, and _runIntersect copies
			/// _runPhysics at each Tick; the early return in Tick depends on both.
			/// </summary>
			private bool _runPhysics = false;
			private bool _runIntersect = false;
			/// <summary>
			/// Taken from the owner unit, or from the global BattleController instance when the
			/// owner has none; used for the lock-on preference and the combo ratio.
			/// </summary>
			private Pluto.Battle.BattleController _controller = null;

			public PLCmdIntersect() {
			}

			public override string CommandName {
				get { return "intersect"; }
			}

			public int LifeFrame {
				get { return this._lifeFrame; }
				set { this._lifeFrame = value; }
			}

			public string AttachNode {
				get { return this._attachNode; }
				set { this._attachNode = value; }
			}

			public bool IsTriggerChain {
				get { return this._isTriggerChain; }
				set { this._isTriggerChain = value; }
			}

			public bool IsTriggerOwner {
				get { return this._isTriggerOwner; }
				set { this._isTriggerOwner = value; }
			}

			public bool IsTargetParty {
				get { return this._isTriggerParty; }
				set { this._isTriggerParty = value; }
			}

			public bool IsTargetEnemy {
				get { return this._isTriggerEnemy; }
				set { this._isTriggerEnemy = value; }
			}

			public string PassiveSeq {
				get { return this._passiveSeq; }
				set { this._passiveSeq = value; }
			}

			public float Ratio {
				get { return this._ratio; }
				set { this._ratio = value; }
			}

			public PLObject.CollisionInfo CollisionInfo {
				get { return this._collisionInfo; }
			}

			protected override void Awake() {
				base.Awake();

				this._lifetime = this._lifeFrame / 60.0f;

				PLBtlUnit owner = this.OwnerUnit as PLBtlUnit;
				if (owner != null) {
					this._controller = owner.Controller;
				}
				if (this._controller == null) {
					this._controller = Battle.BattleController.Instance;
				}

				// Colliders are on only if the command is already running at Awake, and they are
				// always triggers, so physics reports overlaps through the OnTrigger callbacks
				// instead of pushing bodies apart.
				bool enabled = this.IsRunning;
				Collider2D[] colliders = this.GetComponents<Collider2D>();
				foreach (Collider2D collider in colliders) {
					collider.enabled = enabled;
					collider.isTrigger = true;
				}
			}

			protected override void Start() {
				// Strips CR-LF pairs so the key can match an entry in the owner's SeqList table;
				// Tick skips any target whose key is not found.
				if (this._passiveSeq.IndexOf("\r\n") >= 0) {
					this._passiveSeq = this._passiveSeq.Replace("\r\n", string.Empty);
				}
			}

			private void FixedUpdate() {
				// Records whether the command was awake at the latest physics step.
				this._runPhysics = this.IsWakeUp;
			}

			public override bool Tick(float dt) {
				if (!base.Tick(dt)) return false;

				PLBtlUnit owner = this.OwnerUnit as PLBtlUnit;
				PLBtlUnit spawner = owner.Spawner as PLBtlUnit;

				// The first running tick only wakes the command and turns on the colliders, then
				// returns, because no contacts can be recorded until a physics step has run with
				// them enabled.
				if (this.IsRunning && !this.IsWakeUp) {
					this.IsWakeUp = true;
					this.SetupPhysics_(owner);
					return true;
				}

				if (!IsWakeUp) return true;
				// Once the lifetime has run out, processing stops only after one Tick has seen a
				// physics step that ran while the command was awake, so contacts from that last
				// step are still handled.
				if (this._lifetime < float.Epsilon && this._runPhysics && this._runIntersect) return true;

				this._runIntersect = this._runPhysics;
				this._lifetime -= dt;

				// Because every TriggerInfo and every force command's hypocenter use this shared
				// object, they all see the owner's current position.
				this._collisionInfo.Center = owner.transform.position;
				PLObject.TriggerInfo targetTrigger = null;
				// Picks the first body trigger, replaces it with a closer one, and takes the
				// lock-on unit at once if it is touched; after the first pick _isContact turns
				// false and this search no longer runs.
				if (this._isContact) {
					foreach (PLObject.TriggerInfo trigger in this._triggers) {
						if (trigger.IsDone) continue;
						if (!trigger.IsBody) continue;
						if (targetTrigger == null) {
							targetTrigger = trigger;
						}
						if (this._controller != null && this._controller.LockOnUnit != null && trigger.Contact.gameObject == this._controller.LockOnUnit.gameObject) {
							targetTrigger = trigger;
							break;
						}
						if (trigger.Distance < targetTrigger.Distance) {
							targetTrigger = trigger;
						}
					}
					if (targetTrigger != null) {
						this._isContact = false;
					}
				}

				// A trigger skipped by any of the continue checks below stays not done and is
				// tried again on later ticks.
				foreach (var trigger in this._triggers) {
					if (trigger.IsDone) continue;
					if (!trigger.IsBody) continue;

					PLBtlUnit target = trigger.Contact.GetComponent<PLBtlUnit>();
					if (target == null) continue;
					if (target.IsRetired) continue;

					Dictionary<string, UnityEngine.Object> sequences = owner.SeqList.GetTable();
					if (!sequences.ContainsKey(this._passiveSeq)) continue;

					GameObject sequenceObj = Instantiate(sequences[this._passiveSeq]) as GameObject;
					if (sequenceObj == null) continue;

					var seqCtrl = sequenceObj.GetComponent<PLSeqCtrl>();
					if (seqCtrl == null) continue;

					// Ball owners keep the damage type stored in the prefab; all other owners take
					// the owning sequence's damage type.
					if (!owner.IsBall) {
						seqCtrl.DamageType = this.Sequence.DamageType;
					}

					// The level defaults to 1 without a spawner and decides which level layers
					// wake in SetupHitSkill_.
					int skillLv = 1;
					if (spawner != null) {
						skillLv = spawner.SkillLv;
					}
					this.SetupHitSkill_(sequenceObj, skillLv, target.IsGuard);

					// trigger.Position is stored relative to the contact. Its z is lowered by 1,
					// and each PLCmdParam then gets a z 0.1 higher than the one before: for
					// example -1, then -0.9.
					Vector3 oldPosition = trigger.Position;
					oldPosition.z -= 1;
					GameObjects gameObjects = GameHelper.CollectGameObjects(sequenceObj);
					foreach (var gameObject in gameObjects) {
						MonoBehaviour component = gameObject.GetComponent<MonoBehaviour>();
						if (component == null) continue;

						PLCmdForce commandForce = component as PLCmdForce;
						if (commandForce != null) {
							commandForce.Hypocenter = this._collisionInfo.Center;
							continue;
						}

						// Alias table used by the SSA, hit-mark and sound commands to resolve
						// assets by name; a missing alias logs an error and leaves the field as it
						// was.
						Dictionary<string, UnityEngine.Object> aliasList = owner.Aliases.GetTable();
						PLCmdParam commandParam = component as PLCmdParam;
						if (commandParam != null) {
							commandParam.Spawner = spawner;
							commandParam.IsWeakHit = trigger.IsWeak;
							// Example: party spawner with ComboRatio 150 and Correction on with
							// _ratio 80 gives 1.5 * 0.8 = 1.2. A weak hit doubles this to 2.4. A
							// huge owner, or a huge spawner when the owner is a child, multiplies
							// by 1.5 again, giving 3.6 times the prefab Ratio.
							float amendRatio = 1.0f;
							if (spawner != null && spawner.IsPartyUnit) {
								amendRatio = this._controller.ComboRatio * 0.01f;
							}
							if (commandParam.Correction) {
								amendRatio *= (this._ratio * 0.01f);
							}
							commandParam.Ratio *= amendRatio;
							if (commandParam.IsWeakHit) {
								commandParam.Ratio *= 2.0f;
							}
							if (owner.IsChild) {
								if (spawner != null && spawner.IsHuge) {
									commandParam.Ratio *= 1.5f;
								}
							}
							else if (owner.IsHuge) {
								commandParam.Ratio *= 1.5f;
							}
							commandParam.PopObject = trigger.Contact;
							commandParam.PopPosition = oldPosition;
							oldPosition.z += 0.1f;
							continue;
						}

						PLCmdPlaySSA commandSSA = component as PLCmdPlaySSA;
						if (commandSSA != null) {
							string aliasName = commandSSA.AliasName;
							if (aliasList.ContainsKey(aliasName)) {
								commandSSA.Prefab = aliasList[aliasName] as GameObject;
							}
							else {
								GameHelper.Error("PLCmdPlaySSA " + aliasName + " not found.", owner.gameObject);
							}
							continue;
						}

						PLCmdHitMark commandHitMark = component as PLCmdHitMark;
						if (commandHitMark != null) {
							string aliasName = commandHitMark.AliasName;
							if (aliasList.ContainsKey(aliasName)) {
								commandHitMark.Prefab = aliasList[aliasName] as GameObject;
							}
							else {
								GameHelper.Error("PLCmdHitMark " + aliasName + " not found.", owner.gameObject);
							}
							commandHitMark.PopPosition = oldPosition;
							continue;
						}

						PLCmdSound commandSound = component as PLCmdSound;
						if (commandSound != null) {
							string aliasName = commandSound.AliasName;
							if (aliasList.ContainsKey(aliasName)) {
								commandSound.Clip = aliasList[aliasName] as AudioClip;
							}
							else {
								GameHelper.Error("PLCmdSound " + aliasName + " not found.", owner.gameObject);
							}
							continue;
						}
					}	// foreach(GameObject gameObject in gameObjects) {

					// A treasure target is flipped when it stands to the right of the spawner.
					if (target.IsTreasure && spawner != null) {
						target.IsFlipped = target.transform.position.x > spawner.transform.position.x;
					}
					if (!target.IsRetired) {
						target.AttachPassiveSequence(sequenceObj);
					}
					// Set only after the sequence is attached, so this unit is not hit again by
					// this command.
					trigger.IsDone = true;
				}	// foreach (var trigger in this._triggers) {

				return true;
			}

			/// <summary>
			/// Restores the full lifetime, then, while running, takes off the seconds between
			/// _keySeconds and _sumSeconds so the remaining time matches the rewound position.
			/// </summary>
			public override void Rewind(int frame, float rest = 0.0f) {
				base.Rewind(frame, rest);

				this._lifetime = this._lifeFrame / 60.0f;
				if (this.IsRunning) {
					this._lifetime -= (this._sumSeconds - this._keySeconds);
				}
			}

			#region - Private -
			/// <summary>
			/// Turns on every collider. If _attachNode names one of the owner's Objects, it moves
			/// this command to that node's world offset from the owner, divided by owner.LossyScale
			/// so the offset is correct under the scaled parent.
			/// </summary>
			private void SetupPhysics_(PLBtlUnit owner) {
				Collider2D[] colliders = this.GetComponents<Collider2D>();
				foreach (Collider2D collider in colliders) {
					collider.enabled = true;
				}

				if (!string.IsNullOrEmpty(this._attachNode)) {
					GameObject node = owner.Objects.Find(item => { return item.name == this._attachNode; });
					if (node != null) {
						Vector3 offset = node.transform.position - owner.transform.position;
						this.transform.localPosition = offset / owner.LossyScale;
					}
				}
			}

			/// <summary>
			/// LayerNormal wakes only when the target is not guarding, and LayerGuard only when it
			/// is. LayerLevelN reads one digit, adds 1, and wakes when the result is at most level:
			/// LayerLevel1 sleeps at level 1 and wakes at level 2. LayerN wakes at level N or
			/// higher, so Layer3 sleeps at level 2. LayerLevel must be tested before the plain
			/// Layer prefix, which it also matches. A non-digit falls back to 0 or 1, and names
			/// without the Layer prefix are left unchanged.
			/// </summary>
			private void SetupHitSkill_(GameObject sequence, int level, bool isGuard) {
				// extract layer component list from GameObject.
				PLCmdLayer[] layers = sequence.GetComponentsInChildren<PLCmdLayer>();
				foreach (PLCmdLayer layer in layers) {
					string layerName = layer.gameObject.name;
					if (layerName == "LayerNormal") {
						layer.IsSleep = isGuard;
						continue;
					}
					if (layerName == "LayerGuard") {
						layer.IsSleep = !isGuard;
						continue;
					}
					if (layerName.StartsWith("LayerLevel")) {
						// LayerLevel1, LayerLevel2...
						int n = 0;
						if (false == int.TryParse(layerName.Substring(10, 1), out n)) {
							n = 0;
						}
						++n;	// n + 1
						layer.IsSleep = n > level;
						continue;
					}
					if (layerName.StartsWith("Layer")) {
						// Layer1, Layer2...
						int n = 1;
						if (false == int.TryParse(layerName.Substring(5, 1), out n)) {
							n = 1;
						}
						layer.IsSleep = n > level;
						continue;
					}
				}
			}
			#endregion

			#region - Collision 2D -
			/// <summary>
			/// Enter, stay and exit all go through Trigger_, so every overlap report refreshes the
			/// record for that unit.
			/// </summary>
			private void OnTriggerEnter2D(Collider2D coll) {
				this.Trigger_(coll);
			}

			private void OnTriggerStay2D(Collider2D coll) {
				this.Trigger_(coll);
			}

			private void OnTriggerExit2D(Collider2D coll) {
				this.Trigger_(coll);
			}

			/// <summary>
			/// Accepts only contacts named as the body node or starting with the weak-point name,
			/// walks up to the owning PLBtlUnit, skips the owner itself unless _isTriggerOwner is
			/// set, and keeps only monsters. There is one TriggerInfo per unit object; a new one is
			/// stamped with the current fixed step count.
			/// </summary>
			private void Trigger_(Collider2D coll) {
				if (!IsWakeUp) return;

				GameObject contact = coll.gameObject;
				bool isBodyNode = contact.name.CompareTo(PLObjUnit.CollisionNode) == 0;
				bool isWeakPoint = contact.name.StartsWith(PLObjUnit.WeakPointNode);
				if (!isBodyNode && !isWeakPoint) return;	// intersect body or weak-point.

				GameObject triggerObject = GameHelper.UpstreamObjectWithBehaviourType(contact, typeof(PLBtlUnit));
				if (triggerObject == null) return;			// owner is PLBtlUnit.

				PLBtlUnit owner = this.OwnerUnit as PLBtlUnit;
				if (triggerObject == owner.gameObject && !this._isTriggerOwner) return;

				PLBtlUnit target = triggerObject.GetComponent<PLBtlUnit>();
				if (!target.IsMonster) return;

				PLObject.TriggerInfo trigger = this._triggers.Find(item => { return item.Contact == triggerObject; });
				if (trigger == null) {
					trigger = PLObject.TriggerInfoAlloc();
					trigger.Contact = triggerObject;
					trigger.FixedCount = Director.FixedCount;
					trigger.CollisionInfo = this._collisionInfo;
					this._triggers.Add(trigger);
				}

				// The party and enemy group filter is checked only while the trigger is not yet a
				// body hit.
				bool isDetect = false;
				if (!trigger.IsBody) {
					PLObject.UnitGroups group = PLObject.ConvertUnitGroups(owner, target);
					if (this._isTriggerParty) {
						isDetect = (group == PLObject.UnitGroups.Party);
					}
					if (!isDetect && this._isTriggerEnemy) {
						isDetect = (group == PLObject.UnitGroups.Enemy);
					}
				}

				// While lifetime remains, a body contact with a party unit sets KeyChain on it
				// when chaining is enabled; for owners that are not balls, detection is then
				// cancelled so the contact does not become a hit.
				if (this._lifetime > 0.0f && isBodyNode && this._isTriggerChain && target.IsPartyUnit) {
					target.KeyChain = true;
					if (!owner.IsBall) {
						// Frame by frame Trigger_() is called. 
						isDetect = false;
					}
				}

				// A weak-point contact never counts as a detection by itself. It sets IsWeak on a
				// body trigger only when the body was recorded in the same fixed step; on a
				// trigger that is not yet a body hit, it stamps the current step instead.
				if (isWeakPoint) {
					if (trigger.IsBody) {
						if (trigger.FixedCount == Director.FixedCount) {
							trigger.IsWeak = true;
						}
					}
					else {
						trigger.FixedCount = Director.FixedCount;
						trigger.IsWeak = true;
					}
					isDetect = false;
				}
				
				if (!isDetect) return;
				
				// IsWeak is cleared unless the weak point was seen in this same fixed step. The
				// contact is moved to RaycastLayer for the raycast, so the ray from this
				// collider's center toward the contact's center uses only that layer, and its old
				// layer is restored afterwards. The stored Position is relative to the contact,
				// and Distance is the value Tick compares.
				if (isBodyNode) {
					if (trigger.FixedCount != Director.FixedCount) {
						trigger.IsWeak = false;
					}
					trigger.FixedCount = Director.FixedCount;
					trigger.IsBody = true;
					int oldLayer = contact.layer;
					contact.layer = GameHelper.RaycastLayer;
					Vector3 origin = this.GetComponent<Collider2D>().bounds.center;
					Vector3 middle = coll.bounds.center;
					RaycastHit2D raycast = Physics2D.Raycast(origin, (middle - origin).normalized, float.PositiveInfinity, 1 << contact.layer);
					if (raycast.collider != null) {
						trigger.Position = raycast.point;
						trigger.Position -= contact.transform.position;
						trigger.Distance = (trigger.Position - origin).magnitude;
                    }
					contact.layer = oldLayer;
				}
				
				return;
			}
			#endregion
		};
	}
}
