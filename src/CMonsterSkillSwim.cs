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
		m_clsSelf.MonsterInfo.m_eWalkStateAppliedByBuff = CMonsterInfo.e_WalkState.swim;
		if (m_stMonsterSkill.arrHomerunDistance != null)
		{
			m_clsSelf.MonsterInfo.m_fSwimDistance = m_stMonsterSkill.arrHomerunDistance[0];
		}
	}

	public override void Update()
	{
		OnDestroy();
	}
}
