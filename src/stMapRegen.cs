using UnityEngine;

/// <summary>
/// One spawn or path point of the map's regen table, filled by CMapManager from the "regen"
/// section. Points are grouped by CMapManager into routes keyed by their head index.
/// </summary>
public struct stMapRegen
{
	/// <summary>
	/// The regen type column of a createMonster action, read as a byte; reSpawn is the default.
	/// </summary>
	public enum e_RegenType
	{
		reSpawn = 0,
		once,
		spawn
	}

	/// <summary>
	/// The movement AI columns (이동AI, path이동AI), read as bytes and cast, in the order
	/// CAIManager handles them. IDLE is the start value a monster holds before its regen point
	/// sets one.
	/// </summary>
	public enum e_MoveAI
	{
		none = 0,
		moveDown,
		path,
		patrol,
		roaming,
		reTarget,
		IDLE
	}

	/// <summary>
	/// What a monster does on reaching a path point (path_action, read as a byte), in the order
	/// CAIManager handles them.
	/// </summary>
	public enum e_PathAction
	{
		none = 0,
		stop,
		attack,
		remove,
		skill,
		moveAIChange,
		moveRegenPoint,
		etc
	}

	public string iIndex;

	public string iParentIndex;

	public e_MoveAI eMoveAI;

	public Vector3 vecPosition;

	public float fMeterArea;

	public float fMeterRandom;

	public e_PathAction eActionType;

	public float fActionTime;

	public e_MoveAI eTraceAI;

	public string sReRegenIndex;

	public int iMonsterSkillIndex;

	public Vector3 vecRotation;

	public string sRegenEffectName;

	public bool bWave;
}
