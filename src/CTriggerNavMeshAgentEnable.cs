/*
 * Trigger that, on Start, turns the NavMeshAgent of the unit at Index on or off once, as given at
 * construction. A missing unit is skipped, and OnDestroy does not reverse the change.
 */
using UnityEngine;

public class CTriggerNavMeshAgentEnable : CTrigger
{
    bool _bEnable;

    public CTriggerNavMeshAgentEnable(float fDuration, float fTriggerTime, int iSourceUnitId, bool bEnable) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _bEnable = bEnable;
    }


    public override void Start()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);
        if (unit == null)
            return;

        unit.NavMeshAgentEnable(_bEnable);
    }
    public override void OnDestroy() { }
    public override void Update() { }
}
