/*
 * Drives a monster-style unit's Animator state and its NavMeshAgent together. Start takes the
 * agent from VisualControl, makes it change speed at once and enters Spawn. Each Update first
 * carries out a pending warp to the spawn point. For monster, mercenary and Object units it then
 * compares the state from GetAnimState with eAnimState; on a change it closes out the old state,
 * resets speeds and sets up the new one with a motion sound, facing and attack timing. While the
 * unit moves, Update also turns it toward the next path corner.
 */
using UnityEngine;

/// <summary>
/// Unity adds an Animator when this component is added to a GameObject that lacks one.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CAnimatorMonster : CAnimatorController
{
    /// <summary>
    /// Cached agent, null until Start finds one. Most members check for null, but Update's Walk/Run
    /// branch, the movement-facing block, AgentDone and AgentStopping dereference it directly, so
    /// those need an agent to exist.
    /// </summary>
    private NavMeshAgent _NavMeshAgent = null;

    public CAnimatorMonster()
    {

    }

    public NavMeshAgent NavMeshAgent
    {
        get
        {
            return this._NavMeshAgent;
        }
    }

    /// <summary>
    /// base.Start runs before the agent is read from VisualControl. If VisualControl has no agent,
    /// Start returns early, and neither the agent setup nor the Spawn state is applied.
    /// </summary>
    public void Start()
    {
        base.Start();

        this._NavMeshAgent = this.VisualControl.NavMeshAgentController;
        if (this._NavMeshAgent == null)
        {
            return;
        }


        // With unlimited acceleration and no braking, the agent reaches the speed set by
        // SetNavMeshAgentSpeed at once and keeps it up to the stopping point. Its movement
        // therefore matches the animation speed that ResetAnimSpeed picks.
        this._NavMeshAgent.acceleration = float.MaxValue;
        this._NavMeshAgent.autoBraking = false;

        // Spawn matches none of the special branches in ResetAnimSpeed, so the agent speed becomes
        // 0 unless the skill-motion branch matches Spawn. The animation speed becomes
        // fMagnification.
        this.SetAnimState(e_State.Spawn, false, false);
        this.ResetAnimSpeed(e_State.Spawn);
    }

    /// <summary>
    /// Moves the agent to the stored spawn position with Warp, which skips path planning. A zero
    /// Euler rotation means "keep the current rotation", so only a non-zero value is applied.
    /// </summary>
    private void WarpToSpawnPosition()
    {
        if (this._NavMeshAgent == null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.Rotation != Vector3.zero)
        {
            this.VisualControl.Visual.cGameObj.transform.rotation = Quaternion.Euler(this.VisualControl.MonsterInfo.Rotation);
        }

        this._NavMeshAgent.Warp(this.VisualControl.MonsterInfo.m_vSpawnPosition);
    }

    void Update()
    {
        if (this.VisualControl == null || this.m_Animator == null)
        {
            return;
        }    

        // The flag is cleared before the warp, so the warp runs once per request even when no
        // agent exists.
        if (this.VisualControl.MonsterInfo.WaitWarpToSpawnPosition == true)
        {
            this.VisualControl.MonsterInfo.WaitWarpToSpawnPosition = false;

            this.WarpToSpawnPosition();

            if (this._NavMeshAgent != null)
            {
                // After the warp the old path is dropped and the destination is set to where the
                // unit now stands. This stops the agent from walking back toward a target chosen
                // before the warp.
                this._NavMeshAgent.ResetPath();
                this._NavMeshAgent.destination = this.VisualControl.Visual.cGameObj.transform.position;
            }
        }

        // Transition work below runs only when this state is not None and differs from eAnimState.
        // The locomotion facing further down runs every frame.
        e_State state = this.GetAnimState();

        // Other unit types get no transition handling or facing from this Update.
        switch (this.VisualControl.UnitType)
        {
            case CUnit.e_UnitType.monster:
            case CUnit.e_UnitType.mercenary:
            case CUnit.e_UnitType.Object:
                {
                    if (state != e_State.None && state != this.eAnimState)
                    {
                        CSoundManager SoundManager = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);

                        // Leaving Attack turns the weapon collision off and resets the sub-state
                        // to 0. This keeps a collision window opened by CalcAttackDecisionTime
                        // from staying active in the next state.
                        switch (this.eAnimState)
                        {
                            case e_State.Attack:
                                {
                                    this.VisualControl.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                                    this.VisualControl.SetAnimSubState(0);
                                }
                                break;
                        }

                        // Every state change zeroes AttackSpeed before the speeds are recomputed
                        // for the new state.
                        this.VisualControl.MonsterInfo.AttackSpeed = 0;

                        this.VisualControl.ResetAnimSpeed(state);
                        this.VisualControl.ResetMoveSpeed();

                        // Both fields take the new state, so the next frame sees no change until
                        // GetAnimState reports another state.
                        this.eAnimState = state;
                        this.eAnimOldState = state;

                        // Idle and the four locomotion states keep the current request. Every
                        // one-shot state below does its setup and then passes e_State.Max to
                        // SetAnimState.
                        switch (this.eAnimState)
                        {
                            // Entering Idle turns the unit toward the nearest enemy, if one is
                            // found, and lets the AI run again by clearing WaitAi.
                            case e_State.Idle:
                                {
                                    CUnitManager UnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                                    CUnit TargetUnit = UnitManager.SearchToNearestEnemy(this.VisualControl, false, true);
                                    if (TargetUnit != null)
                                    {
                                        this.VisualControl.SetTargetRotation(transform.position, TargetUnit.Move.m_Position);
                                    }

                                    this.VisualControl.MonsterInfo.WaitAi = false;
                                }
                                break;
                            case e_State.Swim:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "헤엄", true);

                                    // Each locomotion state sets fMoveZ to 1, plays a looping
                                    // motion sound and clears WaitAi.
                                    this.m_Animator.SetFloat("fMoveZ", 1f);
                                    this.VisualControl.MonsterInfo.WaitAi = false;
                                }
                                break;
                            case e_State.Fly:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "날기", true);

                                    this.m_Animator.SetFloat("fMoveZ", 1f);
                                    this.VisualControl.MonsterInfo.WaitAi = false;
                                }
                                break;
                            case e_State.Walk:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "걷기", true);

                                    this.m_Animator.SetFloat("fMoveZ", 1f);
                                    // Walk and Run reset the agent's baseOffset to 0. Swim and Fly
                                    // leave the offset as it is.
                                    this._NavMeshAgent.baseOffset = 0f;
                                    this.VisualControl.MonsterInfo.WaitAi = false;
                                }
                                break;
                            case e_State.Run:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "달리기", true);

                                    this.m_Animator.SetFloat("fMoveZ", 1f);
                                    this._NavMeshAgent.baseOffset = 0f;
                                    this.VisualControl.MonsterInfo.WaitAi = false;
                                }
                                break;
                            case e_State.Attack:
                                {
                                    // The sound name is a base name plus the sub-state plus one.
                                    // For example, sub-state 0 gives suffix "1" and sub-state 2
                                    // gives "3", so each attack variant has its own numbered
                                    // sound.
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "공격" + (int)(this.GetAnimSubState() + 1f), false);
                                    this.SetAnimState(e_State.Max, false, false);

                                    CUnitManager UnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                                    // The unit faces the stored attack target before the collision
                                    // window is scheduled; a missing target only skips the turn.
                                    CUnit TargetUnit = UnitManager.GetUnit(this.VisualControl.MonsterInfo.m_nAttackTargetID);
                                    if (TargetUnit != null)
                                    {
                                        this.VisualControl.SetTargetRotation(transform.position, TargetUnit.Move.m_Position);
                                    }

                                    this.CalcAttackDecisionTime();
                                }
                                break;
                            case e_State.mon_crying:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "소환", false);
                                    this.SetAnimState(e_State.Max, false, false);

                                    CUnitManager UnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                                    // This state faces the user's unit rather than the attack
                                    // target.
                                    CUnit TargetUnit = UnitManager.GetUserUnit();
                                    if (TargetUnit != null)
                                    {
                                        this.VisualControl.SetTargetRotation(transform.position, TargetUnit.Move.m_Position);
                                    }
                                }
                                break;
                            case e_State.mon_liehit_108:
                            case e_State.mon_fall_hit:
                            case e_State.Hit:
                            case e_State.HitByAttack:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "피격", false);
                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                            case e_State.Die:
                                {
                                    // Die only sets ReserveStop and plays no sound.
                                    this.VisualControl.MonsterInfo.ReserveStop = true;

                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                            // Attack-ready turns toward the attack target without a sound.
                            case e_State.mon_attackready:
                                {
                                    CUnitManager UnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                                    CUnit TargetUnit = UnitManager.GetUnit(this.VisualControl.MonsterInfo.m_nAttackTargetID);
                                    if (TargetUnit != null)
                                    {
                                        this.VisualControl.SetTargetRotation(transform.position, TargetUnit.Move.m_Position);
                                    }

                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                            case e_State.mon_bounce_108:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "충돌", false);
                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                            case e_State.mon_standing_108:
                                {
                                    SoundManager.PlayMotionSound(this.VisualControl.ExcelInfo.nAnimationIndex, "기상", false);
                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                            case e_State.mon_groggy:
                            case e_State.mon_teleport_start:
                            case e_State.mon_teleport_end:
                            case e_State.mon_fall_start:
                            case e_State.mon_fall_end:
                            case e_State.mon_defence_start:
                            case e_State.mon_defence_mid:
                            case e_State.mon_defence_end:
                            case e_State.mon_jump_start:
                            case e_State.mon_jump_end:
                            case e_State.Spawn:
                                {
                                    this.SetAnimState(e_State.Max, false, false);
                                }
                                break;
                        }
                    }

                    // Runs every frame for moving states, whether or not the state changed this
                    // frame.
                    switch (this.eAnimState)
                    {
                        case e_State.Walk:
                        case e_State.Run:
                        case e_State.Swim:
                        case e_State.Fly:
                            {
                                float fDistancePrevPos = Vector3.Distance(this.VisualControl.Move.m_OldPosition, this.transform.position);
                                // The facing target defaults to VisualControl's destination. When
                                // the path has at least two corners, corners[1] is used instead:
                                // corners[0] is the agent's own position, so corners[1] is the
                                // next waypoint. This turns the unit along bends around obstacles
                                // rather than straight at the goal.
                                Vector3 vTargetRotationPos = this.VisualControl.GetDestination();
                                if (this._NavMeshAgent.hasPath == true)
                                {
                                    if (this._NavMeshAgent.path.corners.Length > 1)
                                    {
                                        vTargetRotationPos = this._NavMeshAgent.path.corners[1];
                                    }
                                }

                                // The turn happens only if the unit moved since the old position
                                // and neither position is the zero vector.
                                if ((fDistancePrevPos != 0f)
                                    && this.VisualControl.Move.m_OldPosition != Vector3.zero
                                    && this.VisualControl.Move.m_Position != Vector3.zero)
                                {
                                    this.VisualControl.SetTargetRotation(this.transform.position, vTargetRotationPos);
                                }
                            }
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Skips disabled agents, and skips re-planning when the destination is unchanged. Unity's
    /// Vector3 equality is approximate, so tiny differences also count as unchanged.
    /// </summary>
    public void SetDestination(Vector3 dest)
    {
        if (this._NavMeshAgent == null || this._NavMeshAgent.enabled == false)
        {
            return;
        }

        if (this._NavMeshAgent.destination == dest)
        {
            return;
        }

        this._NavMeshAgent.SetDestination(dest);
    }

    /// <summary>
    /// Computes the agent speed and the animation speed, then applies both; the agent speed
    /// defaults to 0. Example with fMagnification 1 and fWalkSpeed 2: Walk gives agent speed 1×2=2
    /// and animation speed 1×(1+2)=3. Run works the same way with fRunSpeed.
    /// </summary>
    public override void ResetAnimSpeed(e_State motion)
    {
        if (this.VisualControl == null)
        {
            return;
        }

        float fAnimationSpeed = VisualControl.fMagnification;
        float fNavMeshAgentSpeed = 0;

        // Hit motions are checked first. With a non-zero HitAnimSpeed, sub-state 0 uses
        // HitAnimSpeed and a higher sub-state uses 1, ignoring fMagnification. With HitAnimSpeed
        // 0, a hit motion falls through to the skill check.
        if (CAnimatorController.HitMotion(motion) && VisualControl.ExcelInfo.HitAnimSpeed != 0f)
        {
            fAnimationSpeed = this.GetAnimSubState() > 0 ? 1f : VisualControl.ExcelInfo.HitAnimSpeed;
        }
        else if (motion == e_State.Walk)
        {
            fNavMeshAgentSpeed = fAnimationSpeed * VisualControl.ExcelInfo.fWalkSpeed;
            fAnimationSpeed *= (1 + VisualControl.ExcelInfo.fWalkSpeed);
        }
        else if (motion == e_State.Run)
        {
            fNavMeshAgentSpeed = fAnimationSpeed * VisualControl.ExcelInfo.fRunSpeed;
            fAnimationSpeed *= (1 + VisualControl.ExcelInfo.fRunSpeed);
        }
        else if (this.VisualControl.MonsterInfo.m_SkillMotionSpeed.mSkillAni == true
             && this.VisualControl.MonsterInfo.m_SkillMotionSpeed.mAniSpeed != 0f
             && motion == this.VisualControl.MonsterInfo.m_SkillMotionSpeed.mAniEnum
             && this.GetAnimSubState() == this.VisualControl.MonsterInfo.m_SkillMotionSpeed.mPlayAniTime)
        {
            fAnimationSpeed *= this.VisualControl.MonsterInfo.m_SkillMotionSpeed.mAniSpeed;
            this.VisualControl.MonsterInfo.m_SkillMotionSpeed.Clear();
        }

        this.SetNavMeshAgentSpeed(fNavMeshAgentSpeed);
        this.SetMotionSpeed(motion, fAnimationSpeed);
    }

    /// <summary>
    /// Returns Vector3.zero when there is no enabled agent, which callers cannot tell apart from a
    /// real destination at the origin.
    /// </summary>
    public Vector3 GetDestination()
    {
        if (this._NavMeshAgent == null || this._NavMeshAgent.enabled == false)
        {
            return Vector3.zero;
        }

        return this._NavMeshAgent.destination;
    }

    /// <summary>
    /// True once no path is still being computed and the remaining distance is within the stopping
    /// distance.
    /// </summary>
    protected bool AgentDone()
    {
        return (!this._NavMeshAgent.pathPending && AgentStopping());
    }

    protected bool AgentStopping() 
    {
        return (this._NavMeshAgent.remainingDistance <= this._NavMeshAgent.stoppingDistance);
    }

    /// <summary>
    /// Returns 0 when there is no agent.
    /// </summary>
    public float GetStoppingDistance()
    {
        if (this._NavMeshAgent == null)
        {
            return 0.0f;
        }

        return this._NavMeshAgent.stoppingDistance;
    }

    /// <summary>
    /// Ignored without an agent; ResetAnimSpeed routes every speed change through here.
    /// </summary>
    public void SetNavMeshAgentSpeed(float f)
    {
        if (this._NavMeshAgent == null)
        {
            return;
        }

        this._NavMeshAgent.speed = f;
    }

    /// <summary>
    /// Reports false when there is no agent.
    /// </summary>
    public bool NavMeshAgentEnable()
    {
        if (this._NavMeshAgent == null)
        {
            return false;
        }

        return this._NavMeshAgent.enabled;
    }

    /// <summary>
    /// Ignored when there is no agent.
    /// </summary>
    public void NavMeshAgentEnable(bool bEnable)
    {
        if (this._NavMeshAgent == null)
        {
            return;
        }

        this._NavMeshAgent.enabled = bEnable;
    }

    /// <summary>
    /// Maps the monster's walk mode to an animation state and sets fMoveSpeed to 1 only for run, 0
    /// for the others. Any walk mode not listed leaves the state unchanged.
    /// </summary>
    public void Walk(bool forceReassign = false)
    {
        switch (this.VisualControl.MonsterInfo.m_eWalkState)
        {
            case CMonsterInfo.e_WalkState.walk:
                {
                    this.SetAnimState(e_State.Walk, forceReassign, false);

                    if (this.m_Animator != null)
                    {
                        this.m_Animator.SetFloat("fMoveSpeed", 0f);
                    }
                }
                break;
            case CMonsterInfo.e_WalkState.run:
                {
                    this.SetAnimState(e_State.Run, forceReassign, false);

                    if (this.m_Animator != null)
                    {
                        this.m_Animator.SetFloat("fMoveSpeed", 1f);
                    }
                }
                break;
            case CMonsterInfo.e_WalkState.swim:
                {
                    this.SetAnimState(e_State.Swim, forceReassign, false);

                    if (this.m_Animator != null)
                    {
                        this.m_Animator.SetFloat("fMoveSpeed", 0f);
                    }
                }
                break;
            case CMonsterInfo.e_WalkState.fly:
                {
                    this.SetAnimState(e_State.Fly, forceReassign, false);

                    if (this.m_Animator != null)
                    {
                        this.m_Animator.SetFloat("fMoveSpeed", 0f);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sets fMoveSpeed to 0 along with the Idle state. forceReassign is passed through to
    /// SetAnimState unchanged.
    /// </summary>
    public void Idle(bool forceReassign = false)
    {
        this.SetAnimState(e_State.Idle, forceReassign, false);

        if (this.m_Animator != null)
        {
            this.m_Animator.SetFloat("fMoveSpeed", 0f);
        }

        // The off-and-on toggle runs only when the agent is already enabled, so an agent turned
        // off elsewhere stays off.
        if (this._NavMeshAgent != null && this._NavMeshAgent.enabled == true)
        {
            this._NavMeshAgent.enabled = false;
            this._NavMeshAgent.enabled = true;
        }
    }

    /// <summary>
    /// Schedules the weapon collision window for a plain attack. Units with any of the six rush or
    /// jump skills return first and keep their weapon collision as it is. Otherwise the weapon is
    /// closed now and two triggers open and close it later.
    /// </summary>
    void CalcAttackDecisionTime()
    {
        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushEndDisappear) != null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushAttackEndDisappear) != null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushAttack) != null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushReturn) != null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.rushAction) != null)
        {
            return;
        }

        if (this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.jump) != null)
        {
            return;
        }

        // Closing the weapon now keeps a window from an earlier attack from carrying over until
        // the new open trigger fires.
        this.VisualControl.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);

        CTriggerManager TriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

        // A throwStone skill's check times take precedence over the character's own fAtkCheckStart
        // and fAtkCheckEnd.
        CMonsterSkillThrowStone ThrowStone = (CMonsterSkillThrowStone)this.VisualControl.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.throwStone);
        if (ThrowStone != null)
        {
            // Delays are divided by the animator speed so the window follows the sped-up or slowed
            // clip; a speed of 0 leaves them unscaled. Example: fAtkCheckStart 0.3 at speed 1.5
            // opens at Time.time+0.2.
            float fDelay = ThrowStone.MONSTERSKILL.fAtkCheckStart;
            if (this.m_Animator.speed != 0f)
            {
                fDelay = ThrowStone.MONSTERSKILL.fAtkCheckStart / this.m_Animator.speed;
            }
            else
            {
                fDelay = ThrowStone.MONSTERSKILL.fAtkCheckStart;
            }

            TriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0.0f, this.VisualControl.iUnitID, CCollisionProcess.e_CollisionPart.WEAPON, true));

            fDelay = ThrowStone.MONSTERSKILL.fAtkCheckEnd;
            if (this.m_Animator.speed != 0f)
            {
                fDelay = ThrowStone.MONSTERSKILL.fAtkCheckEnd / this.m_Animator.speed;
            }
            else
            {
                fDelay = ThrowStone.MONSTERSKILL.fAtkCheckEnd;
            }

            // The close trigger uses the same scaling. Example: fAtkCheckEnd 0.6 at speed 1.5
            // closes at Time.time+0.4.
            TriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0.0f, this.VisualControl.iUnitID, CCollisionProcess.e_CollisionPart.WEAPON, false));
        }
        else
        {
            // The same open and close scheduling as for throwStone, using the character's own
            // check times.
            float fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckStart;
            if (this.m_Animator.speed != 0f)
            {
                fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckStart / this.m_Animator.speed;
            }
            else
            {
                fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckStart;
            }

            TriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0.0f, this.VisualControl.iUnitID, CCollisionProcess.e_CollisionPart.WEAPON, true));

            // fAtkCheckEnd is also measured from now, not from the open time.
            fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckEnd;
            if (this.m_Animator.speed != 0f)
            {
                fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckEnd / this.m_Animator.speed;
            }
            else
            {
                fDelay = this.VisualControl.MonsterInfo.CharInfo.fAtkCheckEnd;
            }

            TriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0.0f, this.VisualControl.iUnitID, CCollisionProcess.e_CollisionPart.WEAPON, false));
        }
    }
}
