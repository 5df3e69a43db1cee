using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One monster skill of the card table's "mon_skill" section, keyed by nSkillIndex. CCardControl
/// also adds a delay skill under int.MaxValue.
/// </summary>
public struct stMonsterSkill
{
	/// <summary>
	/// The type column, read as an int and cast, so the order sets the numbers. The order is
	/// the one CAIManager.CreateMonsterSkill handles them in.
	/// </summary>
	public enum e_Type
	{
		none = 0,
		walkRunChange,
		walkRunChangeRandom,
		rushAttack,
		waveInvoke,
		rushEndDisappear,
		rushAttackEndDisappear,
		throwStone,
		waveStop,
		move,
		rushReturn,
		swim,
		jump,
		teleport,
		stunFall,
		defence,
		superArmor,
		run,
		walk,
		normalAttackImmune,
		attackEscapeAndDisappear,
		superArmorWeekPoint,
		selfDestruct,
		explosion,
		attackPlayer,
		attackObject,
		attackAnything,
		groggy,
		escapeAndDisappear,
		Disappear,
		Escape,
		questTarget,
		damagePercentImmune,
		linkImmune,
		knuckbackImmune,
		optionImmune,
		stunOptionImmune,
		unbeatableOn,
		unbeatableOff,
		onlyWeakpointDamageOn,
		onlyWeakpointDamageOff,
		rushAction,
		nextChange,
		delay
	}

	/// <summary>
	/// The effect a hit leaves (효과종류, read as a byte), in the order
	/// CUnitManager.SkillHitAfterOption handles them.
	/// </summary>
	public enum e_Option
	{
		none = 0,
		stune,
		freeze,
		electricShock,
		slow,
		dotDamage,
		chaos,
		restraint
	}

	/// <summary>
	/// Which immunities a skill's super armor ends, compared as an int.
	/// </summary>
	public enum e_SuperArmor
	{
		none = 0,
		superArmor,
		superArmorAttackImmune,
		superArmorStunImmune
	}

	/// <summary>
	/// What a moving skill heads for.
	/// </summary>
	public enum e_MovingTarget
	{
		Player = 0
	}

	public int nSkillIndex;

	public e_Type eType;

	public int nChildIndex;

	public string strName;

	public string strComment;

	public float fTime;

	public float fJumpAngle;

	public byte nJumpCamera;

	public byte bJumpAttck;

	public float fDamagePercent;

	public e_Option eOption;

	public float fOptionValue;

	public string strRegenIndex;

	/// <summary>
	/// The delay after the skill (스킬후딜레이) in seconds.
	/// </summary>
	public float bCoolTime;

	public string strAniName;

	public float fAniSpeed;

	public float fAtkCheckStart;

	public float fAtkCheckEnd;

	public byte bAtkDashTracking;

	public byte bAtkSuperArmor;

	public float fLinkRange;

	public float fLinkDelay;

	/// <summary>
	/// Waves the skill invokes (summon_wave_indexN); always allocated by the loader.
	/// </summary>
	public List<int> listSummonWaveIndex;

	/// <summary>
	/// Missiles the skill fires (미사일IndexN) with their launch bones, pre-delays and offsets;
	/// all four are null when the row has no 미사일Index1.
	/// </summary>
	public List<int> listAtkMissileIndex;

	public List<string> listAtkShootPointName;

	public List<float> listCoolTime;

	public List<Vector3> listAtkShootPointPos;

	/// <summary>
	/// Swim heights (헤엄yN); null when the row has none.
	/// </summary>
	public List<float> listSwimHeight;
}
