using System.Collections.Generic;

/// <summary>
/// One row of the map's wave table, filled by CMapManager.LoadWaveTable and keyed by iIndex.
/// </summary>
public struct stWaveInfo
{
	/// <summary>
	/// How the wave's monsters pick their regen points (random_place, read as a byte).
	/// </summary>
	public enum e_RandomPlace
	{
		locked = 0,
		random,
		random_place
	}

	/// <summary>
	/// What happens to the wave's monsters when it repeats (remove_mon, read as a byte).
	/// </summary>
	public enum e_RemoveMonster
	{
		keep = 0,
		remove,
		dieAll
	}

	public int iIndex;

	public e_RandomPlace eRandomPlace;

	public byte byCount;

	public float fRegenDelay;

	public e_RemoveMonster eRemoveMonster;

	public ushort wWaveCount;

	public List<string> lstRegenKeys;

	public List<int> lstMID;
}
