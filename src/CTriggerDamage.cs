/*
 * Trigger that deals a fixed damage amount from the unit at Index to a defence unit once per
 * second while it runs. Update adds up frame time. On each tick, both units must still exist and
 * pass AttackAble before DamageProcess is called.
 */
using UnityEngine;

public class CTriggerDamage : CTrigger
{
    float _fAcculTime;
    float _fDamage;
    int _iDefenceUnitId;

    public CTriggerDamage(float fDuration, float fTriggerTime, int iSourceUnitId, int iDefenceUnitId, float fDamage) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _iDefenceUnitId = iDefenceUnitId;
        _fDamage = fDamage;
    }

    public override void OnDestroy() { }
    public override void Start() { }
    public override void Update()
    {
        // 1초 주기로만 돌도록 처리.
        _fAcculTime += Time.deltaTime;
        if (_fAcculTime < 1.0f)
            return;

        // The timer is reset to zero rather than reduced by 1, so the time past the second is
        // dropped; for example, 1.02 becomes 0, not 0.02.
        _fAcculTime = 0.0f;

        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(Index);
        if (unit == null)
            return;

        CUnit defenceUnit = unitManager.GetUnit(_iDefenceUnitId);
        if (defenceUnit == null)
            return;

        if (unitManager.AttackAble(unit, defenceUnit, true, true))
        {
            // The hit point is the defence unit's position raised by its height.
            unitManager.DamageProcess(unit, defenceUnit, defenceUnit.Move.m_Position + new Vector3(0.0f, defenceUnit.GetHeight(), 0.0f), _fDamage
                , false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, 0, 0, 0.0f, 1.0f, 0);
        }
    }
}
