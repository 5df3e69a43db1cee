/*
 * Turns the owner into a countdown bomb once a target is in range. It stops, flashes its outline,
 * shows a 3-2-1 count and, 1.5 s after arming, dies and fires its first attack missile.
 * m_bAttackState separates waiting, which re-checks the target each frame, from the armed phase,
 * which needs no target. m_bFlash makes the explosion run once.
 */
using UnityEngine;

public class CMonsterSkillSelfDestruct : CMonsterSkill
{
	private float m_fElapsedTime;
	private float m_fPlayTime;
	private bool m_bFlash;
	private bool m_bAttackState;
	private float m_fFlashTime = 0.1f;
	private int m_nPreNumberIndex = -1;

	public CMonsterSkillSelfDestruct() : base()
	{
		
	}

	public override void Start()
	{
		
	}

	public override void Update()
	{
		if(m_bAttackState == false)
		{
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			CUnit pTargetUnit = pAIManager.CalcFollowTargetIndex(m_clsSelf, false);
			if(pTargetUnit == null)
				return;
			
			if(pTargetUnit.UnitInfo == null)
				return;
			if(pTargetUnit.UnitInfo.m_bDie == true)
				return;
	
			// Range uses only the signed z difference: self z minus target z must not exceed
			// fAtkRange, so a target with greater z always passes.
			if(m_clsSelf.ExcelInfo.fAtkRange < m_clsSelf.Move.m_Position.z - pTargetUnit.Move.m_Position.z)
				return;
		}

		CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		
		if(m_bAttackState == false)
		{
			m_bDontMove = true;
			m_clsSelf.Idle(true);
			m_bAttackState = true;
			m_fElapsedTime = Time.time;
			pVisualManager.ChangeShaderColor(m_clsSelf.iModelShaderLayer, "m4story/outline", "_Color", Color.white, "_OutlineColor", Color.red);
		}

		if(m_bAttackState == true)
		{
			// The flash cycle is 2×m_fFlashTime = 0.2 s, and outer blue and inner green each ramp
			// 0→1→0; for example, 0.05 s gives 0.5.
			m_fPlayTime += Time.deltaTime;
			
			if(m_fFlashTime * 2 < m_fPlayTime)
			{
				m_fPlayTime = 0.0f;
			}
			Color outColor = Color.yellow;
			if(m_fPlayTime < m_fFlashTime)
			{
				outColor.b = m_fPlayTime / m_fFlashTime;
			}
			else
			{
				outColor.b = (m_fFlashTime - (m_fPlayTime - m_fFlashTime)) / m_fFlashTime;
			}
			Color innerColor = Color.red;
			if(m_fPlayTime < m_fFlashTime)
			{
				innerColor.g = m_fPlayTime / m_fFlashTime;
			}
			else
			{
				innerColor.g = (m_fFlashTime - (m_fPlayTime - m_fFlashTime)) / m_fFlashTime;
			}
			pVisualManager.ChangeShaderColor(m_clsSelf.iModelShaderLayer, "m4story/outline", "_Color", outColor, "_OutlineColor", innerColor);
			
			// The digit comes from the time since arming: under 0.5 s shows 3, 0.5–1.0 s shows 2,
			// and from 1.0 s on shows 1.
			int nNumberIndex = 3;
			if (Time.time - m_fElapsedTime >= 1.0)
			{
				nNumberIndex = 1;
			}
			else if (Time.time - m_fElapsedTime >= 0.5)
			{
				nNumberIndex = 2;
			}

			// m_nPreNumberIndex starts at -1, so 3 appears on the first armed frame and each digit
			// is sent only once.
			if(m_nPreNumberIndex != nNumberIndex)
			{
				m_nPreNumberIndex = nNumberIndex;
				pUIManager.Count3DText("Prefabs/UI/UISprite_txt_set", m_clsSelf, "slow", nNumberIndex);
			}

			if(m_bFlash == false)
			{
				if(m_fElapsedTime + 1.5f < Time.time)
				{
					m_bFlash = true;
					//자폭.
					CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					// Death runs before the missile checks, so a missing missile list or missile
					// index 0 still kills the owner but fires nothing.
					pTriggerManager.CreateTrigger(new CTriggerAddRemoveCount(Time.time,0,m_clsSelf.iUnitID));

					CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					pUnitManager.DieProcess(null, m_clsSelf, false, false);

		#region ATTACK

					CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
					if(m_stMonsterSkill.listAtkMissileIndex == null)
					{
						return;
					}

					stMissileInfo missileInfo = pMissileManager.GetMissileInfo(m_stMonsterSkill.listAtkMissileIndex[0]);
					if(missileInfo.iIndex == 0)
					{
						return;
					}
					
					for (int j = 0; j < missileInfo.byCount; j++)
					{
						pMissileManager.CreateMissile(m_clsSelf, null, Vector3.zero, missileInfo.iIndex, j, missileInfo.strLaunchSound, m_stMonsterSkill.nSkillIndex, 0.0f, Time.time, 1.0f, string.Empty, CUnit.e_UnitType.user, Vector3.zero);
					}
		#endregion
				}
			}
		}
	}
}
