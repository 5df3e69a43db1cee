/*
 * Runs the match as an event state machine kept in the shared CState singleton. Init puts the
 * machine in the init state. Update runs one step of UpdateEventState only while CState's current
 * and requested states match, so the step does not run while a queued change is still pending. The
 * init step waits for client settings, controls, files and manager loads, builds the match once
 * through CreateGame, and waits on the UI's NetworkLoading flag. It then moves through the PvP
 * introduction or intro, playing, result and end-game states. LoadFromFile preloads monsters and
 * missiles through the map and missile managers and reports completion to CGameMain.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using PVPServer;

#endregion

public class CSimulationManager : CManager
{
    /// <summary>
    /// Set by the first CreateGame call. The init state can repeat every frame while it waits for
    /// NetworkLoading or WaitingTime, and this flag keeps those later calls from building the units
    /// and UI again.
    /// </summary>
    private bool _ManagerEventInit = false;

    public CSimulationManager( CManager.EManagerID _eManagerID, float _fUpdateTerm ) : base( _eManagerID, _fUpdateTerm )
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Init()
    {
        // Starts the machine in the init state with no delay, so the next Update begins polling
        // the load flags.
        CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_INIT );
        CSingleton< CState >.Instance.AddEventStateChangeTime( 0.0f );
    }

    public override void LoadFromFile()
    {
        // The count and both lists are filled by reference across both map loads. The move-monster
        // list then drives missile preloading, so the two map calls must run before
        // LoadPreMissile.
        int nPreMonster = 0;
        List< int > listPreMoveMonster = new List< int >();
        List< int > listPreSpawnMonster = new List< int >();

        CMapManager cPreObject = ( CMapManager )Manager( CManager.EManagerID.MI_MAP_MANAGER );
        cPreObject.LoadPreMonster( ref listPreMoveMonster, ref listPreSpawnMonster, ref nPreMonster );
        cPreObject.LoadPreSpawnMonster( ref listPreMoveMonster, ref listPreSpawnMonster, ref nPreMonster );

        CMissileManager cPreObject2 = ( CMissileManager )Manager( CManager.EManagerID.MI_MISSILE_MANAGER );
        cPreObject2.LoadPreMissile( listPreMoveMonster );

        CGameMain cgameMain = ( CGameMain )Manager( CManager.EManagerID.MI_GAME_MAIN );
        // The init state waits on IsManagerLoadComplete, which depends on this report from each
        // manager's LoadFromFile.
        cgameMain.AddManagerLoadComplete();
    }

    public override void Update()
    {
        // In PvP, unit positions update every frame whatever the event state. On other maps they
        // update only in the playing state, or in the continue state for multi-raid games.
        if( CSingleton< CClient >.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp )
        {
            CUnitManager cunitManager = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );
            cunitManager.UpdatePosition();
        }

        // When a change is queued with a delay, the two states differ, and no state step runs
        // until CState applies the change.
        if( CSingleton< CState >.Instance.curState == CSingleton< CState >.Instance.changeState )
        {
            UpdateEventState();
        }
    }

    /// <summary>
    /// Performs one step per call. Most cases queue the next state through ChangeEventState and
    /// AddEventStateChangeTime. The init, playing and continue states stay where they are until
    /// something else changes the state.
    /// </summary>
    private void UpdateEventState()
    {
        switch( CSingleton< CState >.Instance.curState )
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
            {
                //Check Init complete
                CGameMain cgameMain = ( CGameMain )Manager( CManager.EManagerID.MI_GAME_MAIN );
                // All four flags must be true. Otherwise nothing happens, and the check repeats on
                // the next frame.
                if( true == CSingleton< CClient >.Instance.IsLoadDefaultSettingComplete() &&
                        true == CSingleton< CClient >.Instance.IsControlLoadComplete() &&
                        true == CSingleton< CClient >.Instance.IsFileLoadComplete() &&
                        true == cgameMain.IsManagerLoadComplete()
                   )
                {
                    //Init Game
                    CreateGame();

                    CUIManager cUIManager = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );
                    // The completion packet goes out at most once, because GameReady is set before
                    // sending and later frames skip it. After this, the step goes on only when
                    // NetworkLoading is true, and that check applies in every mode, not just
                    // network ones.
                    if( true == CSingleton< CClient >.Instance.GameMode.NeedPVPNetWork()
                            && cUIManager.evt.GameReady == false )
                    {
                        cUIManager.evt.GameReady = true;
                        CPVPClient client = ( CPVPClient )CSingleton< CNetClient >.Instance.GetClient( CNetClient.E_CLIENT.CLIENT_PVP );
                        client.SendC_PVP_GAME_COMPLETE_LOADING();
                    }

                    //Check server process complete
                    if( false == cUIManager.evt.NetworkLoading )
                        break;

                    //Intro Boss
                    if( CSingleton< CClient >.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp )
                    {
                        // PvP goes to the introduction state first. Other maps go straight to the
                        // intro, but only once CGamePlay's WaitingTime is zero or less; until then
                        // the init state repeats.
                        CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_PVP_INTRODUCE );
                        CSingleton< CState >.Instance.AddEventStateChangeTime( 0.0f );
                    }
                    else
                    {
                        if( CSingletonMono< CGamePlay >.Instance.WaitingTime <= 0.0f )
                        {
                            CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_INTRO );
                            CSingleton< CState >.Instance.AddEventStateChangeTime( 0.0f );
                        }
                    }
                }
            }
            break;
            case CState.E_EVENT_STATES.ESTATE_PVP_INTRODUCE:
            {
                CUIManager cuiManager = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );
                CUnitManager cunitManager = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );

                // The versus popup and the opponent's card; the intro follows once the popup is gone.
                float fVersusTime = cuiManager.evt.OpenPVPVersusUI();
                // The opponent is the unit that GetOtherUserUnit returns for the local account ID,
                // and that unit fills the introduction popup.
                cuiManager.evt.OpenPVPIntroduce( cunitManager.GetOtherUserUnit( CSingleton< CClient >.Instance.GameUser.AccountID ), "popup_pvp_introduce" );

                CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_INTRO );
                CSingleton< CState >.Instance.AddEventStateChangeTime( fVersusTime, true );
            }
            break;
            case CState.E_EVENT_STATES.ESTATE_INTRO:
            {
                //Hi!
                CSoundManager csoundManager
                    = ( CSoundManager )Manager( CManager.EManagerID.MI_SOUND_MANAGER );

                // The motion sound index is the main player's slot number plus one. For example,
                // slot 0 plays index 1, which CSoundManager treats as a player model in
                // PlayMotionSoundAtState. PvP skips this sound.
                if( CSingleton< CClient >.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp )
                    csoundManager.PlayMotionSound( CSingleton< CClient >.Instance.GameUser.User_Info.GetMainPlayer().m_iSlotNumber + 1, "시작대사" );

                CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_PLAYING );
                CSingleton< CState >.Instance.AddEventStateChangeTime( 0.0f );
            }
            break;
            // Nothing happens here, and no case in this method moves into this state.
            case CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR:
            {
            }
            break;
            case CState.E_EVENT_STATES.ESTATE_PLAYING:
            {
                // Non-PvP positions are updated here. PvP positions are already updated at the top
                // of Update.
                if( CSingleton< CClient >.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp )
                {
                    CUnitManager cunitManager
                        = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );
                    cunitManager.UpdatePosition();
                }

                break;
            }
            case CState.E_EVENT_STATES.ESTATE_RESULT:
            {
                // Missiles are cleared only when the mode does not need the PvP network.
                if( false == CSingleton< CClient >.Instance.GameMode.NeedPVPNetWork() )
                {
                    //Remove all missile
                    CMissileManager cmissileManager
                        = ( CMissileManager )Manager( CManager.EManagerID.MI_MISSILE_MANAGER );
                    cmissileManager.ClearMissile();
                }

                CSoundControl csoundControl
                    = ( CSoundControl )CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );

                CUnitManager cunitManager
                    = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );

                CMapManager cmapManager
                    = ( CMapManager )Manager( CManager.EManagerID.MI_MAP_MANAGER );
                CUIManager cuiManager
                    = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );

                // Despite its name, this holds the local user's unit. It supplies the motion-stop
                // check and the rank values shown on a loss.
                CUnit NpcUnit = cunitManager.GetUserUnit();

                cunitManager.AllMonsterMotionStop();

                // A win takes precedence over a loss. If neither flag is set, no animation, sound
                // or rank UI change happens. On a survival map a loss plays the UI animation with
                // the success sound. Other losses play Lose with the fail sound only when the
                // unit's motion is not stopped. The rank point UI is reset on every loss.
                if( true == CSingleton< CClient >.Instance.GameMode.m_bWin )
                {
                    if( false == NpcUnit.UnitInfo.m_bMotionStop )
                        NpcUnit.SetAnimState( CAnimatorController.e_State.Win, false, false );

                    csoundControl.Play( "fx_ui_success" );
                }
                else
                {
                    if( true == CSingleton< CClient >.Instance.GameMode.m_bLose )
                    {
                        if( CSingleton< CClient >.Instance.GameMode.GetMapType() == stMapInfo.e_Type.survival )
                        {
                            cunitManager.GetUserUnit().SetAnimState( CAnimatorController.e_State.UI, false, false );
                            csoundControl.Play( "fx_ui_success" );
                        }
                        else if( false == NpcUnit.UnitInfo.m_bMotionStop )
                        {
                            cunitManager.GetUserUnit().SetAnimState( CAnimatorController.e_State.Lose, false, false );
                            csoundControl.Play( "fx_ui_fail" );
                        }

                        cuiManager.evt.ResetRankPointUI( NpcUnit.PlayerInfo.iRankRP,
                                                         NpcUnit.PlayerInfo.iRankPoint,
                                                         NpcUnit.PlayerInfo.totalKillCount,
                                                         NpcUnit.PlayerInfo.totalRemoveCount,
                                                         NpcUnit.PlayerInfo.m_iCurKillPoint,
                                                         false, true );
                    }
                }

                // In PvP, end game is queued with a change time of 3.5, the boss HP, stick and PvP
                // HUD objects are hidden, and the PvP result opens. Other modes queue end game
                // with a change time of 30 behind the game-over UI.
                if( CSingleton< CClient >.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp )
                {
                    //Result보여주기
                    CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_END_GAME );
                    CSingleton< CState >.Instance.AddEventStateChangeTime( 3.5f );

                    // The names end in "(Clone)" because Unity adds that suffix to instantiated
                    // objects.
                    cuiManager.evt.ActiveUI( cuiManager.bossHpUI + "(Clone)boss", false, true );
                    cuiManager.evt.ActiveUI( "play_stick_set(Clone)", false, true );
                    cuiManager.evt.ActiveUI( "play_pvp_set(Clone)", false, true );

                    cuiManager.evt.OpenPVPResultUI();
                }
                else
                {
                    //Result보여주기
                    CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_END_GAME );
                    CSingleton< CState >.Instance.AddEventStateChangeTime( 30.0f );

                    cuiManager.evt.OpenGameOverUI();
                }
            }
            break;
            case CState.E_EVENT_STATES.ESTATE_END_GAME:
            {
                CUIManager cUIManager
                    = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );
                // GoResult runs as a coroutine on the UI event object. The state then moves to
                // none, which has no case, so later steps do nothing.
                cUIManager.evt.StartCoroutine( cUIManager.evt.GoResult( 0.0f ) );

                CSingleton< CState >.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_NONE );
                CSingleton< CState >.Instance.AddEventStateChangeTime( 0.0f );
                break;
            }

            // In the continue state, only multi-raid games keep updating unit positions.
            case CState.E_EVENT_STATES.ESTATE_CONTINUE:
            {
                //Work state
                if( CSingleton< CClient >.Instance.GameMode.IsMultiRaidGame() )
                {
                    CUnitManager cunitManager
                        = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );
                    cunitManager.UpdatePosition();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Builds the match once: user units, their revive and arrow counts and equipped skills, the
    /// HUD and the camera binding. Outside PvP it also creates, kills and removes one monster from
    /// the first card, then resets the scores and damage UI that the kill produced.
    /// </summary>
    private void CreateGame()
    {
        if( true == _ManagerEventInit )
            return;

        _ManagerEventInit = true;

        CUserControl cuserControl
            = ( CUserControl )CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_USER_CONTROL );

        CMapControl cmapControl
            = ( CMapControl )CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_MAP_CONTROL );

        //Retrieve map info
        stMapInfo stM_Info = cmapControl.GetMapInfo( CSingleton< CClient >.Instance.GameMode.m_nStageID );

        //Initialize UI
        CUIManager cuiManager
            = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );
        // Hidden first. It is turned back on below only when a non-local user exists outside PvP.
        cuiManager.evt.ActiveUI( "team_hp_bar", false, true );

        //Unit Manage
        CUnitManager cunitMgr
            = ( CUnitManager )Manager( CManager.EManagerID.MI_UNIT_MANAGER );

        //Create user unit from players
        CUser cUser = null;
        // Each non-null slot user gets a unit, and the new unit is looked up again by account ID
        // so that its state and player info can be set.
        foreach( long key in cuserControl._UserSlotDic.Keys )
        {
            cUser = cuserControl._UserSlotDic[key];

            if( cUser == null )
                continue;

            //Create player
            cunitMgr.CreateUser( cUser.User_Info.GetMainPlayer(), cUser.AccountID, cUser.User_Info.GetMainPlayer().m_iSlotNumber );

            CUnit cunit = cunitMgr.FindUserUnit( cUser.AccountID );

            // A map value of 0 means unlimited revives, stored as int.MaxValue. Any other value is
            // used as is; for example, 3 allows three revives.
            if( stM_Info.m_nUserRevive == 0 )
                cunit.m_cState.nUserRevive = int.MaxValue;
            else
                cunit.m_cState.nUserRevive = stM_Info.m_nUserRevive;

            // The map's i_heart value becomes the unit's starting arrow count.
            cunit.PlayerInfo.m_iArrowCount = stM_Info.i_heart;


            //Clear kill score
            cunit.PlayerInfo.ClearHitCount();
            cunit.PlayerInfo.ClearKillPoint();


            //Registe default skill
            cunit.PlayerInfo.m_EquipSkillList.Clear();
            CSkillControl ctlSkill = ( CSkillControl )CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );

            // Each equipment piece adds at most one skill. Its uses come from the skill's
            // _S_byReUse value, and its level is the item LEVEL plus a unit bonus, cast to byte.
            // For example, LEVEL 5 with a bonus of 2 gives 7, and an unchecked sum above 255
            // wraps. The necklace adds m_nPlusAverageGunLevel, the ring m_nPlusWaveGunLevel and
            // the earring m_nPlusUtillLevel. The computed level is also kept as the default level.
            CItem csAG = cUser.User_Info.GetItem( cUser.User_Info.EquipNecklaceId );

            if( null != csAG )
            {
                CPlayerInfo.cEquipSkill skill = new CPlayerInfo.cEquipSkill();
                skill.m_lItemID = cUser.User_Info.EquipNecklaceId;
                skill.m_iSkillID = csAG.Skill._S_iIndex;
                skill.m_iLeftCount = ctlSkill.GetSkillInfo( skill.m_iSkillID )._S_byReUse;
                skill.m_nSkillLevel = ( byte )( csAG.LEVEL + cunit.m_cState.m_nPlusAverageGunLevel );
                skill.m_nSkillLevel_Defalut = skill.m_nSkillLevel;
                // Slot 0 holds the necklace, slot 1 the ring and slot 2 the earring. A
                // missing item leaves its slot empty.
                skill.m_iSkillIndex = skill.m_iSlotNum = 0;

                cunit.PlayerInfo.m_EquipSkillList.Add( skill );
            }

            csAG = cUser.User_Info.GetItem( cUser.User_Info.EquipRingId );

            if( null != csAG )
            {
                CPlayerInfo.cEquipSkill skill = new CPlayerInfo.cEquipSkill();
                skill.m_lItemID = cUser.User_Info.EquipRingId;
                skill.m_iSkillID = csAG.Skill._S_iIndex;
                skill.m_iLeftCount = ctlSkill.GetSkillInfo( skill.m_iSkillID )._S_byReUse;
                skill.m_nSkillLevel = ( byte )( csAG.LEVEL + cunit.m_cState.m_nPlusWaveGunLevel );
                skill.m_nSkillLevel_Defalut = skill.m_nSkillLevel;
                skill.m_iSkillIndex = skill.m_iSlotNum = 1;
                cunit.PlayerInfo.m_EquipSkillList.Add( skill );
            }

            csAG = cUser.User_Info.GetItem( cUser.User_Info.EquipEarringId );

            if( null != csAG )
            {
                CPlayerInfo.cEquipSkill skill = new CPlayerInfo.cEquipSkill();
                skill.m_lItemID = cUser.User_Info.EquipEarringId;
                skill.m_iSkillID = csAG.Skill._S_iIndex;
                skill.m_iLeftCount = ctlSkill.GetSkillInfo( skill.m_iSkillID )._S_byReUse;
                skill.m_nSkillLevel = ( byte )( csAG.LEVEL + cunit.m_cState.m_nPlusUtillLevel );
                skill.m_nSkillLevel_Defalut = skill.m_nSkillLevel;
                skill.m_iSkillIndex = skill.m_iSlotNum = 2;
                cunit.PlayerInfo.m_EquipSkillList.Add( skill );
            }

            //UI Event
            if( cUser.AccountID != CSingleton< CClient >.Instance.GameUser.AccountID )
            {
                // Outside PvP, another user shows the team HP bar with that user's name. In PvP,
                // the other user's unit is registered in the boss HP UI. The local user gets the
                // skill gauge UI instead.
                if( CSingleton< CClient >.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp )
                {
                    cuiManager.evt.ActiveUI( "team_hp_bar", true, true );
                    cuiManager.evt.EditUILabelText( "team_name", cUser.Name, null );
                }
                else
                {
                    cuiManager.AddBossHP( cunit );
                }
            }
            else
                cuiManager.InitSkillGageUI( cunit );
        }

        // The game camera is bound to the main camera, to the local user's visual transform and to
        // a scene object named "CameraTarget". Start is called only after all three fields are
        // set.
        CCameraManager cCameraManager = ( CCameraManager )Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
        cCameraManager.mGamecam._mainCamera = cCameraManager.GetCamera( CCameraManager.E_CAMERA.CAMERA_MAIN );
        cCameraManager.mGamecam._mouseLookBone = cunitMgr.GetUserUnit().Visual.cGameObj.transform;

        cCameraManager.mGamecam._mouseLook = ( Transform )GameObject.Find( "CameraTarget" ).GetComponent( typeof( Transform ) );
        cCameraManager.mGamecam.Start();

        //Clear Mode
        CSingleton< CClient >.Instance.GameMode.ClearMode();

        //Clear sound
        CSoundControl cSoundControl = ( CSoundControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
        cSoundControl.m_strLastPlayFan = string.Empty;

        // Outside PvP, a monster is created from the first card info at the first regen point. The
        // user damages and kills it, and it is removed along with its visual, looked up by
        // iModelShaderLayer. The user's hit count, kill points and the damage UI are then cleared,
        // so this pass leaves no score behind.
        if( stM_Info.en_MapType != stMapInfo.e_Type.pvp )
        {
            //Retrieve first regenerate card info
            CCardControl cardControl = ( CCardControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
            stCardInfo stCard = cardControl.GetFirstCardInfo();

            CMapManager cMapMgr = ( CMapManager )Manager( CManager.EManagerID.MI_MAP_MANAGER );
            string strRegenerateType = cMapMgr.GetFirstRegen();

            short terminateUID = 0;
            CUnit terminate = cunitMgr.CreateMonster( 0, 0, stCard.nIndex, strRegenerateType, true );
            CUnit user = cunitMgr.GetUserUnit();
            cunitMgr.DamageProcess( user, terminate, Vector3.zero, 0, false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, 0, 0, 0.0f, 1.0f, 0, false );
            cunitMgr.lackProcess( terminate );
            cunitMgr.DieProcess( user, terminate, false, true );

            if( null != terminate )
            {
                terminateUID = terminate.iModelShaderLayer;
                cunitMgr.RemoveUnit( terminate.iUnitID, true );
            }

            CVisualManager cVisualMgr = ( CVisualManager )Manager( CManager.EManagerID.MI_START_INIT );
            cVisualMgr.DestroyVisual( terminateUID );
            user.PlayerInfo.ClearHitCount();
            user.PlayerInfo.ClearKillPoint();
            cuiManager.ClearDamageUI();
        }

        // The unit manager's create-complete flag is cleared as the final step.
        cunitMgr.m_bCreateComplete = false;
    }
}
