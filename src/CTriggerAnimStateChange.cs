/*
 * Trigger that, on each Update, sets the animation state of the unit at Index and passes the force
 * flag through. It does nothing when the unit is gone or its current HP is zero or lower, so a
 * dead unit keeps the state it had.
 */
using UnityEngine;

public class CTriggerAnimStateChange : CTrigger
{
    CAnimatorController.e_State     _iState;
    bool                            _bForceAction;

    public CTriggerAnimStateChange(float fDuration, float fTriggerTime, int iSourceUnitId, CAnimatorController.e_State state, bool bForceAction = false) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _iState                 = state;
        _bForceAction           = bForceAction;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if(unit != null)
        {
            if (unit.UnitInfo.CUR_HP <= 0.0f)
                return;

            unit.SetAnimState(_iState, _bForceAction);
        }
    }
}
