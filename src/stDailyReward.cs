/// <summary>
/// One day's login reward, filled by CDailyControl from the month lists and from the weekly
/// table's accumulated rewards.
/// </summary>
public struct stDailyReward
{
	public byte dayCount;

	public stGachaElement.e_GachaRewardType rewardType;

	public int grantValue;
}
