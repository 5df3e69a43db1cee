/*
 * Monster skill with empty Start and Update, so it never ends itself through OnDestroy.
 */
using UnityEngine;

public class CMonsterSkillOptionImmune : CMonsterSkill
{
	public CMonsterSkillOptionImmune() : base()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
