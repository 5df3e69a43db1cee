/*
 * Flees to a regen point and removes the owner on arrival. After the Hit animation ends it plays
 * the motion sound once. Then, each frame, it looks up strRegenIndex and runs toward that
 * position. Once the AI manager reports arrival, it queues a removal trigger and ends.
 */
using UnityEngine;

public class CMonsterSkillEscapeAndDisappear : CMonsterSkill
{
	private bool m_bArriveDestination;

	public CMonsterSkillEscapeAndDisappear() : base()
	{

	}

	public override void Start()
	{
		m_bDontMove = true;
	}

	public override void Update()
	{
		if (m_bArriveDestination == false)
		{
			if (m_clsSelf.GetCurrentAnimState() != CAnimatorController.e_State.Hit)
			{
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_clsSelf.ExcelInfo.nIndex, "도망", false);
				m_bArriveDestination = true;
			}
		}
	
		if (m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

			stMapRegen mapRegen = pMapManager.GetMapRegen(m_stMonsterSkill.strRegenIndex);
			
			// An accel of 3 or lower becomes 3; unlike the plain escape skill, it is not restored
			// to 1 on arrival.
			if (m_clsSelf.fAnimMagnificationAccel <= 3.0f)
			{
				m_clsSelf.fAnimMagnificationAccel = 3.0f;
				m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
			}
			
			m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run; ;
			m_clsSelf.SetDestination(mapRegen.vecPosition);
			m_clsSelf.Walk(true);

			if (pAIManager.ArrivalDestination(m_clsSelf))
			{
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0, m_clsSelf.iUnitID));
				OnDestroy();
			}
		}
	}
}
