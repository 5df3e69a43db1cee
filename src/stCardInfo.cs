using System.Collections.Generic;

/// <summary>
/// One card of the card table: a monster, mercenary or object with its model, stats and attack
/// settings. Filled by CCardControl from the "monster", "mercenary" and "object" sections and
/// keyed by nIndex; a miss returns the default row, whose nIndex is 0.
/// </summary>
public struct stCardInfo
{
	/// <summary>
	/// Set from the table section the row stands in, not from a column.
	/// </summary>
	public enum e_Type
	{
		monster = 0,
		mercenary,
		Object
	}

	/// <summary>
	/// The 타입 column, read as a byte; none is a card that does not attack.
	/// </summary>
	public enum e_AttackType
	{
		none = 0,
		melee
	}

	/// <summary>
	/// The 등급 column, read as a byte.
	/// </summary>
	public enum e_Grade
	{
		normal = 0,
		boss
	}

	/// <summary>
	/// The Ob타입 and 우호 columns, read as bytes: which side a card belongs to and can hit.
	/// </summary>
	public enum e_ObType
	{
		none = 0,
		monster,
		player,
		Object,
		all
	}

	/// <summary>
	/// The 장애물 column, read as a byte. No code names a value.
	/// </summary>
	public enum e_Obstacle
	{
	}

	/// <summary>
	/// The 공격AI column, read as a byte: attack in place or while moving.
	/// </summary>
	public enum e_AttackAI
	{
		normal = 0,
		move
	}

	/// <summary>
	/// The 퀵타임이벤트 column, read as a byte. No code names a value.
	/// </summary>
	public enum e_QTE
	{
	}

	public int nIndex;

	public e_Type eType;

	public e_AttackType eAttackType;

	public e_Grade eGrade;

	public e_ObType eObType;

	public e_ObType eDivisionPlayer;

	public string strName;

	public short nLevel;

	public int nExp;

	public int nScore;

	public string strModelNo;

	public float fModelScale;

	public ushort nAnimationIndex;

	public float fWeakSize;

	public float fDieFXDelay;

	public float fFadeDelay;

	public float fDieTime;

	/// <summary>
	/// Whether the card counts toward kills; the loader sets true and NoCount=1 clears it.
	/// </summary>
	public bool bCount;

	public string strDieEffect;

	public float fWalkSpeed;

	public float fRunSpeed;

	public e_Obstacle eObstacle;

	public float fDef;

	public float fMaxHP;

	public float fAtkPoint;

	public float fAtkSpeed;

	public float fAtkAICheckTime;

	public e_AttackAI eAtkAI;

	public int nAtkMissileIndex;

	public string strAtkShootPointName;

	public float fAtkShootFXDelay;

	public e_QTE eQTE;

	public float fAtkRange;

	public float fAtkSearchArea;

	public float fHittedTime;

	public ushort nLinkMonWave;

	public float fAtkCheckStart;

	public float fAtkCheckEnd;

	/// <summary>
	/// Texture part name to its texture numbers (텍스쳐PartN / 텍스쳐PartNNoM); null when the row
	/// has no parts.
	/// </summary>
	public Dictionary<string, List<string>> dicPartType;

	/// <summary>
	/// Bonus stat points of a character card; CUnitInfo.ResetStatsPoint copies STAT_CHA only
	/// while this is not 0. No table column fills either.
	/// </summary>
	public int BONUS_POINT;

	public float STAT_CHA;

	/// <summary>
	/// Shadow projector size and destroy-effect scale; no table column fills it, so 0 keeps the
	/// prefab's own projector size.
	/// </summary>
	public float fShadowSize;

	/// <summary>
	/// Animation speed of the first hit motion; no table column fills it, so 0 plays hits at the
	/// unit's speed.
	/// </summary>
	public float HitAnimSpeed;

	/// <summary>
	/// Knockback factor of an arrow hit; no table column fills it, and 0 means no knockback.
	/// </summary>
	public float f_mst_ArrowHit;
}
