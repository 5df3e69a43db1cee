/*
 * Holds the local player's state: currencies, progress, PvP figures, the item inventory, cleared
 * maps, and many values the server reports. Items is the core. The add, remove and edit methods
 * change it; equipping toggles each item's m_bEquip and records accessory IDs; and equip changes
 * call ResetStatsPoint, which rebuilds the main player's combat stats from level, equipped items
 * and consumables. The map methods combine ClearMapInfos with the map control's table to find the
 * furthest reachable map and its chapter. Players must hold at least one entry before
 * GetMainPlayer or ResetStatsPoint run.
 */
using System;
using System.Collections.Generic;

public class CUserInfo
{
	public enum E_EDIT_TYPE
	{
		EDIT_TYPE_ADD,
		EDIT_TYPE_EDIT,
		EDIT_TYPE_REMOVE
	}

	public string Name = "이름없음";

	public int Exp;

	public byte Grade;

	public string Comment = string.Empty;

	public int Cash;

	public int Gold;

	/// <summary>
	/// AdminReset later restores Energy to 5 and Rating to 1500, but it puts Step at 0 rather than
	/// this starting 1.
	/// </summary>
	public int Step = 1;

	public int Energy = 5;

	public int Point;

	public int Score;

	public float ScoreRate;

	public int KillCount;

	public int PlayCount;

	public short TutorialStep;

	public List<CItem> Items = new List<CItem>();

	public List<int> ConsumeItemIds = new List<int>();

	public List<CPlayerInfo> Players = new List<CPlayerInfo>();

	public List<CLotteryItem> LotteryItems = new List<CLotteryItem>();

	public long UserNo;

	public short AvatarId;

	public int ProfileId;

	public bool IsVip;

	public int LoginDays;

	public long LastLoginTime;

	public DateTime CreateDate;

	public byte SlotCount = 1;

	public bool IsNewUser = true;

	public CTeamInfo Team = new CTeamInfo();

	public bool IsGuest;

	public bool IsLogin;

	public int Rank;

	public int FriendRank;

	public int WinCount;

	public int Rating = 1500;

	public int LoseCount;

	public int StreakCount;

	public int PvpPoint;

	public byte League;

	public bool IsTutorialDone;

	public bool IsClearMapLoaded;

	public bool IsReviewed;

	public bool IsPurchased;

	public string ReferrerCode = string.Empty;

	public bool IsPushOn;

	public bool IsSoundOn;

	public bool IsRewardReceived;

	public byte Language;

	public long EquipNecklaceId;

	public long EquipRingId;

	public long EquipEarringId;

	public bool IsBlocked;

	public float BonusHp;

	public float BonusAttack;

	public int DailyCount;

	public int WeeklyCount;

	public DateTime LastRewardDate;

	public long ServerTime;

	public int Version;

	public Dictionary<int, stClearMapInfo> ClearMapInfos = new Dictionary<int, stClearMapInfo>();

	public Dictionary<long, CPVPUser> Friends = new Dictionary<long, CPVPUser>();

	public Dictionary<long, CPVPUser> PvpUsers = new Dictionary<long, CPVPUser>();

	public List<CPVPRecord> PvpRecords = new List<CPVPRecord>();

	public byte RetryCount = 3;

	public DateTime LastSyncTime = DateTime.Now;

	public DateTime LastPlayTime = DateTime.Now;

	/// <summary>
	/// The second paid currency and the crystals, as the mail reward reply reports them.
	/// </summary>
	public int Cash2;

	public int Crystal;

	/// <summary>
	/// After this, Items is null, so any inventory method throws until Items is assigned a new
	/// list.
	/// </summary>
	public void OnDestroy()
	{
		ClearItem();
		Items = null;
	}

	public void ClearItem()
	{
		Items.Clear();
	}

	/// <summary>
	/// Removes every equipped entry and every null entry. EquipNecklaceId, EquipRingId and
	/// EquipEarringId are left as they were.
	/// </summary>
	public void ClearEquipItem()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i] == null || Items[i].m_bEquip)
			{
				list.Add(i);
			}
		}
		// Indices are removed from highest to lowest so earlier removals don't shift the ones
		// still pending. For example, with [1, 3], index 3 goes first, then index 1.
		list.Reverse();
		foreach (int item in list)
		{
			Items.RemoveAt(item);
		}
		list.Clear();
	}

	/// <summary>
	/// Same collect-then-remove-backwards pattern as ClearEquipItem, but it matches on part; null
	/// entries are removed too.
	/// </summary>
	public void ClearPartItem(CItemInfo.e_Part part)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i] == null || Items[i].Part == part)
			{
				list.Add(i);
			}
		}
		list.Reverse();
		foreach (int item in list)
		{
			Items.RemoveAt(item);
		}
		list.Clear();
	}

	/// <summary>
	/// Sums the stack counts of all entries with this code, skipping nulls. Two stacks of 3 and 2
	/// give 5, and no match gives 0.
	/// </summary>
	public int GetItemCount(int itemId)
	{
		CItem cItem = null;
		int num = 0;
		for (int i = 0; i < Items.Count; i++)
		{
			cItem = Items[i];
			if (cItem != null && cItem.Code == itemId)
			{
				num += cItem.Count;
			}
		}
		return num;
	}

	/// <summary>
	/// Only time-period items are considered. The one with the latest END_DATE wins, an equal date
	/// keeps the earlier entry, and the result is null when none match.
	/// </summary>
	public CItem FindLastEndTimeItem(int itemId)
	{
		CItem cItem = null;
		CItem cItem2 = null;
		for (int i = 0; i < Items.Count; i++)
		{
			cItem2 = Items[i];
			if (cItem2 != null && cItem2.Code == itemId && cItem2.Info.periodType == CItemInfo.E_PERIOD_TYPE.PERIOD_TYPE_TIME && (cItem == null || cItem.END_DATE < cItem2.END_DATE))
			{
				cItem = cItem2;
			}
		}
		return cItem;
	}

	/// <summary>
	/// Drops time-period items whose END_DATE has passed, comparing against local DateTime.Now.
	/// Null entries and items of other period types are kept.
	/// </summary>
	public void UpdateEndTimeItem()
	{
		CItem cItem = null;
		int num = 0;
		while (num < Items.Count)
		{
			cItem = Items[num];
			if (cItem != null)
			{
				if (cItem.Info.periodType == CItemInfo.E_PERIOD_TYPE.PERIOD_TYPE_TIME)
				{
					if (cItem.END_DATE < DateTime.Now)
					{
						// RemoveItem deletes the first entry with this ID, which shifts later
						// items down one slot, so num is not advanced on this path.
						RemoveItem(cItem.ID);
					}
					else
					{
						num++;
					}
				}
				else
				{
					num++;
				}
			}
			else
			{
				num++;
			}
		}
	}

	/// <summary>
	/// The add branch of EditItem ends at the final return false, so this returns false even after
	/// appending. Duplicates are not checked.
	/// </summary>
	public bool AddItem(CItem item)
	{
		return EditItem(E_EDIT_TYPE.EDIT_TYPE_ADD, 0L, 0, item);
	}

	public bool RemoveItem(long uniqueId)
	{
		return EditItem(E_EDIT_TYPE.EDIT_TYPE_REMOVE, uniqueId, 0, null);
	}

	/// <summary>
	/// This overload passes no unique ID and no item, so it only has an effect with EDIT_TYPE_EDIT.
	/// With add, the null item makes it do nothing.
	/// </summary>
	public bool EditItem(E_EDIT_TYPE editType, int itemId)
	{
		return EditItem(editType, 0L, itemId, null);
	}

	/// <summary>
	/// Add appends a non-null item. Edit takes one unit from the first stack with matching code.
	/// Remove deletes the first entry with matching unique ID. Edit and remove return true when
	/// they find a match; everything else returns false.
	/// </summary>
	public bool EditItem(E_EDIT_TYPE editType, long uniqueId, int itemId, CItem item)
	{
		switch (editType)
		{
		case E_EDIT_TYPE.EDIT_TYPE_ADD:
			if (item != null)
			{
				Items.Add(item);
				// An item added already equipped updates the matching accessory ID here. Weapon
				// and armor have no recorded ID.
				if (item.m_bEquip)
				{
					switch (item.Part)
					{
					case CItemInfo.e_Part.necklace:
						EquipNecklaceId = item.ID;
						break;
					case CItemInfo.e_Part.ring:
						EquipRingId = item.ID;
						break;
					case CItemInfo.e_Part.earring:
						EquipEarringId = item.ID;
						break;
					}
				}
			}
			break;
		case E_EDIT_TYPE.EDIT_TYPE_EDIT:
		{
			CItem cItem2 = null;
			for (int num2 = 0; num2 < Items.Count; num2++)
			{
				cItem2 = Items[num2];
				if (cItem2 != null && cItem2.Code == itemId)
				{
					// A stack of 1 drops to 0 and is removed from the list, while a stack of 3
					// becomes 2 and stays.
					cItem2.Count--;
					if (cItem2.Count <= 0)
					{
						Items.RemoveAt(num2);
						cItem2 = null;
						return true;
					}
					return true;
				}
			}
			break;
		}
		case E_EDIT_TYPE.EDIT_TYPE_REMOVE:
		{
			CItem cItem = null;
			for (int i = 0; i < Items.Count; i++)
			{
				cItem = Items[i];
				if (cItem != null && cItem.ID == uniqueId)
				{
					Items.RemoveAt(i);
					cItem = null;
					return true;
				}
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// These lookups read entries without a null check, so they expect Items to hold no null
	/// entries.
	/// </summary>
	public bool ExistItem(int itemId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Code == itemId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Overloads are picked by argument type: an int searches item codes and a long searches unique
	/// IDs, so a code stored in a long variable would be matched as an ID.
	/// </summary>
	public bool ExistItem(long uniqueId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].ID == uniqueId)
			{
				return true;
			}
		}
		return false;
	}

	public CItem GetItem(int itemId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Code == itemId)
			{
				return Items[i];
			}
		}
		return null;
	}

	public CItem GetItem(long uniqueId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].ID == uniqueId)
			{
				return Items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True when some other entry (different ID) has the same code and is at max level. For
	/// example, with ID 10 of code 5 selected, ID 11 of code 5 at max level makes this true. An
	/// unknown ID gives false.
	/// </summary>
	public bool ExistRarityUpSource(long uniqueId)
	{
		CItem item = GetItem(uniqueId);
		if (item == null)
		{
			return false;
		}
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].ID != item.ID && Items[i].Code == item.Code && Items[i].IsMaxLevel())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the item equipped, records its ID if it is an accessory, then unequips one other
	/// equipped item of the same part and rebuilds stats. An unknown ID returns without any change.
	/// </summary>
	public void EquipItem(long uniqueId)
	{
		CItem item = GetItem(uniqueId);
		if (item == null)
		{
			return;
		}
		item.m_bEquip = true;
		switch (item.Part)
		{
		case CItemInfo.e_Part.necklace:
			EquipNecklaceId = item.ID;
			break;
		case CItemInfo.e_Part.ring:
			EquipRingId = item.ID;
			break;
		case CItemInfo.e_Part.earring:
			EquipEarringId = item.ID;
			break;
		}
		// The loop stops after one match. It keeps at most one equipped item per part only if that
		// already held before this call.
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].ID != uniqueId && Items[i].Part == item.Part && Items[i].m_bEquip)
			{
				Items[i].m_bEquip = false;
				break;
			}
		}
		ResetStatsPoint();
	}

	/// <summary>
	/// Clears only the flag and recomputes stats. The stored accessory IDs keep pointing at this
	/// item.
	/// </summary>
	public void UnEquipItem(long uniqueId)
	{
		CItem item = GetItem(uniqueId);
		if (item == null)
		{
			return;
		}
		item.m_bEquip = false;
		ResetStatsPoint();
	}

	public bool IsEquipItem(long uniqueId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].ID == uniqueId && Items[i].m_bEquip)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsEquipItem(int itemId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Code == itemId && Items[i].m_bEquip)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rewrites the flag on every item: only the three given accessory IDs, each matched within its
	/// own part, end up equipped. All weapons, armor and other items become unequipped. The stored
	/// IDs are not updated and stats are not recomputed.
	/// </summary>
	public void EquipRuneSetting(long necklaceId, long ringId, long earringId)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if ((Items[i].Part == CItemInfo.e_Part.necklace && Items[i].ID == necklaceId) || (Items[i].Part == CItemInfo.e_Part.ring && Items[i].ID == ringId) || (Items[i].Part == CItemInfo.e_Part.earring && Items[i].ID == earringId))
			{
				Items[i].m_bEquip = true;
			}
			else
			{
				Items[i].m_bEquip = false;
			}
		}
	}

	/// <summary>
	/// Returns the first equipped item of the part, or null when none is equipped.
	/// </summary>
	public CItem GetItemParts(CItemInfo.e_Part part)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Part == part && Items[i].m_bEquip)
			{
				return Items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Checks each equipped item of the part in turn. The first one that is affordable and still
	/// has headroom returns true. An unaffordable one ends the check with false. An affordable one
	/// at its cap moves on to the next item.
	/// </summary>
	public bool CanUpgradeParts(CItemInfo.e_Part part)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Part != part || !Items[i].m_bEquip)
			{
				continue;
			}
			CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			CItemPrice itemPrice = cItemControl.GetItemPrice(Items[i].ENHANCE_PLUS, Items[i].ENHANCE, Items[i].LEVEL);
			// Up to ENHANCE_PLUS 6, either currency suffices, so the check fails only when both
			// cash and gold fall short. Above 6, cash alone decides.
			if (Items[i].ENHANCE_PLUS <= 6)
			{
				if (Cash < itemPrice.GetRarityUpCash(Items[i].Part) && Gold < itemPrice.GetRarityUpGold(Items[i].Part))
				{
					return false;
				}
			}
			else if (Cash < itemPrice.GetRarityUpCash(Items[i].Part))
			{
				return false;
			}
			// Below 12 there is still room to raise ENHANCE_PLUS. At 12 or more, ENHANCE must be
			// below the chapter. For example, ENHANCE 3 with chapter 4 gives true.
			if (Items[i].ENHANCE_PLUS < 12)
			{
				return true;
			}
			// The chapter is read from the client's GameUser, not from this instance.
			if (Items[i].ENHANCE < CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Matches by comparing the item ID, as a string, against every value in the global NewItems
	/// dictionary. The cost grows with items of the part times the number of new entries.
	/// </summary>
	public bool ExistNewItem(CItemInfo.e_Part part)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Part != part)
			{
				continue;
			}
			foreach (int key in CSingleton<CGlobalUI>.Instance.NewItems.Keys)
			{
				if (Items[i].ID.ToString().Equals(CSingleton<CGlobalUI>.Instance.NewItems[key]))
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<CItem> GetItemList(int itemId)
	{
		List<CItem> list = new List<CItem>();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Code == itemId)
			{
				list.Add(Items[i]);
			}
		}
		return list;
	}

	public List<CItem> GetItemListParts(CItemInfo.e_Part part)
	{
		List<CItem> list = new List<CItem>();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Part == part)
			{
				list.Add(Items[i]);
			}
		}
		return list;
	}

	public short GetItemListPartsCount(CItemInfo.e_Part part)
	{
		short num = 0;
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Part == part)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// The index only advances when the current item is kept, because RemoveAt shifts the next item
	/// into the same slot.
	/// </summary>
	public void RemoveItemListParts(CItemInfo.e_Part part)
	{
		int num = 0;
		while (num < Items.Count)
		{
			if (Items[num].Part == part)
			{
				Items.RemoveAt(num);
			}
			else
			{
				num++;
			}
		}
	}

	/// <summary>
	/// Uses this player's own inventory and consumable list.
	/// </summary>
	public bool ResetStatsPoint()
	{
		return ResetStatsPoint(Items, ConsumeItemIds);
	}

	/// <summary>
	/// Rebuilds the main player's stats from scratch. Base HP, shield and attack come from the
	/// level for Exp, with current HP refilled to max. Equipped items then add weapon attack and
	/// aim, armor defence and all option bonuses. After that, aim-speed and HP bonuses are applied,
	/// and consumables scale attack and defence last. BonusHp and BonusAttack are only zeroed here.
	/// </summary>
	public bool ResetStatsPoint(List<CItem> items, List<int> consumeItemIds)
	{
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CPlayerInfo mainPlayer = GetMainPlayer();
		int num = cUnitControl.ExpToLevel(Exp);
		BonusHp = 0f;
		BonusAttack = 0f;
		mainPlayer.CUR_HP = (mainPlayer.MaxHP = cUnitControl.GetHP(num));
		mainPlayer.DEF = cUnitControl.GetShield(num);
		mainPlayer.ATK = cUnitControl.GetAttack(num);
		mainPlayer.fAimSpread = CPlayerInfo.MAX_AIM_SPREAD;
		mainPlayer.m_fExpRate = 1.3f;
		mainPlayer.m_fOldLauncingTime = 0f;
		mainPlayer.HP_R = 0f;
		mainPlayer.m_bHit = false;
		mainPlayer.m_bDie = false;
		mainPlayer.m_iBDShield = 0;
		mainPlayer.m_iBDShieldHit = 0;
		mainPlayer.m_fUnbeatableTime = 0f;
		mainPlayer.m_UseSkillIndex = 255;
		mainPlayer.m_fDamageUp = 0f;
		mainPlayer.m_fDamageDown = 0f;
		mainPlayer.m_fAimSpeedUp = 0f;
		mainPlayer.m_fCriticalDamage = 0f;
		mainPlayer.m_fCritChance = 0f;
		mainPlayer.m_fHpUp = 0f;
		mainPlayer.m_EarringAdd = 0f;
		mainPlayer.m_RingAdd = 0f;
		mainPlayer.m_NecklaceAdd = 0f;
		mainPlayer.m_iNecklaceArrow = 0;
		mainPlayer.m_iRingArrow = 0;
		mainPlayer.m_iEarringArrow = 0;
		mainPlayer.m_fReserveValue = 0f;
		mainPlayer.cxk = 0f;
		// Sorts the passed list in place by Grid, so calling this reorders Items itself. List.Sort
		// is not stable, so entries with equal Grid may swap. A later equipped weapon overrides an
		// earlier one's aim spread.
		items.Sort((CItem left, CItem right) => left.Grid - right.Grid);
		for (int i = 0; i < items.Count; i++)
		{
			if (!items[i].m_bEquip)
			{
				continue;
			}
			switch (items[i].Part)
			{
			case CItemInfo.e_Part.weapon:
				mainPlayer.fAimSpread = items[i].AimSpeed();
				mainPlayer.ATK += items[i].Attack();
				break;
			case CItemInfo.e_Part.armor:
				mainPlayer.DEF += items[i].Deffence();
				break;
			}
			foreach (CItemControl.stOption item in items[i].OPTION)
			{
				ApplyCharAddOptionValue(item.eOption, item.fValue, items[i].Part);
			}
		}
		// The aim-speed bonus is a percentage of one spread unit. A total of 20 lowers the spread
		// by 0.2, and the result is clamped at MIN_AIM_SPREAD.
		mainPlayer.fAimSpread -= mainPlayer.m_fAimSpeedUp / 100f;
		if (mainPlayer.fAimSpread < CPlayerInfo.MIN_AIM_SPREAD)
		{
			mainPlayer.fAimSpread = CPlayerInfo.MIN_AIM_SPREAD;
		}
		mainPlayer.MaxHP += mainPlayer.m_fHpUp;
		mainPlayer.CUR_HP += mainPlayer.m_fHpUp;
		// Consumables run after all flat additions, so their percentages scale the summed values.
		// For example, ATK 100 plus item attack 50 with char_damage_up 10 gives 165.
		if (consumeItemIds.Count > 0)
		{
			CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			Dictionary<int, CItemInfo> dictionary = cItemControl.p_ddItemList[CItemInfo.e_Part.consume];
			CItemInfo cItemInfo = null;
			for (int j = 0; j < consumeItemIds.Count; j++)
			{
				// Every consumable ID must exist in the consume table. The dictionary indexer
				// throws KeyNotFoundException for a missing key before the null check is reached.
				cItemInfo = dictionary[consumeItemIds[j]];
				if (cItemInfo != null)
				{
					ApplyCharOptionValue(cItemInfo.itemOptionType, cItemInfo.itemOptionValue);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Adds option values to running totals. skill_damage_up goes to the total of the accessory
	/// part that carries it and is ignored on other parts. Options not listed here are ignored.
	/// </summary>
	private void ApplyCharAddOptionValue(eItemOption option, float value, CItemInfo.e_Part part)
	{
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CPlayerInfo mainPlayer = GetMainPlayer();
		switch (option)
		{
		case eItemOption.damage_up:
			mainPlayer.m_fDamageUp += value;
			break;
		case eItemOption.damage_down:
			mainPlayer.m_fDamageDown += value;
			break;
		case eItemOption.aim_speed:
			mainPlayer.m_fAimSpeedUp += value;
			break;
		case eItemOption.critical_damage:
			mainPlayer.m_fCriticalDamage += value;
			break;
		case eItemOption.critical_rate:
			mainPlayer.m_fCritChance += value;
			break;
		case eItemOption.hp_up:
			mainPlayer.m_fHpUp += value;
			break;
		case eItemOption.skill_damage_up:
			switch (part)
			{
			case CItemInfo.e_Part.earring:
				mainPlayer.m_EarringAdd += value;
				break;
			case CItemInfo.e_Part.ring:
				mainPlayer.m_RingAdd += value;
				break;
			case CItemInfo.e_Part.necklace:
				mainPlayer.m_NecklaceAdd += value;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Consumable options: extra arrows per accessory, or percentage scaling of attack and defence.
	/// Other option types are ignored.
	/// </summary>
	private void ApplyCharOptionValue(CItemInfo.e_OptionType optionType, float value)
	{
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CPlayerInfo mainPlayer = GetMainPlayer();
		switch (optionType)
		{
		case CItemInfo.e_OptionType.amulet_extra_arrow:
			// Rounds half up for positive values: 1.5 gives 2 arrows and 1.4 gives 1.
			mainPlayer.m_iNecklaceArrow += (int)(value + 0.5f);
			break;
		case CItemInfo.e_OptionType.ring_extra_arrow:
			mainPlayer.m_iRingArrow += (int)(value + 0.5f);
			break;
		case CItemInfo.e_OptionType.earring_extra_arrow:
			mainPlayer.m_iEarringArrow += (int)(value + 0.5f);
			break;
		case CItemInfo.e_OptionType.char_damage_up:
			// A value of 10 multiplies ATK by 1.1, and a negative value scales it down.
			mainPlayer.ATK *= (100f + value) / 100f;
			break;
		case CItemInfo.e_OptionType.char_armor_up:
			mainPlayer.DEF *= (100f + value) / 100f;
			break;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException when Players is empty.
	/// </summary>
	public CPlayerInfo GetMainPlayer()
	{
		return Players[0];
	}

	/// <summary>
	/// An index at or past the end gives null. A negative index still throws.
	/// </summary>
	public CPlayerInfo GetPlayer(int index)
	{
		if (index < Players.Count)
		{
			return Players[index];
		}
		return null;
	}

	/// <summary>
	/// Resets progress, currencies and PvP figures, prunes the inventory, clears the global
	/// new-item marks, chapter and mail, calls the file control's SaveFile, and then repoints the
	/// remaining equipped items at base item infos.
	/// </summary>
	public void AdminReset()
	{
		Exp = 0;
		Cash = 0;
		Gold = 0;
		Energy = 5;
		Point = 0;
		Grade = 0;
		PlayCount = 0;
		TutorialStep = 0;
		Step = 0;
		WinCount = 0;
		Rating = 1500;
		LoseCount = 0;
		StreakCount = 0;
		PvpPoint = 0;
		IsReviewed = false;
		IsRewardReceived = false;
		ReferrerCode = string.Empty;
		IsPurchased = false;
		CItem cItem = null;
		int i = 0;
		while (i < Items.Count)
		{
			cItem = Items[i];
			if (cItem != null)
			{
				// Kept entries are nulls, equipped items with codes 1 to 199999, and any item
				// whose code is exactly 200000, since none of the conditions match it.
				if (cItem.Code > 200000 || cItem.Code == 0 || (cItem.Code < 200000 && !cItem.m_bEquip))
				{
					Items.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			else
			{
				i++;
			}
		}
		CSingleton<CGlobalUI>.Instance.NewItems.Clear();
		CSingleton<CGlobalUI>.Instance.iChapter = 0;
		CFileControl cFileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		cFileControl.SaveFile();
		CMailControl cMailControl = (CMailControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAIL_CONTROL);
		cMailControl.Clear();
		CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		// Equipped items below 100000 get info 1, and those between 100000 and 200000 get info
		// 100001. Code 100000 matches neither test and keeps its info.
		for (int j = 0; j < Items.Count; j++)
		{
			cItem = Items[j];
			if (cItem != null)
			{
				if (cItem.Code < 100000 && cItem.m_bEquip)
				{
					cItem.Info = cItemControl.GetItemInfo(1);
				}
				if (cItem.Code > 100000 && cItem.m_bEquip && cItem.Code < 200000)
				{
					cItem.Info = cItemControl.GetItemInfo(100001);
				}
			}
		}
	}

	/// <summary>
	/// Parts whose enum value is 4 or less count as inventory parts.
	/// </summary>
	public bool IsInventoryPart(CItemInfo.e_Part part)
	{
		return (int)part <= 4;
	}

	public bool IsFullInventory()
	{
		return false;
	}

	/// <summary>
	/// Passing 0 means "use this player's Exp", so the level for exactly 0 exp can't be asked for
	/// while Exp is nonzero.
	/// </summary>
	public int GetLevel(int exp = 0)
	{
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		if (exp == 0)
		{
			return cUnitControl.ExpToLevel(Exp);
		}
		return cUnitControl.ExpToLevel(exp);
	}

	public CUnitControl.e_Rank GetClearMapRank(int mapId)
	{
		if (ClearMapInfos.ContainsKey(mapId))
		{
			return ClearMapInfos[mapId].m_eRank;
		}
		return CUnitControl.e_Rank.Base;
	}

	/// <summary>
	/// Returns the zone number of the furthest reachable map, or 1 when no map qualifies.
	/// </summary>
	public int GetPlayerChapter()
	{
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
		int playerLocation = GetPlayerLocation();
		if (playerLocation > 0)
		{
			return cMapControl.GetMapInfo(playerLocation).us_ZoneNum;
		}
		return 1;
	}

	public int GetPlayerLocation()
	{
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
		int result = 0;
		int num = 0;
		int num2 = 0;
		// Picks the map with the highest chapter, then the highest stage within it. Skips maps
		// that are not of the normal type, and maps whose prerequisite is set but not cleared.
		// Returns 0 if none qualify.
		foreach (int key in cMapControl.Dic_MapInfo.Keys)
		{
			// A candidate must beat both the stored zone and stage. With zone 2 stage 5 kept, zone
			// 2 stage 6 replaces it, zone 2 stage 5 doesn't, and zone 3 stage 1 does. A
			// prerequisite counts as cleared only if ClearMapInfos holds it with m_bFail false.
			if (cMapControl.Dic_MapInfo[key].en_MapType != 0 || cMapControl.Dic_MapInfo[key].us_ZoneNum < num || (cMapControl.Dic_MapInfo[key].us_ZoneNum == num && cMapControl.Dic_MapInfo[key].us_StageNum <= num2) || (cMapControl.Dic_MapInfo[key].i_IdxCondition != 0 && (!ClearMapInfos.ContainsKey(cMapControl.Dic_MapInfo[key].i_IdxCondition) || ClearMapInfos[cMapControl.Dic_MapInfo[key].i_IdxCondition].m_bFail)))
			{
				continue;
			}
			result = cMapControl.Dic_MapInfo[key].i_MapIdx;
			num = cMapControl.Dic_MapInfo[key].us_ZoneNum;
			num2 = cMapControl.Dic_MapInfo[key].us_StageNum;
		}
		return result;
	}

	public int GetClearMapReward(int mapId)
	{
		if (ClearMapInfos.ContainsKey(mapId))
		{
			return ClearMapInfos[mapId].m_iClearMapReward;
		}
		return 0;
	}

	/// <summary>
	/// Inserts or overwrites the entry for the map index, so it never throws on a repeat.
	/// </summary>
	public void UpdateClearMapInfo(stClearMapInfo info)
	{
		if (ClearMapInfos.ContainsKey(info.m_iMapIdx))
		{
			ClearMapInfos[info.m_iMapIdx] = info;
		}
		else
		{
			AddClearMapInfo(info);
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if the map index is already present;
	/// UpdateClearMapInfo avoids that.
	/// </summary>
	public void AddClearMapInfo(stClearMapInfo info)
	{
		ClearMapInfos.Add(info.m_iMapIdx, info);
	}

	public void ResetClearMapInfo()
	{
		IsClearMapLoaded = false;
		ClearMapInfos.Clear();
	}

	/// <summary>Life cap the server sent with the game start; the mission screen copies it into max_life.</summary>
	public int now_max_life;

	public int max_life;

	/// <summary>Key of the running play, sent by the server with the game start.</summary>
	public string play_key = string.Empty;

	/// <summary>Seconds already counted toward the next life when play_server_tick was taken.</summary>
	public int play_time;

	/// <summary>Local clock (CClock.ProcessTime) when play_time arrived.</summary>
	public long play_server_tick;

	/// <summary>Last pve map entered; the mission screen scrolls back to it.</summary>
	public int party_dungeon_server_dbid;

	/// <summary>Shows the PvP button on the mission screen.</summary>
	public bool EnablePVP;

	/// <summary>
	/// When the lottery board may next be shuffled for free (the server's ticking time added to
	/// the client clock). m_bNeedUpdateRoulette asks the reward screen to redraw the board.
	/// </summary>
	public DateTime m_dtNextRouletteTime;

	public bool m_bNeedUpdateRoulette;

	/// <summary>
	/// Level last shown by the inventory header, and the current level.
	/// </summary>
	public int m_iLastLevel;

	public int m_iCurrentLevel;

	/// <summary>
	/// Pose of the preview model; 0 plays the select animation once the model has loaded.
	/// </summary>
	public int m_iAnimState;

	/// <summary>
	/// Values the result and reward replies report: the character played, PvP draws, stage keys,
	/// skill points and item gold.
	/// </summary>
	public int m_iCharacterId;

	public int m_iMatchDraw;

	public int m_iKeyCount;

	public byte m_ucSkillPoint;

	public int m_iItemGold;

	/// <summary>Key the PVP room reply (GS_C_PVP_CREATE_ROOM) hands out; the PVP login sends it back.</summary>
	public long m_lPvpAuthKey;

	/// <summary>
	/// Lobby entry values (GS_C_MAIN_ENTER): times the lobby was entered, the stamina cap, the
	/// exp mark and the one the lobby last drew, present points, guild, and the local clock
	/// (CClock.ProcessTime) when the entry arrived.
	/// </summary>
	public int iEnterCount;

	public int iMaxStamina;

	public int iExpStamp;

	public int iPrevExpStamp;

	public int iPresentPoint;

	public string szGuildName = string.Empty;

	public int iGuildIndex;

	public long tEnterTime;

	/// <summary>
	/// Boss raid: the boss, whether a raid runs and until when, and the stage the lobby opens
	/// while it runs.
	/// </summary>
	public int iBossIndex;

	public bool bBossRaid;

	public DateTime tBossRaidEndTime;

	public int iBossRaidStage;

	/// <summary>True once the lobby egg hatched into the pet dragon.</summary>
	public bool bEggOpened;

	public bool bEventFlag1;

	public bool bEventFlag2;

	public int iHeart;

	/// <summary>PvP team name and grade, and whether the player accepts battle invites.</summary>
	public string szPvpTeam = string.Empty;

	public int iPvpGrade;

	public bool bBattleInvite;

	/// <summary>Honor, the third currency (shop prices in honor, the lobby's honor_count).</summary>
	public int HONOR;
	/// <summary>
	/// PvP list values of a rival (GS_C_PVP_USER_LIST): country code (the own one comes with the
	/// list), emblem pattern, group and its size, friend mark and HP.
	/// </summary>
	public byte Country;

	public string Pattern = string.Empty;

	public int GroupIndex;

	public int GroupCount;

	public int IsFriend;

	public int Hp;

	/// <summary>True once the tutorial-clear share reward was taken.</summary>
	public bool IsTutorialShared;

	/// <summary>
	/// Values GS_C_SHOP_ITEM reports with a bought item: keep and plus counts, whether the item
	/// is new, and the shop's time stamp.
	/// </summary>
	public byte ShopKeep;

	public byte ShopPlus;

	public bool IsNewShopItem;

	public DateTime ShopItemTime;

	/// <summary>
	/// Profile fields a bot user is filled with (CUnitControl.CreateBotUser): server id, title,
	/// remaining exp/gold booster time, honor and rank points, guild, user state and battle level.
	/// </summary>
	public string strSID = string.Empty;

	public int iTitleID;

	public int iExpBoosterRemained;

	public int iGoldBoosterRemained;

	public int iHonorPoint;

	public int iRankPoint;

	public string strGuildName = string.Empty;

	public byte _byUserState;

	public int iBattleLevel = 1;
}
