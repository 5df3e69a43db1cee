/*
 * Trigger that moves a unit's animation speed multiplier to a target value and puts it back when
 * destroyed. FinishUpdate writes _fEndSpeed into fAnimMagnificationAccel and calls ResetAnimSpeed,
 * but only when that would move the value further toward the target. OnDestroy sets the multiplier
 * back to 1 and calls ResetAnimSpeed again; Start and Update do nothing.
 */
using UnityEngine;

public class CTriggerAnimSpeed : CTrigger
{
    float _fEndSpeed;

    public CTriggerAnimSpeed(float fDuration, float fTriggerTime, int iSourceUnitId, float fEndSpeed) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _fEndSpeed = fEndSpeed;
    }

    public override void Update()
    {

    }

    public override void Start() { }


    public override void OnDestroy()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit == null)
            return;

        unit.fAnimMagnificationAccel = 1.0f;
        unit.ResetAnimSpeed();
    }

    // Start 호출 단 1회와 Update 다른 트리거인 ActiveTrigger에서 FinishTrigger 호출 다수가 발생.
    // Update 호출 없이 트리거가 실행될 수 있으므로 주의해야함.
    public override void FinishUpdate()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit == null)
            return;

        // 스피드 증가 상태일 시.
        if (_fEndSpeed > 1.0f)
        {
            // Speed-up case: skip when the current multiplier is below 1 or has already reached
            // the target. For example, a target of 1.5 with a current value of 1.2 is applied,
            // while a current value of 1.5 or 0.8 is not.
            if (unit.fAnimMagnificationAccel < 1.0f || unit.fAnimMagnificationAccel >= _fEndSpeed)
                return;
        }

        // Slow-down case: skip when the current value is already at or below the target, so a
        // stronger slow is never weakened. A target of exactly 1 passes both checks and is always
        // applied.
        if (_fEndSpeed < 1.0f
            && unit.fAnimMagnificationAccel <= _fEndSpeed)
            return;

        unit.fAnimMagnificationAccel = _fEndSpeed;
        unit.ResetAnimSpeed();
    }
}
