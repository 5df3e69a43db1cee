using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class CMonsterSkillStunOptionImmune : CMonsterSkill
{
	public CMonsterSkillStunOptionImmune() : base()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
