/// <summary>
/// One item of a shop list (life, gold, cash or gacha), filled by CShopControl and keyed by
/// m_iIndex; a miss returns the default row, whose m_iIndex is 0. It is kept by value, so a
/// changed copy is written back to its list.
/// </summary>
public struct stShopPrice
{
	public int m_iIndex;

	/// <summary>Localization key of the item's name.</summary>
	public string m_strName;

	public string m_strCaption;

	public string m_strCaptionNaver;

	public string m_strIcon;

	public int m_iCount;

	public int m_iBonus;

	public int m_iBonusNaver;

	public int m_iPricePresentPoint;

	public int m_iPricePoint;

	public int m_iPriceGold;

	public int m_iPriceCash;

	public int m_iPriceMoney;

	public CItemInfo.e_EventType m_eEventType;

	public int m_iSalePricePoint;

	public int m_iSalePriceGold;

	public int m_iSalePriceCash;

	/// <summary>Store product codes per platform.</summary>
	public string m_strPriceCodeIos;

	public string m_strPriceCodeAndroid;

	public string m_strPriceCodeNaver;

	public string m_strSpriteName;

	/// <summary>The store's price text, set when the store reports its prices.</summary>
	public string m_strCostText;
}
