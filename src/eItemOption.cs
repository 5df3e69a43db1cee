/// <summary>
/// The kind of an item's added option, as the server packs it in the option id's upper 16 bits.
/// </summary>
public enum eItemOption
{
	damage_up = 0,
	damage_down,
	aim_speed,
	critical_damage,
	critical_rate,
	hp_up,
	skill_damage_up
}
