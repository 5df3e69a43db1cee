/*
 * Moves a monster in a jump from where it stands to a map regen point, in step with its jump
 * animation. Start keeps the target point, plays the start animation and drops any queued move
 * trigger. Update follows the animation state, and on the first mid-jump frame BeginJump works out
 * the arc from the current position. Update then places the visual along that arc until fTime has
 * passed. It then lands the unit, can shake the camera, deals landing damage or turns off weapon
 * collision, and ends the skill once the animation has left the landing state.
 */
using UnityEngine;

public class CMonsterSkillJump : CMonsterSkill
{
	/// <summary>
	/// Zero until BeginJump runs; the state switch and the flight code both treat zero as "not yet
	/// jumped".
	/// </summary>
	private float		m_StartTime;
    private float		m_JumpTime;
    private float		m_Acceleration;
    private float		m_JumpSpeed;
    private float		m_DirectionJumpSpeed;
    private bool		m_bPlaySound;
	/// <summary>
	/// Set on landing: it stops the flight code and arms the check that ends the skill.
	/// </summary>
	private bool		m_bCollision;
	private Vector3		m_Direction;
    private Vector3     m_OldPosition;
    private string      m_strRegenPosition;

	public CMonsterSkillJump()
	{
	}

    public override void Start()
    {
        CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CMapManager mapmanager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // The regen point is looked up by the skill's regen index here, but only its name is kept;
        // BeginJump looks it up again by name.
        stMapRegen curMapRegen = mapmanager.GetMapRegen(m_stMonsterSkill.strRegenIndex);

        m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_jump_start, true);
        m_bDontMove = true;

        // Drops the unit's pending CTriggerMove, so until landing only this skill places the unit.
        triggermanager.RemoveTrigger(m_clsSelf.iUnitID, typeof(CTriggerMove));

        m_strRegenPosition = curMapRegen.iIndex;
    }

    public override void Update()
    {
        switch (m_clsSelf.GetCurrentAnimState())
        {
            case CAnimatorController.e_State.mon_jump_start:
                // This state lasts several frames, so m_bPlaySound keeps the start sound to one
                // play.
                if (m_bPlaySound == false)
                {
                    CSoundManager sm = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                    sm.PlayMotionSound(m_clsSelf.ExcelInfo.nIndex, "점프시작", false);
                    m_bPlaySound = true;
                }
                break;
            case CAnimatorController.e_State.mon_jump_mid:
                // Only the first mid-state frame begins the jump. The NavMesh agent is switched
                // off first, because Update then writes the transform directly.
                if (m_StartTime == 0)
                {
                    m_clsSelf.NavMeshAgentActivate(false);
                    BeginJump();
                }
                break;
            case CAnimatorController.e_State.mon_jump_end:
                break;
            // In any other state before takeoff, the start animation is requested again.
            default:
                if (m_StartTime == 0)
                {
                    m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_jump_start, true);
                }
                break;
        }

        if (m_bCollision == false && m_StartTime != 0)
        {
            // In mode 2, the weapon collider carries this skill's hits during the flight and is
            // enabled again on every frame.
            if (m_stMonsterSkill.bJumpAttck == 2)
            {
                m_clsSelf.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_nIndex);
                m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
            }

            if (Time.time <= m_JumpTime)
            {
                // Horizontal travel is linear along m_Direction. Height is v*t - a*t*t/2, which
                // BeginJump tunes to return to zero at t = fTime. Only the visual's transform
                // moves here, not Move.m_Position.
                float PassTime = Time.time - m_StartTime;

                m_clsSelf.Visual.cGameObj.transform.position = m_OldPosition + (m_JumpSpeed * PassTime * m_Direction) + ((m_DirectionJumpSpeed * PassTime) - 0.5f * m_Acceleration * PassTime * PassTime) * Vector3.up;
            }

            // Landing runs once, because m_bCollision is set in this block and the outer test then
            // fails.
            if (m_JumpTime < Time.time)
            {
                m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_jump_end, true); 
                m_clsSelf.NavMeshAgentActivate(true);
                m_bCollision = true;

                CAIManager aimanager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

                // After landing, the AI is sent to the regen point whose name Start kept.
                aimanager.PathActionMoveRegenPoint(m_clsSelf, m_strRegenPosition, false);

                if (m_stMonsterSkill.nJumpCamera != 0)
                {
                    CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                    triggermanager.CreateTrigger(new CTriggerShakeCamera(Time.time + 0.1f, 0, 0.3f, 20f, 0.5f, CTriggerShakeCamera.e_ShakeDirection.upDown));
                }

                CSoundManager sm = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                sm.PlayMotionSound(m_clsSelf.ExcelInfo.nIndex, "점프끝", false);

                // Mode 1 hits every user that AttackAble allows, each at half its height above its
                // position.
                if (m_stMonsterSkill.bJumpAttck == 1)
                {
                    CUnitManager unitmanager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

                    for (int i = 0; i < unitmanager.UserList.Count; i++)
                    {
                        CUnit unit = unitmanager.UserList[i];

                        if (unitmanager.AttackAble(m_clsSelf, unit, false, true) == false)
                        {
                            continue;
                        }

                        // The damage scale is the skill's fDamagePercent, which CalcDamage looks up by its index.
                        float fDamage = unitmanager.CalcDamage(m_clsSelf, unit, 0, CUnitManager.e_CriticalType.none, 0, 0, m_stMonsterSkill.nSkillIndex, 0, 1, null);

                        unitmanager.DamageProcess(m_clsSelf, unit, unit.Move.m_Position + new Vector3(0, unit.GetHeight() / 2, 0), fDamage, false, CCollisionProcess.e_CollisionPart.BODY, 0, 0, 0, 0, 0, 1, 0, false);
                    }
                }
                else if (m_stMonsterSkill.bJumpAttck == 2)
                {
                    // Mode 2 ends the in-flight weapon collision that was enabled each frame.
                    m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                } 
            }
        }

        // The skill ends only after landing, and once the animation has moved on from jump end.
        if (m_bCollision == true && m_clsSelf.GetCurrentAnimState() != CAnimatorController.e_State.mon_jump_end)
        {
            OnDestroy();
        }
    }

    /// <summary>
    /// Fixes the arc. Example: target 10 units away with fTime 2 gives a speed of 5 per second
    /// along a unit direction. An angle of 45 gives a vertical speed of about 5 and an acceleration
    /// of 5, so the peak is about 2.5 at t = 1 and the height is back to zero at t = 2.
    /// </summary>
    private void BeginJump()
    {
        CMapManager mapmanager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        stMapRegen curMapRegen = mapmanager.GetMapRegen(m_strRegenPosition);
        
        m_Direction = curMapRegen.vecPosition - m_clsSelf.Move.m_Position;
        // Only the ground-plane offset counts, so a target higher or lower than the unit does not
        // tilt the flight.
        m_Direction.y = 0;
        m_OldPosition = m_clsSelf.Move.m_Position;

        m_StartTime = Time.time;

        if (m_stMonsterSkill.fTime > 0)
        {
            m_JumpTime = m_StartTime + m_stMonsterSkill.fTime;

            if (m_Direction != Vector3.zero)
            {
                // The distance is kept before the direction is normalised, then divided by fTime
                // to give the speed.
                m_JumpSpeed = m_Direction.magnitude;
                m_Direction /= m_JumpSpeed;
                m_JumpSpeed /= m_stMonsterSkill.fTime;
            }

            if (m_JumpSpeed > 0)
            {
                m_DirectionJumpSpeed = m_stMonsterSkill.fJumpAngle;
                
                // The angle is capped at 60 degrees, so the tangent stays finite and the arc stays
                // bounded.
                if (m_DirectionJumpSpeed > 60)
                {
                    m_DirectionJumpSpeed = 60;
                }                

                m_DirectionJumpSpeed = m_JumpSpeed * Mathf.Tan(m_DirectionJumpSpeed * 3.14f / 180);
            }
            else
            {
                // With zero distance the unit hops in place: vertical speed 1 and acceleration
                // 2/fTime. With fTime 2, the peak is 0.5 at t = 1.
                m_JumpSpeed = 0;
                m_DirectionJumpSpeed = 1f;                
            }

            // a = 2v/T makes v*T - a*T*T/2 zero, so the unit lands back at its starting height.
            m_Acceleration = 2 * m_DirectionJumpSpeed / m_stMonsterSkill.fTime;
        }
        else
        {
            // If fTime is not positive there is no flight: the landing code runs on the first
            // later frame.
            m_Direction = Vector3.zero;
            m_JumpTime = m_StartTime;
        }
    }
}
