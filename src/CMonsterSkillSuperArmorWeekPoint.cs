using UnityEngine;

/// <summary>
/// Has no behaviour of its own; its presence as a skill is all it contributes.
/// </summary>
public class CMonsterSkillSuperArmorWeekPoint : CMonsterSkill
{
	public CMonsterSkillSuperArmorWeekPoint() : base()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
