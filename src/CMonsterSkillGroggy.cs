using UnityEngine;

/// <summary>
/// Plays the groggy animation and stun stars for fTime seconds, then returns the owner to
/// idle.
/// </summary>
public class CMonsterSkillGroggy : CMonsterSkill
{
	private float m_fElapsedTime;

	public CMonsterSkillGroggy() : base()
	{
		
	}

	public override void Start()
	{
		m_bDontMove = true;
		m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_groggy, true, false);
		CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		
		pTriggerManager.CreateTrigger(new CTriggerAddStunStar(Time.time, 0, m_clsSelf.iUnitID, "Prefabs/FX/FX_Star", m_stMonsterSkill.fTime, string.Empty, 1.0f));

		m_fElapsedTime = Time.time;
	}

	public override void Update()
	{
		if(m_fElapsedTime + m_stMonsterSkill.fTime < Time.time)
		{
			m_clsSelf.SetAnimState(CAnimatorController.e_State.Idle, true, false);
			OnDestroy();
		}
	}
}
