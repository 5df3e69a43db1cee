/*
 * Switches the owner's walk state to fly on Start and ends on the first Update.
 */
using UnityEngine;

public class CMonsterSkillFly : CMonsterSkill
{
	public CMonsterSkillFly() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.fly;
	}

	public override void Update()
	{
		OnDestroy();
	}
}
