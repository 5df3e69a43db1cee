/*
 * Turns player input into UI events and movement of the user unit during the playing state. On
 * desktop and editor platforms, keys go to the UI manager's evt handlers. Each playing update then
 * eases the unit's m_fMoveForce toward 0 or 1 and copies direction and force into the unit header.
 * It also fires move or stop events on changes of the move flags. Other states do nothing, and the
 * code depends on the unit, UI and game-main managers being in the shared manager list.
 */
using UnityEngine;

public class CInputManager : CManager
{
    private bool m_IsRightSkill;
    private bool m_IsLeftSkill2;
    private bool m_IsLeftSkill1;
    private bool m_IsLeftTouch;
    private bool m_IsLeftMove;
    private bool m_IsJoystickMove;
    /// <summary>
    /// Only x is read below, and an x with absolute value under 0.1 counts as no movement.
    /// </summary>
    private Vector2 m_JoystickDirection = Vector2.zero;

    public override void OnDestroy()
    {

    }

    public CInputManager(CManager.EManagerID _eManagerID, float updateSecond)
        : base(_eManagerID, updateSecond)
    {

    }

    public override void Init()
    {

    }

    public override void LoadFromFile()
    {
        CGameMain gmm = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        gmm.AddManagerLoadComplete();
    }
    public override void Update()
    {
        UpdateEventState();
    }

    void UpdateEventState()
    {
        // The UI manager is fetched on every update, and its evt handlers receive all the input
        // events below.
        CUIManager uim = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
        switch (CSingleton<CState>.Instance.curState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                {


                    break;
                }
            case CState.E_EVENT_STATES.ESTATE_INTRO:
                {


                    break;
                }
            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                {
                    // These hold the previous update's move flags so the edge checks at the end of
                    // the case can detect a start or a stop. LastLeftMove may be cleared below on
                    // a direction reversal.
                    bool LastLeftMove = m_IsLeftMove;
                    bool LastJoystickMove = m_IsJoystickMove;

                    // Keyboard handling happens only on these platforms. On any other platform,
                    // control goes straight to the movement logic.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsWebPlayer:
                        case RuntimePlatform.WindowsEditor:
                            {

                                // With no touch or skill flag held, the joystick state is reset on
                                // every update, so the movement code below sees no input.
                                if (!m_IsLeftTouch && !m_IsLeftSkill1 && !m_IsLeftSkill2 && !m_IsRightSkill)
                                {
                                    m_IsJoystickMove = false;
                                    m_JoystickDirection.x = 0;
                                    m_JoystickDirection.y = 0;
                                }
                                if (Input.GetKeyDown(KeyCode.D))
                                {
                                    uim.evt.EH_btn_ClickRight();
                                }
                                if (Input.GetKeyDown(KeyCode.A))
                                {
                                    uim.evt.EH_btn_ClickLeft();
                                }
                                // F and P both act as the attack key. Press and release go to
                                // separate handlers, so the attack can be held.
                                if (Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.P))
                                {
                                    uim.evt.EH_btn_OnPress_Attack0();
                                }
                                if (Input.GetKeyUp(KeyCode.F) || Input.GetKeyUp(KeyCode.P))
                                {
                                    uim.evt.EH_btn_OnRelease_Attack0();
                                }

                                if (Input.GetKeyDown(KeyCode.F1))
                                {
                                    uim.evt.EH_btn_ClickSkill2(null);
                                }
                                if (Input.GetKeyDown(KeyCode.F2))
                                {
                                    uim.evt.EH_btn_ClickSkill0(null);
                                }
                                if (Input.GetKeyDown(KeyCode.F3))
                                {
                                    uim.evt.EH_btn_ClickSkill1(null);
                                }

                                break;
                            }
                    }

                    // Check Move

                    CUnit AutoUnit = ((CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER)).GetUserUnit();

                    // When CInput disables movement, clearing the joystick flag routes control
                    // into the deceleration branch below.
                    if (!CSingleton<CInput>.Instance.EnableMove)
                    {
                        m_IsJoystickMove = false;
                    }

                    // Force drops by 0.2 per update and is clamped at 0, so a unit at 1 stops
                    // after five updates without input. The unit's IsPVPEnableDie flag also forces
                    // this slowdown.
                    if (AutoUnit.IsPVPEnableDie || Mathf.Abs(m_JoystickDirection.x) < 0.1f || !m_IsJoystickMove)
                    {
                        AutoUnit.m_fMoveForce -= 0.2f;
                        m_IsLeftMove = false;
                        if (AutoUnit.m_fMoveForce < 0)
                        {
                            AutoUnit.m_fMoveForce = 0;
                        }


                    }
                    else
                    {
                        // Acceleration mirrors the slowdown in 0.2 steps and is clamped at 1.
                        AutoUnit.m_fMoveForce += 0.2f;
                        m_IsLeftMove = true;
                        if (AutoUnit.m_fMoveForce > 1)
                        {
                            AutoUnit.m_fMoveForce = 1;
                        }

                        // When joystick x and the unit's facing have opposite signs, the previous
                        // move flag is dropped. The rising-edge check below then treats the input
                        // as a new move and turns the unit.
                        if (m_JoystickDirection.x * AutoUnit.pvpDirection.direction.x < 0 || m_JoystickDirection.x * AutoUnit.pvpDirection.direction.x < 0)
                        {
                            LastLeftMove = false;
                        }
                    }

                    // Header values are written only when the net sync check is set or the game
                    // mode needs no PVP network. Otherwise the header keeps its old values.
                    if (PVPServer.CPVPPacket.isNetSyncDataCheck || !CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
                    {
                        AutoUnit.m_Header.dJoyAngle = AutoUnit.pvpDirection.Vector2();
                        AutoUnit.m_Header.pow = AutoUnit.m_fMoveForce;
                    }


                    // On a rising edge, the unit faces by the sign of joystick x, with 0 counting
                    // as right, and the move event is sent.
                    if ((!LastLeftMove && m_IsLeftMove) || (!LastJoystickMove && m_IsJoystickMove))
                    {
                        if (m_JoystickDirection.x < 0)
                            AutoUnit.pvpDirection.direction.x = -1;
                        else
                            AutoUnit.pvpDirection.direction.x = (1);
                        uim.evt.EH_btn_OnMove();
                        m_IsLeftMove = true;
                    }
                    // On a falling edge, the stop event is sent and the flag is cleared.
                    if ((LastLeftMove && !m_IsLeftMove) || (LastJoystickMove && !m_IsJoystickMove))
                    {
                        uim.evt.EH_btn_OnStop();
                        m_IsLeftMove = false;
                    }

                    // A pending change to the result state zeroes the header so the unit stops
                    // sending motion.
                    if (CSingleton<CState>.Instance.changeState == CState.E_EVENT_STATES.ESTATE_RESULT)
                    {
                        AutoUnit.m_Header.dJoyAngle = Vector3.zero;
                        AutoUnit.m_Header.pow = 0;
                    }
                    break;
                }
            case CState.E_EVENT_STATES.ESTATE_RESULT:

                break;
            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                {


                    break;
                }
        }
    }

}
