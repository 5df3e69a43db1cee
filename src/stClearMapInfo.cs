using System;

/// <summary>
/// The player's result on one cleared map, kept by CUserInfo by m_iMapIdx. It is kept by value:
/// a changed copy goes back through CUserInfo.UpdateClearMapInfo.
/// </summary>
public struct stClearMapInfo
{
	public ushort m_ushCardSlot;

	public int m_iMapIdx;

	public ushort m_ushDifficult;

	public CUnitControl.e_Rank m_eRank;

	/// <summary>When the map's boss was beaten.</summary>
	public DateTime m_fClearTime;

	/// <summary>Set when the rank is C or better, which opens the next map.</summary>
	public bool m_bFail;

	/// <summary>The reward picks the clear left.</summary>
	public int m_iClearMapReward;

	/// <summary>The account the clear list entry was sent for.</summary>
	public long iAccounID;
	/// <summary>
	/// Score, clear count and best time (seconds) of the map, and whether the clear was perfect
	/// (a rank of C or better).
	/// </summary>
	public int iScore;

	public int iClearCount;

	public int iBestTime;

	public bool bPerfect;
}
