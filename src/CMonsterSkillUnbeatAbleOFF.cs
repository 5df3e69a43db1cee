/*
 * Ends the monster's unbeatableOn skill if it has one, then ends itself in the same Start call, so
 * its Update never has work to do.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleOFF : CMonsterSkill
{
    public CMonsterSkillUnbeatAbleOFF()
    {
    }
    public override void Start()
    {
        CMonsterSkill OnSkill = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableOn);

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
