/*
 * Trigger that, on each Update, enables or disables one collision part of the unit at Index, as
 * chosen at construction. A missing unit is skipped, and nothing is undone when the trigger ends.
 */
using UnityEngine;

public class CTriggerEnableCollision : CTrigger
{
    CCollisionProcess.e_CollisionPart _partType;
    bool _bEnable;

    public CTriggerEnableCollision(float fDuration, float fTriggerTime, int iSourceUnitId, CCollisionProcess.e_CollisionPart partType, bool bEnable) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _partType = partType;
        _bEnable = bEnable;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if(unit != null)
        {
            unit.EnableCollision(_partType, _bEnable);
        }
    }
}
