/// <summary>
/// What a mail or lottery slot gives, as the server sends it.
/// </summary>
public enum eContentType
{
	life = 0,
	gold,
	cash,
	weapon,
	armor,
	skill,
	weapon_costume,
	armor_costume,
	pet
}
