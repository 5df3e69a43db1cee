using UnityEngine;

/// <summary>
/// Fires every missile of the first configured missile entry from the owner at once and ends on the
/// next update.
/// </summary>
public class CMonsterSkillExplosion : CMonsterSkill
{
	public CMonsterSkillExplosion() : base()
	{
		
	}

	public override void Start()
	{
		#region ATTACK
		CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		if(m_stMonsterSkill.arrMissileTIndex == null)
		{
			return;
		}

		stMissileInfo missileInfo = pMissileManager.GetMissileInfo(m_stMonsterSkill.arrMissileTIndex[0]);
		if(missileInfo.m_nType == 0)
		{
			return;
		}
		for (int j = 0; j < missileInfo.m_nNumMissilePerTarget; j++)
		{
			pMissileManager.CreateMissile(m_clsSelf, null, Vector3.zero, missileInfo.m_nType, j, missileInfo.m_strBoneEffect, m_stMonsterSkill.fAttackType, 0.0f, Time.time, 1.0f, string.Empty, CUnit.e_UnitType.user, Vector3.zero);
		}
		#endregion
	}

	public override void Update()
	{
		OnDestroy();
	}
}
