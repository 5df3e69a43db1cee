/// <summary>
/// 아이템 정보
/// </summary>
public class CItemInfo
{
	public	e_Part			partType;			// 아이템 파츠타입
	public	int				tableIndex;
	public	string			name;
	public	string			desc;
	public	string			resName;		//리소스명
	public	int				extraValue1;

	/// <summary>
	/// 구매가능 숍 타입
	/// </summary>
	public enum e_ShopType
	{
		none = 0,
		coin = 1,			//코인
		odin = 2			//오딘
	}

	public	e_ShopType	shopType;		// 구매가능 숍 tpye
	public int buyCost;
	public int canSell;
	public int minLevel;
	public int maxLevel;
	public int itemUseType;
	public e_OptionType itemOptionType;
	public float itemOptionValue;
	public int idxRarity;
	public int daysToExpire;
	public int extraValue2;

	public e_EventType		lableType;		// 이벤트 타입-[0 없음,1 특별,2 인기,3 신상,4 히든] //주의: 숨겨진 아이템엔 히든뿐만 아니라 currency 값도 사용
	public int currency;         //(0:coin(code-default), 1:paid_coin(default), 2:free game gold, 3:free odin gold, 4:locket(쥬얼리))

	public int sale;               //(0:원가,)
	public int sale_item;          //(product category 참조)
	public int sale_item_id;      //할인 대상 index
 
	public int storyIndex;		// 표시 주기로 사용 중

	/// <summary>
	///금일 판매 내용 시간 데이터
	/// </summary>
	public struct Period
	{
		public int	Pricetime;			// 판매 시간 계산
		public int	Salestime;			// 판매 가격 계산
		public int	Salestime_2;
	}

	public System.Collections.Generic.List<Period> m_lstPeriod = new System.Collections.Generic.List<Period>();
	public E_PERIOD_TYPE periodType;

	// 아이템 타입
	public enum e_EventType
	{
		none = 0,
		sale = 1,		// 할인
		popular = 2,	// 인기
		newitem = 3,	// 신상
		hidden = 4,
	}

    // 아이템 옵션 타입
    public enum e_OptionType
    {
        none = 0,
        amulet_extra_arrow = 1,
        ring_extra_arrow = 2,
        earring_extra_arrow = 3,
        char_damage_up = 4,
        char_armor_up = 5,
    }

    // 아이템 부위 타입
	public enum e_Part
	{
		weapon = 0,
		armor,
		necklace,
		ring,
		earring,
		accessory,
		consume,
		etc,
		material,
		costume_weapon,
		costume_armor,
		pet,
		max
	}

	// 펫과 같이 사용기간이 있는 아이템들의 사용기간 판단.
	// COUNT: 판매 횟수로 얼마동안 이용할수 있는지 정하는 방식: 
	// TIME: 구매 후 사용 단위 기간(일)으로 사용 시간 제한 방식
	// CASH: 
	// COUNT, TIME 으로 정할수 없음.
	public enum E_PERIOD_TYPE
	{
		PERIOD_TYPE_NONE = 0,
		PERIOD_TYPE_COUNT,
		PERIOD_TYPE_TIME,
		PERIOD_TYPE_CASH,
		PERIOD_TYPE_IMMEDIATELY		// 기간 설정 없는 즉발 아이템일 경우.
	}

	/// <summary>
	/// Rarity marks compared with m_iRarity. Up to GOLD a rarity-up can be paid with gold; from
	/// MAX_RARITY no rarity-up is offered.
	/// </summary>
	public enum e_Rarity
	{
		GOLD = 6,
		MAX_RARITY = 13
	}

	public	CItemInfo	Copy()
	{
		// A shallow copy, so the clone shares m_lstPeriod with the original.
		return (CItemInfo)MemberwiseClone();
	}

	/// <summary>
	/// 탈착 가능(무기/방어구/장신구) 여부
	/// </summary>
	public bool	IsPartType()
	{
		return partType == e_Part.weapon
			|| partType == e_Part.armor
			|| partType == e_Part.necklace
			|| partType == e_Part.ring
			|| partType == e_Part.earring;
	}

	/// <summary>
	/// 탈착 가능(무기/방어구/장신구) 여부
	/// </summary>
	static public bool IsPartType(e_Part _part)
	{
		return _part == e_Part.weapon
			|| _part == e_Part.armor
			|| _part == e_Part.necklace
			|| _part == e_Part.ring
			|| _part == e_Part.earring;
	}

	/// <summary>
	/// Unlisted parts (accessory, consume, etc, material, max) map to 9.
	/// </summary>
	public int ContentTypeFromPartType(e_Part _part)
	{
		int result = 9;
		switch (_part)
		{
			case e_Part.weapon:
				result = 0;
				break;
			case e_Part.armor:
				result = 1;
				break;
			case e_Part.necklace:
			case e_Part.ring:
			case e_Part.earring:
				result = 2;
				break;
			case e_Part.costume_weapon:
				result = 6;
				break;
			case e_Part.costume_armor:
				result = 7;
				break;
			case e_Part.pet:
				result = 8;
				break;
		}
		return result;
	}

	public int iGold;				// 소모품 골드 가격
	public int iCash;				// 소모품 캐시 가격
	public int iGainGift;			// 소모품 선물 포인트

	public string JOB_INFO;			// 사용 가능 직업 (CItem.JobDesc)

	/// <summary>
	/// Chapter the catalogue item belongs to (Chapter column); shop items above the player's chapter
	/// stay locked.
	/// </summary>
	public int m_iIndexChapter;

	/// <summary>
	/// Equipment option of the catalogue item: an eItemOption id and its value (OptionType and
	/// OptionValue columns).
	/// </summary>
	public int m_iOptionType;
	public int m_iOption;

	/// <summary>
	/// AP price of a consumable; the stage picker shows it when the gold and cash prices are 0.
	/// </summary>
	public int m_APpoint;
}

/// <summary>
/// 아이템-무기
/// </summary>
public class CItemInfoWeapon : CItemInfo
{
	public	string		model;			// 3d 모델

	/// <summary>
	/// A range of 0 keeps the weapon out of AI attack targeting.
	/// </summary>
	public float range;	// 0 이면 ai 공격 대상에서 제외 (일반 공격이 가능한 무기는 항시 지정)

	public float fAimSpeed;	// 조준 속도 (조준속도s column)
}

/// <summary>
/// 아이템-방어구
/// </summary>
public class CItemInfoArmor : CItemInfo
{
	public string model;
}

/// <summary>
/// 코스츔 정보(코스츔목록창,카드로그,전투력계산))
/// </summary>
public class CItemInfoCostume : CItemInfo
{
	public	string		model;			// 3d 모델
}

public class CItemInfoPet : CItemInfo
{
	public string model;
	public string skillTableName;
	public float range;	// 0 이면 ai 공격 대상에서 제외 (일반 공격이 가능한 무기는 항시 지정)
	public int defPreset;

	/// <summary>
	/// Scale of the pet model (모델Size column); 0 keeps the default scale.
	/// </summary>
	public float m_fScale;
	public int iAnimationNumber;	// 애니No column
	public string sTextureNumber;	// 텍스쳐No column
}
