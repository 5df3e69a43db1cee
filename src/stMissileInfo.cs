using UnityEngine;

/// <summary>
/// One missile of the missile table, filled by CMissileManager and keyed by its index; a miss
/// returns the default row, whose index is 0. The field names are the ones the loader and most
/// callers use; each comment gives the table column.
/// </summary>
public struct stMissileInfo
{
	/// <summary>
	/// The 공격방향 column, read as a byte. No code names a value.
	/// </summary>
	public enum e_Direction
	{
	}

	/// <summary>
	/// The 타입 column, read as a byte: the flight path, in the order CMissileManager handles them.
	/// </summary>
	public enum e_Type
	{
		trajectory = 0,
		straight,
		parabola
	}

	/// <summary>
	/// The 파괴 column, read as a byte: whether the missile breaks on immune walls.
	/// </summary>
	public enum e_Destroy
	{
		normal = 0,
		impossibleImmuneWall
	}

	/// <summary>index</summary>
	public int iIndex;

	/// <summary>공격방향</summary>
	public e_Direction eDirection;

	/// <summary>타입</summary>
	public e_Type eType;

	/// <summary>파괴</summary>
	public e_Destroy eDestroy;

	/// <summary>모델No: the missile's prefab.</summary>
	public string strModel;

	/// <summary>모델Size</summary>
	public float fModelSize;

	/// <summary>개수: missiles per shot, at least 1.</summary>
	public byte byCount;

	/// <summary>간격딜레이: delay between the missiles of one shot.</summary>
	public float fIntervalDelay;

	/// <summary>간격x/y/z: offset between the missiles of one shot.</summary>
	public Vector3 v3Interval;

	/// <summary>공격력계수: attack multiplier.</summary>
	public float fAttackFactor;

	/// <summary>타격범위m: hit radius.</summary>
	public float fHitRange;

	/// <summary>오차범위: spread.</summary>
	public float fSpread;

	/// <summary>투사체속도s</summary>
	public float fSpeedSec;

	/// <summary>투사체속도m_s: speed in metres per second.</summary>
	public float fSpeed;

	/// <summary>투사체타격시간</summary>
	public float fHitTime;

	/// <summary>Degree</summary>
	public float fDegree;

	/// <summary>Delta</summary>
	public float fDelta;

	/// <summary>Force</summary>
	public float fForce;

	/// <summary>rotationX/Y/Z</summary>
	public Vector3 v3Rotation;

	/// <summary>이펙트이름: the hit effect.</summary>
	public string strHitEffect;

	/// <summary>이펙트Size: the hit effect's scale, 1 when the column is 0 or missing.</summary>
	public float fHitEffectSize;

	/// <summary>발사사운드: launch sound.</summary>
	public string strLaunchSound;

	/// <summary>폭발사운드: explosion sound.</summary>
	public string strExplosionSound;
}
