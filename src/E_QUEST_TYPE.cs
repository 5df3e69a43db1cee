/// <summary>
/// What a quest counts; the quest table's type column is read as an int and cast, so the order
/// sets the numbers.
/// </summary>
public enum E_QUEST_TYPE
{
	none = 0,
	pvp_win,
	character_levelup,
	hunt_monster,
	mission_score,
	mission_clear,
	mission_useitem,
	chapter_clear,
	weapon_rarityup,
	armor_rarityup,
	necklace_rarityup,
	ring_rarityup,
	earring_rarityup,
	weapon_rarityup_failed,
	armor_rarityup_failed,
	necklace_rarityup_failed,
	ring_rarityup_failed,
	earring_rarityup_failed,
	rarityup_success,
	weapon_levelup,
	armor_levelup,
	necklace_levelup,
	ring_levelup,
	earring_levelup,
	buy_cash
}
