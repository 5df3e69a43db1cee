/*
 * Does nothing in Start or Update; it stays among the monster's skills until the unbeatable OFF
 * skill ends it.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleON : CMonsterSkill
{
    public CMonsterSkillUnbeatAbleON()
    {

    }
    public override void Start()
    {

    }
    public override void Update()
    {
    }
}
