/// <summary>
/// One material drop of a cleared map: the reward, its count range and its weight.
/// </summary>
public struct stMaterialPercent
{
	public int m_dwRewardIndex;

	public byte m_byMin;

	public byte m_byMax;

	public int m_iPercent;
}
