/*
 * Runs the reward and lottery board screen. The server deals a board of cards, which spin on three
 * slot reels, and then a ring of lights runs around the board and stops on the server's chosen
 * result. Network replies (select reward in mission mode; get board and pick in gacha mode)
 * rebuild m_dicLotteryBoard, fill the three reel dictionaries and start the reel spin. LateUpdate
 * then advances the reels and the roulette from real-time deltas. The fields m_sSelectCard,
 * m_eSelected and m_SelectedValue, set from a reply, carry the outcome through StartRoulette,
 * UpdateRoulette, RewardResultPopup and RewardStart_Finished. Buttons are rebound by name at each
 * step, so the handler a button calls depends on how far the flow has gone, and two pairs of
 * coroutines keep alternating card captions every second for the life of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GameServer;
using NetworkLibrary;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;

public class CRewardUI : CUI
{
	public const byte CARD_COUNTS = 3;
	public const int SLOT_OFFSET = 86;

    /// <summary>
    /// Resting local y of each reel panel. Reels snap back to it when they stop, and they wrap back
    /// to the top whenever they scroll below it.
    /// </summary>
    public const int SLOT_MIN_POS_Y = -30;
	public const int SLOT_0_OBJECT_ID = 101;
	/// <summary>
	/// Board cards 0, 1 and 2 appear in the UI objects suffixed 201, 301 and 401. Reel filler cards
	/// take the following keys, and the last filler of each reel takes base id + 5. Every per-card
	/// UI name is built as a prefix plus one of these numbers.
	/// </summary>
	public const int SLOT_1_OBJECT_ID = 201;
	public const int SLOT_2_OBJECT_ID = 301;
	public const int SLOT_3_OBJECT_ID = 401;

    /// <summary>
    /// Reel scroll speed in local units per second: in a 0.016 s frame a reel moves 16 units.
    /// </summary>
    public const float CARD_MOVE_SPEED = 1000.0f;
    /// <summary>
    /// Seconds the roulette light steps at a fixed 0.08 s pace before it starts looking for its
    /// target cell.
    /// </summary>
    public const float ROULETTE_SELECT_DELAY = 1.0f;
    /// <summary>
    /// Factor applied to the step interval after each slowing step, so the light slows down: 0.08 s
    /// grows to 0.1024 s, then about 0.131 s, and so on.
    /// </summary>
    public const float ROULETTE_SPEED_UP = 1.28f;
    public const float ROULETTE_DECAY_SPEED = 80f;

    private bool m_bLotteryBoardSlot;
    private stGachaElement.e_GachaRewardType m_eGachaRewardType;
    private int m_iGoldPrice;
    private int m_iGoldCount;
    private int m_iClearChapter;
    /// <summary>
    /// Board index (0 to 2) of the card the server chose in its last reply. A negative value means
    /// no card was won, and the roulette then lands on a Boom cell instead.
    /// </summary>
    private Int16 m_sSelectCard;
    /// <summary>
    /// Stage number from the last select-reward reply, used to read how many mission reward picks
    /// remain for that stage.
    /// </summary>
    private int m_iClearMapNumber;
	private int m_iResultGoldTotalCounts;
    private int m_iResultGoldOddButtonCounts;
    private int m_iResultGoldOddButtonIndex;

    private float m_fSlot1_Speed;
    private float m_fSlot2_Speed;
    private float m_fSlot3_Speed;
    /// <summary>
    /// Gacha picks left on the current board. It is set from the price table minus the server's
    /// used-pick count, and lowered by one on each pick reply.
    /// </summary>
    private int m_iRemainCount;
    /// <summary>
    /// True when the last pick request came from the pick button, so the reply starts the roulette.
    /// False when it came from buying a card outright, so the reply shows the purchase result
    /// instead.
    /// </summary>
    private bool m_bIsGachaPick;
    /// <summary>
    /// When true, the next board reply plays the reel shuffle; when false, the board appears
    /// without it.
    /// </summary>
    private bool m_bIsResetLottery;
	/// <summary>
	/// Extra reward kind and amount sent with the pick outcome. RewardResultPopup shows the amount
	/// on the Boom panel, and the finish steps animate the matching currency button.
	/// </summary>
	private eContentType m_eSelected;
	private int m_SelectedValue;
	/// <summary>
	/// Pick states of the three board cards, saved just before a pick reply marks the chosen card.
	/// A saved state of 0 means the pick is a new win; anything else is treated as Boom.
	/// </summary>
	private int m_iPrevPickState0;
	private int m_iPrevPickState1;
	private int m_iPrevPickState2;
    private float m_fSlot1_MixTime;
    private float m_fSlot2_MixTime;
    private float m_fSlot3_MixTime;
    private float m_fLateUpdateTime;
    /// <summary>
    /// Real time of the previous LateUpdate, so reel and roulette motion does not depend on
    /// Time.timeScale.
    /// </summary>
    private float m_fLateUpdateRealTime;
    private float m_fSlot1_Pos;
    private float m_fSlot2_Pos;
    private float m_fSlot3_Pos;
    /// <summary>
    /// Reel positions counted in half-card steps. Only slot 3's value is compared from frame to
    /// frame, to play the reel click.
    /// </summary>
    private int m_iSlot1_Line;
    private int m_iSlot2_Line;
    private int m_iSlot3_Line;
    /// <summary>
    /// Shuffle flags. Skipped stops the slot-2 finishing coroutine from opening the board a second
    /// time. Running blocks the shop buttons. The result flag marks that Escape should skip the
    /// shuffle.
    /// </summary>
    private bool m_bShuffleSkipped;
    private bool m_bShuffleRunning;
    /// <summary>
    /// True from the start of the roulette sequence until its result popup opens. While it is set,
    /// Escape in gacha mode does not leave the scene, the shop buttons do nothing and the buy
    /// captions stop alternating.
    /// </summary>
    private bool m_bFxSelect;
    /// <summary>
    /// True while the roulette is animating, so that Escape skips the roulette rather than the
    /// shuffle.
    /// </summary>
    private bool m_bRouletteUpdate;
    private bool m_bShuffleResult;
    /// <summary>
    /// Keeps the free-shuffle popup from opening every frame once the free timer has expired. It is
    /// cleared when a new board or reward reply arrives.
    /// </summary>
    private bool m_bFreeLotteryReset;
    /// <summary>
    /// Roulette state. The select delay counts down the fixed-pace phase, and the tick is the time
    /// left to the next step. The interval is the growing step length of the slowing phase, and the
    /// decay delay is used only as an on flag for that phase. The target index is the m_asSelection
    /// cell to stop on.
    /// </summary>
    private float m_fRouletteSelectDelay;
    private int m_nSelectedIndex;
    private float m_fRouletteTick;
    private float m_fRouletteDecayDelay;
    private float m_fRouletteInterval;
    private int m_nRouletteTargetIndex;
    private int m_nRouletteDecaySpeed;
	/// <summary>
	/// Makes sure the arrow and Boom scale and colour tweens are stopped only once per spin.
	/// </summary>
	private bool m_bSelectionEffect;
	/// <summary>
	/// Per-slot flags that tell OptionTween and OptionTweenFinished to alternate that card's option
	/// text with its grade and stat captions.
	/// </summary>
	private bool m_bOptionEnabled0; // 1st slot : 201
	private bool m_bOptionEnabled1; // 2nd slot : 301
	private bool m_bOptionEnabled2; // 3rd slot : 401

    /// <summary>
    /// Server cards keyed by board position from 0. Each holds either an item or a currency amount,
    /// plus its pick state, where 1 means already taken.
    /// </summary>
    private Dictionary<int, CLotteryItem> m_dicLotteryBoard = new Dictionary<int, CLotteryItem>();
    private Dictionary<int, int> m_dicLotteryBoardSlot1Temp = new Dictionary<int, int>();
    /// <summary>
    /// Cards laid on each reel, keyed by UI id. The real card sits at 201, 301 or 401, followed by
    /// up to three random filler items and one currency filler at 206, 306 or 406.
    /// </summary>
    private Dictionary<int, CLotteryItem> m_dicLotteryBoardSlot1 = new Dictionary<int, CLotteryItem>(); // {201 ~ 206}
    private Dictionary<int, CLotteryItem> m_dicLotteryBoardSlot2 = new Dictionary<int, CLotteryItem>(); // {301 ~ 306}
    private Dictionary<int, CLotteryItem> m_dicLotteryBoardSlot3 = new Dictionary<int, CLotteryItem>(); // {401 ~ 406}

    /// <summary>
    /// Pools of up to ten sound instances each, one for the reel click and one for the roulette
    /// step, keyed 0 to 9 in the order they were created.
    /// </summary>
    public Dictionary<int, AudioSource> m_dicReelSound = new Dictionary<int, AudioSource>();
    public Dictionary<int, AudioSource> m_dicRouletteSound = new Dictionary<int, AudioSource>();

    /// <summary>
    /// Shared generator for the roulette icon and target choices, seeded with the current tick
    /// count truncated to int.
    /// </summary>
    private static System.Random s_kRandom = new System.Random((int)DateTime.Now.Ticks);

	/// <summary>
	/// Twelve roulette cells in ring order. Even indices are arrow cells tied to cards: 8 and 10 to
	/// card 0, 0 and 6 to card 1, 2 and 4 to card 2. Odd indices are Boom cells.
	/// </summary>
	public static readonly string[] m_asSelection = new string[]{
                "arrow_select_T_21",
                "Boom_select_2",
                "arrow_select_TR_31",
                "Boom_select_3",
                "arrow_select_BR_32",
                "Boom_select_4",
                "arrow_select_B_22",
                "Boom_select_5",
                "arrow_select_BL_12",
                "Boom_select_6",
                "arrow_select_TL_11",
                "Boom_select_1",
        };

    /// <summary>
    /// Arrow, icon and background sprites that SetActiveListArrow and the arrow tweener helpers
    /// switch on and off together.
    /// </summary>
    public static readonly string[] m_anRewardArrow = new string[]{
                "arrow_TL_11" , 
				"arrow_T_21", 
				"arrow_TR_31", 
				"arrow_BL_12", 
				"arrow_B_22", 
				"arrow_BR_32", 
				"bow_img", 
				"ring_img", 
				"earing_img",
				"amulet_img", 
				"pet_img", 
				"gold_img" , 
				"armor_img", 
				"arrow_img", 
				"odin_img", 
				"bow_bg_img", 
				"ring_bg_img",
				"earing_bg_img", 
				"amulet_bg_img", 
				"pet_bg_img", 
				"gold_bg_img",
				"armor_bg_img",
				"arrow_bg_img",
				"odin_bg_img",
        };

    /// <summary>
    /// The six Boom panels in Boom-number order from 1 to 6; RewardResultPopup reads entry nBoom -
    /// 1.
    /// </summary>
    public static readonly string[] m_anRewardBoom = new string[]{
                "Boom_panel_TL" , 
				"Boom_panel_TR", 
				"Boom_panel_R", 
				"Boom_panel_BR", 
				"Boom_panel_BL", 
				"Boom_panel_L", 
        };

	/// <summary>
	/// Count labels and the three icon kinds for the six Boom panels. SetActiveListBoomIcon hides
	/// them all together, and StartRoulette then shows one random icon per panel.
	/// </summary>
	public static readonly string[] m_anRewardBoomIcon = new string[]{
                "result_count_1" , 
                "result_count_2",
                "result_count_3", 
                "result_count_4", 
                "result_count_5", 
                "result_count_6",
				"arrow_img_1" , 
                "arrow_img_2" , 
                "arrow_img_3" , 
                "arrow_img_4" , 
                "arrow_img_5" , 
                "arrow_img_6" , 
				"odin_img_1" , 
                "odin_img_2" , 
                "odin_img_3" , 
                "odin_img_4" , 
                "odin_img_5" , 
                "odin_img_6" , 
				"gold_img_1",
                "gold_img_2",
                "gold_img_3",
                "gold_img_4",
                "gold_img_5",
                "gold_img_6",
        };

		/// <summary>
		/// Sets this screen's scene name and initialises the client singleton before the base UI
		/// setup, so that Start can use the network client and the user data.
		/// </summary>
		void Awake(){
			
			m_strCurUI = CDefine.SCENE_NAME_LOTTERY;
			CSingleton<CClient>.Instance.Init();

            InitUI();
			 Init3DUI();
		}

		/// <summary>
		/// Requests the board for the current reward type and covers the screen with a waiting
		/// popup. The reply handlers carry the flow on from there.
		/// </summary>
		private void Start(){

			CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
			switch (CSingleton<CGlobalUI>.Instance.RewardType)
			{
			// Mission mode hides the pick button and clears its price until the reward reply
			// arrives.
			case CGlobalUI.E_REWARD_TYPE.REWARD_MISSION:
				ActiveUI("Btt_pick", false);
				EditUILabelText("price_pick_00", string.Empty);
				EditUILabelText("pick_count_00", null, "script_remain_point");
                EditUILabelText("txt_tag", null, "lottery_txt_tag");
				// Asks for a reward for the current stage, with 0 and 0 as the other arguments.
				// The reply is handled by ProcessGS_C_SELECT_REWARD.
				rkGameClient.SendC_GS_SELECT_REWARD(CSingleton<CClient>.Instance.GameMode.m_nStageID, 0, 0);
				break;
			case CGlobalUI.E_REWARD_TYPE.REWARD_PVP :
			case CGlobalUI.E_REWARD_TYPE.REWARD_GACHA :
				// If the free shuffle time has already passed, the board reply should play the
				// shuffle, so m_bIsResetLottery is set. The request itself does not ask for a
				// reset.
				bool bPassChangeRoulette = false;
				if (CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Ticks < DateTime.Now.Ticks)
				{
					bPassChangeRoulette = true;
				}
				EditUILabelText("pick_count_00", null, "lottery_pick_count_00");
                EditUILabelText("txt_tag", null, "script_lottery_shop_title");
				// false asks for the current board without a reset; the reply is handled by
				// ProcessGS_C_GET_LOTTERYBOARD.
				rkGameClient.SendC_GS_GET_LOTTERYBOARD(false);
				m_bIsResetLottery = bPassChangeRoulette;
				break;
			}
			
			ActiveUI("txt_reward_count", false, true);

			RemovePopupUI();
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			StartCoroutine("WaitForCloseEmpty", 10);
			
			ActiveUI("Pick_stage", false);
			ActiveUI("Pick_count", true);			
			// Both caption loops start here. Each half of a loop reschedules the other, so they
			// keep running for the life of the screen.
			StartCoroutine(OptionTween(1.0f));
			StartCoroutine(BuyTween(1.0f));
		}

    /// <summary>
    /// Each frame, pumps the client and the base UI, handles Escape and, in gacha mode, keeps the
    /// free-shuffle countdown label current.
    /// </summary>
    private void Update()
    {
        CSingleton<CClient>.Instance.Update();
        UpdateUI();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while a result or share popup is open, so the player has to close
            // it with its own buttons.
            if (IsExistPopUIName("popup_share_result(Clone)") || IsExistPopUIName("popup_share_reward(Clone)") || IsExistPopUIName("popup_lotto_result(Clone)"))
            {
                return;
            }
            if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
            {
                if (!IsExistPopUIName("popup_lotto_result(Clone)"))
                {
                    // In gacha mode, Escape leaves the scene only when ExistProcessEscape reports
                    // false and no roulette sequence is running.
                    if (ExistProcessEscape() == false)
                    { 
                        if (m_bFxSelect == false) EH_btn_GoBack();
                    }
                }
            }
			
			// Escape while the roulette runs jumps straight to its result; otherwise, if the
			// shuffle is still on screen, Escape skips the shuffle. m_bShuffleResult is cleared
			// first so that this press cannot also trigger a shuffle skip.
			if( m_bRouletteUpdate == true )
			{
				m_bShuffleResult = false;
				SkipRoulette();
			}
			else if(m_bShuffleResult == true)
			{
                SkipShuffle();
			}
        }

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            // The label shows the hours, minutes and seconds left: 1 h 5 min 3 s left shows
            // 01:05:03.
            TimeSpan ts = CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Subtract(DateTime.Now);
            string tickingTime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
            if (CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Ticks < DateTime.Now.Ticks)
            {
                EditUILabelText("pick_count_num_00", "00:00:00");

                // Once the free time has passed, a single popup offers the free shuffle. It waits
                // until no waiting popup is open and no roulette is running, and
                // m_bFreeLotteryReset stops it from reopening every frame.
                if (!IsExistPopUIName("popup_set_empty(Clone)") && !m_bFxSelect && !m_bFreeLotteryReset )
                {
					m_bFreeLotteryReset = true;
					RemovePopupUI();
                    string msg = "Free card shuffling has been activated.\nProceed with the card shuffling.";
					string tag = PopupUICount().ToString();
					CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(msg, tag, "ResultPopupResetBoard", this);
				}
            }
            else
            {
                EditUILabelText("pick_count_num_00", tickingTime);
            }
        }
    }

    /// <summary>
    /// Reel and roulette motion runs here, after Update, using the real time since the previous
    /// LateUpdate, so Time.timeScale has no effect on it.
    /// </summary>
    private void LateUpdate()
    {
        float fDeltaTime = Time.realtimeSinceStartup - m_fLateUpdateRealTime;
        m_fLateUpdateRealTime = Time.realtimeSinceStartup;

		// The three reel grids are asked to lay out their cards again every frame, since cards are
		// added and removed by name.
		if( GetUI("itempack1_grid") != null )
		{
			((UIGrid)GetUI("itempack1_grid")).repositionNow = true;
		}
		
		if( GetUI("itempack2_grid") != null )
		{
			((UIGrid)GetUI("itempack2_grid")).repositionNow = true;
		}
		
		if( GetUI("itempack3_grid") != null )
		{
			((UIGrid)GetUI("itempack3_grid")).repositionNow = true;
		}
		
        UpdateLotteryBoardSlot(fDeltaTime);

        UpdateRoulette(fDeltaTime);
    }

    //Roulette Skip
    void SkipRoulette()
    {
        // Zeroing both delays stops UpdateRoulette. The light then jumps straight from its current
        // cell to the target, and the chosen card's frame is lit; no frame is lit when
        // m_sSelectCard is negative.
        m_fRouletteSelectDelay = 0f;
        m_fRouletteDecayDelay = 0f;
		m_bSelectionEffect = false;
		m_bRouletteUpdate = false;

        ActiveUI(m_asSelection[m_nSelectedIndex], false);
        ActiveUI(m_asSelection[m_nRouletteTargetIndex], true);

		if (m_sSelectCard < 0)
		{
			ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, false);
		}

		if (m_sSelectCard == 0)
		{
			ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, true);
			ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, false);
		}
		if (m_sSelectCard == 1)
		{
			ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, true);
			ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, false);
		}
		if (m_sSelectCard == 2)
		{
			ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, true);
		}
		
		// The result popup opens with no delay, whereas a finished spin waits 1 s.
		StartCoroutine(RewardResultPopup(0.0f));
    }

    void SkipShuffle()
    {
        // Marking the skip keeps LotteryBoardSlot2MixFinished from opening the board a second
        // time. InitLotteryBoardSlot zeroes the mix timers, so the reels stop moving, and the
        // panel for the mode then opens after 0.5 s.
        m_bShuffleSkipped = true;
        m_bShuffleResult = false;
        InitLotteryBoardSlot();
        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            StartCoroutine(SetRewardBoardPanel(0.5f));
        }
        else if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            StartCoroutine(SetLotteryBoardPanel(0.5f));
        }
    }

    /// <summary>
    /// Removes every dynamic UI under the grid whose name contains p_item, so reel cards from the
    /// previous board are gone before new ones are created. A grid that is not found is skipped.
    /// </summary>
    private void ClearGridElement(string p_grid, string p_item)
    {
        Component itemPackgrid = GetUI(p_grid);
        if (itemPackgrid != null)
        {
            Component[] itemPackgridItem = itemPackgrid.GetComponentsInChildren<Component>(true);
            for (int i = 0; i < itemPackgridItem.Length; ++i)
            {
                if (itemPackgridItem[i].name.Contains(p_item) == true)
                {
                    RemoveDynamicUI(itemPackgridItem[i].name);
                }
            }
        }
    }

    /// <summary>
    /// Routes the three reward packets to their handlers; other packet kinds are ignored here.
    /// </summary>
    public override void NetworkMessageParser(GameServer.CGamePacket.SUB sub, PKS_PACKET packet)
    {
        switch (sub)
        {
            case CGamePacket.SUB.GS_C_SELECT_REWARD:
                ProcessGS_C_SELECT_REWARD(packet as CGamePacket.GS_C_SELECT_REWARD);
                break;
            case CGamePacket.SUB.GS_C_PICK_LOTTERY:
                ProcessGS_C_PICK_LOTTERY(packet as CGamePacket.GS_C_PICK_LOTTERY);
                break;
            case CGamePacket.SUB.GS_C_GET_LOTTERYBOARD:
                ProcessGS_C_GET_LOTTERYBOARD(packet as CGamePacket.GS_C_GET_LOTTERYBOARD);
                break;
        }
    }

    /// <summary>
    /// Handles the mission reward reply. It closes the waiting popup, rebuilds the board and reel
    /// dictionaries, updates the player's resources, records the chosen card and any new item, and
    /// starts the reel shuffle.
    /// </summary>
    void ProcessGS_C_SELECT_REWARD(CGamePacket.GS_C_SELECT_REWARD kResult)
    {
        EH_btn_popup_empty();
        // On any nonzero error the handler returns right after closing the waiting popup, so the
        // old board stays in place.
        if (kResult.sError != 0)
        {
            switch ((Int16)kResult.sError)
            {
                case 1:
                    {
                        return;
                    }
            }
            return;
        }
        RemovePopupUI();
        m_bFreeLotteryReset = false;
        // The board and reel dictionaries must be cleared first, because they are filled with Add,
        // which throws on a key that is already there.
        m_dicLotteryBoard.Clear();
        m_dicLotteryBoardSlot1.Clear();
        m_dicLotteryBoardSlot2.Clear();
        m_dicLotteryBoardSlot3.Clear();
        ActiveUI("itempack00", false, true);
        ActiveUI("itempack01", true, true);
        ActiveUI("itempack02", true, true);
        ActiveUI("itempack03", true, true);
        EditUILabelText("Label_pick_00", null, "script_pick_it");
        EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);

        // Reel cards from the previous board are removed so that CardSetting creates fresh ones.
        ClearGridElement("itempack1_grid", "inven_armor");
        ClearGridElement("itempack2_grid", "inven_armor");
        ClearGridElement("itempack3_grid", "inven_armor");
        
        int idxGold = 0;
        int idxItem = 0;
		
		// Items and currency amounts arrive in separate arrays, so two cursors walk them in board
		// order. For the types gold, weapon, cash: gold takes aiResult[0], the weapon takes
		// itemList[0] and cash takes aiResult[1].
		for (int i = 0; i < kResult.aiResultType.array.Length; ++i)
		{
			CLotteryItem lotteryItem = new CLotteryItem();		
			lotteryItem.iType = kResult.aiResultType.array[i].n;
		
			switch (lotteryItem.type)
			{
				case eContentType.weapon:
				case eContentType.armor:
				case eContentType.skill:
				case eContentType.weapon_costume:
				case eContentType.armor_costume:
				case eContentType.pet:
				lotteryItem.itemInfo = new CItem(kResult.itemList.array[idxItem]);
				++idxItem;
				break;
				
				default:
				lotteryItem.nonItemValue = kResult.aiResult.array[idxGold].n;
				++idxGold;
				break;
			}
			m_dicLotteryBoard.Add(i, lotteryItem);
		}
		
		// The stage's stored reward count is replaced by the server's value and shown in the
		// counter label. A stage missing from the cleared-map list leaves m_iClearMapNumber
		// unchanged.
		if( CSingleton<CClient>.Instance.GameUser.User_Info.ClearMapInfos.ContainsKey(kResult.iStage.n))
		{
			stClearMapInfo kClearMapInfo = CSingleton<CClient>.Instance.GameUser.User_Info.ClearMapInfos[kResult.iStage.n];
			kClearMapInfo.m_iClearMapReward = kResult.iReward.n;
			CSingleton<CClient>.Instance.GameUser.User_Info.UpdateClearMapInfo(kClearMapInfo);
			m_iClearMapNumber = kResult.iStage.n;
			int iTempClearMapReward = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(m_iClearMapNumber);
			EditUILabelText("pick_count_num_00", iTempClearMapReward.ToString());
		}
		
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = kResult.ucLeftLife.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = kResult.dCash.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = kResult.dGold.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Point = kResult.iPointCount.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.m_ucSkillPoint = kResult.ucSkillPoint.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.m_iItemGold = kResult.iItemGold.n;
        m_bLotteryBoardSlot = true;

        // A negative sResult means no card was won; the roulette then targets a Boom cell.
        m_sSelectCard = kResult.sResult.n;
        m_eSelected = (eContentType)kResult.iSelectedType.n;
		m_SelectedValue = kResult.iSelectedCount.n;
        Int64 i64NewItemId = kResult.i64ItemId.n; //해당 아이템의 DB Id를 부여함.
        // A won item (card index 0 or more and a positive id) gets the server's database id and is
        // put into the local inventory. It is then listed as new under the next free key, and the
        // file control saves.
        if (0 <= m_sSelectCard && i64NewItemId > 0)
        {
            if (m_dicLotteryBoard[m_sSelectCard] != null && m_dicLotteryBoard[m_sSelectCard].itemInfo != null)
            {
                m_dicLotteryBoard[m_sSelectCard].itemInfo.ID = i64NewItemId;
                CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(m_dicLotteryBoard[m_sSelectCard].itemInfo); //클라 인벤에 아이템 넣기(DB넣는 동작 X)
            }
            CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, i64NewItemId.ToString());
            CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
            fileControl.SaveFile();
        }

		// Reward points are shown only for rank B or better; EffectRewardPoint also returns early
		// for rank values below 4.
		int ChapterRewardCount = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(CSingleton<CClient>.Instance.GameMode.m_nStageID);
		CUnitControl.e_Rank eRank = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(CSingleton<CClient>.Instance.GameMode.m_nStageID);
		int nCurRank = (int)eRank;
		ActiveUI("reward_lottery_set", true, true);
		if( eRank >= CUnitControl.e_Rank.B )
		{
			EffectRewardPoint(nCurRank, ChapterRewardCount);
		}

		// The reels are reset and then filled from board cards 0, 1 and 2, so the reply must carry
		// at least three cards. The spin starts after that.
		InitLotteryBoardSlot();
		SetLotteryBoardSlot(1);
		SetLotteryBoardSlot(2);
		SetLotteryBoardSlot(3);
		StartLotteryBoardSlot();
    }

    /// <summary>
    /// Handles the reply to both a roulette pick and a direct purchase. It updates the player's
    /// resources and records the chosen card and the bonus. It then marks that card as picked,
    /// after saving every card's previous state, and either starts the roulette (pick button) or
    /// shows the purchase outcome (direct buy).
    /// </summary>
    void ProcessGS_C_PICK_LOTTERY(CGamePacket.GS_C_PICK_LOTTERY kResult)
    {
        EH_btn_popup_empty();
        if (kResult.sError != 0)
        {
            switch ((Int16)kResult.sError)
            {
                case 1:
                    {
                        return;
                    }
            }
            return;
        }
        ActiveUI("price_pick_00", true, true);
        ActiveUI("price_pick_img_00", true, true);
        EditUILabelText("Label_pick_00", null, "script_pick_it");
        EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);

        // The pick reply's fields are read as follows: battery into energy, curhave into cash, hit
        // into gold and itemIdx into point. Below, itemCount becomes the chosen card, itemUidx and
        // lottoKind the bonus kind and amount, and isEvent the new item id.
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = kResult.battery.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = kResult.curhave.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = kResult.hit.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Point = kResult.itemIdx.n;

        m_bLotteryBoardSlot = true;

        m_sSelectCard = kResult.itemCount.n;
		// One pick is counted off for every successful pick reply, direct purchases included.
		m_iRemainCount--;

        m_eSelected = (eContentType)kResult.itemUidx.n;
		m_SelectedValue = kResult.lottoKind.n;

        // Previous states are saved before the chosen card is marked as picked, so later steps can
        // tell a new win (state 0) from a card already taken.
        m_iPrevPickState0 = m_dicLotteryBoard[0].m_iPickState;
        m_iPrevPickState1 = m_dicLotteryBoard[1].m_iPickState;
        m_iPrevPickState2 = m_dicLotteryBoard[2].m_iPickState;
        
        if (0 == m_sSelectCard)
        {
            m_dicLotteryBoard[0].m_iPickState = 1;
        }
        if (1 == m_sSelectCard)
        {
            m_dicLotteryBoard[1].m_iPickState = 1;
        }
        if (2 == m_sSelectCard)
        {
            m_dicLotteryBoard[2].m_iPickState = 1;
        }
        
        // For a roulette pick, the close button and the buy and reset buttons are disabled until
        // the sequence ends, and the roulette starts from this reply.
        if (m_bIsGachaPick == true)
        {
			ActiveUI("Btt_close", false);
			
            SetUIButtonEnabled("Btt_reset_now_00", false);
            SetUIButtonEnabled("Btt_buy_now_00", false);
            SetUIButtonEnabled("Btt_buy_now_02", false);
            SetUIButtonEnabled("Btt_buy_now_03", false);
            EH_btn_RewardStart_Start();
		}
		else
		{
			CSingleton<CGlobalUI>.Instance.SetMainUI(this);
					
			// Direct buy: the chosen card's UI id decides whether its rare mark is lit. A rare
			// card opens the share popup; any other card shows the purchase message.
			int idx = 0;
			if( m_sSelectCard == 0 )
			{
				idx = SLOT_1_OBJECT_ID;
			}
			if( m_sSelectCard == 1 )
			{
				idx = SLOT_2_OBJECT_ID;
			}
			if( m_sSelectCard == 2 )
			{
				idx = SLOT_3_OBJECT_ID;
			}
			// 착용할만한 신규 보상 미리보기 ( 상점 구매 즉시 or SNS 공유 )
			if (GetActiveUI("item_rare" + idx) == true)
			{
				ShowSharePopup();
				
				string msg = CLocalization.Get("script_facebookshare_msg_type3");			
				CSoomlaManager.Instance.m_strMessage = msg;
			}
			else // 착용 할만한 신규 보상이 없을 시
			{
				ShowImmediatelyBuyItem();
			}
			// 보드판에 있는 아이템을 따고 난 이후에 같은 것을 따는 경우 방지
			DisablePickSlot();
		}

        // This item handling runs after the roulette has been started, which is safe because
        // StartRoulette waits 0.5 s, so the inventory is updated before the result appears.
        Int64 i64NewItemId = kResult.isEvent.n; //해당 아이템의 DB Id를 부여함.
        if (0 <= m_sSelectCard && i64NewItemId > 0)
        {
            if (m_dicLotteryBoard[m_sSelectCard] != null && m_dicLotteryBoard[m_sSelectCard].itemInfo != null)
            {
                m_dicLotteryBoard[m_sSelectCard].itemInfo.ID = i64NewItemId;
                CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(m_dicLotteryBoard[m_sSelectCard].itemInfo); //클라 인벤에 아이템 넣기(DB넣는 동작 X)
            }
            CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, i64NewItemId.ToString());
            CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
            fileControl.SaveFile();
        }
    }

	/// <summary>
	/// Handles the gacha board reply. It rebuilds the board with each card's pick state, works out
	/// the picks left and the next pick price from the chapter's price table, and sets the
	/// free-shuffle time. It then refills the reels, shows each card's cash price and greys out
	/// cards already taken.
	/// </summary>
	void ProcessGS_C_GET_LOTTERYBOARD(CGamePacket.GS_C_GET_LOTTERYBOARD kResult)
    {
        EH_btn_popup_empty();
        if (kResult.sError != 0)
        {
            switch ((Int16)kResult.sError)
            {
                case 1:
                    {
                        return;
                    }
            }
            return;
        }
        RemovePopupUI();
        m_bFreeLotteryReset = false;
        // Both the board and the reel dictionaries are cleared, because SetLotteryBoardSlot fills
        // them with Add.
        m_dicLotteryBoard.Clear();
        ActiveUI("itempack00", false, true);
        ActiveUI("itempack01", true, true);
        ActiveUI("itempack02", true, true);
        ActiveUI("itempack03", true, true);
        m_dicLotteryBoardSlot1.Clear();
        m_dicLotteryBoardSlot2.Clear();
        m_dicLotteryBoardSlot3.Clear();

        ClearGridElement("itempack1_grid", "inven_armor");
        ClearGridElement("itempack2_grid", "inven_armor");
        ClearGridElement("itempack3_grid", "inven_armor");

        int idxGold = 0;
        int idxItem = 0;
        int nPlayerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();
        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        for (int i = 0; i < kResult.lotto.array.Length; ++i)
        {
            CLotteryItem lotteryItem = new CLotteryItem();      
            // Pick states arrive in lottoEvent, parallel to lotto; 1 marks a card that is already
            // taken.
            lotteryItem.m_iPickState = kResult.lottoEvent.array[i].n;
            lotteryItem.iType = kResult.lotto.array[i].n;

            switch (lotteryItem.type)
            {
                case eContentType.weapon:
                case eContentType.armor:
                case eContentType.skill:
                case eContentType.weapon_costume:
                case eContentType.armor_costume:
                case eContentType.pet:
                    lotteryItem.itemInfo = new CItem(kResult.itemMy.array[idxItem]);
                    ++idxItem;
                    break;

                default:
                    lotteryItem.nonItemValue = kResult.reward.array[idxGold].n;
                    ++idxGold;
                    break;
            }
            m_dicLotteryBoard.Add(i, lotteryItem);
        }

        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);
        // Worked example: with m_iGoldResult 5, m_iGoldValue 100, m_iGoldPlus 50 and eventCount 2,
        // three picks remain and the next one costs 100 + 50 x 2 = 200 gold. A price of 0 shows
        // the free label instead of a number.
        int nRemainCount = kPriceData.m_iGoldResult - kResult.eventCount.n;
        m_iRemainCount = nRemainCount;

        int nGold = kPriceData.m_iGoldValue + kPriceData.m_iGoldPlus * kResult.eventCount.n;
        EditUILabelText("pick_count_num_00", nRemainCount.ToString());
        EditUILabelText("price_pick_00", (nGold == 0) ? CLocalization.Get("script_price_free") : nGold.ToString());
        EditUILabelText("price_reset_00", kPriceData.m_iGoldReset.ToString());

		// With picks left, the button starts a pick; otherwise it returns to the main scene.
		if (m_iRemainCount > 0)
		{
            ActiveUI("price_pick_00", true, true);
            ActiveUI("price_pick_img_00", true, true);
			EditUILabelText("Label_pick_00", null, "script_pick_it");
			EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
            ActiveUI("price_pick_00", false, true);
            ActiveUI("price_pick_img_00", false, true);
			EditUILabelText("Label_pick_00", null, "script_return_to_main");
			EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
		}

		// getFree is the number of seconds until the next free shuffle. It is turned into an
		// absolute time that Update counts down to.
		int iTickingTime = kResult.getFree.n;
        DateTime _rouletteTicking = DateTime.Now.AddSeconds(iTickingTime);
        CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime = _rouletteTicking;        
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = kResult.iCash.n;		        
		CSingleton<CClient>.Instance.GameUser.User_Info.Gold = kResult.iGold.n;		

        CSingleton<CGlobalUI>.Instance.SetMainUI(this);		
		
        InitLotteryBoardSlot();
        SetLotteryBoardSlot(1);
		SetLotteryBoardSlot(2);
		SetLotteryBoardSlot(3);
		
		// The shuffle plays only when a reset was asked for or the user data flags that the board
		// needs it. The flag is cleared once used, so it causes only one shuffle.
		if( m_bIsResetLottery == true || CSingleton<CClient>.Instance.GameUser.User_Info.m_bNeedUpdateRoulette == true)
		{
			StartLotteryBoardSlot();
			CSingleton<CClient>.Instance.GameUser.User_Info.m_bNeedUpdateRoulette = false;
		}
		else
		{
			StartCoroutine(SetLotteryBoardPanel(0.0f));
		}
		
		((UIGrid)GetUI("itempack1_grid")).repositionNow = true;
		((UIGrid)GetUI("itempack2_grid")).repositionNow = true;
		((UIGrid)GetUI("itempack3_grid")).repositionNow = true;
		
		// Each of the three cards gets its direct-buy price. Weapons, armour and skills take it
		// from the item price table by enhance values and level. Every other type, costumes and
		// pets included, takes it from the chapter's type-rate table, indexed by the card's type.
		for (int i = 0; i < 3; ++i)
		{
			switch (m_dicLotteryBoard[i].type)
			{
				case eContentType.weapon:
				case eContentType.armor:
				case eContentType.skill:
				{
					CItem kItem = m_dicLotteryBoard[i].itemInfo;
					if (kItem != null)
					{
						CItemPrice kItemPrice = kItemControl.GetItemPrice(kItem.ENHANCE_PLUS, kItem.ENHANCE, kItem.LEVEL);
						if (kItemPrice != null)
						{
							int index = 0;
							if( i == 0 ) index = SLOT_1_OBJECT_ID;
							if( i == 1 ) index = SLOT_2_OBJECT_ID;
							if( i == 2 ) index = SLOT_3_OBJECT_ID;

							EditUILabelText("txt_cost" + index, kItemPrice.GetLotteryCash(kItem.Part).ToString());
						}
					}
				}
				break;

				default:
				{
					CLotteryTypeRate[] kTypeRate = kItemControl.GetLotteryTypeRate(nPlayerChapter);
					if (kTypeRate != null)
					{
						int index = 0;
						if( i == 0 ) index = SLOT_1_OBJECT_ID;
						if( i == 1 ) index = SLOT_2_OBJECT_ID;
						if( i == 2 ) index = SLOT_3_OBJECT_ID;
						
						// Non-item cards take their cash price from the chapter's type-rate table,
						// indexed by the card's type.
						EditUILabelText("txt_cost" + index, kTypeRate[m_dicLotteryBoard[i].iType].m_iCost.ToString());
					}
				}
				break;
			}
		}
		
		// Taken cards are greyed out last, after all their captions have been set.
		DisablePickSlot();
    }

	/// <summary>
	/// Greys out every board card whose pick state is 1. It hides the card's price and stat
	/// captions, shows the disabled panel with the rewarded text, stops its option caption loop and
	/// unbinds its buy button. Board index 0, 1, 2 maps to UI id 201, 301, 401.
	/// </summary>
	void DisablePickSlot()
	{
		foreach( int index in m_dicLotteryBoard.Keys)
		{
			if( m_dicLotteryBoard[index].m_iPickState == 1)
			{
				int idx = 0;
				if( index == 0) 
				{
					idx = SLOT_1_OBJECT_ID;					
				}
				if( index == 1) 
				{
					idx = SLOT_2_OBJECT_ID;					
				}
				if( index == 2) 
				{
					idx = SLOT_3_OBJECT_ID;					
				}
				
				if (idx == SLOT_1_OBJECT_ID)
				{	
					m_bOptionEnabled0 = false;
				}
				
				if (idx == SLOT_2_OBJECT_ID)
				{		
					m_bOptionEnabled1 = false;
				}
				
				if (idx == SLOT_3_OBJECT_ID)
				{				
					m_bOptionEnabled2 = false;
				}
				
				ActiveUI("panel_cash" + idx, false, true);
				ActiveUI("panel_cash_count" + idx, false, true);
				ActiveUI("txt_item_Rarity" + idx, false, true);
				ActiveUI("image_grade" + idx, false, true);
				ActiveUI("txt_item_lv" + idx, false, true);
				ActiveUI("txt_item_g_num" + idx, false, true);
				ActiveUI("img_chapter_bg" + idx, false, true);
				ActiveUI("txt_item_g" + idx, false, true);
				ActiveUI("txt_item_stat" + idx, false, true);
				ActiveUI("txt_item_option" + idx, false, true);
				ActiveUI("Background-sel" + idx, false, true);
				ActiveUI("Background-in" + idx, false, true);
				ActiveUI("Panel_disable" + idx, true, true);
				EditUILabelText("txt_disable" + idx, CLocalization.Get("script_text_rewarded"));				
				// The button keeps this script as its target but with an empty function name, so a
				// tap does nothing.
				EditButtonLinkScript("Btt_inven" + idx, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_inven" + idx , string.Empty, UIButtonMessage.Trigger.OnClick);
			}
		}
	}

    /// <summary>
    /// Asks the server for a fresh board. The gold check blocks only while the free shuffle is not
    /// yet due: with a reset price of 500 and 300 gold, the reset is refused before the timer
    /// expires and allowed after it.
    /// </summary>
    void EH_btn_Reset_RewardCard()
    {
		ActiveUI("txt_reward_count", false, true);
		
        CUserInfo kUserInfo = CSingleton<CClient>.Instance.GameUser.User_Info;
        int nPlayerChapter = kUserInfo.GetPlayerChapter();
        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);

        if (kUserInfo.Gold < kPriceData.m_iGoldReset)
        {
            if (CSingleton<CClient>.Instance.GameUser.User_Info.m_dtNextRouletteTime.Ticks > DateTime.Now.Ticks)
            {
                OpenNeedGoldPopup();
                return;
            }
        }

        CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        CGlobalUI.E_REWARD_TYPE eRewardType = CSingleton<CGlobalUI>.Instance.RewardType;
        if (eRewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            // true asks the server to reset the board, and the flag makes the reply play the
            // shuffle.
            rkGameClient.SendC_GS_GET_LOTTERYBOARD(true);
            m_bIsResetLottery = true;
        }
        else if (eRewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            // Mission mode asks for another stage reward instead of resetting a board, and hides
            // the pick button until the reply arrives.
            ActiveUI("Btt_pick", false);
            m_dicLotteryBoardSlot1Temp.Clear();
            rkGameClient.SendC_GS_SELECT_REWARD(CSingleton<CClient>.Instance.GameMode.m_nStageID, 0, 0);
        }

		RemovePopupUI();
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Restores the pick button and its price. Here m_iGoldResult - m_iRemainCount is the number of
    /// picks already used, which is what the price grows with: 5 in total with 3 left gives 2 used
    /// and a price of m_iGoldValue + 2 x m_iGoldPlus.
    /// </summary>
    void EH_btn_Reset_GachaCard()
    {
		ActiveUI("txt_reward_count", false, true);
		
        int nPlayerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();
        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);
        int nRemainCount = kPriceData.m_iGoldResult - m_iRemainCount;
        int nGold = kPriceData.m_iGoldValue + kPriceData.m_iGoldPlus * nRemainCount;

        ActiveUI("price_pick_00", true, true);
        ActiveUI("price_pick_img_00", true, true);
        EditUILabelText("price_pick_00", (nGold == 0) ? CLocalization.Get("script_price_free") : nGold.ToString());
        EditUILabelText("Label_pick_00", null, "script_pick_it");
        EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
    }

    void EH_btn_RewardStart()
    {
        EH_btn_RewardStart_Start(); 
    }

    void EH_btn_GachaStart()
    {
        EH_btn_GachaStart_Start();
    }
	
	/// <summary>
	/// Sets what the pick button does next: another gacha pick while picks remain, or back to main
	/// when none remain. In mission mode it offers another reward while the stage has reward picks
	/// left, and otherwise leaves for the rank scene.
	/// </summary>
	void RewardOnemore()
	{
        int nPlayerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();
        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);

		if (m_bIsGachaPick)
		{
			if (m_iRemainCount > 0)
			{
				int nRemainCount = kPriceData.m_iGoldResult - m_iRemainCount;
				int nGold = kPriceData.m_iGoldValue + kPriceData.m_iGoldPlus * nRemainCount;

                ActiveUI("price_pick_00", true, true);
                ActiveUI("price_pick_img_00", true, true);
                EditUILabelText("price_pick_00", (nGold == 0) ? CLocalization.Get("script_price_free") : nGold.ToString());
				EditUILabelText("Label_pick_00", null, "script_pick_it");
				EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
                ActiveUI("price_pick_00", false, true);
                ActiveUI("price_pick_img_00", false, true);
				EditUILabelText("Label_pick_00", null, "script_return_to_main");
				EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
			}
		}
		else if (CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(m_iClearMapNumber) > 0)
		{
            ActiveUI("price_pick_00", false, true);
            ActiveUI("price_pick_img_00", false, true);
			EditUILabelText("Label_pick_00", null, "script_pick_it");
			EditButtonLinkFunction("Btt_pick", "EH_btn_Reset_RewardCard", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
            ActiveUI("price_pick_00", false, true);
            ActiveUI("price_pick_img_00", false, true);
            EditUILabelText("Label_pick_00", "Return to the inven");
			EditButtonLinkFunction("Btt_pick", "RewardFinish", UIButtonMessage.Trigger.OnClick);
		}
	}

    /// <summary>
    /// Mission results end in the rank scene, while GachaFinish below returns to the main scene.
    /// </summary>
    void RewardFinish()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_RANK, 0.0f));
    }

    void GachaFinish()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_MAIN, 0.0f));
    }

    /// <summary>
    /// Starts a gacha pick. It refuses when no picks remain or gold is short, and otherwise deducts
    /// the price locally so the labels update at once before sending the pick request with 0. The
    /// server's reply later overwrites gold with the server's own value.
    /// </summary>
    void EH_btn_GachaStart_Start()
    {
		RemovePopupUI();
		if (m_iRemainCount <= 0)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("뽑기 횟수가 부족합니다.", null, "RemovePopupUI", this);
            return;
        }        

        int nPlayerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();
        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);
        int nRemainCount = kPriceData.m_iGoldResult - m_iRemainCount;        
		int nGold = kPriceData.m_iGoldValue + kPriceData.m_iGoldPlus * nRemainCount;
				
		if (CSingleton<CClient>.Instance.GameUser.User_Info.Gold < nGold)
        {
            OpenNeedGoldPopup();
            return;
        }

		CSingleton<CClient>.Instance.GameUser.User_Info.Gold -= nGold;
		CSingleton<CGlobalUI>.Instance.SetMainUI(this);
		
		// Marks this as a roulette pick, so the reply starts the roulette rather than the purchase
		// flow.
		m_bIsGachaPick = true;

        CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        rkGameClient.SendC_GS_PICK_LOTTERY(0);
		RemovePopupUI();
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);		
		StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Starts the roulette sequence. It sets m_bFxSelect, hides the navigation buttons, clears the
    /// previous Boom icons and selection, and turns on the arrow and Boom tweens. It also unbinds
    /// the card buy buttons, so taps during the spin do nothing; the spin begins 0.5 s later.
    /// </summary>
    void EH_btn_RewardStart_Start()
    {
		RemovePopupUI();
        m_bFxSelect = true;
        ActiveUI("Btt_pick", false, true);
        ActiveUI("Btt_GoBack", false, true);
        ActiveUI("Btt_reset_now_00", false, true);
        ActiveUI("Pick_stage", true, true);
        ActiveUI("itempack_back00", false, true);
        ActiveUI("pick_slot_set_00", false, true);
		SetActiveListBoomIcon( false );
		
        SetActiveListSelect(false);
        SetTweenerEnableListArrow(true);
        SetTweenerEnableListBoom(true);

        EditButtonLinkScript("Btt_inven" + SLOT_1_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_1_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_inven" + SLOT_2_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_2_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_inven" + SLOT_3_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_3_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);

        // Step 1. 룰렛 및 신규 보상 아이템 연출
        StartCoroutine(StartRoulette(0.5f));
    }
	
    /// <summary>
    /// Returns the board to idle after a result. It animates the currency button for the bonus and
    /// for a newly won currency card, rebinds the buy buttons, restores navigation and hides the
    /// roulette graphics. It then sets the pick button and greys out the taken cards.
    /// </summary>
    void RewardStart_Finished()
    {
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);

        if (m_SelectedValue > 0)
        {
            if (m_eSelected == eContentType.gold)
            {
                SetTweenerEnable("Btt_gold_set", true);
            }
            else if (m_eSelected == eContentType.cash)
            {
                SetTweenerEnable("Btt_cash_set", true);
            }
            else if (m_eSelected == eContentType.life)
            {
                SetTweenerEnable("Btt_life_set", true);
            }
        }
		
		// Only a card that was untaken before this pick counts as a new win for the currency
		// animation.
		int CardSelected = 0;
		if( m_sSelectCard == 0 )
			CardSelected = m_iPrevPickState0;
		if( m_sSelectCard == 1 )
			CardSelected = m_iPrevPickState1;
		if( m_sSelectCard == 2 )
			CardSelected = m_iPrevPickState2;

		if( m_sSelectCard >= 0 && m_sSelectCard < m_dicLotteryBoard.Count && CardSelected == 0)
		{
			CLotteryItem item = m_dicLotteryBoard[m_sSelectCard];
			if (item.type == eContentType.gold)
			{
				SetTweenerEnable("Btt_gold_set", true);
			}
			else if (item.type == eContentType.cash)
			{
				SetTweenerEnable("Btt_cash_set", true);
			}
			else if (item.type == eContentType.life)
			{
				SetTweenerEnable("Btt_life_set", true);
			}
		}

		EditButtonLinkScript("Btt_inven" + SLOT_1_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + SLOT_1_OBJECT_ID, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_inven" + SLOT_1_OBJECT_ID, SLOT_1_OBJECT_ID, UIButtonMessage.Trigger.OnClick);
		
        EditButtonLinkScript("Btt_inven" + SLOT_2_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_2_OBJECT_ID, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
        SetUIData("Btt_inven" + SLOT_1_OBJECT_ID, SLOT_1_OBJECT_ID, UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_inven" + SLOT_3_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_3_OBJECT_ID, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
        SetUIData("Btt_inven" + SLOT_1_OBJECT_ID, SLOT_1_OBJECT_ID, UIButtonMessage.Trigger.OnClick);

        SetUIButtonEnabled("Btt_pick", true);		
        
        ActiveUI("itempack00", false, true);
        ActiveUI("Btt_pick", true, true);
        ActiveUI("Btt_GoBack", true, true);
        ActiveUI("Btt_reset_now_00", true, true);
		
		// The reset button's collider is switched back on explicitly here, as it is in
		// SetLotteryBoardPanel.
		Component reset_Btn = GetUI("Btt_reset_now_00");
		reset_Btn.gameObject.GetComponent<BoxCollider>().enabled = true;
		
        ActiveUI("Pick_stage", true, true);
        ActiveUI("itempack_back00", false, true);
        ActiveUI("pick_slot_set_00", false, true);
        SetActiveListArrow(false);
        SetActiveListSelect(false);
        SetActiveListBoom(false);
		SetActiveListBoomIcon(false);
        SetTweenerEnableListArrow(false);
        SetTweenerEnableListBoom(false);
        ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, false, true);
        ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, false, true);
        ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, false, true);
		
		RewardOnemore();
        DisablePickSlot();
    }
	
    /// <summary>
    /// Opens the confirm popup for buying a board card outright. The button's data is the card's UI
    /// id (201, 301 or 401). The popup copies the card's name, sprites and captions, choosing which
    /// fields to show by whether the card is currency, a costume or pet, a weapon or armour, or
    /// another item.
    /// </summary>
    void EH_btn_ImmediatelyBuy(object sender)
    {
		RemovePopupUI();
        if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }
		
        int IDX = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
        int ITEM_COST = 0;
        string temp = GetUILabelText("txt_cost" + IDX);
		// The price is parsed from the card's cost label, which ProcessGS_C_GET_LOTTERYBOARD
		// filled. int.Parse throws if the label is not a whole number, for example when it is
		// empty.
		ITEM_COST = int.Parse(temp);
		if (CSingleton<CClient>.Instance.GameUser.User_Info.Cash < ITEM_COST)
        {
            OpenNeedCashPopup();
            return;
        }

        // UI id to board index: 201 gives 0, 301 gives 1 and 401 gives 2; any other value stays at
        // 0.
        int idx = 0;
        if (IDX == SLOT_1_OBJECT_ID)
        {
            idx = 0;
        }
        if (IDX == SLOT_2_OBJECT_ID)
        {
            idx = 1;
        }
        if (IDX == SLOT_3_OBJECT_ID)
        {
            idx = 2;
        }

        // The popup's elements are addressed as their prefab names plus this suffix, matching the
        // suffix passed to AddDynamicUI.
        string prefix = "_buypopup";
        GameObject popup_buy_equip_itemPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));
        AddDynamicUI(popup_buy_equip_itemPrefab.transform, "Anchor", prefix);
        AddPopupUI("popup_buy_equip_item_Panel(Clone)" + prefix);

		EditUILabelText("popup_txt_message" + prefix, null, "script_const_immediately_buy_txt");

        EditUILabelText("popup_item_name" + prefix, GetUILabelText("txt_item_title" + IDX));
        EditUILabelText("popup_txt_cost_num" + prefix, temp);
		ActiveUI("txt_item_name_set" + prefix, false, true);
        EditUISprite("popup_item" + prefix, GetUISpriteName("image_item" + IDX));
        EditUISprite("popup_image_gold" + prefix, "image_odin_S");

        EditUISprite("popup_item_rune" + prefix, GetUISpriteName("image_rune" + IDX));
        CLotteryItem item = m_dicLotteryBoard[idx];
        // Currency cards carry no item. The popup hides the rune and rarity parts and names the
        // card by its amount label plus the currency name, for example "+350" followed by the gold
        // text.
        if( item.itemInfo == null)
		{
			string text = string.Empty;
			
			ActiveUI( "popup_rune_circle" + prefix, false, true );
			ActiveUI( "popup_rarity_num" + prefix, false, true );
			ActiveUI( "popup_item_rune" + prefix, false, true );
			ActiveUI( "popup_txt_cost" + prefix, false, true);
			switch( item.type )
			{
				case eContentType.life:
				text = CLocalization.Get("script_const_life");
				break;

				case eContentType.gold:
				text = CLocalization.Get("script_const_gold");
				break;

				case eContentType.cash:
				text = CLocalization.Get("script_const_odin");
				break;
			}

            EditUILabelText("popup_item_name" + prefix, GetUILabelText("txt_cost_count" + IDX) + " " + text);			
			ActiveUI("txt_item_stat_set" + prefix, false, true);
		}
		else
		{
			ActiveUI("txt_item_stat_set" + prefix, true, true);
			ActiveUI("popup_txt_message" + prefix, false, true);
			switch (item.itemInfo.Part)
			{
				case CItemInfo.e_Part.costume_weapon: // 코스튬 무기
				case CItemInfo.e_Part.costume_armor: // 코스튬 방어구
				case CItemInfo.e_Part.pet:
				ActiveUI( "popup_rune_circle" + prefix, false, true );
				ActiveUI( "popup_item_rune" + prefix, false, true );

				ActiveUI("popup_txt_item_g" + prefix, false, true);
				ActiveUI("popup_txt_item_g_num" + prefix, false, true);
				ActiveUI("popup_txt_item_Rarity" + prefix, false, true);
				ActiveUI("popup_rarity_num" + prefix, false, true);
				ActiveUI("popup_img_chapter_bg" + prefix, false, true);

				EditUILabelText("popup_txt_item_stat" + prefix, GetUILabelText("txt_item_stat" + IDX) );
				ActiveUI("popup_txt_item_option" + prefix, GetActiveUI("txt_item_option" + IDX), true );
				EditUILabelText("popup_txt_item_option" + prefix, GetUILabelText("txt_item_option" + IDX) );
				
				break;

				case CItemInfo.e_Part.weapon: // 무기
				case CItemInfo.e_Part.armor: // 방어구
				ActiveUI( "popup_rune_circle" + prefix, false, true );
				ActiveUI( "popup_item_rune" + prefix, false, true );

				ActiveUI("popup_txt_item_g" + prefix, false, true);
				ActiveUI("popup_txt_item_Rarity" + prefix, false, true);
				
				UISprite uiSprite = (UISprite)GetUI("popup_rarity_num" + prefix);
				uiSprite.spriteName = GetUISpriteName("image_grade" + IDX);
                uiSprite.type = UISprite.Type.Simple;
                uiSprite.MakePixelPerfect();

				EditUILabelText("popup_txt_item_g_num" + prefix, GetUILabelText("txt_item_g_num" + IDX) );

				EditUILabelText("popup_txt_item_stat" + prefix, GetUILabelText("txt_item_stat" + IDX) );
				EditUILabelText("popup_txt_item_option" + prefix, GetUILabelText("txt_item_option" + IDX) );
				break;

				default:
				ActiveUI( "popup_rune_circle" + prefix, true, true );
				ActiveUI( "popup_item_rune" + prefix, true, true );

				ActiveUI("popup_txt_item_g" + prefix, false, true);
				ActiveUI("popup_txt_item_Rarity" + prefix, false, true);
				
				UISprite uiSpriteGrade = (UISprite)GetUI("popup_rarity_num" + prefix);
				uiSpriteGrade.spriteName = GetUISpriteName("image_grade" + IDX);
                uiSpriteGrade.type = UISprite.Type.Simple;
                uiSpriteGrade.MakePixelPerfect();

				EditUILabelText("popup_txt_item_g_num" + prefix, GetUILabelText("txt_item_g_num" + IDX) );

				EditUILabelText("popup_txt_item_stat" + prefix,  GetUILabelText("txt_item_stat" + IDX) );
				EditUILabelText("popup_txt_item_option" + prefix, GetUILabelText("txt_item_option" + IDX) );
				break;
			}
		}

        EditButtonLinkFunction("Btt_shop_buy_item" + prefix, "EH_btn_ImmediatelyBuy_Send", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_shop_buy_item" + prefix, this, UIButtonMessage.Trigger.OnClick);
        // The confirm button passes the card's UI id on to EH_btn_ImmediatelyBuy_Send.
        SetUIData("Btt_shop_buy_item" + prefix, IDX, UIButtonMessage.Trigger.OnClick);

        EditButtonLinkFunction("Btt_close" + prefix, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_close" + prefix, this, UIButtonMessage.Trigger.OnClick);

        UISprite uiSprite0 = (UISprite)GetUI("popup_item" + prefix);
        uiSprite0.type = UISprite.Type.Simple;
        uiSprite0.MakePixelPerfect();
		
        UISprite uiSprite1 = (UISprite)GetUI("popup_item_rune" + prefix);
        uiSprite1.type = UISprite.Type.Simple;
        uiSprite1.MakePixelPerfect();
    }
	
    /// <summary>
    /// Sends the direct purchase. The UI id becomes a card number from 1 (201 gives 1, 301 gives 2,
    /// 401 gives 3), which the pick request sends where a roulette pick sends 0. m_bIsGachaPick is
    /// cleared so the reply runs the purchase flow.
    /// </summary>
    void EH_btn_ImmediatelyBuy_Send(object sender)
    {
        if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }
		
        int IDX = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
        if (IDX == SLOT_1_OBJECT_ID)
        {
            IDX = 1;
        }
        if (IDX == SLOT_2_OBJECT_ID)
        {
            IDX = 2;
        }
        if (IDX == SLOT_3_OBJECT_ID)
        {
            IDX = 3;
        }

        RemovePopupUI();

		m_bIsGachaPick = false;
        CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        rkGameClient.SendC_GS_PICK_LOTTERY(IDX);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Fills one reel card, creating it in the grid the first time its id is used and reusing it
    /// afterwards. Optional parts are hidden first. Currency cards then get an amount label and a
    /// tiered icon, and item cards get their sprite, stat line, grade and option.
    /// </summary>
    void CardSetting(CLotteryItem kLotteryItem, int nIndex, string grid)
    {
        // 카드 생성
        GameObject my_CardPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
        GameObject mycard = null;

		if( GetUI("inven_armor(Clone)"+ nIndex ) == null )
		{
			mycard = Instantiate(my_CardPrefab) as GameObject;			
			AddDynamicUI(mycard.transform, grid, nIndex.ToString());
			ActiveUI("inven_armor(Clone)"+ nIndex, true, true);
		}
		
        // The card's button carries its own id, so EH_btn_ImmediatelyBuy knows which card was
        // tapped.
        EditButtonLinkScript("Btt_inven" + nIndex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + nIndex, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
        SetUIData("Btt_inven" + nIndex, nIndex, UIButtonMessage.Trigger.OnClick);
		
		CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        CGlobalUI.E_REWARD_TYPE eRewardType = CSingleton<CGlobalUI>.Instance.RewardType;
        if (eRewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            ActiveUI("panel_cash" + nIndex, false, true);			
        }
        
        ActiveUI("slot_check" + nIndex, false, true);		
        ActiveUI("select_box" + nIndex, false, true);
        ActiveUI("effect_new" + nIndex, false, true);
        ActiveUI("txt_box" + nIndex, false, true);
        ActiveUI("txt_equip" + nIndex, false, true);
        ActiveUI("image_rune" + nIndex, false, true);
        ActiveUI("rune_circle" + nIndex, false, true);
        ActiveUI("Background-sel" + nIndex, false, true);
        ActiveUI("Panel_disable" + nIndex, false, true);
        ActiveUI("txt_item_option" + nIndex, false, true);
        ActiveUI("panel_cash_count" + nIndex, false, true);
        ActiveUI("txt_buy" + nIndex, false, true);

		// The option-loop flag is cleared here and set again further down only for items that show
		// an option.
		if (nIndex == SLOT_1_OBJECT_ID)
		{		
			m_bOptionEnabled0 = false;
		}

		if (nIndex == SLOT_2_OBJECT_ID)
		{		
			m_bOptionEnabled1 = false;
		}

		if (nIndex == SLOT_3_OBJECT_ID)
		{		
			m_bOptionEnabled2 = false;
		}

        switch (kLotteryItem.type)
        {
            case eContentType.life:
                ActiveUI("panel_cash_count" + nIndex, true, true);

                EditUILabelText("txt_item_stat" + nIndex, string.Empty);
                EditUILabelText("txt_cost_count" + nIndex, "+" + kLotteryItem.nonItemValue.ToString());
                EditUISprite("cost_image_count" + nIndex, "image_arrow_s");
                ActiveUI("image_grade" + nIndex, false, true);
                ActiveUI("txt_item_Rarity" + nIndex, false, true);
                ActiveUI("txt_item_g_num" + nIndex, false, true);
                ActiveUI("img_chapter_bg" + nIndex, false, true);
                ActiveUI("txt_item_g" + nIndex, false, true);
                ActiveUI("txt_item_lv" + nIndex, false, true);
                ActiveUI("txt_item_name_set" + nIndex, false, false);
                ActiveUI("txt_item_title" + nIndex, false, false);
                ActiveUI("item_rare" + nIndex, false, true);

                // Life icon tiers by amount: above 17, above 14, above 9, above 4, otherwise the
                // smallest; 12 lives picks arrow_004.
                if (kLotteryItem.nonItemValue > 17)
                {                    
                    EditUISprite("image_item" + nIndex, "arrow_006"); //새로 찍은화살(인벤에서 사용하지 않는 것)
                }
				else if (kLotteryItem.nonItemValue > 14)
				{
					EditUISprite("image_item" + nIndex, "arrow_005"); //새로 찍은화살(인벤에서 사용하지 않는 것)
				}
                else if (kLotteryItem.nonItemValue > 9)
                {
					EditUISprite("image_item" + nIndex, "arrow_004"); //새로 찍은화살(인벤에서 사용하지 않는 것)
                }
                else if (kLotteryItem.nonItemValue > 4)
                {
					EditUISprite("image_item" + nIndex, "arrow_003"); //새로 찍은화살(인벤에서 사용하지 않는 것)
                }
                else
                {
					EditUISprite("image_item" + nIndex, "arrow_002"); //새로 찍은화살(인벤에서 사용하지 않는 것)
                }
                // Currency icons are moved 20 units down from where the card's icon sits.
                Vector3 pos = GetLocalPosition("image_item" + nIndex);
                pos.y -= 20;
                SetLocalPosition("image_item" + nIndex, pos);
                break;

            case eContentType.gold:
                ActiveUI("panel_cash_count" + nIndex, true, true);

                EditUILabelText("txt_item_stat" + nIndex, string.Empty);
                EditUILabelText("txt_cost_count" + nIndex, "+" + kLotteryItem.nonItemValue.ToString());
                EditUISprite("cost_image_count" + nIndex, "image_gold_s");
                ActiveUI("image_grade" + nIndex, false, true);
                ActiveUI("txt_item_Rarity" + nIndex, false, true);
                ActiveUI("txt_item_g_num" + nIndex, false, true);
                ActiveUI("img_chapter_bg" + nIndex, false, true);
                ActiveUI("txt_item_g" + nIndex, false, true);
                ActiveUI("txt_item_lv" + nIndex, false, true);
                ActiveUI("txt_item_name_set" + nIndex, false, false);
                ActiveUI("txt_item_title" + nIndex, false, false);
                ActiveUI("item_rare" + nIndex, false, true);

                // Gold tiers: above 1000, above 500, above 200, above 100, otherwise the smallest;
                // 350 gold picks gold_004.
                if (kLotteryItem.nonItemValue > 1000)
                {
					EditUISprite("image_item" + nIndex, "gold_006"); //새로 찍은금(인벤에서 사용하지 않는 것)
                }
                else if (kLotteryItem.nonItemValue > 500)
                {
					EditUISprite("image_item" + nIndex, "gold_005"); //새로 찍은금(인벤에서 사용하지 않는 것)
                }
                else if (kLotteryItem.nonItemValue > 200)
                {
					EditUISprite("image_item" + nIndex, "gold_004"); //새로 찍은금(인벤에서 사용하지 않는 것)
                }
                else if (kLotteryItem.nonItemValue > 100)
                {                    
					EditUISprite("image_item" + nIndex, "gold_003"); //새로 찍은금(인벤에서 사용하지 않는 것)
                }
                else
                {                    
					EditUISprite("image_item" + nIndex, "gold_002"); //새로 찍은금(인벤에서 사용하지 않는 것)
                }
                Vector3 pos2 = GetLocalPosition("image_item" + nIndex);
                pos2.y -= 20;
                SetLocalPosition("image_item" + nIndex, pos2);
                break;

            case eContentType.cash:
                ActiveUI("panel_cash_count" + nIndex, true, true);

                EditUILabelText("txt_item_stat" + nIndex, string.Empty);
                EditUILabelText("txt_cost_count" + nIndex, "+" + kLotteryItem.nonItemValue.ToString());
                EditUISprite("cost_image_count" + nIndex, "image_odin_S");
                ActiveUI("image_grade" + nIndex, false, true);
                ActiveUI("txt_item_Rarity" + nIndex, false, true);
                ActiveUI("txt_item_g_num" + nIndex, false, true);
                ActiveUI("img_chapter_bg" + nIndex, false, true);
                ActiveUI("txt_item_g" + nIndex, false, true);
                ActiveUI("txt_item_lv" + nIndex, false, true);
                ActiveUI("txt_item_name_set" + nIndex, false, false);
                ActiveUI("txt_item_title" + nIndex, false, false);
                ActiveUI("item_rare" + nIndex, false, true);

                // Cash tiers: above 70, above 50, above 30, above 10, otherwise the smallest; 60
                // picks odin_005.
                if (kLotteryItem.nonItemValue > 70)
                {                    
					EditUISprite("image_item" + nIndex, "odin_006"); //새로 찍은오딘(인벤에서 사용하지 않는 이미지)
                }
				else if (kLotteryItem.nonItemValue > 50)
				{
					EditUISprite("image_item" + nIndex, "odin_005"); //새로 찍은오딘(인벤에서 사용하지 않는 이미지)
				}
                else if (kLotteryItem.nonItemValue > 30)
                {
					EditUISprite("image_item" + nIndex, "odin_004"); //새로 찍은오딘(인벤에서 사용하지 않는 이미지)
                }
                else if (kLotteryItem.nonItemValue > 10)
                {
					EditUISprite("image_item" + nIndex, "odin_003"); //새로 찍은오딘(인벤에서 사용하지 않는 이미지)
                }
                else
                {
					EditUISprite("image_item" + nIndex, "odin_002"); //새로 찍은오딘(인벤에서 사용하지 않는 이미지)
                }

                Vector3 pos3 = GetLocalPosition("image_item" + nIndex);
                pos3.y -= 20;
                SetLocalPosition("image_item" + nIndex, pos3);
                break;

			// Any other type is an item card, so itemInfo must be set for it.
			default:
           
				EditUISprite("image_item" + nIndex, kLotteryItem.itemInfo.Info.resName);
				switch (kLotteryItem.itemInfo.Part)
				{				
					case CItemInfo.e_Part.weapon:
					{
						EditUILabelText("txt_item_stat" + nIndex, CLocalization.Get("script_const_attack") + " +" + InsertComma(kLotteryItem.itemInfo.Attack().ToString()));
					}
					break;

					case CItemInfo.e_Part.armor: // 방어구
					{
						EditUILabelText("txt_item_stat" + nIndex, CLocalization.Get("script_const_shield") + " +" + InsertComma(kLotteryItem.itemInfo.Deffence().ToString()));
					}
					break;

					case CItemInfo.e_Part.accessory:
					{
						EditUILabelText("txt_item_stat" + nIndex, string.Empty);
					}
					break;
					case CItemInfo.e_Part.necklace:
					case CItemInfo.e_Part.ring:
					case CItemInfo.e_Part.earring:
					{
						ActiveUI("image_rune" + nIndex, true, true);
						ActiveUI("rune_circle" + nIndex, true, true);
						switch (kLotteryItem.itemInfo.Part)
						{		
							case CItemInfo.e_Part.necklace:
                            // The jewellery sprite name is built from a shop-type letter (S for
                            // the odin shop type, A otherwise) and the characters of resName from
                            // position 10 on. resName itself becomes the rune image.
                            string TempNS;
                            if (kLotteryItem.itemInfo.Info.shopType == CItemInfo.e_ShopType.odin)
                                TempNS = "S";
                            else
                                TempNS = "A";
							EditUISprite("image_item" + nIndex, "amulet_" + TempNS + "_0" + kLotteryItem.itemInfo.Info.resName.Substring(10));
							ActiveUI("image_rune" + nIndex, true, true);
							EditUISprite("image_rune" + nIndex, kLotteryItem.itemInfo.Info.resName);
							break;

							case CItemInfo.e_Part.ring:
                            string TempRS;
                            if(kLotteryItem.itemInfo.Info.shopType == CItemInfo.e_ShopType.odin)
                                TempRS = "S";
                            else
                                TempRS = "A";
							EditUISprite("image_item" + nIndex, "ring_"+ TempRS + "_0" + kLotteryItem.itemInfo.Info.resName.Substring(10));
							ActiveUI("image_rune" + nIndex, true, true);
							EditUISprite("image_rune" + nIndex, kLotteryItem.itemInfo.Info.resName);
							break;

							case CItemInfo.e_Part.earring:
                            string TempES;
                            if (kLotteryItem.itemInfo.Info.shopType == CItemInfo.e_ShopType.odin)
                                TempES = "S";
                            else
                                TempES = "A";
							EditUISprite("image_item" + nIndex, "earring_" + TempES + "_0" + kLotteryItem.itemInfo.Info.resName.Substring(10));
							ActiveUI("image_rune" + nIndex, true, true);
							EditUISprite("image_rune" + nIndex, kLotteryItem.itemInfo.Info.resName);
							break;
						}

						EditUILabelText("item_slot_stat0" + nIndex, string.Empty);
						EditUILabelText("txt_item_stat" + nIndex, CLocalization.Get("script_const_player_skill_attack_add") + " +" + InsertComma(kLotteryItem.itemInfo.RuneStat().ToString()));
					}
					break;
				}

				EditUILabelText("txt_item_title" + nIndex, null, kLotteryItem.itemInfo.Name);
				// The grade sprite is taken from the rarity colour table at index ENHANCE_PLUS, so
				// that value has to lie within the table.
				EditUISprite("image_grade" + nIndex, CDefine.STR_RARITY_COLOR[kLotteryItem.itemInfo.ENHANCE_PLUS]);
				((UISprite)GetUI("image_grade" + nIndex)).MakePixelPerfect();
				ActiveUI("txt_item_Rarity" + nIndex, false, true);
				EditUILabelText("txt_item_g_num" + nIndex, kLotteryItem.itemInfo.ENHANCE.ToString());
				// The title is set twice; this later call, with Info.name, decides what is shown.
				EditUILabelText("txt_item_title" + nIndex, null, kLotteryItem.itemInfo.Info.name);
				ActiveUI("txt_item_lv" + nIndex, false, true);
				ActiveUI("txt_item_name_set" + nIndex, false, false);

				if (kLotteryItem.itemInfo.OPTION.Count > 0)
				{
					string sTemp = string.Empty;
					// Aim speed, critical rate and damage reduction options are shown with a
					// percent sign.
					if (kLotteryItem.itemInfo.OPTION[0].eOption == eItemOption.aim_speed || kLotteryItem.itemInfo.OPTION[0].eOption == eItemOption.critical_rate || kLotteryItem.itemInfo.OPTION[0].eOption == eItemOption.damage_down)
					{
						sTemp = " %";
					}
					EditUILabelText("txt_item_option" + nIndex, GetOptionStringKey(kLotteryItem.itemInfo) + " + " + kLotteryItem.itemInfo.OPTION[0].fValue.ToString() + sTemp);
					if (kLotteryItem.itemInfo.Part != CItemInfo.e_Part.costume_armor && kLotteryItem.itemInfo.Part != CItemInfo.e_Part.costume_weapon && kLotteryItem.itemInfo.Part != CItemInfo.e_Part.pet)
                    {
						if (nIndex == SLOT_1_OBJECT_ID)
						{		
							m_bOptionEnabled0 = true;
						}

						if (nIndex == SLOT_2_OBJECT_ID)
						{		
							m_bOptionEnabled1 = true;
						}

						if (nIndex == SLOT_3_OBJECT_ID)
						{		
							m_bOptionEnabled2 = true;
						}
					}
				}
				else
				{
					ActiveUI("txt_item_option" + nIndex, false, true);
				}
				//코스튬은 grade, 단계 숨김
				if (kLotteryItem.itemInfo.Part == CItemInfo.e_Part.costume_armor || kLotteryItem.itemInfo.Part == CItemInfo.e_Part.costume_weapon ||
                    kLotteryItem.itemInfo.Part == CItemInfo.e_Part.pet)
				{
					// Costumes and pets hide their grade and step parts and show "Costume" or
					// "Pet" as their stat line, with the option shown when they have one.
					ActiveUI("txt_item_g_num" + nIndex, false, true);
					ActiveUI("img_chapter_bg" + nIndex, false, true);
					ActiveUI("txt_item_g" + nIndex, false, true);
					ActiveUI("txt_item_Rarity" + nIndex, false, true);
					ActiveUI("image_grade" + nIndex, false, true);
					
					ActiveUI("txt_item_lv" + nIndex, false, true);
					ActiveUI("txt_item_stat" + nIndex, true, true);
                    EditUILabelText("txt_item_stat" + nIndex, "Costume");
                    if (kLotteryItem.itemInfo.Part == CItemInfo.e_Part.pet)
                    {
                        EditUILabelText("txt_item_stat" + nIndex, "Pet");
                    }
					if (kLotteryItem.itemInfo.OPTION.Count > 0)
					{
						ActiveUI("txt_item_option" + nIndex, true, true);
					}		
				}	
				ActiveUI("item_rare" + nIndex, false, true);
				SetUISpriteColor("Background" + nIndex, GetOriginalUIColor("Background" + nIndex));

				CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
				// A card is marked rare, with a gold background, when its first option falls in
				// the top fifth of that option's range. The range comes from the lottery option
				// table for the item's enhance step, the card type and that option.
				if (kLotteryItem.itemInfo.OPTION.Count > 0)
				{
					float fOptionValue =  kLotteryItem.itemInfo.OPTION[0].fValue;
					CLotteryOption lotteryOption = kItemControl.GetLotteryOption(kLotteryItem.itemInfo.ENHANCE, kLotteryItem.iType, (int)kLotteryItem.itemInfo.OPTION[0].eOption);
					// per places the option value within its range: with a minimum of 10, a
					// maximum of 20 and a value of 19 it is 90, which is above 80, so the card is
					// rare. The numerator is a float, so the division is done in float.
					float per = ((kLotteryItem.itemInfo.OPTION[0].fValue - lotteryOption.m_iMinOption) / (lotteryOption.m_iMaxOption - lotteryOption.m_iMinOption) * 100);

					if (per > 80)
					{
						ActiveUI("item_rare" + nIndex, true, true);
						SetUISpriteColor("Background" + nIndex, new Color(255f / 255f, 174f / 255f, 0f / 255f, 255f / 255f));
					}
				}
				break;
		}

        // Both sprites are reset to simple type at native pixel size after their sprite names
        // change.
        UISprite uiSprite0 = (UISprite)GetUI("image_item" + nIndex);
        UISprite uiSprite1 = (UISprite)GetUI("image_rune" + nIndex);

        uiSprite0.type = UISprite.Type.Simple;
        uiSprite0.MakePixelPerfect();

        uiSprite1.type = UISprite.Type.Simple;
        uiSprite1.MakePixelPerfect();
    }

    /// <summary>
    /// Opens the result popup for a rare direct purchase. It copies the chosen card into the popup
    /// and plays the success effect, muted when effects are off. It takes a screenshot for sharing
    /// after 2.4 s and offers the share and continue buttons at 2.8 s.
    /// </summary>
    void ShowSharePopup()
    {
        GameObject my_PopupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
        string myTag = "Winning";
        AddDynamicUI(my_PopupPrefab.transform, "Anchor", myTag);
        AddPopupUI(my_PopupPrefab.transform.name);
        EditButtonLinkScript("Btt_close" + myTag, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_close" + myTag, string.Empty, UIButtonMessage.Trigger.OnClick);

        COptionControl l_pkOptionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
        // With effects switched off, the popup's effect sounds are muted rather than removed, so
        // the visual effect still plays.
        if (l_pkOptionControl.EFx == COptionControl.E_FX.FX_OFF)
        {
            Component kComponent = GetUI("Fx_card_select" + myTag);
            if (kComponent != null)
            {
                Component[] sounds = kComponent.transform.GetComponentsInChildren(typeof(AudioSource), true);
                if (sounds.Length > 0)
                {
                    for (int i = 0; i < sounds.Length; ++i)
                    {
                        AudioSource my_Sound = (AudioSource)sounds[i];
                        my_Sound.mute = true;
                    }
                }
            }
        }
        ActiveUI("Fx_card_select" + myTag, true);
        PlaySound("fx_gamble_success");
        ActiveUI("Fx_success_set" + myTag, true);
        ActiveUI("Fx_fail_set" + myTag, false);
        ActiveUI("Btt_popup_set_ok_no_ok" + myTag, false);
        ActiveUI("Btt_popup_set_ok_no_no" + myTag, false);
        ActiveUI("Btt_GoBack_result" + myTag, false );
		ActiveUI("popup_image_gold" + myTag, false );
		
        SetColor("Background" + myTag, new Color(0f / 255f, 0f / 255f, 0f / 255f, 0.5f), false);
        int idx = 0;
        if (0 == m_sSelectCard)
        {
           idx = SLOT_1_OBJECT_ID;
        }
        else if (1 == m_sSelectCard)
        {
            idx = SLOT_2_OBJECT_ID;
        }
        else if (2 == m_sSelectCard)
        {
            idx = SLOT_3_OBJECT_ID;
        }
        Component inven_armor = GetUI("inven_armor(Clone)" + idx.ToString());
        // A copy of the live reel card is shown in the popup, and the copy's buy button is unbound
        // so it cannot start another purchase.
        GameObject cardItem = GameObject.Instantiate(inven_armor.gameObject) as GameObject;
        AddDynamicUI(cardItem.transform, "Item_panel" + myTag, myTag);
        ActiveUI("panel_cash" + idx.ToString() + myTag, false, false);		
		
        EditButtonLinkScript("Btt_inven" + idx.ToString() + myTag, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + idx.ToString() + myTag, string.Empty, UIButtonMessage.Trigger.OnClick);
		StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshotDelay(2.4f, null, true));
        StartCoroutine(RemoveShareEffect(2.8f, myTag));
    }

    /// <summary>
    /// After the delay, hides the effect sets and offers either sharing, with the share reward
    /// amount shown, or continuing.
    /// </summary>
    private IEnumerator RemoveShareEffect(float time, string myStr)
    {
        yield return new WaitForSeconds(time);
        ActiveUI("Fx_success_set" + myStr, false, true);
        ActiveUI("Fx_fail_set" + myStr, false, true);
        ActiveUI("Btt_popup_share_reward" + myStr, true, true);
        EditButtonLinkFunction("Btt_popup_share_reward" + myStr, "EH_btn_ShareImage_Facebook", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_popup_share_reward" + myStr, this, UIButtonMessage.Trigger.OnClick);

        CUnitControl l_kUnitControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
        EditUILabelText("popup_txt_cost_num_share", "x" + l_kUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LOTTERY));
        SetUIData("Btt_popup_share_reward" + myStr, 3, UIButtonMessage.Trigger.OnClick);

        ActiveUI("Btt_popup_share_continue" + myStr, true, true);
        EditButtonLinkFunction("Btt_popup_share_continue" + myStr, "HideShareUI", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_popup_share_continue" + myStr, this, UIButtonMessage.Trigger.OnClick);
    }

    //share popup off
    private void HideShareUI()
    {
        // Closes the share choice. Mission results and roulette picks fall back to the result
        // popup's buttons. A direct purchase closes the popup, shows the purchase message and
        // greys out the card that was bought.
        string myStr = "Winning";
        ActiveUI("Btt_popup_share_continue" + myStr, false);
        ActiveUI("Btt_popup_share_reward" + myStr, false);

        switch (CSingleton<CGlobalUI>.Instance.RewardType)
        {
			case CGlobalUI.E_REWARD_TYPE.REWARD_MISSION: // 미션 보상
			RemoveResultPopup();
			break;

			case CGlobalUI.E_REWARD_TYPE.REWARD_GACHA: // 뽑기 보상
			if( m_bIsGachaPick == false )
			{
				RemovePopupUI();
				ShowImmediatelyBuyItem();
				DisablePickSlot(); // 이미 구매한 것은 이벤트 정지		
			}
			else
			{
				RemoveResultPopup();
			}
			break;
        }
		
		CSoomlaManager.Instance.ScreenshotDestroy();
    }

    /// <summary>
    /// Runs when the share reward reply arrives: it confirms the share popup and then closes the
    /// share choice.
    /// </summary>
    public override void onProcessGS_C_SHARE_REWARD()
    {
        EH_btn_popup_set_ok_OK();
        //share popup off
        HideShareUI();
    }

    //즉시 구매 가능 메시지 출력
    private void ShowImmediatelyBuyItem()
    {
        // Shows the purchase message with %1 replaced by the card's currency or item name. Nothing
        // is shown when m_sSelectCard is not a board key, such as a negative value.
        CLotteryItem lotteryItem = null;
		if( m_dicLotteryBoard.ContainsKey(m_sSelectCard) ) 
		{
			lotteryItem = m_dicLotteryBoard[m_sSelectCard];
		}
		string typeText = null;

        if (lotteryItem != null)
        {
            switch (lotteryItem.type)
            {
                case eContentType.life:
                    typeText = CLocalization.Get("script_const_life");
                    break;
                case eContentType.gold:
                    typeText = CLocalization.Get("script_const_gold");
                    break;
                case eContentType.cash:
                    typeText = CLocalization.Get("script_const_odin");
                    break;
                case eContentType.weapon:
                case eContentType.armor:
                case eContentType.skill:
                case eContentType.weapon_costume:
                case eContentType.armor_costume:
                case eContentType.pet:
                    typeText = CLocalization.Get(lotteryItem.itemInfo.Name);
                    break;
            }
            string _Message = CLocalization.Get("script_format_buy_item_success");
            _Message = _Message.Replace("%1", typeText);
            // On OK the popup calls ImmediatelyBuyItemFinished.
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(_Message, null, "ImmediatelyBuyItemFinished", this);
        }
    }

    /// <summary>
    /// After the message, the board is requested again without a reset, so the taken card shows as
    /// rewarded. No shuffle plays unless the user data flags that one is needed.
    /// </summary>
    private void ImmediatelyBuyItemFinished()
    {
        RemovePopupUI();
        CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        // update lottery
        rkGameClient.SendC_GS_GET_LOTTERYBOARD(false);
        m_bIsResetLottery = false;

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Closes popups and leaves for the main scene.
    /// </summary>
    protected override void EH_btn_GoBack()
    {
        RemovePopupUI();
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_MAIN, 0.0f));
    }

    /// <summary>
    /// Fills reel nSlot (1 to 3). Board card nSlot - 1 goes at the reel's base id, then up to three
    /// filler items drawn at random from the item table of part nSlot - 1, then one currency filler
    /// at base id + 5. Every card on the reel is then drawn with CardSetting.
    /// </summary>
    private void SetLotteryBoardSlot(int nSlot)
    {
        if (nSlot == 1)
        {
            m_dicLotteryBoardSlot1.Add(SLOT_1_OBJECT_ID, m_dicLotteryBoard[0]);
        }
        if (nSlot == 2)
        {
            m_dicLotteryBoardSlot2.Add(SLOT_2_OBJECT_ID, m_dicLotteryBoard[1]);
        }
        if (nSlot == 3)
        {
            m_dicLotteryBoardSlot3.Add(SLOT_3_OBJECT_ID, m_dicLotteryBoard[2]);
        }

        // dummy cards that spin on the reel
        for (int i = 1; i < 4; ++i)
        {
            List<int> itemKeys = new List<int>();
            CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            CLotteryItem lotteryItem = new CLotteryItem();
            // Fillers use part nSlot - 1 as their type, so each reel draws its fillers from a
            // different part table.
            lotteryItem.iType = nSlot - 1;
            CItemInfo.e_Part ePart = (CItemInfo.e_Part)lotteryItem.iType;
            Dictionary<int, CItemInfo> dicItemInfo = kItemControl.p_ddItemList[ePart];
            foreach (int key in dicItemInfo.Keys)
            {
                itemKeys.Add(key);
            }

            // A filler is skipped when the drawn table key is already a key of reel 1's
            // dictionary, so a reel can end up with fewer than three fillers.
            int nRandom = UnityEngine.Random.Range(0, itemKeys.Count);
            if (!m_dicLotteryBoardSlot1.ContainsKey(itemKeys[nRandom]))
            {
                CItemInfo kItemInfo = dicItemInfo[itemKeys[nRandom]];
                // Fillers are display-only items built with the largest long as their id.
                lotteryItem.itemInfo = new CItem(long.MaxValue, kItemInfo.tableIndex, kItemInfo.idxRarity, kItemInfo.m_iIndexChapter, kItemInfo.minLevel, true, 0, 1);
                if (nSlot == 1)
                {
                    m_dicLotteryBoardSlot1.Add(SLOT_1_OBJECT_ID + i, lotteryItem);
                }
                if (nSlot == 2)
                {
                    m_dicLotteryBoardSlot2.Add(SLOT_2_OBJECT_ID + i, lotteryItem);
                }
                if (nSlot == 3)
                {
                    m_dicLotteryBoardSlot3.Add(SLOT_3_OBJECT_ID + i, lotteryItem);
                }
            }
        }

        // The last filler is a currency card of type nSlot + 2, with a random amount from 0 to 49.
        CLotteryItem lastItem = new CLotteryItem();
        lastItem.nonItemValue = UnityEngine.Random.Range(0, 50);
        lastItem.iType = nSlot + 2;

        if (nSlot == 1)
        {
            m_dicLotteryBoardSlot1.Add(206, lastItem);
            foreach (int key in m_dicLotteryBoardSlot1.Keys)
            {
                CardSetting(m_dicLotteryBoardSlot1[key], key, "itempack1_grid");
            }
        }
        if (nSlot == 2)
        {
            m_dicLotteryBoardSlot2.Add(306, lastItem);
            foreach (int key in m_dicLotteryBoardSlot2.Keys)
            {
                CardSetting(m_dicLotteryBoardSlot2[key], key, "itempack2_grid");
            }
        }
        if (nSlot == 3)
        {
            m_dicLotteryBoardSlot3.Add(406, lastItem);
            foreach (int key in m_dicLotteryBoardSlot3.Keys)
            {
                CardSetting(m_dicLotteryBoardSlot3[key], key, "itempack3_grid");
            }
        }
    }

    /// <summary>
    /// Snaps the three reel panels to the resting position with their clip window back at 0. It
    /// also zeroes the mix timers so that UpdateLotteryBoardSlot stops scrolling them.
    /// </summary>
    private void InitLotteryBoardSlot()
    {
        string[] asPanel = new string[] { "itempack01", "itempack02", "itempack03" };
        for (int i = 0; i < asPanel.Length; ++i)
        {
            UIPanel panel = (UIPanel)GetUI(asPanel[i]);
            Vector3 pos = panel.transform.localPosition;
            pos.y = SLOT_MIN_POS_Y;
            panel.transform.localPosition = pos;
            Vector4 clip = panel.baseClipRegion;
            clip.y = 0f;
            panel.baseClipRegion = clip;
        }

        m_fSlot1_MixTime = 0f;
        m_fSlot2_MixTime = 0f;
        m_fSlot3_MixTime = 0f;
    }

    /// <summary>
    /// Starts the reel shuffle. Each reel is moved up to show its last card, and timers of 1.0, 1.8
    /// and 2.6 s make the reels stop one after another. A transparent popup is placed over the
    /// screen while the navigation buttons and arrows are hidden.
    /// </summary>
    private void StartLotteryBoardSlot()
    {
        m_bShuffleRunning = true;
        m_bShuffleResult = true;

        string[] asPanel = new string[] { "itempack01", "itempack02", "itempack03" };
        int[] anCount = new int[] { m_dicLotteryBoardSlot1.Count, m_dicLotteryBoardSlot2.Count, m_dicLotteryBoardSlot3.Count };
        for (int i = 0; i < asPanel.Length; ++i)
        {
            UIPanel panel = (UIPanel)GetUI(asPanel[i]);
            Vector3 pos = panel.transform.localPosition;
            // Moving the panel up while moving the clip down by the same amount keeps the visible
            // window in place: with five cards, pos.y = 4 x 235 - 30 = 910 and clip.y = -940.
            pos.y = (anCount[i] - 1) * 235 + SLOT_MIN_POS_Y;
            panel.transform.localPosition = pos;
            Vector4 clip = panel.baseClipRegion;
            clip.y = -(anCount[i] - 1) * 235;
            panel.baseClipRegion = clip;
        }

        TimerLotteryBoardSlot(1, 1.0f);
        TimerLotteryBoardSlot(2, 1.8f);
        TimerLotteryBoardSlot(3, 2.6f);
        // Resetting the real-time mark keeps the first LateUpdate delta from including the time
        // spent waiting for the reply, which would make the reels jump.
        m_fLateUpdateRealTime = Time.realtimeSinceStartup;

        RemovePopupUI();
        // The popup's background is made fully transparent and its text and backing are hidden, so
        // the reels stay visible behind it.
        GameObject popupEmpty = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_empty"));
        AddDynamicUI(popupEmpty.transform, "Anchor", "Reward");
        AddPopupUI(popupEmpty.transform.name);
        ActiveUI(popupEmpty.transform.name, true, true);
        EditUILabelText("txt_popup_set_empty_contentsReward", "You are mixing the cards!");
        ((UISprite)GetUI("black_bgReward")).color = new Color(1f, 1f, 1f, 0f);
        ActiveUI("txt_popup_set_empty_contentsReward", false, true);
        ActiveUI("popup_bgReward", false, true);
        ActiveUI("Btt_pick", false, true);
        ActiveUI("Btt_GoBack", false, true);
        ActiveUI("Btt_reset_now_00", false, true);
        SetActiveListArrow(false);
        SetTweenerEnableListArrow(false);
        SetTweenerEnableListBoom(false);
    }

    /// <summary>
    /// Sets the spin time left for one reel; slot numbers other than 1 to 3 are ignored.
    /// </summary>
    private void TimerLotteryBoardSlot(int nSlot, float fTime)
    {
        switch (nSlot)
        {
            case 1:
                m_fSlot1_MixTime = fTime;
                break;
            case 2:
                m_fSlot2_MixTime = fTime;
                break;
            case 3:
                m_fSlot3_MixTime = fTime;
                break;
        }
    }

    /// <summary>
    /// Scrolls each reel that has a positive mix timer down by CARD_MOVE_SPEED x delta, moving its
    /// clip the opposite way, and wraps it back to the top when it passes the resting point. When a
    /// timer runs out, the reel snaps to rest and a spring settles it at x -200, 0 or 200. Slot 3
    /// clicks whenever its half-card line changes.
    /// </summary>
    private void UpdateLotteryBoardSlot(float fDeltaTime)
    {
        // slot 1
        UIPanel panel1 = (UIPanel)GetUI("itempack01");
        Vector3 pos1 = panel1.transform.localPosition;
        Vector4 clip1 = panel1.baseClipRegion;
        UIGrid grid1 = (UIGrid)GetUI("itempack1_grid");
        if (m_fSlot1_MixTime > 0f)
        {
            pos1.y -= CARD_MOVE_SPEED * fDeltaTime;
            clip1.y += CARD_MOVE_SPEED * fDeltaTime;
            if (pos1.y < SLOT_MIN_POS_Y)
            {
                pos1.y = (m_dicLotteryBoardSlot1.Count - 1) * grid1.cellHeight + SLOT_MIN_POS_Y;
                clip1.y = -(m_dicLotteryBoardSlot1.Count - 1) * grid1.cellHeight;
            }
            panel1.transform.localPosition = pos1;
            panel1.baseClipRegion = clip1;
            m_fSlot1_MixTime -= fDeltaTime;
            if (m_fSlot1_MixTime <= 0f)
            {
                pos1.y = SLOT_MIN_POS_Y;
                clip1.y = 0f;
                panel1.transform.localPosition = pos1;
                panel1.baseClipRegion = clip1;
                SpringPanel.Begin(panel1.gameObject, new Vector3(-200f, SLOT_MIN_POS_Y, 0f), 6f);
                StartCoroutine(LotteryBoardSlot1MixFinished(0.5f));
            }
        }
        m_iSlot1_Line = (int)(pos1.y / (grid1.cellHeight / 2f));

        // slot 2
        UIPanel panel2 = (UIPanel)GetUI("itempack02");
        Vector3 pos2 = panel2.transform.localPosition;
        Vector4 clip2 = panel2.baseClipRegion;
        UIGrid grid2 = (UIGrid)GetUI("itempack2_grid");
        if (m_fSlot2_MixTime > 0f)
        {
            pos2.y -= CARD_MOVE_SPEED * fDeltaTime;
            clip2.y += CARD_MOVE_SPEED * fDeltaTime;
            if (pos2.y < SLOT_MIN_POS_Y)
            {
                pos2.y = (m_dicLotteryBoardSlot2.Count - 1) * grid2.cellHeight + SLOT_MIN_POS_Y;
                clip2.y = -(m_dicLotteryBoardSlot2.Count - 1) * grid2.cellHeight;
            }
            panel2.transform.localPosition = pos2;
            panel2.baseClipRegion = clip2;
            m_fSlot2_MixTime -= fDeltaTime;
            if (m_fSlot2_MixTime <= 0f)
            {
                pos2.y = SLOT_MIN_POS_Y;
                clip2.y = 0f;
                panel2.transform.localPosition = pos2;
                panel2.baseClipRegion = clip2;
                SpringPanel.Begin(panel2.gameObject, new Vector3(0f, SLOT_MIN_POS_Y, 0f), 6f);
                StartCoroutine(LotteryBoardSlot2MixFinished(0.5f));
            }
        }
        m_iSlot2_Line = (int)(pos2.y / (grid2.cellHeight / 2f));

        // slot 3
        UIPanel panel3 = (UIPanel)GetUI("itempack03");
        Vector3 pos3 = panel3.transform.localPosition;
        Vector4 clip3 = panel3.baseClipRegion;
        UIGrid grid3 = (UIGrid)GetUI("itempack3_grid");
        // Slot 3's line before this frame's move, compared below so that the click plays once for
        // each half card passed.
        int nPrevLine3 = (int)(pos3.y / (grid3.cellHeight / 2f));
        if (m_fSlot3_MixTime > 0f)
        {
            pos3.y -= CARD_MOVE_SPEED * fDeltaTime;
            clip3.y += CARD_MOVE_SPEED * fDeltaTime;
            if (pos3.y < SLOT_MIN_POS_Y)
            {
                pos3.y = (m_dicLotteryBoardSlot3.Count - 1) * grid3.cellHeight + SLOT_MIN_POS_Y;
                clip3.y = -(m_dicLotteryBoardSlot3.Count - 1) * grid3.cellHeight;
            }
            panel3.transform.localPosition = pos3;
            panel3.baseClipRegion = clip3;
            m_fSlot3_MixTime -= fDeltaTime;
            if (m_fSlot3_MixTime <= 0f)
            {
                pos3.y = SLOT_MIN_POS_Y;
                clip3.y = 0f;
                panel3.transform.localPosition = pos3;
                panel3.baseClipRegion = clip3;
                SpringPanel.Begin(panel3.gameObject, new Vector3(200f, SLOT_MIN_POS_Y, 0f), 6f);
                StartCoroutine(LotteryBoardSlot3MixFinished(0.5f));
            }
        }
        m_iSlot3_Line = (int)(pos3.y / (grid3.cellHeight / 2f));

        if (nPrevLine3 != m_iSlot3_Line)
        {
            PlaySound("fx_reel");
        }
    }

    /// <summary>
    /// The slot 1 and slot 3 finishing coroutines only wait; the board is opened from slot 2's.
    /// </summary>
    private IEnumerator LotteryBoardSlot1MixFinished(float time)
    {
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// 0.5 s after reel 2 stops, and unless the shuffle was skipped, shows the ready text and opens
    /// the board panel for the current mode 1 s later.
    /// </summary>
    private IEnumerator LotteryBoardSlot2MixFinished(float time)
    {
        yield return new WaitForSeconds(time);

        if (!m_bShuffleSkipped)
        {
            EditUILabelText("txt_popup_set_empty_contentsReward", "Setting is over.\nLet's start!!!");
            m_bShuffleResult = false;
            CGlobalUI.E_REWARD_TYPE eRewardType = CSingleton<CGlobalUI>.Instance.RewardType;
            if (eRewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
            {
                StartCoroutine(SetRewardBoardPanel(1.0f));
            }
            else if (eRewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
            {
                StartCoroutine(SetLotteryBoardPanel(1.0f));
            }
        }
    }

    private IEnumerator LotteryBoardSlot3MixFinished(float time)
    {
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// Ends the gacha shuffle. It closes the popup, clears all shuffle flags, brings back the
    /// navigation and reset buttons with the reset collider switched on, and hides the roulette
    /// graphics. It then binds the pick button to a pick or to leaving, depending on the picks
    /// left.
    /// </summary>
    private IEnumerator SetLotteryBoardPanel(float time)
    {
        yield return new WaitForSeconds(time);

        RemovePopupUI();
        m_bShuffleResult = false;
        m_bShuffleRunning = false;
        m_bShuffleSkipped = false;
        ActiveUI("Btt_pick", true, true);
        ActiveUI("Btt_GoBack", true, true);
        ActiveUI("Btt_reset_now_00", true, true);
        Component reset_Btn = GetUI("Btt_reset_now_00");
        reset_Btn.gameObject.GetComponent<BoxCollider>().enabled = true;
        ActiveUI("Pick_stage", true, true);
        ActiveUI("itempack_back00", false, true);
        ActiveUI("pick_slot_set_00", false, true);
        SetActiveListSelect(false);
        SetActiveListArrow(false);
        SetActiveListBoom(false);
        SetActiveListBoomIcon(false);

        if (m_iRemainCount > 0)
        {
            ActiveUI("price_pick_00", true, true);
            ActiveUI("price_pick_img_00", true, true);
            EditUILabelText("Label_pick_00", null, "script_pick_it");
            EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            ActiveUI("price_pick_00", false, true);
            ActiveUI("price_pick_img_00", false, true);
            EditUILabelText("Label_pick_00", null, "script_return_to_main");
            EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
        }
    }

    /// <summary>
    /// Ends the mission shuffle. It closes popups, shows only the pick button without a price and
    /// unbinds the card buttons. It then starts the roulette at once through EH_btn_RewardStart,
    /// since the reward was already chosen in the select reply.
    /// </summary>
    private IEnumerator SetRewardBoardPanel(float time)
    {
        yield return new WaitForSeconds(time);

        m_bShuffleResult = false;
        m_bShuffleRunning = false;
        RemovePopupUI();
        ActiveUI("Btt_pick", true, true);
        ActiveUI("Btt_GoBack", false, true);
        ActiveUI("Btt_reset_now_00", false, true);
        ActiveUI("Pick_stage", true, true);
        ActiveUI("itempack_back00", false, true);
        ActiveUI("pick_slot_set_00", false, true);
        ActiveUI("price_pick_00", false, true);
        ActiveUI("price_pick_img_00", false, true);
        SetActiveListSelect(false);
        SetActiveListArrow(false);
        SetActiveListBoom(false);
        SetActiveListBoomIcon(false);

        EditButtonLinkScript("Btt_inven" + SLOT_1_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_1_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_inven" + SLOT_2_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_2_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_inven" + SLOT_3_OBJECT_ID, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_inven" + SLOT_3_OBJECT_ID, string.Empty, UIButtonMessage.Trigger.OnClick);

        if (CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(m_iClearMapNumber) + 1 > 0)
        {
            EditUILabelText("Label_pick_00", null, "script_pick_it");
            EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            EditUILabelText("Label_pick_00", null, "script_return_to_main");
            EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
        }

        EH_btn_RewardStart();
    }

    /// <summary>
    /// After the delay, starts the roulette. It resets the light to cell 0, gives each of the six
    /// Boom panels a random icon and picks the target cell. A won card targets one of its two arrow
    /// cells at random; with no card, a Boom cell is targeted and its icon is forced to match the
    /// bonus kind.
    /// </summary>
    private IEnumerator StartRoulette(float time)
    {
        yield return new WaitForSeconds(time);

        m_bRouletteUpdate = true;
        m_fRouletteSelectDelay = ROULETTE_SELECT_DELAY;
        m_fRouletteTick = 0.08f;
        m_nSelectedIndex = 0;

        int nSize = m_asSelection.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            ActiveUI(m_asSelection[i], false, true);
        }

        for (int i = 1; i < 7; ++i)
        {
            // Each Boom panel gets an arrow, odin or gold icon with equal chance.
            int nIcon = s_kRandom.Next(3);
            if (nIcon == 0)
            {
                ActiveUI("arrow_img_" + i.ToString(), true, true);
            }
            else if (nIcon == 1)
            {
                ActiveUI("odin_img_" + i.ToString(), true, true);
            }
            else if (nIcon == 2)
            {
                ActiveUI("gold_img_" + i.ToString(), true, true);
            }
        }

        if (m_sSelectCard >= 0)
        {
            int nSide = s_kRandom.Next(2);
            // Card 0 stops on cell 8 or 10, card 1 on 0 or 6, and card 2 on 2 or 4. These match
            // the cells at which UpdateRoulette lights that card's frame.
            if (m_sSelectCard == 0)
            {
                m_nRouletteTargetIndex = (nSide == 0) ? 8 : 10;
            }
            if (m_sSelectCard == 1)
            {
                m_nRouletteTargetIndex = (nSide == 0) ? 0 : 6;
            }
            if (m_sSelectCard >= 2)
            {
                m_nRouletteTargetIndex = (nSide == 0) ? 2 : 4;
            }
        }
        else
        {
            // The Boom cells used are 1, 3, 7, 9 and 11, with 7 coming from two of the six draws.
            int nBoomIndex = new System.Random().Next(0, 6);
            if (nBoomIndex == 0)
            {
                m_nRouletteTargetIndex = 1;
            }
            if (nBoomIndex == 1)
            {
                m_nRouletteTargetIndex = 3;
            }
            if (nBoomIndex == 2)
            {
                m_nRouletteTargetIndex = 7;
            }
            if (nBoomIndex == 3)
            {
                m_nRouletteTargetIndex = 7;
            }
            if (nBoomIndex == 4)
            {
                m_nRouletteTargetIndex = 9;
            }
            if (nBoomIndex >= 5)
            {
                m_nRouletteTargetIndex = 11;
            }

            // Boom number from the cell: 1 gives 2, 3 gives 3, 7 gives 5, 9 gives 6, and 11 gives
            // 7, which wraps to 1. The number names both the icon and the panel and matches the
            // cell's Boom_select name.
            int nBoom = m_nRouletteTargetIndex / 2 + 2;
            if (nBoom > 6)
            {
                nBoom = 1;
            }

            if (m_eSelected == eContentType.gold)
            {
                ActiveUI("gold_img_" + nBoom.ToString(), true, true);
                ActiveUI("odin_img_" + nBoom.ToString(), false, true);
                ActiveUI("arrow_img_" + nBoom.ToString(), false, true);
            }
            if (m_eSelected == eContentType.cash)
            {
                ActiveUI("gold_img_" + nBoom.ToString(), false, true);
                ActiveUI("odin_img_" + nBoom.ToString(), true, true);
                ActiveUI("arrow_img_" + nBoom.ToString(), false, true);
            }
            if (m_eSelected == eContentType.life)
            {
                ActiveUI("gold_img_" + nBoom.ToString(), false, true);
                ActiveUI("odin_img_" + nBoom.ToString(), false, true);
                ActiveUI("arrow_img_" + nBoom.ToString(), true, true);
            }
        }
    }

    /// <summary>
    /// Runs the roulette in two phases. First the light moves one cell every 0.08 s for
    /// ROULETTE_SELECT_DELAY seconds, then keeps moving until it reaches the target. Second, it
    /// goes one full lap of 12 cells, each step longer by ROULETTE_SPEED_UP (about 4.1 s in all),
    /// stops back on the target and opens the result popup 1 s later.
    /// </summary>
    private void UpdateRoulette(float fDeltaTime)
    {
        if (m_fRouletteSelectDelay > 0f)
        {
            // The delay drops below 1 only after the first frame's countdown, so the tweens are
            // stopped once, right after the spin starts.
            if (m_fRouletteSelectDelay < 1f && !m_bSelectionEffect)
            {
                m_bSelectionEffect = true;
                SetTweenerEnableListArrowScaleColor(false);
                SetTweenerEnableListBoomScaleColor(false);
            }

            int nSize = m_asSelection.GetLength(0);
            m_fRouletteTick -= fDeltaTime;
            if (m_fRouletteTick <= 0f)
            {
                ActiveUI(m_asSelection[m_nSelectedIndex], false, true);
                m_fRouletteTick = 0.08f;
                m_nSelectedIndex++;
                if (m_nSelectedIndex >= nSize)
                {
                    m_nSelectedIndex = 0;
                }
                ActiveUI(m_asSelection[m_nSelectedIndex], true, true);

                // A card's frame lights up with its arrow cells, so the light seems to pass over
                // the cards.
                bool bSlot1 = (m_nSelectedIndex == 8 || m_nSelectedIndex == 10);
                bool bSlot2 = (m_nSelectedIndex == 0 || m_nSelectedIndex == 6);
                bool bSlot3 = (m_nSelectedIndex == 2 || m_nSelectedIndex == 4);
                ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, bSlot1, true);
                ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, bSlot2, true);
                ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, bSlot3, true);

                PlaySound("fx_roulette");
            }

            m_fRouletteSelectDelay -= fDeltaTime;
            if (m_fRouletteSelectDelay <= 0f)
            {
                if (m_nSelectedIndex == m_nRouletteTargetIndex)
                {
                    // The decay flag starts the second phase, whose first step is again 0.08 s.
                    m_fRouletteDecayDelay = 1f;
                    m_fRouletteTick = 0.08f;
                    m_fRouletteInterval = 0.08f;
                    m_bSelectionEffect = false;
                }
                else
                {
                    // Once the fixed time is over but the light is off target, a tiny delay keeps
                    // this phase going. It ends on the first frame the light sits on the target.
                    m_fRouletteSelectDelay = 0.0001f;
                }
            }
        }

        if (m_fRouletteDecayDelay > 0f)
        {
            int nSize = m_asSelection.GetLength(0);
            m_fRouletteTick -= fDeltaTime;
            if (m_fRouletteTick < 0f)
            {
                ActiveUI(m_asSelection[m_nSelectedIndex], false, true);
                // Adding the interval rather than setting it keeps the leftover frame time, and
                // the interval grows with each step: waits of 0.08, 0.08, 0.102, 0.131 s and so
                // on.
                m_fRouletteTick += m_fRouletteInterval;
                m_fRouletteInterval *= ROULETTE_SPEED_UP;
                m_nSelectedIndex++;
                if (m_nSelectedIndex >= nSize)
                {
                    m_nSelectedIndex = 0;
                }
                ActiveUI(m_asSelection[m_nSelectedIndex], true, true);

                bool bSlot1 = (m_nSelectedIndex == 8 || m_nSelectedIndex == 10);
                bool bSlot2 = (m_nSelectedIndex == 0 || m_nSelectedIndex == 6);
                bool bSlot3 = (m_nSelectedIndex == 2 || m_nSelectedIndex == 4);
                ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, bSlot1, true);
                ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, bSlot2, true);
                ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, bSlot3, true);

                // The target check comes after the increment, so the light first leaves the target
                // and stops only after a full 12-cell lap.
                if (m_nRouletteTargetIndex == m_nSelectedIndex)
                {
                    m_fRouletteDecayDelay = 0f;
                    StartCoroutine(RewardResultPopup(1.0f));

                    // After stopping on a card's cell, only that card's frame stays lit. For a
                    // Boom result m_sSelectCard is negative, so all three frames are cleared.
                    if (m_sSelectCard <= 2)
                    {
                        ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, m_sSelectCard == 0, true);
                        ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, m_sSelectCard == 1, true);
                        ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, m_sSelectCard == 2, true);
                    }
                }

                PlaySound("fx_roulette");
            }
        }
    }

    /// <summary>
    /// Shows the result after the delay. It ends the sequence flags and calls the result a Win when
    /// a card was chosen that was untaken before. It writes the result on the Boom labels and opens
    /// the result popup, with buttons bound for the mode.
    /// </summary>
    private IEnumerator RewardResultPopup(float time)
    {
        yield return new WaitForSeconds(time);

        RemovePopupUI();
        m_bRouletteUpdate = false;
        m_bFxSelect = false;
        m_bShuffleSkipped = false;

        string strResult = string.Empty;
        int nPrevPickState = 0;
        if (m_sSelectCard == 0)
        {
            nPrevPickState = m_iPrevPickState0;
        }
        if (m_sSelectCard == 1)
        {
            nPrevPickState = m_iPrevPickState1;
        }
        if (m_sSelectCard == 2)
        {
            nPrevPickState = m_iPrevPickState2;
        }

        // A card that the server returns but that was already taken counts as Boom, the same as no
        // card at all.
        if (m_sSelectCard >= 0 && nPrevPickState == 0)
        {
            strResult = "Win!!";
            SetTweenerEnableListArrowScaleColor(true);
            SetTweenerEnableListBoomScaleColor(true);
        }
        else
        {
            strResult = "Boom!";
        }

        int idx = 0;
        if (m_sSelectCard == 0)
        {
            ActiveUI("panel_cash" + SLOT_1_OBJECT_ID, false, true);
            idx = SLOT_1_OBJECT_ID;
        }
        if (m_sSelectCard == 1)
        {
            ActiveUI("panel_cash" + SLOT_2_OBJECT_ID, false, true);
            idx = SLOT_2_OBJECT_ID;
        }
        if (m_sSelectCard == 2)
        {
            ActiveUI("panel_cash" + SLOT_3_OBJECT_ID, false, true);
            idx = SLOT_3_OBJECT_ID;
        }

        EditUILabelText("Label_Boom_BL", strResult);
        EditUILabelText("Label_Boom_L", strResult);
        EditUILabelText("Label_Boom_BR", strResult);
        EditUILabelText("Label_Boom_TL", strResult);
        EditUILabelText("Label_Boom_R", strResult);
        EditUILabelText("Label_Boom_TR", strResult);

        GameObject my_PopupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
        string myTag = "Winning";
        AddDynamicUI(my_PopupPrefab.transform, "Anchor", myTag);
        AddPopupUI(my_PopupPrefab.transform.name);
        EditButtonLinkScript("Btt_close" + myTag, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_close" + myTag, "RouletteFinished", UIButtonMessage.Trigger.OnClick);
        SetColor("Background" + myTag, new Color(0f, 0f, 0f, 0f), false);

        COptionControl l_pkOptionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
        if (l_pkOptionControl.EFx == COptionControl.E_FX.FX_OFF)
        {
            Component kComponent = GetUI("Fx_card_select" + myTag);
            if (kComponent != null)
            {
                Component[] sounds = kComponent.transform.GetComponentsInChildren(typeof(AudioSource), true);
                for (int i = 0; i < sounds.Length; ++i)
                {
                    ((AudioSource)sounds[i]).mute = true;
                }
            }
        }

        PlaySound("fx_gamble_success");
        ActiveUI("Fx_card_select" + myTag, true, true);
        ActiveUI("Fx_success_set" + myTag, true, true);
        ActiveUI("success_icon" + myTag, true, true);
        ActiveUI("Fx_fail_set" + myTag, false, true);

        // The bonus count appears only for a non-win with a currency bonus above 0, on the Boom
        // panel where the light stopped: a target of 9 shows result_count_6.
        if (strResult != "Win!!")
        {
            if (m_eSelected == eContentType.gold || m_eSelected == eContentType.cash || m_eSelected == eContentType.life)
            {
                if (m_SelectedValue > 0)
                {
                    int nBoom = m_nRouletteTargetIndex / 2 + 2;
                    if (nBoom > 6)
                    {
                        nBoom = 1;
                    }
                    ActiveUI("result_count_" + nBoom.ToString(), true, true);
                    EditUILabelText("result_count_" + nBoom.ToString(), "x" + m_SelectedValue.ToString());
                    SetTweenerEnable(m_anRewardBoom[nBoom - 1], true);
                }
            }
        }

        // The result effects end after 2.8 s, when RemoveResultEffect offers the next buttons.
        StartCoroutine(RemoveResultEffect(2.8f, myTag));

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            EditButtonLinkScript("Btt_popup_set_ok_no_ok" + myTag, this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + myTag, "RouletteFinished", UIButtonMessage.Trigger.OnClick);
            ActiveUI("Btt_popup_set_ok_no_ok" + myTag, false, true);
        }
        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            ActiveUI("Btt_popup_set_ok_no_ok" + myTag, false, true);
        }

        CItemControl kItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        int nPlayerChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();
        CLotteryPrice kPriceData = kItemControl.GetLotteryPrice(nPlayerChapter);
        EditUILabelText("price_reset_00" + myTag, kPriceData.m_iGoldReset.ToString());
        EditButtonLinkScript("Btt_GoBack_result" + myTag, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_GoBack_result" + myTag, "EH_btn_GoBack", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_popup_set_ok_no_no" + myTag, this, UIButtonMessage.Trigger.OnClick);

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            EditButtonLinkFunction("Btt_popup_set_ok_no_no" + myTag, "RouletteFinished", UIButtonMessage.Trigger.OnClick);
            EditUILabelText("txt_Cancel_popup_x" + myTag, null, "script_get_reward");
            ActiveUI("popup_txt_cost_num" + myTag, false, true);
            ActiveUI("popup_image_gold" + myTag, false, true);
        }

        // Mission results bind the close buttons to another pick while stage rewards remain, and
        // otherwise to the rank scene with the caution text shown.
        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            int nRemainReward = CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapReward(m_iClearMapNumber);
            if (nRemainReward > 0)
            {
                EditButtonLinkScript("Btt_close" + myTag, this, UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_close" + myTag, "EH_btn_OnceMore", UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_popup_set_ok_no_no" + myTag, "EH_btn_OnceMore", UIButtonMessage.Trigger.OnClick);
                EditUILabelText("txt_Cancel_popup_x" + myTag, null, "script_oncemore");
                EditUILabelText("pick_count_num_00" + myTag, nRemainReward.ToString());
                ActiveUI("popup_txt_cost_num" + myTag, false, true);
                ActiveUI("popup_image_gold" + myTag, false, true);
                ActiveUI("txt_popup_set_ok_no_caution" + myTag, false, true);
            }
            else
            {
                EditButtonLinkScript("Btt_close" + myTag, this, UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_close" + myTag, "RewardFinish", UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_popup_set_ok_no_no" + myTag, "RewardFinish", UIButtonMessage.Trigger.OnClick);
                EditUILabelText("txt_Cancel_popup_x" + myTag, "Return to the inven");
                ActiveUI("popup_txt_cost_num" + myTag, false, true);
                ActiveUI("popup_image_gold" + myTag, false, true);
                ActiveUI("txt_popup_set_ok_no_caution" + myTag, true, true);
            }
            ActiveUI("Btt_popup_set_ok_no_no" + myTag, false, true);
            ActiveUI("Btt_GoBack_result" + myTag, false, true);
            // Mission mode waits one frame here before finishing the popup setup.
            yield return null;
        }

        // For a new item win, the item name is set. For a rare card, the close button is also
        // unbound and a screenshot is taken for sharing, so the player must choose between share
        // and continue.
        if (m_sSelectCard >= 0 && m_sSelectCard < m_dicLotteryBoard.Count && nPrevPickState == 0)
        {
            CLotteryItem item = m_dicLotteryBoard[m_sSelectCard];
            if (item.type != eContentType.life && item.type != eContentType.gold && item.type != eContentType.cash)
            {
                EditUILabelText("txt_popup_set_ok_no_name" + myTag, item.itemInfo.Info.name);
                if (GetActiveUI("item_rare" + idx))
                {
                    EditButtonLinkScript("Btt_close" + myTag, this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_close" + myTag, string.Empty, UIButtonMessage.Trigger.OnClick);
                    string msg = CLocalization.Get("script_facebookshare_msg_type3");
                    CSoomlaManager.Instance.m_strMessage = msg;
                    StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshotDelay(2.4f, null, true));
                }
            }
            ActiveUI("txt_popup_set_ok_no_name" + myTag, false, true);
            ActiveUI("popup_item_rune" + myTag, false, true);
            ActiveUI("popup_rune_circle" + myTag, false, true);
        }
        else
        {
            EditUILabelText("txt_popup_set_ok_no_name" + myTag, "FAILED");
            ActiveUI("txt_popup_set_ok_no_name" + myTag, false, true);
            EditUISprite("popup_item", "failed");
            ActiveUI("popup_item" + myTag, false, true);
            ActiveUI("popup_item_rune" + myTag, false, true);
            ActiveUI("popup_rune_circle" + myTag, false, true);
        }

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            ActiveUI("Btt_popup_set_ok_no_ok" + myTag, false, true);
            ActiveUI("Btt_popup_set_ok_no_no" + myTag, false, true);
            ActiveUI("Btt_GoBack_result" + myTag, false, true);
            ActiveUI("popup_image_gold" + myTag, false, true);
        }
    }

    /// <summary>
    /// After the effect, mission mode animates the currency buttons for the bonus and for any new
    /// currency card. A newly won rare item then gets the share and continue buttons; otherwise the
    /// popup's ordinary buttons are shown.
    /// </summary>
    private IEnumerator RemoveResultEffect(float sec, string myTag)
    {
        yield return new WaitForSeconds(sec);

		ActiveUI("Btt_touch" + myTag, false);
        ActiveUI("Btt_touch0" + myTag, false);

		int CardSelected = 0;
		if( m_sSelectCard == 0 )
			CardSelected = m_iPrevPickState0;
		if( m_sSelectCard == 1 )
			CardSelected = m_iPrevPickState1;
		if( m_sSelectCard == 2 )
			CardSelected = m_iPrevPickState2;

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			if (m_SelectedValue > 0)
			{
				if (m_eSelected == eContentType.gold)
					SetTweenerEnable("Btt_gold_set", true);
				if (m_eSelected == eContentType.cash)
					SetTweenerEnable("Btt_cash_set", true);
				if (m_eSelected == eContentType.life)
					SetTweenerEnable("Btt_life_set", true);
			}
			
			if( m_sSelectCard >= 0 && m_sSelectCard < m_dicLotteryBoard.Count && CardSelected == 0 )
			{
				CLotteryItem item = m_dicLotteryBoard[m_sSelectCard];
				if (item.type == eContentType.gold)
					SetTweenerEnable("Btt_gold_set", true);
				if (item.type == eContentType.cash)
					SetTweenerEnable("Btt_cash_set", true);
				if (item.type == eContentType.life)
					SetTweenerEnable("Btt_life_set", true);
			}
			CSingleton<CGlobalUI>.Instance.SetMainUI(this);
		}
		
        int idx = 0;
        if (0 == m_sSelectCard)
        {
            idx = SLOT_1_OBJECT_ID;
        }
        if (1 == m_sSelectCard)
        {
            idx = SLOT_2_OBJECT_ID;
        }
        if (2 == m_sSelectCard)
        {
            idx = SLOT_3_OBJECT_ID;
        }

        // Share is offered only for an item card that was untaken before this pick and whose rare
        // mark is lit.
        if (m_sSelectCard >= 0 && CardSelected == 0 && m_dicLotteryBoard[m_sSelectCard] != null
            && m_dicLotteryBoard[m_sSelectCard].type != eContentType.life
            && m_dicLotteryBoard[m_sSelectCard].type != eContentType.gold
            && m_dicLotteryBoard[m_sSelectCard].type != eContentType.cash
            && GetActiveUI("item_rare" + idx))
        {
            ActiveUI("Btt_popup_share_reward" + myTag, true, true);
            EditButtonLinkFunction("Btt_popup_share_reward" + myTag, "EH_btn_ShareImage_Facebook", UIButtonMessage.Trigger.OnClick);
            EditButtonLinkScript("Btt_popup_share_reward" + myTag, this, UIButtonMessage.Trigger.OnClick);
            SetUIData("Btt_popup_share_reward" + myTag, 3, UIButtonMessage.Trigger.OnClick);
            ActiveUI("Btt_popup_share_continue" + myTag, true, true);
            EditButtonLinkFunction("Btt_popup_share_continue" + myTag, "HideShareUI", UIButtonMessage.Trigger.OnClick);
            EditButtonLinkScript("Btt_popup_share_continue" + myTag, this, UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            RemoveResultPopup();
        }
    }

    /// <summary>
    /// Shows the result popup's reward and back buttons and hides its price; the two modes show the
    /// same set.
    /// </summary>
    void RemoveResultPopup()
    {
        string myStr = "Winning";

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
        {
            ActiveUI("Btt_popup_set_ok_no_no" + myStr, true, true);
            ActiveUI("Btt_GoBack_result" + myStr, true, true); // 뽑기 게임 종료
            ActiveUI("popup_txt_cost_num" + myStr, false, true);
			ActiveUI("popup_image_gold" + myStr, false, true);            
        }

        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
        {
            ActiveUI("Btt_popup_set_ok_no_no" + myStr, true, true);
            ActiveUI("Btt_GoBack_result" + myStr, true, true); // 뽑기 게임 종료
            ActiveUI("popup_txt_cost_num" + myStr, false, true);
			ActiveUI("popup_image_gold" + myStr, false, true);            
        }
    }

    void EH_btn_RemoveResultEffect()
    {
        RemoveResultPopup();
    }

    /// <summary>
    /// Closing the result popup returns the board to idle.
    /// </summary>
    void RouletteFinished()
    {
        RemovePopupUI();
		RewardStart_Finished();
    }

    /// <summary>
    /// Starts another round from the result popup. Gacha mode returns the board to idle and starts
    /// a pick. Mission mode restores the board and asks the server for another stage reward, then
    /// waits for the reply.
    /// </summary>
    void EH_btn_OnceMore()
    {
		if( CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			RewardStart_Finished();
			EH_btn_GachaStart();
		}
		
		if( CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			SetUIButtonEnabled("Btt_pick", true);
			ActiveUI("Btt_pick", true);
			ActiveUI("Btt_GoBack", true);
			ActiveUI("Btt_reset_now_00", false);
			ActiveUI("Pick_stage", true);
			ActiveUI("itempack_back00", false);
			ActiveUI("pick_slot_set_00", false);
			
			SetActiveListSelect(false);
			SetTweenerEnableListArrow(false);
			SetTweenerEnableListBoom(false);
			SetActiveListBoom(false);
			SetActiveListBoomIcon( false );
			
			ActiveUI("Background-sel" + SLOT_1_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_2_OBJECT_ID, false);
			ActiveUI("Background-sel" + SLOT_3_OBJECT_ID, false);
			
			RewardOnemore();
			
			CGameClient rkGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
			rkGameClient.SendC_GS_SELECT_REWARD(CSingleton<CClient>.Instance.GameMode.m_nStageID, 0, 0);
			ActiveUI("Btt_pick", false);

			RemovePopupUI();
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			StartCoroutine("WaitForCloseEmpty", 10);
		}
    }

    /// <summary>
    /// Runs from the free-shuffle popup: it closes popups, returns the board to idle and requests a
    /// new board. Because the free timer is due, the reset passes the gold check.
    /// </summary>
    void ResultPopupResetBoard()
    {
        RouletteFinished();
        EH_btn_Reset_RewardCard();
    }

    /// <summary>
    /// Shows one reward point for each rank step above 3, and marks as used the points beyond the
    /// remaining count. For a rank value of 6 with 1 reward left, points 1 to 3 are shown, points 1
    /// and 2 are marked used, and points 4 and 5 are hidden.
    /// </summary>
    void EffectRewardPoint(int nGrade, int iRewardCount)
    {
        if (nGrade < 4)
        {
            return;
        }
        nGrade -= 3;

        if (nGrade > 0)
        {
            for (int i = 1; i <= nGrade; ++i)
            {
                ActiveUI("lottery_point_0" + i.ToString(), true, true);
                if (i <= nGrade - iRewardCount)
                {
                    ActiveUI("lottery_point_consume_0" + i.ToString(), true, true);
                }
                else
                {
                    ActiveUI("lottery_point_consume_0" + i.ToString(), false, true);
                }
                //anim controll
                Component[] animes = GetUI("lottery_point_0" + i.ToString()).GetComponentsInChildren<Component>(true);

                for (int j = 0; j < animes.Length; ++j)
                {
                    Type tt = animes[j].GetType();
                    // Only components whose exact type is TweenColor or TweenScale get the short
                    // delay; subclasses are skipped.
                    if (tt == typeof(TweenColor)||tt==typeof(TweenScale))
                    {
                        UITweener tween = (UITweener)(animes[j]);
                        tween.delay = 0.1f;
                    }
                }
            }

            if (nGrade < 5)
            {
                for (int i = nGrade + 1; i <= 5; ++i)
                {
                    ActiveUI("lottery_point_0" + i.ToString(), false, true);
                    ActiveUI("lottery_point_consume_0" + i.ToString(), false, true);
                }
            }
        }
    }

    /// <summary>
    /// Shop popups are refused while the roulette or the shuffle is running.
    /// </summary>
    void EH_btn_GoShopLife()
    {
		if (m_bFxSelect || m_bShuffleRunning)
			return;
			
        CShopPopupManager.Instance.BuildLifeShopPopup(this);
    }

    void EH_btn_GoShopGold()
    {
		if (m_bFxSelect || m_bShuffleRunning)
			return;
			
        CShopPopupManager.Instance.BuildGoldShopPopup(this);
    }
	
    void EH_btn_GoShopCash()
    {
		if (m_bFxSelect || m_bShuffleRunning)
			return;
			
        CShopPopupManager.Instance.BuildCashShopPopup(this);
    }
	
    #region Select
    void SetActiveListSelect(bool active)
    {
        int nSize = m_asSelection.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            ActiveUI(m_asSelection[i], active);
        }
    }
    #endregion
    #region Arrow
    void SetActiveListArrow(bool active)
    {
        int nSize = m_anRewardArrow.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            ActiveUI(m_anRewardArrow[i], active);
        }
    }

    void SetTweenerEnableListArrow(bool active)
    {
        int nSize = m_anRewardArrow.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            SetTweenerEnable(m_anRewardArrow[i], active);
        }
    }

    /// <summary>
    /// Only the exact TweenColor and TweenScale components under each arrow object are switched,
    /// reset and then played, with the flag as the direction.
    /// </summary>
    void SetTweenerEnableListArrowScaleColor(bool active)
    {
        int nSize = m_anRewardArrow.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            Component[] animes = GetUI(m_anRewardArrow[i]).GetComponentsInChildren<Component>(true);

            for (int j = 0; j < animes.Length; ++j)
            {
                Type tt = animes[j].GetType();
                if (tt == typeof(TweenColor) || tt == typeof(TweenScale))
                {
                    UITweener _ut = (UITweener)(animes[j]);
                    _ut.enabled = active;
                    _ut.Reset(false);
                    _ut.Play(active);
                }
            }
        }
    }
    #endregion
    #region Boom
    void SetActiveListBoom(bool active)
    {
        int nSize = m_anRewardBoom.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            ActiveUI(m_anRewardBoom[i], active);
        }
    }

	void SetActiveListBoomIcon(bool active)
	{
		int nSize = m_anRewardBoomIcon.GetLength(0);
		for (int i = 0; i < nSize; ++i)
		{
			ActiveUI(m_anRewardBoomIcon[i], active);
		}
	}

    void SetTweenerEnableListBoom(bool active)
    {
        int nSize = m_anRewardBoom.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            SetTweenerEnable(m_anRewardBoom[i], active);
        }
    }

    void SetTweenerEnableListBoomScaleColor(bool active)
    {
        int nSize = m_anRewardBoom.GetLength(0);
        for (int i = 0; i < nSize; ++i)
        {
            Component[] animes = GetUI(m_anRewardBoom[i]).GetComponentsInChildren<Component>(true);

            for (int j = 0; j < animes.Length; ++j)
            {
                Type tt = animes[j].GetType();
                if (tt == typeof(TweenColor) || tt == typeof(TweenScale))
                {
                    UITweener _ut = (UITweener)(animes[j]);
                    _ut.enabled = active;
                    _ut.Reset(false);
                    _ut.Play(active);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Creates an instance of the sound prefab under Prefabs/zSound and returns its AudioSource, or
    /// null when the prefab has none.
    /// </summary>
    AudioSource InitSound(string path)
    {
        UnityEngine.Object obj = ResourceSwitcher.Load("Prefabs/zSound/" + path);
        GameObject _Obj = (GameObject)Instantiate(obj);
        AudioSource _snd = (AudioSource)_Obj.GetComponent(typeof(AudioSource));
        if (_snd == null)
            return null;
        else
            return _snd;
    }

    /// <summary>
    /// Plays the reel click or the roulette step when effects are on, each from its own pool.
    /// </summary>
    void PlaySound(string name)
    {
        COptionControl l_pkOptionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
        if (l_pkOptionControl.EFx == COptionControl.E_FX.FX_ON)
        {
            if (name.Equals("fx_reel"))
            {
                // The first ten calls for a name each create a new instance, keyed 0 to 9.
                if (m_dicReelSound.Count < 10)
                {
                    AudioSource _Snd = InitSound(name);
                    m_dicReelSound.Add(m_dicReelSound.Count, _Snd);
                    _Snd.gameObject.SetActive(true);
                    _Snd.Play();
                }
                else
                {
                    // Once the pool is full, the first instance that is not playing is replayed.
                    // If all ten are busy, the fallback key is not in the pool and the sound is
                    // dropped.
                    int index = 20;
                    foreach (int key in m_dicReelSound.Keys)
                    {
                        if (m_dicReelSound[key].isPlaying == false)
                        {
                            index = key;
                            break;
                        }
                    }
                    if (m_dicReelSound.ContainsKey(index))
                    {
                        m_dicReelSound[index].gameObject.SetActive(true);
                        m_dicReelSound[index].Play();
                    }
                }
            }

            if (name.Equals("fx_roulette"))
            {
                if (m_dicRouletteSound.Count < 10)
                {
                    AudioSource _Snd = InitSound(name);
                    m_dicRouletteSound.Add(m_dicRouletteSound.Count, _Snd);
                    _Snd.gameObject.SetActive(true);
                    _Snd.Play();
                }
                else
                {
                    int index = 10;
                    foreach (int key in m_dicRouletteSound.Keys)
                    {
                        if (m_dicRouletteSound[key].isPlaying == false)
                        {
                            index = key;
                            break;
                        }
                    }
                    if (m_dicRouletteSound.ContainsKey(index))
                    {
                        m_dicRouletteSound[index].gameObject.SetActive(true);
                        m_dicRouletteSound[index].Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// One half of the caption loop: it shows the grade and stat captions for option cards, then
    /// schedules OptionTween for 1 s later, and the two keep calling each other.
    /// </summary>
    IEnumerator OptionTweenFinished(float time)
    {
        yield return new WaitForSeconds(time);
        
        if (m_bOptionEnabled0)
        {
            ActiveUI("txt_item_option" + SLOT_1_OBJECT_ID, false);
            ActiveUI("txt_item_g_num" + SLOT_1_OBJECT_ID, true, true);
            ActiveUI("img_chapter_bg" + SLOT_1_OBJECT_ID, true, true);
            ActiveUI("txt_item_g" + SLOT_1_OBJECT_ID, false, true);
            ActiveUI("txt_item_Rarity" + SLOT_1_OBJECT_ID, false, true);
            ActiveUI("image_grade" + SLOT_1_OBJECT_ID, true, true);
            ActiveUI("txt_item_stat" + SLOT_1_OBJECT_ID, true, true);
        }
		
		if (m_bOptionEnabled1)
		{
			ActiveUI("txt_item_option" + SLOT_2_OBJECT_ID, false);
			ActiveUI("txt_item_g_num" + SLOT_2_OBJECT_ID, true, true);
			ActiveUI("img_chapter_bg" + SLOT_2_OBJECT_ID, true, true);
			ActiveUI("txt_item_g" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("txt_item_Rarity" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("image_grade" + SLOT_2_OBJECT_ID, true, true);
			ActiveUI("txt_item_stat" + SLOT_2_OBJECT_ID, true, true);
		}
		
		if (m_bOptionEnabled2)
		{
			ActiveUI("txt_item_option" + SLOT_3_OBJECT_ID, false);
			ActiveUI("txt_item_g_num" + SLOT_3_OBJECT_ID, true, true);
			ActiveUI("img_chapter_bg" + SLOT_3_OBJECT_ID, true, true);
			ActiveUI("txt_item_g" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("txt_item_Rarity" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("image_grade" + SLOT_3_OBJECT_ID, true, true);
			ActiveUI("txt_item_stat" + SLOT_3_OBJECT_ID, true, true);
		} 
		
		StartCoroutine(OptionTween(1.0f));
    }
    
	/// <summary>
	/// The other half: it shows the option caption in place of the grade and stat captions.
	/// </summary>
	IEnumerator OptionTween(float time)
    {
        yield return new WaitForSeconds(time);
		
		if (m_bOptionEnabled0)
		{
			ActiveUI("txt_item_option" + SLOT_1_OBJECT_ID, true, true);
			ActiveUI("txt_item_g_num" + SLOT_1_OBJECT_ID, false, true);
			ActiveUI("img_chapter_bg" + SLOT_1_OBJECT_ID, false, true);
			ActiveUI("txt_item_g" + SLOT_1_OBJECT_ID, false, true);
			ActiveUI("txt_item_Rarity" + SLOT_1_OBJECT_ID, false, true);
			ActiveUI("image_grade" + SLOT_1_OBJECT_ID, false, true);
			ActiveUI("txt_item_stat" + SLOT_1_OBJECT_ID, false, true);
		}
		
		if (m_bOptionEnabled1)
		{
			ActiveUI("txt_item_option" + SLOT_2_OBJECT_ID, true, true);
			ActiveUI("txt_item_g_num" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("img_chapter_bg" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("txt_item_g" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("txt_item_Rarity" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("image_grade" + SLOT_2_OBJECT_ID, false, true);
			ActiveUI("txt_item_stat" + SLOT_2_OBJECT_ID, false, true);
		}
		
		if (m_bOptionEnabled2)
		{
			ActiveUI("txt_item_option" + SLOT_3_OBJECT_ID, true, true);
			ActiveUI("txt_item_g_num" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("img_chapter_bg" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("txt_item_g" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("txt_item_Rarity" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("image_grade" + SLOT_3_OBJECT_ID, false, true);
			ActiveUI("txt_item_stat" + SLOT_3_OBJECT_ID, false, true);
		}
		
        StartCoroutine(OptionTweenFinished(1.0f));
    }
	
	/// <summary>
	/// Buy caption loop, run in gacha mode only and paused during the roulette: every second,
	/// untaken cards switch between their price and the buy label. Board entries 0 to 2 must exist
	/// by the time it first runs.
	/// </summary>
	IEnumerator BuyTweenFinished(float time)
	{
        yield return new WaitForSeconds(time);
		
        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			if (m_bFxSelect == false)
			{
				if( m_dicLotteryBoard[0].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_1_OBJECT_ID, true, true);
					ActiveUI("txt_cost" + SLOT_1_OBJECT_ID, true, true);
					ActiveUI("txt_buy" + SLOT_1_OBJECT_ID, false, true);
				}
				if( m_dicLotteryBoard[1].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_2_OBJECT_ID, true, true);
					ActiveUI("txt_cost" + SLOT_2_OBJECT_ID, true, true);
					ActiveUI("txt_buy" + SLOT_2_OBJECT_ID, false, true);
				}			
				if( m_dicLotteryBoard[2].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_3_OBJECT_ID, true, true);
					ActiveUI("txt_cost" + SLOT_3_OBJECT_ID, true, true);
					ActiveUI("txt_buy" + SLOT_3_OBJECT_ID, false, true);
				}
			}
		}
		
		StartCoroutine(BuyTween(1.0f));
	}
	
	IEnumerator BuyTween(float time)
	{			
        yield return new WaitForSeconds(time);
        if (CSingleton<CGlobalUI>.Instance.RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			if (m_bFxSelect == false)
			{
				if( m_dicLotteryBoard[0].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_1_OBJECT_ID, false, true);
					ActiveUI("txt_cost" + SLOT_1_OBJECT_ID, false, true);
					ActiveUI("txt_buy" + SLOT_1_OBJECT_ID, true, true);
				}
				if( m_dicLotteryBoard[1].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_2_OBJECT_ID, false, true);
					ActiveUI("txt_cost" + SLOT_2_OBJECT_ID, false, true);
					ActiveUI("txt_buy" + SLOT_2_OBJECT_ID, true, true);
				}			
				if( m_dicLotteryBoard[2].m_iPickState == 0)
				{
					ActiveUI("cost_image" + SLOT_3_OBJECT_ID, false, true);
					ActiveUI("txt_cost" + SLOT_3_OBJECT_ID, false, true);
					ActiveUI("txt_buy" + SLOT_3_OBJECT_ID, true, true);
				}
			}
		}

		StartCoroutine(BuyTweenFinished(1.0f));
	}
}
