/*
 * Runs as a frame-driven state machine. m_fFallingTime of 0 means the mid fall has not started,
 * m_bFallPointCheck marks the start motion accepted, and m_bTeleport marks the get-up motion
 * requested. The navmesh agent is switched off when the mid fall is seen as the next state and
 * back on once the end motion finishes.
 */
using UnityEngine;

/// <summary>
/// Plays a fall motion, marks the ground below as a temporary regen point, holds in the mid fall
/// for fTime, then gets up and walks back to where it started.
/// </summary>
public class CMonsterSkillStunFall : CMonsterSkill
{
	private bool m_bFallEndable; //아래에 언덕이 있는지 체크, 없으먄 멈추게 함.
	private bool m_bFallPointCheck;
	private bool m_bTeleport;
	private float m_fFallingTime;
	private Vector3 m_vecOriPosition;

	public CMonsterSkillStunFall() : base()
	{
		
	}

	public override void Start()
	{
		m_vecOriPosition = m_clsSelf.Move.m_Position;
		m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_fall_start, true, false);

		m_bDontMove = true;
	}

	public override void Update()
	{
		if(m_fFallingTime == 0.0f)
		{
			if(m_bFallPointCheck == false)
			{
				CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
				if(next == CAnimatorController.e_State.mon_fall_start)
				{
					m_bFallPointCheck = true;
				}
				else
				{
					m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_fall_start, true, false);
					// If the animator is already in the mid fall, the timer starts here without
					// the ground check.
					CAnimatorController.e_State currentState = m_clsSelf.GetCurrentAnimState();
					if(currentState == CAnimatorController.e_State.mon_fall_mid)
					{
						m_fFallingTime = Time.time;
					}
				}
			}
			else
			{	
				// Samples the navmesh within 100 units over all areas (mask -1); the result lands
				// in the shared CDefine.NAVMESH_HIT and is read right away.
				if (NavMesh.SamplePosition(m_clsSelf.Visual.cGameObj.transform.position, out CDefine.NAVMESH_HIT, 100.0f, -1))
				{
					// A hit within 0.1 in 2D counts as ground under the owner and becomes the
					// temporary regen start. Once a sample misses or lands farther away,
					// m_bFallEndable latches true and later samples stop updating it.
					if(CDefine.GetDistance2D(m_clsSelf.Visual.cGameObj.transform.position, CDefine.NAVMESH_HIT.position) < 0.1f)
					{
						if(m_bFallEndable == false)
						{
							m_clsSelf.MonsterInfo.m_bTemporaryRegen = true;
							m_clsSelf.MonsterInfo.m_vecTempStartPosition = CDefine.NAVMESH_HIT.position;
						}
					}
					else
					{
						m_bFallEndable = true;
					}
				}
				else
				{
					m_bFallEndable = true;
				}

				CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
				if(next == CAnimatorController.e_State.mon_fall_mid)
				{
					m_fFallingTime = Time.time;
					m_clsSelf.NavMeshAgentEnable(false);
				}
			}
		}

		// Example: mid fall stamped at 5.0 with fTime 2, so the get-up motion is requested on the
		// first frame after 7.0.
		if(m_bTeleport == false && m_fFallingTime != 0.0f && m_fFallingTime + m_stMonsterSkill.fTime < Time.time)
		{
			m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_fall_end, true, false);
			m_bTeleport = true;
		}

		if(m_bTeleport)
		{
			CAnimatorController.e_State next = m_clsSelf.GetNextAnimState();
			if(next != CAnimatorController.e_State.mon_fall_end && next != CAnimatorController.e_State.None)
			{
				m_clsSelf.NavMeshAgentEnable(true);
				
				// Returns to the position saved at Start only when no regen state is set;
				// otherwise the destination is left unchanged.
				if(m_clsSelf.MonsterInfo.m_eRegenState == CMonsterInfo.e_RegenState.None)
				{
					m_clsSelf.SetDestination(m_vecOriPosition);
				}
				
				m_clsSelf.Walk(true);
				OnDestroy();
			}
		}
	}
}
