using UnityEngine;

/// <summary>
/// Waits for the owner to enter and then leave its attack animation, then runs to the configured
/// regen point and is removed on arrival.
/// </summary>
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
		if(m_Owner.GetCurrentAnimState() == CAnimatorController.e_State.Attack)
		{
			m_bExcuted = true;
			m_bAttackState = true;
		}

		// The attack must have started before its end can trigger the escape, so a monster that
		// never attacks never flees.
		if(!m_bArriveDestination && m_bAttackState)
		{
			CAnimatorController.e_State attackState = m_Owner.GetCurrentAnimState();
			if(attackState != CAnimatorController.e_State.Attack)
			{    
				m_bArriveDestination = true;
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_Owner.m_monsterTable.TID, "도망", false);
			}
		}

		if(m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			stMapRegen mapRegen = pMapManager.GetMapRegen(m_MonsterSkillSet.strMapRegenPoint);
			
			// Forces the run animation to three times speed while fleeing.
			m_Owner.animSpeed = 3.0f;
			m_Owner.ResetAnimSpeed(CAnimatorController.e_State.Run);
			
			m_Owner.m_MonsterInfo.m_eWalkStateAppliedByBuff = CMonsterInfo.e_WalkState.run;
			m_Owner.SetDestination(mapRegen.vecPosition);
			m_Owner.Walk(true);
	
			// Removal is queued through a trigger at the current time rather than done here, and
			// the skill ends in the same frame.
			if(pAIManager.ArrivalDestination(m_Owner))
			{
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time,0,m_Owner.m_UnitId));
				//도망
				OnDestroy();
			}
		}
	}
}
