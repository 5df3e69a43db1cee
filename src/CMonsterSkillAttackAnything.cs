/*
 * Sets the owner's attack target type to anything and clears the attack target ID to 0 on Start,
 * then ends itself on the first Update.
 */
using UnityEngine;

public class CMonsterSkillAttackAnything : CMonsterSkill
{
	public CMonsterSkillAttackAnything() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.MonsterInfo.m_eAttackTarget = CMonsterInfo.e_AttackTarget.anything;
		m_clsSelf.MonsterInfo.m_nAttackTargetID = 0;
	}

	public override void Update()
	{
		OnDestroy();
	}
}
