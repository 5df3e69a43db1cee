/// <summary>
/// 룰렛
/// </summary>
public class CLotteryOption
{
	public	eContentType	contentType;		//우선 타입
	public eItemOption itemOption;
	public int rateCount_0;
	public int rateCount_1;
	public int rateCount_2;
	public int rateCount_3;
	public int subRate;
	public int mainRare;
	public int rareCount;
	public int subRare;

	public int iLotteryType
	{
		get { return (int)contentType;}
		set { contentType = (eContentType)value; }
	}

	public int eItemOptionInt
	{
		get { return (int)itemOption; }
		set { itemOption = (eItemOption)value; }
	}

	public int p_iChapter;		// Chapter: table key
	public int p_iPickMean;
	public int p_iPickMin;
	public int p_iPickMax;
	public int p_iRate;
	public int p_iMean;
	public int p_iMin;
	public int p_iMax;

	// Range of the option value a lottery card can roll (min, max).
	public int m_iMinOption;
	public int m_iMaxOption;
};

/// <summary>
/// 확률표 정보
/// </summary>
public class CLotteryTypeRate
{
	public	eContentType	type;		//우선 타입
	public float rate;				// 기준 확률
	public int commonRate;			// 일반 등급 확률
	public int rareRate;            // 레어 등급 확률
	public int legendRate;          // 전설 등급 확률
	public int epicRate;            // 에픽등급 확률
	public int common_M;		// 보상 수량
	public int rare_M;
	public int legend_M;
	public int epic_M;

	public int iLotteryType
	{
		get { return (int)type;}
		set { type = (eContentType)value; }
	}

	protected int m_idxRateGroup;
	public int idxRateGroup
	{
		get { return m_idxRateGroup; }
		set { m_idxRateGroup = value; }
	}

	public int p_iChapter;		// Chapter: table key
	public float p_fRangeLv;	// RangeLevel
	public int p_iPickMean;
	public int p_iPickMin;
	public int p_iPickMax;
	public int p_iMean;
	public int p_iMin;
	public int p_iMax;
	public int p_iPriceCash;
};

/// <summary>
/// 첫 룰렛베팅에서 선택된 당첨 아이템
/// </summary>
public class CLotteryItem
{
	public int quantity;
	public eContentType				type;
	/// <summary>
	/// Holds a boxed int for life, gold and cash, or a CItem for equipment, skill, costume and pet
	/// types. Set type before the value, because both setters check it.
	/// </summary>
	public object contentValue = null;		// index(int), CItem, gold, cash

	public CItem itemInfo
	{
		get
		{
			switch (type)
			{
				case eContentType.weapon:
				case eContentType.armor:
				case eContentType.skill:
				case eContentType.weapon_costume:
				case eContentType.armor_costume:
				case eContentType.pet:
					return (CItem)contentValue;
				default:
					return null;
			}
		}
		// For any type not listed, the assignment is silently ignored.
		set
		{
			switch (type)
			{
				case eContentType.weapon:
				case eContentType.armor:
				case eContentType.skill:
				case eContentType.weapon_costume:
				case eContentType.armor_costume:
				case eContentType.pet:
					contentValue = value;
					break;
			}
		}
	}


	public int nonItemValue
	{
		get 
		{
			if (contentValue == null)
				return 0;
			switch (type)
			{
				case eContentType.life:
				case eContentType.gold:
				case eContentType.cash:
					// Unboxing needs the stored object to be an int. Any other numeric type
					// throws.
					return (int)contentValue;
				default:
					return 0;
			}
		}
		set
		{
			switch (type)
			{
				case eContentType.life:
				case eContentType.gold:
				case eContentType.cash:
					contentValue = value;
					break;
			}
		}
	}

	public int iType
	{
		get { return (int)type; }
		set { type = (eContentType)value; }
	}

	/// <summary>
	/// 가격표 로비입장 아이템 카테고리 상수
	/// </summary>
	public static int S_ITEM_BUY_TABLE_LOBBY_JOIN
	{
		get { return 9; }
	}
	/// <summary>
	/// 가격표 로비입장 아이템 카테고리-무료 상수
	/// </summary>
	public static int S_ITEM_BUY_TABLE_FREE
	{
		get { return 8; }
	}

	// Sizes of the lottery option table: one row per content type, one slot per item option.
	public const int LOTTERY_TYPE_MAX = (int)eContentType.pet + 1;
	public const int LOTTERY_NUM_MAX = (int)eItemOption.skill_damage_up + 1;

	/// <summary>
	/// 1 once the card has been picked on the gacha board, 0 while it can still be picked.
	/// </summary>
	public int m_iPickState;
}

/// <summary>
/// 구매레벨
/// </summary>
public class CLotteryPrice
{
	public int		Rare_1;
	public int		Rare_2;
	public int		Rare_3;
	public int		Rare_0;
	public int		ChapterupGold;
	public int		ChapterupGem;
	public int		Chapterup;

	public int		iChapter;		// Chapter: table key
	public int		p_iCountGP;		// PickGoldCount
	public int		p_iGoldIP;		// PickGoldInc
	public int		p_iGoldP;		// PickGold
	public int		p_iCashR;		// ResetCash
	public int		p_iGoldR;		// ResetGold
	public int		p_iTimeR;		// ResetTime

	// Gold picks per chapter: picks allowed, base price, price added per pick, board reset price.
	public int		m_iGoldResult;
	public int		m_iGoldValue;
	public int		m_iGoldPlus;
	public int		m_iGoldReset;
}

/// <summary>
/// 가격
/// </summary>
public class CItemPrice
{
	public int		Progress;          // 강화
	public int		p_iCRarityRate;
	public int		LevelupGold;        // 레벨업
	public int		LevelupGem;      // 레벨업 소모 gem
	public int		ChapterupGem;    // 챕터업 소모 gem
	public int		ChapterupGold;       // 챕터업
	public int		Chapterup;
	public int		Rarelevelup;      // 레어레벨업
	public int		Sell;           // 판매
	public int		p_iGRarityRate;

	// 랜덤 박스 구매 가격
	public static float m_fWeaponBoxPriceMultiplier = 1.2f;
	public static float m_fArmorBoxPriceMultiplier = 1.0f;
	public static float m_fAccessoryBoxPriceMultiplier = 0.7f;

	/// <summary>
	/// Truncates after applying the multiplier, then adds 1. For 100: weapon gives 121, armor 101,
	/// an accessory 71. Other parts return the value unchanged.
	/// </summary>
	protected int CalcValue(CItemInfo.e_Part _partType, int _value)
	{
		switch (_partType)
		{
			case CItemInfo.e_Part.weapon:
				_value = (int)(_value * m_fWeaponBoxPriceMultiplier) + 1;
				break;
			case CItemInfo.e_Part.armor:
				_value = (int)(_value * m_fArmorBoxPriceMultiplier) + 1;
				break;
			case CItemInfo.e_Part.necklace:
			case CItemInfo.e_Part.ring:
			case CItemInfo.e_Part.earring:
				_value = (int)(_value * m_fAccessoryBoxPriceMultiplier) + 1;
				break;
		}

		return _value;
	}

	// 해당 아이템 정보를 획득하기 위한 필요 자원(빛)
	public int GetRarityUpGold(CItemInfo.e_Part _partType) { return CalcValue(_partType, LevelupGold); }

	// 해당 아이템 정보를 획득하기 위한 필요 자원(젬)
	public int GetRarityUpCash(CItemInfo.e_Part _partType) { return CalcValue(_partType, LevelupGem); }

	// 해당 아이템 정보(뽑기뽑기)를 획득하기 위한 필요 자원(젬)
	public int GetLotteryCash(CItemInfo.e_Part _partType) { return CalcValue(_partType, ChapterupGem); }

	// 챕터  업에 필요한 영혼석
	public int GetChapterupCash(CItemInfo.e_Part _partType) { return CalcValue(_partType, ChapterupGold); }

	// 각성에 필요한 진화석
	public int GetChapterup(CItemInfo.e_Part _partType) { return CalcValue(_partType, Chapterup); }

	// 레벨업에 필요한 돈 
	public int GetLevelup(CItemInfo.e_Part _partType) { return CalcValue(_partType, Rarelevelup); }

	// 판매에 찍히는 돈
	public int GetSell(CItemInfo.e_Part _partType) { return CalcValue(_partType, Sell); }

	/// <summary>
	/// Rarity-up success rates in hundredths of a percent, paid with gold or with odin (cash).
	/// </summary>
	public int		m_iRarity_gold;
	public int		m_iRarity_odin;
}
