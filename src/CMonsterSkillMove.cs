/*
 * Walks the owner to the skill's regen point, then hands it to that point's path. Start resolves
 * the regen entry and keeps its index. Each Update re-reads the position and reissues the
 * destination. On arrival it calls PathActionMoveRegenPoint with true before ending.
 */
using UnityEngine;

public class CMonsterSkillMove : CMonsterSkill
{
	private string m_strMapRegenPoint;

	public CMonsterSkillMove() : base()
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
		CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

		stMapRegen mapRegen = pMapManager.GetMapRegen(m_strMapRegenPoint);
		m_clsSelf.SetDestination(mapRegen.vecPosition);
		m_clsSelf.Walk(true);
		
		if(pAIManager.ArrivalDestination(m_clsSelf))
		{
			pAIManager.PathActionMoveRegenPoint(m_clsSelf, m_strMapRegenPoint, true);
			OnDestroy();
		}
	}
}
