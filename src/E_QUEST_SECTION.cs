/// <summary>
/// The quest group (the quest popup's tabs); read from the quest table as a byte.
/// </summary>
public enum E_QUEST_SECTION
{
	quest_basic = 0,
	quest_daily,
	quest_event,
	quest_weekly
}
