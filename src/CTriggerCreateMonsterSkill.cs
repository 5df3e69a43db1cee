/*
 * Trigger that, on each Update, has the AI manager create a monster skill for the unit at Index
 * from the stored skill group. It passes the enable and condition check flags, both true by
 * default, and a fixed true as the last argument. User units and missing units are skipped.
 */
using UnityEngine;

// 몬스터 대기년 해당 스킬 사용 :
public class CTriggerCreateMonsterSkill : CTrigger
{
    int _iSkillGroupIndex;
    bool _bCheckEnable;
    bool _bCheckCondition;

    public CTriggerCreateMonsterSkill(float fDuration, float fTriggerTime, int iSourceUnitId, int iSkillGroupIndex, bool bCheckEnable = true, bool bCheckCondition = true) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _iSkillGroupIndex = iSkillGroupIndex;
        _bCheckEnable = bCheckEnable;
        _bCheckCondition = bCheckCondition;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if(unit != null && unit.UnitType != CUnit.e_UnitType.user)
        {
            var aiManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

            aiManager.CreateMonsterSkill(unit, _iSkillGroupIndex, _bCheckEnable, _bCheckCondition, true);
        }
    }
}
