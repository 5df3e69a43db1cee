/*
 * Runs the mission-selection screen: a chapter carousel, a per-chapter grid of stage elements
 * built from the map table, a ready popup for the chosen stage, and PVP matchmaking. Awake
 * initialises the client and the UI. Start fills the chapter panel, the stage panel and the grid,
 * and Update pumps the client and animates the PVP wait bar. The viewed chapter is kept twice, in
 * the local iChapter and in the shared CGlobalUI iChapter; InitScroll reads the shared one, so
 * every chapter change writes it before the grid is rebuilt. A stage click goes through
 * EH_btn_GoPlayReady, EH_btn_GoPlayReadyScene and InitMissionPopup, which read the stage stored in
 * GameMode, and EH_btn_GoGamePlay then sends a start or a PVP registration whose reply arrives
 * through NetworkMessageParser.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer;

/// <summary>
/// Overrides the CUI hooks for packets, the back action and draggable-panel events. The buttons are
/// wired with EditButtonLinkFunction, which names the handler methods below by string, so those
/// method names must stay in step with the strings.
/// </summary>
public class CSelectMissionUI : CUI
{
    /// <summary>
    /// Delegate handed to the SpringPanel that the chapter arrow buttons start. It is rebuilt on
    /// each press and points at onSpringPanelFinished, which works out the new chapter from where
    /// the panel stopped.
    /// </summary>
    public SpringPanel.OnFinished onFinished;

	/// <summary>
	/// Map id of the stage picked in EH_btn_GoPlayReady. EH_btn_GoPlayReadyScene reads it to fill
	/// GameMode, and EH_btn_GoGamePlay stores it as the last-played dungeon for pve_normal maps.
	/// </summary>
	private int iMissionNum;
	/// <summary>
	/// True while the chapter panel is being dragged or sprung by an arrow button. Update hides
	/// both mission arrows while it is set. onSpringPanelFinished clears it, and onDragFinished
	/// clears it only at the first or last chapter.
	/// </summary>
	private bool bMissionListDragged = false;

    /// <summary>
    /// Chapter shown on the carousel, from 1 to the zone count. onSpringPanelFinished changes it
    /// first and then compares it with the shared CGlobalUI chapter to tell whether a move actually
    /// happened.
    /// </summary>
    private int iChapter;
    /// <summary>
    /// Zone of a map cleared at rank C or better, written by InitScroll while it walks the map
    /// table. It is only consulted when the shared chapter is 0, and until then it keeps its
    /// starting value of 1.
    /// </summary>
    private ushort iLastClearChapter = 1;
	private Dictionary<ushort, bool> IsEverythingMaxMissionLevel = new Dictionary<ushort, bool>();
    /// <summary>
    /// Difficulty text from GetMissionLevel, set each time the ready popup is built.
    /// EH_btn_GoGamePlay compares it with the localized hard label to decide on the confirmation
    /// popup, and empties it on both of its paths.
    /// </summary>
    private string sLevelName = string.Empty;

    /// <summary>
    /// Half-period in seconds of the PVP wait bar animated in Update: the bar fills over 1.5 s and
    /// drains over the next 1.5 s.
    /// </summary>
    private const float fJoinPVPTimeInterval = 1.5f;
    private float fTempJoinPVPTimeInterval;

    public CSelectMissionUI()
    {
    }
	
	/// <summary>
	/// Map ids with a fixed role on this screen. The ready popup hides the consumable list for
	/// iWizardRoomNumber, and the survival button appears only once iSurvivalRoomNumber has been
	/// cleared at rank C or better.
	/// </summary>
	public static int iWizardRoomNumber = 10001;
	public static int iSurvivalRoomNumber = 10008;
	
    /// <summary>
    /// The client singleton is initialised before InitUI and Init3DUI. Start, which reads the
    /// client's map and user data, runs after this.
    /// </summary>
    void Awake()
    {
        GRAPHIC_QUALITY = CDefine.iGRAPHIC_QUALITY;

        CSingleton<CClient>.Instance.Init();

        InitUI();
        Init3DUI();
    }

    // Use this for initialization
    void Start()
    {
        // The zero-second WaitForSeconds still suspends the coroutine, so the grid is built after
        // InitChapterPanel below has set the shared chapter that the grid filters on.
        StartCoroutine(InitScroll(0.0f));

        InitChapterPanel();
        InitStagePanel();

        CanUpgradeNewItem();

		// The PvP button set's tweener is switched on only while the shared init_naming flag is
		// false.
		if( !CSingleton<CGlobalUI>.Instance.init_naming )
		{
			SetTweenerEnable("Btt_PvP_set",true);
		}
		
        // When the survival mode has just opened, an OK popup announces it. Its callback,
        // EffectSurvivalButton, clears need_open_survival and saves.
        if (CSingleton<CGlobalUI>.Instance.need_open_survival)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_survival_open"), null, "EffectSurvivalButton", this);
        }

		string name = CSingleton<CNetClient>.Instance.m_strNickName;

		// This runs after InitStagePanel, so the network nickname replaces the User_Info.Name text
		// that method put in the label. An empty or null nickname hides the label.
		if( name == string.Empty || name == null )
		{
			ActiveUI("txt_player_name",false,true);
		}
		else
		{
			ActiveUI("txt_player_name",true,true);
			EditUILabelText("txt_player_name",name);
		}
		
		ResetProfileImage("img_player_profile");
    }
	
	//prepare upgrade item
    void CanUpgradeNewItem()
    {
        // Shows the upgrade marker when any of the five equipment parts can be upgraded; the ||
        // chain stops at the first part that can.
        if(CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(CItemInfo.e_Part.weapon) ||
           CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(CItemInfo.e_Part.armor) ||
           CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(CItemInfo.e_Part.necklace) ||
           CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(CItemInfo.e_Part.ring) ||
           CSingleton<CClient>.Instance.GameUser.User_Info.CanUpgradeParts(CItemInfo.e_Part.earring) )
        {
            ActiveUI("upgrade_info_+", true, true);
        }
        else
        {
            ActiveUI("upgrade_info_+", false, true);
        }

        // The new-item badge follows the shared NewItems collection: it is shown for one or more
        // entries and hidden for none.
        if (CSingleton<CGlobalUI>.Instance.NewItems.Count > 0)
        {
            ActiveUI("new_item", true, true);
        }
        else
        {
            ActiveUI("new_item", false, true);
        }
    }

    /// <summary>
    /// Keeps the chapter panel from being pulled past the ends. On the last chapter a leftward
    /// offset (x below 0) is reset to 0, and on chapter 1 a rightward offset (x above 0) is reset
    /// to 0. Because &amp;&amp; binds tighter than ||, each chapter test pairs with its own
    /// direction. Leftward means forward here, since onSpringPanelFinished turns x below -100 into
    /// the next chapter.
    /// </summary>
    void LateUpdate()
    {
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        Vector3 pos = GetUIDraggablePanelLastPos("select_chapter_Panel");

        if (iChapter == mapControl.lstMapZone.Count && pos.x < 0.0f || iChapter == 1 && pos.x > 0.0f)
        {
            pos.x = 0.0f;

            SetUIDraggablePanelLastPos("select_chapter_Panel", pos);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The client singleton is pumped every frame, ahead of UpdateUI.
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        // Escape returns to the main scene only when ExistProcessEscape reports that nothing else
        // handled the key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!ExistProcessEscape())
            {
                EH_btn_GoBack();
            }
        }

        if (!bMissionListDragged)
        {
            UIPanel missionPanel = (UIPanel)GetUI("select_mission_Panel");
            Vector3 localPos = GetUIDraggablePanelLastPos("select_mission_Panel");

            // x is the mission list's scroll offset and baseClipRegion.z its visible width. The
            // front arrow shows once the list has scrolled left by more than half that width.
            if (localPos.x < -missionPanel.baseClipRegion.z / 2)
            {
                ActiveUI("mission_Frontarrow", true, true);
            }
            else
            {
                ActiveUI("mission_Frontarrow", false, true);
            }

            UIGrid mapGrid = (UIGrid)GetUI("select_mission_grid");
            // The back arrow shows while x is above width - (children - 1) * cellWidth - width /
            // 2. With width 800, cellWidth 200 and 6 elements, that bound is 800 - 1000 - 400 =
            // -600.
            if (localPos.x > missionPanel.baseClipRegion.z - ((mapGrid.transform.childCount - 1) * mapGrid.cellWidth) - missionPanel.baseClipRegion.z / 2)
            {
                ActiveUI("mission_Backarrow", true, true);
            }
            else
            {
                ActiveUI("mission_Backarrow", false, true);
            }
        }
        else
        {
            // While the chapter panel moves, both mission arrows are hidden whatever the list's
            // position.
            ActiveUI("mission_Frontarrow", false, true);
            ActiveUI("mission_Backarrow", false, true);

        }

        const string strUIName = "pvp_wait_panel(Clone)";

        // The timer climbs with frame time and wraps to 0 once it passes 3 s, twice the
        // half-period, which makes a repeating 3 s cycle.
        fTempJoinPVPTimeInterval += Time.deltaTime;
        if (fJoinPVPTimeInterval * 2.0f < fTempJoinPVPTimeInterval)
        {
            fTempJoinPVPTimeInterval = 0.0f;
        }

        float fPercent = 0.0f;
        if (fTempJoinPVPTimeInterval < fJoinPVPTimeInterval)
        {
            // First half of the cycle: the fill rises linearly, e.g. 0.75 s gives 0.5.
            fPercent = fTempJoinPVPTimeInterval / fJoinPVPTimeInterval;
        }
        else
        {
            // Second half of the cycle: the fill runs back down. At 2.0 s it is (1.5 - (2.0 -
            // 1.5)) / 1.5 = 0.67, and it reaches 0 at 3.0 s.
            fPercent = (fJoinPVPTimeInterval - (fTempJoinPVPTimeInterval - fJoinPVPTimeInterval)) / fJoinPVPTimeInterval;
        }

        EditUISpriteFillAmount("uisprite_wait_bar", fPercent);
    }
    
    #region 네트워크 데이터 파서 관련
    /// <summary>
    /// Routes the four game-server replies this screen handles to their Process methods; every
    /// other sub is ignored. Each packet is cast with as, so a packet of the wrong class arrives as
    /// null.
    /// </summary>
    public override void NetworkMessageParser(CGamePacket.SUB sub, NetworkLibrary.Packet.PKS_PACKET pkt)
    {
        switch (sub)
        {
            case CGamePacket.SUB.GS_C_CLEAR_MAP_LIST:
                ProcessGS_C_CLEAR_MAP_LIST(pkt as CGamePacket.GS_C_CLEAR_MAP_LIST);
                break;
            case CGamePacket.SUB.GS_C_GAME_START:
                ProcessGS_C_GAME_START(pkt as CGamePacket.GS_C_GAME_START);
                break;
            case CGamePacket.SUB.GS_C_PVP_UN_REG:
                ProcessGS_C_PVP_UN_REG(pkt as CGamePacket.GS_C_PVP_UN_REG);
                break;
            case CGamePacket.SUB.GS_C_PVP_REG:
                ProcessGS_C_PVP_REG(pkt as CGamePacket.GS_C_PVP_REG);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Rebuilds the user's cleared-map list from the server, then re-derives the zone buttons and
    /// the grid. The waiting popup is closed first, so it also closes when the reply carries an
    /// error, and in that case the old list is left untouched.
    /// </summary>
    private void ProcessGS_C_CLEAR_MAP_LIST(CGamePacket.GS_C_CLEAR_MAP_LIST rPacket)
    {
		EH_btn_popup_empty();
        // 에러처리
        if (rPacket.sError != 0)
        {
            return;
        }
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        // 유저정보 설정
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        // The list is reset before the copy, so maps missing from the reply stop counting as
        // cleared. A null or empty array leaves no clears at all.
        user.ResetClearMapInfo();

        if (rPacket.clear_map_list.array != null && rPacket.clear_map_list.array.Length > 0)
        {
            for (int i = 0; i < rPacket.clear_map_list.array.Length; i++)
            {
                stClearMapInfo info = new stClearMapInfo();
                info.m_iMapIdx = rPacket.clear_map_list.array[i].idx.n;
                info.m_eRank = (CUnitControl.e_Rank)rPacket.clear_map_list.array[i].star.n;
                info.m_iClearMapReward = rPacket.clear_map_list.array[i].full.n;
                info.iAccounID = rPacket.clear_map_list.array[i].score.n;
                info.m_fClearTime = rPacket.clear_map_list.array[i].time.time;
                // A clear at rank C or better sets m_bFail. That flag removes the first-clear
                // mission reward from the expected-reward estimate, and C or better is also the
                // threshold that unlocks the next stage.
                if ((int)info.m_eRank >= (int)CUnitControl.e_Rank.C)
                {
                    info.m_bFail = true;
                }

                user.AddClearMapInfo(info);
            }
        }
        // 버튼 비활성화
        SetUIButtonEnabled("Btt_stage02", false, true);
        SetUIButtonEnabled("Btt_stage03", false, true);

        // 버튼 다시 활성화 검사
        foreach (int key in mapControl.Dic_MapInfo.Keys)
        {
            stMapInfo mapInfo = mapControl.Dic_MapInfo[key];
            if (mapInfo.us_StageNum == 1 && mapInfo.us_ZoneNum > 1 && user.ClearMapInfos.ContainsKey(mapInfo.i_MapIdx))
            {
                if ((int)CUnitControl.e_Rank.C <= (int)user.ClearMapInfos[mapInfo.i_MapIdx].m_eRank)
                {
                    // The button name is built from the zone number, so a stage-1 map of zone 2
                    // cleared at rank C or better enables "Btt_stage02".
                    SetUIButtonEnabled("Btt_stage0" + mapInfo.us_ZoneNum, true, true);
                }
            }
        }

        // The grid is rebuilt so its lock states, ranks and progress count follow the new list.
        StartCoroutine(InitScroll(0.0f));
    }
    /// <summary>
    /// Applies a successful start reply and then leaves for the loading scene. The waiting popup
    /// closes first in either case; an error reply stops here and keeps the player on this screen.
    /// </summary>
    private void ProcessGS_C_GAME_START(CGamePacket.GS_C_GAME_START rPacket)
    {
		EH_btn_popup_empty();
        if (rPacket.sError != 0)
        {
            return;
        }
        // The user's energy, cash, gold, life cap, point and play key/time are overwritten with
        // the reply's values.
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = rPacket.err_code.n;  // 사용하고 난 lp, 갱신돼면 보여지는 것이니 아무 변경도 안됨
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = rPacket.next_reward_time.n;    // 현재 남은 보유 다이아
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = rPacket.battery.n;  // 현재 남은 보유 gold 현재 남은 lp
        CSingleton<CClient>.Instance.GameUser.User_Info.now_max_life = rPacket.level.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Point = rPacket.curExp.n;  // 던전도전포인트 채우기
        CSingleton<CClient>.Instance.GameUser.User_Info.play_key = rPacket.leftTime.str;
        CSingleton<CClient>.Instance.GameUser.User_Info.play_time = rPacket.itemBuildTime.n;    // play_time : 시간
        // play_server_tick records the local clock when the reply arrives, next to the server's
        // play_time.
        CSingleton<CClient>.Instance.GameUser.User_Info.play_server_tick = CSingleton<CClock>.Instance.ProcessTime();

        // Consumables in use from any earlier start are dropped before the new list is copied in.
        CSingleton<CClient>.Instance.GameUser.User_Info.ConsumeItemIds.Clear();
        // A null or empty history array leaves ConsumeItemIds empty.
        if (rPacket.history.array != null && rPacket.history.array.Length > 0)
        {
            for (int i = 0; i < rPacket.history.array.Length; i++)
            {
                CSingleton<CClient>.Instance.GameUser.User_Info.ConsumeItemIds.Add(rPacket.history.array[i].n);
            }
        }

        // 시작을 위한 각종 정보 설정
		CSingleton<CGlobalUI>.Instance.cheersCallBackObj.Clear();
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_LOADING, 0.0f));
    }
    /// <summary>
    /// Handles the reply to a PVP registration. After the waiting popup closes and the error name
    /// is logged, an error stops here. Otherwise the matching state in errCode decides: fail
    /// removes the wait panel and shows a failure popup, reg opens the wait panel, and match needs
    /// no action on this screen.
    /// </summary>
    private void ProcessGS_C_PVP_REG(CGamePacket.GS_C_PVP_REG rPacket)
    {
		EH_btn_popup_empty();
        CDefine.DebugLog("GS_C_PVP_REG error:----------------------------------------" + ((CommonNet.ErrorNum)rPacket.sError).ToString());
        
        if (rPacket.sError != 0)
        {
            return;
        }

        string strUIName;

        switch ((CGamePacket.e_Matching)rPacket.errCode.n)
        {
            case CGamePacket.e_Matching.fail:

                strUIName = "pvp_wait_panel(Clone)";

                RemovePopupUI(strUIName);

                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("PVP 등록에 실패 하였습니다", 0, "RemovePopupUI", this);
                break;

            case CGamePacket.e_Matching.reg:
                PopupPVPWaitPanel();
                break;

            case CGamePacket.e_Matching.match:
                break;

        }
    }
    /// <summary>
    /// Handles the reply to a PVP cancel. On success the wait panel is removed again, since
    /// PVPRandomMatchCancel already removes it before sending, and a cancelled notice is shown. On
    /// error nothing further happens.
    /// </summary>
    private void ProcessGS_C_PVP_UN_REG(CGamePacket.GS_C_PVP_UN_REG rPacket)
    {
		EH_btn_popup_empty();
        CDefine.DebugLog("GS_C_PVP_UN_REG error:----------------------------------------" + ((CommonNet.ErrorNum)rPacket.sError).ToString());
       
        string strUIName;
        if (rPacket.sError != 0)
        {
            return;
        }
        else if (rPacket.sError == 0)
        {
            strUIName = "pvp_wait_panel(Clone)";
            RemovePopupUI(strUIName);
        }

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_pvp_search_canceled"), 0, "RemovePopupUI", this);
    }
    #endregion
     
   
    /// <summary>
    /// Swaps the ready popup for the PVP wait panel. The "(Clone)" suffix matches the name Unity
    /// gives an instantiated prefab. The panel is created only when none by that name is found, so
    /// repeated reg replies do not stack panels. Its OK button is routed to PVPRandomMatchCancel.
    /// </summary>
    void PopupPVPWaitPanel()
    {

        string strUIName = "pvp_wait_panel(Clone)";

        RemoveDynamicUI("mission_popup_ready(Clone)");

        if (GetUI(strUIName) == null)
        {
            GameObject popup_ok_set = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + "pvp_wait_panel"));
            AddDynamicUI(popup_ok_set.transform, "Anchor", string.Empty);

            EditUILabelText("txt_pvp_wait_contents", null, "script_pvp_search_opponent");

            SetUIData("Btt_pvp_wait_ok", null, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkScript("Btt_pvp_wait_ok", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_pvp_wait_ok", "PVPRandomMatchCancel", UIButtonMessage.Trigger.OnClick);
            AddPopupUI(strUIName);
        }
    }

    /// <summary>
    /// Closes the wait panel locally and asks the game server to drop the registration. The
    /// server's reply is handled by ProcessGS_C_PVP_UN_REG.
    /// </summary>
    void PVPRandomMatchCancel()
    {
        string strUIName = "pvp_wait_panel(Clone)";
        RemovePopupUI(strUIName);

        CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        gameClient.SendC_GS_PVP_UN_REG();
    }
	

    // 뒤로가기 샘플
    protected override void EH_btn_GoBack()
    {
        // 로비로 돌아가는 씬
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_MAIN, 0.0f));
    }
    /// <summary>
    /// Chapter arrow: springs the chapter panel to x = -800 with strength 10. onSpringPanelFinished
    /// sees x below -100 and moves to the next chapter. The drag flag is set first so the mission
    /// arrows stay hidden during the motion.
    /// </summary>
    void EH_btn_ChapterBack()
    {
        bMissionListDragged = true;

        onFinished = new SpringPanel.OnFinished(this.onSpringPanelFinished);

        Vector3 varPos = new Vector3(-800.0f, 0.0f, 0.0f);


        UIDraggablePanel chapter_panel = (UIDraggablePanel)GetUIDraggablePanel("select_chapter_Panel");

        SpringPanel.Begin(chapter_panel.gameObject, varPos, 10f).onFinished = onFinished;
    }
    /// <summary>
    /// Mirror of EH_btn_ChapterBack: x = +800 is above 100, so the chapter goes down by one.
    /// </summary>
    void EH_btn_ChapterFront()
    {
        bMissionListDragged = true;

        onFinished = new SpringPanel.OnFinished(this.onSpringPanelFinished);

        Vector3 varPos = new Vector3(800.0f, 0.0f, 0.0f);

        UIDraggablePanel chapter_panel = (UIDraggablePanel)GetUIDraggablePanel("select_chapter_Panel");

        SpringPanel.Begin(chapter_panel.gameObject, varPos, 10f).onFinished = onFinished;

    }
     

    /// <summary>
    /// Stage click. The map id comes from the button data InitScroll attached, and a missing datum
    /// or an unknown map (i_MapIdx 0) does nothing. Entry is refused with a popup for low level,
    /// too few points, or a cool-down map already cleared today. Low attack or defence only warns.
    /// When every check passes, the ready popup opens.
    /// </summary>
    void EH_btn_GoPlayReady(object ui)
    {
        CDefine.DebugLog("EH_btn_GoPlayReady");

        if (GetUIData(((GameObject)ui).name) == null)
        {
            return;
        }

        int iMapID = (int)GetUIData(((GameObject)ui).name);
        // Stored before any check can return, because EH_btn_GoPlayReadyScene reads this field
        // rather than taking the id as an argument.
        iMissionNum = iMapID;

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;

        stMapInfo mapInfo = mapControl.GetMapInfo(iMapID);
        if (mapInfo.i_MapIdx == 0)
        {
            return;
        }

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        int nowLevel = unitControl.ExpToLevel(userInfo.Exp);

        if (nowLevel < mapInfo.s_MinLv)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("레벨이 부족하여 던전에 입장 할 수 없습니다.\n제한 레벨 : " + mapInfo.s_MinLv + "\n현재 레벨 : " + nowLevel, 0, "RemovePopupUI", this);
            return;
        }

        if (userInfo.Point < mapInfo.s_NeedMinimumPoint)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("던전 포인트가 부족하여 던전에 입장 할 수 없습니다.\n필요한 포인트 : " + mapInfo.s_NeedMinimumPoint + "\n현재 포인트 : " + userInfo.Point, 0, "RemovePopupUI", this);
            return;
        }

        // A cool-down map cleared at rank C or better is blocked for the rest of the calendar day:
        // the year, month and day of CoolTimetemp are compared with the stored clear time. A clear
        // below rank C never blocks re-entry.
        if (mapInfo.en_MapType == stMapInfo.e_Type.pve_cooltime && userInfo.ClearMapInfos.ContainsKey(mapInfo.i_MapIdx))
        {
            stClearMapInfo info = userInfo.ClearMapInfos[mapInfo.i_MapIdx];
            if ((int)info.m_eRank >= (int)CUnitControl.e_Rank.C)
            {
                DateTime CoolTimetemp = DateTime.Now;
                CoolTimetemp.AddHours(-5);

                if (CoolTimetemp.Year == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Year
                    && CoolTimetemp.Month == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Month
                    && CoolTimetemp.Day == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Day)
                {
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("오늘은 입장 하실 수 없습니다.", 0, "RemovePopupUI", this);
                    return;
                }
            }
        }
		
        CPlayerInfo mainPlayer = userInfo.GetMainPlayer();

        // Stats below the map's minimum attack or defence do not block entry. The message lists
        // each shortfall (both lines when both are low), ends with the question, and goes to
        // OpenWarningStagePopup instead of opening the ready popup here.
        if (mainPlayer.ATK < mapInfo.f_minimum_attackpower
           || mainPlayer.DEF < mapInfo.f_minimum_defensepower)
        {
            string strPlanMessage = String.Empty;

            if (mainPlayer.ATK < mapInfo.f_minimum_attackpower)
            {
                strPlanMessage = "플레이어의 공격력이 낮습니다.  ( 최소 공격력 " + mapInfo.f_minimum_attackpower + " )\n";
            }

            if (mainPlayer.DEF < mapInfo.f_minimum_defensepower)
            {
                strPlanMessage += "플레이어의 방어력이 낮습니다. ( 최소 방어력 " + mapInfo.f_minimum_defensepower + " )\n";
            }

            strPlanMessage += "스테이지를 진행하는 데 어려울 수 있습니다.\n해당던전을 입장하시겠습니까?";

            OpenWarningStagePopup(strPlanMessage);
            return;
        }

        EH_btn_GoPlayReadyScene();


    }
    /// <summary>
    /// Copies the chosen map's scene name, id and type into CDefine and GameMode. InitMissionPopup
    /// and the later start request read the stage from GameMode, so this must come first.
    /// </summary>
    void EH_btn_GoPlayReadyScene()
    {
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo mapInfo = mapControl.GetMapInfo(iMissionNum);
        CDefine.gLevelName = mapInfo.sz_MapScene;
        CSingleton<CClient>.Instance.GameMode.m_nStageID = iMissionNum;
        CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, mapInfo.i_PVPMaxUser, false);

        InitMissionPopup();
    }

    /// <summary>
    /// Builds the ready popup for the stage in GameMode.m_nStageID, so callers set that first. It
    /// recreates the popup, links Play and Close, and disconnects the PVP client. It then fills the
    /// mission text, expected gold, difficulty, lottery points and consumable list, and registers
    /// the popup.
    /// </summary>
    private void InitMissionPopup()
    {
        GameObject pickupPopup = (GameObject)ResourceSwitcher.Load("Prefabs/UI/mission_popup_ready");
        GameObject popup_ok_set = null;
        RemoveDynamicUI("mission_popup_ready(Clone)");

        if (GetUI("mission_popup_ready(Clone)") == null)
        {
            popup_ok_set = (GameObject)Instantiate(pickupPopup);
            AddDynamicUI(popup_ok_set.transform, "Anchor", string.Empty);
        }

        EditButtonLinkScript("Btt_play_ready", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_play_ready", "EH_btn_GoGamePlay", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_Close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_Close", "EH_btn_Close_ReadyPopup", UIButtonMessage.Trigger.OnClick);

        //PVP 소켓끊김.
        PVPServer.CPVPClient pvpClient = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        // The PVP socket is dropped every time this popup opens, PVP maps included;
        // EH_btn_GoGamePlay later registers for PVP through the game client.
        pvpClient.Disconnect();

        mission_info();

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        // The normal and hard selectors start disabled, and the easy lock starts hidden, on every
        // rebuild.
        SetUIButtonEnabled("Btt_select_normal", false, true);
        SetUIButtonEnabled("Btt_select_hard", false, true);
        ActiveUI("lock_easy_back", false, true);
        ActiveUI("lock_easy", false, true);

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        stMapInfo mapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        int count = mapInfo.i_gold;
        int UserPower = unitControl.GetBestRankPoint(true);
        int RankPoint = unitControl.GetRankBonus(CUnitControl.e_Rank.SS);
        int MissionPoint = mapInfo.i_firstclear;

        if (CSingleton<CClient>.Instance.GameUser.User_Info.ClearMapInfos.ContainsKey(mapInfo.i_MapIdx) == true)
        {
            MissionPoint = (CSingleton<CClient>.Instance.GameUser.User_Info.ClearMapInfos[mapInfo.i_MapIdx].m_bFail == true) ? 0 : mapInfo.i_firstclear;
        }

        // Expected gold is (UserPower + RankPoint + MissionPoint) * i_gold / 100, in integer
        // arithmetic. With 300, 50, a first-clear bonus of 150 and i_gold 20, that is 500 * 20 /
        // 100 = 100. Once the map holds a clear at rank C or better, MissionPoint is 0 and the
        // result drops to 70.
        int maxmiumcount = (UserPower + RankPoint + MissionPoint) * count / 100;
        EditUILabelText("txt_mission_maxgold_value", InsertComma(maxmiumcount.ToString()));

        // GetMissionLevel also fills the equipment-requirement labels, so it runs for every map
        // type even though PVP and survival overwrite the difficulty label below.
        sLevelName = GetMissionLevel();
        if (mapInfo.en_MapType == stMapInfo.e_Type.pvp || mapInfo.en_MapType == stMapInfo.e_Type.survival)
        {
            if (mapInfo.en_MapType == stMapInfo.e_Type.pvp)
            {
                EditUILabelText("txt_mission_Difficulty", null, "script_mission_difficulty_pvp");
            }
            if (mapInfo.en_MapType == stMapInfo.e_Type.survival)
            {
                EditUILabelText("txt_mission_Difficulty", null, "script_mission_difficulty_survive");
            }
            SetColor("txt_mission_Difficulty", new Color(1.0f, 0.33f, 0.0f), false);
        }
        else
        {
            // The colour is picked by matching the localized strings that GetMissionLevel returns,
            // so both must use the same keys.
            EditUILabelText("txt_mission_Difficulty", this.sLevelName);
            if (sLevelName == CLocalization.Get("script_mission_difficulty_easy"))
            {
                SetColor("txt_mission_Difficulty", new Color(0.0f, 0.7f, 1.0f), false);
            }
            else if (sLevelName == CLocalization.Get("script_mission_difficulty_normal"))
            {
                SetColor("txt_mission_Difficulty", new Color(0.4f, 1.0f, 0.55f), false);
            }
            else if (sLevelName == CLocalization.Get("script_mission_difficulty_hard"))
            {
                SetColor("txt_mission_Difficulty", new Color(1.0f, 0.33f, 0.0f), false);
            }
        }

        int fCompleteState = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        CUnitControl.e_Rank eRank = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        int iRank = (int)eRank;
        // Rank C or better links the lottery and lights its points through EffectRewardPoint with
        // an empty suffix, which selects the popup's own widget names. A lower rank hides the
        // lottery button.
        if ((int)eRank >= (int)CUnitControl.e_Rank.C)
        {
            EditButtonLinkScript("Btt_lotorry", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_inven", "EH_btn_GoRewardLottery", UIButtonMessage.Trigger.OnClick);
            EffectRewardPoint(iRank, fCompleteState, string.Empty);
        }
        else
        {
            ActiveUI("Btt_lotorry", false, true);
            EditButtonLinkScript("Btt_lotorry", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_inven", string.Empty, UIButtonMessage.Trigger.OnClick);
        }



        // The wizard room gets no consumable list; other stages fill it in a coroutine.
        if (CSingleton<CClient>.Instance.GameMode.m_nStageID != iWizardRoomNumber)
        {
            StartCoroutine(InitConsumeItemScroll(0.0f, string.Empty));
        }
        else
        {
            ActiveUI("consume_cost_set", false, false);
        }
        AddPopupUI("mission_popup_ready(Clone)");
    }
    /// <summary>
    /// Lights the reward points for a rank; ranks below C show nothing. iRank becomes the rank's
    /// step above C plus one, so C lights one point and SS the most. Points numbered up to iRank -
    /// iComplete get the consumed overlay, and the last iComplete do not: with iRank 3 and
    /// iComplete 1, points 1 and 2 get it and point 3 does not. append is the key suffix used when
    /// the points belong to a grid element.
    /// </summary>
    private void EffectRewardPoint(int iRank, int iComplete, string append)
    {
        if (iRank < (int)CUnitControl.e_Rank.C)
            return;

        iRank = iRank - ((int)CUnitControl.e_Rank.C - 1);
        if (iRank > 0)
        {
            for (int i = 1; i <= iRank; i++)
            {

                ActiveUI("lottery_point_0" + i.ToString() + append, true, true);

                if (i <= iRank - iComplete)
                {
                    ActiveUI("lottery_point_consume_0" + i.ToString() + append, true, true);
                }
                else
                {
                    ActiveUI("lottery_point_consume_0" + i.ToString() + append, false, true);
                }
                
				// Every TweenColor and TweenScale on the point and its children, inactive ones
				// included, gets a 0.1 s delay. The exact-type test skips other tweener classes.
				Component[] cTarrays = GetUI("lottery_point_0" + i.ToString() + append).GetComponentsInChildren<Component>(true);
		    	for(int l = 0; l < cTarrays.Length; ++l)
		    	{
					System.Type type = cTarrays[l].GetType();		
						
					if( type == typeof(TweenColor) || type == typeof(TweenScale))
					{
		    			UITweener tweener = (UITweener)cTarrays[l];
					
						tweener.delay = 0.1f;
		    		}
				}

                // Slots above iRank, up to the SS count, are hidden along with their overlays, so
                // a lower rank shows no stale points.
                if (iRank < (int)CUnitControl.e_Rank.SS - ((int)CUnitControl.e_Rank.C - 1))
                {
                    for (int j = iRank + 1; j <= (int)CUnitControl.e_Rank.SS - ((int)CUnitControl.e_Rank.C - 1); j++)
                    {
                        ActiveUI("lottery_point_0" + j.ToString() + append, false, true);
                        ActiveUI("lottery_point_consume_0" + j.ToString() + append, false, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the popup's mission text, name, monster portraits and rank badge for the stage in
    /// GameMode. An unknown map (i_MapIdx 0) leaves them as they were.
    /// </summary>
    private void mission_info()
    {
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;

        stMapInfo mapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        if (mapInfo.i_MapIdx == 0)
        {
            return;
        }

        EditUILabelText("txt_mission_explain", null, mapInfo.szInfo);
        EditUILabelText("txt_mission_name", null, mapInfo.sz_Name);

        // There are five portrait slots. With three monster sprites, slots 01-03 get them and
        // 04-05 are hidden; sprites past the fifth are not shown.
        for (int i = 1; i <= 5; ++i)
        {
            if (i <= mapInfo.lstMonsterSprite.Count)
            {
                EditUISprite("image_mon_0" + i, mapInfo.lstMonsterSprite[i - 1]);
                ActiveUI("image_mon_0" + i, true, true);
            }
            else
            {
                ActiveUI("image_mon_0" + i, false, true);
            }
        }

        // The badge is hidden unless the stage has a clear record. Rank S uses the
        // "result_rank_A+" sprite and SS uses "result_rank_S", so at the top the sprite letters
        // sit one step off the enum names.
        ActiveUI("rank_class", false, true);
        if (userInfo.ClearMapInfos.ContainsKey(CSingleton<CClient>.Instance.GameMode.m_nStageID) == true)
        {
            ActiveUI("rank_class", true, true);
            switch (userInfo.ClearMapInfos[CSingleton<CClient>.Instance.GameMode.m_nStageID].m_eRank)
            {
                case CUnitControl.e_Rank.F:
                    EditUISprite("rank_class", "result_rank_F");
                    break;
                case CUnitControl.e_Rank.E:
                    EditUISprite("rank_class", "result_rank_E");
                    break;
                case CUnitControl.e_Rank.D:
                    EditUISprite("rank_class", "result_rank_D");
                    break;
                case CUnitControl.e_Rank.C:
                    EditUISprite("rank_class", "result_rank_C");
                    break;
                case CUnitControl.e_Rank.B:
                    EditUISprite("rank_class", "result_rank_B");
                    break;
                case CUnitControl.e_Rank.A:
                    EditUISprite("rank_class", "result_rank_A");
                    break;
                case CUnitControl.e_Rank.S:
                    EditUISprite("rank_class", "result_rank_A+");
                    break;
                case CUnitControl.e_Rank.SS:
                    EditUISprite("rank_class", "result_rank_S");
                    break;
            }
        }
        ActiveUI("Btt_select_normal_selected", false, true);
        ActiveUI("Btt_select_easy_selected", false, true);
        ActiveUI("Btt_select_hard_selected", false, true);
    }
	
	
	//gameplay ready button click
    void EH_btn_GoGamePlay()
    {
        // Play button. CalcMoney fills the gold and cash costs of the chosen consumables and their
        // slot indexes, and a shortfall opens the matching popup. The entry checks of
        // EH_btn_GoPlayReady are repeated, plus an energy check against by_ActivePower. A normal
        // map rated hard asks for confirmation; anything else sends the request and waits for the
        // reply.
        List<int> slotIndexList = new List<int>();
        int iMoney_0 = 0;
        int iMoney_1 = 0;
        int iMoney_2 = 0;

        CalcMoney(ref iMoney_0, ref iMoney_1, ref iMoney_2, ref slotIndexList, string.Empty);
		
        // A cost of 0 skips its check, so a currency balance only matters when a consumable
        // charges it.
        if (iMoney_0 > 0 && CSingleton<CClient>.Instance.GameUser.User_Info.Gold < iMoney_0)
        {
            OpenNeedGoldPopup();
            return;
        }

        if (iMoney_1 > 0 && CSingleton<CClient>.Instance.GameUser.User_Info.Cash < iMoney_1)
        {
            OpenNeedCashPopup();
            return;
        }

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        stMapInfo mapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);

        CUserInfo userInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        if (mapInfo.i_MapIdx == 0)
        {
            return;
        }

        if (userInfo.Energy < mapInfo.by_ActivePower)
        {
            OpenNeedLifePopup();
            return;
        }

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        int nowLevel = unitControl.ExpToLevel(userInfo.Exp);

        if (nowLevel < mapInfo.s_MinLv)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("레벨이 부족하여 던전에 입장 할 수 없습니다.\n제한 레벨 : " + mapInfo.s_MinLv + "\n현재 레벨 : " + nowLevel, 0, "RemovePopupUI", this);
            return;
        }

        if (userInfo.Point < mapInfo.s_NeedMinimumPoint)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("던전 포인트가 부족하여 던전에 입장 할 수 없습니다.\n필요한 포인트 : " + mapInfo.s_NeedMinimumPoint + "\n현재 포인트 : " + userInfo.Point, 0, "RemovePopupUI", this);
            return;
        }

        if (mapInfo.en_MapType == stMapInfo.e_Type.pve_cooltime && userInfo.ClearMapInfos.ContainsKey(mapInfo.i_MapIdx))
        {
            if ((int)userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_eRank >= (int)CUnitControl.e_Rank.C)
            {
                DateTime CoolTimetemp = DateTime.Now;
                CoolTimetemp.AddHours(-5);

                if (CoolTimetemp.Year == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Year
                    && CoolTimetemp.Month == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Month
                    && CoolTimetemp.Day == userInfo.ClearMapInfos[mapInfo.i_MapIdx].m_fClearTime.Day)
                {
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("오늘은 입장 하실 수 없습니다.", 0, "RemovePopupUI", this);
                    return;
                }
			}
		}
		
        string strTemp = CLocalization.Get("script_mission_difficulty_hard");
        // A hard pve_normal map shows an ok/no popup. Ok goes to EH_btn_GoMission with the slot
        // list stored as button data, and no goes to EH_btn_Growing.
        if (sLevelName != string.Empty && sLevelName.Equals(strTemp) && mapInfo.en_MapType == stMapInfo.e_Type.pve_normal)
        {
            RemoveDynamicUI("mission_popup_ready(Clone)");

            UnityEngine.GameObject popup_ok_no = (UnityEngine.GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
            string strMessage = CLocalization.Get("script_upgrade_item");
            string strOkPopUp = CLocalization.Get("script_gomission");
            string strNobutton = CLocalization.Get("script_goupgrade");

            AddDynamicUI(popup_ok_no.transform, "Anchor", string.Empty);

            EditButtonLinkFunction("Btt_popup_set_ok_no_ok", "EH_btn_GoMission", UIButtonMessage.Trigger.OnClick);
            EditButtonLinkScript("Btt_popup_set_ok_no_ok", this, UIButtonMessage.Trigger.OnClick);
            SetUIData("Btt_popup_set_ok_no_ok", slotIndexList, UIButtonMessage.Trigger.OnClick);

            EditButtonLinkFunction("Btt_popup_set_ok_no_no", "EH_btn_Growing", UIButtonMessage.Trigger.OnClick);
            EditButtonLinkScript("Btt_popup_set_ok_no_no", this, UIButtonMessage.Trigger.OnClick);

            EditUILabelText("txt_popup_set_ok_no_contents", strMessage, null);

            EditUILabelText("txt_ok_popup_ok", strOkPopUp, null);
            EditUILabelText("txt_Cancel_popup_x", strNobutton, null);

            AddPopupUI("popup_set_ok_no(Clone)");
            // sLevelName is cleared on both paths, and InitMissionPopup sets it again the next
            // time the popup opens.
            sLevelName = string.Empty;
        }
        else
        {
            sLevelName = string.Empty;

            CDefine.gLevelName = mapInfo.sz_MapScene;
            CSingleton<CClient>.Instance.GameMode.m_nStageID = mapInfo.i_MapIdx;
            CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, mapInfo.i_PVPMaxUser, false);

            // Only pve_normal stores iMissionNum as the last-played dungeon. InitChapterPanel and
            // InitScroll use it to reopen at that chapter and stage.
            if (mapInfo.en_MapType == stMapInfo.e_Type.pve_normal)
            {
                CSingleton<CClient>.Instance.GameUser.User_Info.party_dungeon_server_dbid = iMissionNum;
            }

            CUserControl userControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
            // Other users are removed locally, keeping this account, before the request goes out.
            userControl.RemoveUserExceptMe(CSingleton<CClient>.Instance.GameUser.AccountID);

            // Maps that need the PVP network register for matching, and others start directly.
            // Both paths show the waiting popup and start WaitForCloseEmpty with 10, and each
            // reply handler closes the popup through EH_btn_popup_empty.
            if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork() == true)
            {
                CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                gameClient.SendC_GS_PVP_REG(slotIndexList, mapInfo.i_MapIdx, 0L);

                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
                StartCoroutine("WaitForCloseEmpty", 10);
            }
            else
            {
                CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                gameClient.SendC_GS_GAME_START(mapInfo.i_MapIdx, slotIndexList, false);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
                StartCoroutine("WaitForCloseEmpty", 10);
            }
        }
    }
    void EH_btn_Close_ReadyPopup()
    {
        RemoveDynamicUI("mission_popup_ready(Clone)");
    }
    /// <summary>
    /// Ok on the hard-map prompt. Without slot data the prompt just closes. Otherwise the stored
    /// slot list is sent with the stage in GameMode, without re-running the checks
    /// EH_btn_GoGamePlay has already passed.
    /// </summary>
    void EH_btn_GoMission(object ui)
    {
        if (GetUIData(((GameObject)ui).name) == null)
        {
            RemovePopupUI("popup_set_ok_no(Clone)");
            return;
        }
        List<int> slotIndexList = (List<int>)GetUIData(((GameObject)ui).name);

        RemovePopupUI("popup_set_ok_no(Clone)");

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo mapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);

        CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        gameClient.SendC_GS_GAME_START(mapInfo.i_MapIdx, slotIndexList, false);
        CUserControl userControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
        userControl.RemoveUserExceptMe(CSingleton<CClient>.Instance.GameUser.AccountID);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }
    /// <summary>
    /// No on the hard-map prompt closes it and plays the inventory set's tweener.
    /// </summary>
    void EH_btn_Growing()
    {
        RemovePopupUI("popup_set_ok_no(Clone)");
		SetTweenerEnable("Btt_inventory_set",true);//성장탭, 육성탭으로 통일합니다.
    }
	
	/// <summary>
	/// Rebuilds the stage grid for the shared chapter after fTime seconds. It shows only the
	/// current chapter tab, removes every element, then creates one per PVE map of that chapter
	/// with its lock state, rank, cool-down text and progress. Finally it scrolls the grid to the
	/// last-played stage, the player's stage or one end, depending on how the viewed chapter
	/// compares with the player's.
	/// </summary>
	IEnumerator InitScroll(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        // Every zone tab is hidden, then the one named after the shared chapter is shown.
        for (ushort i = 0; i < mapControl.lstMapZone.Count; i++)
        {
            ActiveUI("select_tab" + mapControl.lstMapZone[i], false, true);
        }
        ActiveUI("select_tab" + CSingleton<CGlobalUI>.Instance.iChapter, true, true);
        GameObject mission_mission_element = (GameObject)ResourceSwitcher.Load("Prefabs/UI/mission_mission_element");
        GameObject mission_mission_element_element = null;
        // Elements of every map are removed, not only this chapter's, so switching chapters leaves
        // no stale entries. A shared chapter of 0 is replaced here with iLastClearChapter.
        foreach (int key in mapControl.Dic_MapInfo.Keys)
        {
            RemoveDynamicUI("mission_mission_element(Clone)" + key);

            if (CSingleton<CGlobalUI>.Instance.iChapter == 0)
            {
                if (user.ClearMapInfos.ContainsKey(key))
                {
                    if ((int)CUnitControl.e_Rank.C <= (int)user.ClearMapInfos[key].m_eRank)
                    {
                        iLastClearChapter = mapControl.Dic_MapInfo[key].us_ZoneNum;
                    }
                }
                CSingleton<CGlobalUI>.Instance.iChapter = iLastClearChapter;
            }
        }
        // 잠겨있는 UI를 체크
        bool BoolLock = false;
        // Progress counters: iCheckCountTemp counts the elements built, and iClearCountTemp counts
        // those cleared at rank C or better.
        int iCheckCountTemp = 0;
        int iClearCountTemp = 0;
        foreach (int key in mapControl.Dic_MapInfo.Keys)
        {
            stMapInfo mapInfo = mapControl.Dic_MapInfo[key];

            // Skips maps with index 0, PVP and survival maps (reached through their own buttons),
            // and maps of other chapters.
            if (mapInfo.i_MapIdx == 0)
            {
                continue;
            }
            if (mapInfo.en_MapType == stMapInfo.e_Type.pvp)
            {
                continue;
            }
            if (mapInfo.en_MapType == stMapInfo.e_Type.survival)
            {
                continue;
            }

            // 챕터가 맞지 않으면 
            if (mapInfo.us_ZoneNum != CSingleton<CGlobalUI>.Instance.iChapter)
            {
                continue;
            }

            // UI를 생성
            if (GetUI("mission_mission_element(Clone)" + key) == null)
            {
                mission_mission_element_element =
                GameObject.Instantiate(mission_mission_element) as GameObject;

                AddDynamicUI(mission_mission_element_element.transform, "select_mission_grid", key.ToString());
            }

            int fCompleteState = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(mapInfo.i_MapIdx);
            CUnitControl.e_Rank eRank = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(mapInfo.i_MapIdx);
            int iRank = (int)eRank;

            if ((int)eRank >= (int)CUnitControl.e_Rank.C)
            {
                ActiveUI("reward_lottery_set" + key, true, true);
                EffectRewardPoint(iRank, fCompleteState, key.ToString());
            }
            else
            {
                ActiveUI("reward_lottery_set" + key, false, true);
            }

            EditButtonLinkScript("Btt_go_mission" + key, this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_go_mission" + key, "EH_btn_GoPlayReady", UIButtonMessage.Trigger.OnClick);
            // The key becomes the button's data, which EH_btn_GoPlayReady reads back as the map
            // id.
            SetUIData("Btt_go_mission" + key, key, UIButtonMessage.Trigger.OnClick);

            EditUISprite("mission_image_back" + key, mapInfo.szUISprite);
            EditUILabelText("arrow_count" + key, "- 1");
            // by_Degree is used as a 1-based index into the rarity images, so it must be at
            // least 1.
            EditUISprite("image_star" + key, CDefine.STR_RARITY_COLOR[mapInfo.by_Degree - 1]);
            ActiveUI("mission_image_cutting" + key, false, true);

            // The gauge bar is visible only for pve_gauge maps. The label shows points as
            // "current/required", e.g. "40/100".
            ActiveUI("mission_bar_set" + key, mapInfo.en_MapType == stMapInfo.e_Type.pve_gauge, true);
            float fNeedRate = (float)CDefine.CalPercent(mapInfo.s_NeedMinimumPoint, user.Point);
            EditUISpriteFillAmount("uisprite_mission_bar" + key, fNeedRate);
            EditUILabelText("txt_mission_num" + key, user.Point + "/" + mapInfo.s_NeedMinimumPoint);

            ActiveUI("txt_mission_result" + key, false, true);
            ActiveUI("txt_clear_count" + key, false, true);

            // Cool-down maps default to the available text, and a clear record below may replace
            // it with a countdown.
            if (mapInfo.en_MapType == stMapInfo.e_Type.pve_cooltime)
            {
                ActiveUI("txt_mission_result" + key, true, true);
                EditUILabelText("txt_mission_result" + key, "입장 가능");
            }

            if (user.ClearMapInfos.ContainsKey(key) == true)
            {
                if (mapInfo.en_MapType == stMapInfo.e_Type.pve_cooltime)
                {
                    DateTime CoolTimetemp = DateTime.Now;
                    CoolTimetemp.AddHours(-5);

                    if (CoolTimetemp.Year == user.ClearMapInfos[key].m_fClearTime.Year
                        && CoolTimetemp.Month == user.ClearMapInfos[key].m_fClearTime.Month
                        && CoolTimetemp.Day == user.ClearMapInfos[key].m_fClearTime.Day)
                    {
                        if ((int)user.ClearMapInfos[key].m_eRank >= (int)CUnitControl.e_Rank.C)
                        {
                            ActiveUI("txt_mission_result" + key, true, true);
                            // A clear today at rank C or better shows the time left until the next
                            // local midnight as hh:mm. At 21:15:30 that is 2:44:30, shown as
                            // 02:44.
                            DateTime dtTodayDay = DateTime.Now.Date;
                            DateTime dtCoolTimetemp = dtTodayDay.AddDays(1);
                            TimeSpan timeSpaceRemainTime = dtCoolTimetemp - System.DateTime.Now;

                            EditUILabelText("txt_mission_result" + key, "다음 입장까지 " + timeSpaceRemainTime.Hours.ToString("00") + ":" + timeSpaceRemainTime.Minutes.ToString("00") + " 남음");
                        }
                        else
                        {
                            ActiveUI("txt_mission_result" + key, true, true);
                            EditUILabelText("txt_mission_result" + key, "입장 가능");
                        }
                    }
                    else
                    {
                        ActiveUI("txt_mission_result" + key, true, true);
                        EditUILabelText("txt_mission_result" + key, "입장 가능");
                    }
                }

                // A cleared map is never shown locked.
                ActiveUI("lock" + key, false, true);

                if (user.ClearMapInfos.ContainsKey(key))
                {
                    iCheckCountTemp++; // 스크롤에 표현될 전체 체크 수
                    ActiveUI("Checklock01" + key.ToString(), false, true);

                    // Ranks F, E and D show their small badge with the checkmark hidden and do not
                    // count as clears. C through SS add to iClearCountTemp, and S and SS use the
                    // "A+" and "S" sprites.
                    switch (user.ClearMapInfos[key].m_eRank)
                    {
                        case CUnitControl.e_Rank.F:
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_F_s");
                            ActiveUI("Checkmark01" + key.ToString(), false, true);
                            break;
                        case CUnitControl.e_Rank.E:
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_E_s");
                            ActiveUI("Checkmark01" + key.ToString(), false, true);
                            break;
                        case CUnitControl.e_Rank.D:
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_D_s");
                            ActiveUI("Checkmark01" + key.ToString(), false, true);
                            break;
                        case CUnitControl.e_Rank.C:
                            iClearCountTemp++; // 전체 클리어를 구하기 위한 count
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_C_s");
                            break;
                        case CUnitControl.e_Rank.B:
                            iClearCountTemp++; // 전체 클리어를 구하기 위한 count    
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_B_s");
                            break;                                 
                        case CUnitControl.e_Rank.A:                
                            iClearCountTemp++; // 전체 클리어를 구하기 위한 count
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_A_s");
                            break;
                        case CUnitControl.e_Rank.S:
                            iClearCountTemp++; // 전체 클리어를 구하기 위한 count
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_A+_s");
                            break;
                        case CUnitControl.e_Rank.SS:
                            iClearCountTemp++; // 전체 클리어를 구하기 위한 count
                            EditUISprite("rank_class01" + key.ToString(), "result_rank_S_s");
                            break;
                    }
                    ActiveUI("rank_class01" + key.ToString(), true, true);
                }
                else if (mapControl.Dic_MapInfo.ContainsKey(key))
                {
                    iCheckCountTemp++; // 스크롤에 표현될 전체 체크 수
                    ActiveUI("rank_class01" + key.ToString(), false, true);
                    ActiveUI("Checkmark01" + key.ToString(), false, true);
                }
                else
                {
                    ActiveUI("graphic_Checkbox01" + key.ToString(), false, true);
                }
            }
            else
            {
                // An uncleared map starts locked; the checks below open it.
                BoolLock = true;

                // A stage with no previous map (i_IdxCondition 0) is always open. Any other uncleared
                // stage opens only once its previous map has been cleared at rank C or better.
                if (mapInfo.i_IdxCondition == 0)
                {
                    BoolLock = false;
                    ActiveUI("lock" + key, true, true);
                }
                else if (user.ClearMapInfos.ContainsKey(mapInfo.i_IdxCondition))   //하나라도 들어가본곳이면 해제
                {
                    if ((int)CUnitControl.e_Rank.C <= (int)user.ClearMapInfos[mapInfo.i_IdxCondition].m_eRank)
                    {
                        ActiveUI("lock" + key, true, true);
                        BoolLock = false;
                    }
                }

                if (mapControl.Dic_MapInfo.ContainsKey(key))
                {
                    iCheckCountTemp++; // 스크롤에 표현될 전체 체크 수
                    // The lock icon shows only for a map that is still locked, and never in
                    // chapter 99.
                    ActiveUI("Checklock01" + key.ToString(), ((BoolLock == true) && (CSingleton<CGlobalUI>.Instance.iChapter != 99)), true);
                    ActiveUI("rank_class01" + key.ToString(), false, true);
                    ActiveUI("Checkmark01" + key.ToString(), false, true);
                }
                else
                {
                    ActiveUI("graphic_Checkbox01" + key.ToString(), false, true);
                }

                if (BoolLock == true)
                {
                    SetAlpha("Checklock01" + key.ToString(), 0.5f, false);
                }
                else
                {
                    SetAlpha("Checklock01" + key.ToString(), 1.0f, false);
                }

                // A locked map's button is disabled, its name dimmed to half alpha and its image
                // greyed. The "lock" widget is switched off for it and on for open uncleared maps.
                SetUIButtonEnabled("Btt_go_mission" + key, !BoolLock, true);

                if (BoolLock == true)
                {
                    SetAlpha("mission_name" + key, 0.5f, false);
                    SetColor("mission_image_back" + key, Color.gray, false);
                    ActiveUI("lock" + key, false, true);
                }
                else
                {
                    SetAlpha("mission_name" + key, 1.0f, false);
                    SetColor("mission_image_back" + key, Color.white, false);
                }
            }
            EditUILabelText("mission_name" + key, mapInfo.us_StageNum.ToString());
            EditUILabelText("txt_coment" + key, null, mapInfo.szAdditionInfo);

            // The clear rate is floored to one decimal: 2 clears of 3 gives floor(666.67) / 10 =
            // 66.6. The check count has already grown on this pass, so the divisor is at least 1.
            // The labels are rewritten on each pass, so the final pass leaves the chapter totals.
            float fClearRate = (float)Mathf.Floor((float)iClearCountTemp / (float)iCheckCountTemp * 1000) / 10;
            EditUISliderValue("mission_Prog", CDefine.CalPercent(100.0f, fClearRate));
            EditUILabelText("txt_mission_rest", iClearCountTemp + "/" + iCheckCountTemp);

            ActiveUI("image_friends" + key.ToString(), false, true);

            // The player marker appears only on the map GetPlayerLocation returns. The next-stage
            // arrow is hidden on a zone's last stage.
            int iNowPlayerLocation = user.GetPlayerLocation();

            bool bResult = false;
            if (iNowPlayerLocation == key)
                bResult = true;
            ActiveUI("image_player" + key.ToString(), (bResult == true), true);
            ActiveUI("image_Nextarrow" + key.ToString(), (mapControl.IsZoneLastStage(key) == false), true);
        }
        // The grid is laid out now, before the scroll offset below is set.
        SetUIGridRepositionNow("select_mission_grid", true);

        UIGrid missionGrid = (UIGrid)GetUI("select_mission_grid");
        Vector3 missionPanelPos = GetUIDraggablePanelLastPos("select_mission_Panel");

        // If the last-played map is in the viewed chapter, its stage is brought to the left edge
        // with x = -cellWidth * (stage - 1). That x is held no lower than -cellWidth * (stages -
        // 1) + 195: with cellWidth 200, stage 5 of 5 gives -800, which is lifted to -605.
        int iLastPlayMapID = CSingleton<CClient>.Instance.GameUser.User_Info.party_dungeon_server_dbid;
        stMapInfo lastPlayMapInfo = mapControl.GetMapInfo(iLastPlayMapID);
        if (iLastPlayMapID > 0 && iChapter == lastPlayMapInfo.us_ZoneNum)
        {
            ushort iLastPlayStage = lastPlayMapInfo.us_StageNum;
            missionPanelPos.x = -missionGrid.cellWidth * (iLastPlayStage - 1);

            // Only pve_normal maps of the zone count toward the stage total used for the lower
            // bound.
            int iStageCount = 0;
            foreach (int mapKey in mapControl.Dic_MapInfo.Keys)
            {
                if (mapControl.Dic_MapInfo[mapKey].en_MapType == stMapInfo.e_Type.pve_normal
                    && mapControl.Dic_MapInfo[mapKey].us_ZoneNum == lastPlayMapInfo.us_ZoneNum)
                {
                    iStageCount++;
                }
            }

            if (missionPanelPos.x < -missionGrid.cellWidth * (iStageCount - 1) + 195.0f)
            {
                missionPanelPos.x = -missionGrid.cellWidth * (iStageCount - 1) + 195.0f;
            }
        }
        else
        {
            int iStageCount = 0;
            foreach (int mapKey in mapControl.Dic_MapInfo.Keys)
            {
                if (mapControl.Dic_MapInfo[mapKey].en_MapType == stMapInfo.e_Type.pve_normal
                    && mapControl.Dic_MapInfo[mapKey].us_ZoneNum == iChapter)
                {
                    iStageCount++;
                }
            }

            // Player in this chapter: scroll to their stage. Chapter already passed: scroll to the
            // end. Chapter not yet reached: the start position, -235. GetPlayerLocation must be a
            // key of Dic_MapInfo here, because the indexer throws otherwise.
            if (user.GetPlayerChapter() == iChapter)
            {
                ushort iPlayerStage = mapControl.Dic_MapInfo[user.GetPlayerLocation()].us_StageNum;
                missionPanelPos.x = -missionGrid.cellWidth * (iPlayerStage - 1);
                if (missionPanelPos.x < -missionGrid.cellWidth * (iStageCount - 1) + 195.0f)
                {
                    missionPanelPos.x = -missionGrid.cellWidth * (iStageCount - 1) + 195.0f;
                }
            }

            if (user.GetPlayerChapter() > iChapter)
            {
                missionPanelPos.x = -missionGrid.cellWidth * (iStageCount - 1) + 195.0f;
            }

            if (user.GetPlayerChapter() < iChapter)
            {
                missionPanelPos.x = -235.0f;
            }
        }

        // Upper bound: any x above -235 is pulled back to -235, including the clamped values
        // above.
        if (missionPanelPos.x > -235.0f)
        {
            missionPanelPos.x = -235.0f;
        }

        SetUIDraggablePanelLastPos("select_mission_Panel", missionPanelPos);
    }
	
    /// <summary>
    /// PVP entry uses the PVP map of the player's own chapter, not the viewed one, then opens the
    /// ready popup for it.
    /// </summary>
    void EH_btn_GoPVPReady(object ui)
    {
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        stMapInfo mapInfo = mapControl.FindPvPMapInfo(CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter());
        CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, mapInfo.i_PVPMaxUser, false);
        CSingleton<CClient>.Instance.GameMode.m_nStageID = mapInfo.i_MapIdx;
        CDefine.gLevelName = mapInfo.sz_MapScene;
        InitMissionPopup();
    }

    /// <summary>
    /// Survival entry uses the viewed chapter's survival map, but refuses chapters beyond the
    /// player's with a not-opened popup.
    /// </summary>
    void EH_btn_GoSurvivalReady(object ui)
    {
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        if (iChapter > user.GetPlayerChapter())
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_chapter_not_opened"), null, "RemovePopupUI", this);
            return;
        }
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo mapInfo = mapControl.FindSurvivalMapInfo(iChapter);
        CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, mapInfo.i_PVPMaxUser, false);
        CSingleton<CClient>.Instance.GameMode.m_nStageID = mapInfo.i_MapIdx;
        CDefine.gLevelName = mapInfo.sz_MapScene;
        InitMissionPopup();
    }
	
    /// <summary>
    /// The lottery scene opens only while the stage still has reward left, with the reward type set
    /// to mission reward before the load starts.
    /// </summary>
    void EH_btn_GoRewardLottery()
    {
        if (CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(CSingleton<CClient>.Instance.GameMode.m_nStageID) > 0)
        {
            CSingleton<CGlobalUI>.Instance.RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_MISSION;
            // 보상뽑기 씬으로 전환
            StartCoroutine(LoadScene(CDefine.SCENE_NAME_LOTTERY, 0.0f));
        }
    }




    /// <summary>
    /// Picks the starting chapter and draws the carousel. The player's chapter is used unless a
    /// last-played dungeon exists, in which case that map's zone wins. Both the shared and the
    /// local chapter take the result.
    /// </summary>
    void InitChapterPanel()
    {
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;

        ushort chapter = (ushort)(user.GetPlayerChapter());

		int play_game = CSingleton<CClient>.Instance.GameUser.User_Info.party_dungeon_server_dbid;
		if(play_game > 0)
		{
			stMapInfo mapInfo = mapControl.GetMapInfo(play_game);

			chapter = mapInfo.us_ZoneNum;
		}

        CSingleton<CGlobalUI>.Instance.iChapter = chapter;

        // 인덱스 초기화
        EditUISprite("mission_image_back", "chapter_BG00" + chapter);
        // Neighbours wrap at both ends. With 5 zones, chapter 1 gets previous 5 and next 2, and
        // chapter 5 gets previous 4 and next 1.
        int next_index = chapter - 1;
        int back_index = chapter + 1;
        if (next_index < 1)
        {
            next_index = mapControl.lstMapZone.Count; ;
        }
        if (back_index > mapControl.lstMapZone.Count)
        {
            back_index = 1;
        }

        // 이미지 초기화
        EditUISprite("mission_image_back2", "chapter_BG00" + next_index);
        EditUISprite("mission_image_back3", "chapter_BG00" + back_index);

        // 보스 이미지 검사 후 삽입
        EditUISprite("chapter_boss_img00", "chapter_boss_img" + chapter);
        EditUISprite("chapter_boss_img2", "chapter_boss_img" + next_index);
        EditUISprite("chapter_boss_img3", "chapter_boss_img" + back_index);

        EditUISprite("chapter_boss_mask00", "chapter_boss_img" + chapter);
        EditUISprite("chapter_boss_mask2", "chapter_boss_img" + next_index);
        EditUISprite("chapter_boss_mask3", "chapter_boss_img" + back_index);

        ActiveUI("chapter_boss_img00", true, true);
        ActiveUI("chapter_boss_mask00", false, true);

        // Here each neighbour's boss is compared with the starting chapter itself, so a neighbour
        // with a higher number shows its mask instead of its image. onSpringPanelFinished compares
        // with the player's chapter instead.
        if (chapter >= next_index)
        {
            ActiveUI("chapter_boss_img2", true, true);
            ActiveUI("chapter_boss_mask2", false, true);
        }
        else
        {
            ActiveUI("chapter_boss_img2", false, true);
            ActiveUI("chapter_boss_mask2", true, true);
        }

        if (chapter >= back_index)
        {
            ActiveUI("chapter_boss_img3", true, true);
            ActiveUI("chapter_boss_mask3", false, true);
        }
        else
        {
            ActiveUI("chapter_boss_img3", false, true);
            ActiveUI("chapter_boss_mask3", true, true);
        }

        // 챕터 바 인덱스 초기화
        iChapter = chapter;

        EditUILabelText("txt_chapter_name", null, "script_const_chapter");
        EditUILabelText("txt_chapter_num", iChapter.ToString());
    }
    /// <summary>
    /// Fills the player bar with level, experience percent, name and portrait, and syncs max_life
    /// to now_max_life. It then sets the PvP, survival and chapter arrow buttons for the current
    /// chapter.
    /// </summary>
    void InitStagePanel()
    {
        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);

        EditUILabelText("Lv_count", unitControl.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp).ToString());

        int totalExp = unitControl.LevelToGainExp(CSingleton<CClient>.Instance.GameUser.User_Info.Exp);
        int nowExp = unitControl.LevelNeedExp(unitControl.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp));

        float percent = CDefine.CalPercent(nowExp, totalExp);

        // The label shows percent * 100 passed through FloorPoint with a % sign; the slider takes
        // percent unscaled.
        EditUILabelText("exp_count", CDefine.FloorPoint(percent * 100.0f, 1.0f) + "%");
        EditUISliderValue("exp_Prog", percent);

        EditUILabelText("txt_player_name", CSingleton<CClient>.Instance.GameUser.User_Info.Name);
        ResetProfileImage("img_player_profile");

        if (CSingleton<CClient>.Instance.GameUser.User_Info.max_life != CSingleton<CClient>.Instance.GameUser.User_Info.now_max_life)
        {
            CSingleton<CClient>.Instance.GameUser.User_Info.max_life = CSingleton<CClient>.Instance.GameUser.User_Info.now_max_life;
        }

        // PvP and survival appear only on chapters the player has reached. PvP follows EnablePVP,
        // and survival needs a clear of iSurvivalRoomNumber at rank C or better.
        if (CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter() >= CSingleton<CGlobalUI>.Instance.iChapter)
        {
            ActiveUI("Btt_PvP", CSingleton<CClient>.Instance.GameUser.User_Info.EnablePVP, true);
			CUnitControl.e_Rank eRank = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(iSurvivalRoomNumber);
			ActiveUI("Btt_Survival", (int)eRank >= (int)CUnitControl.e_Rank.C && true, true);
        }
        else
        {
            ActiveUI("Btt_PvP", false, true);
            ActiveUI("Btt_Survival", false, true);
        }

        // There is no previous-chapter arrow on chapter 1 and no next-chapter arrow on the last
        // chapter, matching the LateUpdate clamp.
        if (iChapter == 1)
        {
            ActiveUI("Btt_chapter_front", false, false);
        }
        else
        {
            ActiveUI("Btt_chapter_front", true, false);
        }

        if (iChapter == mapControl.lstMapZone.Count)
        {
            ActiveUI("Btt_chapter_back", false, false);
        }
        else
        {
            ActiveUI("Btt_chapter_back", true, false);
        }
    }

    /// <summary>
    /// A drag of the chapter panel sets the drag flag and hides both chapter arrows; drags of other
    /// panels are ignored.
    /// </summary>
    public override void onDragStart(UIDraggablePanel sender)
    {
        if (sender == (UIDraggablePanel)GetUIDraggablePanel("select_chapter_Panel"))
        {
            bMissionListDragged = true;
            ActiveUI("Btt_chapter_back", false, false);
            ActiveUI("Btt_chapter_front", false, false);
        }
    }
    /// <summary>
    /// Acts only at the ends. On chapter 1 with x below 0, or on the last chapter with x above 0,
    /// the centering component recentres if it is enabled. On chapter 1 with x at or above 0, or on
    /// the last chapter with x at or below 0, the drag flag clears and the mission list shows.
    /// Anywhere else the flag waits for onSpringPanelFinished.
    /// </summary>
    public override void onDragFinished(UIDraggablePanel sender)
    {
        if (sender == (UIDraggablePanel)GetUIDraggablePanel("select_chapter_Panel"))
        {
            UICenterOnChild drag_center = ((UICenterOnChild)sender.transform.GetComponentInChildren(typeof(UICenterOnChild)));
            UIDraggablePanel chapter_panel = (UIDraggablePanel)GetUIDraggablePanel("select_chapter_Panel");
            CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
            Vector3 pos = GetUIDraggablePanelLastPos("select_chapter_Panel");


            if (CSingleton<CGlobalUI>.Instance.iChapter == 1 && pos.x < 0.0f || CSingleton<CGlobalUI>.Instance.iChapter == mapControl.lstMapZone.Count && pos.x > 0.0f)
            {
                if (drag_center.enabled)
                {
                    drag_center.Recenter();
                }
            }

            if (CSingleton<CGlobalUI>.Instance.iChapter == 1 && pos.x >= 0 || CSingleton<CGlobalUI>.Instance.iChapter == mapControl.lstMapZone.Count && pos.x <= 0)
            {
                bMissionListDragged = false;
                ActiveUI("select_mission_Panel", true, false);
            }
        }
    }
    /// <summary>
    /// Ends a chapter move. The final x decides the step: below -100 is next, above 100 is
    /// previous, and within ±100 is none. With no change, the arrows and mission list are restored
    /// and the method returns. Otherwise the panel is reset to the centre, the chapter wrapped, the
    /// images, masks and buttons redrawn, the shared chapter updated and the grid rebuilt. From
    /// chapter 3, x = -800 gives chapter 4.
    /// </summary>
    public override void onSpringPanelFinished()
    {
        bMissionListDragged = false;
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        Vector3 pos = GetUIDraggablePanelLastPos("select_chapter_Panel");

        if (pos.x < -100.0f)
        {
            iChapter++;
        }
        if (pos.x > 100.0f)
        {
            iChapter--;
        }

        if (CSingleton<CGlobalUI>.Instance.iChapter == iChapter)
        {
            if (iChapter == 1)
            {
                ActiveUI("Btt_chapter_front", false, false);
            }
            else
            {
                ActiveUI("Btt_chapter_front", true, false);
            }

            if (iChapter == mapControl.lstMapZone.Count)
            {
                ActiveUI("Btt_chapter_back", false, false);
            }
            else
            {
                ActiveUI("Btt_chapter_back", true, false);
            }

            ActiveUI("select_mission_Panel", true, false);
            return;
        }

        pos.x = 0.0f;
        pos.z = -1.0f;
        SetUIDraggablePanelLastPos("select_chapter_Panel", pos);

        // Chapters wrap at both ends: below 1 goes to the zone count, and above it goes to 1. The
        // neighbour indices wrap the same way.
        if (iChapter < 1) { iChapter = mapControl.lstMapZone.Count; }
        if (iChapter > mapControl.lstMapZone.Count) { iChapter = 1; }

        // 인덱스 초기화
        int next_index = iChapter - 1;
        int back_index = iChapter + 1;
        if (next_index < 1)
        {
            next_index = mapControl.lstMapZone.Count; ;
        }
        if (back_index > mapControl.lstMapZone.Count)
        {
            back_index = 1;
        }
        // 이미지 초기화
        EditUISprite("mission_image_back", "chapter_BG00" + iChapter);
        EditUISprite("mission_image_back2", "chapter_BG00" + next_index);
        EditUISprite("mission_image_back3", "chapter_BG00" + back_index);
        // 보스 이미지 검사 후 삽입
        EditUISprite("chapter_boss_img00", "chapter_boss_img" + iChapter);
        EditUISprite("chapter_boss_img2", "chapter_boss_img" + next_index);
        EditUISprite("chapter_boss_img3", "chapter_boss_img" + back_index);

        EditUISprite("chapter_boss_mask00", "chapter_boss_img" + iChapter);
        EditUISprite("chapter_boss_mask2", "chapter_boss_img" + next_index);
        EditUISprite("chapter_boss_mask3", "chapter_boss_img" + back_index);
        // Unlike InitChapterPanel, every boss here, the centre one included, is compared with the
        // player's chapter, so chapters not yet reached show masks.
        if (user.GetPlayerChapter() >= iChapter)
        {
            ActiveUI("chapter_boss_img00", true, true);
            ActiveUI("chapter_boss_mask00", false, true);
        }
        else
        {
            ActiveUI("chapter_boss_img00", false, true);
            ActiveUI("chapter_boss_mask00", true, true);
        }

        if (user.GetPlayerChapter() >= next_index)
        {
            ActiveUI("chapter_boss_img2", true, true);
            ActiveUI("chapter_boss_mask2", false, true);
        }
        else
        {
            ActiveUI("chapter_boss_img2", false, true);
            ActiveUI("chapter_boss_mask2", true, true);
        }

        if (user.GetPlayerChapter() >= back_index)
        {
            ActiveUI("chapter_boss_img3", true, true);
            ActiveUI("chapter_boss_mask3", false, true);
        }
        else
        {
            ActiveUI("chapter_boss_img3", false, true);
            ActiveUI("chapter_boss_mask3", true, true);
        }


        // Each boss image and mask is made pixel-perfect after its sprite changes, so it takes the
        // new sprite's size.
        UISprite img00 = (UISprite)this.GetUI("chapter_boss_img00");
        img00.MakePixelPerfect();
        UISprite img01 = (UISprite)this.GetUI("chapter_boss_img2");
        img01.MakePixelPerfect();
        UISprite img02 = (UISprite)this.GetUI("chapter_boss_img3");
        img02.MakePixelPerfect();

        UISprite mask00 = (UISprite)this.GetUI("chapter_boss_mask00");
        mask00.MakePixelPerfect();
        UISprite mask01 = (UISprite)this.GetUI("chapter_boss_mask2");
        mask01.MakePixelPerfect();
        UISprite mask02 = (UISprite)this.GetUI("chapter_boss_mask3");
        mask02.MakePixelPerfect();

        // 챕터 바 인덱스 초기화
        CSingleton<CGlobalUI>.Instance.iChapter = (ushort)iChapter;
        if (CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter() >= CSingleton<CGlobalUI>.Instance.iChapter)
        {
            ActiveUI("Btt_PvP", CSingleton<CClient>.Instance.GameUser.User_Info.EnablePVP, true);
			CUnitControl.e_Rank eRank = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(iSurvivalRoomNumber);
			ActiveUI("Btt_Survival",  (int)eRank >= (int)CUnitControl.e_Rank.C && true, true);
        }
        else
        {
            ActiveUI("Btt_PvP", false, true);
            ActiveUI("Btt_Survival", false, true);
        }

        if (iChapter == 1)
        {
            ActiveUI("Btt_chapter_front", false, false);
        }
        else
        {
            ActiveUI("Btt_chapter_front", true, false);
        }

        if (iChapter == mapControl.lstMapZone.Count)
        {
            ActiveUI("Btt_chapter_back", false, false);
        }
        else
        {
            ActiveUI("Btt_chapter_back", true, false);
        }

        ActiveUI("select_mission_Panel", true, false);
        EditUILabelText("txt_chapter_name", null, "script_const_chapter");
        EditUILabelText("txt_chapter_num", iChapter.ToString());

        StartCoroutine(InitScroll(0.0f));
    }
    /// <summary>
    /// Rates the stage in GameMode as easy, normal or hard from the player's combined character and
    /// item level, and fills the equipment-requirement labels as a side effect. Suppose
    /// iCharLevelIncrae 10, iChapLevelIncrea 20, iBaseLevelIncrae 5, fScaleBase 1 and reward level
    /// 3 in zone 2. Then rare is 30, stage 20, and percentage 10 * 7 * 5 / 20 = 17.5, giving icon
    /// "rarity_4". Next percentage becomes 37.5 and rare (30 + 37.5) / 2 = 33.75. A player total of
    /// 40 leaves 6.25, inside ±10, so the stage is normal.
    /// </summary>
    public string GetMissionLevel()
    {
        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        float player = unitControl.GetUserCharCoLevel(CSingleton<CClient>.Instance.GameUser.User_Info);
        float item = unitControl.GetUserItemCoLevel(CSingleton<CClient>.Instance.GameUser.User_Info);
        player = unitControl.GetUserTotalCoLevel(player, item);

        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo mapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
        // The map's required difficulty is compared with the player's combined character and item
        // level. The player's score minus the required score gives the result: more than
        // iCharLevelIncrae is easy, less than its negative is hard, and anything between is
        // normal.
        float rare = mapInfo.by_reward_level * CUnitControl.iCharLevelIncrae;
        float stage = (mapInfo.us_ZoneNum - 1) * CUnitControl.iChapLevelIncrea;
        float percentage = (rare - stage) * 7.0f * CUnitControl.iBaseLevelIncrae / CUnitControl.iChapLevelIncrea;
        // The rarity icon shown is the required item score divided by iBaseLevelIncrae and rounded up,
        // and it is named "rarity_N".
        int percentagetemp = Mathf.CeilToInt(percentage / CUnitControl.iBaseLevelIncrae);
        percentage = percentage + stage;
        rare = (rare + CUnitControl.fScaleBase * percentage) / (1.0f + CUnitControl.fScaleBase);

        // PVP and survival hide the required rarity icon and show "Lv. ??".
        if (mapInfo.en_MapType == stMapInfo.e_Type.pvp || mapInfo.en_MapType == stMapInfo.e_Type.survival)
        {
            EditUILabelText("txt_Equipment_require_level", "Lv. ??");
            ActiveUI("img_Equipment_require_rarity", false, true);
        }
        else
        {
            // The level label turns orange when GetLevel(0) is below the map's reward level.
            if (CSingleton<CClient>.Instance.GameUser.User_Info.GetLevel(0) < mapInfo.by_reward_level)
            {
                SetColor("txt_Equipment_require_level", new Color(1.0f, 0.33f, 0.0f), false);
            }
            EditUILabelText("txt_Equipment_require_level", "Lv. " + mapInfo.by_reward_level);
            EditUISprite("img_Equipment_require_rarity", "rarity_" + percentagetemp);
            // When the required item score exceeds the player's item level, the icon's tweener is
            // switched on. Otherwise each TweenColor on it is restarted forward from orange to
            // green.
            if (percentage > item)
            {
                SetTweenerEnable("img_Equipment_require_rarity", true);
            }
            else
            {
                Component[] cTarrays = GetUI("img_Equipment_require_rarity").GetComponentsInChildren<Component>(true);
                for (int l = 0; l < cTarrays.Length; ++l)
                {
                    System.Type type = cTarrays[l].GetType();
                    if (type == typeof(TweenColor))
                    {
                        TweenColor tweener = (TweenColor)cTarrays[l];
                        tweener.from = new Color(1.0f, 0.33f, 0.0f);
                        tweener.to = new Color(0.4f, 1.0f, 0.55f);
                        tweener.enabled = true;
                        tweener.Reset(false);
                        tweener.Play(true);
                    }
                }
            }
            ActiveUI("img_Equipment_require_rarity", true, true);
            UISprite img03 = (UISprite)this.GetUI("img_Equipment_require_rarity");
            img03.MakePixelPerfect();
        }

        EditUILabelText("txt_Equipment_require_rarity", "Chapter " + mapInfo.us_ZoneNum);

        // The final score is the player's total minus the blended requirement held in rare.
        player -= rare;

        String textDifficultyLevel;
         

        if (player > CUnitControl.iCharLevelIncrae)
        {
            textDifficultyLevel = CLocalization.Get("script_mission_difficulty_easy");
            
        }
        else if (player < -CUnitControl.iCharLevelIncrae)
        {
            textDifficultyLevel = CLocalization.Get("script_mission_difficulty_hard");
           
        }
        else
        {
            textDifficultyLevel = CLocalization.Get("script_mission_difficulty_normal");
            
        }

        return textDifficultyLevel;
    }

    /// <summary>
    /// Callback of the survival notice opened in Start. It closes the popup, plays the survival
    /// button's tweener, clears need_open_survival and then calls SaveFile on the file control.
    /// </summary>
    void EffectSurvivalButton()
    {
        RemovePopupUI();

		SetTweenerEnable("Btt_Survival_set",true);
		
        CSingleton<CGlobalUI>.Instance.need_open_survival = false;
        CFileControl file = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        file.SaveFile();
    }
}
