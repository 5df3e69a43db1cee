/*
 * Describes one gacha reward entry (its probability, item ID, tag weights and rune craft cost),
 * along with the reward and item-pack enums that mirror the protocol. The static helpers let
 * callers check whether a reward type is an equipment part and convert it to CItemInfo.e_Part.
 */
using System.Collections.Generic;

public struct stGachaElement
{
    public enum e_GachaItemType // protocol에 정의된 GachaItemType enum 과 맞춰야 한다.
    {
        itempack_all = 0,
        itempack_bow,
        itempack_armor
    }

	public enum e_GachaRewardType // protocol에 정의된 GachaRewardType enum 과 맞춰야 한다.
	{
		life = 0,
		/// <summary>
		/// Members after life take consecutive values, so inserting one shifts every later value
		/// and breaks the protocol match.
		/// </summary>
		expPercent,
		exp,
		coinPercent,   // 골드 보너스 10 % 가챠~
		coin,			// 골드 100000
		cash,			// 캐시 100개
		equipItem,
		rune,
		presentPoint,
		bluePrint,
        couponNormal,
        couponPremium,
        material,
        costumeWeapon,
        costumeArmor,
        weapon,
        armor,
        necklace,
        ring,
        earring,
		couponCustom,
    }
	
	public float probability;
	public int itemID;
	public Dictionary<string, float> tagList;
	
	public static bool IsPartType(stGachaElement.e_GachaRewardType type)
	{
		return type == e_GachaRewardType.weapon ||
		       type == e_GachaRewardType.armor ||
			   type == e_GachaRewardType.necklace ||
			   type == e_GachaRewardType.ring ||
			   type == e_GachaRewardType.earring;
	}
	
	public static CItemInfo.e_Part GetItemPart(stGachaElement.e_GachaRewardType type)
	{
		if(type == e_GachaRewardType.weapon)
			return CItemInfo.e_Part.weapon;
		else if(type == e_GachaRewardType.armor)
			return CItemInfo.e_Part.armor;
		else if(type == e_GachaRewardType.necklace)
			return CItemInfo.e_Part.necklace;
		else if(type == e_GachaRewardType.ring)
			return CItemInfo.e_Part.ring;
		else if(type == e_GachaRewardType.earring)
			return CItemInfo.e_Part.earring;
		
		// Every non-part type also yields weapon, so call IsPartType first to tell a real weapon
		// from this fallback.
		return CItemInfo.e_Part.weapon;
	}

	public int m_iCost;	// rune craft gold cost (룬합성비용골드)
}
