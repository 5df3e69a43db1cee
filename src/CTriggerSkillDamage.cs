/*
 * Trigger that applies skill damage from the unit at Index to a defence unit every half second
 * while it runs. Each tick, it looks up the skill info and skips skills whose _S_fAttr is 0. It
 * then checks that both units exist and pass AttackAble, computes damage with CalcDamage using the
 * skill's missile id, and deals it through DamageProcess. After a hit, if the missile info's eType
 * is non-zero, it shows the missile's hit effect at the target and plays its explosion sound.
 */
using UnityEngine;

public class CTriggerSkillDamage : CTrigger
{
    int _iDefenceUnitId;
    int _iSkillInfoIndex;
    float _fAcculTime;

    public CTriggerSkillDamage(float fDuration, float fTriggerTime, int iSourceUnitId, int iDefenceUnitId, int iSkillInfoIndex) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _iDefenceUnitId = iDefenceUnitId;
        _iSkillInfoIndex = iSkillInfoIndex;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        // 0.5초 주기로만 돌도록 처리.
        _fAcculTime += Time.deltaTime;
        if (_fAcculTime < 0.5f)
            return;

        // The timer resets on every tick, even when a later check returns early, so the next
        // attempt always comes about 0.5 seconds later.
        _fAcculTime = 0.0f;

        var uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        var soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        var skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        var skillInfo = skillControl.GetSkillInfo(_iSkillInfoIndex);

        if (skillInfo._S_fAttr == 0)
            return;

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(Index);
        if (unit == null)
            return;

        CUnit defenceUnit = unitManager.GetUnit(_iDefenceUnitId);
        if (defenceUnit == null)
            return;

        if (unitManager.AttackAble(unit, defenceUnit, true, true))
        {
            // Damage is computed again on each tick from the current units, rather than fixed at
            // construction.
            var fDamage = unitManager.CalcDamage(unit, defenceUnit, 0.0f, CUnitManager.e_CriticalType.none, 0.0f, skillInfo._S_iMissile, _iSkillInfoIndex, 0.0f, 1);

            // 타격 시킴.
            unitManager.DamageProcess(unit, defenceUnit, defenceUnit.Move.m_Position + new Vector3(0.0f, defenceUnit.GetHeight(), 0.0f), fDamage
                , false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, 0, 0, 0.0f, 1.0f, 0);

            var missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            var missileInfo = missileManager.GetMissileInfo(skillInfo._S_iMissile);
            // An eType of 0 leaves the damage already dealt in place; only the effect and the
            // sound are skipped.
            if (missileInfo.eType == 0)
                return;

            // UI 매니저를 통해 붐 이펙트를 표시함.
            uiManager.AddMissileBoom(missileInfo.strHitEffect, defenceUnit.Move.m_Position, missileInfo.fHitTime);

            // 사운드 출력.
            soundManager.AddPlay(missileInfo.strExplosionSound);
        }
    }
}
