using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the map table, filled by CMapControl.LoadMapTable and keyed by i_MapIdx.
/// </summary>
public struct stMapInfo
{
	/// <summary>
	/// The map table's type column is read as a byte and cast, so the order sets the numbers:
	/// normal = 0, survival = 1, pvp = 2, then the three pve kinds.
	/// </summary>
	public enum e_Type
	{
		normal = 0,
		survival,
		pvp,
		pve_normal,
		pve_gauge,
		pve_cooltime
	}

	public int i_MapIdx;

	public string sz_Name;

	public ushort us_ZoneNum;

	public ushort us_StageNum;

	public int i_IdxCondition;

	public string szMapFile;

	public string szUISprite;

	public string sz_MapScene;

	public e_Type en_MapType;

	public byte by_Degree;

	public short s_MinLv;

	public byte by_ActivePower;

	public short s_ChgPointWin;

	public short s_ChgPointLose;

	public short s_NeedMinimumPoint;

	public float f_minimum_attackpower;

	public float f_minimum_defensepower;

	public byte by_reward_level;

	public int i_exp;

	public int i_gold;

	public int i_firstclear;

	public Vector3 v_Start;

	public Vector3 v_Start2;

	public float f_MoveL;

	public float f_MoveR;

	public int i_heart;

	public string szTarget;

	public string szInfo;

	public string szAdditionInfo;

	public string szBackSet;

	public string szObjectSet;

	public byte i_PVPMaxUser;

	public byte i_PVPTeamUser;

	public List<string> lstMonsterSprite;

	public List<string> lstBgm;

	/// <summary>
	/// Whether the stage shows the stick controls (the map table's UI column).
	/// </summary>
	public bool bStickMove;

	/// <summary>
	/// Revives each user gets, 0 meaning unlimited; no column of the map table fills it.
	/// </summary>
	public int m_nUserRevive;

	/// <summary>
	/// Last round of the map; a survival result shows the round reached out of this one.
	/// </summary>
	public int m_iEndRound;
}
