using UnityEngine;

/// <summary>
/// Once the owner is out of its hit animation, runs to the configured regen point and is removed on
/// arrival.
/// </summary>
public class CMonsterSkillEscapeAndDisappear : CMonsterSkill
{
	private bool m_bArriveDestination;

	public CMonsterSkillEscapeAndDisappear() : base()
	{

	}

	public override void Start()
	{
		m_bExcuted = true;
	}

	public override void Update()
	{
		if (m_bArriveDestination == false)
		{
			if (m_Owner.m_eCurrentAnimState != CAnimatorController.e_State.Hit)
			{
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_Owner.m_monsterTable.TID, "도망", false);
				m_bArriveDestination = true;
			}
		}
	
		if (m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

			stMapRegen mapRegen = pMapManager.GetMapRegen(m_MonsterSkillSet.strMapRegenPoint);
			
			// Raises the animation speed to 3 only when it is at or below 3, so a faster buffed
			// speed is kept.
			if (m_Owner.animSpeed <= 3.0f)
			{
				m_Owner.animSpeed = 3.0f;
				m_Owner.ResetAnimSpeed(CAnimatorController.e_State.Run);
			}
			
			m_Owner.m_MonsterInfo.m_eWalkStateAppliedByBuff = CMonsterInfo.e_WalkState.run; ;
			m_Owner.SetDestination(mapRegen.vecPosition);
			m_Owner.Walk(true);

			if (pAIManager.ArrivalDestination(m_Owner))
			{
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0, m_Owner.m_UnitId));
				OnDestroy();
			}
		}
	}
}
