using System.Collections.Generic;

/// <summary>
/// The rewards of one PVP season for one reward type, filled by CShopControl and kept by season,
/// then by m_byType.
/// </summary>
public struct stPVPSeason
{
	public int m_iSeason;

	public byte m_byType;

	public List<stMailReward> m_liRewards;
}
