/// <summary>
/// The kind of a quest reward; set by CQuestControl from the column the reward stands in.
/// </summary>
public enum E_QUEST_REWARD
{
	gold = 0,
	cash,
	point,
	gacha_point,
	gacha_cash,
	costume_weapon,
	costume_armor,
	life
}
