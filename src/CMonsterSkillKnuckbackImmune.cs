/*
 * Monster skill with empty Start and Update, so it never ends itself through OnDestroy.
 */
using UnityEngine;

public class CMonsterSkillKnuckbackImmune : CMonsterSkill
{
	public CMonsterSkillKnuckbackImmune() : base()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
