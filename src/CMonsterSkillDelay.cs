/*
 * Keeps the owner idle and unmoving until the delay given to SetDelay has passed since Start, then
 * ends.
 */
using UnityEngine;

public class CMonsterSkillDelay : CMonsterSkill
{
	private float m_fDelayTime;
	private float m_fElapsedTime;
	
	public CMonsterSkillDelay() : base()
	{
		
	}

	public override void Start()
	{
		m_fElapsedTime = Time.time;
		m_bDontMove = true;
		m_clsSelf.Idle(true);
	}

	public override void Update()
	{
		// Without a SetDelay call the delay is 0, and the skill ends on the first frame whose time
		// passes Start's.
		if(m_fElapsedTime + m_fDelayTime < Time.time)
		{
			OnDestroy();
		}
	}
	
	public void SetDelay(float fDelayTime)
	{
		m_fDelayTime = fDelayTime;
	}
}
