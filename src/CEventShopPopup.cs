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

            FC.UI.EditUILabelText("popup_time" + nameNum, CLocalization.Get("script_eventshop_remaintime") + " : " + remaintime, null);

            if (t.TotalSeconds <= 0)
            {
                FC.UI.EditUILabelText("popup_time" + nameNum, CLocalization.Get("script_eventshop_remaintime") + " : " + "00:00:00", null);
            }
        }
    }

    private void RemovePopupUI()
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        FC.UI.RemovePopupUI();
    }

    /// <summary>
    /// On시 지정된 시간동안 보여주는 EventShopPopup을 통해 어떤 아이템이 os+이벤트되었는지 알려줌.
    /// </summary>
    public void ShowEventShopPopup()
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        FC.UI.RemovePopupUI();

        string nameNum = "_event";
        GameObject popupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_item_Panel"));
        FC.UI.AddDynamicUI(popupPrefab.transform, "Anchor", nameNum);
        FC.UI.AddPopupUI("popup_event_item_Panel(Clone)" + nameNum);
        FC.UI.ActiveUI("Btt_facebook_connect" + nameNum, false, true);
        FC.UI.ActiveUI("txt_help" + nameNum, false, true);
        FC.UI.ActiveUI("txt_facebook_request" + nameNum, false, true);

        FC.UI.EditUILabelText("popup_title" + nameNum, null, "script_eventshop_popup_title_newshopitem");
        FC.UI.EditUILabelText("popup_txt_message" + nameNum, null, "script_event_popup_msg_newshopitem");

        Vector3 pos_popup_shop_buy_item_panel_set = FC.UI.GetLocalPosition("popup_buy_item_Panel_set" + nameNum);
        pos_popup_shop_buy_item_panel_set.z = -300f;
        FC.UI.SetLocalPosition("popup_buy_item_Panel_set" + nameNum, pos_popup_shop_buy_item_panel_set, null);

        for (int i = 0; i < lstEventItem.Count; i++)
        {
            CItem cItem = lstEventItem[i];
            CItemInfo itemInfo = cItem.Info;
            if (itemInfo.shopType == CItemInfo.e_ShopType.none)
                continue;

            GameObject armorItemGroup = null;
            if (FC.UI.GetUI("inven_armor(Clone)" + nameNum + i) == null)
            {
                popupPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
                armorItemGroup = (GameObject)GameObject.Instantiate(popupPrefab);
                FC.UI.AddDynamicUI(armorItemGroup.transform, "select_shop_grid" + nameNum, nameNum + i.ToString());
            }

            // Item Set
            SetShopItem(cItem, nameNum + i, i);
            FC.UI.ActiveUI("rune_circle" + nameNum + i.ToString(), false, true);
            FC.UI.ActiveUI("select_box" + nameNum + i.ToString(), false, true);
            FC.UI.ActiveUI("effect_new" + nameNum + i.ToString(), false, true);
            FC.UI.ActiveUI("txt_equip" + nameNum + i.ToString(), false, true);
            FC.UI.ActiveUI("slot_check" + nameNum + i.ToString(), false, true);
            FC.UI.ActiveUI("panel_cash_count" + nameNum + i.ToString(), false, true);

            // 아이템 구매 버튼 이벤트 등록
            FC.UI.EditButtonLinkFunction("Btt_inven" + nameNum + i.ToString(), "EH_btn_shop_item_buy_event", UIButtonMessage.Trigger.OnClick);
            FC.UI.EditButtonLinkScript("Btt_inven" + nameNum + i.ToString(), this, UIButtonMessage.Trigger.OnClick);
            FC.UI.SetUIData("Btt_inven" + nameNum + i.ToString(), itemInfo.tableIndex, UIButtonMessage.Trigger.OnClick);
        }

        UIGrid ui_grid = (UIGrid)FC.UI.GetUI("select_shop_grid" + nameNum);
        ui_grid.cellWidth = 275f;
        FC.UI.SetUIGridRepositionNow("select_shop_grid" + nameNum, true);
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
        FC.UI.ActiveUI("txt_item_g_num" + uiNum, true, true);
        FC.UI.ActiveUI("img_chapter_bg" + uiNum, true, true);
        FC.UI.ActiveUI("txt_item_g" + uiNum, false, true);

        FC.UI.ActiveUI("panel_cash" + uiNum, true, true);
        FC.UI.ActiveUI("txt_buy" + uiNum, false, true);

        FC.UI.ActiveUI("txt_item_Rarity" + uiNum, false, true);
        FC.UI.ActiveUI("image_grade" + uiNum, true, true);
        FC.UI.EditUISprite("image_grade" + uiNum, "rarity_" + _clsItemInfo.Info.idxRarity.ToString());
        ((UISprite)FC.UI.GetUI("image_grade" + uiNum)).MakePixelPerfect();

        FC.UI.EditUISprite("image_item" + uiNum, _clsItemInfo.Info.resName);

        // 티어 이미지 처리
        if (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin)
            FC.UI.EditUISprite("cost_image" + uiNum, "image_odin_S");
        else
            FC.UI.EditUISprite("cost_image" + uiNum, "image_gold_s");


        switch (lstEventItem[nIdx].Part)
        {
            case CItemInfo.e_Part.necklace:
                string tier1 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.UI.EditUISprite("image_item" + uiNum, "amulet_" + tier1 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.ActiveUI("image_rune" + uiNum, true, true);
                FC.UI.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.UI.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            case CItemInfo.e_Part.ring:
                int tier = lstEventItem[nIdx].Info.tableIndex / 100 % 10;
                string tier2 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";

                FC.UI.EditUISprite("image_item" + uiNum, "ring_" + tier2 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.ActiveUI("image_rune" + uiNum, true, true);
                FC.UI.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.UI.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            case CItemInfo.e_Part.earring:
                tier = lstEventItem[nIdx].Info.tableIndex / 100 % 10;
                string tier3 = (lstEventItem[nIdx].Info.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.UI.EditUISprite("image_item" + uiNum, "earring_" + tier3 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.ActiveUI("image_rune" + uiNum, true, true);
                FC.UI.EditUISprite("image_rune" + uiNum, lstEventItem[nIdx].Info.resName);
                FC.UI.ActiveUI("rune_circle" + uiNum, true, true);
                break;

            default:
                FC.UI.ActiveUI("image_rune" + uiNum, false, true);
                break;
        }

        FC.UI.ActiveUI("txt_item_lv" + uiNum, false, true);
        FC.UI.ActiveUI("txt_item_stat" + uiNum, true, true);
        FC.UI.ActiveUI("txt_item_name_set" + uiNum, false, false);
        FC.UI.EditUILabelText("txt_item_g_num" + uiNum, _clsItemInfo.ENHANCE.ToString(), null);
        FC.UI.EditUILabelText("txt_item_title" + uiNum, null, _clsItemInfo.Name);

        FC.UI.EditUILabelText("txt_cost" + uiNum, FC.UI.InsertComma(lstEventItem[nIdx].Info.buyCost.ToString()), null);
        FC.UI.EditUILabelText("txt_item_stat" + uiNum, FC.UI.GetItemPartStat(_clsItemInfo.Part) + " +" + FC.UI.CalcItemPartStat(_clsItemInfo, -1, -1, -1), null);

        // Option이 있으면 txt 표시 처리
        if (_clsItemInfo.GetOptionValue() != 0)
        {
            FC.UI.ActiveUI("txt_item_option" + uiNum, true, true);
            FC.UI.ActiveUI("txt_item_g_num" + uiNum, false, true);
            FC.UI.ActiveUI("img_chapter_bg" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_g" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_Rarity" + uiNum, false, true);
            FC.UI.ActiveUI("image_grade" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_stat" + uiNum, false, true);

            string percent = string.Empty;
            if (_clsItemInfo.GetOptionType() == 3 || _clsItemInfo.GetOptionType() == 5 || _clsItemInfo.GetOptionType() == 2)
                percent = " %";

            FC.UI.EditUILabelText("txt_item_option" + uiNum, FC.UI.GetOptionStringKey(_clsItemInfo) + " + " + _clsItemInfo.GetOptionValue() + percent, null);
        }
        else
        {
            FC.UI.ActiveUI("txt_item_option" + uiNum, false, true);
        }

        UISprite item_icon_sprite = (UISprite)FC.UI.GetUI("image_item" + uiNum);
        UISprite Background_icon_sprite = (UISprite)FC.UI.GetUI("Background" + uiNum);

        item_icon_sprite.type = UISprite.Type.Simple;
        item_icon_sprite.MakePixelPerfect();
        item_icon_sprite.color = new Color(1f, 1f, 1f, 1f);
        Background_icon_sprite.color = new Color(0f, 0.33f, 0.66f, 1f);

        FC.UI.ActiveUI("Background-sel" + uiNum, false, true);
        FC.UI.ActiveUI("Background-in" + uiNum, true, true);
        FC.UI.ActiveUI("Panel_disable" + uiNum, false, true);

        // costume Armor, weapon
        if (_clsItemInfo.Part == CItemInfo.e_Part.costume_armor || _clsItemInfo.Part == CItemInfo.e_Part.costume_weapon || _clsItemInfo.Part == CItemInfo.e_Part.pet)
        {
            FC.UI.ActiveUI("txt_item_g_num" + uiNum, false, true);
            FC.UI.ActiveUI("img_chapter_bg" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_g" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_Rarity" + uiNum, false, true);
            FC.UI.ActiveUI("image_grade" + uiNum, false, true);

            FC.UI.ActiveUI("txt_item_lv" + uiNum, false, true);
            FC.UI.ActiveUI("txt_item_stat" + uiNum, true, true);
            FC.UI.EditUILabelText("txt_item_stat" + uiNum, "Costume", null);

            if (_clsItemInfo.Part == CItemInfo.e_Part.pet)
                FC.UI.EditUILabelText("txt_item_stat" + uiNum, "Pet", null);

            if (_clsItemInfo.GetOptionValue() > 0)
                FC.UI.ActiveUI("txt_item_option" + uiNum, true, true);
        }

        FC.UI.ActiveUI("item_rare" + uiNum, false, true);
        FC.UI.SetUISpriteColor("Background" + uiNum, FC.UI.GetOriginalUIColor("Background" + uiNum));

        // CPO Rare Item 구현
        CItemControl clsItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        if (_clsItemInfo.ENHANCE > 0 && _clsItemInfo.OPTION.Count > 0 && _clsItemInfo.Info.ContentTypeFromPartType(_clsItemInfo.Part) < 9)
        {
            CLotteryOption stTempOptionInfo = clsItemControl.GetLotteryOption(_clsItemInfo.ENHANCE, _clsItemInfo.Info.ContentTypeFromPartType(_clsItemInfo.Part), _clsItemInfo.GetOptionType());
            float optionPercent = (((_clsItemInfo.GetOptionValue() - stTempOptionInfo.p_iMin) / (stTempOptionInfo.p_iMax - stTempOptionInfo.p_iMin)) * 100f);
            if (optionPercent > RARE_ITEM_OPTION_PIVOT)
            {
                FC.UI.ActiveUI("item_rare" + uiNum, true, true);
                FC.UI.SetUISpriteColor("Background" + uiNum, new Color(1, 174f / 255f, 0, 1f));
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

        if (clsItemInfo.shopType == CItemInfo.e_ShopType.odin && lstEventItem[nIdx].Info.buyCost > user_info.Cash)
        {
            FC.UI.OpenNeedCashPopup();
            return;
        }
        if (clsItemInfo.shopType == CItemInfo.e_ShopType.coin && lstEventItem[nIdx].Info.buyCost > user_info.Gold)
        {
            FC.UI.OpenNeedGoldPopup();
            return;
        }

        GameObject popupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));

        FC.UI.AddDynamicUI(popupPrefab.transform, "Anchor", string.Empty);
        FC.UI.AddPopupUI("popup_buy_equip_item_Panel(Clone)");

        int nCost = lstEventItem[nIdx].Info.buyCost;

        switch (clsItemInfo.shopType)
        {
            case CItemInfo.e_ShopType.odin: FC.UI.EditUISprite("popup_image_gold", "image_odin_S"); break;
            case CItemInfo.e_ShopType.coin: FC.UI.EditUISprite("popup_image_gold", "image_gold_s"); break;
            default: break;
        }

        FC.UI.EditUILabelText("popup_txt_message", null, "script_const_immediately_buy_txt");
        FC.UI.EditUILabelText("popup_txt_stat01", FC.UI.GetItemPartStat(lstEventItem[nIdx].Part) + " +" + FC.UI.CalcItemPartStat(lstEventItem[nIdx], -1, -1, -1), null);
        FC.UI.EditUILabelText("popup_txt_cost_num", FC.UI.InsertComma(nCost.ToString()), null);
        FC.UI.EditUILabelText("popup_item_name", null, lstEventItem[nIdx].Name);
        FC.UI.EditUISprite("popup_item", lstEventItem[nIdx].Info.resName);
        FC.UI.ActiveUI("txt_item_stat_set", true, true);

        FC.UI.ActiveUI("popup_txt_message", false, true);

        switch (lstEventItem[nIdx].Part)
        {
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                // 코스츔, 무기
                FC.UI.ActiveUI("popup_rune_circle", false, true);
                FC.UI.ActiveUI("popup_item_rune", false, true);

                FC.UI.ActiveUI("popup_txt_item_g", false, true);
                FC.UI.ActiveUI("popup_txt_item_g_num", false, true);
                FC.UI.ActiveUI("popup_txt_item_Rarity", false, true);
                FC.UI.ActiveUI("popup_rarity_num", false, true);
                FC.UI.ActiveUI("popup_img_chapter_bg", false, true);

                FC.UI.EditUILabelText("popup_txt_item_stat", FC.UI.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.UI.EditUILabelText("popup_txt_item_option", FC.UI.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.UI.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
                // 코스츔, 무기 외  아이템인경우
                FC.UI.ActiveUI("popup_rune_circle", false, true);
                FC.UI.ActiveUI("popup_item_rune", false, true);

                FC.UI.ActiveUI("popup_txt_item_g", false, true);
                FC.UI.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite = (UISprite)FC.UI.GetUI("popup_rarity_num");
                rarity_sprite.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite.type = UISprite.Type.Simple;
                rarity_sprite.MakePixelPerfect();

                FC.UI.EditUILabelText("popup_txt_item_g_num", FC.UI.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.UI.EditUILabelText("popup_txt_item_stat", FC.UI.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.UI.EditUILabelText("popup_txt_item_option", FC.UI.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.UI.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;
            case CItemInfo.e_Part.necklace:
                // 목걸이
                string tier6 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.UI.ActiveUI("popup_rune_circle", true, true);
                FC.UI.ActiveUI("popup_item_rune", true, true);

                FC.UI.ActiveUI("popup_txt_item_g", false, true);
                FC.UI.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite2 = (UISprite)FC.UI.GetUI("popup_rarity_num");
                rarity_sprite2.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite2.type = UISprite.Type.Simple;
                rarity_sprite2.MakePixelPerfect();

                FC.UI.EditUISprite("popup_item", "amulet_" + tier6 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.UI.EditUILabelText("popup_txt_item_g_num", FC.UI.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.UI.EditUILabelText("popup_txt_item_stat", FC.UI.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.UI.EditUILabelText("popup_txt_item_option", FC.UI.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.UI.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.ring:
                // 반지
                string tier5 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.UI.ActiveUI("popup_rune_circle", true, true);
                FC.UI.ActiveUI("popup_item_rune", true, true);

                FC.UI.ActiveUI("popup_txt_item_g", false, true);
                FC.UI.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite3 = (UISprite)FC.UI.GetUI("popup_rarity_num");
                rarity_sprite3.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite3.type = UISprite.Type.Simple;
                rarity_sprite3.MakePixelPerfect();

                FC.UI.EditUISprite("popup_item", "ring_" + tier5 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.UI.EditUILabelText("popup_txt_item_g_num", FC.UI.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.UI.EditUILabelText("popup_txt_item_stat", FC.UI.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.UI.EditUILabelText("popup_txt_item_option", FC.UI.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.UI.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;

            case CItemInfo.e_Part.earring:
                // 귀걸이
                string tier7 = (clsItemInfo.shopType == CItemInfo.e_ShopType.odin) ? "S" : "A";
                FC.UI.ActiveUI("popup_rune_circle", true, true);
                FC.UI.ActiveUI("popup_item_rune", true, true);

                FC.UI.ActiveUI("popup_txt_item_g", false, true);
                FC.UI.ActiveUI("popup_txt_item_Rarity", false, true);

                UISprite rarity_sprite4 = (UISprite)FC.UI.GetUI("popup_rarity_num");
                rarity_sprite4.spriteName = "rarity_" + lstEventItem[nIdx].Info.idxRarity;
                rarity_sprite4.type = UISprite.Type.Simple;
                rarity_sprite4.MakePixelPerfect();

                FC.UI.EditUISprite("popup_item", "earring_" + tier7 + "_0" + lstEventItem[nIdx].Info.resName.Substring(10));
                FC.UI.EditUISprite("popup_item_rune", lstEventItem[nIdx].Info.resName);

                FC.UI.EditUILabelText("popup_txt_item_g_num", FC.UI.GetUILabelText("txt_item_g_num" + uiNum), null);
                FC.UI.EditUILabelText("popup_txt_item_stat", FC.UI.GetUILabelText("txt_item_stat" + uiNum), null);

                if (lstEventItem[nIdx].GetOptionValue() > 0)
                    FC.UI.EditUILabelText("popup_txt_item_option", FC.UI.GetUILabelText("txt_item_option" + uiNum), null);
                else
                    FC.UI.EditUILabelText("popup_txt_item_option", string.Empty, null);
                break;
        }

        FC.UI.EditButtonLinkFunction("Btt_shop_buy_item", "EH_btn_shop_item_buy_ok", UIButtonMessage.Trigger.OnClick);
        FC.UI.EditButtonLinkScript("Btt_shop_buy_item", this, UIButtonMessage.Trigger.OnClick);
        FC.UI.SetUIData("Btt_shop_buy_item", nIdx, UIButtonMessage.Trigger.OnClick);
        FC.UI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        FC.UI.EditButtonLinkScript("Btt_close", this, UIButtonMessage.Trigger.OnClick);

        UISprite popup_item_sprite = (UISprite)FC.UI.GetUI("popup_item");
        popup_item_sprite.type = UISprite.Type.Simple;
        popup_item_sprite.MakePixelPerfect();

        UISprite popup_item_rune_sprite = (UISprite)FC.UI.GetUI("popup_item_rune");
        popup_item_rune_sprite.type = UISprite.Type.Simple;
        popup_item_rune_sprite.MakePixelPerfect();
    }

    private void EH_btn_shop_item_buy_ok(object btnObj)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        object tmp_obj = FC.UI.GetUIData(((GameObject)btnObj).name, UIButtonMessage.Trigger.OnClick);
        if (tmp_obj == null)
            return;

        int nIdx = (int)tmp_obj;

        FC.UI.RemovePopupUI("popup_buy_equip_item_Panel(Clone)");

        CGameClient clsGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        clsGameClient.SendC_GS_SHOP_ITEM(nIdx, 1);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", FC.UI);
        FC.UI.StartCoroutine("WaitForCloseEmpty", 10);

        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(FC.UI, btnObj, "shop_item_element(Clone)" + nIdx);
    }

    IEnumerator OptionTweenFinished(float delay)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        yield return new WaitForSeconds(delay);

        if (FC.UI.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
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

                    FC.UI.ActiveUI("txt_item_option_event" + j, false, true);
                    FC.UI.ActiveUI("txt_item_g_num_event" + j, true, true);
                    FC.UI.ActiveUI("img_chapter_bg_event" + j, true, true);
                    FC.UI.ActiveUI("txt_item_g_event" + j, true, true);
                    FC.UI.ActiveUI("txt_item_Rarity_event" + j, false, true);
                    FC.UI.ActiveUI("image_grade_event" + j, true, true);
                    FC.UI.ActiveUI("txt_item_stat_event" + j, true, true);
                }
            }
        }
        StartCoroutine(OptionTween(1f));
    }

    IEnumerator OptionTween(float delay)
    {
        CFileControl FC = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        yield return new WaitForSeconds(delay);

        if (FC.UI.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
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

                    FC.UI.ActiveUI("txt_item_option_event" + j, true, true);
                    FC.UI.ActiveUI("txt_item_g_num_event" + j, false, true);
                    FC.UI.ActiveUI("img_chapter_bg_event" + j, false, true);
                    FC.UI.ActiveUI("txt_item_g_event" + j, false, true);
                    FC.UI.ActiveUI("txt_item_Rarity_event" + j, false, true);
                    FC.UI.ActiveUI("image_grade_event" + j, false, true);
                    FC.UI.ActiveUI("txt_item_stat_event" + j, false, true);
                }
            }
        }
        StartCoroutine(OptionTweenFinished(1f));
    }
}
