/*
 * Sets the owner's attack target type to Object and clears the attack target ID to 0 on Start,
 * then ends itself on the first Update.
 */
using UnityEngine;

public class CMonsterSkillAttackObject : CMonsterSkill
{
	public CMonsterSkillAttackObject() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.MonsterInfo.m_eAttackTarget = CMonsterInfo.e_AttackTarget.Object;
		m_clsSelf.MonsterInfo.m_nAttackTargetID = 0;
	}

	public override void Update()
	{
		OnDestroy();
	}
}
