/*
 * Fires the skill's first attack missile on Start, creating byCount copies with sequence numbers 0
 * to byCount-1, then ends on the first Update.
 */
using UnityEngine;

public class CMonsterSkillExplosion : CMonsterSkill
{
	public CMonsterSkillExplosion() : base()
	{
		
	}

	public override void Start()
	{
		#region ATTACK
		CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		// With no missile list, or a missile info whose iIndex is 0, nothing is fired, but the
		// skill still ends on Update.
		if(m_stMonsterSkill.listAtkMissileIndex == null)
		{
			return;
		}

		stMissileInfo missileInfo = pMissileManager.GetMissileInfo(m_stMonsterSkill.listAtkMissileIndex[0]);
		if(missileInfo.iIndex == 0)
		{
			return;
		}
		for (int j = 0; j < missileInfo.byCount; j++)
		{
			pMissileManager.CreateMissile(m_clsSelf, null, Vector3.zero, missileInfo.iIndex, j, missileInfo.strLaunchSound, m_stMonsterSkill.nSkillIndex, 0.0f, Time.time, 1.0f, string.Empty, CUnit.e_UnitType.user, Vector3.zero);
		}
		#endregion
	}

	public override void Update()
	{
		OnDestroy();
	}
}
