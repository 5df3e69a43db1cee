/// <summary>
/// What a mail or lottery slot gives, as the server sends it.
/// The item kinds take the numbers CItemInfo.ContentTypeFromPartType gives (weapon 0, armor 1,
/// accessory 2, costumes 6 and 7, pet 8), since a card's number also picks its lottery option;
/// the currencies sit between them. The order of life, gold and cash within 3-5 is a guess.
/// </summary>
public enum eContentType
{
	weapon = 0,
	armor,
	skill,
	life,
	gold,
	cash,
	weapon_costume,
	armor_costume,
	pet
}
