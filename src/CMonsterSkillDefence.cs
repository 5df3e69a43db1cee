/*
 * Runs as a per-frame state machine. m_fStartMotionTime of 0 means the hold has not begun,
 * m_bStartMotion marks the start motion accepted, and m_bEndMotion marks the end motion accepted.
 * Each phase keeps re-requesting its animation until GetNextAnimState reports it, so a request the
 * animator has not taken is retried on the next frame.
 */
using UnityEngine;

/// <summary>
/// Plays defence start and mid motions, holds for the skill time (fTime), then plays the end motion; a hit
/// during the hold restarts the defence motion unless knockback is running.
/// </summary>
public class CMonsterSkillDefence : CMonsterSkill
{
	private float m_fStartMotionTime;
	private bool m_bStartMotion;
	private bool m_bEndMotion;

	public CMonsterSkillDefence() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_defence_start, true, false);

		m_bDontMove = true;
	}

	public override void Update()
	{
		// Re-requesting the start motion after a hit does not reset m_fStartMotionTime, so the
		// hold still ends fTime after the mid motion was first queued.
		if (m_bStartMotion && m_fStartMotionTime != 0.0f && m_bEndMotion == false)
		{
			CAnimatorController.e_State curState = m_clsSelf.GetCurrentAnimState();
			if (CAnimatorController.HitDieMotion(curState) && m_clsSelf.MonsterInfo.m_fKnockbackTime == 0.0f)
			{
				m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_defence_start, true, false);
			}
		}

		// Phase one requests mon_defence_start until it is the next state, then requests
		// mon_defence_mid until it is, and stamps the time.
		if(m_fStartMotionTime == 0.0f)
		{
			if(m_bStartMotion == false)
			{
				CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
				if(next == CAnimatorController.e_State.mon_defence_start)
				{
					Vector3 vecPos = m_clsSelf.Move.m_Position;
					vecPos.z--;
					CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					CUnit target = pUnitManager.SearchToNearestEnemy(m_clsSelf, false, true);
					if (target != null && target.UnitInfo != null && target.UnitInfo.m_bDie == false)
					{
						vecPos = target.Move.m_Position;
					}
					m_bStartMotion = true;
				}
				else
				{
					m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_defence_start, true, false);
				}
			}
			else
			{
				CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
				if(next == CAnimatorController.e_State.mon_defence_mid)
				{
					m_fStartMotionTime = Time.time;
				}
				else
				{
					m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_defence_mid, true, false);
				}
			}
		}

		// Example: mid queued at 10.0 with fTime 3, so from the first frame after 13.0 the end
		// motion is requested.
		if(m_bEndMotion == false && m_fStartMotionTime != 0.0f && m_fStartMotionTime + m_stMonsterSkill.fTime < Time.time)
		{
			CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
			if(next == CAnimatorController.e_State.mon_defence_end)
			{
				m_bEndMotion = true;
			}
			else
			{
				m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_defence_end, true, false);
			}
		}

		if(m_bEndMotion)
		{
			CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
			// Ends once the animator moves on from the end motion; None is excluded, so a frame
			// with no next state does not end the skill.
			if(next != CAnimatorController.e_State.mon_defence_end && next != CAnimatorController.e_State.None)
			{
				OnDestroy();
			}
		}
	}
}
