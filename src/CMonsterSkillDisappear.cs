/*
 * On Start, freezes the owner and queues a trigger, due now, that removes it; the skill itself
 * ends on the first Update.
 */
using UnityEngine;

public class CMonsterSkillDisappear : CMonsterSkill
{
	public CMonsterSkillDisappear() : base()
	{
		
	}

	public override void Start()
	{
		CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time,0,m_clsSelf.iUnitID));
		m_bDontMove = true;
	}

	public override void Update()
	{
		OnDestroy();
	}
}
