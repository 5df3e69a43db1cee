/*
 * Three CMissile motion shapes, each returning an offset from START in CalcPosition. The straight
 * missile moves at constant speed along m_vDir. The trajectory missile makes a short hop with a
 * sideways arc, then flies on while the arc fades and drops under gravity after 50 units. The
 * parabola missile adds an arc in a plane tilted by fDegree and fanned by its flag.
 */
using UnityEngine;
using System;

public class CMissileStraight : CMissile {
    protected override Vector3 CalcPosition() {
        // The offset grows linearly: speed 10 for 0.5 s gives 5 units along m_vDir.
        return (m_vDir * (Time.time - m_fStartTime) * m_stInfo.fSpeed);
    }
}

public class CMissileTrajectory : CMissile {
    public const float TRAJECTORY         = 0.05f;
    public const float TRAJECTORY_HEIGHT  = 0.45f;	
    public const float TRAJECTORY_SIDE    = 0.1f;
    public const float DISTANCE_ADD       = 1.0f;
    private const float GRAVITY            = 7.0f;
    private const float STRAIGHT_MOVE_TIME = 50.0f; //발사체 포물선 운동 높이가 너무 낮아 일정시간에는 직선으로 진행하게 함

    private Vector3 m_vSide;

	//-------------------------------------------------------------------------------
    public override void InitMissile() {
		base.InitMissile();
        //-------------------------------------------------------
        Vector3 horizon = Vector3.Cross(Vector3.up, m_vDir).normalized;
		// m_vSide lies halfway between the horizontal perpendicular to the flight and the
		// perpendicular in the vertical plane; it carries the sideways arc.
		m_vSide = (Vector3.Cross(m_vDir, horizon).normalized + horizon);
		m_vSide.Normalize();
        //-------------------------------------------------------
        if(DISTANCE_ADD < m_fRange && TRAJECTORY_SIDE < m_fDuration && m_stInfo.fSpeed > 0) {
			// Paths over 1 unit get the opening hop: range 11 at speed 10 gives (11 - 1) / 10 +
			// 0.15 = 1.15 s.
			m_fDuration = 0 < m_stInfo.fHitTime ? m_stInfo.fHitTime : (m_fRange - DISTANCE_ADD) / m_stInfo.fSpeed;
			m_fDuration += 0.15f;
			m_fEndTime = m_fStartTime + m_fDuration;
		}
	}

	//-------------------------------------------------------------------------------
    protected override Vector3 CalcPosition() {
		return CalcTrajectory();
	}

	//-------------------------------------------------------------------------------
	protected Vector3 CalcTrajectory() {
		Vector3 finalPositon = Vector3.zero;
        float fElapsedTime = (Time.time - m_fStartTime);    // 지난 시간.
        float fTotalTime = m_fDuration;                     // 총 걸리는 시간.
        float fSidePos = 0.0f;
        //-------------------------------------------------------
		if(DISTANCE_ADD < m_fRange && TRAJECTORY_SIDE < fTotalTime && m_stInfo.fSpeed > 0) {
			float fTrajectoryHeight = 20.0f;
            // With height 20 and TRAJECTORY_SIDE 0.1, gravity is 200, so the hop offset is 20t -
            // 100t², which reaches 1 unit at t = 0.1 and holds there.
            float fGravity = (fTrajectoryHeight / TRAJECTORY_SIDE);

			float fSideTime = (float)Math.Min(fElapsedTime, TRAJECTORY_SIDE);
			fSidePos = fTrajectoryHeight * fSideTime - fGravity * fSideTime * fSideTime / 2.0f; //포물선 기본식

			finalPositon = (fSidePos * m_vDir);

			fSidePos *= TRAJECTORY_HEIGHT;
            // Shifting both times by 0.15 s keeps the missile still from 0.1 to 0.15 s; after
            // that, the side offset, scaled to 0.45, fades to zero when the shifted elapsed time
            // reaches the shifted total.
            fElapsedTime -= 0.15f;
            fTotalTime -= 0.15f;
		}

		if(fElapsedTime > 0 && fTotalTime > 0) {
			float fForward = (m_stInfo.fSpeed * fElapsedTime);
			finalPositon += (fForward * m_vDir);

			fSidePos -= (fSidePos * fElapsedTime / fTotalTime);
			// Past 50 units of forward travel, y drops by 7 t², with t counted from that point; at
			// speed 25 the drop begins 2 s into the forward phase.
			if(fForward > STRAIGHT_MOVE_TIME) {
				fElapsedTime = (fElapsedTime - (STRAIGHT_MOVE_TIME / m_stInfo.fSpeed));
				finalPositon.y -= (GRAVITY * fElapsedTime * fElapsedTime);
			}
		}
		return (finalPositon + (fSidePos * m_vSide));
	}
}

public class CMissileParabola : CMissile {
    private Vector3 m_vSide;
    private int m_nFlag;

	//-------------------------------------------------------------------------------
	public CMissileParabola(int nFlag) {
        m_nFlag = nFlag;
	}

    //-------------------------------------------------------------------------------
    public override void InitMissile() {
        base.InitMissile();
        // Flag 0 tilts the arc by -fDegree about the z axis; flags 1, 2, 3 and 4 add -1, +1, -2
        // and +2 times fDelta, fanning a volley to alternating sides.
        m_vSide = Quaternion.Euler(0.0f, 0.0f, -MISSILEINFO.fDegree + (m_nFlag % 2 == 0 ? 1.0f : -1.0f) * ((m_nFlag + 1) / 2) * MISSILEINFO.fDelta) * Vector3.up;
    }

    //-------------------------------------------------------------------------------
    protected override Vector3 CalcPosition() {
        //-------------------------------------------------------
        float fStopTime = (0.5f * (0 < MISSILEINFO.fHitTime || MISSILEINFO.fSpeed <= 0 ? MISSILEINFO.fHitTime : (m_fRange / MISSILEINFO.fSpeed)));
        //-------------------------------------------------------
        float fElapsedTime = (Time.time - STARTTIME);
        // fStopTime is half the flight time from InitMissile's duration formula; when it is not
        // positive, the missile flies straight.
        if(fStopTime <= 0) return (m_vDir * fElapsedTime * m_stInfo.fSpeed);
        // The side offset F t - F t² / (2 s) peaks at F s / 2 when t = s and returns to zero at 2
        // s: with F 4 and s 1, it peaks at 2 units after 1 s.
        return (m_vDir * fElapsedTime * m_stInfo.fSpeed + ((MISSILEINFO.fForce * fElapsedTime - 0.5f * fElapsedTime * fElapsedTime * MISSILEINFO.fForce / fStopTime) * m_vSide));
    }
}
