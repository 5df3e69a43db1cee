using System.Collections.Generic;

/// <summary>
/// One row of the weekly login reward table, filled by CDailyControl and keyed by listIndex: the
/// daily reward and the seven accumulated rewards in listNext (days 1 to 7).
/// </summary>
public struct stWeeklyReward
{
	public int listIndex;

	public stGachaElement.e_GachaRewardType dayRewardType;

	public int grantValue;

	public List<stDailyReward> listNext;
}
