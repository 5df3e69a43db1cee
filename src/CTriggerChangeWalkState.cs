/*
 * Trigger that, on Start, sets the walk state in a non-user unit's monster info to the stored
 * value, once. It returns without any change when the unit is missing, is a user, or has no
 * MonsterInfo.
 */
using UnityEngine;

public class CTriggerChangeWalkState : CTrigger
{
    CMonsterInfo.e_WalkState                _eState;

    public CTriggerChangeWalkState(float fDuration, float fTriggerTime, int iSourceUnitId, CMonsterInfo.e_WalkState eState) 
        : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _eState = eState;
    }

    public override void Start()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit == null)
            return;

        if (unit.UnitType == CUnit.e_UnitType.user)
            return;

        if (unit.MonsterInfo == null)
            return;
        unit.MonsterInfo.m_eWalkState = _eState;
    }
    public override void OnDestroy() { }
    public override void Update() { }
}
