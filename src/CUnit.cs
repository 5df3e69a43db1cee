/*
 * Holds the runtime state of one game unit and routes it to its animator, nav-mesh agent,
 * collision parts and the global managers reached through Manager. UnitType, and for users
 * lUnitServerIndex, must be set before InitUnit, because InitUnit switches on the type and looks
 * the user up by that index. InitCollision fills the collider list that InitBound, Raycast,
 * GetCCollisionProcess and the Enable methods walk. UpdatePosition refreshes Move's position,
 * knock-down motion, bound sphere and speed figures on each call, and GetScreenPos and
 * UpdateTargetMark read those figures. For the local account's unit, AttackReady and AttackShoot
 * pass PlayerInfo.m_ShootReady between them as a handshake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class CUnit
{
    private CAnimatorController             m_cAnimatorController = null;                           // 애니메이션 컨트롤러

    private NavMeshAgent                    m_cNavMeshAgent = null;                                 // nav 컨트롤러

    public enum e_UnitType
    {
        user,
        monster,
        mercenary,
        Object,
        Npc,
        Pet,
    }

    /// <summary>
    /// Read by InitUnit, ExcelInfo and most guards below; it defaults to user, so a monster must be
    /// retyped before InitUnit or it gets no table stats.
    /// </summary>
    private e_UnitType                      m_eUnitType = e_UnitType.user;                          // 유닛종류

    private GameObject                      m_gTargetMark = null;                                   // target 마크

    private GameObject                      m_gTargetArrow = null;                                  // target 화살표

    private GameObject                      m_gDangerMark = null;                                   // danger 마크

    private CUnitInfo                       m_cUnitInfo = null;                                     // 유닛정보

    private CVisual                         m_cVisual = null;                                       // 유니티 오브젝트

    private CUser                           m_cUser = null;                                         // 플레이어 정보

    private CMove                           m_cMove = null;                                         // 이동관련 처리

    private Vector2                         m_v2MoveSpeed = Vector2.zero;

    /// <summary>
    /// Offset from Move.m_Position to the centre of the union of body collider bounds; InitBound
    /// writes it and v3OffsetOrgBoundCenter adds it back to the live position.
    /// </summary>
    private Vector3                         m_v3OffsetOrgBoundCenter = Vector3.zero;                // 충돌우너점에서 떨어진 가장먼곳 중간점

    private Vector3                         m_v3PlayersVec = Vector3.zero;

    private CUnit                           m_cOtherAttackUnit = null;

    /// <summary>
    /// Half the diagonal of that union box, so a sphere of this radius around the centre encloses
    /// all body colliders; zero until InitBound finds a collider.
    /// </summary>
    private float                           m_fContainBoundRadius = 0.0f;                           // 오브객트를 포함한 반지름 

    /// <summary>
    /// Multiplied with m_fAnimMagnification in fMagnification; InitUnit and
    /// RemoveSkillEffectTrigger reset both to 1.
    /// </summary>
    private float                           m_fMagnification = 0.0f;                                // 배율

    private float                           m_fAnimMagnification = 0.0f;                            // 애니메이션 배율

    private float                           m_fMoveSpeed = 0.0f;                                    // 이동 속도

    /// <summary>
    /// For monsters this holds total distance over total time while moving; for users it holds the
    /// current speed, not an average.
    /// </summary>
    private float                           m_fSpeedAverage = 0.0f;                                 // 평균속도

    /// <summary>
    /// Seconds of continuous movement summed by UpdatePosition; ResetMoveSpeed zeroes it as soon as
    /// a frame has no movement.
    /// </summary>
    private float                           m_fSpeedTime = 0.0f;

    private float                           m_fMoveX = 0.0f;                                        // 달릴 때 좌우 방향

    /// <summary>
    /// Seconds during which knock-down motion is applied (the factor passed to KnockDown); -1 means
    /// unset.
    /// </summary>
    private float                           m_fKnockDownTime = -1.0f;

    /// <summary>
    /// Total knock-down duration; any value at or below zero means no knock-down is running, and
    /// CalcKnockDown sets it back to -1 when one ends.
    /// </summary>
    private float                           m_fKnockDownLimit = -1.0f; 

    /// <summary>
    /// Seconds elapsed since the knock-down began; KnockDown sets it to 0 only when a positive
    /// limit is given.
    /// </summary>
    private float                           m_fKnockDownCheckTime = -1.0f;

    private float                           m_fPausedTime = 0.0f;

    private float                           m_fAimPercent = 0.0f;                                   // 조준 비율 (0~1)

    private short                           m_iModelShaderLayer = 0;

    private bool                            m_bSummonTest = false;

    /// <summary>
    /// True from InitUnit until the first InitBound, and GetScreenPos refuses to answer while it is
    /// set.
    /// </summary>
    private bool                            m_bBound = false;

    private bool                            m_bLoadSync = false;                                    // 애니메이터 로드 완료

    private long                            m_lServerIndex  = 0;

    private int                             m_iIndex        = 0;

    private int                             m_iTargetIndex = 0;

    /// <summary>
    /// Displacement per second applied through the nav-mesh agent while a knock-down is moving the
    /// unit.
    /// </summary>
    private Vector3                         m_v3KnockDownVec = Vector3.zero;

    /// <summary>
    /// Filled by InitCollision and only appended to, so every collision method below scans the
    /// whole list and acts on every entry of the matching part.
    /// </summary>
    protected List<CCollisionProcess>        m_vCollisionProcess = new List<CCollisionProcess>();          


    #region 인터페이스

    /// <summary>
    /// Drops the marker and unit references so this object no longer keeps them alive; UnitInfo
    /// must still be set here since it is dereferenced before being cleared.
    /// </summary>
    public void OnDestroy()
    {
        m_gTargetMark = null;

        m_gTargetArrow = null;

        m_gDangerMark  = null;

        m_cOtherAttackUnit = null;

        m_cMove = null;

        UnitInfo.OnDestroy();

        UnitInfo = null;
    }

    public int iUnitID
    {
        get { return m_iIndex; }
        set { m_iIndex = value; }
    }

    public int iUnitTargetID
    {
        get { return m_iTargetIndex; }
        set { m_iTargetIndex = value; }
    }

    public long lUnitServerIndex
    {
        get { return m_lServerIndex;  }
        set { m_lServerIndex = value; }
    }

    public short iModelShaderLayer
    {
        get { return m_iModelShaderLayer; }
        set { m_iModelShaderLayer = value; }
    }

    /// <summary>
    /// Must run after UnitType is set; it resets bounds and move scaling, creates a fresh CMove and
    /// loads starting stats for the unit's type.
    /// </summary>
    public void InitUnit()
    {
        m_v3OffsetOrgBoundCenter = Vector3.zero;

        m_fContainBoundRadius = 0.0f;

        // Marks bounds as stale so GetScreenPos returns false until UpdatePosition or another
        // caller runs InitBound.
        m_bBound = true;

        // move
        {
            m_cMove = new CMove();
            m_fMagnification        = 1.0f;
            m_fAnimMagnification    = 1.0f;
        }

        // player
        {
            m_v3PlayersVec = Vector3.zero;
            m_cOtherAttackUnit = null;
            m_fPausedTime = 0.0f;

            switch (m_eUnitType)
            {
                case e_UnitType.user:
                    {
                        // Users take their data from the user control by server index; when no
                        // user matches, m_cUser stays null and stats are left as they are.
                        CUserControl cControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);

                        m_cUser = cControl.GetUser(m_lServerIndex);

                        if (m_cUser != null)
                            m_cUser.User_Info.ResetStatsPoint();
                    }
                    break;

                // These three types copy attack, defence and HP from the table row; HP starts
                // full, because CUR_HP and MaxHP get the same value.
                case e_UnitType.monster:
                case e_UnitType.mercenary:
                case e_UnitType.Object:
                    {
                        UnitInfo.ATK    = ExcelInfo.fAtkPoint;
                        UnitInfo.DEF    = ExcelInfo.fDef;
                        UnitInfo.CUR_HP     = UnitInfo.MaxHP = ExcelInfo.fMaxHP;
                    }
                    break;
            }
        }
    }

    public CUser cUser
    {
        get { return m_cUser;  }
        set { m_cUser = value; }
    }
    
    public CUnitInfo UnitInfo
    {
        get { return m_cUnitInfo;  }
        set { m_cUnitInfo = value; }
    }

    /// <summary>
    /// Direct casts of the shared info object; they only make sense when the stored info is of that
    /// subtype, so callers pick PlayerInfo for users and MonsterInfo for the rest.
    /// </summary>
    public CPlayerInfo PlayerInfo
    {
        get { return (CPlayerInfo)m_cUnitInfo; }
    }

    public CMonsterInfo MonsterInfo
    {
        get { return (CMonsterInfo)m_cUnitInfo; }
    }

    public CAnimatorController AnimatorController
    {
        get { return m_cAnimatorController;  }
        set { m_cAnimatorController = value; }
    }

    public NavMeshAgent NavMeshAgentController  
    {
        get { return m_cNavMeshAgent; }
        set { m_cNavMeshAgent= value; }
    }



    public CAnimatorUser GetAnimatorUser()
    {
        return (CAnimatorUser)m_cAnimatorController;
    }

    public CAnimatorMonster GetAnimatorMonster()
    {
        return (CAnimatorMonster)m_cAnimatorController;
    }

    /// <summary>
    /// Returns a default-valued row for users and for units without monster info, so fields like
    /// fModelScale and fWeakSize read as zero there and the callers below fall back to their
    /// defaults.
    /// </summary>
    public stCardInfo ExcelInfo
    {
        get
        {
            if (m_eUnitType == e_UnitType.user)
                return new stCardInfo();

            if (MonsterInfo == null)
                return new stCardInfo();

            return MonsterInfo.CharInfo;
        }
    }

    public CVisual Visual
    {
        get      { return m_cVisual; }
        set      { m_cVisual = value; }
    }

    public CMove Move
    {
        get      { return m_cMove;  }
        set      { m_cMove = value; }
    }

    public GameObject TargetMark
    {
        get { return m_gTargetMark;  }
        set { m_gTargetMark = value; }
    }

    public GameObject TargetArrow
    {
        get { return m_gTargetArrow; }
        set { m_gTargetArrow = value; }
    }

    public GameObject DangerMark
    {
        get { return m_gDangerMark;  }
        set { m_gDangerMark = value; }
    }
    
	
	public e_UnitType UnitType
    {
        get      { return m_eUnitType; }
        set      { m_eUnitType = value; }
    }

    public bool bLoadSync
    {
        get      { return m_bLoadSync;  }
        set      { m_bLoadSync = value; }
    }

    public bool bSummonTest
    {
        get      { return m_bSummonTest; }
        set      { m_bSummonTest = value; }
    }

    public float fPausedTime
    {
        get      { return m_fPausedTime;  }
        set      { m_fPausedTime = value; }
    }

    public float fAimPercent
    {
        get      { return m_fAimPercent;  }
        set      { m_fAimPercent = value; }
    }

    public Vector3 v3PlayersVec
    {
        get      { return m_v3PlayersVec;  }
        set      { m_v3PlayersVec = value; }
    }

    public CUnit cOtherAttackUnit
    {
        get      { return m_cOtherAttackUnit;  }
        set      { m_cOtherAttackUnit = value; }
    }

    /// <summary>
    /// World-space centre of the body bounds: it tracks Move.m_Position, so it stays correct
    /// between InitBound calls as long as the unit's shape does not change.
    /// </summary>
    public Vector3 v3OffsetOrgBoundCenter
    {
        get
        {
            return Move.m_Position + m_v3OffsetOrgBoundCenter;      // 현재 포지션 + bound 오프셋
        }
    }

    public float fContainBoundRadius
    {
        get { return m_fContainBoundRadius; }
    }

    public float fMoveX
    {
        get  { return m_fMoveX; }
    }

    /// <summary>
    /// Combined speed scale; with m_bBertha set it is pinned at 1, otherwise it is the product, so
    /// 1.5 and 0.8 give 1.2.
    /// </summary>
    public float fMagnification
    {
        get
        {
            // bertha 면 1 리턴
            if (UnitInfo != null && UnitInfo.m_bBertha)
                return 1.0f;

            return m_fAnimMagnification * m_fMagnification;
        }
    }

    public float fMagnificationAccel
    {
        get      { return m_fMagnification; }
        set      { m_fMagnification = value; }
    }

    public float fAnimMagnificationAccel
    {
        get      { return m_fAnimMagnification;  }
        set      { m_fAnimMagnification = value; }
    }

    public Vector2 v2MoveSpeed
    {
        get  { return m_v2MoveSpeed; }
    }

    public float fCurSpeedAverage
    {
        get { return m_fSpeedAverage;  }
    }

    public CAnimatorController.e_State AnimCurState
    {
        get{ return m_cAnimatorController == null ? CAnimatorController.e_State.None : m_cAnimatorController.AnimState; }
    }

    /// <summary>
    /// Reads the animator's old state, which CancelAttack and ResetAnimSpeed use in place of the
    /// current state.
    /// </summary>
    public CAnimatorController.e_State AnimForceState
    {
        get { return m_cAnimatorController == null ? CAnimatorController.e_State.None : m_cAnimatorController.AnimOldState; }
    }

    public List<CCollisionProcess> CollisionProcess
    {
        get { return m_vCollisionProcess; }
    }

    private void AddCollisionProcess(CCollisionProcess newProcess)
    {
        m_vCollisionProcess.Add(newProcess);
    }

    /// <summary>
    /// Projects the bound sphere to screen space and returns its centre and the squared on-screen
    /// length of its radius, measured along the main camera's up vector.
    /// </summary>
    public bool GetScreenPos(ref Vector2 outPos, ref float length)
    {
        // Fails while bounds are stale or when no body collider was found, leaving outPos and
        // length untouched.
        if (m_bBound || (fContainBoundRadius <= 0))
            return false;

        CCameraManager cCameraMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        Vector3 worldPos = v3OffsetOrgBoundCenter;
        Vector3 check    = worldPos + (fContainBoundRadius * cCameraMgr.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).transform.up);
                
        cCameraMgr.Convert3Dto2D(worldPos, ref worldPos);
        cCameraMgr.Convert3Dto2D(check, ref check);
        // For example, a centre at (100,200) and a top point at (100,260) leave check at (0,60),
        // so length becomes 3600, a squared value that callers must compare with squared
        // distances.
        check -= worldPos;
        check.z = 0.0f;

        length    = check.sqrMagnitude;
        outPos.x  = worldPos.x;
        outPos.y  = worldPos.y;
        
        
        return true;
    }

    /// <summary>
    /// Builds one axis-aligned box around every body collider that is not a pet part, then stores
    /// its centre as an offset from the current position and its half-diagonal as a radius.
    /// </summary>
    public void InitBound()
    {
        bool      bInitOrigin = false;
        Vector3   vMax        = Vector3.zero;
        Vector3   vMin        = Vector3.zero;

        foreach (CCollisionProcess col in m_vCollisionProcess)
        {
            if (col != null && col.GetComponent<Collider>() != null && col.m_bPetPart == false && col.COLLISION_PART == CCollisionProcess.e_CollisionPart.BODY)
            {
                // The first matching collider seeds both corners, because growing from
                // Vector3.zero would wrongly pull the box toward the world origin.
                if (bInitOrigin)
                {
                    vMax = Vector3.Max(vMax, col.GetComponent<Collider>().bounds.max);
                    vMin = Vector3.Min(vMin, col.GetComponent<Collider>().bounds.min);
                }
                else
                {
                    vMax = col.GetComponent<Collider>().bounds.max;
                    vMin = col.GetComponent<Collider>().bounds.min;

                    bInitOrigin = true;
                }
            }
        }

        if (bInitOrigin == true)
        {
            // With vMin (0,0,0) and vMax (2,4,2) the half size is (1,2,1), the centre is (1,2,1)
            // and the radius is sqrt(6), about 2.45.
            Vector3 v3Total = vMax - vMin;
            v3Total /= 2.0f;

            m_v3OffsetOrgBoundCenter = (vMin + v3Total) - Move.m_Position; // 중간위치를 현재 포지션의 오프셋으로 구함

            m_fContainBoundRadius = v3Total.magnitude;
        }

        // Cleared even when no body collider was found, in which case the previous offset and
        // radius are kept.
        m_bBound = false;
    }

    public void EnableCollision(CCollisionProcess.e_CollisionPart type, bool benable)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            if (m_vCollisionProcess[iIndex].COLLISION_PART == type)
                m_vCollisionProcess[iIndex].EnableCollider(benable);
        }
    }

    /// <summary>
    /// Reports only the first entry of the part; later entries of the same part are not consulted,
    /// and false is returned when the part is absent.
    /// </summary>
    public bool IsEnableCollision(CCollisionProcess.e_CollisionPart typePart)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            if (m_vCollisionProcess[iIndex].COLLISION_PART == typePart)
                return m_vCollisionProcess[iIndex].IsEnableCollider();
        }

        return false;
    }

    /// <summary>
    /// Ray-tests every part except weapon and body, enabling each one first, and returns the first
    /// whose bounding box the ray crosses; the caller's ResultProcess comes back unchanged when
    /// none is hit.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(CCollisionProcess ResultProcess, Ray hitRay)
    {
        foreach (CCollisionProcess iter in m_vCollisionProcess)
        {
            // 무기부분 제외
            if ((iter.COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAPON) || (iter.COLLISION_PART == CCollisionProcess.e_CollisionPart.BODY))
                continue;

            iter.EnableCollider(true);

            // This tests the collider's bounding box, not its exact shape, so a ray can match a
            // part it only passes near.
            if (iter.GetComponent<Collider>().bounds.IntersectRay(hitRay))
            {
                ResultProcess = iter;
                break;
            }
        }

        // 다음번 충돌 체크때부터 약점부분은 무시한다.
        EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);

        return ResultProcess;
    }

    /// <summary>
    /// Linear search; returns the first entry of the part, or null.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(CCollisionProcess.e_CollisionPart csPart)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            if (m_vCollisionProcess[iIndex].COLLISION_PART == csPart)
                return m_vCollisionProcess[iIndex];
        }

        return null;
    }

    /// <summary>
    /// Leaves only the given part switched on; weapon colliders keep whatever state they had, and
    /// every other part is switched off.
    /// </summary>
    public void EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart csPart)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            if (m_vCollisionProcess[iIndex].COLLISION_PART == csPart)
            {
                m_vCollisionProcess[iIndex].EnableCollider(true);
            }
            else
            {
                // 무기는 예외
                if (m_vCollisionProcess[iIndex].COLLISION_PART != CCollisionProcess.e_CollisionPart.WEAPON)
                    m_vCollisionProcess[iIndex].EnableCollider(false);
            }
        }
    }

    public void EnableAllCollision(bool bEnable)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            m_vCollisionProcess[iIndex].EnableCollider(bEnable);
        }
    }

    /// <summary>
    /// Applies the skill index to every entry of the given part, not only the first.
    /// </summary>
    public void SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart csPart, int iIndex)
    {
        for(int jIndex = 0; jIndex < m_vCollisionProcess.Count; jIndex++)
        {
            if (m_vCollisionProcess[jIndex].COLLISION_PART == csPart)
                m_vCollisionProcess[jIndex].SetSkillIndex(iIndex);
        }
    }

    /// <summary>
    /// Collects the collision parts under the visual (inactive ones included), prepares them for
    /// this unit, adds weak-point markers, and ends with only body colliders active and weapons
    /// off.
    /// </summary>
    public void InitCollision()
    {
        CCameraManager cCameraMgr  = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        List<CCollisionProcess> AllCollisionProcesses = new List<CCollisionProcess>();

        // Visual and its game object must exist here; the parts found become this unit's entries
        // in m_vCollisionProcess.
        CCollisionProcess[] cCollisions = Visual.cGameObj.GetComponentsInChildren<CCollisionProcess>(true);
        AllCollisionProcesses.AddRange(cCollisions.ToArray());

        if (UnitType == e_UnitType.user)
        {
            // user일때만 자기 pet 부분 추가한다.
            if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
            {
                // In PvP every user part becomes a body part using the PvP damage rate, so hits on
                // a player are not split into weak points.
                foreach (CCollisionProcess col in AllCollisionProcesses)
                {
                    col.COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;
                    col.DAMAGE_PERCENT = CUnitControl.fPvPDamage;
                }

                // user 자신의 pet 부분도 추가한다
                cCollisions = PlayerInfo.m_PetInfo.m_PetModel.cGameObj.GetComponentsInChildren<CCollisionProcess>(true);
                for (int iIndex = 0; iIndex < cCollisions.Length; iIndex++)
                {
                    cCollisions[iIndex].COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;
                    cCollisions[iIndex].DAMAGE_PERCENT = CUnitControl.fPvPPetDamage;

                    // pet 부분에 체크를 하여 카운터되어 죽는사태를 방지하기 위해.. pet부분 추가
                    cCollisions[iIndex].m_bPetPart     = true;
                }

                // Pet parts join this unit's list, so hits on the pet resolve to this user;
                // InitBound skips them through m_bPetPart.
                AllCollisionProcesses.AddRange(cCollisions.ToArray());
            }
            else
            {
                // Outside PvP, user parts are still bodies but take a damage rate of zero.
                foreach (CCollisionProcess col in AllCollisionProcesses)
                {
                    col.COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;
                    col.DAMAGE_PERCENT = 0.0f;
                }
            }
        }

        foreach (CCollisionProcess iter in AllCollisionProcesses)
        {
            iter.InitProcess(this, null, 0);

            AddCollisionProcess(iter);

            if (iter.COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                // A marker is built only when the part has no UISprite yet, so a part that already
                // carries one is not given a second marker.
                UISprite weekSprite = (UISprite)iter.gameObject.GetComponentInChildren(typeof(UISprite));

                if (weekSprite == null)
                {
                    GameObject weekPoint = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ring_weak_point_set"));

                    if (weekPoint.GetComponent(typeof(UIPanel)) == null)
                        weekPoint.AddComponent(typeof(UIPanel));

                    weekPoint.transform.parent        = iter.transform;
                    weekPoint.transform.localPosition = Vector3.zero;
                    weekPoint.transform.localRotation = Quaternion.identity;
                    // Scale comes from the row's fWeakSize, or 1 when that is zero; the next lines
                    // override depth with the part's thickness or 0.1, so fWeakSize 2 and
                    // thickness 0 give (2,2,0.1).
                    weekPoint.transform.localScale    = (ExcelInfo.fWeakSize != 0.0f) ? Vector3.one * ExcelInfo.fWeakSize : Vector3.one;

                    float fWeekThickness = (iter.WEEK_THICKNESS > 0.0f) ? iter.WEEK_THICKNESS : 0.1f;
                    weekPoint.transform.localScale = new Vector3(weekPoint.transform.localScale.x, weekPoint.transform.localScale.y, fWeekThickness);

                    // 약점 부분이 카메라 바라보는 방향으로 회전 되는 부분
                    CRotationToCamera rot = (CRotationToCamera)weekPoint.AddComponent(typeof(CRotationToCamera));
                    rot.lookingCamera = cCameraMgr.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);

                    // UISprite를 invisibal 상태로 시작함
                    weekSprite = (UISprite)weekPoint.GetComponentInChildren(typeof(UISprite));
                    // Markers start hidden; EnableWeekPoint turns them on and off.
                    weekSprite.enabled = false;
                }
            }
        }

        // Order matters: the first call turns off everything except body and weapon, and the
        // second then turns weapons off as well.
        EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
        EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
    }

    /// <summary>
    /// Toggles every UISprite under each weak-point part, which covers the markers built by
    /// InitCollision.
    /// </summary>
    public void EnableWeekPoint(bool bEnable)
    {
        for (int iIndex = 0; iIndex < m_vCollisionProcess.Count; iIndex++)
        {
            if (m_vCollisionProcess[iIndex].COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                CCollisionProcess newProc = m_vCollisionProcess[iIndex];

                if (newProc == null)
                    continue;

                Component[] weekSprites = newProc.GetComponentsInChildren(typeof(UISprite));

                for (int jIndex = 0; jIndex < weekSprites.Length; jIndex++)
                {
                    UISprite weekSprite = (UISprite)weekSprites[jIndex];
                    weekSprite.enabled = bEnable;
                }
            }
        }
    }

    public void PlayState(CAnimatorController.e_State eState, float fSubState, float fCurSubState)
    {
        if (AnimatorController == null)
            return;

        AnimatorController.PlayState(eState, fSubState, fCurSubState);
    }

    public void SetAnimState(CAnimatorController.e_State eAnimState, bool bInterrupt = false, bool bSkip = false)
    {
        if (AnimatorController == null)
            return;

        AnimatorController.SetAnimState(eAnimState, bInterrupt, bSkip);
    }

    public void SetAnimSubState(float fAnimSubState)
    {
        if (AnimatorController == null)
            return;

        AnimatorController.SetAnimSubState(fAnimSubState);
    }

    public float GetAnimSpeed()
    {
        if (AnimatorController == null)
            return 0.0f;

        return AnimatorController.GetSpeed();
    }

    /// <summary>
    /// With None it restores the speed of the animator's old state; for a user in PvP it also
    /// pushes fMagnification to the pet so the pet's animation follows the same scale.
    /// </summary>
    public void ResetAnimSpeed(CAnimatorController.e_State eState = CAnimatorController.e_State.None)
    {
        if (AnimatorController == null)
            return;

        AnimatorController.ResetAnimSpeed((eState == CAnimatorController.e_State.None) ? AnimForceState : eState );

        // user의 경우 펫 액션이 독립적으로 동작해야한다.
        if ((CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp) && (UnitType == e_UnitType.user))
        {
            PlayerInfo.m_PetInfo.m_iSpeed = fMagnification;
            PlayerInfo.m_PetInfo.ResetAnimSpeed();
        }
    }

    public void SetAnimSpeed(float fSpeed)
    {
        if (AnimatorController == null)
            return;

        AnimatorController.SetSpeed(fSpeed);
    }

    public Vector3 GetDestination()
    {
        if (GetAnimatorMonster() == null)
            return Vector3.zero;

        return GetAnimatorMonster().GetDestination();
    }

    public void SetDestination(Vector3 v3Dst)
    {
        if (UnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetDestination(v3Dst);
    }

    /// <summary>
    /// Turns the visual to face from v3Src toward v3Dst around the vertical axis only, since pitch
    /// and roll are zeroed; a direction of (1,0,1) gives a yaw of 45 degrees.
    /// </summary>
    public Quaternion SetTargetRotation(Vector3 v3Src, Vector3 v3Dst)
    {
        if (Visual == null)
            return Quaternion.identity;

        if (Visual.cGameObj == null)
            return Quaternion.identity;

        // LookRotation cannot orient along a zero vector, so identical points leave the rotation
        // unchanged and return identity.
        if ((v3Dst - v3Src) == Vector3.zero)
            return Quaternion.identity;

        Quaternion qTgtRot = Quaternion.LookRotation(v3Dst - v3Src);
        Vector3 v3Rot      = qTgtRot.eulerAngles;
        v3Rot.x            = v3Rot.z = 0.0f;
        Visual.cGameObj.transform.rotation = Quaternion.Euler(v3Rot);

        return Visual.cGameObj.transform.rotation;
    }

    public float GetStoppingDistance()
    {
        if (GetAnimatorMonster() == null)
            return 0.0f;

        return GetAnimatorMonster().GetStoppingDistance();
    }

    private float GetNavMeshAgentHeight()
    {
        if (UnitType == e_UnitType.user)
            return 0.0f;

        if (NavMeshAgentController == null)
            return 0.0f;

        return NavMeshAgentController.height;
    }

    private float GetNavMeshAgentRadius()
    {
        if (UnitType == e_UnitType.user)
            return 0.0f;

        if (NavMeshAgentController == null)
            return 0.0f;

        return NavMeshAgentController.radius;
    }

    /// <summary>
    /// Only pauses or resumes an agent that is already enabled; users and units without an agent
    /// are skipped.
    /// </summary>
    public void NavMeshAgentActivate(bool benable)
    {
        if ((NavMeshAgentController == null) || !NavMeshAgentController.enabled)
            return;

        if (UnitType == e_UnitType.user)
            return;

        if (benable == true)
            NavMeshAgentController.Resume();
        else
            NavMeshAgentController.Stop(true);
    }

    public void SetNavMeshAgentSpeed(float fSpeed)
    {
        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetNavMeshAgentSpeed(fSpeed);
    }

    public bool NavMeshAgentEnable()
    {
        if (UnitType == e_UnitType.user)
            return false;

        if (GetAnimatorMonster() == null)
            return false;

        return GetAnimatorMonster().NavMeshAgentEnable();
    }

    public void NavMeshAgentEnable(bool benable)
    {
        if (UnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().NavMeshAgentEnable(benable);
    }

    public void Walk(bool bForce = false)
    {
        if (UnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().Walk(bForce);
    }

    public void Idle(bool bForce = false)
    {
        if (UnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().Idle(bForce);
    }

    public void AnimatorMonsterStart()
    {
        if (UnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().Start();
    }

    /// <summary>
    /// Agent height scaled by the row's fModelScale when that is non-zero; a result of zero, such
    /// as for users or units without an agent, becomes 1.5, and height 2 with scale 1.5 gives 3.
    /// </summary>
    public float GetHeight()
    {
        float fHeight = GetNavMeshAgentHeight();

        if (ExcelInfo.fModelScale != 0.0f)
        {
            fHeight *= ExcelInfo.fModelScale;
        }

        return (fHeight == 0) ? 1.5f : fHeight;
    }

    /// <summary>
    /// Same rule as GetHeight, but with a fallback of 1.0 when the radius comes out as zero.
    /// </summary>
    public float GetRadius()
    {
        float fRadius = GetNavMeshAgentRadius();

        if (ExcelInfo.fModelScale != 0.0f)
        {
            fRadius *= ExcelInfo.fModelScale;
        }

        return (fRadius == 0) ? 1.0f : fRadius;
    }

    /// <summary>
    /// Moves an idle, running, shooting or rolling unit into AttackReady; for the local account
    /// outside PvP, the sub-state carries the equipped skill's duration, which otherwise stays 0.
    /// </summary>
    public void AttackReady()
    {
		if (m_cUnitInfo == null)
			return;

        if (m_cUnitInfo.m_bBertha)
            return;

        if (m_cUnitInfo.m_bDie)
            return;

        if (PlayerInfo.CUR_HP <= 0)
            return;

        switch (AnimCurState)
        {
            case CAnimatorController.e_State.Idle:
            case CAnimatorController.e_State.Run:
            case CAnimatorController.e_State.AttackShoot:
            case CAnimatorController.e_State.Roll:
                {
                    float fDuration = 0.0f;

                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                    {
                        if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        {
                            CPlayerInfo.cEquipSkill cMySkill = PlayerInfo.GetUseEquipSkill();

                            if (cMySkill != null)
                            {
                                CSkillControl cSkillControl          = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                                stSkillInfo sSkill                   = cSkillControl.GetSkillInfo(cMySkill.m_iSkillID);

                                fDuration = sSkill._S_fDuration;
                            }
                        }
                    }

                    // Only the local account's unit sets the flag, and AttackShoot checks it for
                    // that unit before firing.
                    if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        PlayerInfo.m_ShootReady = true;

                    SetAnimState(CAnimatorController.e_State.AttackReady);
                    SetAnimSubState(fDuration);
                }
                break;
        }
    }

    /// <summary>
    /// Fires from AttackReady or AttackIdle; for the local account outside PvP it also drives the
    /// camera animator with the equipped skill's duration.
    /// </summary>
    public void AttackShoot()
    {
		if (m_cUnitInfo == null)
			return;

        if (m_cUnitInfo.m_bBertha)
            return;

        if (m_cUnitInfo.m_bDie)
            return;

        if (PlayerInfo.CUR_HP <= 0)
            return;

        if ((lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID) && 
            (PlayerInfo.m_ShootReady == false))
            return;

        switch (AnimCurState)
        {
            case CAnimatorController.e_State.AttackReady:
            case CAnimatorController.e_State.AttackIdle:
                {
                    float fDuration = 0.0f;

                    if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp)
                    {
                        if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        {
                            CCameraManager cCameraMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                            CPlayerInfo.cEquipSkill cMySkill = PlayerInfo.GetUseEquipSkill();

                            if (cMySkill != null)
                            {
                                CSkillControl cSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                                stSkillInfo sSkill = cSkillControl.GetSkillInfo(cMySkill.m_iSkillID);

                                cCameraMgr.m_AnimatorCam.SetAnimState(CAnimatorController.e_State.AttackShoot);
                                cCameraMgr.m_AnimatorCam.SetAnimSubState(sSkill._S_fDuration);

                                fDuration = sSkill._S_fDuration;
                            }
                        }
                    }

                    // Clearing the flag means the local unit needs another AttackReady before it
                    // can shoot again.
                    if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                        PlayerInfo.m_ShootReady = false;

                    SetAnimState(CAnimatorController.e_State.AttackShoot);
                    SetAnimSubState(fDuration);
                }
                break;
        }
    }

    /// <summary>
    /// Only users that are alive with HP are affected; the check reads the old animator state, so a
    /// unit that is just leaving an attack state is still cancelled.
    /// </summary>
    public void CancelAttack()
    {
        if (UnitType != e_UnitType.user || m_cUnitInfo == null || m_cUnitInfo.m_bBertha || m_cUnitInfo.m_bDie || PlayerInfo.CUR_HP <= 0)
            return;

        switch (AnimForceState)
        {
            case CAnimatorController.e_State.AttackReady:
            case CAnimatorController.e_State.AttackIdle:
            case CAnimatorController.e_State.AttackShoot:
            case CAnimatorController.e_State.HitByAttack:
                {
                    // Camera state, the aim target and the user animator's own cancel are reset
                    // only for the local account; the shoot flag and the Idle state are reset for
                    // any user.
                    if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
                    {
                        CCameraManager cCameraMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

                        cCameraMgr.m_AnimatorCam.SetAnimState(CAnimatorController.e_State.Idle);
                        cCameraMgr.m_AnimatorCam.SetAnimSubState(0.0f);

                        cCameraMgr.ResetAimTarget();

                        if (AnimatorController != null)
                            GetAnimatorUser().CancelAttack();
                    }

                    PlayerInfo.m_ShootReady = false;
                    SetAnimSubState(0.0f);

                    SetAnimState(CAnimatorController.e_State.Idle);
                }
                break;
        }
    }

    /// <summary>
    /// Cancels the skill at PlayerInfo.m_UseSkillIndex, trims the skill slots, and for the local
    /// account resets the matching skill bar colour.
    /// </summary>
    public void CancelPlayerSkill()
    {
        if (AnimatorController == null || UnitType != e_UnitType.user || m_cUnitInfo == null || m_cUnitInfo.m_bBertha || PlayerInfo.CUR_HP <= 0)
            return;

        CPlayerSkill cPlayerSkill = PlayerInfo.GetHavePlayerSkill(PlayerInfo.m_UseSkillIndex);
        if (cPlayerSkill == null)
            return;

        // 사용하는 스킬이면 취소
        cPlayerSkill.CancelProcess();
        PlayerInfo.RemoveSkillLeaveMaxSkillSlot();

        if (lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            CUIManager cUIMgr = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            // The key combines slot number and reuse value, so slot 2 with reuse 1 gives
            // "skill_bar_fill2_1".
            cUIMgr.evt.RevertOriginalColor("skill_bar_fill" +
                                                          cPlayerSkill.m_EquipSkillInfo.m_iSlotNum +
                                                          "_" +
                                                          cPlayerSkill.m_stInfo._S_byReUse, true);
        }
    }

    /// <summary>
    /// Starts a roll in direction fDir and returns true, or returns false when the unit is missing
    /// parts, dead, captured, m_bBertha, out of HP, or already dying, finished or rolling.
    /// </summary>
    public bool Roll(float fDir)
    {
        if (AnimatorController == null || m_cUnitInfo == null || m_cUnitInfo.m_bDie || m_cUnitInfo.m_bCaptured || m_cUnitInfo.m_bBertha || PlayerInfo.CUR_HP <= 0)
            return false;

        switch (AnimCurState)
        {
            case CAnimatorController.e_State.Die:
            case CAnimatorController.e_State.Win:
            case CAnimatorController.e_State.Lose:
            case CAnimatorController.e_State.Roll:
                return false;
        }

        // Any pending attack is dropped first, so the roll cannot end up in a shot.
        CancelAttack();
        PlayerInfo.m_vFoot.x = fDir;

        PlayerInfo.m_fAnimCoolTime = 1.0f;

        AnimatorController.SetMoveX(fDir);
        m_fMoveX = fDir;
        PlayState(CAnimatorController.e_State.Roll, 0.0f, 0.0f);
        // Every collider, weapons included, is switched off for the roll, so Raycast ignores the
        // unit until one of the enable methods turns colliders back on.
        EnableAllCollision(false);

        return true;
    }

    public CAnimatorController.e_State GetCurrentAnimState()
    {
        CAnimatorController.e_State eState = CAnimatorController.e_State.None;

        if (AnimatorController != null)
        {
            return AnimatorController.GetCurrentAnimState();
        }

        return eState;
    }

    public CAnimatorController.e_State GetNextAnimState()
    {
        CAnimatorController.e_State eState = CAnimatorController.e_State.None;

        if (AnimatorController != null)
        {
            return AnimatorController.GetNextAnimState();
        }

        return eState;
    }

    public float GetAnimSubState()
    {
        if (AnimatorController != null)
        {
            return AnimatorController.GetAnimSubState();
        }

        return 0.0f;
    }

    /// <summary>
    /// Stores a knock-down for monsters whose row has a non-zero f_mst_ArrowHit and that have an
    /// enabled agent; CalcKnockDown applies the motion on later calls.
    /// </summary>
    public void KnockDown(Vector3 dir, float limitTime, float factor)
    {
        if ((NavMeshAgentController == null) || !NavMeshAgentController.enabled || MonsterInfo == null || (MonsterInfo.CharInfo.f_mst_ArrowHit == 0))
            return;

        m_fKnockDownLimit = limitTime;
        m_fKnockDownTime  = factor;
        m_v3KnockDownVec  = dir;

        // 리미트 타임이 설정되어 있으면 knock down 액션 실행
        // 실시간적으로 knock down 실행시 급회전 할 경우 이동한 경로로 되돌아 오기 때문에
        // ai thread에서 충격 방향 처리 계산 진행
        if (m_fKnockDownLimit > 0)
        {
            // Starting the clock at zero is what lets CalcKnockDown run; a limit of zero or less
            // stores the values but produces no motion.
            m_fKnockDownCheckTime = 0.0f;

            PlayState(CAnimatorController.e_State.Hit, 1.0f, 0.0f);
        }
    }

    // ai thread에서 호출
    public void CalcKnockDown()
    {
        if ((NavMeshAgentController == null) || !NavMeshAgentController.enabled || MonsterInfo == null || (MonsterInfo.CharInfo.f_mst_ArrowHit == 0))
            return;

        if (m_fKnockDownLimit <= 0)
            return;

        if (m_fKnockDownLimit <= m_fKnockDownCheckTime)
        {
            m_fKnockDownLimit = -1.0f;
            SetAnimSubState(0.0f);
            return;
        }

        if (m_fKnockDownTime <= m_fKnockDownCheckTime)
        {
            m_fKnockDownCheckTime += Time.deltaTime;
            return;
        }

        // The step is capped at one frame's time, so the total motion equals factor times the
        // vector; with factor 0.3, limit 1.0 and 0.1 s frames, three frames move 0.1 times the
        // vector each, and the knock-down ends once the clock reaches 1.0.
        float fRemainTime = m_fKnockDownTime - m_fKnockDownCheckTime;

        if (fRemainTime > Time.deltaTime)
            fRemainTime = Time.deltaTime;

        NavMeshAgentController.Move(fRemainTime * m_v3KnockDownVec);

        m_fKnockDownCheckTime += Time.deltaTime;
    }

    public void ResetMoveSpeed()
    {
        m_v2MoveSpeed = Vector3.zero;
        m_fMoveSpeed = 0.0f;
        m_fSpeedTime = 0.0f;
        m_fSpeedAverage = 0.0f;
    }

    /// <summary>
    /// Places the target mark and arrow at the screen position of the bound centre; it does nothing
    /// unless both objects exist and at least one is active.
    /// </summary>
    public void UpdateTargetMark()
    {
        if (m_gTargetMark == null || m_gTargetArrow == null)
            return;

        if (!m_gTargetMark.activeInHierarchy && !m_gTargetArrow.activeInHierarchy)
            return;

        CCameraManager cCameraMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        
        Vector3 markPos = v3OffsetOrgBoundCenter;
        cCameraMgr.Convert3Dto2D(markPos, ref markPos);
        markPos.z = 0;

        // The position is written only when it differs, avoiding a transform change on frames
        // where the unit has not moved on screen.
        if (m_gTargetMark.activeInHierarchy && m_gTargetMark.transform.localPosition != markPos)
            m_gTargetMark.transform.localPosition = markPos;

        if (m_gTargetArrow.activeInHierarchy && m_gTargetArrow.transform.localPosition != markPos)
            m_gTargetArrow.transform.localPosition = markPos;
    }

    // execute at ai thread
    public void UpdatePosition()
    {
        // Updates Move, bounds and speed figures for one step according to the unit type; a
        // disabled animator skips the whole step.
        if (AnimatorController != null && !AnimatorController.enabled)
            return;

        if (Visual == null)
            return;

        CUIManager cUIMgr           = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CAIManager cAIMgr           = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

        // The old position is stored before any branch overwrites m_Position, so the monster speed
        // below measures this step's full displacement.
        Move.m_OldPosition    = Move.m_Position;
        CalcKnockDown();

        switch (UnitType)
        {
            case e_UnitType.monster:
            case e_UnitType.mercenary:
            case e_UnitType.Object:
                {
                    Move.CurRotEuler      = Visual.cGameObj.transform.rotation.eulerAngles;
                    // For AI-driven units the transform is the authority: Move copies from it
                    // rather than the reverse.
                    Move.m_Position           = Visual.cGameObj.transform.position;

                    //  bound 정보 계산
                    InitBound();

                    cUIMgr.UpdatePositionToDangerMark(m_gDangerMark, v3OffsetOrgBoundCenter, Visual);

                    cAIMgr.UpdatePathAction(this);
                    
                    cAIMgr.UpdatePath(this);

                    cAIMgr.UpdateSkill(this); // 등록된 스킬이 있나

                    cAIMgr.UpdateSkillCoolTime(this);

                    cAIMgr.AICheckTime(this);

                    MonsterInfo.m_fActionTime += Time.deltaTime;
                    MonsterInfo.m_fActionRestartTime += Time.deltaTime;
                    MonsterInfo.m_fMonsterSkillCheckTime += Time.deltaTime;
                    MonsterInfo.m_fMonsterWalkTime += Time.deltaTime;

                    // Ground-plane displacement (x and z) for this step, normalized below so
                    // m_v2MoveSpeed ends up a unit direction.
                    m_v2MoveSpeed.x = Move.m_Position.x - Move.m_OldPosition.x;
                    m_v2MoveSpeed.y = Move.m_Position.z - Move.m_OldPosition.z;

                    if(m_v2MoveSpeed != Vector2.zero)
                    {
                        // The magnitude is reused as one step's distance; for example, two steps
                        // of 0.1 over 0.02 s each give an average of 0.2 / 0.04 = 5 units per
                        // second.
                        m_fSpeedAverage = m_v2MoveSpeed.magnitude;

                        m_v2MoveSpeed /= m_fSpeedAverage;

                        m_fMoveSpeed += m_fSpeedAverage;

                        m_fSpeedTime += Time.deltaTime;

                        m_fSpeedAverage = m_fMoveSpeed / m_fSpeedTime;
                    }
                    else
                        ResetMoveSpeed();
                }
                break;

            case e_UnitType.user:
                CVisualManager cPosMgr = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                cAIMgr.UpdatePlayerSkill(this);

                NavMeshHit hit;
                // The y coordinate snaps to the nav mesh only when the visual is already within
                // 0.1 of it, so jumps or falls are not pulled down.
                if (NavMesh.SamplePosition(Move.m_Position, out hit, 100.0f, NavMesh.AllAreas))
                {
                    if (Mathf.Abs(Visual.cGameObj.transform.position.y - hit.position.y) < 0.1f)
                    {
                        Move.m_Position.y = hit.position.y;
                    }
                }

                // The user is held to its starting z, leaving movement on x and y only.
                Move.m_Position.z = Move.InitPos.z;

                if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
                {               
                    // The pet is ticked only while playing and not changing to results; the user's
                    // position, rotation and speed are copied from the pet's model either way.
                    if (CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
                       CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)
                        PlayerInfo.m_PetInfo.Update();
                    
                    Move.CurRotEuler           = cPosMgr.GetRotationBip(PlayerInfo.m_PetInfo.m_ActiveIndex, "Dummy001");
                    Move.m_Position                = cPosMgr.GetPositionBip(PlayerInfo.m_PetInfo.m_ActiveIndex, "Dummy001");
                    m_v2MoveSpeed              = PlayerInfo.m_PetInfo.m_MoveDirection;
                    m_fSpeedAverage            = PlayerInfo.m_PetInfo.m_fSpeed;

                    cPosMgr.SetRotation(iModelShaderLayer, Quaternion.Euler(Move.CurRotEuler));
                }
                else
                {
                    // Speed is scale times base speed, so 1.2 and 5 give 6; the direction only
                    // records left or right by the sign of the move x.
                    m_fSpeedAverage = fMagnification * Move.m_Speed;

                    if (m_fSpeedAverage > 0.0f)
                    {
                        m_v2MoveSpeed.x = Move.m_vDirection.x < 0 ? -1 : 1;
                        m_v2MoveSpeed.y = 0.0f;
                    }
                    else
                        ResetMoveSpeed();
                }

                cPosMgr.SetPosition(iModelShaderLayer, Move.m_Position);
                InitBound();
                break;

            // Other types, such as Npc and Pet, just push their position to the visual manager and
            // report no movement.
            default:
                cPosMgr = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                cPosMgr.SetPosition(iModelShaderLayer, Move.m_Position);
                ResetMoveSpeed();
                InitBound();
                break;
        }
    }

    /// <summary>
    /// Casts the ray against every enabled body and weak-point collider and returns whether any was
    /// hit; distance is both the limit and the output.
    /// </summary>
    public bool Raycast(Ray ray, ref float distance)
    {
        bool bHit = false;
        RaycastHit hit;

        foreach (CCollisionProcess iter in m_vCollisionProcess)
        {
            if (iter != null && iter.IsEnableCollider())
            {
                if (iter.COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT || iter.COLLISION_PART == CCollisionProcess.e_CollisionPart.BODY)
                {
                    if (iter.GetComponent<Collider>().Raycast(ray, out hit, distance))
                    {
                        // Shrinking the limit to each hit means later colliders must be closer to
                        // count, so the final distance is the nearest hit of all.
                        distance = hit.distance;
                        bHit     = true;
                    }
                }
            }
        }
        
        return bHit;
    }

    /// <summary>
    /// Estimates a user shot's flight time for a distance from the active skill's missile;
    /// non-users and missiles with no positive speed give 0.
    /// </summary>
    public float GetArrowTime(float fLength)
    {
        if (UnitType != e_UnitType.user)
            return 0.0f;

        CMissileManager cMissileMng = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

        CPlayerSkill cPlSkill = PlayerInfo.GetHavePlayerSkill(PlayerInfo.m_UseSkillIndex);

        stMissileInfo stMissile = cMissileMng.GetMissileInfo(cPlSkill == null ? 10000 : cPlSkill.m_stInfo._S_iMissile);
        if (stMissile.fSpeed <= 0.0f)
            return 0.0f;

        stMissileInfo.e_Type eType = stMissile.eType;

        switch (eType)
        {
            case stMissileInfo.e_Type.trajectory:
                // A trajectory missile over a distance above 1 gets a fixed 0.15 for the first
                // unit, so length 11 at speed 20 gives 0.15 + 10/20 = 0.65.
                if (fLength > 1.0f)
                    return 0.15f + (fLength - 1.0f) / stMissile.fSpeed;
                break;
        }

        // Every other case is plain distance over speed, so 10 at speed 20 gives 0.5.
        return fLength / stMissile.fSpeed;
    }

    /// <summary>
    /// For users, passes the hit to the skill at index playerskill, setting the attacker as that
    /// skill's target first; unknown indexes do nothing.
    /// </summary>
    public void DamageAfterProcess(CUnit Attacker, Vector3 v3Force, int playerskill, float fDamage)
    {
        if (UnitInfo == null || UnitType != e_UnitType.user)
            return;

        CPlayerSkill cPlayerSkill = PlayerInfo.GetHavePlayerSkill(playerskill);
        if (cPlayerSkill != null)
        {
            cPlayerSkill.m_TargetUnit = Attacker;
            cPlayerSkill.DamageAfterProcess(v3Force, fDamage);
        }
    }

    /// <summary>
    /// Outside PvP, a target whose z is below 5 cannot be aimed at; in PvP any target with unit
    /// info can be aimed at.
    /// </summary>
    public bool CanAimTarget(CUnit a)
    {
        if (a == null || a.UnitInfo == null)
            return false;

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
            return true;

        // 목표물의 위치가 우리와 같은 쪽 라인에 속하지 않는 경우
        if (a.Move.m_Position.z < 5.0f)
            return false;

        return true;
    }

    /// <summary>
    /// Ends skill visual effects: shaders go back for the unit (and in PvP for the user's pet),
    /// both speed scales return to 1, and the unit's three trigger kinds are removed.
    /// </summary>
    public void RemoveSkillEffectTrigger()
    {
        CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CVisualManager  cVisualMgr      = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        if ((CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp) && (UnitType == e_UnitType.user)
            && (PlayerInfo != null) && (PlayerInfo.m_PetInfo != null))
        {
            cVisualMgr.RestoreShader(PlayerInfo.m_PetInfo.m_ActiveIndex);
        }

        cVisualMgr.RestoreShader(m_iModelShaderLayer);

        m_fMagnification = 1.0f;
        m_fAnimMagnification = 1.0f;

        // remove trigger
        cTriggerManager.RemoveTrigger(iUnitID, typeof(CTriggerChangeShaderColor));
        cTriggerManager.RemoveTrigger(iUnitID, typeof(CTriggerRestoreShader));
        cTriggerManager.RemoveTrigger(iUnitID, typeof(CTriggerAnimSpeed));
    }

    /// <summary>
    /// Returns null when no CGamePlay instance exists; the callers in this class cast and use the
    /// result without checking for null.
    /// </summary>
    public CManager Manager(CManager.EManagerID    mID)
    {
        if(CSingletonMono<CGamePlay>.Instance == null)
            return null;

        return CSingletonMono<CGamePlay>.Instance.Manager(mID);
    }

    #endregion

    /// <summary>
    /// Random seed of the shot being fired; the PvP shot packet carries it to the other client.
    /// </summary>
    public int m_nSeed;
    /// <summary>
    /// True while the unit plays the select-screen idle; the lobby turns, poses and comments the
    /// model only then.
    /// </summary>
    public bool IsPlayingSelectAnimation
    {
        // Reads the current animator state, so a unit without an animator reports false.
        get { return AnimCurState == CAnimatorController.e_State.Select; }
    }

    /// <summary>
    /// True when the unit was built on a model already in the scene (found by name) instead of a
    /// new one.
    /// </summary>
    public bool m_bReusedModel;


    /// <summary>
    /// Per-unit buff state; the map script's StepComplete action counts the player's steps here.
    /// </summary>
    public CBuffManager miBuffManager = new CBuffManager();

    /// <summary>
    /// A dead hero in PvP play gets no joystick move force.
    /// </summary>
    public bool IsPVPEnableDie
    {
        // Reads the die flag of UnitInfo; a unit without info counts as alive.
        get { return m_cUnitInfo != null && m_cUnitInfo.m_bDie; }
    }

    /// <summary>
    /// Joystick move force, 0 to 1; CInputManager raises and lowers it 0.2 per update.
    /// </summary>
    public float m_fMoveForce;

    /// <summary>
    /// Facing sent to PvP play: direction.x is -1 (left) or 1 (right).
    /// </summary>
    public cPVPDirection pvpDirection = new cPVPDirection();

    public class cPVPDirection
    {
        public UnityEngine.Vector2 direction = new UnityEngine.Vector2(1f, 0f);

        /// <summary>
        /// Returns a new vector built from direction's components.
        /// </summary>
        public UnityEngine.Vector2 Vector2()
        {
            return new UnityEngine.Vector2(direction.x, direction.y);
        }
    }

    /// <summary>
    /// Movement input written for the network sync: joystick angle and force.
    /// </summary>
    public cHeader m_Header = new cHeader();

    public class cHeader
    {
        public UnityEngine.Vector2 dJoyAngle;

        public float pow;
    }

    /// <summary>
    /// Shot launcher of the user unit.
    /// </summary>
    public CLauncherController m_LauncherController = new CLauncherController();

    /// <summary>
    /// Action events of the unit; CGamePlayUI refuses a skill while one is running.
    /// </summary>
    public CActionEventManager m_ActionEventManager = new CActionEventManager();

    /// <summary>
    /// Per-game state of a user unit: revives left and the bonus levels of its default gear.
    /// </summary>
    public CUnitState m_cState = new CUnitState();
}
