/*
 * Builds the gold, life and cash shop popups on a CUI screen and turns a row press into a purchase
 * request. Each build method closes the open popups and stores the shop type and screen in
 * mShopType and mUI. It then makes one grid row per entry of the matching CShopControl table and
 * tags each row's button with that entry's key. A row press runs EH_btn_Buy, which reads the key
 * back and opens a confirmation popup, and SendPacketByType reads such a key to check the pack and
 * send the game-server request. For cash packs the store's reply arrives in PurchaseCallback,
 * which saves the receipt and forwards it to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using GameServer;

public class CShopPopupManager : MonoBehaviour
{
    /// <summary>
    /// Shop kinds. Only gold, life and cash are set by the methods here, and weapon is the starting
    /// value. count comes after the last kind, so its value equals the number of kinds before it,
    /// six.
    /// </summary>
    public enum eShopType
    {
        weapon,
        armor,
        skill,
        life,
        gold,
        cash,

        count
    }

    /// <summary>
    /// Cached instance behind the Instance property, filled on first access.
    /// </summary>
    static CShopPopupManager mInstance;

    /// <summary>
    /// Set by the last build call. EH_btn_Buy and SendPacketByType use it to pick which
    /// CShopControl table a row key is looked up in, because the same key can name different packs
    /// in different tables.
    /// </summary>
    protected eShopType mShopType = eShopType.weapon;
    /// <summary>
    /// Screen from the last build call. RemovePopupUI, EH_btn_Buy and PurchaseCallback all act on
    /// it, so one of the build methods has to run before any of them.
    /// </summary>
    protected CUI mUI;

    /// <summary>
    /// Returns the cached instance if there is one. Otherwise it uses the first CShopPopupManager
    /// found in the loaded scenes, or, if none is found, a new GameObject named CShopPopupManager
    /// carrying a fresh one. The search runs only while the cache is null.
    /// </summary>
    public static CShopPopupManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(CShopPopupManager)) as CShopPopupManager;

                if (mInstance == null)
                {
                    GameObject container = new GameObject("CShopPopupManager");
                    mInstance = container.AddComponent<CShopPopupManager>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // Keeps the component across scene loads, so the cached instance and the state in
        // mShopType and mUI survive a scene change.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
    }

    /// <summary>
    /// Draws the gold shop with one row per entry in dicShopGold. Each widget name in a row ends
    /// with the row key, so "txt_cost" for key 3 is "txt_cost3".
    /// </summary>
    public void BuildGoldShopPopup(CUI pkUI)
    {
        // The popup count is read once into i, and RemovePopupUI then runs that many times. This
        // closes each popup that was open when the call began before the shop opens.
        for (int i = pkUI.PopupUICount(), cIndex = 0; cIndex < i; ++cIndex)
            pkUI.RemovePopupUI();

        // Set before the rows are wired so that a row press looks up the gold table.
        mShopType = eShopType.gold;
        mUI = pkUI;
        
        GameObject pkPrefab = ResourceSwitcher.Load("Prefabs/UI/main_popup_shop") as GameObject;
        GameObject pkInstanceObject = null;
        // The frame is made from the prefab again only if GetUI then finds nothing under this
        // name. The name is the prefab clone name followed by the "_Shop_Popup" suffix passed to
        // AddDynamicUI below.
        pkUI.RemoveDynamicUI("main_popup_shop(Clone)_Shop_Popup");
        if (pkUI.GetUI("main_popup_shop(Clone)_Shop_Popup") == null)
        {
            pkInstanceObject = Instantiate(pkPrefab) as GameObject;

            pkUI.AddDynamicUI(pkInstanceObject.transform, "Anchor", "_Shop_Popup");
        }

        pkUI.AddPopupUI("main_popup_shop(Clone)_Shop_Popup");

        // The close button calls RemovePopupUI on this component, which forwards to the stored
        // mUI.
        pkUI.EditButtonLinkScript("Btt_close_Shop_Popup", this, UIButtonMessage.Trigger.OnClick);
        pkUI.EditButtonLinkFunction("Btt_close_Shop_Popup", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        // CShopControl holds the gold, life and cash tables keyed by int. The keys used to build
        // rows here are the same keys EH_btn_Buy looks up later.
        CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        pkPrefab = ResourceSwitcher.Load("Prefabs/UI/inven_armor") as GameObject;

        //remove dynamic ui
        foreach (int idx in kShopControl.dicShopGold.Keys)
        {
            pkUI.RemoveDynamicUI("inven_armor(Clone)" + idx);
        }

        // All removals run in their own pass before any row is added, so no new row is created
        // while an old one with a later key is still waiting to be removed.
        foreach (int idx in kShopControl.dicShopGold.Keys)
        {
            stShopPrice kShopPrice = kShopControl.dicShopGold[idx];

            // A row is made from the inven_armor prefab only when no widget exists under its name.
            // It goes under the grid with the key as name suffix, which matches the
            // "inven_armor(Clone)" plus key name checked here.
            if (pkUI.GetUI("inven_armor(Clone)" + idx) == null)
            {
                pkInstanceObject = Instantiate(pkPrefab) as GameObject;

                pkUI.AddDynamicUI(pkInstanceObject.transform, "select_shop_grid_Shop_Popup", idx.ToString());
                pkUI.ActiveUI("inven_armor(Clone)" + idx, true);
            }

            // A zero bonus empties the option label. A bonus of 12000 shows "Bonus  +" followed by
            // InsertComma's form of "12000".
            if (kShopPrice.m_iBonus == 0)
            {
                pkUI.EditUILabelText("txt_item_option" + idx, string.Empty);
            }
            else
            {
                pkUI.EditUILabelText("txt_item_option" + idx, "Bonus  +" + pkUI.InsertComma(kShopPrice.m_iBonus.ToString()));
            }

            // btt event
            pkUI.EditButtonLinkScript("Btt_inven" + idx, this, UIButtonMessage.Trigger.OnClick);
            // The row button calls EH_btn_Buy on this component, and the key is stored as its
            // click data. EH_btn_Buy reads it back using the pressed button's GameObject name.
            pkUI.EditButtonLinkFunction("Btt_inven" + idx, "EH_btn_Buy", UIButtonMessage.Trigger.OnClick);
            pkUI.SetUIData("Btt_inven" + idx, idx, UIButtonMessage.Trigger.OnClick);

            // The count panel shows how many units the pack gives, with the gold icon in this
            // shop.
            pkUI.ActiveUI("panel_cash_count" + idx, true);
            pkUI.EditUISprite("cost_image_count" + idx, "image_gold_s");
            pkUI.EditUILabelText("txt_item_stat" + idx, string.Empty);
            pkUI.EditUILabelText("txt_cost_count" + idx, "+" + pkUI.InsertComma(kShopPrice.m_iCount.ToString()));

            pkUI.ActiveUI("image_grade" + idx, false);
            pkUI.EditUILabelText("txt_item_Rarity" + idx, "Point + " + kShopPrice.m_iPricePresentPoint);
            // The point label is always filled but is shown only when m_iPricePresentPoint is
            // above zero.
            pkUI.ActiveUI("txt_item_Rarity" + idx, kShopPrice.m_iPricePresentPoint > 0);

            int nImageIndex = idx;

            // Keys above 6 share the last picture. Key 2 gives "gold_002", and keys 7 and 9 both
            // give "gold_006". Smaller keys are used as they are.
            if (idx > 6)
                nImageIndex = 6;

            pkUI.EditUISprite("image_item" + idx, "gold_00" + nImageIndex.ToString());

            Vector3 vec = pkUI.GetLocalPosition("image_item" + idx);
            // The item picture is moved 20 units below the position GetLocalPosition reports, on
            // every build, for whatever row is found under that name.
            vec.y -= 20;

            pkUI.SetLocalPosition("image_item" + idx, vec);
            pkUI.ActiveUI("txt_item_title" + idx, false, false);

            // The name label takes the m_strName localization key only if that key localizes to
            // non-empty text. Otherwise the whole name set is hidden.
            if (!string.IsNullOrEmpty(CLocalization.Get(kShopPrice.m_strName)))
            {
                pkUI.EditUILabelText("txt_item_name" + idx, string.Empty, kShopPrice.m_strName);
                pkUI.ActiveUI("txt_item_name_set" + idx, true, false);
            }
            else
            {
                pkUI.ActiveUI("txt_item_name_set" + idx, false, false);
            }

            // The badge follows the event type. Any other value leaves effect_new as it was.
            switch (kShopPrice.m_eEventType)
            {
                case CItemInfo.e_EventType.none:
                    pkUI.ActiveUI("effect_new" + idx, false);
                    break;

                case CItemInfo.e_EventType.sale:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_sale");
                    break;

                case CItemInfo.e_EventType.popular:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_hot");
                    break;

                case CItemInfo.e_EventType.newitem:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_new");
                    break;
            }

            // Sale rows use their sale prices in place of the normal ones, and then the first
            // positive value among cash, gold and point sets the icon and amount. For example,
            // cash 0, gold 500 and point 30 show 500 with the gold icon. If all three are zero,
            // nImage stays 0 and the cost icon is not changed.
            int nImage = 0;
            int nShopCost = kShopPrice.m_iPriceCash;
            int nGold = kShopPrice.m_iPriceGold;
            int nBlood = kShopPrice.m_iPricePoint;

            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                nShopCost = kShopPrice.m_iSalePriceCash;
                nGold = kShopPrice.m_iSalePriceGold;
                nBlood = kShopPrice.m_iSalePricePoint;
            }

            if (nShopCost > 0)
            {
                nImage = nShopCost;
                pkUI.EditUISprite("cost_image" + idx, "image_odin_S");
            }
            else if (nGold > 0)
            {
                nImage = nGold;
                pkUI.EditUISprite("cost_image" + idx, "image_gold_s");
            }
            else if (nBlood > 0)
            {
                nImage = nBlood;
                pkUI.EditUISprite("cost_image" + idx, "image_gold_s");
            }

            // Both branches write the same text, and only sale rows also set the fixed tint on the
            // cost label.
            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                pkUI.EditUILabelText("txt_cost" + idx, pkUI.InsertComma(nImage.ToString()));
                pkUI.SetColor("txt_cost" + idx, new Color(0 / 255.0f, 255 / 255.0f, 108 / 255.0f));
            }
            else
            {
                pkUI.EditUILabelText("txt_cost" + idx, pkUI.InsertComma(nImage.ToString()));
            }


            CEventControl kEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);

            // An event tag is added under the row only while the gold_buy event is enabled and
            // GetEventItem for this key reports isEnd false. The tag's label is then set to the
            // event name.
            if (kEventControl.CheckEventEnable(E_EVENT_TYPE.gold_buy) == true)
            {
                CEventProcess eventProcess = kEventControl.GetEventItem(idx, 0, 0);
                if (eventProcess.isEnd == false)
                {
                    GameObject dynamicGO = Instantiate(ResourceSwitcher.Load("Prefabs/UI/event_item")) as GameObject;
                    pkUI.AddDynamicUI(dynamicGO.transform, "inven_armor(Clone)" + idx, idx.ToString());
                    pkUI.EditUILabelText("event_text" + idx, eventProcess.name);
                }
            }

            // Widgets of the shared inven_armor prefab that a shop pack does not use are hidden.
            pkUI.ActiveUI("txt_equip" + idx, false);
            pkUI.ActiveUI("image_grade" + idx, false);
            pkUI.ActiveUI("slot_check" + idx, false);
            pkUI.ActiveUI("select_box" + idx, false);
            pkUI.ActiveUI("txt_item_g_num" + idx, false);
            pkUI.ActiveUI("img_chapter_bg" + idx, false);
            pkUI.ActiveUI("txt_item_g" + idx, false);
            pkUI.ActiveUI("txt_item_lv" + idx, false);
            pkUI.ActiveUI("image_color" + idx, false);
            pkUI.ActiveUI("image_rune" + idx, false);
            pkUI.ActiveUI("Background-sel" + idx, false);
            pkUI.ActiveUI("Panel_disable" + idx, false);
            pkUI.ActiveUI("rune_circle" + idx, false);
            pkUI.ActiveUI("txt_box" + idx, false);
            pkUI.ActiveUI("item_rare" + idx, false);
            pkUI.ActiveUI("txt_buy" + idx, false);

            // resize image
            UISprite item = (UISprite)pkUI.GetUI("image_item" + idx);
            // Simple type plus MakePixelPerfect sizes the sprite to the picture set above.
            item.type = UISprite.Type.Simple;
            item.MakePixelPerfect();            
        }

        // The grid is laid out once, after all rows exist.
        pkUI.SetUIGridRepositionNow("select_shop_grid_Shop_Popup", true);
        // The title text comes from the localization key passed as the third argument.
        pkUI.EditUILabelText("popup_item_name_Shop_Popup", null, "shop_gold_txt_tag");
    }

    /// <summary>
    /// Draws the life shop from dicShopLife in the same way as the gold shop. It uses the arrow
    /// count icon, "arrow_00" pictures and the life_buy event check.
    /// </summary>
    public void BuildLifeShopPopup(CUI pkUI)
    {
        for (int i = pkUI.PopupUICount(), cIndex = 0; cIndex < i; ++cIndex)
            pkUI.RemovePopupUI();

        mShopType = eShopType.life;
        mUI = pkUI;

        GameObject pkPrefab = ResourceSwitcher.Load("Prefabs/UI/main_popup_shop") as GameObject;
        GameObject pkInstanceObject = null;
        pkUI.RemoveDynamicUI("main_popup_shop(Clone)_Shop_Popup");
        if (pkUI.GetUI("main_popup_shop(Clone)_Shop_Popup") == null)
        {
            pkInstanceObject = Instantiate(pkPrefab) as GameObject;

            pkUI.AddDynamicUI(pkInstanceObject.transform, "Anchor", "_Shop_Popup");
        }

        pkUI.AddPopupUI("main_popup_shop(Clone)_Shop_Popup");

        pkUI.EditButtonLinkScript("Btt_close_Shop_Popup", this, UIButtonMessage.Trigger.OnClick);
        pkUI.EditButtonLinkFunction("Btt_close_Shop_Popup", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        pkPrefab = ResourceSwitcher.Load("Prefabs/UI/inven_armor") as GameObject;

        //remove dynamic ui
        foreach (int idx in kShopControl.dicShopLife.Keys)
        {
            pkUI.RemoveDynamicUI("inven_armor(Clone)" + idx);
        }

        foreach (int idx in kShopControl.dicShopLife.Keys)
        {
            stShopPrice kShopPrice = kShopControl.dicShopLife[idx];

            if (pkUI.GetUI("inven_armor(Clone)" + idx) == null)
            {
                pkInstanceObject = Instantiate(pkPrefab) as GameObject;

                pkUI.AddDynamicUI(pkInstanceObject.transform, "select_shop_grid_Shop_Popup", idx.ToString());
                pkUI.ActiveUI("inven_armor(Clone)" + idx, true);
            }

            if (kShopPrice.m_iBonus == 0)
            {
                pkUI.EditUILabelText("txt_item_option" + idx, string.Empty);
            }
            else
            {
                pkUI.EditUILabelText("txt_item_option" + idx, "Bonus  +" + pkUI.InsertComma(kShopPrice.m_iBonus.ToString()));
            }

            // btt event
            pkUI.EditButtonLinkScript("Btt_inven" + idx, this, UIButtonMessage.Trigger.OnClick);
            pkUI.EditButtonLinkFunction("Btt_inven" + idx, "EH_btn_Buy", UIButtonMessage.Trigger.OnClick);
            pkUI.SetUIData("Btt_inven" + idx, idx, UIButtonMessage.Trigger.OnClick);

            pkUI.ActiveUI("panel_cash_count" + idx, true);
            // Life rows use the arrow icon for the unit count. The cost icon below still follows
            // the cash, gold, point order.
            pkUI.EditUISprite("cost_image_count" + idx, "image_arrow_s");
            pkUI.EditUILabelText("txt_item_stat" + idx, string.Empty);
            pkUI.EditUILabelText("txt_cost_count" + idx, "+" + pkUI.InsertComma(kShopPrice.m_iCount.ToString()));
            pkUI.EditUILabelText("txt_item_Rarity" + idx, "Point + " + pkUI.InsertComma(kShopPrice.m_iPricePresentPoint.ToString()));
            pkUI.ActiveUI("txt_item_Rarity" + idx, kShopPrice.m_iPricePresentPoint > 0);

            int nImageIndex = idx;

            // Same clamp as the gold shop, so key 8 uses "arrow_006".
            if (idx > 6)
                nImageIndex = 6;

            pkUI.EditUISprite("image_item" + idx, "arrow_00" + nImageIndex.ToString());

            Vector3 vec = pkUI.GetLocalPosition("image_item" + idx);
            vec.y -= 20;
            pkUI.SetLocalPosition("image_item" + idx, vec);
            pkUI.ActiveUI("txt_item_title" + idx, false, false);

            if (!string.IsNullOrEmpty(CLocalization.Get(kShopPrice.m_strName)))
            {
                pkUI.EditUILabelText("txt_item_name" + idx, string.Empty, kShopPrice.m_strName);
                pkUI.ActiveUI("txt_item_name_set" + idx, true, false);
            }
            else
            {
                pkUI.ActiveUI("txt_item_name_set" + idx, false, false);
            }

            switch (kShopPrice.m_eEventType)
            {
                case CItemInfo.e_EventType.none:
                    pkUI.ActiveUI("effect_new" + idx, false);
                    break;

                case CItemInfo.e_EventType.sale:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_sale");
                    break;

                case CItemInfo.e_EventType.popular:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_hot");
                    break;

                case CItemInfo.e_EventType.newitem:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_new");
                    break;
            }

            int nImage = 0;

            // Same price rule as the gold rows. Sale prices replace the normal ones, and then the
            // first positive of cash, gold and point wins.
            int nShopCost = kShopPrice.m_iPriceCash;
            int nGold = kShopPrice.m_iPriceGold;
            int nBlood = kShopPrice.m_iPricePoint;

            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                nShopCost = kShopPrice.m_iSalePriceCash;
                nGold = kShopPrice.m_iSalePriceGold;
                nBlood = kShopPrice.m_iSalePricePoint;
            }

            if (nShopCost > 0)
            {
                nImage = nShopCost;
                pkUI.EditUISprite("cost_image" + idx, "image_odin_S");
            }
            else if (nGold > 0)
            {
                nImage = nGold;
                pkUI.EditUISprite("cost_image" + idx, "image_gold_s");
            }
            else if (nBlood > 0)
            {
                nImage = nBlood;
                pkUI.EditUISprite("cost_image" + idx, "image_gold_s");
            }

            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                pkUI.EditUILabelText("txt_cost" + idx, pkUI.InsertComma(nImage.ToString()));
                pkUI.SetColor("txt_cost" + idx, new Color(0 / 255.0f, 255 / 255.0f, 108 / 255.0f));
            }
            else
            {
                pkUI.EditUILabelText("txt_cost" + idx, pkUI.InsertComma(nImage.ToString()));
            }

            CEventControl kEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);

            // The event tag is tied to the life_buy event here.
            if (kEventControl.CheckEventEnable(E_EVENT_TYPE.life_buy) == true)
            {
                CEventProcess eventProcess = kEventControl.GetEventItem(idx, 0, 0);
                if (eventProcess.isEnd == false)
                {
                    GameObject dynamicGO = Instantiate(ResourceSwitcher.Load("Prefabs/UI/event_item")) as GameObject;
                    pkUI.AddDynamicUI(dynamicGO.transform, "inven_armor(Clone)" + idx, idx.ToString());
                    pkUI.EditUILabelText("event_text" + idx, eventProcess.name);
                }
            }

            pkUI.ActiveUI("txt_equip" + idx, false);
            pkUI.ActiveUI("image_grade" + idx, false);
            pkUI.ActiveUI("slot_check" + idx, false);
            pkUI.ActiveUI("select_box" + idx, false);
            pkUI.ActiveUI("txt_item_g_num" + idx, false);
            pkUI.ActiveUI("img_chapter_bg" + idx, false);
            pkUI.ActiveUI("txt_item_g" + idx, false);
            pkUI.ActiveUI("txt_item_lv" + idx, false);
            pkUI.ActiveUI("image_color" + idx, false);
            pkUI.ActiveUI("image_rune" + idx, false);
            pkUI.ActiveUI("Background-sel" + idx, false);
            pkUI.ActiveUI("Panel_disable" + idx, false);
            pkUI.ActiveUI("rune_circle" + idx, false);
            pkUI.ActiveUI("txt_box" + idx, false);
            pkUI.ActiveUI("item_rare" + idx, false);
            pkUI.ActiveUI("txt_buy" + idx, false);

            // resize image
            UISprite item = (UISprite)pkUI.GetUI("image_item" + idx);
            item.type = UISprite.Type.Simple;
            item.MakePixelPerfect();
        }

        pkUI.SetUIGridRepositionNow("select_shop_grid_Shop_Popup", true);        
        // The title comes from its own localization key for the life shop.
        pkUI.EditUILabelText("popup_item_name_Shop_Popup", null, "shop_life_txt_tag");

    }

    public void BuildCashShopPopup(CUI pkUI)
    {
        // Opening the cash shop starts with a store price query through BillingManager and a
        // waiting popup, and the rows are drawn by ActiveCashShopPopup. WaitForCloseEmpty on pkUI
        // gets 30 here, against 10 after a purchase request.
        BillingManager.Instance.QueryItemPrices(pkUI);        
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", pkUI);
        pkUI.StartCoroutine("WaitForCloseEmpty", 30);
    }

    /// <summary>
    /// Draws the cash shop from dicShopCash. Unlike the gold and life rows, each cash row shows the
    /// pack's m_strCostText as its price and hides the cost icon.
    /// </summary>
    public void ActiveCashShopPopup(CUI pkUI)
    {
        for (int i = pkUI.PopupUICount(), cIndex = 0; cIndex < i; ++cIndex)
            pkUI.RemovePopupUI();

        mShopType = eShopType.cash;
        mUI = pkUI;

        GameObject pkPrefab = ResourceSwitcher.Load("Prefabs/UI/main_popup_shop") as GameObject;
        GameObject pkInstanceObject = null;
        pkUI.RemoveDynamicUI("main_popup_shop(Clone)_Shop_Popup");
        if (pkUI.GetUI("main_popup_shop(Clone)_Shop_Popup") == null)
        {
            pkInstanceObject = Instantiate(pkPrefab) as GameObject;

            pkUI.AddDynamicUI(pkInstanceObject.transform, "Anchor", "_Shop_Popup");
        }

        pkUI.AddPopupUI("main_popup_shop(Clone)_Shop_Popup");

        pkUI.EditButtonLinkScript("Btt_close_Shop_Popup", this, UIButtonMessage.Trigger.OnClick);
        pkUI.EditButtonLinkFunction("Btt_close_Shop_Popup", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        // Fetched once before the loop and used for every cash row.
        CEventControl kEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        pkPrefab = ResourceSwitcher.Load("Prefabs/UI/inven_armor") as GameObject;

        //remove dynamic ui
        foreach (int idx in kShopControl.dicShopCash.Keys)
        {
            pkUI.RemoveDynamicUI("inven_armor(Clone)" + idx);
        }

        foreach (int idx in kShopControl.dicShopCash.Keys)
        {
            stShopPrice kShopPrice = kShopControl.dicShopCash[idx];

            if (pkUI.GetUI("inven_armor(Clone)" + idx) == null)
            {
                pkInstanceObject = Instantiate(pkPrefab) as GameObject;

                pkUI.AddDynamicUI(pkInstanceObject.transform, "select_shop_grid_Shop_Popup", idx.ToString());
                pkUI.ActiveUI("inven_armor(Clone)" + idx, true);
            }

            if (kShopPrice.m_iBonus == 0)
            {
                pkUI.EditUILabelText("txt_item_option" + idx, string.Empty);
            }
            else
            {
                pkUI.EditUILabelText("txt_item_option" + idx, "Bonus  +" + pkUI.InsertComma(kShopPrice.m_iBonus.ToString()));
            }
            int nImageIndex = idx;

            // Key 7 and above map to "odin_006".
            if (idx > 6)
                nImageIndex = 6;

            pkUI.EditUISprite("image_item" + idx, "odin_00" + nImageIndex.ToString());

            Vector3 vec = pkUI.GetLocalPosition("image_item" + idx);
            vec.y -= 20;
            pkUI.SetLocalPosition("image_item" + idx, vec);
            pkUI.ActiveUI("txt_item_title" + idx, false, false);

            if (!string.IsNullOrEmpty(CLocalization.Get(kShopPrice.m_strName)))
            {
                pkUI.EditUILabelText("txt_item_name" + idx, string.Empty, kShopPrice.m_strName);
                pkUI.ActiveUI("txt_item_name_set" + idx, true, false);
            }
            else
            {
                pkUI.ActiveUI("txt_item_name_set" + idx, false, false);
            }

            switch (kShopPrice.m_eEventType)
            {
                case CItemInfo.e_EventType.none:
                    pkUI.ActiveUI("effect_new" + idx, false);
                    break;

                case CItemInfo.e_EventType.sale:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_sale");
                    break;

                case CItemInfo.e_EventType.popular:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_hot");
                    break;

                case CItemInfo.e_EventType.newitem:
                    pkUI.ActiveUI("effect_new" + idx, true);
                    pkUI.EditUISprite("effect_new" + idx, "mark_new");
                    break;
            }

            // Wired after the badge here, but in the same way as in the other builders:
            // EH_btn_Buy, with the key as click data.
            pkUI.EditButtonLinkScript("Btt_inven" + idx, this, UIButtonMessage.Trigger.OnClick);
            pkUI.EditButtonLinkFunction("Btt_inven" + idx, "EH_btn_Buy", UIButtonMessage.Trigger.OnClick);
            pkUI.SetUIData("Btt_inven" + idx, idx, UIButtonMessage.Trigger.OnClick);

            pkUI.ActiveUI("panel_cash_count" + idx, true);
            pkUI.EditUISprite("cost_image_count" + idx, "image_odin_S");
            pkUI.EditUILabelText("txt_item_stat" + idx, string.Empty);
            pkUI.EditUILabelText("txt_cost_count" + idx, "+" + pkUI.InsertComma(kShopPrice.m_iCount.ToString()));
            pkUI.EditUILabelText("txt_item_Rarity" + idx, "Point + " + pkUI.InsertComma(kShopPrice.m_iPricePresentPoint.ToString()));
            pkUI.ActiveUI("txt_item_Rarity" + idx, kShopPrice.m_iPricePresentPoint > 0);

            // The price label is m_strCostText as given. No numeric price or sale tint is applied
            // to cash rows.
            pkUI.EditUILabelText("txt_cost" + idx, kShopPrice.m_strCostText);
            pkUI.ActiveUI("cost_image" + idx, false, false);

            // The event tag here depends on the cash_buy event.
            if (kEventControl.CheckEventEnable(E_EVENT_TYPE.cash_buy) == true)
            {
                CEventProcess eventProcess = kEventControl.GetEventItem(idx, 0, 0);
                if (eventProcess.isEnd == false)
                {
                    GameObject dynamicGO = Instantiate(ResourceSwitcher.Load("Prefabs/UI/event_item")) as GameObject;
                    pkUI.AddDynamicUI(dynamicGO.transform, "inven_armor(Clone)" + idx, idx.ToString());
                    pkUI.EditUILabelText("event_text" + idx, eventProcess.name);
                }
            }

            pkUI.ActiveUI("image_grade" + idx, false);
            pkUI.ActiveUI("txt_equip" + idx, false);
            pkUI.ActiveUI("slot_check" + idx, false);
            pkUI.ActiveUI("select_box" + idx, false);
            pkUI.ActiveUI("txt_item_g_num" + idx, false);
            pkUI.ActiveUI("img_chapter_bg" + idx, false);
            pkUI.ActiveUI("txt_item_g" + idx, false);
            pkUI.ActiveUI("txt_item_lv" + idx, false);
            pkUI.ActiveUI("image_color" + idx, false);
            pkUI.ActiveUI("image_rune" + idx, false);
            pkUI.ActiveUI("Background-sel" + idx, false);
            pkUI.ActiveUI("Panel_disable" + idx, false);
            pkUI.ActiveUI("rune_circle" + idx, false);
            pkUI.ActiveUI("txt_box" + idx, false);
            pkUI.ActiveUI("item_rare" + idx, false);
            pkUI.ActiveUI("txt_buy" + idx, false);

            // resize image
            UISprite item = (UISprite)pkUI.GetUI("image_item" + idx);
            item.type = UISprite.Type.Simple;
            item.MakePixelPerfect();
        }

        pkUI.SetUIGridRepositionNow("select_shop_grid_Shop_Popup", true);
        pkUI.EditUILabelText("popup_item_name_Shop_Popup", null, "shop_cash_txt_tag");
    }

    /// <summary>
    /// Target of the shop close button. It forwards to the screen from the last build call.
    /// </summary>
    void RemovePopupUI()
    {
        mUI.RemovePopupUI();
    }

    /// <summary>
    /// Opens the confirmation popup for a pressed row. obj is cast to the button's GameObject, and
    /// a button with no stored data is ignored.
    /// </summary>
    void EH_btn_Buy(object obj)
    {
        if (mUI.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null)
            return;

        // The stored data is unboxed straight to int, which matches the int key the builders
        // store.
        int nIndex = (int)mUI.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        // shop index
        CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        // Starting value. It stays the gold entry at key 1 for shop types that have no case below.
        // Each case indexes its table directly, so a key missing from that table throws
        // KeyNotFoundException.
        stShopPrice kShopPrice = kShopControl.dicShopGold[1];
        switch (mShopType)
        {
            case eShopType.gold: kShopPrice = kShopControl.dicShopGold[nIndex]; break;
            case eShopType.life: kShopPrice = kShopControl.dicShopLife[nIndex]; break;
            case eShopType.cash: kShopPrice = kShopControl.dicShopCash[nIndex]; break;
        }

        // popup
        string buyPopupName = "_buypopup";
        // The popup is looked up by its clone name plus the "_buypopup" suffix. If one already
        // exists, the block below is skipped and the popup keeps its earlier content.
        string popupname = "popup_buy_equip_item_Panel(Clone)" + buyPopupName;

        if (mUI.GetUI(popupname) == null)
        {
            GameObject dynamicGO = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel")) as GameObject;
            mUI.AddDynamicUI(dynamicGO.transform, "Anchor", buyPopupName);
            mUI.AddPopupUI(popupname);
            mUI.ActiveUI(popupname, true);

            mUI.EditUILabelText("popup_item_name" + buyPopupName, string.Empty);
            // The key is stored on both the OK button and the buy button. The buy button is linked
            // to EH_btn_BuyOK on mUI, and SendPacketByType reads a key back from a clicked button
            // by its name.
            mUI.SetUIData("Btt_popup_set_ok" + buyPopupName, nIndex, UIButtonMessage.Trigger.OnClick);

            mUI.EditButtonLinkScript("Btt_shop_buy_item" + buyPopupName, mUI, UIButtonMessage.Trigger.OnClick);
            mUI.EditButtonLinkFunction("Btt_shop_buy_item" + buyPopupName, "EH_btn_BuyOK", UIButtonMessage.Trigger.OnClick);
            mUI.SetUIData("Btt_shop_buy_item" + buyPopupName, nIndex, UIButtonMessage.Trigger.OnClick);

            mUI.EditButtonLinkScript("Btt_close" + buyPopupName, mUI, UIButtonMessage.Trigger.OnClick);
            // The close button here goes straight to mUI's RemovePopupUI rather than through this
            // component.
            mUI.EditButtonLinkFunction("Btt_close" + buyPopupName, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

            mUI.EditUILabelText("popup_txt_message" + buyPopupName, null, "script_const_immediately_buy_txt");
            mUI.ActiveUI("txt_item_stat_set" + buyPopupName, false);

            if (!string.IsNullOrEmpty(CLocalization.Get(kShopPrice.m_strName)))
            {
                mUI.EditUILabelText("txt_item_name" + buyPopupName, string.Empty, kShopPrice.m_strName);
                mUI.ActiveUI("txt_item_name_set" + buyPopupName, true, false);
            }
            else
            {
                mUI.ActiveUI("txt_item_name_set" + buyPopupName, false, false);
            }

            // Same price choice as the rows. Sale prices replace the normal ones, and then the
            // first positive of cash, gold and point sets the icon and text. If all are zero, the
            // text stays empty.
            int nGold = kShopPrice.m_iPriceGold;
            int nGem = kShopPrice.m_iPriceCash;
            int nBlood = kShopPrice.m_iPricePoint;
            string strGemGoldBloodNumber = string.Empty;

            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                nGem = kShopPrice.m_iSalePriceCash;
                nGold = kShopPrice.m_iSalePriceGold;
                nBlood = kShopPrice.m_iSalePricePoint;
            }

            if (nGem > 0)
            {
                mUI.EditUISprite("popup_image_gold" + buyPopupName, "image_odin_S");
                strGemGoldBloodNumber = mUI.InsertComma(nGem.ToString());
            }
            else if (nGold > 0)
            {
                mUI.EditUISprite("popup_image_gold" + buyPopupName, "image_gold_s");
                strGemGoldBloodNumber = mUI.InsertComma(nGold.ToString());
            }
            else if (nBlood > 0)
            {
                mUI.EditUISprite("popup_image_gold" + buyPopupName, "image_gold_s");
                strGemGoldBloodNumber = mUI.InsertComma(nBlood.ToString());
            }



            // For cash packs this replaces whatever was chosen above: the icon is hidden and the
            // text becomes m_strCostText.
            if (mShopType == eShopType.cash)
            {
                mUI.ActiveUI("popup_image_gold" + buyPopupName, false, false);
                strGemGoldBloodNumber = kShopPrice.m_strCostText;
            }

            string strImageFileName = string.Empty;

            // For a shop type with no case the prefix stays empty, so key 3 would give the sprite
            // name "3".
            switch (mShopType)
            {
                case eShopType.gold: strImageFileName = "gold_00"; break;
                case eShopType.life: strImageFileName = "arrow_00"; break;
                case eShopType.cash: strImageFileName = "odin_00"; break;
            }

            int gradeImageIndex = 0;
            gradeImageIndex = nIndex;

            // Same clamp as the rows, so key 9 shows picture index 6.
            if (gradeImageIndex > 6)
                gradeImageIndex = 6;

            mUI.EditUISprite("popup_item" + buyPopupName, strImageFileName + gradeImageIndex.ToString());
            // The picture is sized as Simple and then set to Sliced. The resize block further down
            // sets it to Simple again and sizes it once more.
            UISprite item = (UISprite)mUI.GetUI("popup_item" + buyPopupName);
            item.type = UISprite.Type.Simple;
            item.MakePixelPerfect();

            item.type = UISprite.Type.Sliced;


            // Both branches write the same text, and only sale packs also get the tint on the
            // price.
            if (kShopPrice.m_eEventType == CItemInfo.e_EventType.sale)
            {
                mUI.EditUILabelText("popup_txt_cost_num" + buyPopupName, strGemGoldBloodNumber);
                mUI.SetColor("popup_txt_cost_num" + buyPopupName, new Color(0 / 255.0f, 255 / 255.0f, 108 / 255.0f));
            }
            else
            {
                mUI.EditUILabelText("popup_txt_cost_num" + buyPopupName, strGemGoldBloodNumber);
            }

            // These rune, rarity and extra cost widgets are not used for shop packs and are
            // hidden.
            mUI.ActiveUI("popup_txt_cost" + buyPopupName, false);

            mUI.ActiveUI("popup_item_rune" + buyPopupName, false);
            mUI.ActiveUI("popup_rune_circle" + buyPopupName, false);

            mUI.ActiveUI("popup_rarity_num" + buyPopupName, false);


            // The unit count icon depends on the shop type. Types with no case leave it unchanged.
            switch (mShopType)
            {
                case eShopType.gold: mUI.EditUISprite("cost_image_count" + buyPopupName, "image_gold_s"); break;
                case eShopType.life: mUI.EditUISprite("cost_image_count" + buyPopupName, "image_arrow_s"); break;
                case eShopType.cash: mUI.EditUISprite("cost_image_count" + buyPopupName, "image_odin_S"); break;
            }

            // A count of 1000 is shown as "+" followed by InsertComma's form of "1000".
            mUI.EditUILabelText("txt_cost_count" + buyPopupName, "+" + mUI.InsertComma(kShopPrice.m_iCount.ToString()));


            // resize image
            UISprite poup_item = (UISprite)mUI.GetUI("popup_item" + buyPopupName);
            poup_item.type = UISprite.Type.Simple;
            poup_item.MakePixelPerfect();

            // resize image
            UISprite poup_item_rune = (UISprite)mUI.GetUI("popup_item_rune" + buyPopupName);
            // The rune sprite is resized as well, although it was hidden above.
            poup_item_rune.type = UISprite.Type.Simple;
            poup_item_rune.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Sends the server request for the pack whose key is stored on the clicked button obj, using
    /// the table chosen by mShopType. Each shop type uses its own lookup method rather than
    /// indexing the table, and a result with m_iIndex 0 stops without sending.
    /// </summary>
    public void SendPacketByType(CUI pkUI, object obj)
    {
        if (pkUI.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null)
            return;

        int nIndex = (int)pkUI.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        // shop index
        CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);        
        switch (mShopType)
        {
            case eShopType.gold:
                {
                    stShopPrice kShopPrice = kShopControl.GetShopGold(nIndex);
                    // An m_iIndex of 0 means no pack was found for this index, so nothing is
                    // sent and the popup stays open.
                    if (kShopPrice.m_iIndex == 0)
                        return;
                    
                    // The Cash balance is compared with the pack's m_iPriceCash cost. If it is
                    // short, the need-cash popup opens instead of an order being sent.
                    if(CSingleton<CClient>.Instance.GameUser.User_Info.Cash < kShopPrice.m_iPriceCash )
                    {
                        pkUI.OpenNeedCashPopup();
                        return;
                    }

                    CGameClient kGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                    // The order carries the pack's own m_iIndex, not the button key. It is sent
                    // only after the lookup and balance checks have passed.
                    kGameClient.SendC_GS_SHOP_GOLD(kShopPrice.m_iIndex);
                }
                break;

            case eShopType.life:
                {
                    // Life packs are looked up through GetShopLife.
                    stShopPrice kShopPrice = kShopControl.GetShopLife(nIndex);

                    if (kShopPrice.m_iIndex == 0)
                        return;

                    // Life packs priced in m_iPricePoint are never sent. The player gets a message
                    // instead.
                    if(kShopPrice.m_iPricePoint > 0)
                    {
                        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("Point is low", null, "RemovePopupUI", pkUI);
                        return;
                    }

                    // Same Cash check as for gold. A Cash of 100 against a price of 150 opens the
                    // need-cash popup, while 150 against 150 passes.
                    if (CSingleton<CClient>.Instance.GameUser.User_Info.Cash < kShopPrice.m_iPriceCash)
                    {
                        pkUI.OpenNeedCashPopup();
                        return;
                    }

                    CGameClient kGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                    kGameClient.SendC_GS_SHOP_LIFE(kShopPrice.m_iIndex);
                }
                break;

            case eShopType.cash:
                {
                    stShopPrice kShopPrice = kShopControl.GetShopCash(nIndex);

                    if (kShopPrice.m_iIndex == 0)
                        return;

                    CGameClient kGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                    // Cash packs skip the balance check, and the purchase request carries the
                    // pack's m_iIndex.
                    kGameClient.SendC_GS_SHOP_PURCHASE(kShopPrice.m_iIndex);
                }
                break;
        }

        // Reached after a packet is sent, and also for shop types with no case, where nothing is
        // sent. The popup is closed and a waiting popup shown, with 10 passed to
        // WaitForCloseEmpty.
        pkUI.RemovePopupUI();

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", pkUI);
        pkUI.StartCoroutine("WaitForCloseEmpty", 10);
    }

    public void PurchaseCallback(string str)
    {        
        // Handles the store's purchase reply, a JSON string with a numeric "response" code. It
        // first calls EH_btn_popup_empty on mUI, so mUI must already be set.
        mUI.EH_btn_popup_empty();

        JSONNode replyData = JSON.Parse(str);
        // A missing or non-numeric response makes int.Parse throw before any popup is shown.
        int nResponse = int.Parse((string)replyData["response"]);

        switch ((BillingManager.GOOGLE_IAB_PURCHASE_RESULT)nResponse)
        {
            case BillingManager.GOOGLE_IAB_PURCHASE_RESULT.SUCCEEDED:

                //receipt check
                string strPayload = (string)replyData["developerPayload"];
                // The token is used below as the key for the saved receipt and is also sent to the
                // server.
                string strToken = (string)replyData["purchaseToken"];
                string strPurchseTime = (string)replyData["purchaseTime"];
                string strProductId = (string)replyData["productId"];
                string strOrderId = (string)replyData["orderId"];                
                                
                // The payload is split on '/', and the part before the first slash is sent as the
                // guid. A payload with no '/' gives one element, so the guid is the whole payload.
                string[] sArray = strPayload.Split('/');

                //TW SG version check
                if (ResourceSwitcher.RealCountryRegion != ResourceSwitcher.eCountryCode.global && sArray.Length > 1)
                {
                    // Outside the global region, a payload "g1/p2" makes "p2" the product id, both
                    // in replyData and in the lookup below. In the global region the store's
                    // productId is kept.
                    strProductId = sArray[1];
                    replyData.Remove("productId");
                    replyData.Add("productId", strProductId);
                }

                //PacketSend                
                CShopControl kShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
                // Cash packs are found by product id here, not by the button index. An id with no
                // match comes back with m_iIndex 0.
                stShopPrice kShopPrice = kShopControl.GetShopCash(strProductId);                

                // An unknown product id shows the failure popup without saving a receipt or
                // sending anything.
                if (kShopPrice.m_iIndex == 0)
                {
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_purchase_failed"), 0, "RemovePopupUI", mUI);
                    return;
                }

                // The nonce from m_iPriceMoney, the pack index and the payload guid are added to
                // the reply before it is saved.
                replyData.Add("nonce", kShopPrice.m_iPriceMoney.ToString());
                replyData.Add("index", kShopPrice.m_iIndex.ToString());
                replyData.Add("guid", sArray[0]);

                // The whole reply, including the added fields, is saved base64-encoded under the
                // purchase token before the packet is sent.
                ReceiptFile.Add(strToken, replyData.SaveToBase64());

                CGameClient kGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                // The request carries the pack index, the guid, the money price, an empty string,
                // and the store's order id, product id, purchase time, payload and token.
                kGameClient.SendC_GS_SHOP_CASH(kShopPrice.m_iIndex, sArray[0], kShopPrice.m_iPriceMoney, string.Empty, strOrderId, strProductId, strPurchseTime, strPayload, strToken);

                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", mUI);
                // As after gold and life requests, a waiting popup is shown with 10 passed to
                // WaitForCloseEmpty.
                mUI.StartCoroutine("WaitForCloseEmpty", 10);

                break;
            case BillingManager.GOOGLE_IAB_PURCHASE_RESULT.CANCELED:
                // A canceled purchase only shows the canceled message. No receipt is saved.
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_purchase_canceled"), 0, "RemovePopupUI", mUI);
                break;
            // Any other response code, including values outside the enum, shows the failure popup.
            default:
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_purchase_failed"), 0, "RemovePopupUI", mUI);
                break;
        }
    }       

    /// <summary>
    /// Lets callers read or set the shop type. Setting it changes which table EH_btn_Buy and
    /// SendPacketByType use, without redrawing any rows.
    /// </summary>
    public eShopType ShopType
    {
        get { return mShopType; }

        set { mShopType = value; }
    }
}
