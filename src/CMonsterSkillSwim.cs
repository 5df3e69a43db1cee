using UnityEngine;

/// <summary>
/// Sets swim movement and takes the first homerun distance as the swim distance when one is given.
/// </summary>
public class CMonsterSkillSwim : CMonsterSkill
{
	public CMonsterSkillSwim() : base()
	{
		
	}

	public override void Start()
	{
		m_Owner.m_MonsterInfo.m_eWalkStateAppliedByBuff = CMonsterInfo.e_WalkState.swim;
		if (m_SkillData.arrHomerunDistance != null)
		{
			m_Owner.m_MonsterInfo.m_fSwimDistance = m_SkillData.arrHomerunDistance[0];
		}
	}

	public override void Update()
	{
		OnDestroy();
	}
}
