/// <summary>
/// One reward sent by mail: what it is and how much.
/// </summary>
public struct stMailReward
{
	public stGachaElement.e_GachaRewardType m_type;

	public int m_iValue;
}
