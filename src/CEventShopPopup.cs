using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer;

public class CEventShopPopup : MonoBehaviour
{
    public const float RARE_ITEM_OPTION_PIVOT = 80f;

    private static CEventShopPopup msInstance = null;
    private string m_strTime;
    private long m_seconds = 0;
    private DateTime m_ExpireDatetime;
    public int m_iEventID;
    public List<CItem> lstEventItem = new List<CItem>();    // Event Shop에서 구입되어 생성된 Item Info 정보들

    public static CEventShopPopup Instance
    {
        get
        {
            if (msInstance == null)
            {
                msInstance = FindObjectOfType(typeof(CEventShopPopup)) as CEventShopPopup;
                if (msInstance == null)
                {
#if UNITY_EDITOR
                    Debug.Log("Could not locate a EventShopPopup GameObject.");
#endif
                    msInstance = new GameObject("CEventShopPopup").AddComponent<CEventShopPopup>();
                }
            }

            return msInstance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        StartCoroutine(OptionTween(1f));
    }

    private void Update()
    {
        if (m_seconds > 0)
        {
            CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
            string nameNum = "_event";

            TimeSpan t = m_ExpireDatetime.Subtract(System.DateTime.Now);
            string remaintime = String.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);

            FC.m_clsNGUIControlItem.EditUILabelText("popup_time" + nameNum, CLocalization.Get("script_eventshop_remaintime") + " : " + remaintime, null);

            if (t.TotalSeconds <= 0)
            {
                FC.m_clsNGUIControlItem.EditUILabelText("popup_time" + nameNum, CLocalization.Get("script_eventshop_remaintime") + " : " + "00:00:00", null);
            }
        }
    }

    private void RemovePopupUI()
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        FC.m_clsNGUIControlItem.RemovePopupUI();
    }

    /// <summary>
    /// On시 지정된 시간동안 보여주는 EventShopPopup을 통해 어떤 아이템이 os+이벤트되었는지 알려줌.
    /// </summary>
    public void ShowEventShopPopup()
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        FC.m_clsNGUIControlItem.RemovePopupUI();

        string nameNum = "_event";
        GameObject popupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_item_Panel"));
        FC.m_clsNGUIControlItem.AddDynamicUI(popupPrefab.transform, "Anchor", nameNum);
        FC.m_clsNGUIControlItem.AddPopupUI("popup_event_item_Panel(Clone)" + nameNum);
        FC.m_clsNGUIControlItem.ActiveUI("Btt_facebook_connect" + nameNum, false, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_help" + nameNum, false, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_facebook_request" + nameNum, false, true);

        FC.m_clsNGUIControlItem.EditUILabelText("popup_title" + nameNum, null, "script_eventshop_popup_title_newshopitem");
        FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_message" + nameNum, null, "script_event_popup_msg_newshopitem");

        Vector3 pos_popup_shop_buy_item_panel_set = FC.m_clsNGUIControlItem.GetLocalPosition("popup_buy_item_Panel_set" + nameNum);
        pos_popup_shop_buy_item_panel_set.z = -300f;
        FC.m_clsNGUIControlItem.SetLocalPosition("popup_buy_item_Panel_set" + nameNum, pos_popup_shop_buy_item_panel_set, null);

        for (int i = 0; i < lstEventItem.Count; i++)
        {
            CItem cItem = lstEventItem[i];
            CItemInfo itemInfo = cItem.Info;
            if (itemInfo.shopType == CItemInfo.e_ShopType.none)
                continue;

            GameObject armorItemGroup = null;
            if (FC.m_clsNGUIControlItem.GetUI("inven_armor(Clone)" + nameNum + i) == null)
            {
                popupPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
                armorItemGroup = (GameObject)GameObject.Instantiate(popupPrefab);
                FC.m_clsNGUIControlItem.AddDynamicUI(armorItemGroup.transform, "select_shop_grid" + nameNum, nameNum + i.ToString());
            }

            // Item Set
            SetShopItem(cItem, nameNum + i, i);
            FC.m_clsNGUIControlItem.ActiveUI("rune_circle" + nameNum + i.ToString(), false, true);
            FC.m_clsNGUIControlItem.ActiveUI("select_box" + nameNum + i.ToString(), false, true);
            FC.m_clsNGUIControlItem.ActiveUI("effect_new" + nameNum + i.ToString(), false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_equip" + nameNum + i.ToString(), false, true);
            FC.m_clsNGUIControlItem.ActiveUI("slot_check" + nameNum + i.ToString(), false, true);
            FC.m_clsNGUIControlItem.ActiveUI("panel_cash_count" + nameNum + i.ToString(), false, true);

            // 아이템 구매 버튼 이벤트 등록
            FC.m_clsNGUIControlItem.EditButtonLinkFunction("Btt_inven" + nameNum + i.ToString(), "EH_btn_shop_item_buy_event", UIButtonMessage.Trigger.OnClick);
            FC.m_clsNGUIControlItem.EditButtonLinkScript("Btt_inven" + nameNum + i.ToString(), this, UIButtonMessage.Trigger.OnClick);
            FC.m_clsNGUIControlItem.SetUIData("Btt_inven" + nameNum + i.ToString(), itemInfo.tableIndex, UIButtonMessage.Trigger.OnClick);
        }

        UIGrid ui_grid = (UIGrid)FC.m_clsNGUIControlItem.GetUI("select_shop_grid" + nameNum);
        ui_grid.cellWidth = 275f;
        FC.m_clsNGUIControlItem.SetUIGridRepositionNow("select_shop_grid" + nameNum, true);
    }

    public void SetExpireDateTime(long _seconds)
    {
        m_seconds = _seconds;
        m_ExpireDatetime = DateTime.Now.AddSeconds(_seconds);
    }

    /// <summary>
    /// 인벤토리 아이템 셋팅
    /// </summary>
    /// <param name="_clsItemInfo"></param>
    /// <param name="uiNum"></param>
    private void SetShopItem(CItem _clsItemInfo, string uiNum, int nIdx)
    {
        // 보여지는 UI 비활성화
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_num" + uiNum, true, true);
        FC.m_clsNGUIControlItem.ActiveUI("img_chapter_bg" + uiNum, true, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_item_g" + uiNum, false, true);

        FC.m_clsNGUIControlItem.ActiveUI("panel_cash" + uiNum, true, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_buy" + uiNum, false, true);

        FC.m_clsNGUIControlItem.ActiveUI("txt_item_Rarity" + uiNum, false, true);
        FC.m_clsNGUIControlItem.ActiveUI("image_grade" + uiNum, true, true);
        FC.m_clsNGUIControlItem.EditUISprite("image_grade" + uiNum, "rarity_" + _clsItemInfo.Info.idxRarity.ToString());
        ((UISprite)FC.m_clsNGUIControlItem.GetUI("image_grade" + uiNum)).MakePixelPerfect();

        FC.m_clsNGUIControlItem.EditUISprite("image_item" + uiNum, _clsItemInfo.Info.resName);

        // 티어 이미지 처리
        if (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin)
            FC.m_clsNGUIControlItem.EditUISprite("cost_image" + uiNum, "image_odin_S");
        else
            FC.m_clsNGUIControlItem.EditUISprite("cost_image" + uiNum, "image_gold_s");


        switch (lstEventItem[nIdx].Part)
        {
            case CItemInfo.e_Part.necklace:
                string tier1 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.m_clsNGUIControlItem.EditUISprite("image_item" + uiNum, "amulet_" + tier1 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.ActiveUI("image_rune" + uiNum, true, true);
                FC.m_clsNGUIControlItem.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.m_clsNGUIControlItem.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            case CItemInfo.e_Part.ring:
                int tier = lstEventItem[nIdx].Info.tableIndex / 100 % 10;
                string tier2 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";

                FC.m_clsNGUIControlItem.EditUISprite("image_item" + uiNum, "ring_" + tier2 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.ActiveUI("image_rune" + uiNum, true, true);
                FC.m_clsNGUIControlItem.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.m_clsNGUIControlItem.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            case CItemInfo.e_Part.earring:
                tier = lstEventItem[nIdx].Info.tableIndex / 100 % 10;
                string tier3 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.m_clsNGUIControlItem.EditUISprite("image_item" + uiNum, "earring_" + tier3 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.ActiveUI("image_rune" + uiNum, true, true);
                FC.m_clsNGUIControlItem.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.m_clsNGUIControlItem.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            default:
                FC.m_clsNGUIControlItem.ActiveUI("image_rune" + uiNum, false, true);
                break;
        }

        FC.m_clsNGUIControlItem.ActiveUI("txt_item_lv" + uiNum, false, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat" + uiNum, true, true);
        FC.m_clsNGUIControlItem.ActiveUI("txt_item_name_set" + uiNum, false, false);
        FC.m_clsNGUIControlItem.EditUILabelText("txt_item_g_num" + uiNum, _clsItemInfo.ENHANCE.ToString(), null);
        FC.m_clsNGUIControlItem.EditUILabelText("txt_item_title" + uiNum, null, _clsItemInfo.Name);

        FC.m_clsNGUIControlItem.EditUILabelText("txt_cost" + uiNum, FC.m_clsNGUIControlItem.InsertComma(lstEventItem[nIdx].iPrice.ToString()), null);
        FC.m_clsNGUIControlItem.EditUILabelText("txt_item_stat" + uiNum, FC.m_clsNGUIControlItem.GetItemPartStat(_clsItemInfo.Part) + " +" + FC.m_clsNGUIControlItem.CalcItemPartStat(_clsItemInfo, -1, -1, -1), null);

        // Option이 있으면 txt 표시 처리
        if (_clsItemInfo.GetOptionValue() != 0)
        {
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_option" + uiNum, true, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_num" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("img_chapter_bg" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_g" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_Rarity" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("image_grade" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat" + uiNum, false, true);

            string percent = string.Empty;
            if (_clsItemInfo.GetOptionType() == 3 || _clsItemInfo.GetOptionType() == 5 || _clsItemInfo.GetOptionType() == 2)
                percent = " %";

            FC.m_clsNGUIControlItem.EditUILabelText("txt_item_option" + uiNum, FC.m_clsNGUIControlItem.GetOptionStringKey(_clsItemInfo) + " + " + _clsItemInfo.GetOptionValue() + percent, null);
        }
        else
        {
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_option" + uiNum, false, true);
        }

        UISprite item_icon_sprite = (UISprite)FC.m_clsNGUIControlItem.GetUI("image_item" + uiNum);
        UISprite Background_icon_sprite = (UISprite)FC.m_clsNGUIControlItem.GetUI("Background" + uiNum);

        item_icon_sprite.type = UISprite.Type.Simple;
        item_icon_sprite.MakePixelPerfect();
        item_icon_sprite.color = new Color(1f, 1f, 1f, 1f);
        Background_icon_sprite.color = new Color(0f, 0.33f, 0.66f, 1f);

        FC.m_clsNGUIControlItem.ActiveUI("Background-sel" + uiNum, false, true);
        FC.m_clsNGUIControlItem.ActiveUI("Background-in" + uiNum, true, true);
        FC.m_clsNGUIControlItem.ActiveUI("Panel_disable" + uiNum, false, true);

        // costume Armor, weapon
        if (_clsItemInfo.Part == CItemInfo.e_Part.costume_armor || _clsItemInfo.Part == CItemInfo.e_Part.costume_weapon || _clsItemInfo.Part == CItemInfo.e_Part.pet)
        {
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_num" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("img_chapter_bg" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_g" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_Rarity" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("image_grade" + uiNum, false, true);

            FC.m_clsNGUIControlItem.ActiveUI("txt_item_lv" + uiNum, false, true);
            FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat" + uiNum, true, true);
            FC.m_clsNGUIControlItem.EditUILabelText("txt_item_stat" + uiNum, "Costume", null);

            if (_clsItemInfo.Part == CItemInfo.e_Part.pet)
                FC.m_clsNGUIControlItem.EditUILabelText("txt_item_stat" + uiNum, "Pet", null);

            if (_clsItemInfo.GetOptionValue() > 0)
                FC.m_clsNGUIControlItem.ActiveUI("txt_item_option" + uiNum, true, true);
        }

        FC.m_clsNGUIControlItem.ActiveUI("item_rare" + uiNum, false, true);
        FC.m_clsNGUIControlItem.SetUISpriteColor("Background" + uiNum, FC.m_clsNGUIControlItem.GetOriginalUIColor("Background" + uiNum));

        // CPO Rare Item 구현
        CItemControl clsItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        if (_clsItemInfo.ENHANCE > 0 && _clsItemInfo.OPTION.Count > 0 && _clsItemInfo.Info.ContentTypeFromPartType(_clsItemInfo.Part) < 9)
        {
            CLotteryOption stTempOptionInfo = clsItemControl.GetLotteryOption(_clsItemInfo.ENHANCE, _clsItemInfo.Info.ContentTypeFromPartType(_clsItemInfo.Part), _clsItemInfo.GetOptionType());
            float optionPercent = (((float)(_clsItemInfo.GetOptionValue() - stTempOptionInfo.m_iMinOption) / (stTempOptionInfo.m_iMaxOption - stTempOptionInfo.m_iMinOption)) * 100f);
            if (optionPercent > RARE_ITEM_OPTION_PIVOT)
            {
                FC.m_clsNGUIControlItem.ActiveUI("item_rare" + uiNum, true, true);
                FC.m_clsNGUIControlItem.SetUISpriteColor("Background" + uiNum, new Color(1, 174f / 255f, 0, 1f));
            }
        }
    }

    public int EventID
    {
        get { return m_iEventID; }
        set { m_iEventID = value; }
    }

    public DateTime ExpireDateTime
    {
        get { return m_ExpireDatetime; }
    }

    private void EH_btn_shop_item_buy_event(object btnObj)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        string btt_name = ((GameObject)btnObj).name;

        for (int i = 0; i < lstEventItem.Count; i++)
        {
            string nameNum = "_event";

            string find_button = "Btt_inven" + nameNum + i.ToString();
            CItemInfo boughtItemInfo = lstEventItem[i].Info;
            if (boughtItemInfo.shopType == CItemInfo.e_ShopType.none)
                continue;

            if (find_button == btt_name)
            {
                ShowShopitemBuyPopup(nameNum + i.ToString(), i);
                break;
            }
        }
    }

    private void ShowShopitemBuyPopup(string uiNum, int nIdx)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        CItemControl clsItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CUserInfo user_info = CSingleton<CClient>.Instance.GameUser.User_Info;

        CItemInfo clsItemInfo = lstEventItem[nIdx].Info;
        if (clsItemInfo == null)
            return;

        if (clsItemInfo.shopType == CItemInfo.e_ShopType.odin && lstEventItem[nIdx].iPrice > user_info.Cash)
        {
            FC.m_clsNGUIControlItem.OpenNeedCashPopup();
            return;
        }
        if (clsItemInfo.shopType == CItemInfo.e_ShopType.coin && lstEventItem[nIdx].iPrice > user_info.Gold)
        {
            FC.m_clsNGUIControlItem.OpenNeedGoldPopup();
            return;
        }

        GameObject popupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));

        FC.m_clsNGUIControlItem.AddDynamicUI(popupPrefab.transform, "Anchor", string.Empty);
        FC.m_clsNGUIControlItem.AddPopupUI("popup_buy_equip_item_Panel(Clone)");

        int nCost = lstEventItem[nIdx].iPrice;

        switch (clsItemInfo.shopType)
        {
            case CItemInfo.e_ShopType.odin: FC.m_clsNGUIControlItem.EditUISprite("popup_image_gold", "image_odin_S"); break;
            case CItemInfo.e_ShopType.coin: FC.m_clsNGUIControlItem.EditUISprite("popup_image_gold", "image_gold_s"); break;
            default: break;
        }

        FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_message", null, "script_const_immediately_buy_txt");
        FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_stat01", FC.m_clsNGUIControlItem.GetItemPartStat(lstEventItem[nIdx].Part) + " +" + FC.m_clsNGUIControlItem.CalcItemPartStat(lstEventItem[nIdx], -1, -1, -1), null);
        FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_cost_num", FC.m_clsNGUIControlItem.InsertComma(nCost.ToString()), null);
        FC.m_clsNGUIControlItem.EditUILabelText("popup_item_name", null, lstEventItem[nIdx].Name);
        FC.m_clsNGUIControlItem.EditUISprite("popup_item", lstEventItem[nIdx].Info.resName);
        FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat_set", true, true);

        FC.m_clsNGUIControlItem.ActiveUI("popup_txt_message", false, true);

        switch (lstEventItem[nIdx].Part)
        {
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                // 코스츔, 무기
                FC.m_clsNGUIControlItem.ActiveUI("popup_rune_circle", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_item_rune", false, true);

                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g_num", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_Rarity", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_rarity_num", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_img_chapter_bg", false, true);

                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_stat", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
                // 코스츔, 무기 외  아이템인경우
                FC.m_clsNGUIControlItem.ActiveUI("popup_rune_circle", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_item_rune", false, true);

                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_rarity_num");
                rarity_sprite.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite.type = UISprite.Type.Simple;
                rarity_sprite.MakePixelPerfect();

                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_g_num", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_stat", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;
            case CItemInfo.e_Part.necklace:
                // 목걸이
                string tier6 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.m_clsNGUIControlItem.ActiveUI("popup_rune_circle", true, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_item_rune", true, true);

                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite2 = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_rarity_num");
                rarity_sprite2.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite2.type = UISprite.Type.Simple;
                rarity_sprite2.MakePixelPerfect();

                FC.m_clsNGUIControlItem.EditUISprite("popup_item", "amulet_" + tier6 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_g_num", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_stat", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.ring:
                // 반지
                string tier5 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.m_clsNGUIControlItem.ActiveUI("popup_rune_circle", true, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_item_rune", true, true);

                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite3 = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_rarity_num");
                rarity_sprite3.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite3.type = UISprite.Type.Simple;
                rarity_sprite3.MakePixelPerfect();

                FC.m_clsNGUIControlItem.EditUISprite("popup_item", "ring_" + tier5 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_g_num", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_stat", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.earring:
                // 귀걸이
                string tier7 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.m_clsNGUIControlItem.ActiveUI("popup_rune_circle", true, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_item_rune", true, true);

                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_g", false, true);
                FC.m_clsNGUIControlItem.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite4 = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_rarity_num");
                rarity_sprite4.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite4.type = UISprite.Type.Simple;
                rarity_sprite4.MakePixelPerfect();

                FC.m_clsNGUIControlItem.EditUISprite("popup_item", "earring_" + tier7 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.m_clsNGUIControlItem.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_g_num", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_stat", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", FC.m_clsNGUIControlItem.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.m_clsNGUIControlItem.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;
        }

        FC.m_clsNGUIControlItem.EditButtonLinkFunction("Btt_shop_buy_item", "EH_btn_shop_item_buy_ok", UIButtonMessage.Trigger.OnClick);
        FC.m_clsNGUIControlItem.EditButtonLinkScript("Btt_shop_buy_item", this, UIButtonMessage.Trigger.OnClick);
        FC.m_clsNGUIControlItem.SetUIData("Btt_shop_buy_item", nIdx, UIButtonMessage.Trigger.OnClick);
        FC.m_clsNGUIControlItem.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        FC.m_clsNGUIControlItem.EditButtonLinkScript("Btt_close", this, UIButtonMessage.Trigger.OnClick);

        UISprite popup_item_sprite = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_item");
        popup_item_sprite.type = UISprite.Type.Simple;
        popup_item_sprite.MakePixelPerfect();

        UISprite popup_item_rune_sprite = (UISprite)FC.m_clsNGUIControlItem.GetUI("popup_item_rune");
        popup_item_rune_sprite.type = UISprite.Type.Simple;
        popup_item_rune_sprite.MakePixelPerfect();
    }

    private void EH_btn_shop_item_buy_ok(object btnObj)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        object tmp_obj = FC.m_clsNGUIControlItem.GetUIData(((GameObject)btnObj).name, UIButtonMessage.Trigger.OnClick);
        if (tmp_obj == null)
            return;

        int nIdx = (int)tmp_obj;

        FC.m_clsNGUIControlItem.RemovePopupUI("popup_buy_equip_item_Panel(Clone)");

        CGameClient clsGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        clsGameClient.SendC_GS_SHOP_ITEM(nIdx, 1);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", FC.m_clsNGUIControlItem);
        FC.m_clsNGUIControlItem.StartCoroutine("WaitForCloseEmpty", 10);

        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(FC.m_clsNGUIControlItem, btnObj, "shop_item_element(Clone)" + nIdx);
    }

    IEnumerator OptionTweenFinished(float delay)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        yield return new WaitForSeconds(delay);

        if (FC.m_clsNGUIControlItem.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
        {
            for (int i = 0; i < 12; i++)
            {
                CItemControl clsItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> dicItemList = clsItemControl.p_ddItemList[(CItemInfo.e_Part)i];

                for (int j = 0; j < lstEventItem.Count; j++)
                {
                    CItemInfo clsItemInfo = lstEventItem[j].Info;
                    if (clsItemInfo.shopType == CItemInfo.e_ShopType.none)
                        continue;

                    if (lstEventItem[j].GetOptionValue() <= 0)
                        continue;

                    if (clsItemInfo.partType == CItemInfo.e_Part.costume_weapon || clsItemInfo.partType == CItemInfo.e_Part.costume_armor || clsItemInfo.partType == CItemInfo.e_Part.pet)
                        continue;

                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_option_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_num_event" + j, true, true);
                    FC.m_clsNGUIControlItem.ActiveUI("img_chapter_bg_event" + j, true, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_event" + j, true, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_Rarity_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("image_grade_event" + j, true, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat_event" + j, true, true);
                }
            }
        }
        StartCoroutine(OptionTween(1f));
    }

    IEnumerator OptionTween(float delay)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        yield return new WaitForSeconds(delay);

        if (FC.m_clsNGUIControlItem.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
        {
            for (int i = 0; i < 12; i++)
            {
                CItemControl clsItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> dicItemList = clsItemControl.p_ddItemList[(CItemInfo.e_Part)i];

                for (int j = 0; j < lstEventItem.Count; j++)
                {
                    CItemInfo clsItemInfo = lstEventItem[j].Info;
                    if (clsItemInfo.shopType == CItemInfo.e_ShopType.none)
                        continue;

                    if (lstEventItem[j].GetOptionValue() <= 0)
                        continue;

                    if (clsItemInfo.partType == CItemInfo.e_Part.costume_weapon || clsItemInfo.partType == CItemInfo.e_Part.costume_armor || clsItemInfo.partType == CItemInfo.e_Part.pet)
                        continue;

                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_option_event" + j, true, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_num_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("img_chapter_bg_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_g_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_Rarity_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("image_grade_event" + j, false, true);
                    FC.m_clsNGUIControlItem.ActiveUI("txt_item_stat_event" + j, false, true);
                }
            }
        }
        StartCoroutine(OptionTweenFinished(1f));
    }
}
