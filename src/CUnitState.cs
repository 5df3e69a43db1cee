/// <summary>
/// Per-game state of a user unit: revives left (int.MaxValue when the map sets no limit) and the
/// bonus skill levels added to its default average gun, wave gun and utility item.
/// </summary>
public class CUnitState
{
	public int nUserRevive;

	public int m_nPlusAverageGunLevel;

	public int m_nPlusWaveGunLevel;

	public int m_nPlusUtillLevel;
}
