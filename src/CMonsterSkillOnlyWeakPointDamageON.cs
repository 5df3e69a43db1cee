/*
 * Has no behaviour in Start or Update; it stays among the monster's skills until the matching FF
 * skill ends it with OnDestroy.
 */
using UnityEngine;

public class CMonsterSkillOnlyWeakPointDamageON : CMonsterSkill
{
    public CMonsterSkillOnlyWeakPointDamageON()
    {
    }
    public override void Start()
    {
    }
    public override void Update()
    {
    }	
}
