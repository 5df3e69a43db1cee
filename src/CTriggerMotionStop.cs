/*
 * Trigger that freezes a unit's motion for its lifetime. Start sets m_bMotionStop and clears the
 * monster's don't-move skills, and OnDestroy clears the flag again. For non-user units, OnDestroy
 * then has the AI manager create every skill group queued in listSkillGroupId with all checks on,
 * and empties the list so none is created twice. Both steps return early when the unit or its
 * Visual is missing.
 */
using UnityEngine;

public class CTriggerMotionStop : CTrigger
{
    public CTriggerMotionStop(float fDuration, float fTriggerTime, int iSourceUnitId) : base(fDuration, fTriggerTime, iSourceUnitId) { }

    public override void Start()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(Index);
        if (unit == null)
            return;

        if (unit.Visual == null)
            return;

        unit.UnitInfo.m_bMotionStop = true;

        if(unit.UnitType != CUnit.e_UnitType.user)
        {
            unit.MonsterInfo.ClearDontMoveSkill();
        }
    }

    public override void OnDestroy()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(Index);
        if (unit == null)
            return;

        if(unit.Visual == null)
            return;

        unit.UnitInfo.m_bMotionStop = false;

        // 몬스터일 경우 제어 스킬 사용.
        if (unit.UnitType != CUnit.e_UnitType.user)
        {
            var aiManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

            // Skills are created in list order, each with the enable and condition checks on.
            for (int i = 0; i < unit.MonsterInfo.listSkillGroupId.Count; ++i)
            {
                aiManager.CreateMonsterSkill(unit, unit.MonsterInfo.listSkillGroupId[i], true, true, true);
            }

            unit.MonsterInfo.listSkillGroupId.Clear();
        }
    }
    public override void Update() { }
}
