/*
 * Makes the owner flee to the skill's regen point and rejoin that point's path. Start resolves the
 * regen entry once and keeps its index. Update waits until the owner leaves its Hit animation and
 * plays the motion sound once. It then runs toward the regen position each frame until the AI
 * manager reports arrival, hands the owner to PathActionMoveRegenPoint and resets the accel to 1.
 */
using UnityEngine;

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
		stMapRegen mapRegen = pMapManager.GetMapRegen(m_stMonsterSkill.strRegenIndex);
		m_strMapRegenPoint = mapRegen.iIndex;
		m_bDontMove = true;
	}

	public override void Update()
	{
		if(m_bArriveDestination == false)
		{
			if(m_clsSelf.GetCurrentAnimState() != CAnimatorController.e_State.Hit)
			{
				CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				pSoundManager.PlayMotionSound(m_clsSelf.ExcelInfo.nIndex, "도망", false);
				m_bArriveDestination = true;
			}
		}

		if(m_bArriveDestination)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			
			stMapRegen mapRegen = pMapManager.GetMapRegen(m_strMapRegenPoint);

			// Raises the accel to 3 only when it is 3 or lower; a higher accel that is already set
			// is kept.
			if(m_clsSelf.fAnimMagnificationAccel <= 3.0f)
			{
				m_clsSelf.fAnimMagnificationAccel = 3.0f;
				m_clsSelf.ResetAnimSpeed(CAnimatorController.e_State.Run);
			}

			m_clsSelf.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;;
			m_clsSelf.SetDestination(mapRegen.vecPosition);
			m_clsSelf.Walk(true);

			if(pAIManager.ArrivalDestination(m_clsSelf))
			{
				// Passes false here, whereas the plain move skill passes true for the same call.
				pAIManager.PathActionMoveRegenPoint(m_clsSelf, m_strMapRegenPoint, false);
				m_clsSelf.fAnimMagnificationAccel = 1.0f;
				OnDestroy();
			}
		}
	}
}
