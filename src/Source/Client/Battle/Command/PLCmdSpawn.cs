/*
 * Spawns an object from the owning battle unit once, when the command first wakes, and can place
 * it against an opposing unit. Tick resolves the owner and its sight, then picks a target. It uses
 * the owner's AI target, or else the nearest living opposing unit reachable in the sight's attack
 * bounds. It then asks the owner to spawn the alias at the attach node, copies layer, flip, size
 * and controller onto the new object, and starts its boot sequence. Every failure logs an error
 * and skips the rest, but the command still counts as woken.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdSpawn : PLCmdBase
    {
        /// <summary>
        /// Is as child.
        /// </summary>
        [SerializeField]
        bool _asChild = false;
        
        /// <summary>
        /// Is attach mode.
        /// </summary>
        [SerializeField]
        bool _isAttach = false;

        /// <summary>
        /// Spawn alias name.
        /// </summary>
        [SerializeField]
        string _aliasName = string.Empty;

        /// <summary>
        /// Boot sequence.
        /// </summary>
        [SerializeField]
        string _bootSequence = "Enter";

        /// <summary>
        /// Attach node name.
        /// </summary>
        [SerializeField]
        string _attachNode = "Offset";

        [SerializeField]
        Rect _range = new Rect();

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        protected override void Update()
        {
        }

        /// <summary>
        /// Tick the specified dt.
        /// </summary>
        /// <param name="dt">Dt.</param>
        public override bool Tick(float dt)
        {
            // When the base tick refuses, the command reports false and does nothing; every other
            // path, including the logged failures below, returns true.
            if (!(base.Tick(dt))) return (false);

            // The loop runs at most once: it is a block that each failure leaves with break, and
            // IsWakeUp is set before any check, so a failed spawn is not retried on later ticks.
            while (IsRunning && !IsWakeUp)
            {
                IsWakeUp = true;

                // owner
                PLBtlUnit owner = OwnerUnit as PLBtlUnit;
                if (owner == null)
                {
                    GameHelper.Error("OwnerUnit can not be found.", gameObject);
                    break;
                }

                // sight
                PLSight sight = owner.Sight;
                if (sight == null)
                {
                    GameHelper.Error("Sight GameObject can not be found.", owner);
                    break;
                }

                // attack target
                PLBtlUnit attackTarget = owner.AITarget;

                // attack bounds
                var attackBounds = sight.GetAttackBounds(owner.IsFlipped, owner.LossyScale);

                // check collision with attack bounds
                if (_isAttach && attackTarget != null)
                {
                    // A current AI target is kept only if its collision bounds intersect at least
                    // one attack bound; otherwise it is cleared so the search below replaces it.
                    bool isCollide = false;
                    Bounds targetBounds = attackTarget.CollisionBounds;
                    foreach (var bounds in attackBounds)
                    {
                        Bounds attackBounds2 = new Bounds(bounds.center, bounds.size);
                        if (attackBounds2.Intersects(targetBounds))
                        {
                            isCollide = true;
                            break;
                        }
                    }
                    if (!isCollide)
                    {
                        attackTarget = null;
                    }
                }

                // find target
                if (_isAttach && attackTarget == null)
                {
                    List<PLBtlUnit> candidates = null;
                    // Party units search the enemy list and enemy units the party list; a unit
                    // that is neither leaves candidates null, so no target is found and the spawn
                    // is abandoned.
                    if (owner.IsPartyUnit)
                    {
                        candidates = owner.Controller.EnemyUnits;
                    }
                    else if (owner.IsEnemyUnit)
                    {
                        candidates = owner.Controller.PartyUnits;
                    }
                    if (candidates != null)
                    {
                        Vector3 currentPos = owner.gameObject.transform.position;
                        float minLength = float.MaxValue;
                        foreach (var candidate in candidates)
                        {
                            foreach (var bounds in attackBounds)
                            {
                                // alive check
                                if (!candidate.Exists) continue;
                                // Units that no longer exist or are defeated are skipped for every
                                // bound.
                                if (candidate.IsDefeated) continue;

                                // closest position in bounds
                                Vector3 bestPos = candidate.gameObject.transform.position;
                                // Clamping the candidate's x and y into the bound gives the
                                // bound's closest point to it, and the candidate whose point lies
                                // nearest the owner wins. Example: owner at x 0, bound x 2 to 5,
                                // candidate at x 8 with y inside and equal z: the point is x 5,
                                // length 5.
                                bestPos.x = Mathf.Clamp(bestPos.x, bounds.min.x, bounds.max.x);
                                bestPos.y = Mathf.Clamp(bestPos.y, bounds.min.y, bounds.max.y);

                                // length candidate
                                float length = (bestPos - owner.gameObject.transform.position).magnitude;
                                // Strict comparison keeps the first candidate found on a tie.
                                if (minLength > length)
                                {
                                    attackTarget = candidate;
                                    currentPos = bestPos;
                                    minLength = length;
                                }
                            }
                        }
                    }
                    if (attackTarget == null)
                    {
                        GameHelper.Error("Attach target can not be found.", owner);
                        break;
                    }
                }

                // spawn object
                var newObject = owner.ApplySpawn(_aliasName, _attachNode, _asChild);
                // The new object is only configured when ApplySpawn returns one; on null nothing
                // else is done.
                if (newObject == null)
                {
                    GameHelper.Error("Spawn failure.", gameObject);
                    break;
                }

                // parent != child > layer
                var ownerObject = owner.gameObject;
                // The owner's layer is copied whatever _asChild is.
                GameHelper.SetLayerToAllGameObjects(newObject.gameObject, ownerObject.layer);

                // parent == child > info
                newObject.IsChild = _asChild;
                // As a child the object is never flipped or huge and gets scale 1; otherwise it
                // copies the owner's flip, huge flag and scale.
                newObject.IsFlipped = (owner.IsFlipped && !_asChild);
                newObject.IsHuge = (owner.IsHuge && !_asChild);
                newObject.Scale = (_asChild ? 1.0f : owner.Scale);
                if (newObject.IsHuge)
                {
                    // A huge object starts its HugeTimer at 1.
                    newObject.HugeTimer = 1.0f;
                }

                // move position for attach target
                if (_isAttach && attackTarget != null)
                {
                    // If any attack bound already touches the target's collision bounds, the
                    // object goes to the target's position. Otherwise it goes to the point of the
                    // nearest bound that lies closest to the target. Example: target at x 10,
                    // bounds x 2 to 5 and x 6 to 8, no overlap: the clamped points are x 5 and x 8
                    // with lengths 5 and 2, so x 8 is used.
                    Vector3 pos = attackTarget.gameObject.transform.position;
                    Bounds b = attackTarget.CollisionBounds;
                    
                    // attack bounds
                    Vector3 bestPos = pos;
                    float minLength = float.MaxValue;
                    foreach (var _bounds in attackBounds)
                    {
                        Bounds bounds = new Bounds(_bounds.center, _bounds.size);
                        // hit
                        if (bounds.Intersects(b))
                        {
                            bestPos = attackTarget.gameObject.transform.position;
                            // A hit ends the search and overrides any clamped point chosen from
                            // earlier bounds.
                            break;
                        }

                        // best pos
                        Vector3 calculatedPos = pos;
                        calculatedPos.x = Mathf.Clamp(calculatedPos.x, _bounds.min.x, _bounds.max.x);
                        calculatedPos.y = Mathf.Clamp(calculatedPos.y, _bounds.min.y, _bounds.max.y);

                        // length candidate
                        float length = (calculatedPos - pos).magnitude;
                        if (minLength > length)
                        {
                            bestPos = calculatedPos;
                            minLength = length;
                        }
                    }

                    // complete copy
                    newObject.gameObject.transform.position = bestPos;
                }

                // new activation
                newObject.IsStandalone = false;
                // Activation flags and the owner's controller are set before the boot sequence, by
                // default Enter, is requested.
                newObject.IsAlive = true;
                newObject.IsActive = true;
                newObject.IsSpawned = true;
                newObject.Controller = owner.Controller;
                PLSeqCtrl sequenceCtrl = newObject.ApplyRequestSequence(_bootSequence);

                // damage
                if (sequenceCtrl != null)
                {
                    // The damage type of this command's sequence is passed on; this is skipped
                    // when no sequence controller comes back.
                    sequenceCtrl.DamageType = Sequence.DamageType;
                }

                // This break ends the one-pass block after a successful spawn.
                break;
            }
            return (true);
        }
    }
}
