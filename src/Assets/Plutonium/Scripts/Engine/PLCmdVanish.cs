/*
 * On the first tick while running, the command marks itself woken. If the owner is a PLBtlUnit
 * flagged as treasure, it deactivates the unit, clears the spawned and flipped flags and requests
 * the idle skill sequence; any other owner is left untouched.
 */
using UnityEngine;

namespace Pluto.Engine
{
public class PLCmdVanish : PLCmdBase
{
    public PLCmdVanish()
    {
    }

    public override string CommandName
    {
        get { return "vanish"; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override bool Tick(float dt)
    {
        if (!base.Tick(dt))
        {
            return false;
        }

        // The IsWakeUp guard makes this run only once per wake.
        if (IsRunning && !IsWakeUp)
        {
            IsWakeUp = true;
            PLBtlUnit unit = OwnerUnit as PLBtlUnit;
            if (unit != null && unit.IsTreasure)
            {
                unit.IsActive = false;
                unit.IsSpawned = false;
                unit.IsFlipped = false;
                unit.ApplyRequestSequence(PLObjUnit.SkillIdle);
            }
        }

        return true;
    }
}
}
