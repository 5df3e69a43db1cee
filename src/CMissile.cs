/*
 * Base for a missile that flies from a start point toward an end point over time. A caller fills
 * START, END, STARTTIME and MISSILEINFO, then calls InitMissile, which derives the unit direction,
 * range, flight duration and end time. Each Update first lets UpdateForward re-aim at TARGET_UNIT.
 * It then places MOVE at START plus the offset that the subclass's CalcPosition returns. Finally
 * it turns MOVE to face the frame's displacement and adds the spin from v3Rotation. Subclasses
 * read m_vDir, m_fRange and m_fDuration inside CalcPosition.
 */
using UnityEngine;
using System;

//-------------------------------------------------------------------------------
public abstract class CMissile {
    // 생성 될때 정보.
    protected float             m_fDuration = 0;                        // 지속 시간.
    protected float             m_fSpeed = 0;                           // 이동속도.
    protected float             m_fHalfAngle = 0;                       // 반각.
    protected float             m_fRange = 0;                           // 최대 사거리.
    protected float             m_fStartTime = 0;                       // 시작 시간.
    protected float             m_fEndTime = 0;                         // 끝나는 시간.
    protected short             m_nMissileNum = 0;                      // 특수 미사일 번호.
    protected int               m_nMissileIndex = 0;                    // 미사일 액션번호.
    protected stMissileInfo     m_stInfo;                               // 미사일 정보.

    // 생성된 후의 정보.
    protected GameObject        m_goTarget = null;                      // 타겟.
    protected CVisual           m_clsVisual = null;                     // 미사일 VISUAL.
    protected CUnit             m_clsOwner = null;                      // 사용자.
    protected CUnit             m_clsTargetUnit = null;                 // 타겟 유닛.
    protected Vector3           m_vStart = Vector3.zero;                // 미사일 시작 위치.
    protected Vector3           m_vEnd = Vector3.zero;                  // 미사일 끝나는 위치.
    protected Vector3           m_vCurRot = Vector3.zero;               // 미사일 회전.
    /// <summary>
    /// Unit vector from START to END, or zero when they coincide; UpdateForward replaces it when
    /// re-aiming, and subclasses scale it by speed and elapsed time.
    /// </summary>
    protected Vector3           m_vDir = Vector3.zero;                  // 미사일 방향.
    protected short             m_nVisualID = 0;                        // 미사일 VISUAL 번호.
    protected GameObject        m_goDangerMark = null;                  // 위험 표시.
    protected float             m_fAddDamageRate = 0;                   // 추가 데미지 비율.
    protected string            m_strShotSound = string.Empty;          // 발사 사운드.
    public    bool              IsAttacked = false;

    public    string            strDebug = string.Empty;
    protected   CMove           m_clsMove = new CMove();

    //-------------------------------------------------------------------------------
#region ACCESS_FUNCTION
    public float SPEED { get { return m_fSpeed; } set { m_fSpeed = value; } }
    public float HALFANGLE { get { return m_fHalfAngle; } set { m_fHalfAngle = value; } }
    public float STARTTIME { get { return m_fStartTime; } set { m_fStartTime = value; } }
    public float ENDTIME { get { return m_fEndTime; } set { m_fEndTime = value; } }
    public int MISSILEINDEX { get { return m_nMissileIndex; } set { m_nMissileIndex = value; } }
    public short MISSILENUM { get { return m_nMissileNum; } set { m_nMissileNum = value; } }
    public CMove MOVE { get { return m_clsMove; } set { m_clsMove = value; } }
    public CVisual VISUAL { get { return m_clsVisual; } set { m_clsVisual = value; } }
    public stMissileInfo MISSILEINFO { get { return m_stInfo; } set { m_stInfo = value; } }
    public Vector3 START { get { return m_vStart; } set { m_vStart = value; } }
    public Vector3 END { get { return m_vEnd; } set { m_vEnd = value; } }
    public CUnit OWNER { get { return m_clsOwner; } set { m_clsOwner = value; } }
    public CUnit TARGET_UNIT { get { return m_clsTargetUnit; } set { m_clsTargetUnit = value; } }
    public GameObject TARGET { get { return m_goTarget; } set { m_goTarget = value; } }
    public short VISUALID { get { return m_nVisualID; } set { m_nVisualID = value; } }
    public GameObject DANGERMARK { get { return m_goDangerMark; } set { m_goDangerMark = value; } }
    public float ADDDAMAGERATE { get { return m_fAddDamageRate; } set { m_fAddDamageRate = value; } }
    public string SHOTSOUND { get { return m_strShotSound; } set { m_strShotSound = value; } }
#endregion
    //-------------------------------------------------------------------------------
    public virtual void InitMissile() {
        m_vDir = (END - START);
        MOVE.m_OldPosition = MOVE.m_Position = START;

        m_fRange = m_vDir.magnitude;
        // A zero-length path leaves m_vDir and the heading at zero, so straight motion stays at
        // START and re-aiming is disabled.
        if (0f < m_fRange) {
            m_vDir /= m_fRange;
            m_vCurRot = m_vDir;
        }
        else
            m_vCurRot = Vector3.zero;

        // A positive fHitTime fixes the duration outright; otherwise it is range over speed, e.g.
        // range 25 at speed 10 gives 2.5 seconds. When fHitTime is not positive and speed is not
        // positive either, the duration is fHitTime itself, zero or less, which turns off the spin
        // in Update.
        m_fDuration = (0 < m_stInfo.fHitTime || m_stInfo.fSpeed <= 0 ? m_stInfo.fHitTime : (m_fRange / m_stInfo.fSpeed));
        m_fEndTime = m_fStartTime + m_fDuration;
    }

    //-------------------------------------------------------------------------------
    protected abstract Vector3 CalcPosition();

    //-------------------------------------------------------------------------------
    public void Update() {
        UpdateForward();
        MOVE.m_OldPosition = MOVE.m_Position;
        // Positions are recomputed from START every frame rather than stepped, so a re-aim
        // reshapes the whole path at once.
        MOVE.m_Position = m_vStart + CalcPosition();

        if (0f < m_fRange) {
            // The heading is this frame's displacement; if nothing moved, the previous rotation
            // and heading are kept.
            m_vCurRot = MOVE.m_Position - MOVE.m_OldPosition;
            if (m_vCurRot != Vector3.zero) {
                MOVE.CurRotEuler = Quaternion.LookRotation(m_vCurRot).eulerAngles;
                m_vCurRot.Normalize();
            }
        }

        // Spin grows in proportion to elapsed time: with v3Rotation (0,1,0) and a 2 s duration, 1
        // s in adds 180 degrees about y. It is added onto CurRotEuler, which is only reset in
        // frames where the missile moved.
        if (0f < m_fDuration)
            MOVE.CurRotEuler += m_stInfo.v3Rotation * 360f * (Time.time - m_fStartTime) / m_fDuration;
    }

    //-------------------------------------------------------------------------------
    protected void UpdateForward() {
        if (null == m_clsTargetUnit)                        return;
        if (null == m_clsTargetUnit.UnitInfo) {
            m_clsTargetUnit = null;
            return;
        }
        if (m_vCurRot == Vector3.zero)                      return;

        Vector3 tempDir = m_clsTargetUnit.Move.m_Position - MOVE.m_Position;
        if (tempDir == Vector3.zero)                        return;

        // A dot product below 0.5 means the target lies more than 60 degrees off the current
        // heading, so tracking is dropped for good.
        if (Vector3.Dot(m_vCurRot, tempDir.normalized) < 0.5f) {
            m_clsTargetUnit = null;
            return;
        }
        
        // The new path is measured from START, not from the current position, because CalcPosition
        // offsets from START; m_fDuration and m_fEndTime stay as InitMissile set them.
        tempDir = m_clsTargetUnit.Move.m_Position - START;
        if (tempDir == Vector3.zero) {
            m_clsTargetUnit = null;
            return;
        }

        m_vEnd = m_clsTargetUnit.Move.m_Position;
        m_fRange = tempDir.magnitude;
        m_vDir = tempDir / m_fRange;
    }
}
