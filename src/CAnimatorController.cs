/*
 * Keeps every Animator on a unit's object and its children in step. Start copies the root
 * Animator's controller, avatar, culling and root-motion settings to each one, and attaches a
 * CAnimatorIKController that calls back into UpdateAnimatorIK. State changes go out to all of them
 * as the integer parameter iState, and sub-states as fSubState. States are read back by mapping
 * layer-0 tag hashes to e_State through static tables built once. SetUnit picks the unit's
 * CAnimInfo, whose per-state speed lists decide which states are valid and how fast they play.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class CAnimatorController : MonoBehaviour
{
    protected Animator m_Animator;
    /// <summary>
    /// Every Animator in the hierarchy, inactive ones included; it also holds the object's own
    /// Animator, so loops over it reach m_Animator too.
    /// </summary>
    private Animator[] m_Animators;

    protected CUnit VisualControl;

    /// <summary>
    /// Member names and numbers form the animator tag strings (see AnimStateTagHash), so renaming
    /// or renumbering a member breaks the match with existing tags.
    /// </summary>
    public enum e_State
    {
        None = -1,

        // 공통 모션
        Idle = 0,
        Walk,
        Run,
        Jump,
        AttackReady,
        AttackIdle,
        AttackShoot,
        AttackReload,
        Roll,
        Hit,
        Attack,
        HitByAttack,
        Swim,
        Fly,
        HideSit = 21,
        HideIdle,
        HideUp,
        Casting,
        Spawn,
        Die = 31,
        Win,
        Lose,
        Select,                 // 케릭터 선택 화면에서 대기 상태
        UI,                     // UI 테이블에서의 모션

        // 몬스터 모션
        mon_attackready = 101,
        mon_bounce_108,
        mon_crying,
        mon_headbanging_108,
        mon_liehit_108,
        mon_standing_108,
        mon_groggy,
        mon_teleport_start,
        mon_teleport_end,
        mon_fall_start,
        mon_fall_mid,
        mon_fall_end,
        mon_fall_hit,
        mon_defence_start,
        mon_defence_mid,
        mon_defence_end,
        mon_jump_start,
        mon_jump_mid,
        mon_jump_end,

        Max = 120,
    }

    protected AvatarIKGoal eIKFoot = AvatarIKGoal.LeftHand;
    protected Vector3 vIKPos = Vector3.zero;

    protected Vector3 vLookAtPos = Vector3.zero;

    protected bool m_bLookAt = false;
    protected bool m_bIK = false;

    /// <summary>
    /// eAnimState is set by derived classes such as CAnimatorCam. eAnimOldState is the last
    /// requested or observed state, and SetAnimState compares against it to skip repeats.
    /// </summary>
    protected e_State eAnimState = e_State.None;
    protected e_State eAnimOldState = e_State.None;

    public e_State AnimState
    {
        get
        {
            return eAnimState;
        }
    }

    public e_State AnimOldState
    {
        get
        {
            return eAnimOldState;
        }
    }


    // 모션 가중치
    protected float m_fWeight = 10F;
    protected float m_fDistanceWeight = 0.3F;
    protected float m_fAngleWeight = 0.6F;
    protected float m_fClampWeight = 1F;
    protected float m_fBodyWeight = 0.5F;

    protected CAnimInfo m_AnimInfo;
    protected Transform tMe;

    public Animator GetAnimator()
    {
        return m_Animator;
    }

    public void SetUnit(CUnit Unit)
    {
        this.VisualControl = Unit;

        m_bIK = false;
        eIKFoot = AvatarIKGoal.LeftHand;
        vIKPos = Vector3.zero;

        m_bLookAt = false;
        vLookAtPos = Vector3.zero;

        eAnimState = e_State.None;
        eAnimOldState = e_State.None;

        // A null unit still clears IK, look-at and state, but leaves m_AnimInfo as it was.
        if (Unit == null)
            return;

        // This local shadows the field: below, VisualControl is the visual control service and
        // this.VisualControl is the unit.
        var VisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

        switch (this.VisualControl.UnitType)
        {
            case CUnit.e_UnitType.user:
                {
                    var controller = this.VisualControl.Visual.cGameObj.GetComponentInChildren<CharacterController>();
                    // User units all use anim info index 1 and have their CharacterController
                    // switched off.
                    m_AnimInfo = VisualControl.GetAnimInfo(1);
                    controller.enabled = false;
                }
                break;
            case CUnit.e_UnitType.monster:
                {
                    m_AnimInfo = VisualControl.GetAnimInfo(this.VisualControl.ExcelInfo.nAnimationIndex);
                }
                break;
            case CUnit.e_UnitType.mercenary:
                {
                    m_AnimInfo = VisualControl.GetAnimInfo(this.VisualControl.ExcelInfo.nAnimationIndex);
                }
                break;
            // Object units keep whatever m_AnimInfo they had; when it is null, IsValidState
            // accepts every state.
            case CUnit.e_UnitType.Object:
                break;
        }
    }

    // Use this for initialization
    protected void Start()
    {
         // Passing true includes inactive children, so animators switched on later are set up too.
         m_Animators = gameObject.GetComponentsInChildren<Animator>(true);
         m_Animator = GetComponent<Animator>();

        for (int i = 0; i < m_Animators.Length; ++i)
        {
            CAnimatorIKController IKController = m_Animators[i].gameObject.GetComponent<CAnimatorIKController>();
            if (IKController == null)
                IKController = m_Animators[i].gameObject.AddComponent<CAnimatorIKController>();

            m_Animators[i].runtimeAnimatorController = m_Animator.runtimeAnimatorController;
            m_Animators[i].avatar = m_Animator.avatar;
            m_Animators[i].cullingMode = m_Animator.cullingMode;
            m_Animators[i].applyRootMotion = m_Animator.applyRootMotion;

            IKController.SetAnimatorController(this, m_Animators[i]);
        }

        // Builds the shared tag tables on the first Start of any instance; state lookups give None
        // until then.
        AnimStateTagHash();

        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        }

        // Only takes effect when SetUnit ran before Start.
        if (VisualControl != null)
            VisualControl.bLoadSync = true;

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetIK(bool bIK, bool bLeft, Vector3 vIKPos)
    {
        m_bIK = bIK;

        if (m_bIK)
        {
            this.vIKPos = vIKPos;

            if (bLeft)
                eIKFoot = AvatarIKGoal.LeftHand;
            else
                eIKFoot = AvatarIKGoal.RightHand;
        }
    }

    public void SetLookAt(bool bLookAt, Vector3 vLookPos)
    {
        m_bLookAt = bLookAt;
        vLookAtPos = vLookPos;
    }

    protected e_State GetAnimState()
    {
        if (m_Animator == null)
            return e_State.None;

        // Only layer 0 is consulted.
        AnimatorStateInfo currentAnimatorStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextAnimatorStateInfo = m_Animator.GetNextAnimatorStateInfo(0);

        e_State eCurState = GetStateFromHash(currentAnimatorStateInfo.tagHash);
        e_State eNextState = GetStateFromHash(nextAnimatorStateInfo.tagHash);

        // During a transition the target state wins, so a change is reported as soon as the blend
        // starts. Without a transition, the next-state info is empty and maps to None.
        return ( eNextState == e_State.None ) ? eCurState : eNextState;
    }

    public e_State GetCurrentAnimState()
    {
        if (m_Animator == null)
        {
            return e_State.None;
        }

        return GetStateFromHash(m_Animator.GetCurrentAnimatorStateInfo(0).tagHash);
    }

    public e_State GetNextAnimState()
    {
        if (m_Animator == null)
        {
            return e_State.None;
        }

        return GetStateFromHash(m_Animator.GetNextAnimatorStateInfo(0).tagHash);
    }

    public float GetAnimSubState()
    {
        // Reads from the first animator only, since every animator is given the same value;
        // returns 0 before Start.
        if (m_Animators != null && m_Animators.Length > 0)
            return m_Animators[0].GetFloat("fSubState");

        return 0;
    }

    public void SetAnimState(e_State eState, bool bFocely = false, bool bDie = false)
    {
        if (m_Animator == null)
            return;

        // Repeats of the last requested state are dropped. Max is never stored, so after Max the
        // state before it still counts as current.
        if (eAnimOldState == eState)
            return;

        if (!IsValidState(eState))
            return;

        // For non-user units with a don't-move skill, only forced calls, Max, and hit or death
        // motions get through; Walk is dropped while Hit passes.
        if (!bFocely && eState != e_State.Max && !HitDieMotion(eState) && VisualControl != null && VisualControl.UnitType != CUnit.e_UnitType.user && VisualControl.MonsterInfo != null &&
            VisualControl.MonsterInfo.ExistsDontMoveSkill())
        {
            return;
        }

        // After Die, only Max, or Idle with bDie set, is accepted.
        if (eAnimOldState == e_State.Die && eState != e_State.Max)
        {
            if (eState != e_State.Idle || !bDie)
                return;
        }

        for (int i = 0; i < m_Animators.Length; ++i)
            m_Animators[i].SetInteger("iState", (int)eState);

        if (eState != e_State.Max)
            eAnimOldState = eState;

    }

    public void SetAnimSubState(float fSubState)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
             m_Animators[i].SetFloat("fSubState", fSubState);
        }
    }

    public virtual void ResetAnimSpeed(e_State eState)
    {
        if (VisualControl == null)
            return;

        SetMotionSpeed(eState, VisualControl.fMagnification);
    }

    public void PlayState(e_State eState, float fSubState, float normalizedTime)
    {
        if (m_Animator == null)
            return;

        if (!IsValidState(eState))
            return;

        SetAnimSubState(fSubState);

        // Animator.Play looks states up by name hash, so this reaches a state only when its name
        // hashes the same as the tag string; layer -1 plays the first match. Unlike SetAnimState,
        // no death or skill guard applies here.
        if (m_TagHash.ContainsKey(eState))
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].Play(m_TagHash[eState], -1, normalizedTime);

            if (eState != e_State.Max)
                eAnimOldState = eState;

        }
    }

    protected void SetMotionSpeed(e_State eState, float pct)
    {
        if (m_Animator == null)
            return;

        if (m_AnimInfo == null)
            return;

        if (!IsValidState(eState))
            return;

        var list = m_AnimInfo.GetAnimSpeed(eState);

        if (list == null)
            return;

        // Only the first entry the enumeration yields is used: a stored speed of 1.2 with pct 0.5
        // gives every animator speed 0.6.
        foreach (string key in list.Keys)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].speed = list[key] * pct;

            break;
        }
    }

    protected bool IsValidState(e_State eState)
    {
        // Max is always valid, and so is every state when no anim info is set; otherwise the state
        // needs a non-empty speed list.
        if (eState == e_State.Max)
            return true;

        if (m_AnimInfo == null)
            return true;

        if (!m_AnimInfo.StoreAnimSpeed.ContainsKey(eState))
            return false;

        return (m_AnimInfo.StoreAnimSpeed[eState].Count > 0);
    }

    public void SetMoveSpeed(float fSpeed)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].SetFloat("fMoveSpeed", fSpeed);
        }
    }

    public void SetMoveX(float fX)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].SetFloat("fMoveX", fX);
        }
    }

    public void SetMoveZ(float fZ)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].SetFloat("fMoveZ", fZ);
        }
    }

    /// <summary>
    /// Overrides any speed set by SetMotionSpeed or ResetAnimSpeed.
    /// </summary>
    public void SetSpeed(float fSpeed)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
                m_Animators[i].speed = fSpeed;
        }
    }

    public float GetSpeed()
    {
        if (m_Animators != null && m_Animators.Length > 0)
            return m_Animators[0].speed;

        // 1 is the default Animator speed, returned before Start has found animators.
        return 1.0f;
    }

    /// <summary>
    /// Called from each animator's OnAnimatorIK with that animator. Only the look-at part is
    /// applied, using the shared weights above.
    /// </summary>
    public void UpdateAnimatorIK(Animator m_Animator)
    {
        if (m_Animator == null)
            return;

        if (m_bLookAt)
        {
            m_Animator.SetLookAtWeight(m_fWeight, m_fDistanceWeight, m_fAngleWeight, m_fClampWeight, m_fBodyWeight);
            m_Animator.SetLookAtPosition(vLookAtPos);
        }
        else
        {
            m_Animator.SetLookAtWeight(0f);
        }
    }

    public void SetLookAtWeight(float weight)
    {
        // This and the loops below need Start to have filled m_Animators.
        for (int i = 0; i < m_Animators.Length; ++i)
            m_Animators[i].SetLookAtWeight(weight);
    }

    public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float headTilt, float eyesWeight)
    {
        for (int i = 0; i < m_Animators.Length; ++i)
            m_Animators[i].SetLookAtWeight(weight, bodyWeight, headWeight, headTilt, eyesWeight);
    }

    public void SetLookAtPosition(Vector3 position)
    {
        for (int i = 0; i < m_Animators.Length; ++i)
            m_Animators[i].SetLookAtPosition(position);
    }

    public void SetLayerWeight(int layerIndex, float weight)
    {
        for (int i = 0; i < m_Animators.Length; ++i)
            m_Animators[i].SetLayerWeight(layerIndex, weight);
    }

    /// <summary>
    /// Static tables shared by all instances: state to tag hash, and tag hash back to state.
    /// </summary>
    private static Dictionary<e_State, int> m_TagHash = new Dictionary<e_State, int>();
    private static Dictionary<int, e_State> m_StateHash = new Dictionary<int, e_State>();
    private static bool bHashInitialize = false;
    private void AnimStateTagHash()
    {
        if (bHashInitialize)
            return;

        // Covers 0 to 119 in turn. Numbers without a member format as digits, so 15 hashes
        // "15.15", while Idle hashes "0.Idle" and AttackShoot "6.AttackShoot". None and Max get no
        // entry.
        for (byte i = 0; i < (byte)e_State.Max; i++)
        {
            int TagHash = Animator.StringToHash(i + "." + (e_State)i);
            // A repeated hash keeps the first state that produced it.
            if (!m_StateHash.ContainsKey( TagHash ))
            {
                m_TagHash.Add((e_State)i, TagHash);
                m_StateHash.Add( TagHash, (e_State)i);
            }
        }
        bHashInitialize = true;
    }

    public static bool HitMotion(e_State eState)
    {
        if (eState == e_State.HitByAttack || eState == e_State.mon_liehit_108 || 
            eState == e_State.mon_fall_hit || eState == e_State.Hit)
            return true;

        return false;    
    }

    public static bool HitDieMotion(e_State eState)
    {
        // Same as HitMotion plus Die; SetAnimState uses it to let these motions through the skill
        // block.
        if (eState == e_State.HitByAttack || eState == e_State.mon_liehit_108 || 
            eState == e_State.mon_fall_hit || eState == e_State.Hit || eState == e_State.Die )
            return true;

        return false;
    }
    
    public static e_State GetStateFromHash(int iHash)
    {
        if (CAnimatorController.m_StateHash.ContainsKey(iHash))
            return (CAnimatorController.m_StateHash[iHash]);

        // Unknown hashes give None, which UpdateState-style callers treat as "no change".
        return e_State.None;
    }

    protected CManager Manager(CManager.EManagerID eID)
    {
        // Null when no CGamePlay instance exists.
        if (CSingletonMono<CGamePlay>.Instance == null)
            return null;

        CManager Manager = CSingletonMono<CGamePlay>.Instance.Manager(eID);
        return Manager;
    }

    /// <summary>
    /// Route walker of a PvP user unit: the pet it rides walks the map's regen routes, and the unit follows the pet.
    /// </summary>
    public CPetInfo m_PathController
    {
        get { return VisualControl.PlayerInfo.m_PetInfo; }
    }
}
