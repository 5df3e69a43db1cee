/*
 * Bridges Google in-app billing between the game and a Java activity. QueryItemPrices sends the
 * SKU list, and PricesCallback stores the returned prices and opens the cash shop. Purchase starts
 * a purchase whose result string comes back through PurchaseCallback. The purchase callback lives
 * in a single field, so only the latest Purchase call's callback is answered, and only once.
 */
using UnityEngine;

public class BillingManager : MonoBehaviour
{
	static BillingManager m_instance = null;

	/// <summary>
	/// Fixed numeric values let an integer result code be cast straight to this enum; 2 has no
	/// member.
	/// </summary>
	public enum GOOGLE_IAB_PURCHASE_RESULT : int
	{
		SUCCEEDED						= 0,
		CANCELED						= 1,
		BILLING_UNAVAILABLE				= 3,
		ITEM_UNAVAILABLE				= 4,
		DEVELOPER_ERROR					= 5,
		ERROR							= 6,
		ITEM_ALREADY_OWNED				= 7,
		ITEM_NOT_OWNED					= 8,
	}

	public enum GOOGLE_IAP_PRODUCT_ID : int
	{
		RETAIL							= 0,
		TEST_PURCHASED					= 1,
		TEST_CANCELED					= 2,
		TEST_REFUNDED					= 3,
		TEST_UNAVAILABLE				= 4
	}

	System.Action<string> m_PurchaseCallback;
	bool m_bInitialized = false;

	public static BillingManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance =  FindObjectOfType(typeof (BillingManager)) as BillingManager;

				if (m_instance == null)
				{
					m_instance = new GameObject("BillingManager").AddComponent<BillingManager>();
				}
			}       
			return m_instance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// Only the four listed platforms set the flag; any other platform gets false on every call,
	/// since nothing is cached for it.
	/// </summary>
	public bool Initialize()
	{
		if (m_bInitialized)
			return true;

		switch (Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
			case RuntimePlatform.OSXEditor:
				m_bInitialized = true;
				return true;

			default:
				return false;
		}
	}
	
	//------------------------------ 구글 인앱 구매 공통
	// called by BillingPlugin.java
	public void PricesCallback(string result_string)
	{
		CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

		// Expects segments of the form sku=price joined by ';', so "a=1;b=2;" sets two prices and
		// skips the empty trailing segment; a non-empty segment without '=' throws when index 1 is
		// read.
		string[] split = result_string.Split(';');
		//split= {정보}
		for(int i=0; i<split.Length; i++)
		{
			if(!string.IsNullOrEmpty(split[i]))
			{
				string[] split_product = split[i].Split('=');
				//split_product[0] = sSku , split_product[1] = 가격
				shopControl.SetShopCashPrice(split_product[0],split_product[1]);
			}
		}
	
		CShopPopupManager.Instance.ActiveCashShopPopup(fileControl.m_clsNGUIControlItem);
	}

	// called by BillingPlugin.java
	public void PurchaseCallback(string result_string)
	{
		CDefine.DebugLog("PurchaseCallback");
		CDefine.DebugLog("result_string:" + result_string);

		if (m_PurchaseCallback != null)
		{
			m_PurchaseCallback(result_string);
			m_PurchaseCallback = null;
		}
	}

	public void QueryItemPrices(CUI cui)
	{
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

		//shopControl.dicShopCash에서 sSku를 검색해서 전부 더함.
		string skus = string.Empty;
		foreach(int key in shopControl.dicShopCash.Keys)
		{
			skus += shopControl.dicShopCash[key].m_strPriceCodeAndroid + ",";
		}

		// Drops the separator after the last SKU: codes a and b give "a,b," and then "a,b"; an
		// empty dictionary sends an empty string.
		skus = skus.TrimEnd(',');

		//가격 받아오기
		//skus = cash_item_note_1,cash_item_note_2,cash_item_note_3
		AndroidManager.Instance.CurrentActivity.Call("QueryItemPrices",skus);
	}

	public void Purchase(int safe16Value, string itemName, string itemDescription, System.Action<string> PurchaseCallback)
	{
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice showCash = shopControl.GetShopCash(safe16Value);
	
		// A zero price returns before the callback is stored, so the caller's callback never fires
		// for that item.
		if(showCash.m_iPriceMoney == 0 )
			return;

		m_PurchaseCallback = PurchaseCallback;
		// The payload is description, SKU, account and user sequence joined by '/'. It always
		// carries the real SKU, even when a test product ID replaces itemID below.
		string developerPayload = itemDescription + "/" + showCash.m_strPriceCodeAndroid + "/" + CSingleton<CNetClient>.Instance.Account + "/" + CSingleton<CNetClient>.Instance.UserSeq.ToString();
		string itemID = showCash.m_strPriceCodeAndroid;
	
		// 개발중
		if ((GOOGLE_IAP_PRODUCT_ID)ResourceSwitcher.iapProductMode != GOOGLE_IAP_PRODUCT_ID.RETAIL)
		{
			// Test modes swap in Google's reserved static test product IDs, which return fixed
			// outcomes; a non-retail mode with no case here keeps the real SKU.
			switch ((GOOGLE_IAP_PRODUCT_ID)ResourceSwitcher.iapProductMode)
			{
				case GOOGLE_IAP_PRODUCT_ID.TEST_UNAVAILABLE:
					itemID = "android.test.item_unavailable";
					break;
				case GOOGLE_IAP_PRODUCT_ID.TEST_PURCHASED:
					itemID = "android.test.purchased";
					break;
				case GOOGLE_IAP_PRODUCT_ID.TEST_CANCELED:
					itemID = "android.test.canceled";
					break;
				case GOOGLE_IAP_PRODUCT_ID.TEST_REFUNDED:
					itemID = "android.test.refunded";
					break;
			}
		}
		//구글
		AndroidManager.Instance.CurrentActivity.Call("doPurchase", itemID, itemName, developerPayload);
	}
}
