using System.Collections.Generic;

/// <summary>
/// The material drops of one cleared map, filled by CShopControl and keyed by m_iMapIndex.
/// m_lslistData holds the drops with their weights out of m_fTotal.
/// </summary>
public struct stClearMaterial
{
	public int m_iMapIndex;

	public string m_strMapName;

	public float m_fTotal;

	public List<stMaterialPercent> m_lslistData;
}
