/*
 * Drives the equipment inventory screen. For the chosen equipment part it lists the player's owned
 * items and then the table items still for sale in one horizontally scrolled grid, shows the
 * centered slot against the equipped item, and lets the player turn a 3D preview of the character.
 * Tab buttons send a part request, and ProcessGS_C_TYPE_ITEM replaces the local items of that
 * part; InitScroll then rebuilds the grid through InitInven and InitEquipItem. Each frame Update
 * finds the slot nearest the panel centre, and SetCurrentItem binds buttons for it, using
 * m_listInvenItem and m_listShopItem to turn view indices back into item IDs or table indices.
 * Equip, sell, level-up, rarity-up and buy actions send a packet, show a waiting popup and finish
 * in the matching Process handler, while m_bRaritySend and m_bUpgradeSend keep Close_AllPopup from
 * removing result popups mid-animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using NetworkLibrary;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using NetworkLibrary.P2P;
using GameServer;

using UnityEngine;

/// <summary>
/// Derives from CUI, whose helpers (ActiveUI, EditUILabelText, SetUIData, EditButtonLinkFunction
/// and so on) address UI elements by name. Every grid slot is one instance of the inven_armor
/// prefab, and its child elements share base names with the slot's view index appended, so
/// "txt_item_stat901" is the stat label of slot 901. Most methods below build such names by string
/// concatenation, so a view index, a suffix such as "_event", and the prefab's element names must
/// all agree.
/// </summary>
public class CInvenPartUI : CUI
{
    /// <summary>
    /// Sort kinds for EH_btn_Align_item. The value arrives as the int UI data of the pressed sort
    /// button and is cast straight to this enum, so the data stored on those buttons must match
    /// these ordinals: 1 for grade, 2 for option, 3 for type.
    /// </summary>
    enum e_Align
    {
        none,
        grade,
        option,
        type,
    }

    /// <summary>
    /// Remembers the last sort kind together with its direction. Pressing the same kind again flips
    /// between its _asc and _desc states; choosing a different kind always starts at that kind's
    /// _asc state, because the toggle only compares against the _asc value of the kind pressed.
    /// </summary>
    enum e_AlignSubState
    {
        none,
        grade_asc,
        grade_desc,
        option_asc,
        option_desc,
        type_asc,
        type_desc,
    }
    /// <summary>
    /// Which popup workflow is open. Close_AllPopup returns it to none; EH_btn_Info reads it so a
    /// second press reuses the open detail panel instead of stacking another one.
    /// </summary>
    enum InvenMode
    {
        none,
        sell,
        upgrade,
        rarity,
        info,
    }

    /// <summary>
    /// Serves two jobs: the inventory/shop toggle handled by SetListMode, and, through
    /// GetCurrentComponentListType, telling whether the selected view index belongs to an owned
    /// item or a shop item.
    /// </summary>
    enum ListMode
    {
        inven,
        shop,
    }

    /// <summary>
    /// Seconds the Upgrade_arrow sprite takes to fill from 0 to 1 in EndRarityUp.
    /// </summary>
    private const float RARITY_ARROW_FILL_TIME = 1.8f;
    /// <summary>
    /// Seconds EndRarityUp waits before EndRarityEffectPrev rebuilds the popup; at 2 against a fill
    /// time of 1.8 the arrow has finished filling before the next-step preview appears.
    /// </summary>
    private const float RARITY_EFFECT_DELAY = 2f;
    /// <summary>
    /// Percent threshold for the rare frame: an option whose value lies more than 80 percent of the
    /// way from its lottery minimum to its maximum gets the orange background and item_rare mark
    /// (see SetShopItem and SetItemUI).
    /// </summary>
    public const float RARE_OPTION_RATE = 80f;

    /// <summary>
    /// Part whose items the grid shows. Tab handlers write it before sending the part request, and
    /// ProcessGS_C_TYPE_ITEM overwrites it with the part named in the reply; Start sends the
    /// field's default value on first entry.
    /// </summary>
    private CItemInfo.e_Part m_eSelectPart;
    /// <summary>
    /// True while the current touch started on an object whose name contains "Btt_comment"; only
    /// then does Update rotate the preview model.
    /// </summary>
    private bool m_bDragging = false;
    /// <summary>
    /// Per-frame rotation amounts derived from the mouse axes in Update; only the X value is
    /// applied, as a turn about the up axis.
    /// </summary>
    private float m_fSpeedX = .0f;
    private float m_fSpeedY = .0f;
    /// <summary>
    /// Atlas resource path, display name and stat label of the selected part, filled by
    /// ProcessGS_C_TYPE_ITEM from the part and reused by every slot, popup and equipped-item view
    /// built afterwards.
    /// </summary>
    private string m_sMainUnitAtlas = string.Empty;
    private string m_sMainUnitName = string.Empty;
    private string m_sMainUnitStat = string.Empty;
    /// <summary>
    /// IDs of items marked as selected. EH_btn_Info shows the first of them, or adds the equipped
    /// item when the list is empty; ProcessGS_C_EQUIP_ITEM and ThisOnDestroy clear it.
    /// </summary>
    private List<long> m_listCheckItem = new List<long>();
    /// <summary>
    /// Touch start position seen on the previous frame; a new raycast runs only when the start
    /// position changes, which happens once per new touch.
    /// </summary>
    private Vector2 m_vTouchOld = Vector2.zero;
    /// <summary>
    /// Preview character units. All code here reads only element 0, and ResetPreviewModel removes
    /// that element before adding the replacement, so a new unit takes its place.
    /// </summary>
    private List<CUnit> m_listPreviewUnit = new List<CUnit>();
    /// <summary>
    /// Set once the preview object has been moved to layer 8; ResetPreviewModel clears it so the
    /// next model receives the same layer and animation setup in Update.
    /// </summary>
    private bool m_bRenderEnable = false;
    /// <summary>
    /// One-shot guard so Update builds the first preview only once, after loading completes and the
    /// first part list has arrived.
    /// </summary>
    private bool m_bPreviewCreated = false;
    /// <summary>
    /// m_vLimit scales the raw mouse axis values; m_vMouseMoveMaxValue then clamps the scaled value
    /// before deltaTime is applied, bounding the turn speed.
    /// </summary>
    private Vector2 m_vLimit = new Vector2(500f, 500f);
    private Vector2 m_vMouseMoveMaxValue = new Vector2(1000f, 1000f);
    /// <summary>
    /// Table codes passed to the global UI as the preview's weapon and armor; they are written to 0
    /// whenever the preview should start from zero values, and set from an item's Code or a shop
    /// table index when a slot is selected.
    /// </summary>
    private int m_iPreviewItemIndex;
    private int m_iPreviewCostumeIndex;
    /// <summary>
    /// Tab page: 0 shows the five equipment tabs, 1 shows the costume and pet tabs. CanUpgrade and
    /// ExistNewItem show a tab's badge only when its page is the visible one.
    /// </summary>
    private int m_iMenuView;
    private InvenMode m_eInvenMode = InvenMode.none;
    private ListMode m_eListMode = ListMode.inven;
    private e_AlignSubState m_eAlignSubState = e_AlignSubState.none;
    private short m_iMinUpgradeLevel = 30;
    /// <summary>
    /// First view index for inventory slots; InitInven numbers the owned items of the part
    /// consecutively from here, in display order.
    /// </summary>
    private short m_iItemStartID = 901;
    /// <summary>
    /// View indices from this value up are treated as shop slots by GetCurrentComponentListType,
    /// SetCurrentItem and CurrentItemStatView; weapon shop slots are offset by this value in
    /// InitInven.
    /// </summary>
    private short m_iShopStartID = 1000;
    /// <summary>
    /// Maps a shop slot's view index to its item table index; rebuilt by every InitInven.
    /// </summary>
    private Dictionary<int, int> m_listShopItem = new Dictionary<int, int>();
    /// <summary>
    /// Maps an inventory slot's view index to the owned item's ID; m_listInvenItemKeys holds the
    /// reverse direction for GetItemKey.
    /// </summary>
    Dictionary<int, long> m_listInvenItem = new Dictionary<int, long>();
    private Dictionary<long, int> m_listInvenItemKeys = new Dictionary<long, int>();
    
    /// <summary>
    /// Set once the first part list has been received; together with the client loading flags it
    /// allows Update to create the preview.
    /// </summary>
    private bool m_bArmorCheck = false;
    /// <summary>
    /// m_bUpgradeSend and m_bRaritySend are set from sending a level-up or rarity request until its
    /// result animation reaches a set point. While either is true Close_AllPopup returns at once,
    /// so the result popups stay up.
    /// </summary>
    private bool m_bUpgradeSend = false;
    private bool m_bRaritySend = false;
    /// <summary>
    /// Set while the rarity popup opened by EH_btn_Rarity is expected to be open. When Update finds
    /// that popup gone, for whatever reason, it clears this and restores the equip panel and rarity
    /// button.
    /// </summary>
    private bool m_bRarityPreview = false;
    /// <summary>
    /// Reset to 0 after the sell and info popups are filled.
    /// </summary>
    private int m_iSelectCount = 0;
    /// <summary>
    /// View index of the slot currently centered and selected, with 0 meaning none. SetCurrentItem
    /// updates it when GetCurrentComponentIndex reports a different slot, and InitScroll resets it
    /// after each rebuild.
    /// </summary>
    private int m_iClickCount = 0;
    private CMessageProcess m_cMessageProcess;
    /// <summary>
    /// List type of the selected slot, computed from its view index; equip, sell, upgrade and
    /// rarity buttons act only when it is ListMode.inven.
    /// </summary>
    private CInvenPartUI.ListMode m_eForceAlign;
    /// <summary>
    /// Whether the selected slot has an option line that the InvenArmorOptionTween loop alternates
    /// with its chapter and grade display.
    /// </summary>
    private bool m_bTweenEnd = false;
    /// <summary>
    /// Closes item popups and returns selection, drag, render, sort and mode state to their
    /// defaults. Close_AllPopup does nothing while a level-up or rarity send is pending, so those
    /// popups are left in place in that case.
    /// </summary>
    void ThisOnDestroy()
    {
        Close_AllPopup();
        m_listCheckItem.Clear();
        m_bDragging = false;
        m_vTouchOld = Vector2.zero;
        m_bRenderEnable = false;
        m_bArmorCheck = false;
        m_iSelectCount = 0;
        m_eAlignSubState = e_AlignSubState.none;
        m_eInvenMode = InvenMode.none;
        m_listInvenItemKeys.Clear();
    }

    /// <summary>
    /// Sets the scene name and initialises the client singleton before the UI setup calls.
    /// </summary>
    void Awake()
    {
        m_strCurUI = CDefine.SCENE_NAME_INVENITEM;
        CSingleton<CClient>.Instance.Init();
        InitUI();
        Init3DUI();
    }

    /// <summary>
    /// Hides all new-item badges and fills the profile header, then requests the item list for
    /// m_eSelectPart. The grid itself is built only when that reply reaches ProcessGS_C_TYPE_ITEM,
    /// so nothing in the list exists before then.
    /// </summary>
    void Start()
    {
        ActiveUI("new_item_bow", false);
        ActiveUI("new_item_armor", false);
        ActiveUI("new_item_amulet", false);
        ActiveUI("new_item_ring", false);
        ActiveUI("new_item_ear", false);
        ActiveUI("new_item_armor_cos", false);
        ActiveUI("new_item_bow_cos", false);
        ActiveUI("new_item_dragon", false);
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        EditUILabelText("Lv_count", unitControl.ExpToLevel(myInfo.Exp).ToString());
        int gainExp = unitControl.LevelToGainExp(myInfo.Exp);
        int needExp = unitControl.LevelNeedExp(unitControl.ExpToLevel(myInfo.Exp));
        // Progress within the current level: exp gained so far against the amount the level needs.
        // The label shows it scaled to percent and floored by FloorPoint; the slider receives the
        // raw rate.
        float expRate = CDefine.CalPercent(needExp, gainExp);
        EditUILabelText("exp_count", CDefine.FloorPoint(expRate * 100f, 1f) + "%");
        EditUISliderValue("exp_Prog", expRate);
        // Marks the current level as seen by copying it into m_iLastLevel.
        if (myInfo.m_iLastLevel != myInfo.m_iCurrentLevel)
        {
            myInfo.m_iLastLevel = myInfo.m_iCurrentLevel;
        }
        string userName = CSingleton<CNetClient>.Instance.m_strNickName;
        // A missing or empty nickname hides the name label instead of showing a blank one.
        if (userName == string.Empty || userName == null)
        {
            ActiveUI("txt_player_name", false);
        }
        else
        {
            ActiveUI("txt_player_name", true);
            EditUILabelText("txt_player_name", userName);
        }
        ResetProfileImage("img_player_profile");
        // The mission button is rebound to this screen's handler.
        EditButtonLinkScript("Btt_select_mission", this);
        EditButtonLinkFunction("Btt_select_mission", "EH_btn_GoSelectMission");
        // Starts the endless one-second loop in which InvenArmorOptionTween and
        // InvenArmorOptionTweenFinished alternate the selected slot between its option line and
        // its chapter and grade display.
        StartCoroutine(InvenArmorOptionTween(1f));
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)m_eSelectPart);
        // A waiting popup covers the screen until the part list arrives; WaitForCloseEmpty is
        // started by name with 10 as its argument, and each Process handler calls
        // EH_btn_popup_empty first.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
        // The game mode is set to the normal map type on entering this screen.
        CSingleton<CClient>.Instance.GameMode.SetMapType(stMapInfo.e_Type.normal, 0, false);
        int curLv = unitControl.ExpToLevel(myInfo.Exp);
        // The new-shop-item notice is considered only when InitScroll will not replace the screen
        // with the enable-PVP popup, which requires level 5 or more with PVP still off; the global
        // flag makes it one-time.
        if (curLv < 5 || myInfo.EnablePVP)
        {
            if (CSingleton<CGlobalUI>.Instance.m_bChapterClearNotice)
            {
                InitChapterClearNotice();
            }
        }
    }

    /// <summary>
    /// Frame work in order: one-time preview creation, client and UI update, restoring the equip
    /// panel after the rarity popup, Escape handling, following the centered slot, dragging the
    /// preview, and refreshing the quest and upgrade badges.
    /// </summary>
    void Update()
    {
        // The first preview waits for default settings, controls and files to finish loading and
        // for m_bArmorCheck; m_bPreviewCreated then stops this block from running again.
        if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() && CSingleton<CClient>.Instance.IsControlLoadComplete() &&
            CSingleton<CClient>.Instance.IsFileLoadComplete() && m_bArmorCheck && !m_bPreviewCreated)
        {
            // Clears the global preview codes so the first model starts from 0 values rather than
            // a previous screen's choice.
            CSingleton<CGlobalUI>.Instance.m_iPreview_ItemIndex = 0;
            CSingleton<CGlobalUI>.Instance.m_iPreview_CostumeIndex = 0;
            m_bPreviewCreated = true;
            // When a reset was requested elsewhere, the flag is consumed here and the model is
            // made with true after the old object is found and removed; without a pending reset
            // the model is made with false.
            if (CSingleton<CGlobalUI>.Instance.m_bItemReset)
            {
                CSingleton<CGlobalUI>.Instance.m_bItemReset = false;
                // The old preview object is found by account id + "c0". It is destroyed before a
                // new one is made, so two models never show at once.
                GameObject oldPreview = GameObject.Find(CSingleton<CClient>.Instance.GameUser.AccountID + "c" + 0);
                if (oldPreview != null)
                {
                    RendererEnableUI(string.Empty, false, oldPreview);
                    UnityEngine.Object.Destroy(oldPreview);
                    m_listPreviewUnit.Add(CGlobalUI.MakePreviewUnit(this, true));
                }
            }
            else
            {
                m_listPreviewUnit.Add(CGlobalUI.MakePreviewUnit(this, false));
            }
        }
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        // However the rarity popup closes, the rarity button and the equipped-item panel come
        // back; Btt_inven_buy stays hidden until a shop slot is selected again.
        if (!IsExistPopUIName("popup_upgrade_rarity_panel(Clone)") && m_bRarityPreview)
        {
            m_bRarityPreview = false;
            ActiveUI("equip_item", true);
            ActiveUI("Btt_inven_rarity", true);
            ActiveUI("Btt_inven_buy", false);
            InitEquipItem();
        }
        // Escape is ignored while a gacha, share or lotto result popup is open. Item popups close
        // together; otherwise ExistProcessEscape is asked first and only when it returns false
        // does the screen go back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsExistPopUIName("popup_cash_gacha_open(Clone)"))
            {
                return;
            }
            if (IsExistPopUIName("popup_gacha_open(Clone)"))
            {
                return;
            }
            if (IsExistPopUIName("popup_gacha_open_multi(Clone)"))
            {
                return;
            }
            if (IsExistPopUIName("popup_share_result(Clone)") || IsExistPopUIName("popup_share_reward(Clone)") ||
                IsExistPopUIName("popup_lotto_result(Clone)"))
            {
                return;
            }
            if (IsExistPopUIName("popup_sell_item_Panel(Clone)") || IsExistPopUIName("popup_upgrade_item_panel(Clone)") ||
                IsExistPopUIName("popup_item_craft_Panel(Clone)") || IsExistPopUIName("popup_item_detail_Panel(Clone)") ||
                IsExistPopUIName("popup_align_rune(Clone)"))
            {
                Close_AllPopup();
            }
            else if (!ExistProcessEscape())
            {
                EH_btn_GoBack();
            }
        }
        // GetCurrentComponentIndex also zeroes the panel's momentum on each call. A changed
        // centered slot starts SetCurrentItem, which repeats the comparison after its wait, so
        // only a still-different slot is rebuilt.
        int index = GetCurrentComponentIndex();
        if (index > 0 && m_iClickCount != index)
        {
            StartCoroutine(SetCurrentItem(0f));
        }
        else if (m_iClickCount == 0 && index == 0)
        {
            ActiveUI("Btt_inven_rarity", false);
            ActiveUI("equip_item", false);
            ActiveUI("Btt_inven_buy", false);
        }
        // Rotation and layer setup wait until the first preview unit exists and reports bLoadSync;
        // each missing step returns from Update, which also skips the badge refresh below for that
        // frame.
        if (m_bPreviewCreated)
        {
            if (m_listPreviewUnit == null)
            {
                return;
            }
            if (m_listPreviewUnit.Count == 0)
            {
                return;
            }
            if (m_listPreviewUnit[0] == null)
            {
                return;
            }
            if (!m_listPreviewUnit[0].bLoadSync)
            {
                return;
            }
            // Dragging is allowed only when input may reach the screen, no popup blocks it and the
            // model object exists.
            if (CSingleton<CInput>.Instance.IsCanScreen() && !RestPopupUI() && m_listPreviewUnit[0].Visual.cGameObj != null)
            {
                Vector2 touchPos = CSingleton<CInput>.Instance.GetStartPosition();
                if (m_vTouchOld != touchPos)
                {
                    RaycastHit hit;
                    // The ray runs from the touch start position through the UI camera, and the
                    // drag counts only when the first hit object's name contains "Btt_comment"; a
                    // miss leaves hit.transform null and dragging off.
                    Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(new Vector3(touchPos.x, touchPos.y)), out hit);
                    m_bDragging = hit.transform != null && hit.transform.name.Contains("Btt_comment");
                }
                if (m_bDragging)
                {
                    // Example: a Mouse X axis of 0.02 gives 0.02*500 = 10, inside the ±1000 clamp;
                    // at a deltaTime of 0.016 the model turns 0.16 degrees about the up axis, in
                    // the opposite sense to the axis sign because of the negation below.
                    m_fSpeedX = Mathf.Clamp(Input.GetAxis("Mouse X") * m_vLimit.x, -m_vMouseMoveMaxValue.x, m_vMouseMoveMaxValue.x) * Time.deltaTime;
                    m_fSpeedY = Mathf.Clamp(Input.GetAxis("Mouse Y") * m_vLimit.y, -m_vMouseMoveMaxValue.y, m_vMouseMoveMaxValue.y) * Time.deltaTime;
                    m_listPreviewUnit[0].Visual.cGameObj.transform.Rotate(Vector3.up * -m_fSpeedX);
                }
                // Storing the start position makes later frames of the same touch skip the raycast
                // and keep the drag decision.
                m_vTouchOld = touchPos;
            }
            // Once SetLayer has moved the model to layer 8 and reports true, arrow01 is hidden
            // and, when m_iAnimState is 0, the model plays its Select state. m_bRenderEnable makes
            // this run once per model.
            if (!m_bRenderEnable && SetLayer(string.Empty, 8, true, m_listPreviewUnit[0].Visual.cGameObj))
            {
                m_bRenderEnable = true;
                RendererEnableUI("arrow01", false, GameObject.Find("arrow01"));
                if (CSingleton<CClient>.Instance.GameUser.User_Info.m_iAnimState == 0)
                {
                    m_listPreviewUnit[0].SetAnimState(CAnimatorController.e_State.Select, false, false);
                }
            }
        }
        SetUpDownArrow();
        CanUpgrade();
        // The quest button shows while at least one quest is cleared.
        CQuestControl questControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
        int clearCount = questControl.QuestClearCount();
        ActiveUI("Btt_quest", clearCount > 0);
    }

    /// <summary>
    /// Dispatches the item-related game server replies to their handlers by sub-type; other
    /// sub-types pass through without effect here.
    /// </summary>
    public override void NetworkMessageParser(CGamePacket.SUB wSub, PKS_PACKET p)
    {
        switch (wSub)
        {
            case CGamePacket.SUB.GS_C_TYPE_ITEM:
                ProcessGS_C_TYPE_ITEM(p as CGamePacket.GS_C_TYPE_ITEM);
                break;
            case CGamePacket.SUB.GS_C_EQUIP_ITEM:
                ProcessGS_C_EQUIP_ITEM(p as CGamePacket.GS_C_EQUIP_ITEM);
                break;
            case CGamePacket.SUB.GS_C_SELL_ITEM:
                ProcessGS_C_SELL_ITEM(p as CGamePacket.GS_C_SELL_ITEM);
                break;
            case CGamePacket.SUB.GS_C_UPGRADE_ITEM:
                ProcessGS_C_UPGRADE_ITEM(p as CGamePacket.GS_C_UPGRADE_ITEM);
                break;
            case CGamePacket.SUB.GS_C_RARITY_UP_ITEM:
                ProcessGS_C_RARITY_UP_ITEM(p as CGamePacket.GS_C_RARITY_UP_ITEM);
                break;
        }
    }

    /// <summary>
    /// Applies the server's item list for one part: resets the tab highlights, takes the part from
    /// the reply, picks the preview codes, replaces the local items of that part and schedules the
    /// grid rebuild.
    /// </summary>
    void ProcessGS_C_TYPE_ITEM(GameServer.CGamePacket.GS_C_TYPE_ITEM p)
    {
        EH_btn_popup_empty();

        // On error the waiting popup is already closed and the previous grid stays as it was;
        // m_eSelectPart may already hold the part a tab handler set.
        if (p.sError != (byte)CommonNet.ErrorNum.None)
        {
            return;
        }

        // Any open rarity popup and all old slots are removed before the new part is shown.
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        ClearGridElement("select_inven_grid", "inven_armor");
        ActiveUI("seleted_tab_bow", false);
        ActiveUI("seleted_tab_armor", false);
        ActiveUI("seleted_tab_amulet", false);
        ActiveUI("seleted_tab_ring", false);
        ActiveUI("seleted_tab_ear", false);
        ActiveUI("seleted_tab_armor_cos", false);
        ActiveUI("seleted_tab_bow_cos", false);
        ActiveUI("seleted_tab_dragon", false);
        SetListMode(m_eListMode, false);

        // The part comes from the reply, so the tab highlight and everything built below match
        // what the server sent.
        m_eSelectPart = (CItemInfo.e_Part)p.type.n;
        switch (m_eSelectPart)
        {
            case CItemInfo.e_Part.weapon:
                ActiveUI("seleted_tab_bow", true);
                break;
            case CItemInfo.e_Part.armor:
                ActiveUI("seleted_tab_armor", true);
                break;
            case CItemInfo.e_Part.necklace:
                ActiveUI("seleted_tab_amulet", true);
                break;
            case CItemInfo.e_Part.ring:
                ActiveUI("seleted_tab_ring", true);
                break;
            case CItemInfo.e_Part.earring:
                ActiveUI("seleted_tab_ear", true);
                break;
            case CItemInfo.e_Part.costume_armor:
                ActiveUI("seleted_tab_armor_cos", true);
                break;
            case CItemInfo.e_Part.costume_weapon:
                ActiveUI("seleted_tab_bow_cos", true);
                break;
            case CItemInfo.e_Part.pet:
                ActiveUI("seleted_tab_dragon", true);
                break;
            default:
                break;
        }

        // Atlas, name and stat label are looked up once per part and reused by every slot.
        m_sMainUnitAtlas = GetItemPartAtlas(m_eSelectPart);
        m_sMainUnitName = GetItemPartName(m_eSelectPart);
        m_sMainUnitStat = GetItemPartStat(m_eSelectPart);
        // Preview codes prefer the equipped costume weapon or armor over the base item of the same
        // slot; with neither equipped the code stays 0.
        m_iPreviewItemIndex = 0;
        m_iPreviewCostumeIndex = 0;
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem kItem = null;
        kItem = myInfo.GetItemParts(CItemInfo.e_Part.weapon);
        if (myInfo.GetItemParts(CItemInfo.e_Part.costume_weapon) != null)
        {
            kItem = myInfo.GetItemParts(CItemInfo.e_Part.costume_weapon);
        }
        if (kItem != null)
        {
            m_iPreviewItemIndex = kItem.Code;
        }
        kItem = myInfo.GetItemParts(CItemInfo.e_Part.armor);
        if(myInfo.GetItemParts(CItemInfo.e_Part.costume_armor) != null)
        {
            kItem = myInfo.GetItemParts(CItemInfo.e_Part.costume_armor);
        }
        if (kItem != null)
        {
            m_iPreviewCostumeIndex = kItem.Code;
        }

        // Old items of this part are removed before the reply's items are added, so the local list
        // for this part mirrors the reply.
        myInfo.RemoveItemListParts(m_eSelectPart);
        if (p.itemList.array != null && p.itemList.array.Length > 0)
        {
            int array_num = 0;
            foreach (CGamePacket.PackItem it in p.itemList.array)
            {
                CItem cItem = new CItem(it);
                // Items are added only when the item and bitNum arrays have the same length; each
                // item takes the bitNum entry at its own position as m_iRateCount. With unequal
                // lengths no item of this part is added.
                if (p.itemList.array.Length == p.bitNum.array.Length)
                {
                    cItem.m_iRateCount = p.bitNum.array[array_num].n;
                    myInfo.AddItem(cItem);
                }
                array_num++;
            }
        }
        // With nothing of this part in the user's items, the elements with suffix "0" are given
        // the empty-slot look.
        if (myInfo.GetItemParts(m_eSelectPart) == null)
        {
            SetEquipEmpty(0.ToString());
        }
        // Lets Update create the first preview; InitScroll then builds the grid on a later frame.
        m_bArmorCheck = true;
        StartCoroutine(InitScroll(0f, false));
    }

    /// <summary>
    /// Handles the equip and unequip reply. The item's local flag is inverted, so one request type
    /// serves both directions.
    /// </summary>
    void ProcessGS_C_EQUIP_ITEM(GameServer.CGamePacket.GS_C_EQUIP_ITEM p)
    {
        EH_btn_popup_empty();

        if (p.sError != (byte)CommonNet.ErrorNum.None)
        {
            return;
        }

        // Leaves any popup mode and clears the checked items before the grid is rebuilt.
        m_eInvenMode = InvenMode.none;
        m_listCheckItem.Clear();
        string previewKey = string.Empty;

        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem checkItem = myInfo.GetItem(p.uidx.n);
        if (checkItem != null)
        {
            if (!checkItem.m_bEquip)
            {
                myInfo.EquipItem(p.uidx.n);
            }
            else
            {
                myInfo.UnEquipItem(p.uidx.n);
            }

            // For weapon and armor tabs both preview codes return to 0, because previewKey is
            // still empty at this point and the condition holds.
            if (((m_eSelectPart == CItemInfo.e_Part.weapon) || (m_eSelectPart == CItemInfo.e_Part.armor)))
            {

                checkItem = myInfo.GetItemParts(m_eSelectPart);

                if (previewKey == string.Empty || previewKey != checkItem.Info.resName)
                {
                    m_iPreviewItemIndex = 0;
                    m_iPreviewCostumeIndex = 0;
                }
            }
            // Pet changes raise the global m_bPreviewPetReset flag.
            if (m_eSelectPart == CItemInfo.e_Part.pet)
            {
                CSingleton<CGlobalUI>.Instance.m_bPreviewPetReset = true;
            }
        }
        // Passes true as the unused option flag; the rebuild is the same as after a part switch.
        StartCoroutine(InitScroll(0f, true));
    }

    void ProcessGS_C_SELL_ITEM(GameServer.CGamePacket.GS_C_SELL_ITEM p)
    {
        EH_btn_popup_empty();
        if (p.sError != (byte)CommonNet.ErrorNum.None)
        {
            return;
        }
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        // The reply's price is the new gold total, and the popup reports the difference. Example:
        // 1,200 gold before and 1,500 after gives "300" through InsertComma.
        int addCount = p.price.n - myInfo.Gold;
        myInfo.Gold = p.price.n;
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("Sell your equipment and has obtained a " + InsertComma(addCount.ToString()) + "gold.", 0, "RemovePopupUI", this);

        // Each sold item in the reply is removed locally by its uid; a null array removes nothing.
        if (p.itemList.array != null)
        {
            for (int i = 0; i < p.itemList.array.Length; i++)
            {
                myInfo.RemoveItem(p.itemList.array[i].uidx.n);
            }
        }

        // The sell popup is removed and the grid rebuilt so the sold slot disappears.
        RemovePopupUI("popup_sell_item_Panel(Clone)");
        StartCoroutine(InitScroll(0f, false));
    }

    void ProcessGS_C_UPGRADE_ITEM(GameServer.CGamePacket.GS_C_UPGRADE_ITEM p)
    {
        EH_btn_popup_empty();
        // The waiting popup and the keyed confirm popup close first, so an error reply leaves
        // neither hanging.
        RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.POPUP_KEY);
        if (p.sError != (byte)CommonNet.ErrorNum.None)
        {
            return;
        }

        // Saves local file state, stops the rarity button's scale tween, copies the server's item
        // over the local one and sets gold from the reply total.
        CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        fc.SaveFile();

        DestroyTweenType("Btt_inven_rarity_Set", typeof(TweenScale));
        CItem cItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(p.item.uidx.n);
        cItem.Copy(p.item);
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = p.price.n;
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        // Refreshes only the slot whose mapped ID matches the upgraded item, and the equipped view
        // with it.
        foreach (int key in m_listInvenItem.Keys)
        {
            if (m_listInvenItem[key] == cItem.ID)
            {
                SetItemUI(cItem, key.ToString());
                InitEquipItem();
            }
        }
        // EndUpgrade shows the result panel, reports quest progress and, for a request sent from
        // here, starts the delayed level display.
        EndUpgrade(cItem);
    }

    void ProcessGS_C_RARITY_UP_ITEM(GameServer.CGamePacket.GS_C_RARITY_UP_ITEM p)
    {
        EH_btn_popup_empty();
        if (p.sError != (byte)CommonNet.ErrorNum.None)
        {
            return;
        }
        // Both global flags are raised so the next InitScroll neither restarts the rarity tween
        // nor shows the chapter explanation.
        CSingleton<CGlobalUI>.Instance.m_bRarityUpResult = true;
        CSingleton<CGlobalUI>.Instance.m_bChapterupResult = true;

        CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        fc.SaveFile();

        DestroyTweenType("Btt_inven_rarity_Set", typeof(TweenScale));
        CItem cItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(p.item.uidx.n);
        cItem.Copy(p.item);
        // is_status becomes the item's m_iRateCount, which feeds the bonus chance shown in the
        // next preview.
        cItem.m_iRateCount = p.is_status.n;
        // Cash and gold come from the reply as totals, not as changes.
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = p.up_pay.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = p.price.n;
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        EndRarityUp(cItem, p.is_upgrade.b);
    }

    #region UI_Control
    /// <summary>
    /// Rebuilds the grid and equipped panel, returns the panel to its start position and clears the
    /// selection. Even with a time of 0 the body resumes on a later frame.
    /// </summary>
    public IEnumerator InitScroll(float time, bool option = false)
    {
        yield return new WaitForSeconds(time);
        // Old slots are removed before InitInven creates new ones, since InitInven only creates a
        // slot when no element of that name is found.
        ClearGridElement("select_inven_grid", "inven_armor");
        InitInven();
        InitEquipItem();
        EH_btn_popup_empty();
        SetUIDraggablePanelLastPos("select_inven_Panel", GetOriginalUIPosition("select_inven_Panel"));
        m_iClickCount = 0;
        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        int curLv = unitControl.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp);
        // At level 5 or more without PVP enabled, a popup whose only button goes to the main scene
        // replaces the upgrade hints. Example: level 6 turns %1 in the text into "6".
        if (curLv >= 5 && !CSingleton<CClient>.Instance.GameUser.User_Info.EnablePVP)
        {
            string popupText = CLocalization.Get("script_enable_pvp_gomain");
            popupText = popupText.Replace("%1", curLv.ToString());
            GameObject popUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
            AddDynamicUI(popUp.transform, "Anchor", string.Empty);
            EditUILabelText("txt_popup_set_ok_contents", popupText);
            EditUILabelText("txt_ok_popup_ok", null, "script_gomain");
            EditButtonLinkScript("Btt_popup_set_ok", this);
            EditButtonLinkFunction("Btt_popup_set_ok", "EH_btn_GoMain");
            AddPopupUI("popup_set_ok(Clone)");
        }
        else
        {
            // When the part has an upgradable item, the rarity button's tween starts unless a
            // rarity result was just received.
            if (CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(m_eSelectPart))
            {
                bool start = (CSingleton<CGlobalUI>.Instance.m_bRarityUpResult)
                    ? false : true;
                // The chapter-upgrade explanation appears only while m_bChapterupResult is false
                // and the player stands beyond zone 1 or beyond stage 3, e.g. zone 1 stage 4. The
                // flag is saved to file at once, and the tween is forced on even after a rarity
                // result.
                if(!CSingleton<CGlobalUI>.Instance.m_bChapterupResult)
                {
                    int current_location = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerLocation();
                    if (current_location > 0)
                    {
                        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
                        stMapInfo current_stage = mapControl.GetMapInfo(current_location);
                        if (current_stage.us_ZoneNum > 1 || current_stage.us_StageNum > 3)
                        {
                            GameObject popUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
                            AddDynamicUI(popUp.transform, "Anchor", string.Empty);
                            EditUILabelText("txt_popup_set_ok_contents", null, "script_popup_upgrade_item");
                            EditButtonLinkFunction("Btt_popup_set_ok", "RemovePopupUI");
                            EditButtonLinkScript("Btt_popup_set_ok", this);
                            AddPopupUI("popup_set_ok(Clone)");
                            CSingleton<CGlobalUI>.Instance.m_bChapterupResult = true;
                            start = true;

                            CFileControl fc = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                            fc.SaveFile();
                        }
                    }
                }
                if (start)
                {
                    SetTweenerEnable("Btt_inven_rarity_Set", true);
                }
            }
        }
        // Refreshes the new-item badges for the visible tab page.
        ExistNewItem();
    }

    void EH_btn_GoMain()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_MAIN, 0f));
    }

    /// <summary>
    /// Removes every descendant of the grid, active or not, whose name contains elementName.
    /// GetComponentsInChildren returns each component, so an object holding several components
    /// passes its name to RemoveDynamicUI once per component.
    /// </summary>
    void ClearGridElement(string gridName, string elementName)
    {
        Component grid = GetUI(gridName);
        if (grid != null)
        {
            Component[] children = grid.GetComponentsInChildren<Component>(true);
            foreach (Component child in children)
            {
                if (child.name.Contains(elementName))
                {
                    RemoveDynamicUI(child.name);
                }
            }
        }
    }

    /// <summary>
    /// Builds the grid: first the owned items of the selected part, numbered from m_iItemStartID
    /// with equipped items first, then the part's shop items the user does not own, sorted by
    /// chapter and rarity. Fills the three maps that selection and buttons use.
    /// </summary>
    void InitInven()
    {
        GameObject original = ResourceSwitcher.Load("Prefabs/UI/inven_armor") as GameObject;
        GameObject newObject = null;
        List<CItem> inven = CSingleton<CClient>.Instance.GameUser.User_Info.Items;
        // Copy of the order left by EH_btn_Align_item, used as tie-break in the sort below.
        List<CItem> alignedOrder = new List<CItem>(inven);
        inven.Sort(
            delegate(CItem p1, CItem p2)
            {
                // Sort keys: equipped items map to 1 and others to 0, and the result is p2 minus
                // p1, so equipped items come first. Items with the same flag keep their order
                // from before the sort (the chosen alignment), since List.Sort alone is unstable.
                return (p1.m_bEquip != p2.m_bEquip) ? ((p2.m_bEquip) ? 1 : 0) - ((p1.m_bEquip) ? 1 : 0) : alignedOrder.IndexOf(p1) - alignedOrder.IndexOf(p2);
            }
            );
        
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        Dictionary<int, CItemInfo> shopItems = itemControl.p_ddItemList[m_eSelectPart];
        int userChapter = myInfo.GetPlayerChapter();
        
        GameObject shopItem = null;
        // All three maps are rebuilt from scratch on each call.
        m_listShopItem.Clear();
        m_listInvenItem.Clear();
        m_listInvenItemKeys.Clear();
        int invenIndex = m_iItemStartID;
        
        for (int i = 0; i < inven.Count; i++)
        {
            CItem cItem = inven[i];
            if (cItem.Part != m_eSelectPart)
            {
                continue;
            }
            // A slot is created only when no element of this name exists, and only then is its
            // item recorded in m_listInvenItem.
            if(GetUI("inven_armor(Clone)" + invenIndex) == null)
            {
                newObject = Instantiate(original) as GameObject;
                AddDynamicUI(newObject.transform, "select_inven_grid", invenIndex.ToString());
                m_listInvenItem.Add(invenIndex, cItem.ID);
            }
            // Shop-only elements and selection marks are hidden before SetItemUI fills the slot.
            ActiveUI("rune_circle" + invenIndex, false);
            ActiveUI("select_box" + invenIndex, false);
            ActiveUI("effect_new" + invenIndex, false);
            ActiveUI("panel_cash" + invenIndex, false);
            ActiveUI("panel_cash_count" + invenIndex, false);
            SetItemUI(cItem, invenIndex.ToString());
            // Dictionary.Add throws on a repeated key, so each item ID may appear only once among
            // the user's items of this part.
            m_listInvenItemKeys.Add(cItem.ID, invenIndex);
            invenIndex++;
        }

        List<CItemInfo> sortItemList = new List<CItemInfo>();
        foreach (int key in shopItems.Keys)
        {
            sortItemList.Add(shopItems[key]);
        }
        sortItemList.Sort(delegate(CItemInfo p1, CItemInfo p2)
        {
            // Chapter dominates through the factor 1000 and rarity breaks ties. Example: chapter 1
            // rarity 5 against chapter 2 rarity 1 gives -1000+4 = -996, so the chapter 1 item
            // comes first; same chapter with rarity 3 against 1 gives 2, so rarity 1 comes first.
            return (p1.m_iIndexChapter - p2.m_iIndexChapter) * 1000 + p1.idxRarity - p2.idxRarity;
        });

        foreach (CItemInfo info in sortItemList)
        {
            // Weapon shop slots are offset by m_iShopStartID; other parts use the table index
            // itself as the view index.
            int viewIndex = info.tableIndex;
            if (m_eSelectPart == CItemInfo.e_Part.weapon)
            {
                viewIndex += m_iShopStartID;
            }
            // Items without a shop type, and items the user already owns, get no shop slot.
            if (info.shopType == CItemInfo.e_ShopType.none)
            {
                continue;
            }
            if (myInfo.ExistItem(info.tableIndex))
            {
                continue;
            }

            // As with inventory slots, the slot and its map entry are created only when no element
            // of that name is present.
            if(GetUI("inven_armor(Clone)" + viewIndex) == null)
            {
                shopItem = Instantiate(original) as GameObject;
                AddDynamicUI(shopItem.transform, "select_inven_grid", viewIndex.ToString());
                m_listShopItem.Add(viewIndex, info.tableIndex);
            }
            
            // The cash icon uses the part's atlas, loaded by path for each shop slot.
            GameObject bow = ResourceSwitcher.Load(m_sMainUnitAtlas, typeof(GameObject)) as GameObject;
            UIAtlas atlas = bow.GetComponent(typeof(UIAtlas)) as UIAtlas;
            
            EditUISpriteAtlas("image_cash" + viewIndex, atlas);
            ActiveUI("rune_circle" + viewIndex, false);
            // Items from a chapter above the player's show locked. Others show as buyable, and
            // those of the player's current chapter get an "OPEN" badge once the player is past
            // chapter 1.
            if (info.m_iIndexChapter > userChapter)
            {
                this.SetShopLock(info, viewIndex);
                ActiveUI("effect_new" + viewIndex, false);
            }
            else
            {
                this.SetShopItem(info, viewIndex.ToString());
                if (myInfo.GetPlayerChapter() > 1 &&
                    info.m_iIndexChapter == myInfo.GetPlayerChapter())
                {
                    EditUILabelText("effect_new" + viewIndex, "OPEN");
                    ActiveUI("effect_new" + viewIndex, true);
                }
            }
            ActiveUI("select_box" + viewIndex, false);
            ActiveUI("txt_equip" + viewIndex, false);
            ActiveUI("slot_check" + viewIndex, false);
            ActiveUI("panel_cash_count" + viewIndex, false);
        }

        SetUIGridRepositionNow("select_inven_grid", true);
        // The counter starts at 0 because nothing is selected yet; SetCurrentItem replaces it with
        // the slot position.
        string slotCountString = "(0 of " + (m_listInvenItem.Count + m_listShopItem.Count).ToString() + ")";
        EditUILabelText("txt_slot_count", slotCountString);
    }

    /// <summary>
    /// Fills the equipped-item panel for the selected part and the character summary. With nothing
    /// equipped in that part it returns before touching any label, leaving the previous values.
    /// </summary>
    void InitEquipItem()
    {
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem kItem = myInfo.GetItemParts(m_eSelectPart);
        if (kItem == null)
        {
            return;
        }
        ActiveUI("txt_equip_equip", kItem.m_bEquip);
        EditUILabelText("txt_item_name_equip", null, kItem.Name);
        EditUILabelText("txt_item_g_num_equip", kItem.ENHANCE.ToString());
        ActiveUI("txt_item_g_equip", false);
        ActiveUI("txt_item_lv_equip", false);
        ActiveUI("txt_item_Rarity_equip", false);
        // The grade sprite name is "rarity_" followed by ENHANCE_PLUS, e.g. "rarity_3".
        EditUISprite("image_grade_equip", "rarity_" + kItem.ENHANCE_PLUS);
        (GetUI("image_grade_equip") as UISprite).MakePixelPerfect();
        EditUISprite("image_item_equip", kItem.Info.resName);
        EditUILabelText("txt_item_stat_equip", m_sMainUnitStat + " +" + CalcItemPartStat(kItem));
        // Weapon, armor, costume and pet parts hide the rune elements; the three jewelry parts
        // build a separate main sprite and show the resource sprite as the rune.
        switch (m_eSelectPart)
        {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                ActiveUI("image_rune_equip", false);
                ActiveUI("rune_circle_equip", false);
                break;
            case CItemInfo.e_Part.necklace:
                string type;
                if (kItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                // Jewelry sprite names join a prefix, "S" for odin shop items or "A" otherwise,
                // "_0", and the resource name from character 10 on. Substring(10) needs a resName
                // of at least 10 characters, else it throws.
                EditUISprite("image_item_equip", "amulet_" + type + "_0" + kItem.Info.resName.Substring(10));
                ActiveUI("image_rune_equip", true);
                EditUISprite("image_rune_equip", kItem.Info.resName);
                ActiveUI("rune_circle_equip", true);
                break;
            case CItemInfo.e_Part.ring:
                if (kItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item_equip", "ring_" + type + "_0" + kItem.Info.resName.Substring(10));
                ActiveUI("image_rune_equip", true);
                EditUISprite("image_rune_equip", kItem.Info.resName);
                ActiveUI("rune_circle_equip", true);
                break;
            case CItemInfo.e_Part.earring:
                if (kItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item_equip", "earring_" + type + "_0" + kItem.Info.resName.Substring(10));
                ActiveUI("image_rune_equip", true);
                EditUISprite("image_rune_equip", kItem.Info.resName);
                ActiveUI("rune_circle_equip", true);
                break;
        }
        // Only the first option is shown. Aim speed, critical rate and damage reduction options
        // get a " %" suffix.
        if (GetOptionStringKey(kItem).Length > 0)
        {
            string unitSuffix = string.Empty;
            if (kItem.OPTION[0].eOption == eItemOption.aim_speed ||
                kItem.OPTION[0].eOption == eItemOption.critical_rate ||
                kItem.OPTION[0].eOption == eItemOption.damage_down)
            {
                unitSuffix = " %";
            }
            EditUILabelText("txt_item_option_equip", GetOptionStringKey(kItem) + " +" + kItem.OPTION[0].fValue.ToString() + unitSuffix);
        }
        else
        {
            EditUILabelText("txt_item_option_equip", string.Empty);
        }

        // Attack and defence are the main player's floored stats with thousands separators; the
        // comparison labels are cleared here and set by CurrentItemStatView.
        EditUILabelText("txt_character_info_attack",
             "ATTACK : " + InsertComma(
                 Mathf.FloorToInt(myInfo.GetMainPlayer().ATK).ToString()));
        EditUILabelText("txt_character_info_defence",
                        "DEFENCE : " + InsertComma(
                           Mathf.FloorToInt(myInfo.GetMainPlayer().DEF).ToString()));
        EditUILabelText("txt_character_info_attack_value", string.Empty);
        EditUILabelText("txt_character_info_defence_value", string.Empty);
        // Skill rows show the equipped earring, necklace and ring with their stat bonus, or blank
        // labels when that slot is empty.
        if (myInfo.GetItemParts(CItemInfo.e_Part.earring) != null)
        {
            EditUILabelText("txt_skill_info_fire", null, myInfo.GetItemParts(CItemInfo.e_Part.earring).Name);
            EditUILabelText("txt_skill_info_fire_value", "+" + CalcItemPartStat(myInfo.GetItemParts(CItemInfo.e_Part.earring)));
        }
        else
        {
            EditUILabelText("txt_skill_info_fire", string.Empty);
            EditUILabelText("txt_skill_info_fire_value", string.Empty);
        }
        if (myInfo.GetItemParts(CItemInfo.e_Part.necklace) != null)
        {
            EditUILabelText("txt_skill_info_holy", null, myInfo.GetItemParts(CItemInfo.e_Part.necklace).Name);
            EditUILabelText("txt_skill_info_holy_value", "+" + CalcItemPartStat(myInfo.GetItemParts(CItemInfo.e_Part.necklace)));
        }
        else
        {
            EditUILabelText("txt_skill_info_holy", string.Empty);
            EditUILabelText("txt_skill_info_holy_value", string.Empty);
        }
        if (myInfo.GetItemParts(CItemInfo.e_Part.ring) != null)
        {
            EditUILabelText("txt_skill_info_light", null, myInfo.GetItemParts(CItemInfo.e_Part.ring).Name);
            EditUILabelText("txt_skill_info_light_value", "+" + CalcItemPartStat(myInfo.GetItemParts(CItemInfo.e_Part.ring)));
        }
        else
        {
            EditUILabelText("txt_skill_info_light", string.Empty);
            EditUILabelText("txt_skill_info_light_value", string.Empty);
        }
        // The equipped sprite is switched to Simple and resized to its native size after its name
        // changes.
        UISprite image = GetUI("image_item_equip") as UISprite;
        image.type = UISprite.Type.Simple;
        image.MakePixelPerfect();
    }

    /// <summary>
    /// Sets up one shop slot, suffix viewIndex, as buyable: rarity sprite, price with odin or gold
    /// icon, stat or option line, jewelry rune, and rare frame. InitChapterClearNotice also uses it
    /// for event popup slots keyed "_event" plus the table index.
    /// </summary>
    void SetShopItem(CItemInfo item, string viewIndex)
    {
        ActiveUI("txt_item_g_num" + viewIndex, true);
        ActiveUI("img_chapter_bg" + viewIndex, true);
        ActiveUI("txt_item_g" + viewIndex, false);
        ActiveUI("panel_cash" + viewIndex, true);
        ActiveUI("txt_buy" + viewIndex, false);
        ActiveUI("txt_item_Rarity" + viewIndex, false);
        ActiveUI("image_grade" + viewIndex, true);
        EditUISprite("image_grade" + viewIndex, "rarity_" + item.idxRarity);
        (GetUI("image_grade" + viewIndex) as UISprite).MakePixelPerfect();
        EditUISprite("image_item" + viewIndex, item.resName);

        // Odin shop items show the odin cost icon; every other shop type shows gold.
        if (item.shopType == CItemInfo.e_ShopType.odin)
        {
            EditUISprite("cost_image" + viewIndex, "image_odin_S");
        }
        else
        {
            EditUISprite("cost_image" + viewIndex, "image_gold_s");
        }
        switch (item.partType)
        {
            case CItemInfo.e_Part.necklace:
                string type;
                if(item.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + viewIndex, "amulet_" + type + "_0" + item.resName.Substring(10));
                ActiveUI("image_rune" + viewIndex, true);
                EditUISprite("image_rune" + viewIndex, item.resName);
                ActiveUI("rune_circle" + viewIndex, true);
                break;
            case CItemInfo.e_Part.ring:
                if (item.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + viewIndex, "ring_" + type + "_0" + item.resName.Substring(10));
                ActiveUI("image_rune" + viewIndex, true);
                EditUISprite("image_rune" + viewIndex, item.resName);
                ActiveUI("rune_circle" + viewIndex, true);
                break;
            case CItemInfo.e_Part.earring:
                if (item.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + viewIndex, "earring_" + type + "_0" + item.resName.Substring(10));
                ActiveUI("image_rune" + viewIndex, true);
                EditUISprite("image_rune" + viewIndex, item.resName);
                ActiveUI("rune_circle" + viewIndex, true);
                break;
            default:
                ActiveUI("image_rune" + viewIndex, false);
                break;
        }
        ActiveUI("txt_item_lv" + viewIndex, false);
        ActiveUI("txt_item_stat" + viewIndex, true);
        ActiveUI("txt_item_name_set" + viewIndex, false, false);
        EditUILabelText("txt_item_g_num" + viewIndex, item.m_iIndexChapter.ToString());
        EditUILabelText("txt_item_title" + viewIndex, null, item.name);
        EditUILabelText("txt_cost" + viewIndex, InsertComma(item.buyCost.ToString()));
        EditUILabelText("txt_item_stat" + viewIndex, GetItemPartStat(item.partType) + " +" + CalcItemPartStat(item));
        // An item with an option shows only the option line; chapter, grade and stat elements are
        // hidden, and the option loop later flips them back while the slot is selected.
        if (item.m_iOption != 0)
        {
            ActiveUI("txt_item_option" + viewIndex, true);
            ActiveUI("txt_item_g_num" + viewIndex, false);
            ActiveUI("img_chapter_bg" + viewIndex, false);
            ActiveUI("txt_item_g" + viewIndex, false);
            ActiveUI("txt_item_Rarity" + viewIndex, false);
            ActiveUI("image_grade" + viewIndex, false);
            ActiveUI("txt_item_stat" + viewIndex, false);
            string unitSuffix = string.Empty;
            if (item.m_iOptionType == (int)eItemOption.aim_speed || 
                item.m_iOptionType == (int)eItemOption.critical_rate ||
                item.m_iOptionType == (int)eItemOption.damage_down)
            {
                unitSuffix = " %";
            }
            EditUILabelText("txt_item_option" + viewIndex, GetOptionStringKey(item) +" + " + item.m_iOption.ToString() + unitSuffix);
        }
        else
        {
            ActiveUI("txt_item_option" + viewIndex, false);
        }
        UISprite iconImage = GetUI("image_item" + viewIndex) as UISprite;
        UISprite iconShopImage = GetUI("Background" + viewIndex) as UISprite;

        iconImage.type = UISprite.Type.Simple;
        iconImage.MakePixelPerfect();
        iconImage.color = new Color(1f, 1f, 1f, 1f);
        // The shop background tint marks the slot as a shop item rather than an owned one.
        iconShopImage.color = new Color(0, .33f, .66f, 1.0f);

        ActiveUI("Background-sel" + viewIndex, false);
        ActiveUI("Background-in" + viewIndex, true);
        ActiveUI("Panel_disable" + viewIndex, false);

        // Costume and pet items show "Costume" or "Pet" in the stat label instead of chapter and
        // grade.
        if(item.partType == CItemInfo.e_Part.costume_armor || item.partType == CItemInfo.e_Part.costume_weapon
            || item.partType == CItemInfo.e_Part.pet)
        {
            ActiveUI("txt_item_g_num" + viewIndex, false);
            ActiveUI("img_chapter_bg" + viewIndex, false);
            ActiveUI("txt_item_g" + viewIndex, false);
            ActiveUI("txt_item_Rarity" + viewIndex, false);
            ActiveUI("image_grade" + viewIndex, false);
            ActiveUI("txt_item_lv" + viewIndex, false);
            ActiveUI("txt_item_stat" + viewIndex, true);

            EditUILabelText("txt_item_stat" + viewIndex, "Costume");
            if (item.partType == CItemInfo.e_Part.pet)
            {
                EditUILabelText("txt_item_stat" + viewIndex, "Pet");
            }
            if (item.m_iOption > 0)
            {
                ActiveUI("txt_item_option" + viewIndex, true);
            }
        }

        // The rare frame is cleared first, then set only when the option is high in its range.
        ActiveUI("item_rare" + viewIndex, false);
        SetUISpriteColor("Background" + viewIndex, GetOriginalUIColor("Background" + viewIndex));

        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Only items with a chapter, an option and a content type below 9 are tested. Example:
        // minimum 10, maximum 20, option 19 gives (19-10)/10*100 = 90 > 80, so rare; 18 gives
        // exactly 80 and is not. The float cast makes the division non-truncating.
        if (item.m_iIndexChapter > 0 && item.m_iOption > 0 && item.ContentTypeFromPartType(item.partType) < 9)
        {
            CLotteryOption lotteryMinMax = itemControl.GetLotteryOption(item.m_iIndexChapter, item.ContentTypeFromPartType(item.partType), item.m_iOptionType);
            float ratePer = (float)(item.m_iOption - lotteryMinMax.m_iMinOption) / (lotteryMinMax.m_iMaxOption - lotteryMinMax.m_iMinOption) * 100f;
            if (ratePer > RARE_OPTION_RATE)
            {
                ActiveUI("item_rare" + viewIndex, true);
                SetUISpriteColor("Background" + viewIndex, new Color(255/255f, 174/255f, 0/255f, 255/255f));
            }
        }
    }

    /// <summary>
    /// Shows a shop slot as locked until its chapter is reached: greyed background, disable panel
    /// with the chapter requirement, and both the tap and long-press handlers cleared with data 0.
    /// </summary>
    void SetShopLock(CItemInfo item, int ivewIndex)
    {
        ActiveUI("txt_item_g_num" + ivewIndex, true);
        ActiveUI("img_chapter_bg" + ivewIndex, true);
        ActiveUI("txt_item_g" + ivewIndex, false);
        ActiveUI("panel_cash" + ivewIndex, false);
        ActiveUI("panel_cash_count" + ivewIndex, false);
        ActiveUI("txt_item_Rarity" + ivewIndex, false);
        ActiveUI("image_grade" + ivewIndex, false);
        ActiveUI("image_rune" + ivewIndex, false);
        ActiveUI("txt_item_lv" + ivewIndex, false);
        ActiveUI("txt_item_g_num" + ivewIndex, false);
        ActiveUI("img_chapter_bg" + ivewIndex, false);
        ActiveUI("txt_item_g" + ivewIndex, false);
        ActiveUI("txt_item_stat" + ivewIndex, false);
        ActiveUI("txt_item_option" + ivewIndex, false);
        ActiveUI("txt_item_name_set" + ivewIndex, false, false);
        EditUILabelText("txt_item_title" + ivewIndex, null, item.name);
        EditUISprite("image_item" + ivewIndex, item.resName);
        UISprite iconImage = GetUI("image_item" + ivewIndex) as UISprite;
        UISprite iconShopImage = GetUI("Background" + ivewIndex) as UISprite;
        iconImage.type = UISprite.Type.Simple;
        iconImage.MakePixelPerfect();
        iconShopImage.color = new Color(0.5f, .5f, .5f, 1.0f);
        ActiveUI("Background-sel" + ivewIndex, false);
        ActiveUI("Background-in" + ivewIndex, false);
        ActiveUI("Panel_disable" + ivewIndex, true);
        EditUILabelText("txt_disable" + ivewIndex, "Must complete \n Chapter" + item.m_iIndexChapter);
        EditButtonLinkScript("Btt_inven" + ivewIndex, this);
        EditButtonLinkFunction("Btt_inven" + ivewIndex, string.Empty);
        SetUIData("Btt_inven" + ivewIndex, 0);
        EditButtonLinkScript("Btt_inven" + ivewIndex, this, UIButtonMessage.Trigger.OnLongPress);
        EditButtonLinkFunction("Btt_inven" + ivewIndex, string.Empty, UIButtonMessage.Trigger.OnLongPress);
        SetUIData("Btt_inven" + ivewIndex, 0, UIButtonMessage.Trigger.OnLongPress);
        ActiveUI("item_rare" + ivewIndex, false);
        SetUISpriteColor("Background" + ivewIndex, GetOriginalUIColor("Background" + ivewIndex));
    }

    /// <summary>
    /// Records the list mode. In inventory mode the sort label shows the shop text and in shop mode
    /// the inventory text; the slot counter is visible only in inventory mode. isFirstsetMode also
    /// clears both preview codes.
    /// </summary>
    void SetListMode(ListMode mode, bool isFirstsetMode)
    {
        bool shopMode = true;
        switch (mode)
        {
            case ListMode.inven:
                EditUILabelText("txt_sort_num", null, "script_const_shop");
                shopMode = true;
                break;
            case ListMode.shop:
                EditUILabelText("txt_sort_num", null, "script_const_inven");
                shopMode = false;
                break;
        }
        if (isFirstsetMode)
        {
            m_iPreviewItemIndex = 0;
            m_iPreviewCostumeIndex = 0;

        }
        ActiveUI("scroll_bar_set", false);
        ActiveUI("slot_count", shopMode);
        m_eListMode = mode;
    }

    /// <summary>
    /// Turns the elements with suffix key into an empty slot: placeholder sprite from the
    /// main_Btt_set atlas, empty-slot texts, badges hidden and both handlers cleared with data 0.
    /// </summary>
    void SetEquipEmpty(string key)
    {
        GameObject bow = ResourceSwitcher.Load("Atlas/main_Btt_set", typeof(GameObject)) as GameObject;
        UIAtlas atlas = bow.GetComponent(typeof(UIAtlas)) as UIAtlas;
        EditUISpriteAtlas("image_item" + key, atlas);
        ActiveUI("Background-sel" + key, false);
        EditUISprite("image_item" + key, "Btt_ring");
        ActiveUI("image_rune" + key, false);
        EditUILabelText("txt_item_title" + key, null, "script_const_empty_slot");
        EditUILabelText("txt_item_stat" + key, string.Empty, "script_const_empty_string");
        EditUILabelText("txt_item_option" + key, string.Empty, "script_const_empty_string");
        ActiveUI("txt_equip" + key, false);
        ActiveUI("image_grade" + key, false);
        ActiveUI("slot_check" + key, false);
        ActiveUI("select_box" + key, false);
        ActiveUI("effect_new" + key, false);
        ActiveUI("txt_item_g_num" + key, false);
        ActiveUI("img_chapter_bg" + key, false);
        ActiveUI("txt_item_g" + key, false);
        ActiveUI("txt_item_lv" + key, false);
        ActiveUI("txt_item_name_set" + key, false, false);
        EditButtonLinkScript("Btt_inven" + key, this);
        EditButtonLinkFunction("Btt_inven" + key, string.Empty);
        SetUIData("Btt_inven" + key, 0);
        EditButtonLinkScript("Btt_inven" + key, this, UIButtonMessage.Trigger.OnLongPress);
        EditButtonLinkFunction("Btt_inven" + key, string.Empty, UIButtonMessage.Trigger.OnLongPress);
        SetUIData("Btt_inven" + key, 0, UIButtonMessage.Trigger.OnLongPress);
        ActiveUI("item_rare" + key, false);
        SetUISpriteColor("Background" + key, GetOriginalUIColor("Background" + key));
    }

    /// <summary>
    /// Fills one inventory slot from an owned item. The layout steps follow SetShopItem, but with
    /// the equip mark, chapter from ENHANCE, rarity from ENHANCE_PLUS, and a long-press bound to
    /// SetItemInfomation carrying the item ID.
    /// </summary>
    void SetItemUI(CItem cItem, string key)
    {
        GameObject bow = ResourceSwitcher.Load(m_sMainUnitAtlas, typeof(GameObject)) as GameObject;
        UIAtlas atlas = bow.GetComponent(typeof(UIAtlas)) as UIAtlas;
        EditUISpriteAtlas("image_item" + key, atlas);
        EditUISpriteAtlas("image_rune" + key, atlas);
        ActiveUI("txt_item_g_num" + key, true);
        ActiveUI("img_chapter_bg" + key, true);
        ActiveUI("txt_item_g" + key, false);
        ActiveUI("image_grade" + key, true);
        // The equip mark and cost background are shown only for the equipped item.
        ActiveUI("txt_equip" + key, cItem.m_bEquip);
        ActiveUI("cost_back" + key, cItem.m_bEquip);
        ActiveUI("slot_check" + key, false);
        EditUISprite("image_item" + key, cItem.Info.resName);
        ActiveUI("txt_item_Rarity" + key, false);
        EditUISprite("image_grade" + key, "rarity_" + cItem.ENHANCE_PLUS);
        (GetUI("image_grade" + key) as UISprite).MakePixelPerfect();
        // The aura shows for ENHANCE_PLUS above 4.
        ActiveUI("item_aura" + key, cItem.ENHANCE_PLUS > 4);
        ActiveUI("txt_item_lv" + key, false);
        ActiveUI("txt_item_stat" + key, true);
        ActiveUI("txt_item_name_set" + key, false, false);
        EditUILabelText("txt_item_g_num" + key, cItem.ENHANCE.ToString());
        EditUILabelText("txt_item_title" + key, null, cItem.Name);
        EditUILabelText("txt_item_stat" + key, m_sMainUnitStat + " +" + CalcItemPartStat(cItem));
        switch (m_eSelectPart)
        {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                ActiveUI("image_rune" + key, false);
                break;
            case CItemInfo.e_Part.necklace:
                string type;
                if (cItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + key, "amulet_" + type + "_0" + cItem.Info.resName.Substring(10));
                ActiveUI("image_rune" + key, true);
                EditUISprite("image_rune" + key, cItem.Info.resName);
                ActiveUI("rune_circle" + key, true);
                break;
            case CItemInfo.e_Part.ring:
                if (cItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + key, "ring_" + type + "_0" + cItem.Info.resName.Substring(10));
                ActiveUI("image_rune" + key, true);
                EditUISprite("image_rune" + key, cItem.Info.resName);
                ActiveUI("rune_circle" + key, true);
                break;
            case CItemInfo.e_Part.earring:
                if (cItem.Info.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                EditUISprite("image_item" + key, "earring_" + type + "_0" + cItem.Info.resName.Substring(10));
                ActiveUI("image_rune" + key, true);
                EditUISprite("image_rune" + key, cItem.Info.resName);
                ActiveUI("rune_circle" + key, true);
                break;
        }

        if (cItem.OPTION.Count > 0)
        {
            ActiveUI("txt_item_option" + key, true);
            ActiveUI("txt_item_g_num" + key, false);
            ActiveUI("img_chapter_bg" + key, false);
            ActiveUI("txt_item_g" + key, false);
            ActiveUI("txt_item_Rarity" + key, false);
            ActiveUI("image_grade" + key, false);
            ActiveUI("txt_item_stat" + key, false);
            string unitSuffix = string.Empty;
            if (cItem.OPTION[0].eOption == eItemOption.aim_speed ||
                cItem.OPTION[0].eOption == eItemOption.critical_rate ||
                cItem.OPTION[0].eOption == eItemOption.damage_down)
            {
                unitSuffix = " %";
            }
            EditUILabelText("txt_item_option" + key, GetOptionStringKey(cItem) + " + " + cItem.OPTION[0].fValue.ToString() + unitSuffix);
        }
        else
        {
            ActiveUI("txt_item_option" + key, false);
        }

        // Long-press data is the item ID, while SetCurrentItem later sets tap data to the view
        // index.
        EditButtonLinkScript("Btt_inven" + key, this, UIButtonMessage.Trigger.OnLongPress);
        EditButtonLinkFunction("Btt_inven" + key, "SetItemInfomation", UIButtonMessage.Trigger.OnLongPress);
        SetUIData("Btt_inven" + key, cItem.ID, UIButtonMessage.Trigger.OnLongPress);

        UISprite iconImage = GetUI("image_item" + key) as UISprite;
        iconImage.type = UISprite.Type.Simple;
        iconImage.MakePixelPerfect();
        iconImage.color = new Color(1f, 1f, 1f, 1f);
        ActiveUI("Background-sel" + key, false);
        ActiveUI("Panel_disable" + key, false);

        if (cItem.Part == CItemInfo.e_Part.costume_armor || cItem.Part == CItemInfo.e_Part.costume_weapon
            || cItem.Part == CItemInfo.e_Part.pet)
        {
            ActiveUI("txt_item_g_num" + key, false);
            ActiveUI("img_chapter_bg" + key, false);
            ActiveUI("txt_item_g" + key, false);
            ActiveUI("txt_item_Rarity" + key, false);
            ActiveUI("image_grade" + key, false);
            ActiveUI("txt_item_lv" + key, false);
            ActiveUI("txt_item_stat" + key, true);

            EditUILabelText("txt_item_stat" + key, "Costume");
            if (cItem.Part == CItemInfo.e_Part.pet)
            {
                EditUILabelText("txt_item_stat" + key, "Pet");
            }
            if (cItem.OPTION.Count > 0)
            {
                ActiveUI("txt_item_option" + key, true);
            }
        }

        ActiveUI("item_rare" + key, false);
        SetUISpriteColor("Background" + key, GetOriginalUIColor("Background" + key));

        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Same rarity test as SetShopItem, with ENHANCE in the chapter's place and the first
        // option's value and type.
        if (cItem.ENHANCE > 0 && cItem.OPTION.Count > 0 && cItem.Info.ContentTypeFromPartType(cItem.Part) < 9)
        {
            CLotteryOption lotteryMinMax = itemControl.GetLotteryOption(cItem.ENHANCE, cItem.Info.ContentTypeFromPartType(cItem.Part), (int)cItem.OPTION[0].eOption);
            float ratePer = (cItem.OPTION[0].fValue - lotteryMinMax.m_iMinOption) / (lotteryMinMax.m_iMaxOption - lotteryMinMax.m_iMinOption) * 100f;
            if (ratePer > RARE_OPTION_RATE)
            {
                ActiveUI("item_rare" + key, true);
                SetUISpriteColor("Background" + key, new Color(255/255f, 174/255f, 0/255f, 255/255f));
            }
        }
    }
    #endregion
    /// <summary>
    /// Acts only on an inventory slot, and sends the equip request only when the item is not
    /// equipped yet. Unequip sends the same packet with 1, and the reply handler inverts the local
    /// flag.
    /// </summary>
    void EH_btn_Equip(object obj)
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        if (m_iClickCount > 0 && m_eForceAlign == ListMode.inven)
        {
            // The indexer throws when m_iClickCount has no inventory entry, so this relies on
            // SetCurrentItem having selected a mapped slot.
            long itemkey = m_listInvenItem[m_iClickCount];
            if (!CSingleton<CClient>.Instance.GameUser.User_Info.IsEquipItem(itemkey))
            {
                CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                client.SendC_GS_EQUIP_ITEM(itemkey, 1);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
                StartCoroutine("WaitForCloseEmpty", 10);
            }
            // The card effect plays on the pressed button whether or not a request went out.
            CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, obj, null);
        }
    }
    /// <summary>
    /// Counterpart of EH_btn_Equip: the request goes out only when the item is equipped.
    /// </summary>
    void EH_btn_UnEquip(object obj)
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        if (m_iClickCount > 0 && m_eForceAlign == ListMode.inven)
        {
            long itemkey = m_listInvenItem[m_iClickCount];
            if (CSingleton<CClient>.Instance.GameUser.User_Info.IsEquipItem(itemkey))
            {
                CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                client.SendC_GS_EQUIP_ITEM(itemkey, 1);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
                StartCoroutine("WaitForCloseEmpty", 10);
            }
            CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, obj, null);
        }
    }

    /// <summary>
    /// Opens the sell popup and, for an owned selected item, fills it with the sell price from the
    /// price table keyed by rarity, chapter and level. Without an inventory selection the popup
    /// stays open with its default contents.
    /// </summary>
    void EH_btn_Sell()
    {
        Close_AllPopup();
        m_eInvenMode = InvenMode.sell;

        GameObject pObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_sell_item_Panel"));
        AddDynamicUI(pObject.transform, "Anchor", string.Empty);
        AddPopupUI("popup_sell_item_Panel(Clone)");

        if (m_iClickCount > 0 && m_eForceAlign == ListMode.inven)
        {
            CItem listItem = null;
            long itemkey = m_listInvenItem[m_iClickCount];
            listItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(itemkey);
            if (listItem != null)
            {
                CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                CItemPrice itemPrices = itemControl.GetItemPrice(listItem.ENHANCE_PLUS, listItem.ENHANCE, listItem.LEVEL);
                // GetSell takes the part, so the same price row can yield different amounts per
                // part.
                EditUILabelText("popup_txt_cost_num", InsertComma(itemPrices.GetSell(listItem.Part).ToString()));
                SetUIButtonEnabled("Btt_sell", true);
                EditButtonLinkScript("Btt_sell", this);
                EditButtonLinkFunction("Btt_sell", "EH_btn_Sell_SendPacket");
                EditButtonLinkScript("Btt_close_sell", this);
                EditButtonLinkFunction("Btt_close_sell", "Close_AllPopup");

                EditUILabelText("popup_txt_item_name", null, listItem.Info.name);
                EditUISprite("popup_rarity_num", "rarity_" + listItem.ENHANCE_PLUS);
                EditUISprite("popup_item", listItem.Info.resName);
                // The chapter number shows for the five equipment parts; costume and pet hide it
                // and the rarity sprite.
                if (m_eSelectPart == CItemInfo.e_Part.weapon || m_eSelectPart == CItemInfo.e_Part.armor ||
                    m_eSelectPart == CItemInfo.e_Part.necklace || m_eSelectPart == CItemInfo.e_Part.ring ||
                    m_eSelectPart == CItemInfo.e_Part.earring)
                {
                    ActiveUI("popup_txt_item_g_num", true);
                    ActiveUI("popup_img_chapter_bg", true);
                    EditUILabelText("popup_txt_item_g_num", listItem.ENHANCE.ToString());
                }
                else
                {
                    ActiveUI("popup_txt_item_g_num", false);
                    ActiveUI("popup_img_chapter_bg", false);
                    ActiveUI("popup_rarity_num", false);
                }
                switch (m_eSelectPart)
                {
                    case CItemInfo.e_Part.weapon:
                    case CItemInfo.e_Part.armor:
                    case CItemInfo.e_Part.costume_weapon:
                    case CItemInfo.e_Part.costume_armor:
                    case CItemInfo.e_Part.pet:
                        ActiveUI("popup_item_rune", false);
                        ActiveUI("popup_rune_circle", false);
                        break;
                    case CItemInfo.e_Part.necklace:
                        string type;
                        if (listItem.Info.shopType == CItemInfo.e_ShopType.odin)
                        {
                            type = "S";
                        }
                        else
                        {
                            type = "A";
                        }
                        EditUISprite("popup_item_rune", "amulet_" + type + "_0" + listItem.Info.resName.Substring(10));
                        ActiveUI("popup_item_rune", true);
                        ActiveUI("popup_rune_circle", true);
                        break;
                    case CItemInfo.e_Part.ring:
                        if (listItem.Info.shopType == CItemInfo.e_ShopType.odin)
                        {
                            type = "S";
                        }
                        else
                        {
                            type = "A";
                        }
                        EditUISprite("popup_item_rune", "ring_" + type + "_0" + listItem.Info.resName.Substring(10));
                        ActiveUI("popup_item_rune", true);
                        ActiveUI("popup_rune_circle", true);
                        break;
                    case CItemInfo.e_Part.earring:
                        if (listItem.Info.shopType == CItemInfo.e_ShopType.odin)
                        {
                            type = "S";
                        }
                        else
                        {
                            type = "A";
                        }
                        EditUISprite("popup_item_rune", "earring_" + type + "_0" + listItem.Info.resName.Substring(10));
                        ActiveUI("popup_item_rune", true);
                        ActiveUI("popup_rune_circle", true);
                        break;
                }
                // All three popup sprites are resized to their native size after their names
                // change.
                UISprite image = GetUI("popup_item") as UISprite;
                image.type = UISprite.Type.Simple;
                image.MakePixelPerfect();
                UISprite image2 = GetUI("popup_item_rune") as UISprite;
                image2.type = UISprite.Type.Simple;
                image2.MakePixelPerfect();
                UISprite image3 = GetUI("popup_rarity_num") as UISprite;
                image3.type = UISprite.Type.Simple;
                image3.MakePixelPerfect();
                m_iSelectCount = 0;
            }
        }
    }

    /// <summary>
    /// Starts the rarity result: closes popups, shows the result panel, plays the card effect, the
    /// arrow fill and a mask, then the success or failure popup and quest reports. While
    /// m_bRaritySend is set, Close_AllPopup returns early, so the rarity popup stays.
    /// </summary>
    void EndRarityUp(CItem cItem, bool success)
    {
        Close_AllPopup();
        ActiveUI("upgrade_result", true, false);
        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, GetUI("popup_item_pre_grade").gameObject, null);
        // The arrow fills from 0 to 1 over RARITY_ARROW_FILL_TIME with no delay.
        AddUISpriteFillAmount("Upgrade_arrow", 0f, RARITY_ARROW_FILL_TIME, 0f, 1f);
        ActiveUI("scene_mask", true, false);

        // The delayed result view runs only for a rarity request sent from this screen.
        // The arrow animation always plays.
        if (m_bRaritySend)
        {
            StartCoroutine(EndRarityEffectPrev(RARITY_EFFECT_DELAY, cItem, success));
        }
    }
    /// <summary>
    /// After the delay, resets the arrow and clears m_bRaritySend, then refreshes the item's slot
    /// and rebuilds the rarity popup for the next step with the same branches as EH_btn_Rarity.
    /// </summary>
    IEnumerator EndRarityEffectPrev(float time, CItem cItem, bool success)
    {
        yield return new WaitForSeconds(time);
        EditUISpriteFillAmount("Upgrade_arrow", 0f);
        
        m_bRaritySend = false;

        ActiveUI("upgrade_prev", true, false);
        ActiveUI("scene_mask", false, false);

        // Only the slot mapped to this item is handled; each branch leaves the loop with break.
        foreach (int key in m_listInvenItem.Keys)
        {
            if (m_listInvenItem[key] == cItem.ID)
            {
                CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                CItemPrice itemPrices = itemControl.GetItemPrice(cItem.ENHANCE_PLUS, cItem.ENHANCE, cItem.LEVEL);
                int preChapter = cItem.ENHANCE;
                int preRatarity = cItem.ENHANCE_PLUS;

                SetItemUI(cItem, key.ToString());
                // A chapter behind the player's offers a chapter upgrade at 100 % for both
                // currencies; the preview shows chapter+1 at rarity 1, and the popup background
                // grows to 60 for the two-line label.
                if (cItem.ENHANCE < CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
                {
                    EditUILabelText("popup_txt_odin_num", InsertComma(itemPrices.GetChapterupCash(cItem.Part).ToString()));
                    EditUILabelText("popup_txt_gold_num", InsertComma(itemPrices.GetChapterup(cItem.Part).ToString()));
                    EditUILabelText("popup_txt_Probability_of_success_gold", "100 %");
                    EditUILabelText("popup_txt_Probability_of_success_odin", "100 %");
                    preChapter++;
                    preRatarity = 1;
                    EditUILabelText("result_chapter_txt", preChapter.ToString());
                    EditUILabelText("prev_chapter_txt", cItem.ENHANCE.ToString());

                    EditButtonLinkFunction("Btt_rarity_up_odin", "EH_btn_ChapterUp_Odin");
                    EditButtonLinkScript("Btt_rarity_up_odin", this);
                    SetUIData("Btt_rarity_up_odin", cItem.ID);
                    EditButtonLinkFunction("Btt_rarity_up_gold", "EH_btn_ChapterUp_Gold");
                    EditButtonLinkScript("Btt_rarity_up_gold", this);
                    SetUIData("Btt_rarity_up_gold", cItem.ID);

                    ActiveUI("result_chapter_set", true, false);
                    ActiveUI("prev_chapter_set", true, false);
                    ActiveUI("Btt_rarity_up_gold", true);
                    ActiveUI("popup_txt_Probability_of_success_gold_add", false);
                    ActiveUI("Btt_rarity_up_odin", true);
                    ActiveUI("popup_txt_Probability_of_success_odin_add", false);

                    EditUILabelText("txt_rarityup_num", CLocalization.Get("script_const_chapter") + "\n" +
                        CLocalization.Get("inven_item_re_txt_rarityup_num"));
                    Vector3 scale = this.GetLocalScale("Background_rarity");
                    scale.y = 60f;
                    SetLocalScale("Background_rarity", scale, null);
                }
                else if (preRatarity < (int)CItemInfo.e_Rarity.MAX_RARITY)
                {
                    // Bonus chance is 10 points per m_iRateCount for odin and 5 for gold, and
                    // table chances are divided by 100 for display, so 4500 shows "45%". Example:
                    // m_iRateCount 3 against a base of 80 gives 30, capped to keep the sum at 100,
                    // showing "+20%".
                    int addratePer = (int)(cItem.m_iRateCount * 1000 / 100f);
                    EditUILabelText("popup_txt_Probability_of_success_odin",
                        ((int)(itemPrices.m_iRarity_odin / 100f)).ToString() + "%");
                    if (cItem.m_iRateCount > 0)
                    {
                        if (addratePer + (int)(itemPrices.m_iRarity_odin / 100f) > 100)
                        {
                            addratePer = 100 - (int)(itemPrices.m_iRarity_odin / 100f);
                        }
                        ActiveUI("popup_txt_Probability_of_success_odin_add", true);
                        EditUILabelText("popup_txt_Probability_of_success_odin_add", "+" + addratePer.ToString() + "%");
                    }
                    else
                    {
                        ActiveUI("popup_txt_Probability_of_success_odin_add", false);
                    }
                    EditUILabelText("popup_txt_odin_num", InsertComma(itemPrices.GetRarityUpCash(cItem.Part).ToString()));
                    preRatarity++;

                    EditButtonLinkFunction("Btt_rarity_up_odin", "EH_btn_Rarity_Odin");
                    EditButtonLinkScript("Btt_rarity_up_odin", this);
                    SetUIData("Btt_rarity_up_odin", cItem.ID);

                    // Gold is offered only up to GOLD rarity; above it only the odin button
                    // appears.
                    if (cItem.ENHANCE_PLUS <= (int)CItemInfo.e_Rarity.GOLD)
                    {
                        ActiveUI("Btt_rarity_up_gold", true);
                        EditUILabelText("popup_txt_Probability_of_success_gold",
                            ((int)(itemPrices.m_iRarity_gold / 100f)).ToString() + "%");
                        if (cItem.m_iRateCount > 0)
                        {
                            int addratePerCoin = (int)(cItem.m_iRateCount * 500 / 100f);
                            if (addratePerCoin + (int)(itemPrices.m_iRarity_gold / 100f) > 100)
                            {
                                addratePerCoin = 100 - (int)(itemPrices.m_iRarity_gold / 100f);
                            }
                            ActiveUI("popup_txt_Probability_of_success_gold_add", true);
                            EditUILabelText("popup_txt_Probability_of_success_gold_add", "+" + addratePerCoin.ToString() + "%");
                        }
                        else
                        {
                            ActiveUI("popup_txt_Probability_of_success_gold_add", false);
                        }
                        EditUILabelText("popup_txt_gold_num", InsertComma(itemPrices.GetRarityUpGold(cItem.Part).ToString()));
                        EditButtonLinkFunction("Btt_rarity_up_gold", "EH_btn_Rarity_Gold");
                        EditButtonLinkScript("Btt_rarity_up_gold", this);
                        SetUIData("Btt_rarity_up_gold", cItem.ID);
                    }
                    else
                    {
                        ActiveUI("Btt_rarity_up_gold", false);
                    }
                    ActiveUI("result_chapter_set", true, false);
                    ActiveUI("prev_chapter_set", true, false);

                    EditUILabelText("result_chapter_txt", cItem.ENHANCE.ToString());
                    EditUILabelText("prev_chapter_txt", cItem.ENHANCE.ToString());

                    EditUILabelText("txt_rarityup_num", CLocalization.Get("inven_item_re_txt_rarityup_num"));
                    Vector3 scale = this.GetLocalScale("Background_rarity");
                    scale.y = 40f;
                    SetLocalScale("Background_rarity", scale, null);
                }
                else
                {
                    // At maximum rarity with no chapter to gain, there is no next step: the
                    // preview flag clears, popups close and the stat view refreshes.
                    m_bRarityPreview = false;
                    Close_AllPopup();
                    CurrentItemStatView();
                    break;
                }
                // Result and previous stat lines compare CalcItemPartStat with the preview rarity
                // and chapter against the item's current values.
                EditUILabelText("txt_item_stat_result", GetItemPartStat(m_eSelectPart) + "\n+ " + CalcItemPartStat(cItem, preRatarity, preChapter));
                EditUILabelText("txt_item_stat_prev", GetItemPartStat(m_eSelectPart) + "\n+ " + CalcItemPartStat(cItem));
                EditUISprite("popup_item_after_grade", "rarity_" + preRatarity);
                EditUISprite("popup_item_pre_grade", "rarity_" + cItem.ENHANCE_PLUS);
                UISprite image = GetUI("popup_item_after_grade") as UISprite;
                image.type = UISprite.Type.Simple;
                image.MakePixelPerfect();
                image = GetUI("popup_item_pre_grade") as UISprite;
                image.type = UISprite.Type.Simple;
                image.MakePixelPerfect();

                EditButtonLinkFunction("Btt_close_upgrade", "Close_AllPopup");
                EditButtonLinkScript("Btt_close_upgrade", this);
                ActiveUI("upgrade_result", true, false);
                CurrentItemStatView();
                ActiveUI("equip_item", false);
                break;
            }
        }

        // Success above GOLD rarity opens the share popup; lower success and any failure show a
        // small popup at x 190 that is removed after 2 seconds.
        if (success)
        {
            RemovePopupUI("popup_equipment_levelup(Clone)");
            RemovePopupUI("popup_equipment_levelup_fail(Clone)");
            RemovePopupUI("popup_share_reward(Clone)");
            if (cItem.ENHANCE_PLUS > (int)CItemInfo.e_Rarity.GOLD)
            {
                GameObject popupShareReward = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_reward"));
                AddDynamicUI(popupShareReward.transform, "Anchor", string.Empty);
                AddPopupUI("popup_share_reward(Clone)");

                EditUISprite("Lv_icon", "Success");
                ActiveUI("popup_Btt_share", false);
                ActiveUI("popup_Btt_continue", false);
                CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
                EditUILabelText("popup_cash_count", "x" + unitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_RARITYUP).ToString());

                // The centered slot is cloned into the share panel with suffix "_share", so the
                // screenshot shows the item.
                Component itemImage = GetUI("inven_armor(Clone)" + GetCurrentComponentIndex().ToString());
                GameObject fakeItem = UnityEngine.Object.Instantiate(itemImage.gameObject) as GameObject;
                AddDynamicUI(fakeItem.transform, "Item_panel", "_share");

                // The share text replaces %1 with the new rarity.
                string imageShare = CLocalization.Get("script_facebookshare_msg_type4");
                imageShare = imageShare.Replace("%1", cItem.ENHANCE_PLUS.ToString());
                CSoomlaManager.Instance.m_strMessage = imageShare;
                StartCoroutine(RemoveShareEffect(1f));
            }
            else
            {
                GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
                AddDynamicUI(popup.transform, "Anchor", string.Empty);
                AddPopupUI("popup_equipment_levelup(Clone)");

                EditUISprite("Lv_icon", "Success");
                Vector3 pos = popup.transform.localPosition;
                pos.x = 190f;
                popup.transform.localPosition = pos;
                StartCoroutine(RemoveRarityEffect(2f, false));
            }
        }
        else
        {
            GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup_fail"));
            AddDynamicUI(popup.transform, "Anchor", string.Empty);
            AddPopupUI("popup_equipment_levelup_fail(Clone)");
            Vector3 pos = popup.transform.localPosition;
            pos.x = 190f;
            popup.transform.localPosition = pos;
            StartCoroutine(RemoveRarityEffect(2f, false));
        }
        // Quest progress is reported per part for success or failure; costume and pet parts report
        // nothing. A success also reports the general rarity-up quest.
        E_QUEST_TYPE questType = E_QUEST_TYPE.none;
        if (success)
        {
            switch (cItem.Part)
            {
                case CItemInfo.e_Part.weapon:
                    questType = E_QUEST_TYPE.weapon_rarityup;
                    break;
                case CItemInfo.e_Part.armor:
                    questType = E_QUEST_TYPE.armor_rarityup;
                    break;
                case CItemInfo.e_Part.necklace:
                    questType = E_QUEST_TYPE.necklace_rarityup;
                    break;
                case CItemInfo.e_Part.ring:
                    questType = E_QUEST_TYPE.ring_rarityup;
                    break;
                case CItemInfo.e_Part.earring:
                    questType = E_QUEST_TYPE.earring_rarityup;
                    break;
            }
        }
        else
        {
            switch (cItem.Part)
            {
                case CItemInfo.e_Part.weapon:
                    questType = E_QUEST_TYPE.weapon_rarityup_failed;
                    break;
                case CItemInfo.e_Part.armor:
                    questType = E_QUEST_TYPE.armor_rarityup_failed;
                    break;
                case CItemInfo.e_Part.necklace:
                    questType = E_QUEST_TYPE.necklace_rarityup_failed;
                    break;
                case CItemInfo.e_Part.ring:
                    questType = E_QUEST_TYPE.ring_rarityup_failed;
                    break;
                case CItemInfo.e_Part.earring:
                    questType = E_QUEST_TYPE.earring_rarityup_failed;
                    break;
            }
        }
        if (questType != E_QUEST_TYPE.none)
        {
            CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
            cQuestControl.CheckQuestMessage(questType, cItem.ENHANCE_PLUS, 0, 1);

            if (success)
            {
                cQuestControl.CheckQuestMessage(E_QUEST_TYPE.rarityup_success, cItem.ENHANCE_PLUS, 0, 1);
            }
        }
    }
    /// <summary>
    /// Removes both result popups after the delay; close also removes the rarity panel.
    /// </summary>
    IEnumerator RemoveRarityEffect(float time, bool close)
    {
        yield return new WaitForSeconds(time);
        RemovePopupUI("popup_equipment_levelup_fail(Clone)");
        RemovePopupUI("popup_equipment_levelup(Clone)");
        if (close)
        {
            RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        }
    }

    #region sharePopup
    /// <summary>
    /// After the delay takes the screenshot, then enables the share buttons half a second later.
    /// </summary>
    IEnumerator RemoveShareEffect(float time)
    {
        yield return new WaitForSeconds(time);
        StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshot(null));
        StartCoroutine(EnableShareEffectFinished(0.5f));
    }
    /// <summary>
    /// On the share reward reply, removes the top popup and discards the screenshot.
    /// </summary>
    public override void onProcessGS_C_SHARE_REWARD()
    {
        RemovePopupUI();
        CSoomlaManager.Instance.ScreenshotDestroy();
    }
    /// <summary>
    /// Binds the share button with data 4 and the continue button.
    /// </summary>
    IEnumerator EnableShareEffectFinished(float time)
    {
        yield return new WaitForSeconds(time);
        ActiveUI("popup_Btt_share", true, true);
        EditButtonLinkFunction("popup_Btt_share", "EH_btn_ShareImage_Facebook");
        EditButtonLinkScript("popup_Btt_share", this);
        SetUIData("popup_Btt_share", 4);

        ActiveUI("popup_Btt_continue", true, true);
        EditButtonLinkFunction("popup_Btt_continue", "EH_btn_Continue");
        EditButtonLinkScript("popup_Btt_continue", this);
    }
    #endregion
    /// <summary>
    /// Reports level-up quest progress for the five equipment parts, then shows the result panel
    /// with the forecast from CalcItemLevelup. The delayed level display runs only for a request
    /// sent from this screen.
    /// </summary>
    void EndUpgrade(CItem cItem)
    {
        if (cItem != null)
        {
            E_QUEST_TYPE questType = E_QUEST_TYPE.none;
            switch (cItem.Part)
            {
                case CItemInfo.e_Part.weapon:
                    questType = E_QUEST_TYPE.weapon_levelup;
                    break;
                case CItemInfo.e_Part.armor:
                    questType = E_QUEST_TYPE.armor_levelup;
                    break;
                case CItemInfo.e_Part.necklace:
                    questType = E_QUEST_TYPE.necklace_levelup;
                    break;
                case CItemInfo.e_Part.ring:
                    questType = E_QUEST_TYPE.ring_levelup;
                    break;
                case CItemInfo.e_Part.earring:
                    questType = E_QUEST_TYPE.earring_levelup;
                    break;
            }
            if (questType != E_QUEST_TYPE.none)
            {
                CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
                cQuestControl.CheckQuestMessage(questType, cItem.LEVEL, 0, 1);
            }

            CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, GetUI("popup_item_after_Lv").gameObject, null);
        }

        // CalcItemLevelup fills the ref values; the fifth ref, shown here as the cost, is the one
        // EH_btn_Upgrade_SendPacket compares with gold.
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        int curPower = itemControl.CalcItemPower(cItem);
        int targetChapter = 0;
        int targetLevel = cItem.ENHANCE;
        int targetRarity = cItem.ENHANCE_PLUS;
        int targetItemLv = cItem.LEVEL;
        int resultPower = curPower;

        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        itemControl.CalcItemLevelup(cItem, userInfo.GetPlayerChapter(),
            ref targetRarity, ref targetLevel, ref targetItemLv, ref resultPower, ref targetChapter);

        // The previous stat line copies the selected slot's current stat label.
        EditUILabelText("txt_item_stat_prev", GetUILabelText("txt_item_stat" + m_iClickCount));
        EditUILabelText("txt_item_stat_result", "(+" + resultPower.ToString() + ")");
        EditUILabelText("popup_txt_cost_num", InsertComma(targetChapter.ToString()));
        
        ActiveUI("upgrade_result", true, false);
        ActiveUI("upgrade_prev", true, false);
        SetTweenerEnable("popup_item_pre_Lv", true);

        if (m_bUpgradeSend)
        {
            StartCoroutine(EndUpgradeEffectPrev(1f, cItem));
        }
    }
   
    /// <summary>
    /// After one second shows the new level against maxLevel, refreshes the slot and stat forecast,
    /// then EndUpgradeEffect re-enables the button one second later.
    /// </summary>
    IEnumerator EndUpgradeEffectPrev(float time, CItem cItem)
    {
        yield return new WaitForSeconds(time);
        ActiveUI("upgrade_result", true, false);
        ActiveUI("upgrade_prev", true, false);
        SetTweenerEnable("popup_item_after_Lv", true);
        EditUILabelText("popup_item_after_Lv", "Lv  +" + cItem.LEVEL + " / " + cItem.Info.maxLevel);
        
        foreach (int key in m_listInvenItem.Keys)
        {
            if (m_listInvenItem[key] == cItem.ID)
            {
                SetItemUI(cItem, key.ToString());
                CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
                CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                int curPower = itemControl.CalcItemPower(cItem);
                int targetChapter = 0;
                int targetLevel = cItem.ENHANCE;
                int targetRarity = cItem.ENHANCE_PLUS;
                int targetItemLv = cItem.LEVEL;
                int resultPower = curPower;

                itemControl.CalcItemLevelup(cItem, userInfo.GetPlayerChapter(),
                    ref targetRarity, ref targetLevel, ref targetItemLv, ref resultPower, ref targetChapter);
                EditUILabelText("txt_item_stat_result", GetUILabelText("txt_item_stat" + m_iClickCount) + "(+" + resultPower.ToString() + ")");
            }
        }
        InitEquipItem();
        StartCoroutine(EndUpgradeEffect(1f));
    }
    /// <summary>
    /// Clearing m_bUpgradeSend lets Close_AllPopup work again, and the upgrade button is rebound.
    /// </summary>
    IEnumerator EndUpgradeEffect(float time)
    {
        yield return new WaitForSeconds(time);
        m_bUpgradeSend = false;
        EditButtonLinkFunction("Btt_upgrade", "EH_btn_Upgrade_SendPacket");
        EditButtonLinkScript("Btt_upgrade", this);
    }

    #region button_function
    /// <summary>
    /// Opens the level-up popup for the selected inventory item with current and forecast level,
    /// stat and cost; the item ID goes into the upgrade button's data. Without an inventory
    /// selection the top popup is removed again.
    /// </summary>
    void EH_btn_Upgrade()
    {
        GameObject bow = ResourceSwitcher.Load(m_sMainUnitAtlas, typeof(GameObject)) as GameObject;
        UIAtlas atlas = bow.GetComponent(typeof(UIAtlas)) as UIAtlas;
        Close_AllPopup();
        m_eInvenMode = InvenMode.upgrade;

        GameObject pObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_upgrade_item_panel"));
        AddDynamicUI(pObject.transform, "Anchor", string.Empty);
        AddPopupUI("popup_upgrade_item_panel(Clone)");

        if (m_iClickCount > 0 && m_eForceAlign == ListMode.inven)
        {
            CItem listItem = null;
            long itemkey = m_listInvenItem[m_iClickCount];
            listItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(itemkey);
            if (listItem == null)
            {
                Close_AllPopup();
                return;
            }
            CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            int curPower = itemControl.CalcItemPower(listItem);
            int targetChapter = 0;
            int targetLevel = listItem.ENHANCE;
            int targetRarity = listItem.ENHANCE_PLUS;
            int targetItemLv = listItem.LEVEL;
            int resultPower = curPower;

            CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
            itemControl.CalcItemLevelup(listItem, userInfo.GetPlayerChapter(),
                ref targetRarity, ref targetLevel, ref targetItemLv, ref resultPower, ref targetChapter);

            // Levels show as "Lv  +current / maxLevel"; the forecast level comes from
            // targetItemLv.
            EditUILabelText("popup_item_pre_Lv", "Lv  +" + listItem.LEVEL + " / " + listItem.Info.maxLevel);
            ActiveUI("upgrade_prev", true, false);
            SetTweenerEnable("popup_item_pre_Lv", false);

            EditUILabelText("popup_item_after_Lv", "Lv  +" + targetItemLv + " / " + listItem.Info.maxLevel);
            ActiveUI("upgrade_result", false, false);
            EditUILabelText("txt_item_stat_prev", GetUILabelText("txt_item_stat" + m_iClickCount) + "(+" + resultPower.ToString() + ")");
            EditUILabelText("txt_item_stat_result", "(+" + resultPower.ToString() + ")");
            EditUILabelText("popup_txt_cost_num", InsertComma(targetChapter.ToString()));
            EditButtonLinkFunction("Btt_upgrade", "EH_btn_Upgrade_SendPacket");
            EditButtonLinkScript("Btt_upgrade", this);
            SetUIData("Btt_upgrade", listItem.ID);
            EditButtonLinkFunction("Btt_close_upgrade", "Close_AllPopup");
            EditButtonLinkScript("Btt_close_upgrade", this);
        }
        else
        {
            RemovePopupUI();
        }
    }

    /// <summary>
    /// Opens the rarity or chapter upgrade popup for the selected inventory item and hides the
    /// equip panel; m_bRarityPreview lets Update restore it when the popup is gone. Chapter-up is
    /// offered while the item's chapter is below the player's, then rarity-up below MAX_RARITY,
    /// otherwise a cannot-upgrade message.
    /// </summary>
    void EH_btn_Rarity()
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        GameObject bow = ResourceSwitcher.Load(m_sMainUnitAtlas, typeof(GameObject)) as GameObject;
        UIAtlas atlas = bow.GetComponent(typeof(UIAtlas)) as UIAtlas;
        Close_AllPopup();
        m_eInvenMode = InvenMode.rarity;

        GameObject pObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_upgrade_rarity_panel"));
        AddDynamicUI(pObject.transform, "Anchor", string.Empty);
        AddPopupUI("popup_upgrade_rarity_panel(Clone)");
        ActiveUI("Btt_inven_rarity", false);
        ActiveUI("equip_item", false);
        ActiveUI("Btt_inven_buy", false);
        m_bRarityPreview = true;
        if (m_iClickCount > 0 && m_eForceAlign == ListMode.inven)
        {
            CItem listItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(m_listInvenItem[m_iClickCount]);
            if (listItem == null)
            {
                Close_AllPopup();
                return;
            }
            CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            CItemPrice itemPrices = itemControl.GetItemPrice(listItem.ENHANCE_PLUS, listItem.ENHANCE, listItem.LEVEL);
            int preChapter = listItem.ENHANCE;
            int preRatarity = listItem.ENHANCE_PLUS;

            if (listItem.ENHANCE < CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
            {
                EditUILabelText("popup_txt_odin_num", InsertComma(itemPrices.GetChapterupCash(listItem.Part).ToString()));
                EditUILabelText("popup_txt_gold_num", InsertComma(itemPrices.GetChapterup(listItem.Part).ToString()));
                EditUILabelText("popup_txt_Probability_of_success_gold", "100 %");
                EditUILabelText("popup_txt_Probability_of_success_odin", "100 %");
                preChapter++;
                preRatarity = 1;
                EditUILabelText("result_chapter_txt", preChapter.ToString());
                EditUILabelText("prev_chapter_txt", listItem.ENHANCE.ToString());

                EditButtonLinkFunction("Btt_rarity_up_odin", "EH_btn_ChapterUp_Odin");
                EditButtonLinkScript("Btt_rarity_up_odin", this);
                SetUIData("Btt_rarity_up_odin", listItem.ID);
                EditButtonLinkFunction("Btt_rarity_up_gold", "EH_btn_ChapterUp_Gold");
                EditButtonLinkScript("Btt_rarity_up_gold", this);
                SetUIData("Btt_rarity_up_gold", listItem.ID);

                ActiveUI("result_chapter_set", true, false);
                ActiveUI("prev_chapter_set", true, false);
                ActiveUI("Btt_rarity_up_gold", true);
                ActiveUI("popup_txt_Probability_of_success_gold_add", false);
                ActiveUI("Btt_rarity_up_odin", true);
                ActiveUI("popup_txt_Probability_of_success_odin_add", false);
            }
            else if (preRatarity < (int)CItemInfo.e_Rarity.MAX_RARITY)
            {
                // Same chance arithmetic and 100-point cap as in EndRarityEffectPrev.
                int addratePer = (int)(listItem.m_iRateCount * 1000 / 100f);
                EditUILabelText("popup_txt_Probability_of_success_odin",
                    ((int)(itemPrices.m_iRarity_odin / 100f)).ToString() + "%");
                if (listItem.m_iRateCount > 0)
                {
                    if (addratePer + (int)(itemPrices.m_iRarity_odin / 100f) > 100)
                    {
                        addratePer = 100 - (int)(itemPrices.m_iRarity_odin / 100f);
                    }
                    ActiveUI("popup_txt_Probability_of_success_odin_add", true);
                    EditUILabelText("popup_txt_Probability_of_success_odin_add", "+" + addratePer.ToString() + "%");
                }
                else
                {
                    ActiveUI("popup_txt_Probability_of_success_odin_add", false);
                }
                EditUILabelText("popup_txt_odin_num", InsertComma(itemPrices.GetRarityUpCash(listItem.Part).ToString()));
                preRatarity++;

                EditButtonLinkFunction("Btt_rarity_up_odin", "EH_btn_Rarity_Odin");
                EditButtonLinkScript("Btt_rarity_up_odin", this);
                SetUIData("Btt_rarity_up_odin", listItem.ID);

                if(listItem.ENHANCE_PLUS <= (int)CItemInfo.e_Rarity.GOLD)
                {
                    ActiveUI("Btt_rarity_up_gold", true);
                    EditUILabelText("popup_txt_Probability_of_success_gold",
                        ((int)(itemPrices.m_iRarity_gold / 100f)).ToString() + "%");
                    if (listItem.m_iRateCount > 0)
                    {
                        int addratePerCoin = (int)(listItem.m_iRateCount * 500 / 100f);
                        if (addratePerCoin + (int)(itemPrices.m_iRarity_gold / 100f) > 100)
                        {
                            addratePerCoin = 100 - (int)(itemPrices.m_iRarity_gold / 100f);
                        }
                        ActiveUI("popup_txt_Probability_of_success_gold_add", true);
                        EditUILabelText("popup_txt_Probability_of_success_gold_add", "+" + addratePerCoin.ToString() + "%");
                    }
                    else
                    {
                        ActiveUI("popup_txt_Probability_of_success_gold_add", false);
                    }
                    EditUILabelText("popup_txt_gold_num", InsertComma(itemPrices.GetRarityUpGold(listItem.Part).ToString()));
                    EditButtonLinkFunction("Btt_rarity_up_gold", "EH_btn_Rarity_Gold");
                    EditButtonLinkScript("Btt_rarity_up_gold", this);
                    SetUIData("Btt_rarity_up_gold", listItem.ID);
                }
                else
                {
                    ActiveUI("Btt_rarity_up_gold", false);
                }
                ActiveUI("result_chapter_set", true, false);
                ActiveUI("prev_chapter_set", true, false);

                EditUILabelText("result_chapter_txt", listItem.ENHANCE.ToString());
                EditUILabelText("prev_chapter_txt", listItem.ENHANCE.ToString());
            }
            else
            {
                string message = CLocalization.Get("script_const_cannot_upgrade_rarity");
                Close_AllPopup();
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(message, null, "RemovePopupUI", this);
                return;
            }
            ActiveUI("upgrade_result", true, false);
            // Preview stats use the next rarity or chapter; the arrow starts empty until a result
            // arrives.
            EditUILabelText("txt_item_stat_result", GetItemPartStat(m_eSelectPart) + "\n+ " + CalcItemPartStat(listItem, preRatarity, preChapter));
            EditUISprite("popup_item_after_grade", "rarity_" + preRatarity);
            SetTweenerEnable("popup_item_Rarity_pre", false);
            SetTweenerEnable("popup_item_pre_grade", false);
            ActiveUI("upgrade_prev", true, false);
            EditUILabelText("txt_item_stat_prev", GetItemPartStat(m_eSelectPart) + "\n+ " + CalcItemPartStat(listItem));
            EditUISprite("popup_item_pre_grade", "rarity_" + listItem.ENHANCE_PLUS);
            EditUISpriteFillAmount("Upgrade_arrow", 0f);
            UISprite image = GetUI("popup_item_after_grade") as UISprite;
            image.type = UISprite.Type.Simple;
            image.MakePixelPerfect();
            image = GetUI("popup_item_pre_grade") as UISprite;
            image.type = UISprite.Type.Simple;
            image.MakePixelPerfect();

            EditButtonLinkFunction("Btt_close_upgrade", "Close_AllPopup");
            EditButtonLinkScript("Btt_close_upgrade", this);
        }
        else
        {
            RemovePopupUI();
        }
    }

    /// <summary>
    /// These four handlers read the item ID stored as UI data on the pressed button; the unboxing
    /// cast requires that data to have been stored as a long.
    /// </summary>
    void EH_btn_ChapterUp_Gold(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        long key = (long)data;
        EH_btn_UpgradeChapter_SendPacket(key, false);
    }

    void EH_btn_ChapterUp_Odin(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        long key = (long)data;
        EH_btn_UpgradeChapter_SendPacket(key, true);
    }

    /// <summary>
    /// The rarity handlers pass false for gold and true for odin as isCashPurchase.
    /// </summary>
    void EH_btn_Rarity_Gold(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        long key = (long)data;
        EH_btn_Rarity_SendPacket(key, false);
    }

    void EH_btn_Rarity_Odin(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        long key = (long)data;
        EH_btn_Rarity_SendPacket(key, true);
    }

    /// <summary>
    /// Toggles between the list modes, clearing the preview codes, and rebuilds the grid;
    /// InitScroll's EH_btn_popup_empty closes the waiting popup opened here.
    /// </summary>
    void EH_btn_Align()
    {
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        switch (m_eListMode)
        {
            case ListMode.inven:
                SetListMode(ListMode.shop, true);
                break;
            case ListMode.shop:
                SetListMode(ListMode.inven, true);
                break;
        }
        StartCoroutine(InitScroll(0f, false));
    }

    /// <summary>
    /// Opens the detail panel unless already in info mode, then shows the first checked item or,
    /// with none checked, the part's equipped item, which is then added to the checked list.
    /// </summary>
    void EH_btn_Info(object obj)
    {
        if (m_eInvenMode != InvenMode.info)
        {
            Close_AllPopup();
            m_eInvenMode = InvenMode.info;

            GameObject pObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_item_detail_Panel"));
            AddDynamicUI(pObject.transform, "Anchor", string.Empty);
            AddPopupUI("popup_item_detail_Panel(Clone)");
        }

        CItem listItem = null;
        List<CItem> SelectedItem = GetSelectedItem(0);
        if (SelectedItem.Count > 0)
        {
            listItem = SelectedItem[0];
            if (listItem == null)
            {
                return;
            }
        }
        else
        {
            listItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItemParts(m_eSelectPart);
            if (listItem == null)
            {
                return;
            }
            ActiveUI("select_box" + GetItemKey(listItem.ID), false);
            m_listCheckItem.Add(listItem.ID);
        }

        if (listItem == null)
        {
            return;
        }
        SetDetailIfomation(listItem, string.Empty, true);
        m_iSelectCount = 0;
    }

    /// <summary>
    /// Sells the selected inventory item as a one-item list; the reply updates gold and removes the
    /// item locally.
    /// </summary>
    void EH_btn_Sell_SendPacket(object obj)
    {
        CItem listItem = null;
        long itemkey = m_listInvenItem[m_iClickCount];
        listItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(itemkey);
        if (listItem == null)
        {
            return;
        }
        List<CItem> listItems = new List<CItem>();
        listItems.Add(listItem);
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_SELL_ITEM(listItems);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, obj, null);
    }

    /// <summary>
    /// Checks in order: item exists, rarity below MAX_RARITY, gold only up to GOLD rarity, enough
    /// cash or gold. Then sends, sets m_bRaritySend and clears both buttons' handlers, so a second
    /// press does nothing until the preview is rebuilt.
    /// </summary>
    void EH_btn_Rarity_SendPacket(long key, bool isCashPurchase)
    {
        CUserInfo userinfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem listItem = userinfo.GetItem(key);
        if (listItem == null)
        {
            return;
        }

        if (listItem.ENHANCE_PLUS >= (int)CItemInfo.e_Rarity.MAX_RARITY)
        {
            string message = CLocalization.Get("script_const_cannot_upgrade_rarity");
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(message, null, "RemovePopupUI", this);
            return;
        }
        if (!isCashPurchase && listItem.ENHANCE_PLUS > (int)CItemInfo.e_Rarity.GOLD)
        {
            return;
        }

        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CItemPrice itemPrices = itemControl.GetItemPrice(listItem.ENHANCE_PLUS, listItem.ENHANCE, listItem.LEVEL);

        if (isCashPurchase && userinfo.Cash < itemPrices.GetRarityUpCash(listItem.Part))
        {
            OpenNeedCashPopup();
            return;
        }
        if (!isCashPurchase && userinfo.Gold < itemPrices.GetRarityUpGold(listItem.Part))
        {
            OpenNeedGoldPopup();
            return;
        }
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_RARITY_UP_ITEM(key, isCashPurchase);
        m_bRaritySend = true;
        EditButtonLinkFunction("Btt_rarity_up_gold", string.Empty);
        EditButtonLinkScript("Btt_rarity_up_gold", this);
        EditButtonLinkFunction("Btt_rarity_up_odin", string.Empty);
        EditButtonLinkScript("Btt_rarity_up_odin", this);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Chapter upgrade sends the same rarity request as EH_btn_Rarity_SendPacket but checks
    /// chapter-up prices, and has no maximum-rarity check.
    /// </summary>
    void EH_btn_UpgradeChapter_SendPacket(long key, bool isCashPurchase)
    {
        CUserInfo userinfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem listItem = userinfo.GetItem(key);
        if (listItem == null)
        {
            return;
        }

        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CItemPrice itemPrices = itemControl.GetItemPrice(listItem.ENHANCE_PLUS, listItem.ENHANCE, listItem.LEVEL);

        if (isCashPurchase && userinfo.Cash < itemPrices.GetChapterupCash(listItem.Part))
        {
            OpenNeedCashPopup();
            return;
        }
        if (!isCashPurchase && userinfo.Gold < itemPrices.GetChapterup(listItem.Part))
        {
            OpenNeedGoldPopup();
            return;
        }
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_RARITY_UP_ITEM(key, isCashPurchase);
        m_bRaritySend = true;
        EditButtonLinkFunction("Btt_rarity_up_gold", string.Empty);
        EditButtonLinkScript("Btt_rarity_up_gold", this);
        EditButtonLinkFunction("Btt_rarity_up_odin", string.Empty);
        EditButtonLinkScript("Btt_rarity_up_odin", this);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Validates a level-up: CalcItemLevelup must allow it; if it would raise the chapter, a
    /// confirm popup offers the gold chapter-up for the same item instead; then gold must cover the
    /// cost. On sending, m_bUpgradeSend is set and the button unbound until EndUpgradeEffect.
    /// </summary>
    void EH_btn_Upgrade_SendPacket(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        long key = (long)data;
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem useItem = userInfo.GetItem(key);
        if (useItem == null)
        {
            return;
        }
        int targetChapter = useItem.ENHANCE;
        int targetRarity = useItem.ENHANCE_PLUS;
        int targetItemLv = useItem.LEVEL;
        int resultPower = 0;
        int resultGold = 0;
        
        if(!itemControl.CalcItemLevelup(useItem, userInfo.GetPlayerChapter(),
             ref targetRarity, ref targetChapter, ref targetItemLv, ref resultPower, ref resultGold))
        {
            string message = CLocalization.Get("script_const_cannot_upgrade_item");
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(message, null, "RemovePopupUI", this); 
            return;
        }
        if (useItem.ENHANCE < targetChapter)
        {
            string message = CLocalization.Get("script_const_chapter_levelup");
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(message, key, "EH_btn_ChapterUp_Gold", "RemovePopupUI", this);
            return;
        }
        if (userInfo.Gold < resultGold)
        {
            OpenNeedGoldPopup();
            return;
        }
        
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_UPGRADE_ITEM(key);
        m_bUpgradeSend = true;
        EditButtonLinkScript("Btt_upgrade", this);
        EditButtonLinkFunction("Btt_upgrade", string.Empty);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Sorts the user's whole item list by the kind stored on the button, writes it back and
    /// rebuilds the grid; InitInven keeps this order among items with the same equip flag. Lists
    /// with 0 or 1 items are left alone.
    /// </summary>
    void EH_btn_Align_item(object obj)
    {
        CDefine.DebugLog("EH_btn_Align");
        if(GetUIData(((GameObject)obj).name) == null)
        {
            return;
        }
        e_Align align = (e_Align)(int)GetUIData(((GameObject)obj).name);

        List<CItem> _listItem = CSingleton<CClient>.Instance.GameUser.User_Info.Items;
        if (_listItem.Count > 1)
        {
            switch (align)
            {
                case e_Align.grade:
                    // Pressing the same kind twice flips its direction. The comparers put larger
                    // values first, and the desc state reverses that.
                    m_eAlignSubState = (m_eAlignSubState == e_AlignSubState.grade_asc) ?
                        e_AlignSubState.grade_desc : e_AlignSubState.grade_asc;
                    sortOnGradeASC compare_grade = new sortOnGradeASC();
                    _listItem.Sort(compare_grade);
                    if (m_eAlignSubState == e_AlignSubState.grade_desc)
                    {
                        _listItem.Reverse();
                    }
                    break;
                case e_Align.option:
                    m_eAlignSubState = (m_eAlignSubState == e_AlignSubState.option_asc) ?
                        e_AlignSubState.option_desc : e_AlignSubState.option_asc;
                    sortOnOptionASC compare_option = new sortOnOptionASC();
                    _listItem.Sort(compare_option);
                    if (m_eAlignSubState == e_AlignSubState.option_desc)
                    {
                        _listItem.Reverse();
                    }
                    break;
                case e_Align.type:
                    m_eAlignSubState = (m_eAlignSubState == e_AlignSubState.type_asc) ?
                        e_AlignSubState.type_desc : e_AlignSubState.type_asc;
                    sortOnIndexASC compare_type = new sortOnIndexASC();
                    _listItem.Sort(compare_type);
                    if (m_eAlignSubState == e_AlignSubState.type_desc)
                    {
                        _listItem.Reverse();
                    }
                    break;
            }
            CSingleton<CClient>.Instance.GameUser.User_Info.Items = _listItem;
            foreach (var Item in _listItem)
            {
                CDefine.DebugLog("align : " + Item.ID);
            }

            StartCoroutine(InitScroll(0f, false));
        }
    }

    /// <summary>
    /// UI data holds the view index; m_listShopItem yields the table index, and the view index
    /// becomes the suffix for copying the slot's labels.
    /// </summary>
    void EH_btn_shop_item_buy(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        int key = (int)data;
        int itemKey = m_listShopItem[key];

        ShowShopitemBuyPopup(key.ToString(), itemKey);
    }

    /// <summary>
    /// Event popup slots store the table index directly, and their labels use the "_event" suffix.
    /// </summary>
    void EH_btn_shop_item_buy_event(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        int key = (int)data;
        ShowShopitemBuyPopup("_event"+key.ToString(), key);
    }

    /// <summary>
    /// Checks odin items against cash and coin items against gold, then opens the buy popup,
    /// copying chapter, stat and option texts from the slot named with txtKey, which must already
    /// be filled. The table index goes into the buy button's data.
    /// </summary>
    void ShowShopitemBuyPopup(string txtKey, int itemKey)
    {
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItemInfo BuyItem = itemControl.GetItemInfo(itemKey);

        if (BuyItem == null)
        {
            return;
        }
        if (BuyItem.shopType == CItemInfo.e_ShopType.odin && BuyItem.buyCost > userInfo.Cash)
        {
            OpenNeedCashPopup();
            return;
        }
        if (BuyItem.shopType == CItemInfo.e_ShopType.coin && BuyItem.buyCost > userInfo.Gold)
        {
            OpenNeedGoldPopup();
            return;
        }

        // The buy popup reuses the sell mode value.
        m_eInvenMode = InvenMode.sell;
        GameObject pObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));
        AddDynamicUI(pObject.transform, "Anchor", string.Empty);
        AddPopupUI("popup_buy_equip_item_Panel(Clone)");

        int cashCount = BuyItem.buyCost;
        switch (BuyItem.shopType)
        {
            case CItemInfo.e_ShopType.odin:
                EditUISprite("popup_image_gold", "image_odin_S");
                break;
            case CItemInfo.e_ShopType.coin:
                EditUISprite("popup_image_gold", "image_gold_s");
                break;
        }
        EditUILabelText("popup_txt_message", null, "script_const_immediately_buy_txt");
        EditUILabelText("popup_txt_stat01", GetItemPartStat(m_eSelectPart) + " +" + CalcItemPartStat(BuyItem));
        EditUILabelText("popup_txt_cost_num", InsertComma(cashCount.ToString()));
        EditUILabelText("popup_item_name", null, BuyItem.name);
        EditUISprite("popup_item", BuyItem.resName);
        
        ActiveUI("txt_item_stat_set", true);
        ActiveUI("popup_txt_message", false);
        
        // Costume and pet hide chapter and grade; weapon and armor show the rarity sprite; jewelry
        // also builds the rune sprite as in InitEquipItem.
        switch (BuyItem.partType)
        {
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                ActiveUI("popup_rune_circle", false);
                ActiveUI("popup_item_rune", false);
                ActiveUI("popup_txt_item_g", false);
                ActiveUI("popup_txt_item_g_num", false);
                ActiveUI("popup_img_chapter_bg", false);
                ActiveUI("popup_txt_item_Rarity", false);
                ActiveUI("popup_rarity_num", false);
                ActiveUI("popup_img_chapter_bg", false);
                EditUILabelText("popup_txt_item_stat", GetUILabelText("txt_item_stat" + txtKey));
                if (BuyItem.m_iOption > 0)
                {
                    EditUILabelText("popup_txt_item_option", GetUILabelText("txt_item_option" + txtKey));
                }
                else
                {
                    EditUILabelText("popup_txt_item_option", string.Empty);
                }
                break;
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
                ActiveUI("popup_rune_circle", false);
                ActiveUI("popup_item_rune", false);
                ActiveUI("popup_txt_item_g", false);
                ActiveUI("popup_txt_item_Rarity", false);
                UISprite rarity = GetUI("popup_rarity_num") as UISprite;
                rarity.spriteName = "rarity_" + BuyItem.idxRarity;
                rarity.type = UISprite.Type.Simple;
                rarity.MakePixelPerfect();
                EditUILabelText("popup_txt_item_g_num", GetUILabelText("txt_item_g_num" + txtKey));
                EditUILabelText("popup_txt_item_stat", GetUILabelText("txt_item_stat" + txtKey));
                if (BuyItem.m_iOption > 0)
                {
                    EditUILabelText("popup_txt_item_option", GetUILabelText("txt_item_option" + txtKey));
                }
                else
                {
                    EditUILabelText("popup_txt_item_option", string.Empty);
                }
                break;
            case CItemInfo.e_Part.necklace:
                string type;
                if (BuyItem.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                ActiveUI("popup_rune_circle", true);
                ActiveUI("popup_item_rune", true);
                ActiveUI("popup_txt_item_g", false);
                ActiveUI("popup_txt_item_Rarity", false);
                UISprite rarity2 = GetUI("popup_rarity_num") as UISprite;
                rarity2.spriteName = "rarity_" + BuyItem.idxRarity;
                rarity2.type = UISprite.Type.Simple;
                rarity2.MakePixelPerfect();
                EditUISprite("popup_item", "amulet_" + type + "_0" + BuyItem.resName.Substring(10));
                EditUISprite("popup_item_rune", BuyItem.resName);
                EditUILabelText("popup_txt_item_g_num", GetUILabelText("txt_item_g_num" + txtKey));
                EditUILabelText("popup_txt_item_stat", GetUILabelText("txt_item_stat" + txtKey));
                if (BuyItem.m_iOption > 0)
                {
                    EditUILabelText("popup_txt_item_option", GetUILabelText("txt_item_option" + txtKey));
                }
                else
                {
                    EditUILabelText("popup_txt_item_option", string.Empty);
                }
                break;
            case CItemInfo.e_Part.ring:
                if (BuyItem.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                ActiveUI("popup_rune_circle", true);
                ActiveUI("popup_item_rune", true);
                ActiveUI("popup_txt_item_g", false);
                ActiveUI("popup_txt_item_Rarity", false);
                UISprite rarity3 = GetUI("popup_rarity_num") as UISprite;
                rarity3.spriteName = "rarity_" + BuyItem.idxRarity;
                rarity3.type = UISprite.Type.Simple;
                rarity3.MakePixelPerfect();
                EditUISprite("popup_item", "ring_" + type + "_0" + BuyItem.resName.Substring(10));
                EditUISprite("popup_item_rune", BuyItem.resName);
                EditUILabelText("popup_txt_item_g_num", GetUILabelText("txt_item_g_num" + txtKey));
                EditUILabelText("popup_txt_item_stat", GetUILabelText("txt_item_stat" + txtKey));
                if (BuyItem.m_iOption > 0)
                {
                    EditUILabelText("popup_txt_item_option", GetUILabelText("txt_item_option" + txtKey));
                }
                else
                {
                    EditUILabelText("popup_txt_item_option", string.Empty);
                }
                break;
            case CItemInfo.e_Part.earring:
                if (BuyItem.shopType == CItemInfo.e_ShopType.odin)
                {
                    type = "S";
                }
                else
                {
                    type = "A";
                }
                ActiveUI("popup_rune_circle", true);
                ActiveUI("popup_item_rune", true);
                ActiveUI("popup_txt_item_g", false);
                ActiveUI("popup_txt_item_Rarity", false);
                UISprite rarity4 = GetUI("popup_rarity_num") as UISprite;
                rarity4.spriteName = "rarity_" + BuyItem.idxRarity;
                rarity4.type = UISprite.Type.Simple;
                rarity4.MakePixelPerfect();
                EditUISprite("popup_item", "earring_" + type + "_0" + BuyItem.resName.Substring(10));
                EditUISprite("popup_item_rune", BuyItem.resName);
                EditUILabelText("popup_txt_item_g_num", GetUILabelText("txt_item_g_num" + txtKey));
                EditUILabelText("popup_txt_item_stat", GetUILabelText("txt_item_stat" + txtKey));
                if (BuyItem.m_iOption > 0)
                {
                    EditUILabelText("popup_txt_item_option", GetUILabelText("txt_item_option" + txtKey));
                }
                else
                {
                    EditUILabelText("popup_txt_item_option", string.Empty);
                }
                break;
        }
        EditButtonLinkFunction("Btt_shop_buy_item", "EH_btn_shop_item_buy_ok");
        EditButtonLinkScript("Btt_shop_buy_item", this);
        SetUIData("Btt_shop_buy_item", itemKey);
        EditButtonLinkFunction("Btt_close", "RemovePopupUI");
        EditButtonLinkScript("Btt_close", this);
        UISprite image = GetUI("popup_item") as UISprite;
        image.type = UISprite.Type.Simple;
        image.MakePixelPerfect();
        UISprite image2 = GetUI("popup_item_rune") as UISprite;
        image2.type = UISprite.Type.Simple;
        image2.MakePixelPerfect();
    }
    /// <summary>
    /// Removes the buy popup and sends the shop purchase for the table index with 0 as the second
    /// argument.
    /// </summary>
    void EH_btn_shop_item_buy_ok(object obj)
    {
        object data = GetUIData(((GameObject)obj).name);
        if (data == null)
        {
            return;
        }
        int itemKey = (int)data;

        RemovePopupUI("popup_buy_equip_item_Panel(Clone)");
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_SHOP_ITEM(itemKey, 0);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);

        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this, obj, "shop_item_element(Clone)" + itemKey);
    }

    /// <summary>
    /// While a rarity or level-up request is pending, returns at once so result popups survive;
    /// otherwise removes the known item popups, then the top popup, and resets the mode.
    /// </summary>
    void Close_AllPopup()
    {
        if (m_bRaritySend || m_bUpgradeSend)
        {
            return;
        }
        RemovePopupUI("popup_buy_equip_item_Panel(Clone)");
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        RemovePopupUI("popup_upgrade_item_panel(Clone)");
        RemovePopupUI("popup_item_detail_Panel(Clone)");
        RemovePopupUI("popup_sell_item_Panel(Clone)");
        RemovePopupUI();
        m_eInvenMode = InvenMode.none;
    }
    #endregion
    /// <summary>
    /// Destroys the current model, marks a reset in the global UI, hands over the preview codes and
    /// makes a new unit, which Update again moves to layer 8.
    /// </summary>
    void ResetPreviewModel()
    {
        if (m_listPreviewUnit.Count > 0)
        {
            UnityEngine.Object.Destroy(m_listPreviewUnit[0].Visual.cGameObj);
            m_listPreviewUnit.RemoveAt(0);
            CSingleton<CGlobalUI>.Instance.m_bItemReset = true;
            m_bRenderEnable = false;
        }
        CSingleton<CGlobalUI>.Instance.m_iPreview_ItemIndex = m_iPreviewItemIndex;
        CSingleton<CGlobalUI>.Instance.m_iPreview_CostumeIndex = m_iPreviewCostumeIndex;
        m_listPreviewUnit.Add(CGlobalUI.MakePreviewUnit(this,true));
    }

    /// <summary>
    /// Returns checked items in m_listCheckItem order, skipping exceptKey; IDs no longer among the
    /// user's items are dropped.
    /// </summary>
    List<CItem> GetSelectedItem(long exceptKey = 0)
    {
        List<CItem> returnList = new List<CItem>();
        foreach (long selectedItemKey in m_listCheckItem)
        {
            if (selectedItemKey != exceptKey)
            {
                foreach (var item in CSingleton<CClient>.Instance.GameUser.User_Info.Items)
                {
                    if (selectedItemKey == item.ID)
                    {
                        returnList.Add(item);
                        break;
                    }
                }
            }
        }

        return returnList;
    }
    /// <summary>
    /// Finds the slot nearest the panel's clip centre in world space, shifted back by
    /// momentumAmount*0.1 times the momentum. Returns the number after the last ')', e.g. 901 for
    /// "inven_armor(Clone)901", or 0 with no slot, and zeroes the panel's momentum.
    /// </summary>
    int GetCurrentComponentIndex()
    {
        UIDraggablePanel dragPanel = (UIDraggablePanel)this.GetUIDraggablePanel("select_inven_Panel");
        Vector4 dragPanelClip = dragPanel.panel.baseClipRegion;
        Transform dragPanelTrans = dragPanel.panel.cachedTransform;

        Vector3 localPosition = dragPanelTrans.localPosition;
        localPosition.x += dragPanelClip.x;
        localPosition.y += dragPanelClip.y;
        Vector3 cpos = dragPanelTrans.parent.TransformPoint(localPosition);
        Vector3 cpos2 = cpos - dragPanel.currentMomentum * (dragPanel.momentumAmount * 0.1f);
        dragPanel.currentMomentum = Vector3.zero;

        float minDist = float.MaxValue;
        int returnNumber = 0;

        Component inven = GetUI("select_inven_grid");
        if (inven != null)
        {
            foreach (Component t in inven.GetComponentsInChildren<Component>(true))
            {
                if (t.name.Contains("inven_armor"))
                {
                    Transform tTrans = t.transform;
                    float sqrDist = Vector3.SqrMagnitude(tTrans.position - cpos2);
                    if (sqrDist < minDist)
                    {
                        minDist = sqrDist;
                        string[] split = t.name.Split(')');
                        if (split.Length > 1)
                        {
                            returnNumber = int.Parse(split[split.Length - 1]);
                        }
                    }
                }
            }
        }
        return returnNumber;
    }

    /// <summary>
    /// Keys below m_iShopStartID count as inventory slots and all others as shop slots; with the
    /// start values above, 905 is inventory and 1003 is shop.
    /// </summary>
    ListMode GetCurrentComponentListType(int key)
    {
        if (key < m_iShopStartID)
        {
            return ListMode.inven;
        }
        return ListMode.shop;
    }

    /// <summary>
    /// Each tab handler does nothing when its part is already shown; otherwise it sets the part,
    /// requests its list and waits for the reply.
    /// </summary>
    void EH_btn_GoInvenMenuBow()
    {
        if(m_eSelectPart == CItemInfo.e_Part.weapon)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.weapon;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.weapon);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    void EH_btn_GoInvenMenuArmor()
    {
        if (m_eSelectPart == CItemInfo.e_Part.armor)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.armor;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.armor);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    void EH_btn_GoInvenMenuNecklace()
    {
        if (m_eSelectPart == CItemInfo.e_Part.necklace)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.necklace;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.necklace);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    void EH_btn_GoInvenMenuRing()
    {
        if (m_eSelectPart == CItemInfo.e_Part.ring)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.ring;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.ring);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    void EH_btn_GoInvenMenuEarring()
    {
        if (m_eSelectPart == CItemInfo.e_Part.earring)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.earring;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.earring);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    void EH_btn_GoInvenMenuArmorCos()
    {
        if (m_eSelectPart == CItemInfo.e_Part.costume_armor)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.costume_armor;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.costume_armor);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }
    void EH_btn_GoInvenMenuBowCos()
    {
        if (m_eSelectPart == CItemInfo.e_Part.costume_weapon)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.costume_weapon;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.costume_weapon);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }
    void EH_btn_GoInvenMenuPet()
    {
        if (m_eSelectPart == CItemInfo.e_Part.pet)
        {
            return;
        }
        m_eSelectPart = CItemInfo.e_Part.pet;
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.pet);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }
    /// <summary>
    /// Flips the tab page, shows that page's buttons, hides all new badges and switches to the
    /// page's first part, weapon or costume weapon. ProcessGS_C_TYPE_ITEM later highlights the tab
    /// of the part in the reply.
    /// </summary>
    void EH_btn_GoInvenMenuNext()
    {
        if (m_iMenuView == 0)
        {
            m_iMenuView = 1;
        }
        else if (m_iMenuView == 1)
        {
            m_iMenuView = 0;
        }
        if (m_iMenuView == 0)
        {
            ActiveUI("Btt_inven_main_armor", true);
            ActiveUI("Btt_inven_main_ear", true);
            ActiveUI("Btt_inven_main_ring", true);
            ActiveUI("Btt_inven_main_amulet", true);
            ActiveUI("Btt_inven_main_bow", true);
            ActiveUI("Btt_inven_main_armor_cos", false);
            ActiveUI("Btt_inven_main_bow_cos", false);
            ActiveUI("Btt_inven_main_dragon", false);
            ActiveUI("new_item_bow", false);
            ActiveUI("new_item_armor", false);
            ActiveUI("new_item_amulet", false);
            ActiveUI("new_item_ring", false);
            ActiveUI("new_item_ear", false);
            ActiveUI("new_item_armor_cos", false);
            ActiveUI("new_item_bow_cos", false);
            ActiveUI("new_item_dragon", false);
            ActiveUI("seleted_tab_bow", true);
            ActiveUI("seleted_tab_armor", false);
            ActiveUI("seleted_tab_amulet", false);
            ActiveUI("seleted_tab_ring", false);
            ActiveUI("seleted_tab_ear", false);
            ActiveUI("seleted_tab_armor_cos", false);
            ActiveUI("seleted_tab_bow_cos", false);
            ActiveUI("seleted_tab_dragon", false);
            if (m_eSelectPart == CItemInfo.e_Part.weapon)
            {
                return;
            }
            m_eSelectPart = CItemInfo.e_Part.weapon;
            CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
            client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.weapon);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForCloseEmpty", 10);
        }
        if (m_iMenuView == 1)
        {
            ActiveUI("Btt_inven_main_armor", false);
            ActiveUI("Btt_inven_main_ear", false);
            ActiveUI("Btt_inven_main_ring", false);
            ActiveUI("Btt_inven_main_amulet", false);
            ActiveUI("Btt_inven_main_bow", false);
            ActiveUI("Btt_inven_main_armor_cos", true);
            ActiveUI("Btt_inven_main_bow_cos", true);
            ActiveUI("Btt_inven_main_dragon", true);
            ActiveUI("new_item_bow", false);
            ActiveUI("new_item_armor", false);
            ActiveUI("new_item_amulet", false);
            ActiveUI("new_item_ring", false);
            ActiveUI("new_item_ear", false);
            ActiveUI("new_item_armor_cos", false);
            ActiveUI("new_item_bow_cos", false);
            ActiveUI("new_item_dragon", false);
            ActiveUI("seleted_tab_bow", true);
            ActiveUI("seleted_tab_armor", false);
            ActiveUI("seleted_tab_amulet", false);
            ActiveUI("seleted_tab_ring", false);
            ActiveUI("seleted_tab_ear", false);
            ActiveUI("seleted_tab_armor_cos", false);
            ActiveUI("seleted_tab_bow_cos", false);
            ActiveUI("seleted_tab_dragon", false);
            if (m_eSelectPart == CItemInfo.e_Part.costume_weapon)
            {
                return;
            }
            m_eSelectPart = CItemInfo.e_Part.costume_weapon;
            CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
            client.SendC_GS_TYPE_ITEM((byte)(int)CItemInfo.e_Part.costume_weapon);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForCloseEmpty", 10);
        }
    }
    #region inven_eventHandler
    /// <summary>
    /// When centering finishes, any rarity panel closes and the centered slot is selected.
    /// </summary>
    public override void onSpringPanelFinished()
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        StartCoroutine(SetCurrentItem(0f));
    }
    
    /// <summary>
    /// Selects the centered slot: shrinks every slot to 0.85 and resets its handlers and data to
    /// its number, enlarges the chosen one, then binds actions by slot type and updates the
    /// preview, stat comparison and counter.
    /// </summary>
    IEnumerator SetCurrentItem(float time)
    {
        yield return new WaitForSeconds(time);
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        int index = GetCurrentComponentIndex();

        if (index != m_iClickCount)
        {
            int grid_size = 0;
            UIGrid grid_process = (UIGrid)GetUI("select_inven_grid");
            if (grid_process != null)
            {
                Component[] c_process = grid_process.GetComponentsInChildren<Transform>(true);
                foreach (Component t in c_process)
                {
                    if (t.name.Contains("inven_armor"))
                    {
                        grid_size++;
                        Transform tra = t.transform;
                        Vector3 scale = tra.localScale;
                        scale.x = 0.85f;
                        scale.y = 0.85f;
                        tra.localScale = scale;
                        string[] split = t.name.Split(')');
                        // int.Parse throws when a slot name does not end in digits after its last
                        // ')'.
                        int viewIndex = int.Parse(split[split.Length - 1]);
                        EditButtonLinkScript("Btt_inven" + viewIndex, this);
                        EditButtonLinkFunction("Btt_inven" + viewIndex, string.Empty);
                        SetUIData("Btt_inven" + viewIndex, viewIndex);
                        EditButtonLinkScript("Btt_inven" + viewIndex, this, UIButtonMessage.Trigger.OnLongPress);
                        EditButtonLinkFunction("Btt_inven" + viewIndex, string.Empty, UIButtonMessage.Trigger.OnLongPress);
                        SetUIData("Btt_inven" + viewIndex, viewIndex, UIButtonMessage.Trigger.OnLongPress);
                    }
                }
            }
            Component newSelectItem = GetUI("inven_armor(Clone)" + index.ToString());
            Transform transform = newSelectItem.transform;
            Vector3 Nscale = transform.localScale;
            Nscale.x = 1f;
            Nscale.y = 1f;
            transform.localScale = Nscale;
            SetUIGridRepositionNow("select_inven_grid", true);

            bool start = false;
            m_iClickCount = index;
            m_eForceAlign = GetCurrentComponentListType(index);

            if (index > 0)
            {
                ActiveUI("Btt_inven_rarity", false);
                ActiveUI("Btt_equip", false);
                ActiveUI("Btt_inven_buy", false);
                // Inventory slot: preview codes follow the item's slot type and the model is
                // rebuilt.
                if (index < m_iShopStartID)
                {
                    CItem cItem = null;
                    long key = m_listInvenItem[m_iClickCount];
                    cItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(key);

                    if (cItem != null)
                    {
                        switch ((CItemInfo.e_Part)cItem.Part)
                        {
                            case CItemInfo.e_Part.weapon:
                            case CItemInfo.e_Part.costume_weapon:
                                m_iPreviewItemIndex = cItem.Code;
                                break;
                            case CItemInfo.e_Part.armor:
                            case CItemInfo.e_Part.costume_armor:
                                m_iPreviewCostumeIndex = cItem.Code;
                                break;
                        }
                        ResetPreviewModel();
                        // Rarity button for equipment parts while the item's chapter is below the
                        // player's (two-line label, background 60) or its rarity is below
                        // MAX_RARITY (one line, 40).
                        if (m_eSelectPart != CItemInfo.e_Part.costume_armor && 
                            m_eSelectPart != CItemInfo.e_Part.costume_weapon && m_eSelectPart != CItemInfo.e_Part.pet)
                        {
                            if (cItem.ENHANCE < CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter() ||
                                cItem.ENHANCE_PLUS < (int)CItemInfo.e_Rarity.MAX_RARITY)
                            {
                                ActiveUI("Btt_inven_rarity", true);
                                if (cItem.ENHANCE < CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
                                {
                                    EditUILabelText("txt_rarityup_num", CLocalization.Get("script_const_chapter") + "\n" +
                                        CLocalization.Get("inven_item_re_txt_rarityup_num"));
                                    Vector3 scale = this.GetLocalScale("Background_rarity");
                                    scale.y = 60f;
                                    SetLocalScale("Background_rarity", scale, null);
                                }
                                else
                                {
                                    EditUILabelText("txt_rarityup_num", CLocalization.Get("inven_item_re_txt_rarityup_num"));
                                    Vector3 scale = this.GetLocalScale("Background_rarity");
                                    scale.y = 40f;
                                    SetLocalScale("Background_rarity", scale, null);
                                }
                            }
                        }
                        // Tapping the centered slot of an unequipped item opens the sell popup. An
                        // equipped equipment item keeps Btt_equip hidden; equipped costume and pet
                        // items show UnEquip.
                        if (!cItem.m_bEquip)
                        {
                            EditButtonLinkFunction("Btt_inven" + m_iClickCount, "EH_btn_Sell");
                            EditButtonLinkScript("Btt_inven" + m_iClickCount, this);
                            ActiveUI("Btt_equip", true);
                        }
                        EditUILabelText("txt_change_num", "Equip");
                        EditButtonLinkScript("Btt_equip", this);
                        EditButtonLinkFunction("Btt_equip", "EH_btn_Equip");
                        if (cItem.m_bEquip)
                        {
                            if (m_eSelectPart == CItemInfo.e_Part.costume_armor ||
                                m_eSelectPart == CItemInfo.e_Part.costume_weapon || 
                                m_eSelectPart == CItemInfo.e_Part.pet)
                            {
                                ActiveUI("Btt_equip", true);
                                EditUILabelText("txt_change_num", "UnEquip");
                                EditButtonLinkScript("Btt_equip", this);
                                EditButtonLinkFunction("Btt_equip", "EH_btn_UnEquip");
                            }
                        }

                        // The new badge is shown once for the item and its entry cleared, then the
                        // tab badges refresh.
                        if (CSingleton<CGlobalUI>.Instance.NewItems.ContainsValue(key.ToString()))
                        {
                            ActiveUI("effect_new" + m_iClickCount, true);
                            CSingleton<CGlobalUI>.Instance.ClearNewItem(key.ToString());
                            ExistNewItem();
                        }
                        else
                        {
                            ActiveUI("effect_new" + m_iClickCount, false);
                        }
                        
                        // The option flip applies only to equipment items that have an option.
                        if (cItem.OPTION.Count > 0 && m_eSelectPart != CItemInfo.e_Part.costume_armor &&
                            m_eSelectPart != CItemInfo.e_Part.costume_weapon && m_eSelectPart != CItemInfo.e_Part.pet)
                        {
                            start = true;
                        }
                    }
                }
                else
                {
                    // Shop slot: the preview follows the table item; buying is bound only once its
                    // chapter is reached, and only then does the flip apply.
                    int shopKey = m_listShopItem[index];

                    switch (m_eSelectPart)
                    {
                        case CItemInfo.e_Part.weapon:
                        case CItemInfo.e_Part.costume_weapon:
                            m_iPreviewItemIndex = shopKey;
                            ResetPreviewModel();
                            break;
                        case CItemInfo.e_Part.armor:
                        case CItemInfo.e_Part.costume_armor:
                            m_iPreviewCostumeIndex = shopKey;
                            ResetPreviewModel();
                            break;
                    }
                    CItemInfo listItem = itemControl.GetItemInfo(shopKey);
                    CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
                    int userChapter = userInfo.GetPlayerChapter();

                    if (listItem != null)
                    {
                        if (listItem.m_iIndexChapter <= userChapter)
                        {
                            EditButtonLinkScript("Btt_inven" + m_iClickCount, this);
                            EditButtonLinkFunction("Btt_inven" + m_iClickCount, "EH_btn_shop_item_buy");
                            SetUIData("Btt_inven" + m_iClickCount, m_iClickCount);
                            EditButtonLinkScript("Btt_inven" + m_iClickCount, this, UIButtonMessage.Trigger.OnLongPress);
                            EditButtonLinkFunction("Btt_inven" + m_iClickCount, "SetItemInfomation", UIButtonMessage.Trigger.OnLongPress);
                            ActiveUI("Btt_inven_buy", true);
                            EditButtonLinkScript("Btt_inven_buy", this);
                            EditButtonLinkFunction("Btt_inven_buy", "EH_btn_shop_item_buy");
                            SetUIData("Btt_inven_buy", m_iClickCount);
                        }
                        if (listItem.m_iOption > 0 && m_eSelectPart != CItemInfo.e_Part.costume_armor &&
                            m_eSelectPart != CItemInfo.e_Part.costume_weapon && m_eSelectPart != CItemInfo.e_Part.pet)
                        {
                            start = (listItem.m_iIndexChapter <= userChapter) ? true : false;
                        }
                    }
                }
            }
            m_bTweenEnd = start;
            CurrentItemStatView();

            // Position from x: localPosition.x divided by 200, plus 1, so x = 400 shows "(3 of
            // N)".
            int currentPos = (int)(transform.localPosition.x / 200f) + 1;
            string slotCountString = "(" + currentPos.ToString() + " of " + grid_size.ToString() +")";
            EditUILabelText("txt_slot_count", slotCountString);
        }
    }
    #endregion
    /// <summary>
    /// Second half of the loop: shows chapter and grade on the selected slot when m_bTweenEnd
    /// holds, and on event slots of the current chapter, then restarts InvenArmorOptionTween, so
    /// the two coroutines alternate until stopped.
    /// </summary>
    IEnumerator InvenArmorOptionTweenFinished(float time)
    {
        yield return new WaitForSeconds(time);

        if (m_iClickCount > 0 && m_bTweenEnd)
        {
            ActiveUI("txt_item_option" + m_iClickCount, false);
            ActiveUI("txt_item_g_num" + m_iClickCount, true);
            ActiveUI("img_chapter_bg" + m_iClickCount, true);
            ActiveUI("txt_item_g" + m_iClickCount, false);
            ActiveUI("txt_item_Rarity" + m_iClickCount, false);
            ActiveUI("image_grade" + m_iClickCount, true);
            ActiveUI("txt_item_stat" + m_iClickCount, true);
        }
        if (GetActiveUI("popup_event_item_Panel(Clone)_event"))
        {
            for (int i = 0; i < (int)CItemInfo.e_Part.max; i++)
            {
                CItemControl _itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> shopItems = _itemControl.p_ddItemList[(CItemInfo.e_Part)i];
                foreach (int key in shopItems.Keys)
                {
                    CItemInfo info = shopItems[key];
                    if (info.shopType == CItemInfo.e_ShopType.none)
                    {
                        continue;
                    }
                    if (info.m_iIndexChapter != CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
                    {
                        continue;
                    }
                    if (info.partType == CItemInfo.e_Part.costume_weapon ||
                        info.partType == CItemInfo.e_Part.costume_armor || info.partType == CItemInfo.e_Part.pet)
                    {
                        continue;
                    }
                    ActiveUI("txt_item_option_event" + info.tableIndex, false);
                    ActiveUI("txt_item_g_num_event" + info.tableIndex, true);
                    ActiveUI("img_chapter_bg_event" + info.tableIndex, true);
                    ActiveUI("txt_item_g_event" + info.tableIndex, false);
                    ActiveUI("txt_item_Rarity_event" + info.tableIndex, false);
                    ActiveUI("image_grade_event" + info.tableIndex, true);
                    ActiveUI("txt_item_stat_event" + info.tableIndex, true);
                }
            }
        }
        StartCoroutine(InvenArmorOptionTween(1f));
    }
    /// <summary>
    /// First half: shows the option line on the selected slot, and on event slots only for items
    /// that have an option.
    /// </summary>
    IEnumerator InvenArmorOptionTween(float time)
    {
        yield return new WaitForSeconds(time);

        if (m_iClickCount > 0 && m_bTweenEnd)
        {
            ActiveUI("txt_item_option" + m_iClickCount, true);
            ActiveUI("txt_item_g_num" + m_iClickCount, false);
            ActiveUI("img_chapter_bg" + m_iClickCount, false);
            ActiveUI("txt_item_g" + m_iClickCount, false);
            ActiveUI("img_chapter_bg" + m_iClickCount, false);
            ActiveUI("txt_item_Rarity" + m_iClickCount, false);
            ActiveUI("image_grade" + m_iClickCount, false);
            ActiveUI("txt_item_stat" + m_iClickCount, false);
        }
        if (GetActiveUI("popup_event_item_Panel(Clone)_event"))
        {
            for (int i = 0; i < (int)CItemInfo.e_Part.max; i++)
            {
                CItemControl _itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> shopItems = _itemControl.p_ddItemList[(CItemInfo.e_Part)i];
                foreach (int key in shopItems.Keys)
                {
                    CItemInfo info = shopItems[key];
                    if (info.shopType == CItemInfo.e_ShopType.none)
                    {
                        continue;
                    }
                    if (info.m_iIndexChapter != CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
                    {
                        continue;
                    }
                    if (info.m_iOption <= 0)
                    {
                        continue;
                    }
                    if (info.partType == CItemInfo.e_Part.costume_weapon ||
                        info.partType == CItemInfo.e_Part.costume_armor || info.partType == CItemInfo.e_Part.pet)
                    {
                        continue;
                    }
                    ActiveUI("txt_item_option_event" + info.tableIndex, true);
                    ActiveUI("txt_item_g_num_event" + info.tableIndex, false);
                    ActiveUI("img_chapter_bg_event" + info.tableIndex, false);
                    ActiveUI("txt_item_g_event" + info.tableIndex, false);
                    ActiveUI("txt_item_Rarity_event" + info.tableIndex, false);
                    ActiveUI("image_grade_event" + info.tableIndex, false);
                    ActiveUI("txt_item_stat_event" + info.tableIndex, false);
                }
            }
        }
        StartCoroutine(InvenArmorOptionTweenFinished(1f));
    }
    /// <summary>
    /// Shows how attack or defence would change if the selected slot replaced the equipped item:
    /// stats are recomputed from every other item plus the candidate marked equipped, and the
    /// floored difference is coloured blue if positive, orange if negative.
    /// </summary>
    void CurrentItemStatView()
    {
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        CItem kItem = myInfo.GetItemParts(m_eSelectPart);
        // Costume and pet parts, or no equipped item, hide the panel and show only the equipped
        // name and sprite.
        if (kItem == null || m_eSelectPart == CItemInfo.e_Part.costume_armor 
            || m_eSelectPart == CItemInfo.e_Part.costume_weapon || m_eSelectPart == CItemInfo.e_Part.pet)
        {
            ActiveUI("equip_item", false);
            if (kItem != null)
            {
                ActiveUI("txt_equip_equip", true);
                ActiveUI("txt_item_name_equip", true);
                EditUILabelText("txt_item_name_equip", null, kItem.Name);
                ActiveUI("image_item_equip", true);
                EditUISprite("image_item_equip", kItem.Info.resName);
            }
            return;
        }
        ActiveUI("equip_item", true);
        InitEquipItem();

        CItemInfo cItem = null;
        CItem cCItem = null;
        if (m_iClickCount > 0)
        {
            if (m_iClickCount < m_iShopStartID)
            {
                long key = m_listInvenItem[m_iClickCount];
                cCItem = myInfo.GetItem(key);
                cItem = cCItem.Info;
            }
            else
            {
                int key = m_listShopItem[m_iClickCount];
                cItem = itemControl.GetItemInfo(key);
            }
        }
        
        // Selecting the equipped item itself shows no difference.
        if (cCItem != null && cCItem.ID == kItem.ID)
        {
            EditUILabelText("txt_character_info_attack_value", string.Empty);
            EditUILabelText("txt_character_info_defence_value", string.Empty);
            return;
        }
        int curLocationDefense = Mathf.FloorToInt(
            myInfo.GetMainPlayer().DEF);
        int curLocationAttack = Mathf.FloorToInt(
            myInfo.GetMainPlayer().ATK);
        List<CItem> testList = new List<CItem>();
        if (cItem != null)
        {
            foreach (var item in myInfo.Items)
            {
                if (item.ID != kItem.ID)
                {
                    CItem tempItemParts = new CItem(item.ID, item.Code,
                                                    item.ENHANCE_PLUS, item.ENHANCE,
                                                    item.LEVEL, true, 0, 1);
                    testList.Add(item);
                }
            }
            if (cCItem == null)
            {
                // A shop item stands in as a temporary item with ID long.MaxValue, its table
                // rarity and chapter, and level 1.
                CItem tempItemParts = new CItem(long.MaxValue, cItem.tableIndex, cItem.idxRarity, cItem.m_iIndexChapter, 
                                                1, true, 0, 1);
                testList.Add(tempItemParts);
            }
            else
            {
                CItem tempItemParts = new CItem(cCItem.ID, cCItem.Code,
                                                cCItem.ENHANCE_PLUS, cCItem.ENHANCE,
                                                cCItem.LEVEL, true, 0, 1);
                testList.Add(tempItemParts);
            }
        }

        // Stats are recomputed from the test list, so the values read below are the hypothetical
        // ones.
        myInfo.ResetStatsPoint(testList, myInfo.ConsumeItemIds);
        
        ActiveUI("txt_character_info_attack_value", false);
        ActiveUI("txt_character_info_defence_value", false);
        ActiveUI("txt_skill_info_fire_value", false);
        ActiveUI("txt_skill_info_holy_value", false);
        ActiveUI("txt_skill_info_light_value", false);
        if (cItem != null)
        {
            int valueStat = 0;
            if (kItem.Part == CItemInfo.e_Part.armor || kItem.Part == CItemInfo.e_Part.costume_armor)
            {
                int resultDefence = Mathf.FloorToInt(
                    myInfo.GetMainPlayer().DEF);
                valueStat = resultDefence - curLocationDefense;
                if (valueStat == 0) 
                {
                    return;
                }
                ActiveUI("txt_character_info_defence_value", true);
                string stat = valueStat.ToString();
                if (valueStat > 0)
                {
                    stat = "+ " + stat;
                    SetColor("txt_character_info_defence_value", new Color(0f, .59f, 1f), false);
                }
                else
                {
                    SetColor("txt_character_info_defence_value", new Color(1.0f, .33f, 0f), false);
                }
                EditUILabelText("txt_character_info_defence_value", stat);
            }
            else if (kItem.Part == CItemInfo.e_Part.weapon || kItem.Part == CItemInfo.e_Part.costume_weapon)
            {
                int resultAttack = Mathf.FloorToInt(
                    myInfo.GetMainPlayer().ATK);
                valueStat = resultAttack - curLocationAttack;
                if (valueStat == 0)
                {
                    return;
                }
                ActiveUI("txt_character_info_attack_value", true);
                string stat = valueStat.ToString();
                if (valueStat > 0)
                {
                    stat = "+ " + stat;
                    SetColor("txt_character_info_attack_value", new Color(0f, .59f, 1f), false);
                }
                else
                {
                    SetColor("txt_character_info_attack_value", new Color(1.0f, .33f, 0f), false);
                }
                EditUILabelText("txt_character_info_attack_value", stat);
            }
        }
        // The parameterless call runs after the difference has been read.
        myInfo.ResetStatsPoint();
    }

    void SetUpDownArrow()
    {
        ActiveUI("Btt_arrow_Left", true);
        ActiveUI("Btt_arrow_Right", true);
    }
    /// <summary>
    /// Runs every frame: the rarity badge mirrors the rarity button while the selected part can be
    /// upgraded; the five equipment tab badges show only on page 0.
    /// </summary>
    void CanUpgrade()
    {
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        if (myInfo.CanUpgradeParts(m_eSelectPart))
        {
            ActiveUI("upgrade_info_+_rarity", GetActiveUI("Btt_inven_rarity"));
        }
        else
        {
            ActiveUI("upgrade_info_+_rarity", false);
        }
        if(myInfo.CanUpgradeParts(CItemInfo.e_Part.weapon)
            && m_iMenuView == 0)
        {
            ActiveUI("upgrade_info_+_bow", true);
        }
        else
        {
            ActiveUI("upgrade_info_+_bow", false);
        }
        if (myInfo.CanUpgradeParts(CItemInfo.e_Part.armor)
            && m_iMenuView == 0)
        {
            ActiveUI("upgrade_info_+_armor", true);
        }
        else
        {
            ActiveUI("upgrade_info_+_armor", false);
        }
        if (myInfo.CanUpgradeParts(CItemInfo.e_Part.necklace)
            && m_iMenuView == 0)
        {
            ActiveUI("upgrade_info_+_amulet", true);
        }
        else
        {
            ActiveUI("upgrade_info_+_amulet", false);
        }
        if (myInfo.CanUpgradeParts(CItemInfo.e_Part.ring)
            && m_iMenuView == 0)
        {
            ActiveUI("upgrade_info_+_ring", true);
        }
        else
        {
            ActiveUI("upgrade_info_+_ring", false);
        }
        if (myInfo.CanUpgradeParts(CItemInfo.e_Part.earring)
            && m_iMenuView == 0)
        {
            ActiveUI("upgrade_info_+_ear", true);
        }
        else
        {
            ActiveUI("upgrade_info_+_ear", false);
        }
    }

    /// <summary>
    /// Shows each tab's new-item badge when the user has a new item of that part and the tab is on
    /// the visible page (equipment on 0, costume and pet on 1).
    /// </summary>
    public void ExistNewItem()
    {
        CUserInfo myInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        if (myInfo.ExistNewItem(CItemInfo.e_Part.weapon)
            && m_iMenuView == 0)
        {
            ActiveUI("new_item_bow", true);
        }
        else
        {
            ActiveUI("new_item_bow", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.armor)
            && m_iMenuView == 0)
        {
            ActiveUI("new_item_armor", true);
        }
        else
        {
            ActiveUI("new_item_armor", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.necklace)
            && m_iMenuView == 0)
        {
            ActiveUI("new_item_amulet", true);
        }
        else
        {
            ActiveUI("new_item_amulet", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.ring)
            && m_iMenuView == 0)
        {
            ActiveUI("new_item_ring", true);
        }
        else
        {
            ActiveUI("new_item_ring", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.earring)
            && m_iMenuView == 0)
        {
            ActiveUI("new_item_ear", true);
        }
        else
        {
            ActiveUI("new_item_ear", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.costume_armor)
            && m_iMenuView == 1)
        {
            ActiveUI("new_item_armor_cos", true);
        }
        else
        {
            ActiveUI("new_item_armor_cos", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.costume_weapon)
            && m_iMenuView == 1)
        {
            ActiveUI("new_item_bow_cos", true);
        }
        else
        {
            ActiveUI("new_item_bow_cos", false);
        }
        if (myInfo.ExistNewItem(CItemInfo.e_Part.pet)
            && m_iMenuView == 1)
        {
            ActiveUI("new_item_dragon", true);
        }
        else
        {
            ActiveUI("new_item_dragon", false);
        }
    }
    /// <summary>
    /// Moves the remembered drag position by one cell width plus 10, then Recenter snaps to a slot;
    /// left adds to x, right subtracts.
    /// </summary>
    void EH_btn_Arrowleft()
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        UIPanel inven_panel = this.GetUI("select_inven_Panel") as UIPanel;
        UIGrid inven_grid = this.GetUI("select_inven_grid") as UIGrid;
        UICenterOnChild _child = inven_panel.transform.GetComponentInChildren(typeof(UICenterOnChild)) as UICenterOnChild;
        Vector3 increase = GetUIDraggablePanelLastPos("select_inven_Panel");
        increase.x += inven_grid.cellWidth + 10f;
        SetUIDraggablePanelLastPos("select_inven_Panel", increase);
        _child.Recenter();
    }

    void EH_btn_Arrowright()
    {
        RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
        UIPanel inven_panel = this.GetUI("select_inven_Panel") as UIPanel;
        UIGrid inven_grid = this.GetUI("select_inven_grid") as UIGrid;
        UICenterOnChild _child = inven_panel.transform.GetComponentInChildren(typeof(UICenterOnChild)) as UICenterOnChild;
        Vector3 increase = GetUIDraggablePanelLastPos("select_inven_Panel");
        increase.x -= inven_grid.cellWidth + 10f;
        SetUIDraggablePanelLastPos("select_inven_Panel", increase);
        _child.Recenter();
    }

    /// <summary>
    /// Shows the new-shop-items popup once, since the global flag is cleared first: one slot per
    /// shop item of the player's current chapter from every part, keyed "_event" plus the table
    /// index, and tapping leads to EH_btn_shop_item_buy_event.
    /// </summary>
    void InitChapterClearNotice()
    {
        CSingleton<CGlobalUI>.Instance.m_bChapterClearNotice = false;
        Close_AllPopup();
        string postfix = "_event";
        GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_item_Panel"));
        AddDynamicUI(popup.transform, "Anchor", postfix);
        AddPopupUI("popup_event_item_Panel(Clone)" + postfix);
        ActiveUI("Btt_facebook_connect" + postfix, false);
        ActiveUI("txt_help" + postfix, false);
        ActiveUI("txt_facebook_request" + postfix, false);
        ActiveUI("popup_time" + postfix, false);
        EditUILabelText("popup_title" + postfix, null, "script_event_popup_title_newshopitem");
        EditUILabelText("popup_txt_message" + postfix, null, "script_event_popup_msg_newshopitem");
        // The popup panel is moved to z -300.
        Vector3 pos = GetLocalPosition("popup_buy_item_Panel_set" + postfix);
        pos.z = -300f;
        SetLocalPosition("popup_buy_item_Panel_set" + postfix, pos, null);
        GameObject newObject = null;
        for (int i = 0; i < (int)CItemInfo.e_Part.max; i++)
        {
            CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            Dictionary<int, CItemInfo> shopItems = itemControl.p_ddItemList[(CItemInfo.e_Part)i];
            foreach (int key in shopItems.Keys)
            {
                CItemInfo info = shopItems[key];
                if (info.shopType == CItemInfo.e_ShopType.none)
                {
                    continue;
                }
                if (info.m_iIndexChapter != CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter())
                {
                    continue;
                }
                string viewKey = postfix + info.tableIndex.ToString();
                if (GetUI("inven_armor(Clone)" + viewKey) == null)
                {
                    GameObject original = ResourceSwitcher.Load("Prefabs/UI/inven_armor") as GameObject;
                    newObject = Instantiate(original) as GameObject;
                    AddDynamicUI(newObject.transform, "select_shop_grid" + postfix, viewKey);
                }
                SetShopItem(info, viewKey);
                ActiveUI("rune_circle" + viewKey, false);
                ActiveUI("select_box" + viewKey, false);
                ActiveUI("effect_new" + viewKey, false);
                ActiveUI("txt_equip" + viewKey, false);
                ActiveUI("slot_check" + viewKey, false);
                ActiveUI("panel_cash_count" + viewKey, false);
                EditButtonLinkScript("Btt_inven" + viewKey, this);
                EditButtonLinkFunction("Btt_inven" + viewKey, "EH_btn_shop_item_buy_event");
                SetUIData("Btt_inven" + viewKey, info.tableIndex);
            }
        }
        SetUIGridRepositionNow("select_shop_grid" + postfix, true);
    }

    /// <summary>
    /// View index of an owned item ID, or 0 when the item has no slot.
    /// </summary>
    int GetItemKey(long itemKey)
    {
        if (m_listInvenItemKeys.ContainsKey(itemKey))
        {
            return m_listInvenItemKeys[itemKey];
        }
        return 0;
    }

    #region helper_class
    /// <summary>
    /// Despite the ASC in its name, this comparer puts higher rarity first: x ranks before y when
    /// x.ENHANCE_PLUS is larger. The grade_desc state gets the other order by calling Reverse() after
    /// sorting.
    /// </summary>
    public class sortOnGradeASC : IComparer<CItem>
    {
        public int Compare(CItem x, CItem y)
        {
            if (x.ENHANCE_PLUS > y.ENHANCE_PLUS)
                return -1;
            else if (x.ENHANCE_PLUS < y.ENHANCE_PLUS)
                return 1;
            else
                return 0;
        }
    }
    /// <summary>
    /// Puts the larger first-option value first; items without options count as 0.
    /// </summary>
    public class sortOnOptionASC : IComparer<CItem>
    {
        public int Compare(CItem x, CItem y)
        {
            int temp = x.OPTION.Count > 0 ? x.OPTION[0].option : 0;
            int temp2 = y.OPTION.Count > 0 ? y.OPTION[0].option : 0;
            if (temp > temp2)
                return -1;
            else if (temp < temp2)
                return 1;
            else
                return 0;
        }
    }

    /// <summary>
    /// Puts the larger table Code first.
    /// </summary>
    public class sortOnIndexASC : IComparer<CItem>
    {
        public int Compare(CItem x, CItem y)
        {
            if (x.Code > y.Code)
                return -1;
            else if (x.Code < y.Code)
                return 1;
            else
                return 0;
        }
    }

    #endregion
}
