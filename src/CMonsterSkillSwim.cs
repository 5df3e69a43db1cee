/*
 * Puts the owner in the swim walk state on Start, taking the first listSwimHeight entry as its
 * swim distance when the list exists; ends on the first Update.
 */
using UnityEngine;

public class CMonsterSkillSwim : CMonsterSkill
{
	public CMonsterSkillSwim() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.swim;
		if (m_stMonsterSkill.listSwimHeight != null)
		{
			m_clsSelf.MonsterInfo.m_fSwimDistance = m_stMonsterSkill.listSwimHeight[0];
		}
	}

	public override void Update()
	{
		OnDestroy();
	}
}
