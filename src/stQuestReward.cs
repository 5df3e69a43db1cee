/// <summary>
/// One reward of a quest: its kind and amount, filled by CQuestControl from the quest table.
/// </summary>
public struct stQuestReward
{
	public E_QUEST_REWARD Reward;

	public int RewardAmount;
}
