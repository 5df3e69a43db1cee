/// <summary>
/// Tuning values that raise the higher-grade result rate when crafting from same-grade gear.
/// </summary>
public class cCraftProbability
{
	public byte grade2Count; // 희귀 장비로만 제작된 장비 개수 재료로 장비제작시 희귀장비 제작 확률 보정, 0 ~ 6, 6.0 영웅 장비제작 : 1.0 각각의 희귀장비
	/// <summary>
	/// The value is in tenths of a percent: 100 gives 10.0 %. As a byte it tops out at 255, which
	/// is 25.5 %.
	/// </summary>
	public byte grade2IncProbability; // 희귀 장비로만 제작된 장비 개수 재료로 장비제작시 희귀장비 제작 확률 보정, 100 이면 10.0 % 

	public byte grade3Count; // 영웅 장비로만 제작된 장비 개수 제료로 장비제작시 영웅장비 제작 확률 보정, 0 ~ 6, 6.0 영웅 장비제작 : 1.0 각각의 영웅장비
	/// <summary>
	/// Unlike grade2, this is already a percentage, so 10.0 means 10 %.
	/// </summary>
	public float grade3IncProbability; // 영웅 장비로만 제작된 장비 개수 재료로 장비제작시 영웅장비 제작 확률 보정, 0 ~ 100.0
}
