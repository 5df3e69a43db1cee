/*
 * Advances the owner to its next skill page and rebuilds its passive skills, then idles the owner
 * and ends on the first Update.
 */
using UnityEngine;

public class CMonsterSkillNextPage : CMonsterSkill
{
	public CMonsterSkillNextPage() : base()
	{
		
	}

	public override void Start()
	{
		m_clsSelf.MonsterInfo.nPageSkill ++;
		
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		stMonsterSkillSet monsterSkillSet = pCardControl.GetMonsterSkillSet(m_clsSelf.ExcelInfo.nIndex, m_clsSelf.MonsterInfo.nPageSkill);
		
		// A returned set with nMonIndex 0 wraps the page back to 0. For example, from page 1 a
		// lookup of page 2 returning 0 resets to page 0 before the passive skills are rebuilt.
		if (monsterSkillSet.nMonIndex == 0)
		{
			m_clsSelf.MonsterInfo.nPageSkill = 0;
		}
		
		CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
		pAIManager.CreateMonsterPassiveSkill(m_clsSelf);

		m_bDontMove = true;
		m_clsSelf.Idle(true);
	}

	public override void Update()
	{
		OnDestroy();
	}
}
