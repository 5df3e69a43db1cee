using UnityEngine;
using System;

/// <summary>
/// Turns a skill hit into damage over time. HitAfterProcess computes the skill's full hit damage
/// against the target, scales it per tick, and starts a CTriggerDamage from the owner to the
/// target.
/// </summary>
public class CPlayerSkillDOT : CPlayerSkill
{
   public CPlayerSkillDOT()
	{
	}

	public override void Start()
	{
    }
	public override void Update()
	{
    }

    public override void HitAfterProcess(Vector3 vHitPoint, float fHitTime, System.Random randomTable)
    {
        // Both units and their visuals must exist, and the equipped item must still be in the
        // owner's inventory, or no DoT starts.
        if (m_TargetUnit == null || m_TargetUnit.Visual == null || m_OwnerUnit == null || m_OwnerUnit.Visual == null)
        {
            return;
        }
        CItem item = m_OwnerUnit.cUser.User_Info.GetItem(m_EquipSkillInfo.m_lItemID);
        if (item == null)
        {
            return;
        }
        CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CUnitManager unitmanager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        // Full hit damage scaled by _S_fAttr gives the damage per tick.
        float fDamage = unitmanager.CalcDamage(m_OwnerUnit,
            m_TargetUnit,
            0,
            CUnitManager.e_CriticalType.none,
            0,
            m_stInfo._S_iMissile,
            m_stInfo._S_iIndex,
            item.RuneStat(),
            1, randomTable) * m_stInfo._S_fAttr;

        // A tick never deals less than 1. Example: 30 damage with _S_fAttr 0.02 gives 0.6, which
        // is raised to 1.
        if (fDamage < 1)
        {
            fDamage = 1;
        }

        // The DoT lasts _S_fDuration seconds.
        triggermanager.CreateTrigger(new CTriggerDamage(Time.time, m_stInfo._S_fDuration, m_OwnerUnit.iUnitID, m_TargetUnit.iUnitID, fDamage));
    }
}
