/*
 * Concrete monster skills, each driven by repeated Update calls after Start and ended through
 * OnDestroy, which also takes it off the monster's skill list. Two skills switch between walking
 * and running on a timer, and two one-shot skills set run or walk and end on their first Update.
 * The rush family shares CMonsterSkillRushBase, which saves the walk state, picks a destination
 * from the nearest enemy or a map regen point, and runs there with weapon collision on. Each rush
 * subclass differs only in how the rush ends. The wave skill plays an animation and invokes summon
 * waves; the super armor and normal attack immune skills have empty Start and Update.
 */
using UnityEngine;
using System;
//------------------------------------------------------------------------------------
/// <summary>
/// 걷기, 달리기 변경.
/// </summary>
public class CMonsterSkillWalkRunChange : CMonsterSkill {
    //--------------------------------------------------
    private float m_fElapsedTime;
    /// <summary>
    /// This skill's own toggle; it starts at walk, the enum's zero value, so the first switch sets
    /// run whatever state the monster was in.
    /// </summary>
    private CMonsterInfo.e_WalkState m_eWalkState;

    //--------------------------------------------------
    public CMonsterSkillWalkRunChange() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start()
    {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        //--------------------------------------------------
        // 시간 업데이트.
        m_fElapsedTime += Time.deltaTime;
        //--------------------------------------------------
        if(MONSTERSKILL.fTime < m_fElapsedTime) {
            // Resetting the timer makes the toggle repeat every fTime seconds: with fTime 3, run
            // after just over 3 s, then walk again after the next 3 s.
            m_fElapsedTime = 0f;
            switch(m_eWalkState) {
                case CMonsterInfo.e_WalkState.walk:
                    m_clsSelf.MonsterInfo.m_eWalkState = (m_eWalkState = CMonsterInfo.e_WalkState.run);
                    break;
                case CMonsterInfo.e_WalkState.run:
                    m_clsSelf.MonsterInfo.m_eWalkState = (m_eWalkState = CMonsterInfo.e_WalkState.walk);
                    break;
            }
        }
    }
}

//------------------------------------------------------------------------------------
/// <summary>
/// 걷기, 달리기 랜덤으로 변경.
/// </summary>
public class CMonsterSkillWalkRunChangeRandom : CMonsterSkill {
    private float m_fElapsedTime;

    //--------------------------------------------------
    public CMonsterSkillWalkRunChangeRandom() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        //--------------------------------------------------
        // 시간 업데이트.
        m_fElapsedTime += Time.deltaTime;
        //--------------------------------------------------
        if(MONSTERSKILL.fTime < m_fElapsedTime) {
            // The random value is cast straight to e_WalkState, whose values are walk = 0, run = 1
            // and swim = 2.
            m_clsSelf.MonsterInfo.m_eWalkState = (CMonsterInfo.e_WalkState)(CSingleton<CRandomTable>.Instance.GetRandom(47, 0, 2));
            // The timer resets only after a draw, so a new random state, possibly the same one,
            // comes every fTime seconds.
            m_fElapsedTime = 0f;
        }
    }
}

#region 돌진 관련.

//------------------------------------------------------------------------------------
public class CMonsterSkillRushBase : CMonsterSkill {
    //--------------------------------------------------
    protected Vector3 m_vRushTarget = Vector3.zero;
    /// <summary>
    /// Distance along z by which the rush stops short of a tracked enemy; the attack and arrival
    /// checks add it back.
    /// </summary>
    protected float m_fRushOffset = 3f;
    /// <summary>
    /// Walk state captured in Start and restored by OnDestroy.
    /// </summary>
    protected CMonsterInfo.e_WalkState m_eRushSave;
    /// <summary>
    /// Regen index saved by Start; it stays empty when the skill data names none, which leaves
    /// tracking mode 1 without a new destination.
    /// </summary>
    protected string m_sRushMapName;
    //--------------------------------------------------
    protected bool m_bEnableWeapon = false;

    //--------------------------------------------------
    public CMonsterSkillRushBase() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        //--------------------------------------------------
        // 공격 준비 모션.
        m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_attackready, true, false);

        // Marks the skill as blocking movement, which CMonsterInfo.ExistsDontMoveSkill and
        // ClearDontMoveSkill look for.
        m_bDontMove = true;
        m_eRushSave = m_clsSelf.MonsterInfo.m_eWalkState;

        // The regen entry named in the skill data is resolved once; its iIndex is what tracking
        // mode 1 and CMonsterSkillRushAction later pass back to the map manager.
        if (false == string.IsNullOrEmpty(m_stMonsterSkill.strRegenIndex)) {
            CMapManager clsMap = Manager(CManager.EManagerID.MI_MAP_MANAGER) as CMapManager;
            stMapRegen MapRegen = clsMap.GetMapRegen(m_stMonsterSkill.strRegenIndex);
            m_sRushMapName = MapRegen.iIndex;
        }

        //--------------------------------------------------
    }

    //------------------------------------------------------------------------------------
    public override void OnDestroy()
    {
        // Restored before base.OnDestroy, which removes the skill from the monster's list.
        m_clsSelf.MonsterInfo.m_eWalkState = m_eRushSave;        
        base.OnDestroy();
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        return;
    }

    //------------------------------------------------------------------------------------
    protected virtual CUnit UpdateDestination() {
        CUnit clsTarget = null;
        // Mode 0 chases the nearest enemy and mode 1 runs to the saved regen point; any other
        // value keeps the previous m_vRushTarget, which starts at zero.
        switch(m_stMonsterSkill.bAtkDashTracking) {
            case 0:
                clsTarget = (Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager).SearchToNearestEnemy(m_clsSelf, false, false);
                // Without a live target, the method returns before setting a destination, so the
                // monster keeps its last one for this frame.
                if(null == (clsTarget))             return null;                // 타겟이 없으면 넘어감...        
                else if(null == (clsTarget.UnitInfo)) return null;                // 타겟 오브젝트가 없으면 넘어감...                
                m_clsSelf.MonsterInfo.m_nAttackTargetID = clsTarget.iUnitID;
                // The target is followed only while it is more than 1 unit lower in z than the
                // monster, and the destination lies 3 units past it: monster z 20 and enemy z 10
                // give a rush target at z 7.
                if(clsTarget.Move.m_Position.z + 1.0f < m_clsSelf.Move.m_Position.z) {
                    m_vRushTarget = clsTarget.Move.m_Position;
                    m_vRushTarget.z -= m_fRushOffset;
                }
                break;
            case 1:
                if(false == string.IsNullOrEmpty(m_sRushMapName)) {
                    CMapManager clsMap = Manager(CManager.EManagerID.MI_MAP_MANAGER) as CMapManager;
                    // 맵 매니저에서 돌진할 위치를 얻어 옴.
                    stMapRegen MapRegen = clsMap.GetMapRegen(m_sRushMapName);
                    m_vRushTarget = MapRegen.vecPosition;
                }
                break;
        }
        //--------------------------------------------------
        // 돌진할 플레그 체크.
        m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;
        m_clsSelf.SetDestination(m_vRushTarget);
        m_clsSelf.Walk(true);    
        return clsTarget;
    }

    //------------------------------------------------------------------------------------
    protected virtual void EnableWeapon() {
        // Tags weapon hits with this skill's index, which CMonsterSkill.OnDestroy sets back to 0;
        // the flag lets callers enable the weapon once.
        m_clsSelf.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_nIndex);
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
        m_bEnableWeapon = true;
    }
    //------------------------------------------------------------------------------------
}

//------------------------------------------------------------------------------------
/// 몬스터 돌진 완료후 공격(완료시 제거)
public class CMonsterSkillRushAttack : CMonsterSkillRushBase {
    //--------------------------------------------------
    private bool m_bAttack = false;

    //--------------------------------------------------
    public CMonsterSkillRushAttack() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        UpdateDestination();
        // The attack begins once the monster's z drops below the rush target's z plus its attack
        // range, plus the 3-unit offset in player-tracking mode: target z 7, range 2 and player
        // mode give 12.
        float checkTargetPostion = (m_vRushTarget.z + m_clsSelf.ExcelInfo.fAtkRange);
        if(stMonsterSkill.e_MovingTarget.Player == (stMonsterSkill.e_MovingTarget)(m_stMonsterSkill.bAtkDashTracking)) {
            checkTargetPostion += m_fRushOffset;
        }


        // EnableWeapon sets m_bEnableWeapon, so the attack start runs only once; until then, the
        // rush speed from fOptionValue is applied, with 0 meaning 1.
        if(false == m_bEnableWeapon) {
            if(m_clsSelf.Move.m_Position.z < checkTargetPostion) {
                //--------------------------------------------------
                // 속도 변경.
                m_clsSelf.fMagnificationAccel = 1f;
                // The speed multiplier returns to 1 as the attack starts.
                m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
                //--------------------------------------------------
                // 애니메이션 설정.
                SetSkillAnimation();
                //--------------------------------------------------
                // 무기 활성화.
                EnableWeapon();
                // The nav mesh agent stays off during the attack animation; OnFinishRush turns it
                // back on.
                m_clsSelf.NavMeshAgentEnable(false);
            }
            else {
                //--------------------------------------------------
                // 속도 변경.
                m_clsSelf.fMagnificationAccel = (0f == m_stMonsterSkill.fOptionValue ? 1f : m_stMonsterSkill.fOptionValue);
                m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
            }
        }
        //--------------------------------------------------
        switch(m_clsSelf.GetCurrentAnimState()) {
            // m_bAttack latches once the Attack state is seen; the rush ends on the first frame
            // after the state leaves Attack.
            case CAnimatorController.e_State.Attack:
                m_bAttack = true;
                break;
        }
        //--------------------------------------------------
        if(true == m_bAttack && CAnimatorController.e_State.Attack != m_clsSelf.GetCurrentAnimState()) {
            OnFinishRush();
        }
    }

    //------------------------------------------------------------------------------------
    protected virtual void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        // Collision is switched off and the agent restored before Idle and OnDestroy; OnDestroy
        // restores the saved walk state and runs the base teardown.
        m_clsSelf.NavMeshAgentEnable(true);
        m_clsSelf.Idle(true);

        //--------------------------------------------------
        // 제거 시작.
        OnDestroy();
    }
    //--------------------------------------------------
}

//------------------------------------------------------------------------------------
/// 몬스터 돌진 완료후 공격(완료시 제거), 제거됨.
public class CMonsterSkillRushAttackEndDisappear : CMonsterSkillRushAttack {
    //---------------------------------------
    private bool m_bFinishRush = false;

    //------------------------------------------------------------------------------------
    public CMonsterSkillRushAttackEndDisappear() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        // When OnFinishRush sets the flag inside base.Update, the check below fires in the same
        // call, queueing the unit's removal at the current time and ending the skill.
        if(false == m_bFinishRush)
            base.Update();
        if(true == m_bFinishRush) {
            //--------------------------------------------------
            CTriggerManager clsTrigger = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            clsTrigger.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0f, m_clsSelf.iUnitID));
            OnDestroy();
        }
    }

    //------------------------------------------------------------------------------------
    protected override void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        // Unlike the parent, this neither idles the monster nor calls OnDestroy; Update does the
        // teardown.
        m_clsSelf.NavMeshAgentEnable(true);
        //--------------------------------------------------
        // 삭제할 플레그 설정.
        m_bFinishRush = true;
    }
}

//------------------------------------------------------------------------------------
/// 몬스터 돌진 완료후에 위치까지 간다.
public class CMonsterSkillRush : CMonsterSkillRushBase {
    public CMonsterSkillRush() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        //--------------------------------------------------
        // 속도 변경.                
        m_clsSelf.fMagnificationAccel = (0f == m_stMonsterSkill.fOptionValue ? 1f : m_stMonsterSkill.fOptionValue);
        // Rush speed is applied and the weapon enabled from the first Update, so weapon collision
        // is on for the whole path.
        m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
        UpdateDestination();
        if(false == m_bEnableWeapon) {
            EnableWeapon();
        }
        //--------------------------------------------------
        switch(m_stMonsterSkill.bAtkDashTracking) {
            case 0:
                // Mode 0 finishes when the monster's z falls below the rush target's z plus 1: a
                // target at z 7 ends the rush once z is under 8. Mode 1 waits for the AI manager
                // to report arrival.
                if(m_clsSelf.Move.m_Position.z + 2.0f < m_vRushTarget.z + m_fRushOffset) {
                    //--------------------------------------------------
                    // 속도 변경.                
                    m_clsSelf.fMagnificationAccel = 1f;
                    m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
                    OnFinishRush();
                }
                break;
            case 1:
                CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
                if(true == clsAI.ArrivalDestination(m_clsSelf)) {
                    //--------------------------------------------------
                    // 속도 변경.                
                    m_clsSelf.fMagnificationAccel = 1f;
                    m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
                    OnFinishRush();
                }
                break;
        }
    }

    //------------------------------------------------------------------------------------
    protected virtual void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        // Ends the rush where it stopped: weapon collision off, monster idled, then the full
        // teardown.
        m_clsSelf.Idle(true);

        //--------------------------------------------------
        // 제거 시작.
        OnDestroy();
    }
}

//------------------------------------------------------------------------------------
/// 몬스터 돌진 시작 위치.
public class CMonsterSkillRushReturn : CMonsterSkillRush {
    //--------------------------------------------------
    private bool m_bFinishRush;
    private Vector3 m_vStartPostion;

    //--------------------------------------------------
    public CMonsterSkillRushReturn() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        // Records where the rush began, so the return leg can run back to it.
        m_vStartPostion = m_clsSelf.Move.m_Position;
        base.Start();
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        // Once the rush finishes, base.Update stops running; each call instead sends the monster
        // running to its start position and ends the skill on arrival.
        if(false == m_bFinishRush)
            base.Update();
        if(true == m_bFinishRush) {
            //--------------------------------------------------
            CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
            m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;            
            m_clsSelf.SetDestination(m_vStartPostion);
            m_clsSelf.Walk(true);
            //--------------------------------------------------
            if(true == clsAI.ArrivalDestination(m_clsSelf)) {
                OnDestroy();
            }
        }
    }

    //------------------------------------------------------------------------------------
    protected override void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        //--------------------------------------------------
        // 돌아가기 플래그 설정.
        m_bFinishRush = true;
    }
}

//------------------------------------------------------------------------------------
/// 몬스터 돌진 완료후 제거된다.
public class CMonsterSkillRushEndDisappear : CMonsterSkillRush {
    private bool m_bFinishRush = false;

    //------------------------------------------------------------------------------------
    public CMonsterSkillRushEndDisappear() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update()
    {
        // Same pattern as CMonsterSkillRushAttackEndDisappear, but after a plain rush: the
        // finishing call queues the unit's removal and ends the skill.
        if (false == m_bFinishRush)
            base.Update();
        if (true == m_bFinishRush)
        { 
            CTriggerManager clsTrigger = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;// 트리거 매니저.
            clsTrigger.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0f, m_clsSelf.iUnitID));
            OnDestroy();
        }
    }

    //------------------------------------------------------------------------------------
    protected override void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        //--------------------------------------------------
        // 삭제할 플레그 설정.
        m_bFinishRush = true;
    }
}

//------------------------------------------------------------------------------------
/// 돌진하고 특정위치에 애니메이션을 실행한다.(한번만 실행)
public class CMonsterSkillRushAction : CMonsterSkillRush {
    //---------------------------------------
    private bool m_bFinishRush = false;

    //------------------------------------------------------------------------------------
    public CMonsterSkillRushAction() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        if(false == m_bFinishRush)
            base.Update();
        if(true == m_bFinishRush) {
            // If Start resolved a regen point, the AI manager takes the monster on to that point's
            // path action; the skill ends either way.
            if(false == string.IsNullOrEmpty(m_sRushMapName)) {
                CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;    // 인공지능 매니저.
                clsAI.PathActionMoveRegenPoint(m_clsSelf, m_sRushMapName, false);
            }

            OnDestroy();
        }
    }

    //------------------------------------------------------------------------------------
    protected override void OnFinishRush() {
        //--------------------------------------------------
        // 공격 종료.,
        m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
        //--------------------------------------------------
        // 삭제할 플레그 설정.
        m_bFinishRush = true;
    }
}
#endregion

#region 특정위치에서 애니메이션 및 이동.
/// <summary>
///  몬스터 위치 이동 : 자신이 먼저 위치를 이동 시키고 끝나면 애니메이션 실행. 
/// </summary>
public class CMonsterSkillWaveInvoke : CMonsterSkill {
    //--------------------------------------------------
    private CAnimatorController.e_State m_eAnimationEnum;
    /// <summary>
    /// Set once the skill's animation is seen playing.
    /// </summary>
    private bool m_bAnimStart = false;

    //--------------------------------------------------
    public CMonsterSkillWaveInvoke() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start()
    {
        // The animation is resolved to a state so that Update can tell when it has started.
        CVisualControl clsVisual = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
        m_eAnimationEnum = clsVisual.GetAnimAtString(m_stMonsterSkill.strAniName);
        SetSkillAnimation();
        m_bDontMove = true;
        // Each listed wave index is invoked once, at Start, against the game main manager.
        if (null != m_stMonsterSkill.listSummonWaveIndex)
        {
            foreach (int key in m_stMonsterSkill.listSummonWaveIndex)
            {
                CMapActWaveInvoke clsWaveInvoke = new CMapActWaveInvoke(key);
                clsWaveInvoke.Action(Manager(CManager.EManagerID.MI_GAME_MAIN) as CGameMain);
            }
        }
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        CAnimatorController.e_State animType = m_clsSelf.GetCurrentAnimState();
        // The animation is re-requested each frame until the current state matches; after that,
        // the skill ends when the state returns to None.
        if(false == m_bAnimStart) {
            if(m_eAnimationEnum == animType) {
                m_bAnimStart = true;
            }
            else {
                SetSkillAnimation();
            }
        }
        if(true == m_bAnimStart && CAnimatorController.e_State.None == animType) {
            OnDestroy();
        }
    }
}
#endregion

#region 패시브 스킬.
/// <summary>
///  슈퍼아머
/// </summary>
public class CMonsterSkillSuperArmor : CMonsterSkill {
    //--------------------------------------------------
    public CMonsterSkillSuperArmor() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        // No per-frame behavior; CMonsterSkill finds this skill by type to end it when the skill
        // that added it ends.
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        return;
    }
}
#endregion

//========================================================================
//--------------------------------------------------
/// <summary>
///  달리기
/// </summary>
public class CMonsterSkillRun : CMonsterSkill {
    //--------------------------------------------------
    public CMonsterSkillRun() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        // One-shot: sets running here and ends itself on the first Update.
        m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        // Ending on the first Update still runs the base teardown, so any cooldown or child skill
        // in the data follows.
        OnDestroy();
        return;
    }
}

//--------------------------------------------------
/// <summary>
///  걷기
/// </summary>
public class CMonsterSkillWalk : CMonsterSkill {
    //--------------------------------------------------
    public CMonsterSkillWalk() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        // One-shot like CMonsterSkillRun, but sets walking.
        m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.walk;
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        OnDestroy();
        return;
    }
}

//--------------------------------------------------
/// <summary>
///  일반 공격 면역
/// </summary>
public class CMonsterSkillNormalAttackImmune : CMonsterSkill {
    //--------------------------------------------------
    public CMonsterSkillNormalAttackImmune() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Start() {
        return;
    }

    //------------------------------------------------------------------------------------
    public override void Update() {
        return;
    }
}
