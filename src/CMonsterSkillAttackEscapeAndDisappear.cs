/*
 * Waits for the owner's attack animation to finish, then runs it to the skill's regen point and
 * removes it on arrival. Update first latches the attack state; on the first frame outside the
 * Attack animation it plays the motion sound once. From then on it reissues the run each frame
 * until the AI manager reports arrival.
 */
using UnityEngine;

public class CMonsterSkillAttackEscapeAndDisappear : CMonsterSkill
{
	private bool m_bAttackState;
	private bool m_bArriveDestination;

	public CMonsterSkillAttackEscapeAndDisappear() : base()
	{
		
	}

	public override void Start()
	{
		
	}

	public override void Update()
	{
		if(m_clsSelf.GetCurrentAnimState() == CAnimatorController.e_State.Attack)
		{
			// Movement is frozen only once the Attack animation is seen; before that the skill
			// leaves the owner free to move.
			m_bDontMove = true;
			m_bAttackState = true;
		}

		if(!m_bArriveDestination && m_bAttackState)
		{
			CAnimatorController.e_State attackState = m_clsSelf.GetCurrentAnimState();
			if(attackState != CAnimatorController.e_State.Attack)
			{    
				m_bArriveDestination = true;
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_clsSelf.ExcelInfo.nIndex, "도망", false);
			}
		}

		if(m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			stMapRegen mapRegen = pMapManager.GetMapRegen(m_stMonsterSkill.strRegenIndex);
			
			// Forced to 3 and reapplied every frame while running, so any other accel value is
			// overwritten.
			m_clsSelf.fAnimMagnificationAccel = 3.0f;
			m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
			
			m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;
			m_clsSelf.SetDestination(mapRegen.vecPosition);
			m_clsSelf.Walk(true);
	
			if(pAIManager.ArrivalDestination(m_clsSelf))
			{
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				// Removal is queued through the trigger manager, due at the current time, and the
				// skill then ends.
				pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time,0,m_clsSelf.iUnitID));
				//도망
				OnDestroy();
			}
		}
	}
}
