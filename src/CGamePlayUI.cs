/*
 * Runs the in-game play screen. On startup it builds the loading panel, the HUD, the joystick and
 * the skill buttons. Each frame it advances the client and the attack button, and on PvP maps it
 * drives an eight-half-turn cycle that alternates defense and attack. The turn state lives in
 * GameMode.m_eCurrTurn and the phase clock in fBotTimer. Both are moved by UpdateTurn, by PvP sync
 * packets routed through NetworkMessageParser, or by ChangeToBotGame when the opponent stays
 * silent for 3 seconds. In bot games UpdateBotPlayer plays the opponent's shots during the
 * player's defense turn, and button handlers send sync packets before applying the same action
 * locally.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkLibrary;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using PVPServer;
using GameServer;

public class CGamePlayUI : CUI
{
    /// <summary>
    /// The shown code never reads this constant; the rolling buttons are governed by
    /// CInput.EnableMove instead.
    /// </summary>
    private const int ROLL_COUNT = 3;

    /// <summary>
    /// Path index for the current turn, taken from CMapManager.TakePvPPath or read from the
    /// opponent's start-defense packet. -1 means no path is set, and then the Go*Turn methods leave
    /// the unit paths alone.
    /// </summary>
    private int nBotAttackStep = -1;
    /// <summary>
    /// Dodge slot 0..2 chosen for the defense turn, with -1 meaning none is chosen yet. The
    /// 12-second turn is split into three 4-second windows, and IsAvoidArea tests the window with
    /// this index, so slot 2 covers 8..12 s of elapsed defense time.
    /// </summary>
    private int nBotFinalAvoidStep = -1;

    /// <summary>
    /// Third of the defense turn in which the bot may not pick a skill, checked against
    /// nBotShootCount in CanUseBotSkill. InitBotAI resets it to 4. During defense nBotShootCount
    /// only reaches 0..2, so 4 blocks nothing until a skill shot lowers it.
    /// </summary>
    private int nBotChangeToAttackStep = 4;
    /// <summary>
    /// Current third of the defense turn, as (int)(3 * fBotTimer / 12): 0 for 0..4 s, 1 for 4..8 s,
    /// 2 for 8..12 s.
    /// </summary>
    private int nBotShootCount = 0;

	/// <summary>
	/// Shared phase clock in seconds. The start value -1 marks a ready phase entered for the first
	/// time, which UpdateTurn sets up and zeroes. The clock counts up in every phase except attack,
	/// where GoPvPAttackTurn sets it to 12 and it counts down.
	/// </summary>
	float fBotTimer = -1f;
	float fBotWaitTimer;
	/// <summary>
	/// Aim fraction (0..1) the bot waits to reach before it shoots.
	/// </summary>
	float fBotShootCharge;
	/// <summary>
	/// Seconds the bot has spent charging its current shot; divided by the unit's fAimSpread to get
	/// the aim fraction.
	/// </summary>
	float fBotChargeTimer;
	/// <summary>
	/// Cooldown after a bot shot. While it is above zero, UpdateBotPlayer only counts it down and
	/// does nothing else.
	/// </summary>
	float fBotAttackTimer;
	/// <summary>
	/// Set when the bot itself calls AttackReady, so the shoot branch fires only for attacks the
	/// bot started.
	/// </summary>
	bool bBotIsAttacking;
	/// <summary>
	/// Tutorial flag set after the shot that follows bBotAutoHit. The next CanBotAttackReady uses
	/// it to show the normal-avoid tutorial and then raises bBotSelectSkillCount.
	/// </summary>
	bool bBotAdjustCount;
	/// <summary>
	/// Tutorial flag that blocks bot skills, caps a partial charge at 0.5 and turns off random aim
	/// error. It is cleared after the next bot shot.
	/// </summary>
	bool bBotSelectSkillCount;
	/// <summary>
	/// Tutorial flag raised by UpdatePvPAvoidArea when the player first enters the dodge window. It
	/// makes CanUseBotSkill return true, and after that shot it selects the fBotMaxTimer cooldown
	/// and raises bBotAdjustCount.
	/// </summary>
	bool bBotAutoHit;
	bool m_bGameReady;
	/// <summary>
	/// True at once when the mode needs no PvP network; otherwise it turns true only after a
	/// successful PVP_C_GAME_COMPLETE_LOADING.
	/// </summary>
	bool m_bNetworkLoading;
	/// <summary>
	/// Whether the elapsed turn time lies inside the chosen dodge window. It is recomputed every
	/// frame in the defense and attack phases, cleared at each turn end, and exposed through
	/// AvoidArea.
	/// </summary>
	bool m_bAvoidArea;
	/// <summary>
	/// One-shot tutorial flags. Each one is cleared the first time its tutorial step is shown.
	/// </summary>
	bool m_bTutorialAvoidShoot = true;
	bool m_bTutorialAvoidGuide = true;
	bool bTutorialShootAP = true;
    public event Action<string> onTelephoneStateEvent;

	/// <summary>
	/// Bot cooldown in seconds applied after the bot shot that follows bBotAutoHit.
	/// </summary>
	public static float fBotMaxTimer = 0.9f;
	/// <summary>
	/// Aim fraction at which the bot fires when it has picked a skill.
	/// </summary>
	public static float fBotPower = 0.25f;
	/// <summary>
	/// Largest distance of the random aim error added to a plain bot shot. It is scaled by a 0..100
	/// percent draw, so a draw of 50 gives 1.75 units.
	/// </summary>
	public static float fBotRange = 3.5f;
	/// <summary>
	/// Bot cooldown in seconds applied after every other bot shot.
	/// </summary>
	public static float fBotAutoHitTimer = 0.5f;

    /// <summary>
    /// One-in-N chance, per attack the bot starts, of trying to use a skill.
    /// </summary>
    public static int nSelectEffectCount = 3;
    /// <summary>
    /// One-in-N chance that a plain bot shot gets a random aim error.
    /// </summary>
    public static int nSelectSkillCount = 3;
    /// <summary>
    /// One-in-N chance that the bot charges to full (1.0) instead of a partial charge.
    /// </summary>
    public static int nRandomShootCount = 2;
    /// <summary>
    /// Lower bound, in percent, of a partial bot charge. With 50, the charge is (50 + draw) / 100,
    /// so a draw of 0 gives 0.50 and a draw of 20 gives 0.70.
    /// </summary>
    public static int nShootSuccessRate = 50;

    /// <summary>
    /// A ringing phone opens the give-up popup only in modes without a PvP network connection. In a
    /// networked match the call is ignored.
    /// </summary>
    public override void onTelephoneState(string p_strState)
    {
        if (p_strState.Contains("ring") && CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork() == false)
        {
            OpenGiveUp();
        }
    }

    /// <summary>
    /// Converts fBotTimer to elapsed defense-style time and tests it against the window of
    /// nBotFinalAvoidStep. In attack the clock counts down from 12, so 12 - timer is the elapsed
    /// time: with 9 s left that gives 3 s. Both bounds are inclusive, so with slot 1 any time from
    /// 4 to 8 s counts. Phases other than defense and attack always return false.
    /// </summary>
    private bool IsAvoidArea()
    {
        float timer = fBotTimer;
        switch (CSingleton<CClient>.Instance.GameMode.m_eCurrTurn)
        {
            case CGameMode.e_TurnType.attack:
                timer = 12f - timer;
                break;
            case CGameMode.e_TurnType.defense:
                break;
            default:
                {
                    return false;
                }
        }

        // Window start is slot * 4 s; the next check uses the window end, (slot + 1) * 4 s.
        if (timer < (nBotFinalAvoidStep * 12f / 3f))
        {
            return false;
        }
        if (timer > ((nBotFinalAvoidStep + 1) * 12f / 3f))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets up the play state before any Start runs. It initialises the client and the UI, shows
    /// the loading panel already at 100 percent with the stored loading texture and hint, and
    /// attaches a camera animator if the main camera has none.
    /// </summary>
    void Awake()
    {
        m_nDepth = CDefine._UI_DEPTH;
        CSingleton<CState>.Instance.game_state = CState.GAME_STATE.GAME_STATE_PLAY;
        CSingleton<CClient>.Instance.Init();
        this.InitUI();
        this.Init3DUI();
        // Offline modes count as loaded immediately. Networked PvP waits for the complete-loading
        // packet to set this flag.
        m_bNetworkLoading = !CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork();

        // Loading UI Loading Popup
        GameObject obPopup_Loading = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel"));
        this.AddDynamicUI(obPopup_Loading.transform, "Anchor");

        ((UISlider)GetUI("Loading_set_Progress_Bar")).value = 1.0f;

        this.EditUILabelText("Loading_set_txt_loading", "Loading...100");
        Texture2D texture_map_back = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.m_strLoadingTexPath, typeof(Texture2D)) as Texture2D;
        this.EditUITexture("Loading_set_bg", texture_map_back);
        this.EditUILabelText("Loading_set_txt_hint", CSingleton<CGlobalUI>.Instance.m_strLoadingHint);

        GameObject cameraObject = GameObject.Find("Main Camera");
        if (cameraObject != null)
        {
            Animator camAni = cameraObject.GetComponent<Animator>();
            // The animator and the CAnimatorCam are added only once. A camera that already has an
            // Animator keeps its own setup and leaves camMgr.m_AnimatorCam untouched.
            if (camAni == null)
            {
                AnimatorOverrideController cameraAniCtl = (AnimatorOverrideController)ResourceSwitcher.Load("Prefabs/Animator/camera", typeof(AnimatorOverrideController));

                CCameraManager camMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

                camAni = cameraObject.AddComponent<Animator>();
                camAni.runtimeAnimatorController = cameraAniCtl;
                // AlwaysAnimate keeps camera animation running even when the animated object is
                // not being rendered.
                camAni.cullingMode = AnimatorCullingMode.AlwaysAnimate;

                camMgr.m_AnimatorCam = cameraObject.AddComponent<CAnimatorCam>();
            }
        }
    }

    /// <summary>
    /// Clears the force-off list, then builds the base HUD and the joystick. The PvP overlay is
    /// built only on PvP maps, because UpdateTurn and the avoid buttons depend on the widgets it
    /// creates.
    /// </summary>
    void Start()
    {
        CSingleton<CGlobalUI>.Instance.m_listForceOffInit.Clear();

        SetUIBaseSet();
        SetJoystick();
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            SetPvPSet();
        }
    }

    void Update()
    {
        // Client state advances before the UI reads it. The attack-button check runs every frame
        // so that releasing the joystick can fire a charged shot.
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        UpdateAttackButton();
        // Turn logic runs only on PvP maps, only while the state is playing, and only until eight
        // half-turns are done. After the eighth, FinishPVP takes over.
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && CSingleton<CClient>.Instance.GameMode.m_nTurnCount < 8 && CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            UpdateTurn();
        }
    }

    /// <summary>
    /// Drives one half-turn per phase chain: ready (5 s to pick) -&gt; sync (up to 3 s waiting for
    /// the opponent) -&gt; begin (2.5 s round banner) -&gt; defense or attack (12 s). A paused game
    /// (IsManualPause) freezes every phase clock.
    /// </summary>
    private void UpdateTurn()
    {
        // A running replay, such as the final-shot replay FinishPVP starts, freezes the turn clock
        // and all turn transitions.
        CReplayManager mgrReplay = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
        if (mgrReplay.m_eReplayState != E_REPLAY_STATES.REPLAY_NONE)
        {
            return;
        }

        CGameMain mgrMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);

        switch (CSingleton<CClient>.Instance.GameMode.m_eCurrTurn)
        {
            case CGameMode.e_TurnType.ready_defense:
                {
                    // Runs only when the ready phase is entered with the clock still negative. It
                    // sets up the defense UI, zeroes the clock and skips this frame's timing, so
                    // the 5-second count starts on the next frame.
                    if (this.fBotTimer < 0)
                    {
                        this.ActiveUI("uilabel_ap", false);
                        this.ActiveUI("txt_ap", false);
                        this.AddFadeUI("play_pvp_set(Clone)", 0, 0.3f, true);
                        ReadyPvPDefenseTurn();

                        this.fBotTimer = 0;

                        return;
                    }
                    else if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    // After 5 s of choosing, SyncPvPDefenseTurn moves to sync, locks a random
                    // dodge slot if none was picked, and zeroes the clock.
                    if (this.fBotTimer >= 5)
                    {
                        SyncPvPDefenseTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.sync_defense:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    // In a networked game the start-attack reply moves the state to begin_defense
                    // before this point. If 3 s pass without it, the match falls back to a bot
                    // game and the turn starts anyway.
                    if (this.fBotTimer >= 3)
                    {
                        ChangeToBotGame();

                        BeginPvPDefenseTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.begin_defense:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    if (this.fBotTimer >= 2.5f)
                    {
                        GoPvPDefenseTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.defense:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    // A defense turn ends after 12 s. The count goes up first, so going from 7 to
                    // 8 finishes the match instead of readying another attack.
                    if (this.fBotTimer >= 12f)
                    {
                        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.ready_attack;
                        CSingleton<CClient>.Instance.GameMode.m_nTurnCount++;

                        this.ActiveUI("txt_avoid", false);
                        m_bAvoidArea = false;

                        if (CSingleton<CClient>.Instance.GameMode.m_nTurnCount >= 8)
                        {
                            FinishPVP();
                        }
                        else
                        {
                            ReadyPvPAttackTurn();

                            this.fBotTimer = 0.0f;
                        }
                    }
                    else
                    {
                        // The avoid label is refreshed only when the window state changes, so
                        // UpdatePvPAvoidArea and its one-time tutorial step run on edges, not
                        // every frame.
                        m_bAvoidArea = IsAvoidArea();
                        if (m_bAvoidArea != GetActiveUI("txt_avoid"))
                        {
                            UpdatePvPAvoidArea();
                        }
                        // The AP bar fills from 0 to 1 over the 12-second defense, for example 0.5
                        // at 6 s.
                        UpdateAPBar((this.fBotTimer / 12f));
                        // The bot opponent shoots only during the player's defense turn.
                        UpdateBotPlayer();
                    }
                }
                break;
            case CGameMode.e_TurnType.ready_attack:
                {
                    // First-time setup for a ready-attack phase, mirroring the defense branch.
                    // Later attack turns are readied directly when a defense turn ends.
                    if (this.fBotTimer < 0)
                    {
                        this.ActiveUI("avoid_sel_set", false, false);
                        this.AddFadeUI("play_pvp_set(Clone)", 0, 0.3f, true);

                        ReadyPvPAttackTurn();

                        this.fBotTimer = 0;

                        return;
                    }
                    else if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    // After 5 s, SyncPvPAttackTurn moves to sync. In a bot game it also starts the
                    // attack turn immediately.
                    if (this.fBotTimer >= 5)
                    {
                        SyncPvPAttackTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.sync_attack:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    // The networked attacker waits up to 3 s for the opponent's start-defense
                    // packet. When it times out, the bot picks a random dodge slot, because none
                    // arrived from the opponent.
                    if (this.fBotTimer >= 3)
                    {
                        ChangeToBotGame();

                        nBotFinalAvoidStep = CDefine.RANDOM.Next(3);
                        BeginPvPAttackTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.begin_attack:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        this.fBotTimer += Time.deltaTime;
                    }

                    if (this.fBotTimer >= 2.5f)
                    {
                        GoPvPAttackTurn();
                    }
                }
                break;
            case CGameMode.e_TurnType.attack:
                {
                    if (!mgrMain.IsManualPause)
                    {
                        // Attack time runs down from 12, so the AP bar drains from 1 to 0.
                        this.fBotTimer -= Time.deltaTime;
                    }
                    if (this.fBotTimer <= 0)
                    {
                        // When the attack time runs out, the next phase is ready_defense. The same
                        // 8-turn limit is checked after the count goes up.
                        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.ready_defense;
                        CSingleton<CClient>.Instance.GameMode.m_nTurnCount++;

                        m_bAvoidArea = false;

                        if (CSingleton<CClient>.Instance.GameMode.m_nTurnCount >= 8)
                        {
                            FinishPVP();
                        }
                        else
                        {
                            ReadyPvPDefenseTurn();

                            this.fBotTimer = 0;
                        }
                    }
                    else
                    {
                        UpdateAPBar((this.fBotTimer / 12f));
                        m_bAvoidArea = IsAvoidArea();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Plays the bot opponent during the player's defense turn. It does nothing outside bot games,
    /// while paused, or during the post-shot cooldown. In Idle it may pick a skill and a target
    /// charge, then calls AttackReady. In the aiming states it grows the aim fraction until it
    /// reaches the target charge, then shoots and starts a cooldown.
    /// </summary>
    private void UpdateBotPlayer()
    {
        if (CSingleton<CClient>.Instance.GameMode.GetBotGame() == false)
        {
            return;
        }

        CGameMain mgrMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        if (mgrMain.IsManualPause == true)
        {
            return;
        }

        if (fBotAttackTimer > 0)
        {
            fBotAttackTimer -= Time.deltaTime;

            if (fBotAttackTimer < 0)
            {
                fBotAttackTimer = 0;
            }

            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        // The bot is whichever unit is not the local account's unit; without one there is nothing
        // to play.
        CUnit botUnit = mgrUnit.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID);
        if (botUnit == null)
        {
            return;
        }

        // Index of the current third of the turn, used to keep skill use out of the third that
        // nBotChangeToAttackStep names.
        nBotShootCount = (int)(3 * fBotTimer / 12f);

        switch (botUnit.AnimCurState)
        {
            case CAnimatorController.e_State.Idle:
                // wait attack
                if (CanBotAttackReady(botUnit))
                {
                    // byte.MaxValue stands for no skill chosen in this method.
                    byte nSkillID = byte.MaxValue;

                    if (CanUseBotSkill())
                    {
                        // Candidate slots are checked in the order necklace 0, ring 1, earring 2,
                        // and one of the valid ones is drawn at random. CanSelectSkill cancels any
                        // skill the unit already holds as it checks.
                        List<byte> listSkillID = new List<byte>();
                        if (CanSelectSkill(botUnit, 0, botUnit.cUser.User_Info.EquipNecklaceId))
                        {
                            listSkillID.Add(0);
                        }
                        if (CanSelectSkill(botUnit, 1, botUnit.cUser.User_Info.EquipRingId))
                        {
                            listSkillID.Add(1);
                        }
                        if (CanSelectSkill(botUnit, 2, botUnit.cUser.User_Info.EquipEarringId))
                        {
                            listSkillID.Add(2);
                        }

                        if (listSkillID.Count > 0)
                        {
                            nSkillID = listSkillID[CDefine.RANDOM.Next(listSkillID.Count)];
                        }
                    }

                    if (nSkillID == byte.MaxValue)
                    {
                        // A plain shot either charges fully (a 1-in-nRandomShootCount chance) or
                        // takes a partial charge. The partial charge is 0.5 in the tutorial step,
                        // or between nShootSuccessRate percent and just under 100 percent
                        // otherwise.
                        fBotShootCharge = CDefine.RANDOM.Next(nRandomShootCount) == 0 ?
                            1.0f :
                            (bBotSelectSkillCount ? 0.5f : (nShootSuccessRate + CDefine.RANDOM.Next(100 - nShootSuccessRate)) / 100.0f);
                        botUnit.fAimPercent = 0;
                        fBotChargeTimer = 0;
                    }
                    else
                    {
                        CAIManager mgrAI = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

                        // Skill shots fire at the fixed fBotPower charge.
                        fBotShootCharge = fBotPower;
                        fBotChargeTimer = 0;
                        mgrAI.CreatePlayerSkill(botUnit, nSkillID);
                    }

                    botUnit.AttackReady();
                    bBotIsAttacking = true;
                }
                break;
            case CAnimatorController.e_State.AttackReady:
            case CAnimatorController.e_State.AttackIdle:
                // wait shoot
                if (bBotIsAttacking)
                {
                    CUnit userUnit = mgrUnit.GetUserUnit();
                    fBotChargeTimer += Time.deltaTime;
                    // The aim fraction is the charge time over fAimSpread, capped at 1. With
                    // fAimSpread 2 and a target of 0.75, the bot fires after 1.5 s of charging.
                    botUnit.fAimPercent = fBotChargeTimer / botUnit.PlayerInfo.fAimSpread;
                    if (botUnit.fAimPercent > 1)
                    {
                        botUnit.fAimPercent = 1;
                    }
                    if (botUnit.fAimPercent >= fBotShootCharge)
                    {
                        // 255 means no skill is active on the bot, so this is a plain shot aimed
                        // at the player's bound center.
                        if (botUnit.PlayerInfo.m_UseSkillIndex == 255)
                        {
                            Vector3 error = Vector3.zero;
                            if (!bBotSelectSkillCount && CDefine.RANDOM.Next(nSelectSkillCount) == 0)
                            {
                                float distance = fBotRange * CDefine.RANDOM.Next(101) / 100;
                                float angle = CDefine.RANDOM.Next(360);
                                // Rotating forward about the x axis places the error on a circle
                                // in the y-z plane, with radius up to fBotRange.
                                error = Quaternion.AngleAxis(angle, Vector3.right) * Vector3.forward * distance;
                            }

                            botUnit.v3PlayersVec = userUnit.v3OffsetOrgBoundCenter + error;
                        }
                        else
                        {
                            botUnit.v3PlayersVec = userUnit.v3OffsetOrgBoundCenter;

                            // A skill shot keeps the defender as its target. This matches what the
                            // network side does when is_range is set.
                            botUnit.cOtherAttackUnit = userUnit;

                            // After a skill shot inside the dodge window, the current third is
                            // barred from further skills. Outside the window the barred third
                            // steps down by one, so starting from 4 it first becomes 3, which
                            // matches no third, and then 2.
                            this.nBotChangeToAttackStep = m_bAvoidArea ? nBotShootCount : nBotChangeToAttackStep - 1;
                        }

                        botUnit.AttackShoot();
                        // Clears charge state and bBotIsAttacking, so the next Idle frame may
                        // start a new attack after the cooldown.
                        ResetBotAI();
                        if (bBotSelectSkillCount)
                        {
                            bBotSelectSkillCount = false;
                        }
                        if (bBotAutoHit)
                        {
                            fBotAttackTimer = fBotMaxTimer;

                            bBotAdjustCount = true;
                            bBotAutoHit = false;
                        }
                        else
                        {
                            fBotAttackTimer = fBotAutoHitTimer;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns true outside the tutorial. In the tutorial it holds the bot back just before the
    /// dodge window, so a shot does not land before the window opens. With slot 2 (window at 8 s)
    /// and fAimSpread 1, attacks are refused from 6.8 s until 8 s.
    /// </summary>
    private bool CanBotAttackReady(CUnit botUnit)
    {
        if (CSingleton<CClient>.Instance.GameMode.m_bIsTutorial)
        {
            float fAvoidStep = nBotFinalAvoidStep * 12f / 3;
            if (fBotTimer < fAvoidStep && fAvoidStep - fBotTimer <= botUnit.PlayerInfo.fAimSpread + 0.2f)
            {
                return false;
            }

            // The first attack after the auto-hit shot shows the normal-avoid tutorial and
            // highlights the chosen slot. It then switches to the restricted tutorial shot.
            if (bBotAdjustCount)
            {
                CTutorialControl ctlTutorial = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
                ctlTutorial.ActivateTutorial(this, CTutorialControl.e_Type.pvp_normal_avoid, 0);
                this.EnableSelfTweener("avoid_bg_ani_" + this.nBotFinalAvoidStep, true);

                bBotAdjustCount = false;
                bBotSelectSkillCount = true;
            }
        }
        return true;
    }

    /// <summary>
    /// Decides whether the bot tries a skill on this attack. The tutorial flags take priority: the
    /// restricted step forbids skills, the auto-hit step forces one, and skills stay off until the
    /// avoid guide has been shown. Otherwise a skill needs the current third to differ from the
    /// barred one and a 1-in-nSelectEffectCount draw.
    /// </summary>
    private bool CanUseBotSkill()
    {
        if (CSingleton<CClient>.Instance.GameMode.m_bIsTutorial)
        {
            if (bBotSelectSkillCount)
            {
                return false;
            }
            else if (bBotAutoHit)
            {
                return true;
            }
            else if (m_bTutorialAvoidGuide)
            {
                return false;
            }
        }
        return nBotChangeToAttackStep != nBotShootCount && CDefine.RANDOM.Next(nSelectEffectCount) == 0 && true;
    }

    /// <summary>
    /// Shows a 0..1 fraction as a truncated percent label and as the bar fill, so 0.456 shows "45
    /// %".
    /// </summary>
    private void UpdateAPBar(float fTime)
    {
        this.EditUILabelText("uilabel_ap", ((int)(fTime * 100)).ToString() + " %");
        this.EditUISpriteFillAmount("ap_bar_fill", fTime);
    }

    /// <summary>
    /// The option button opens the give-up popup only while playing, not already heading to the
    /// result, and with neither a win nor a loss set.
    /// </summary>
    void EH_btn_Pause()
    {
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        if (!CSingleton<CClient>.Instance.GameMode.m_bWin && !CSingleton<CClient>.Instance.GameMode.m_bLose)
        {
            OpenGiveUp();
        }
    }

    /// <summary>
    /// Routes PvP sync packets to their handlers by sub-type. Each handler returns early on a
    /// nonzero sError, and sub-types not listed here are ignored.
    /// </summary>
    public override void NetworkMessageParser(CPVPPacket.SUB _sub, PKS_PACKET packetData)
    {
        switch (_sub)
        {
            case CPVPPacket.SUB.PVP_C_GAME_COMPLETE_LOADING:
                ProcessPVP_C_GAME_COMPLETE_LOADING(packetData as CPVPPacket.PVP_C_GAME_COMPLETE_LOADING);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_START_DEFENSE:
                ProcessPVP_C_SYNK_START_DEFENSE(packetData as CPVPPacket.PVP_C_SYNK_START_DEFENSE);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_START_ATTACK:
                ProcessPVP_C_SYNK_START_ATTACK(packetData as CPVPPacket.PVP_C_SYNK_START_ATTACK);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_SKILL_READY:
                ProcessPVP_C_SYNK_SKILL_READY(packetData as CPVPPacket.PVP_C_SYNK_SKILL_READY);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_ATTACK_READY:
                ProcessPVP_C_SYNK_ATTACK_READY(packetData as CPVPPacket.PVP_C_SYNK_ATTACK_READY);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_ATTACK_SHOOT:
                ProcessPVP_C_SYNK_ATTACK_SHOOT(packetData as CPVPPacket.PVP_C_SYNK_ATTACK_SHOOT);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_DAMAGE:
                ProcessPVP_C_SYNK_DAMAGE(packetData as CPVPPacket.PVP_C_SYNK_DAMAGE);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_CREATE_MONSTER:
                ProcessPVP_C_SYNK_CREATE_MONSTER(packetData as CPVPPacket.PVP_C_SYNK_CREATE_MONSTER);
                break;
            case CPVPPacket.SUB.PVP_C_SYNK_REMOVE_UNIT:
                ProcessPVP_C_SYNK_REMOVE_UNIT(packetData as CPVPPacket.PVP_C_SYNK_REMOVE_UNIT);
                break;
        }
    }

    public override void NetworkMessageParser(CGamePacket.SUB _sub, PKS_PACKET packetData)
    {
    }

    /// <summary>
    /// Logs the error code, and on success seeds CRandomTable from the packet's myID and marks
    /// network loading as done.
    /// </summary>
    private void ProcessPVP_C_GAME_COMPLETE_LOADING(CPVPPacket.PVP_C_GAME_COMPLETE_LOADING ansPacket)
    {
        CDefine.DebugLog("PVP_C_GAME_COMPLETE_LOADING error:----------------------------------------" + (CommonNet.ErrorNum)ansPacket.sError);
        if (ansPacket.sError != 0)
        {
            return;
        }

        CSingleton<CRandomTable>.Instance.SetRandomSeed(ansPacket.myID.n);
        m_bNetworkLoading = true;
    }

    /// <summary>
    /// Arrives when the opponent has locked its dodge slot and path and started its defense. This
    /// client becomes the attacker: it replies with start-attack, stores the slot and path read
    /// from gamePosUserID and gameRoomUserID, and begins the attack turn. In bot games the packet
    /// is ignored.
    /// </summary>
    private void ProcessPVP_C_SYNK_START_DEFENSE(CPVPPacket.PVP_C_SYNK_START_DEFENSE ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        if (!CSingleton<CClient>.Instance.GameMode.GetBotGame())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.SendC_PVP_SYNK_START_ATTACK();

            nBotFinalAvoidStep = ansPacket.gamePosUserID.n;
            nBotAttackStep = ansPacket.gameRoomUserID.n;

            BeginPvPAttackTurn();
        }
    }

    /// <summary>
    /// Answer to this client's start-defense request; it begins the defense turn. That is why the
    /// 3-second sync fallback does not fire in a connected match.
    /// </summary>
    private void ProcessPVP_C_SYNK_START_ATTACK(CPVPPacket.PVP_C_SYNK_START_ATTACK ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        if (!CSingleton<CClient>.Instance.GameMode.GetBotGame())
        {
            BeginPvPDefenseTurn();
        }
    }

    /// <summary>
    /// Mirrors the opponent's skill choice. Only slot values below 3 (necklace, ring, earring)
    /// create a skill.
    /// </summary>
    private void ProcessPVP_C_SYNK_SKILL_READY(CPVPPacket.PVP_C_SYNK_SKILL_READY ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.FindUserUnit(ansPacket.userID.n);
        if (unitUser != null)
        {
            if (ansPacket.skillState.n < 3)
            {
                CAIManager mgrAI = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
                mgrAI.CreatePlayerSkill(unitUser, ansPacket.skillState.n);
            }
        }
    }

    private void ProcessPVP_C_SYNK_ATTACK_READY(CPVPPacket.PVP_C_SYNK_ATTACK_READY ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitAttack = mgrUnit.FindUserUnit(ansPacket.userID.n);
        if (unitAttack != null)
        {
            unitAttack.AttackReady();
        }
    }

    /// <summary>
    /// Replays the opponent's shot. Only user-type shots are handled, and both shooter and target
    /// must exist.
    /// </summary>
    private void ProcessPVP_C_SYNK_ATTACK_SHOOT(CPVPPacket.PVP_C_SYNK_ATTACK_SHOOT ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitAttack = mgrUnit.FindUserUnit(ansPacket.userID.n);
        if (unitAttack == null)
        {
            return;
        }

        switch ((CUnit.e_UnitType)ansPacket.type.n)
        {
            case CUnit.e_UnitType.user:
                {
                    CUnit unitTarget = mgrUnit.FindUserUnit(ansPacket.target.n);
                    if (unitTarget == null)
                    {
                        return;
                    }

                    // is_range marks a skill shot, which keeps a direct target on the unit.
                    if (ansPacket.is_range.b)
                    {
                        // Only skill shots keep a direct target, matching the is_range flag the
                        // sender sets when cOtherAttackUnit is present.
                        unitAttack.cOtherAttackUnit = unitTarget;
                    }
                    // The aim point travels as an offset from the target's position. The sender
                    // flips its z before sending (see EH_btn_OnRelease_Attack0), and here it is
                    // added to the target's position as received.
                    unitAttack.v3PlayersVec = unitTarget.Move.m_Position + ansPacket.position.Vector3();
                    // Uses the sender's seed so this shot draws the same random sequence as on the
                    // sending side. The charge is carried in the exhausting_hp field.
                    unitAttack.m_nSeed = ansPacket.angle.n;
                    unitAttack.fAimPercent = ansPacket.exhausting_hp.f;

                    unitAttack.AttackShoot();
                }
                break;
        }
    }

    /// <summary>
    /// Applies a damage event from the opponent. The hit point is rebuilt from an offset relative
    /// to the target's position, and every other packet field is passed through to DamageProcess.
    /// </summary>
    private void ProcessPVP_C_SYNK_DAMAGE(CPVPPacket.PVP_C_SYNK_DAMAGE ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.FindUserUnit(ansPacket.packDamage.toUserID.n);
        if (unitUser == null)
        {
            return;
        }

        CUnit unitMonster = mgrUnit.FindUserUnit(ansPacket.packDamage.targetID.n);
        if (unitMonster == null)
        {
            return;
        }

        mgrUnit.DamageProcess(unitUser, unitMonster, ansPacket.packDamage.position.Vector3() + unitMonster.Move.m_Position, ansPacket.packDamage.angle.f, ansPacket.packDamage.isUser.b, (CCollisionProcess.e_CollisionPart)ansPacket.packDamage.state.n, ansPacket.packDamage.currentHp.f, ansPacket.packDamage.maxHp.f, ansPacket.packDamage.monsterType.n, ansPacket.packDamage.exhaustingHp.n, ansPacket.packDamage.turret_angle.f, ansPacket.packDamage.target_vec_length.f, ansPacket.packDamage.bullet_type.n, true);
    }

    private void ProcessPVP_C_SYNK_CREATE_MONSTER(CPVPPacket.PVP_C_SYNK_CREATE_MONSTER ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        // The random table is reseeded from runtimeIndex before the monster is created.
        CSingleton<CRandomTable>.Instance.SetRandomSeed(ansPacket.runtimeIndex.n);

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitMonster = mgrUnit.CreateMonster(ansPacket.isLeft.n, (byte)ansPacket.index.n, ansPacket.type.n, ansPacket.name.str, true);

        if (unitMonster == null)
        {
            return;
        }

        CMapManager mgrMap = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // isLeft selects the map action that owns the new monster. Only create-monster and
        // wave-invoke actions record the unit; other action types leave it unrecorded.
        CMapAction mapAction = mgrMap.GetMapAction(ansPacket.isLeft.n);

        switch (mapAction.Index)
        {
            case CMapAction.e_Action.createMonster:
                {
                    CMapActCreateMonster actCreateMonster = (CMapActCreateMonster)mapAction;
                    actCreateMonster.SetSaveUnit(unitMonster.iUnitID);
                }
                break;
            case CMapAction.e_Action.waveInvoke:
                {
                    CMapActWaveInvoke actWaveInvoke = (CMapActWaveInvoke)mapAction;
                    actWaveInvoke.SetSaveUnit(unitMonster.iUnitID, (byte)ansPacket.index.n);
                }
                break;
        }
    }

    private void ProcessPVP_C_SYNK_REMOVE_UNIT(CPVPPacket.PVP_C_SYNK_REMOVE_UNIT ansPacket)
    {
        if (ansPacket.sError != 0)
        {
            return;
        }

        // Reseeds the random table from userID before the unit is removed.
        CSingleton<CRandomTable>.Instance.SetRandomSeed(ansPacket.userID.n);

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        mgrUnit.RemoveUnit(ansPacket.runtimeIndex.n, true);
    }

    /// <summary>
    /// Fires the player's shot when joystick X input is active and the attack button is not held
    /// while the unit is aiming. This happens only when network sync data has been checked or the
    /// mode is offline.
    /// </summary>
    private void UpdateAttackButton()
    {
        if (CPVPPacket.isNetSyncDataCheck || !CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CUnit unitUser = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).GetUserUnit();
            if (CSingleton<CInput>.Instance.IsActiveJSInputX && unitUser != null && !GetUIButtonPressed("Joystick_attack0"))
            {
                switch (unitUser.AnimCurState)
                {
                    case CAnimatorController.e_State.AttackReady:
                    case CAnimatorController.e_State.AttackIdle:
                        // Plyaer attack
                        EH_btn_OnRelease_Attack0();
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Recomputes the rank score from the given counters and updates the rank sprite and the
    /// progress bar. The old rank is read back from the sprite's current name, so the sprite is
    /// replaced and the effect plays only when the rank actually changes.
    /// </summary>
    public void ResetRankPointUI(int _nRescueCount, int _nGearUpCount, int _nGearChangeCount, int _nRuneSocketingCount, int _nItemMixingCount, bool _bIsFirstLoad, bool _bEnableEffect)
    {
        CUnitControl ctlUnit = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);

        // Check map info
        CMapControl ctlMap = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo tagMapInfo = ctlMap.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);

        UISprite ui_sprite = (UISprite)GetUI("img_rank");

        if (ui_sprite == null || tagMapInfo.i_MapIdx == 0)
        {
            return;
        }

        // Survival maps always score as a first load.
        if (tagMapInfo.en_MapType == stMapInfo.e_Type.survival)
        {
            _bIsFirstLoad = true;
        }

        int nScore = ctlUnit.GetRankPoint(tagMapInfo.en_MapType, _nRescueCount, _nGearUpCount, _nGearChangeCount, _nRuneSocketingCount, _nItemMixingCount, ctlMap.MaxSurvivalZone, _bIsFirstLoad);
        int nBestRank = ctlUnit.GetBestRankPoint(_bIsFirstLoad);

        CUnitControl.e_Rank eRankOld = CUnitControl.e_Rank.Base;
        CUnitControl.e_Rank eRankNew = ctlUnit.GetRank(nScore);

        switch (ui_sprite.spriteName)
        {
            // Sprite names are one grade off from the enum: SS shows "result_rank_S" and S shows
            // "result_rank_A+".
            case "result_rank_S":
                eRankOld = CUnitControl.e_Rank.SS;
                break;
            case "result_rank_A+":
                eRankOld = CUnitControl.e_Rank.S;
                break;
            case "result_rank_A":
                eRankOld = CUnitControl.e_Rank.A;
                break;
            case "result_rank_B":
                eRankOld = CUnitControl.e_Rank.B;
                break;
            case "result_rank_C":
                eRankOld = CUnitControl.e_Rank.C;
                break;
            case "result_rank_D":
                eRankOld = CUnitControl.e_Rank.D;
                break;
            case "result_rank_E":
                eRankOld = CUnitControl.e_Rank.E;
                break;
            case "result_rank_F":
                eRankOld = CUnitControl.e_Rank.F;
                break;
            default:
                break;
        }

        if (eRankOld != eRankNew)
        {
            switch (eRankNew)
            {
                case CUnitControl.e_Rank.SS:
                    ui_sprite.spriteName = "result_rank_S";
                    break;
                case CUnitControl.e_Rank.S:
                    ui_sprite.spriteName = "result_rank_A+";
                    break;
                case CUnitControl.e_Rank.A:
                    ui_sprite.spriteName = "result_rank_A";
                    break;
                case CUnitControl.e_Rank.B:
                    ui_sprite.spriteName = "result_rank_B";
                    break;
                case CUnitControl.e_Rank.C:
                    ui_sprite.spriteName = "result_rank_C";
                    break;
                case CUnitControl.e_Rank.D:
                    ui_sprite.spriteName = "result_rank_D";
                    break;
                case CUnitControl.e_Rank.E:
                    ui_sprite.spriteName = "result_rank_E";
                    break;
                case CUnitControl.e_Rank.F:
                    ui_sprite.spriteName = "result_rank_F";
                    break;
            }

            if (_bEnableEffect)
            {
                this.EnableSelfTweener("img_rank_ani", true);
                this.EnableSelfTweener("img_rank", true);
            }
        }

        ui_sprite = (UISprite)GetUI("rank_bar_fill");
        if (ui_sprite == null)
        {
            return;
        }

        // Integer percent of the best rank score, for example 450 * 100 / 600 = 75. The fill only
        // animates when the whole percent differs from the bar's current fill.
        nScore = nScore * 100 / nBestRank;
        if (nScore != (int)(ui_sprite.fillAmount * 100))
        {
            this.AddUISpriteFillAmount("rank_bar_fill_back", 0, 1, ui_sprite.fillAmount, nScore / 100f);
            this.SetTweenerEnable("rank_bar_fill_back", true);
            this.EditUILabelText("txt_rank", nScore.ToString() + "%");
            ui_sprite.fillAmount = nScore / 100f;
        }
    }

    /// <summary>
    /// Shows the lost count; the two tweens play only when an effect is requested.
    /// </summary>
    public void ResetLostCountUI(int _nLostCount, bool _bEnableEffect)
    {
        this.EditUILabelText("lost_num", _nLostCount.ToString());
        if (_bEnableEffect)
        {
            this.EnableSelfTweener("lost_num_ani", true);
            this.EnableSelfTweener("lost_num", true);
        }
    }

    /// <summary>
    /// Shows the kill count; the two tweens play only when an effect is requested.
    /// </summary>
    public void ResetKillCountUI(int _nKillCount, bool _bEnableEffect)
    {
        this.EditUILabelText("score_num", _nKillCount.ToString());
        if (_bEnableEffect)
        {
            this.EnableSelfTweener("score_num_ani", true);
            this.EnableSelfTweener("score_num", true);
        }
    }

    /// <summary>
    /// Instantiates the base HUD, wires the chat and option buttons, and starts it hidden. It also
    /// hides all six mission slots and resets rank, kill and lost counters without effects. PvP
    /// maps also hide the score, rank and aim widgets.
    /// </summary>
    private void SetUIBaseSet()
    {
        GameObject obPopup_Stage = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_base_set"));
        obPopup_Stage.SetActive(true);
        this.AddDynamicUI(obPopup_Stage.transform, "Anchor");

        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_chat", "EH_btn_Chat", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_option", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_option", "EH_btn_Pause", UIButtonMessage.Trigger.OnClick);

        ActiveUI("play_base_set(Clone)", false, false);

        EditUILabelText("txt_step_mission", string.Empty);

        if(CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            ActiveUI("score_set", false);
            ActiveUI("rank_set", false);
            ActiveUI("aim_point", false);
            ActiveUI("aim_round", false);
        }
        for (int i = 0; i < 6; i++)
        {
            ActiveUI("mission_value_" + i, false);
            ActiveUI("mission_name_" + i, false);
        }

        ResetRankPointUI(1, 1, 0, 0, 0, true, false);
        ResetKillCountUI(0, false);
        ResetLostCountUI(0, false);
    }

    /// <summary>
    /// Rebuilds the joystick set and wires the attack, roll and skill buttons. It turns every input
    /// off and hides all skill buttons, then shows a skill button only for an equipped necklace,
    /// ring or earring whose skill index is nonzero.
    /// </summary>
    private void SetJoystick()
    {
        // Removes any earlier copy so repeated calls do not stack duplicate widgets with the same
        // names.
        this.RemoveDynamicUI("play_stick_set(Clone)");

        GameObject obPopup_Stage = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_stick_set"));
        obPopup_Stage.SetActive(true);
        this.AddDynamicUI(obPopup_Stage.transform, "Anchor");

        // The attack button is linked twice: press starts aiming and release fires.
        EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnPress_Attack0", UIButtonMessage.Trigger.OnPress);

        EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnRelease);
        EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);

        EditButtonLinkScript("btt_right_set", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("btt_right_set", "EH_btn_ClickRight", UIButtonMessage.Trigger.OnPress);

        EditButtonLinkScript("btt_left_set", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("btt_left_set", "EH_btn_ClickLeft", UIButtonMessage.Trigger.OnPress);

        EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("btt_skill_set0", "EH_btn_ClickSkill0", UIButtonMessage.Trigger.OnPress);

        EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("btt_skill_set1", "EH_btn_ClickSkill1", UIButtonMessage.Trigger.OnPress);

        EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnPress);
        EditButtonLinkFunction("btt_skill_set2", "EH_btn_ClickSkill2", UIButtonMessage.Trigger.OnPress);

        CSingleton<CInput>.Instance.EnableMove = false;
        CSingleton<CInput>.Instance.EnableAttack = false;
        CSingleton<CInput>.Instance.EnableAim = false;
        CSingleton<CInput>.Instance.EnableSkill = false;

        this.ActiveUI("btt_auto_fire0_set", false, true);
        this.ActiveUI("btt_auto_fire1_set", false, true);

        this.ActiveUI("btt_skill_set0", false, true);
        this.ActiveUI("btt_skill_set1", false, true);
        this.ActiveUI("btt_skill_set2", false, true);

        CSkillControl ctlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        List<CItem> listSocket = CSingleton<CClient>.Instance.GameUser.User_Info.Items;
        foreach (CItem item in listSocket)
        {
            if (item.Part != CItemInfo.e_Part.necklace && item.Part != CItemInfo.e_Part.ring && 
                item.Part != CItemInfo.e_Part.earring)
            {
                continue;
            }

            // Equipped slot order is necklace 0, ring 1, earring 2, matching
            // EH_btn_ClickSkill0..2. Owned accessories that are not equipped get no button.
            bool bExist = false;
            int nPosition = 0;
            if (item.ID == CSingleton<CClient>.Instance.GameUser.User_Info.EquipNecklaceId)
            {
                bExist = true;
                nPosition = 0;
            }
            else if (item.ID == CSingleton<CClient>.Instance.GameUser.User_Info.EquipRingId)
            {
                bExist = true;
                nPosition = 1;
            }
            else if (item.ID == CSingleton<CClient>.Instance.GameUser.User_Info.EquipEarringId)
            {
                bExist = true;
                nPosition = 2;
            }

            if (bExist)
            {
                stSkillInfo tagSkillInfo = ctlSkill.GetSkillInfo(item.Skill._S_iIndex);
                if (tagSkillInfo._S_iIndex != 0)
                {
                    this.ActiveUI("btt_skill_set" + nPosition, true, true);
                    // The skill buttons pulse only until OnClickSkill has set IsIntroOn.
                    if (!CSingleton<CGlobalUI>.Instance.IsIntroOn)
                    {
                        this.SetTweenerEnable("skill" + nPosition + "_set", true);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                    	this.ActiveUI("skill_bar_fill" + nPosition + "_" + (i+1), false);
                    }
                    this.ActiveUI("ui_btt_skill_icon" + nPosition, !string.IsNullOrEmpty(item.Skill._S_sIconFile));
                    this.EditUISprite("ui_btt_skill_icon" + nPosition, item.Skill._S_sIconFile);
                    this.ActiveUI("ui_btt_skill_color" + nPosition, false, true);
                    this.ActiveUI("select_toggle_set" + nPosition, false, true);
                }
            }
        }

        this.ActiveUI("play_stick_set(Clone)", false, false);

        ActiveUI("aim_bar_set", false, true);
    }

    /// <summary>
    /// Rebuilds the PvP overlay. Each of the three dodge buttons is linked by name to
    /// EH_btt_avoid_sel_0..2, and the overlay starts hidden.
    /// </summary>
    private void SetPvPSet()
    {
        this.RemoveDynamicUI("play_pvp_set(Clone)");

        GameObject obPopup_Stage = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_pvp_set"));
        obPopup_Stage.SetActive(true);
        this.AddDynamicUI(obPopup_Stage.transform, "Anchor");

        for (int i = 0; i < 3; ++i)
        {
            EditButtonLinkScript("Btt_avoid_sel_" + i, this, UIButtonMessage.Trigger.OnPress);
            EditButtonLinkFunction("Btt_avoid_sel_" + i, "EH_btt_avoid_sel_" + i, UIButtonMessage.Trigger.OnPress);
        }

        this.ActiveUI("play_pvp_set(Clone)", false, false);
        this.ActiveUI("move_set", false);
    }
    
    /// <summary>
    /// Prepares the player's defense turn. It turns off aiming, attack and skills, clears skill
    /// effects on both units, cancels the defender's skill and attack, and shows the dodge
    /// selection. The camera locks onto the attacker, the dodge choice is cleared with the buttons
    /// re-enabled, the AP bar is zeroed, and both units are put on their waiting paths.
    /// </summary>
    private void ReadyPvPDefenseTurn()
    {         
        CCameraManager mgrCam = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit defenseUnit = mgrUnit.GetUserUnit();
        CUnit attackUnit = mgrUnit.GetOtherUserUnit(defenseUnit.lUnitServerIndex);

        CSingleton<CInput>.Instance.EnableAim = false;
        CSingleton<CInput>.Instance.EnableAttack = false;
        CSingleton<CInput>.Instance.EnableSkill = false;

        attackUnit.RemoveSkillEffectTrigger();
        defenseUnit.RemoveSkillEffectTrigger();

        defenseUnit.CancelPlayerSkill();

        defenseUnit.CancelAttack();

        if (m_bTutorialAvoidShoot && CSingleton<CClient>.Instance.GameMode.m_bIsTutorial)
        {
            CTutorialControl ctlTutorial = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
            ctlTutorial.ActivateTutorial(this, CTutorialControl.e_Type.pvp_select_avoid, 0);
            m_bTutorialAvoidShoot = false;
        }

        this.AddFadeUI("play_stick_set(Clone)", 0, 0.3f);
        this.AddFadeUI("avoid_sel_set", 0, 0.3f, true);

        this.AddFadeUI("aim_bar_set", 0, 0.3f);
        this.AddFadeUI("aim_point", 0, 0.3f);
        this.AddFadeUI("aim_round", 0, 0.3f);
        this.AddFadeUI("uilabel_ap", 0, 0.3f);
        this.AddFadeUI("txt_ap", 0, 0.3f);

        for (int i = 0; i < 3; ++i)
        {
            this.AddFadeUI("txt_avoid_" + i, 0.3f, 0.3f, true);
        }

        mgrCam.mGamecam.lockUnit = attackUnit;

        // -1 clears any slot left from the previous turn, so a slot is chosen fresh each defense.
        ResetPvPAvoid(-1, true);
        ReleaseAttackMode();
        UpdateAPBar(0.0f);

        attackUnit.SetAnimState(CAnimatorController.e_State.Idle);
        defenseUnit.SetAnimState(CAnimatorController.e_State.Select);

        attackUnit.AnimatorController.m_PathController.ResetPath("w1");
        defenseUnit.AnimatorController.m_PathController.ResetPath("w2");
    }

    /// <summary>
    /// Ends the 5-second choice window. It takes a path and locks a random slot if the player chose
    /// none. Online, it sends both values and waits for start-attack; in a bot game it begins the
    /// defense at once.
    /// </summary>
    private void SyncPvPDefenseTurn()
    {
        CMapManager mgrMap = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);

        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.sync_defense;
        nBotAttackStep = mgrMap.TakePvPPath();

        this.fBotTimer = 0;

        if (nBotFinalAvoidStep == -1)
        {
            ResetPvPAvoid(CDefine.RANDOM.Next(3), false);
        }

        if (!CSingleton<CClient>.Instance.GameMode.GetBotGame())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.SendC_PVP_SYNK_START_DEFENSE(nBotFinalAvoidStep, nBotAttackStep);
        }
        else
        {
            BeginPvPDefenseTurn();
        }
    }

    /// <summary>
    /// Shared by the bot path, the network reply and the sync timeout. It sets the units' animation
    /// states, zeroes the clock for the 2.5-second banner and plays it.
    /// </summary>
    private void BeginPvPDefenseTurn()
    {
        CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unitUser = mgrUnit.GetUserUnit();
        CUnit unitEnemy = mgrUnit.GetOtherUserUnit(unitUser.lUnitServerIndex);

        unitEnemy.SetAnimState(CAnimatorController.e_State.Idle);
        unitUser.SetAnimState(CAnimatorController.e_State.Select);

        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.begin_defense;

        this.fBotTimer = 0.0f;

        PlayPvPRoundUI();
        
    }

    /// <summary>
    /// Starts the 12-second defense. The turn sprite shows the 1-based turn, so count 0 shows
    /// "num_1", and the bot AI is reset. The opponent runs path "100+step" and the player path
    /// "step", so step 3 gives "103" and "3"; the attack turn swaps them.
    /// </summary>
    private void GoPvPDefenseTurn()
    {
        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.defense;

        this.EditUISprite("img_turn_num", "num_" + (CSingleton<CClient>.Instance.GameMode.m_nTurnCount + 1));
        this.SetTweenerEnable("turn_num", true);
        UISprite img_turn_num = (UISprite)GetUI("img_turn_num");
        img_turn_num.MakePixelPerfect();
        this.fBotTimer = 0.0f;

        InitBotAI();

        if (nBotAttackStep >= 0)
        {
            CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

            CUnit user = mgrUnit.GetUserUnit();
            CUnit other = mgrUnit.GetOtherUserUnit(user.lUnitServerIndex);

            other.AnimatorController.m_PathController.ResetPath((100 + nBotAttackStep).ToString());
            user.AnimatorController.m_PathController.ResetPath(nBotAttackStep.ToString());
        }
    }

    /// <summary>
    /// Prepares the player's attack turn. It clears skill effects, cancels the opponent's skill and
    /// attack, fills the AP bar, places both units on their waiting paths and shows the dodge set.
    /// </summary>
    private void ReadyPvPAttackTurn()
    {
        CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unitUser = mgrUnit.GetUserUnit();
        CUnit unitEnemy = mgrUnit.GetOtherUserUnit(unitUser.lUnitServerIndex);

        unitEnemy.RemoveSkillEffectTrigger();
        unitUser.RemoveSkillEffectTrigger();

        unitEnemy.CancelPlayerSkill();

        unitEnemy.CancelAttack();

        UpdateAPBar(1);

        unitEnemy.SetAnimState(CAnimatorController.e_State.Select);
        unitUser.SetAnimState(CAnimatorController.e_State.Idle);

        unitEnemy.AnimatorController.m_PathController.ResetPath("w2");
        unitUser.AnimatorController.m_PathController.ResetPath("w1");

        this.AddFadeUI("avoid_sel_set", 0, 0.3f);
    }

    /// <summary>
    /// Ends the 5-second ready window. In a bot game the bot picks the path and its dodge slot and
    /// the attack begins at once. Online, the state waits for the opponent's start-defense packet
    /// or the 3-second timeout in UpdateTurn.
    /// </summary>
    private void SyncPvPAttackTurn()
    {
        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.sync_attack;
        this.fBotTimer = 0;

        if (CSingleton<CClient>.Instance.GameMode.GetBotGame())
        {
            CMapManager mgrMap = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);
            nBotAttackStep = mgrMap.TakePvPPath();

            nBotFinalAvoidStep = CDefine.RANDOM.Next(3);

            BeginPvPAttackTurn();
        }
    }

    /// <summary>
    /// Sets the attacker's animation states and starts the 2.5-second round banner.
    /// </summary>
    private void BeginPvPAttackTurn()
    {
        CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unitUser = mgrUnit.GetUserUnit();
        CUnit unitEnemy = mgrUnit.GetOtherUserUnit(unitUser.lUnitServerIndex);

        unitEnemy.SetAnimState(CAnimatorController.e_State.Select);
        unitUser.SetAnimState(CAnimatorController.e_State.Idle);

        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.begin_attack;

        this.fBotTimer = 0.0f;

        PlayPvPRoundUI();
    }

    /// <summary>
    /// Starts the 12-second attack. The clock is set to 12 because this phase counts down. Aiming,
    /// attack and skills are enabled, the joystick and aim widgets are shown, the camera is freed,
    /// and the units are put on the swapped paths.
    /// </summary>
    private void GoPvPAttackTurn()
    {
        CCameraManager mgrCam = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        
        if (bTutorialShootAP && CSingleton<CClient>.Instance.GameMode.m_bIsTutorial)
        {
            CTutorialControl ctlTutorial = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
            ctlTutorial.ActivateTutorial(this, CTutorialControl.e_Type.pvp_attack, 0);
            bTutorialShootAP = false;
        }

        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = CGameMode.e_TurnType.attack;

        this.fBotTimer = 12f;

        CSingleton<CInput>.Instance.EnableAim = true;
        CSingleton<CInput>.Instance.EnableAttack = true;
        CSingleton<CInput>.Instance.EnableSkill = true;

        this.EditUISprite("img_turn_num", "num_" + (CSingleton<CClient>.Instance.GameMode.m_nTurnCount + 1));
        this.SetTweenerEnable("turn_num", true);
        UISprite img_turn_num = (UISprite)GetUI("img_turn_num");
        img_turn_num.MakePixelPerfect();

        this.AddFadeUI("play_stick_set(Clone)", 0, 0.3f, true);
        this.AddFadeUI("aim_bar_set", 0, 0.3f, true);
        this.AddFadeUI("aim_point", 0, 0.3f, true);
        this.AddFadeUI("aim_round", 0, 0.3f, true);

        mgrCam.mGamecam.lockUnit = null;

        ResetAttackMode();

        if (nBotAttackStep >= 0)
        {
            CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

            CUnit user = mgrUnit.GetUserUnit();
            CUnit other = mgrUnit.GetOtherUserUnit(user.lUnitServerIndex);

            user.AnimatorController.m_PathController.ResetPath((100 + nBotAttackStep).ToString());
            other.AnimatorController.m_PathController.ResetPath(nBotAttackStep.ToString());
        }
    }

    /// <summary>
    /// Runs when the window state flips. In the tutorial, the first entry into the window shows the
    /// skill-avoid step, highlights the chosen slot and makes the bot's next attack use a skill.
    /// </summary>
    private void UpdatePvPAvoidArea()
    {
        if(m_bAvoidArea && this.m_bTutorialAvoidGuide && CSingleton<CClient>.Instance.GameMode.m_bIsTutorial)
        {
            CTutorialControl ctlTutorial = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
            ctlTutorial.ActivateTutorial(this, CTutorialControl.e_Type.pvp_skill_avoid, 0);
            this.EnableSelfTweener("avoid_bg_ani_" + this.nBotFinalAvoidStep, true);
            m_bTutorialAvoidGuide = false;
            bBotAutoHit = true;
        }
        
        this.ActiveUI("txt_avoid", m_bAvoidArea);
    }

    /// <summary>
    /// Closes the dodge highlight, restores its scale and advances the tutorial.
    /// </summary>
    private void EH_btn_Tutorial_PvP_Dodge_End()
    {
        this.EnableSelfTweener("avoid_bg_ani_" + this.nBotFinalAvoidStep, false);
        this.RevertOriginalScale("avoid_bg_ani_" + this.nBotFinalAvoidStep);

        EH_btn_Tutorial_Next();
    }

    /// <summary>
    /// Clears only the per-shot bot state; the barred third and the shoot count are left as they
    /// are.
    /// </summary>
    private void ResetBotAI()
    {
        fBotShootCharge = 0;
        fBotChargeTimer = 0;
        bBotIsAttacking = false;
    }

    /// <summary>
    /// Full bot reset at the start of each defense turn, so each turn starts with no barred third.
    /// </summary>
    private void InitBotAI()
    {
        nBotChangeToAttackStep = 4;
        nBotShootCount = 0;

        ResetBotAI();
    }

    /// <summary>
    /// Drops the PvP connection and resets the map type as PvP through SetMapType with true as its
    /// last argument.
    /// </summary>
    private void ChangeToBotGame()
    {
        CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        netPVP.Disconnect();

        CSingleton<CClient>.Instance.GameMode.SetMapType(stMapInfo.e_Type.pvp, 0, true);
    }

    /// <summary>
    /// Plays the round banner only when step_set exists and has an Animation component. The label
    /// shows the 1-based turn out of 8, for example "round  3 / 8" at count 2.
    /// </summary>
    private void PlayPvPRoundUI()
    {
        Component step_set = GetUI("step_set");
        if(step_set != null && step_set.gameObject.GetComponent<Animation>() != null)
        {
            if(!step_set.gameObject.activeInHierarchy)
            {
                step_set.gameObject.SetActive(true);
            }
            
            this.EditUILabelText("step_txt", CLocalization.Get("script_const_round") + "  " + (CSingleton<CClient>.Instance.GameMode.m_nTurnCount + 1) + " / " + 8);

            step_set.gameObject.GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// Sets the dodge slot and either opens the selection (true) or locks it (false). When locking,
    /// the three slot labels fade and only the chosen slot's background stays. With slot 1,
    /// backgrounds 0 and 2 fade. An open tutorial mask is advanced when the choice is locked.
    /// </summary>
    private void ResetPvPAvoid(int nIdx, bool bEnableCollider)
    {
        this.nBotFinalAvoidStep = nIdx;
        
        for (int i = 0; i < 3; ++i)
        {
            GetUI("Btt_avoid_sel_" + i).GetComponent<Collider>().enabled = bEnableCollider;

            if(!bEnableCollider)
            {
                this.AddFadeUI("txt_avoid_" + i, 0f, 0.3f);
                if(nIdx != i)
                {
                    this.AddFadeUI("avoid_bg_" + i, 0f, 0.3f);
                }
            }
            else
            {
                this.AddFadeUI("avoid_bg_" + i, 0f, 0.3f, true);
            }
        }

        if(!bEnableCollider)
        {
            this.AddFadeUI("uilabel_ap", 0.3f, 0.3f, true);
            this.AddFadeUI("txt_ap", 0.3f, 0.3f, true);
            if(GetActiveUI("tutorial_mask_set(Clone)"))
            {
                EH_btn_Tutorial_Next();
            }
        }

        this.AddFadeUI("guide_set", 0.3f, 0.3f, bEnableCollider);
    }

    /// <summary>
    /// Each dodge button locks its own slot; the turn clock keeps running until the 5-second mark.
    /// </summary>
    private void EH_btt_avoid_sel_0()
    {
        ResetPvPAvoid(0, false);
    }
    private void EH_btt_avoid_sel_1()
    {
        ResetPvPAvoid(1, false);
    }
    private void EH_btt_avoid_sel_2()
    {
        ResetPvPAvoid(2, false);
    }

    /// <summary>
    /// Fills the skill list with one entry per skill in the skill table. Entries that already exist
    /// are reused rather than instantiated again. Each entry stores its skill index as click data
    /// for EH_btn_btt_skill_element.
    /// </summary>
    private void EH_btn_btt_skill_element_main()
    {
        GameObject obums = (GameObject)ResourceSwitcher.Load("Prefabs/UI/ui_skill_element");
        GameObject obTemp = null;

        CSkillControl ctlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        foreach (int nKey in ctlSkill.Table.Keys)
        {
            stSkillInfo tagSkillInfo = ctlSkill.Table[nKey];

            if (GetUI("ui_skill_element(Clone)" + nKey) == null)
            {
                obTemp = GameObject.Instantiate(obums) as GameObject;
                this.AddDynamicUI(obTemp.transform, "skill_List_grid", nKey.ToString());
            }

            EditButtonLinkScript("btt_skill_element" + nKey, this, UIButtonMessage.Trigger.OnClick);
            SetUIData("btt_skill_element" + nKey, tagSkillInfo._S_iIndex, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("btt_skill_element" + nKey, "EH_btn_btt_skill_element", UIButtonMessage.Trigger.OnClick);

            EditUILabelText("txt_skill_element" + nKey, tagSkillInfo._S_iIndex + " : " + tagSkillInfo._S_sSkillName);
        }
        this.SetUIGridRepositionNow("skill_List_grid", true);

        ActiveUI("btt_skill_element_main", false, true);
        ActiveUI("skill_List_grid", true, true);
    }

    /// <summary>
    /// Reads the skill index stored on the clicked entry. For a known skill, it shows that skill's
    /// name and icon on the main button and closes the list; missing data or index 0 change
    /// nothing.
    /// </summary>
    private void EH_btn_btt_skill_element(object select)
    {
        if (GetUIData(((GameObject)select).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int nSkillID = (int)GetUIData(((GameObject)select).name, UIButtonMessage.Trigger.OnClick);

        CSkillControl ctlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        stSkillInfo tagSkillInfo = ctlSkill.GetSkillInfo(nSkillID);

        if (tagSkillInfo._S_iIndex != 0)
        {
            EditUILabelText("txt_skill_element_main", tagSkillInfo._S_iIndex + " : " + tagSkillInfo._S_sSkillName);
            ActiveUI("btt_skill_element_main", true, true);
            ActiveUI("skill_List_grid", false, true);

            GameObject obTemp = (GameObject)ResourceSwitcher.Load("Atlas/Rune_set", typeof(GameObject));
            UIAtlas thisAtlas = (UIAtlas)obTemp.GetComponent(typeof(UIAtlas));

            this.EditUISpriteAtlas("ui_btt_skill0_color", thisAtlas);
            EditUISprite("ui_btt_skill0_color", tagSkillInfo._S_sIconFile);
        }
    }

    /// <summary>
    /// After the delay, binds the user unit's launcher controller to the user unit, if there is
    /// one.
    /// </summary>
    private IEnumerator SetUnit(float subTime)
    {
        yield return new WaitForSeconds(subTime);

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        if (mgrUnit.GetUserUnit() != null)
        {
            mgrUnit.GetUserUnit().m_LauncherController.SetUnit(mgrUnit.GetUserUnit());
        }
    }


    /// <summary>
    /// Opens a confirm popup whose widget names carry the current popup count, so stacked popups do
    /// not share names. Yes gives up and No removes the popup. Outside PvP it also cancels the
    /// attack, resets the camera and stops time; a PvP match keeps running behind the popup.
    /// </summary>
    private void OpenGiveUp()
    {
        GameObject obPopup_Ok_No = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));

        string strIndex = PopupUICount().ToString();

        this.AddDynamicUI(obPopup_Ok_No.transform, "Anchor", strIndex);

        this.AddPopupUI("popup_set_ok_no(Clone)" + strIndex);

        this.ActiveUI("popup_set_ok_no(Clone)" + strIndex, true, true);
        EditButtonLinkScript("Btt_popup_set_ok_no_ok" + strIndex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + strIndex, "EH_btn_GiveUp_OK", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_popup_set_ok_no_no" + strIndex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strIndex, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditUILabelText("txt_popup_set_ok_no_contents" + strIndex, null, "script_giveup");

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
        {
            CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit unitUser = mgrUnit.GetUserUnit();
            unitUser.CancelAttack();

            ReleaseAttackMode();
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Leaves the match: disconnects the PvP client when networked, reports the game end with true,
    /// restores time that OpenGiveUp may have stopped, and goes back.
    /// </summary>
    private void EH_btn_GiveUp_OK()
    {
        CGameClient netGame = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        // give up
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.Disconnect();
        }

        netGame.SendC_GS_GAME_END(true);
        Time.timeScale = 1.0f;

        EH_btn_GoBack();
    }

    /// <summary>
    /// Starts the final-shot replay once, only while playing and not already changing to the
    /// result.
    /// </summary>
    private void FinishPVP()
    {
        if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING && CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            CReplayManager mgrReplay = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
            mgrReplay.StartFinalShoot(CMapCondition.e_Condition.none, true);
        }
    }

    /// <summary>
    /// Coroutine that waits subTime seconds, closes the PvP connection if networked, stops the
    /// background music, reports the game end with false and opens the result screen.
    /// </summary>
    public IEnumerator GoResult(float subTime)
    {
        yield return new WaitForSeconds(subTime);

        CGameClient netGame = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
  
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp && CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.Disconnect();
        }

        CSoundControl ctlSound = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        ctlSound.StopLastBGM();

        netGame.SendC_GS_GAME_END(false);
        EH_btn_GoResult();
    }

    /// <summary>
    /// Looks up a manager through the CGamePlay singleton and returns null when that singleton is
    /// absent. Every caller here casts the result directly.
    /// </summary>
    public CManager Manager( CManager.EManagerID key)
    {
        if ( CSingletonMono<CGamePlay>.Instance == null)
        {
            return null;
        }
        return CSingletonMono<CGamePlay>.Instance.Manager( key);
    }

    /// <summary>
    /// Uses the attack camera on PvP maps or when no skill is active (255). Otherwise it uses the
    /// normal view.
    /// </summary>
    private void ResetAttackMode()
    {
        CCameraManager mgrCam = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        CUnitManager mgrUnit = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp || unitUser.PlayerInfo.m_UseSkillIndex == 255)
        {
            mgrCam.m_ePCView = CCameraManager.e_PlayingCameraView.attack;
        }
        else
        {
            mgrCam.m_ePCView = CCameraManager.e_PlayingCameraView.normal;
        }
    }

    private void ReleaseAttackMode()
    {
        CCameraManager mgrCam = (CCameraManager)this.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        mgrCam.m_ePCView = CCameraManager.e_PlayingCameraView.normal;
    }

    /// <summary>
    /// Starts aiming when attack input is enabled. The attack-ready packet is sent before the local
    /// AttackReady so the opponent's copy enters the same state.
    /// </summary>
    public void EH_btn_OnPress_Attack0()
    {
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        if (!CSingleton<CInput>.Instance.EnableAttack)
        {
            return;
        }

        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.SendC_PVP_SYNK_ATTACK_READY();
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();
        unitUser.AttackReady();

        ResetAttackMode();
    }

    /// <summary>
    /// Fires the player's shot and, when networked, first sends it. The target is the skill target
    /// if one is set, else the opponent, else the unit itself.
    /// </summary>
    public void EH_btn_OnRelease_Attack0()
    {
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING || CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();
        if (unitUser == null)
        {
            return;
        }

        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);

            CUnit targetUnit = unitUser.cOtherAttackUnit != null ? unitUser.cOtherAttackUnit : mgrUnit.GetOtherUserUnit(unitUser.lUnitServerIndex);

            if (targetUnit == null)
            {
                targetUnit = unitUser;
            }
            // The aim point is sent as an offset from the target with z flipped. For example, aim
            // (1,2,5) with the target at (0,0,3) gives (1,2,2), sent as (1,2,-2).
            Vector3 targetPos = unitUser.v3PlayersVec - targetUnit.Move.m_Position;
            targetPos.z = -targetPos.z;

            // A fresh seed is stored on the unit and sent, so the receiver applies the same seed
            // to its copy of the shot.
            unitUser.m_nSeed = CDefine.RANDOM.Next();

            netPVP.SendC_PVP_SYNK_ATTACK_SHOOT(targetPos,
                                                unitUser.m_nSeed,
                                                unitUser.fAimPercent,
                                                CUnit.e_UnitType.user,
                                                targetUnit.lUnitServerIndex,
                                                unitUser.cOtherAttackUnit != null);
        }

        unitUser.AttackShoot();
    }

    /// <summary>
    /// Returns false while the unit is busy, dead, aiming or shooting, does not own the item, or
    /// cannot activate the slot. Otherwise it cancels the current skill and returns true only if
    /// the slot differs. Pressing the slot already held therefore cancels it and returns false,
    /// which turns the skill off.
    /// </summary>
    private bool CanSelectSkill(CUnit unit, byte nSkillIdx, long nItemID)
    {
        if (unit == null || unit.m_ActionEventManager == null || unit.m_ActionEventManager.m_bCurrentAction || unit.PlayerInfo.CUR_HP <= 0)
        {
            return false;
        }

        switch (unit.AnimCurState)
        {
            case CAnimatorController.e_State.AttackReady:
            case CAnimatorController.e_State.AttackIdle:
            case CAnimatorController.e_State.AttackShoot:
                return false;
            default:
                {
                    if (unit.cUser.User_Info.GetItem(nItemID) == null)
                    {
                        return false;
                    }

                    if (unit.PlayerInfo.IsPossibleActiveSkill(nSkillIdx) == false)
                    {
                        return false;
                    }

                    byte nSkillIdx_Prev = unit.PlayerInfo.m_UseSkillIndex;
                    unit.CancelPlayerSkill();
                    return nSkillIdx_Prev != nSkillIdx;
                }
        }
    }

    /// <summary>
    /// Selects a skill slot for the player. It sends the skill-ready packet when networked, creates
    /// the skill locally, and outside PvP returns the camera to normal. It also marks the intro as
    /// seen and saves, so the skill buttons stop pulsing in later sessions.
    /// </summary>
    private void OnClickSkill(byte nSkillIdx, long nItemID)
    {
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();

        if (!CanSelectSkill(unitUser, nSkillIdx, nItemID))
        {
            return;
        }

        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
        {
            CPVPClient netPVP = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
            netPVP.SendC_PVP_SYNK_SKILL_READY((byte)nSkillIdx);
        }

        CAIManager mgrAI = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
        mgrAI.CreatePlayerSkill(unitUser, nSkillIdx);

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
        {
            ReleaseAttackMode();
        }

        CSingleton<CGlobalUI>.Instance.IsIntroOn = true;

        CFileControl ctlFile = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        ctlFile.SaveFile();

        DestroyTweenType("skill0_set", typeof(TweenScale));
        DestroyTweenType("skill1_set", typeof(TweenScale));
        DestroyTweenType("skill2_set", typeof(TweenScale));
    }

    /// <summary>
    /// Slot 0 uses the equipped necklace.
    /// </summary>
    public void EH_btn_ClickSkill0(object ob)
    {
        this.OnClickSkill(0, CSingleton<CClient>.Instance.GameUser.User_Info.EquipNecklaceId);
    }

    /// <summary>
    /// Slot 1 uses the equipped ring.
    /// </summary>
    public void EH_btn_ClickSkill1(object ob)
    {
        this.OnClickSkill(1, CSingleton<CClient>.Instance.GameUser.User_Info.EquipRingId);
    }

    /// <summary>
    /// Slot 2 uses the equipped earring.
    /// </summary>
    public void EH_btn_ClickSkill2(object ob)
    {
        this.OnClickSkill(2, CSingleton<CClient>.Instance.GameUser.User_Info.EquipEarringId);
    }

    public void EH_btn_ClickRight()
    {
        EH_btn_OnRoll(1);
    }

    public void EH_btn_ClickLeft()
    {
        EH_btn_OnRoll(-1);
    }

    /// <summary>
    /// Rolls the player's unit, +1 for right and -1 for left, only while playing and when
    /// CInput.EnableMove allows movement. It then returns the camera to normal.
    /// </summary>
    public void EH_btn_OnRoll(float val)
    {
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT || CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING || !CSingleton<CInput>.Instance.EnableMove)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();

        unitUser.Roll(val);
        ReleaseAttackMode();
    }

    /// <summary>
    /// Movement cancels a pending attack only when network sync data has been checked or the mode
    /// is offline. The camera always returns to normal.
    /// </summary>
    public void EH_btn_OnMove()
    {
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();
        
		if (CPVPPacket.isNetSyncDataCheck || (!CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork()))
        {
        	unitUser.CancelAttack();
        }
        ReleaseAttackMode();
    }

    public void EH_btn_OnStop()
    {
        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }
    }

    /// <summary>
    /// Same rule as EH_btn_OnMove: the attack is cancelled only when synced or offline, and the
    /// camera always returns to normal.
    /// </summary>
    public void OnDisableInput()
    {
        if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        if (CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unitUser = mgrUnit.GetUserUnit();

		if (CPVPPacket.isNetSyncDataCheck || (!CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork()))
        {
        	unitUser.CancelAttack();
        }
        ReleaseAttackMode();
    }

    /// <summary>
    /// Shows the versus popup with both names and removes it after its tween. It returns the tween
    /// time plus one second for the caller to wait, or 0 on non-PvP maps.
    /// </summary>
    public float OpenPVPVersusUI()
    {
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
        {
            return 0.0f;
        }

        CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        GameObject obVersus = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_VS"));

        CUnit unitOther = mgrUnit.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID);
        CUnit unitUser = mgrUnit.GetUserUnit();

        this.AddDynamicUI(obVersus.transform, "Anchor");

        this.EditUILabelText("vs_player_name01", CSingleton<CNetClient>.Instance.m_strNickName);
        this.EditUILabelText("vs_player_name02", unitOther.cUser.Name);

        this.AddPopupUI(obVersus.transform.name);
        
        StartCoroutine(DelayRemovePopupUI(GetTweenTime(obVersus.transform.name), obVersus.transform.name));

        return GetTweenTime(obVersus.transform.name) + 1.0f;
    }

    /// <summary>
    /// Shows a player card built from the prefab path. For weapon, armor and the averaged
    /// accessories, a part's grade is drawn black when its enhance level is below the local
    /// player's chapter. The card is removed after 4 s.
    /// </summary>
    public void OpenPVPIntroduce(CUnit cUnit, string strPath)
    {
        if (cUnit == null)
        {
            return;
        }

        int nNormalChapter = CSingleton<CClient>.Instance.GameUser.User_Info.GetPlayerChapter();

        CUnitControl ctlUnit = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        CShopControl ctlShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        GameObject ang_Introduce = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + strPath));
        this.AddDynamicUI(ang_Introduce.transform, "Anchor");
        this.EditUILabelText("player_Lv01_num", ctlUnit.ExpToLevel(cUnit.cUser.User_Info.Exp).ToString());

        // 플레이어 닉네임
        if (cUnit.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            // 자기 자신 PVP시 닉네임
            this.EditUILabelText("player_name01", CSingleton<CNetClient>.Instance.m_strNickName);
        }
        else
        {
            this.EditUILabelText("player_name01", cUnit.cUser.Name);
        }

        // 랭킹 정보
        if (cUnit.cUser.User_Info.WinCount > 0 || cUnit.cUser.User_Info.LoseCount > 0)
        {
            float fRat = CDefine.CalPercent(cUnit.cUser.User_Info.WinCount + cUnit.cUser.User_Info.LoseCount, cUnit.cUser.User_Info.WinCount) * 100;
            this.EditUILabelText("player_Entirely_num", "W : " + InsertComma(cUnit.cUser.User_Info.WinCount.ToString()) + " L : " + InsertComma(cUnit.cUser.User_Info.LoseCount.ToString()) + " (" + CDefine.FloorPoint(fRat, 0) + " %)");
        }
        else
        {
            this.EditUILabelText("player_Entirely_num", null, "script_const_none");
        }

        // 보유무기
        CItem tagPlayerItem = cUnit.cUser.User_Info.GetItemParts(CItemInfo.e_Part.weapon);

        // A missing item counts as enhance 1 and rarity 1.
        int nChapter = tagPlayerItem != null ? tagPlayerItem.ENHANCE : 1;
        int nRarity = tagPlayerItem != null ? tagPlayerItem.Info.idxRarity : 1;

        UISprite ui_sprite = (UISprite)GetUI("player_weapon_num");

        this.EditUISprite("player_weapon_num", "rarity_" + nRarity);
        ui_sprite.type = UISprite.Type.Simple;
        ui_sprite.MakePixelPerfect();
        if (nChapter < nNormalChapter)
        {
            this.SetColor("player_weapon_num", Color.black, false);
        }
        this.EditUILabelText("player_weapon_g_num", nChapter.ToString());

        tagPlayerItem = cUnit.cUser.User_Info.GetItemParts(CItemInfo.e_Part.armor);
        nChapter = tagPlayerItem != null ? tagPlayerItem.ENHANCE : 1;
        nRarity = tagPlayerItem != null ? tagPlayerItem.Info.idxRarity : 1;

        ui_sprite = (UISprite)GetUI("player_armor_num");

        this.EditUISprite("player_armor_num", "rarity_" + nRarity);
        ui_sprite.type = UISprite.Type.Simple;
        ui_sprite.MakePixelPerfect();
        if (nChapter < nNormalChapter)
        {
            this.SetColor("player_armor_num", Color.black, false);
        }
        this.EditUILabelText("player_armor_g_num", nChapter.ToString());

        //보유 장신구

        nChapter = nNormalChapter;
        nRarity = 0;
        // Accessory rarities are summed over the parts from necklace up to accessory, missing
        // parts counting 1, then divided by 3 with integer division; rarities 3, 4 and 1 give 8 /
        // 3 = 2. The shown chapter is the lowest enhance among present accessories, starting from
        // the player's chapter.
        for (CItemInfo.e_Part i = CItemInfo.e_Part.necklace; i < CItemInfo.e_Part.accessory; ++i)
        {
            tagPlayerItem = cUnit.cUser.User_Info.GetItemParts(i);
            nRarity += tagPlayerItem != null ? tagPlayerItem.Info.idxRarity : 1;

            if (tagPlayerItem != null && tagPlayerItem.ENHANCE < nChapter)
            {
                nChapter = tagPlayerItem.ENHANCE;
            }
        }
        nRarity = nRarity / 3;

        ui_sprite = (UISprite)GetUI("player_skill_num");

        this.EditUISprite("player_skill_num", "rarity_" + nRarity);
        ui_sprite.type = UISprite.Type.Simple;
        ui_sprite.MakePixelPerfect();
        if (nChapter < nNormalChapter)
        {
            this.SetColor("player_skill_num", Color.black, false);
        }

        // Animation
        this.AddImpactUI("player_name01", 0.2f, 0.5f, 1f, 2);
        this.AddImpactUI("player_pic01", 0.2f, 0.5f, 1f, 2);

        this.AddImpactUI("player_Lv01_num", 0.4f, 0.5f, 1f, 2);
        this.AddImpactUI("player_Lv01", 0.4f, 0.5f, 1f, 2);

        this.AddImpactUI("pvp_equip_title_set", 0.6f, 0.5f, 1f, 2);
        this.AddImpactUI("pvp_equip_value_set", 0.6f, 0.5f, 1f, 2);

        this.AddImpactUI("player_skill_img", 0.8f, 0.5f, 1f, 2);
        this.AddImpactUI("player_skill", 0.8f, 0.5f, 1f, 2);

        this.AddImpactUI("player_Entirely_num", 1f, 0.5f, 1f, 2);
        this.AddImpactUI("player_Entirely", 1f, 0.5f, 1f, 2);

        StartCoroutine(DelayRemoveDynamicUI(4.0f, strPath + "(Clone)"));
    }

    /// <summary>
    /// Shows the game-over text under names suffixed with "result": win, or for survival maps the
    /// zone reached out of the map's maximum, or loss. Then it shows the next button, which ends
    /// the game.
    /// </summary>
    public void OpenGameOverUI()
    {
        CMapControl ctlMap = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo tagMapInfo = ctlMap.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);

        GameObject gameover = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/text_gameover"));
        string parentChange = "result";

        this.AddDynamicUI(gameover.transform, "Anchor", parentChange);
        if (CSingleton<CClient>.Instance.GameMode.m_bWin)
        {
            this.ActiveUI("text_completed_set" + parentChange, false, true);
            this.ActiveUI("text_lose" + parentChange, false, true);
            this.ActiveUI("text_win" + parentChange, true, true);
        }
        else if (tagMapInfo.en_MapType == stMapInfo.e_Type.survival)
        {
            CPlayerInfo playerInfo = CSingleton<CClient>.Instance.GameUser.User_Info.GetMainPlayer();

            this.EditUILabelText("text_step" + parentChange, CLocalization.Get("script_text_step") + " " + tagMapInfo.us_ZoneNum + " / " + ctlMap.MaxSurvivalZone);
            this.ActiveUI("text_completed_set" + parentChange, true, true);
            this.ActiveUI("text_lose" + parentChange, false, true);
            this.ActiveUI("text_win" + parentChange, false, true);
        }
        else if (CSingleton<CClient>.Instance.GameMode.m_bLose)
        {
            this.ActiveUI("text_completed_set" + parentChange, false, true);
            this.ActiveUI("text_lose" + parentChange, true, true);
            this.ActiveUI("text_win" + parentChange, false, true);
        }

        EditButtonLinkScript("btt_go_to_next" + parentChange, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("btt_go_to_next" + parentChange, "EH_btt_finish_now", UIButtonMessage.Trigger.OnClick);

        this.ActiveUI("btt_go_to_next_set" + parentChange, true, false, 3.5f);
    }

    /// <summary>
    /// Switches to the end-game state with no delay.
    /// </summary>
    private void EH_btt_finish_now()
    {
        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_END_GAME);
        CSingleton<CState>.Instance.AddEventStateChangeTime(0, true);
    }

    /// <summary>
    /// Shows the PvP result: win with the local name, loss with the opponent's name, or a draw with
    /// the winner name hidden when neither flag is set.
    /// </summary>
    public void OpenPVPResultUI()
    {
        GameObject gameover = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/text_PvP_gameover"));
        string parentChange = "result";

        this.AddDynamicUI(gameover.transform, "Anchor", parentChange);

        this.ActiveUI("txt_winner_ment" + parentChange, false, true);
        this.ActiveUI("txt_win_num" + parentChange, false, true);

        this.ActiveUI("text_back" + parentChange, false, true);

        if (CSingleton<CClient>.Instance.GameMode.m_bWin)
        {
            this.ActiveUI("text_draw" + parentChange, false, true);
            this.ActiveUI("text_lose" + parentChange, false, true);
            this.ActiveUI("text_back" + parentChange, false, true);

            this.ActiveUI("text_win" + parentChange, true, true);
            this.EditUILabelText("txt_winner_name" + parentChange, "- " + CSingleton<CClient>.Instance.GameUser.User_Info.Name);
        }
        else if (CSingleton<CClient>.Instance.GameMode.m_bLose)
        {
            CUnitManager mgrUnit = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit unitOtherUser = mgrUnit.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID);

            this.ActiveUI("text_draw" + parentChange, false, true);
            this.ActiveUI("text_win" + parentChange, false, true);

            this.ActiveUI("text_lose" + parentChange, true, true);
            this.EditUILabelText("txt_winner_name" + parentChange, "- " + unitOtherUser.cUser.Name);
        }
        else
        {
            this.ActiveUI("text_lose" + parentChange, false, true);
            this.ActiveUI("text_win" + parentChange, false, true);

            this.ActiveUI("text_draw" + parentChange, true, true);

            this.ActiveUI("txt_winner_name" + parentChange, false, true);
        }
    }

    /// <summary>
    /// Readiness flag exposed for other code; no code in this class changes it.
    /// </summary>
    public bool GameReady
    {
        get
        {
            return m_bGameReady;
        }
        set
        {
            m_bGameReady = value;
        }
    }

    /// <summary>
    /// Readiness of the network side; see m_bNetworkLoading for when it turns true.
    /// </summary>
    public bool NetworkLoading
    {
        get
        {
            return m_bNetworkLoading;
        }
        set
        {
            m_bNetworkLoading = value;
        }
    }

    /// <summary>
    /// Read-only view of whether the turn clock is inside the dodge window.
    /// </summary>
    public bool AvoidArea
    {
        get
        {
            return m_bAvoidArea;
        }
    }
}
