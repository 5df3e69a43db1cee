/*
 * Ends the monster's onlyWeakpointDamageOn skill if it has one, then ends itself in the same Start
 * call, so its Update never has work to do.
 */
using UnityEngine;

public class CMonsterSkillOnlyWeakPointDamageFF : CMonsterSkill
{
    public CMonsterSkillOnlyWeakPointDamageFF()
	{
	}
	public override void Start()
	{
        CMonsterSkill OnSkill = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.onlyWeakpointDamageOn);

        if (OnSkill != null) 
        {
            OnSkill.OnDestroy();
        }

        OnDestroy();
	}
	public override void Update()
	{
	}
}
