using UnityEngine;

/// <summary>
/// Like the escape-and-disappear skill but targets the regen's route and hands the owner to its
/// path action on arrival instead of removing it.
/// </summary>
public class CMonsterSkillEscape : CMonsterSkill
{
	private string m_strMapRegenPoint;
	private bool m_bArriveDestination;

	public CMonsterSkillEscape() : base()
	{
		
	}

	public override void Start()
	{
		CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		stMapRegen mapRegen = pMapManager.GetMapRegen(m_MonsterSkillSet.strMapRegenPoint);
		m_strMapRegenPoint = mapRegen.strRoute;
		m_bExcuted = true;
	}

	public override void Update()
	{
		if(m_bArriveDestination == false)
		{
			if(m_Owner.m_eCurrentAnimState != CAnimatorController.e_State.Hit)
			{
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_Owner.m_monsterTable.TID, "도망", false);
				m_bArriveDestination = true;
			}
		}

		if(m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			
			stMapRegen mapRegen = pMapManager.GetMapRegen(m_strMapRegenPoint);

			if(m_Owner.animSpeed <= 3.0f)
			{
				m_Owner.animSpeed = 3.0f;
				m_Owner.ResetAnimSpeed(CAnimatorController.e_State.Run);
			}

			m_Owner.m_MonsterInfo.m_eWalkStateAppliedByBuff = CMonsterInfo.e_WalkState.run;;
			m_Owner.SetDestination(mapRegen.vecPosition);
			m_Owner.Walk(true);

			if(pAIManager.ArrivalDestination(m_Owner))
			{
				pAIManager.PathActionMoveRegenPoint(m_Owner, m_strMapRegenPoint, false);
				// Restores normal animation speed that the flight raised.
				m_Owner.animSpeed = 1.0f;
				OnDestroy();
			}
		}
	}
}
