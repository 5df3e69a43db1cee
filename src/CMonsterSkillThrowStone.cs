/*
 * Makes the owner attack its nearest living enemy once, either by scheduling missiles or by arming
 * its weapon collision. Before the attack it keeps setting the target and skill animation. On the
 * first frame in the Attack state it fires, and the skill ends as soon as the owner leaves Attack.
 * If no living target exists before the attack, it ends at once.
 */
using UnityEngine;

public class CMonsterSkillThrowStone : CMonsterSkill
{
	private bool m_bAttackState;
	private bool m_bUseBoneSocket;

	public CMonsterSkillThrowStone() : base()
	{
		
	}

	public override void Start()
	{
		m_bDontMove = true;
	}

	public override void Update()
	{
		if (!m_bAttackState)
		{
			CUnit pTargetUnit = null;

			CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			pTargetUnit = pUnitManager.SearchToNearestEnemy(m_clsSelf, false, false);
			if (pTargetUnit == null || pTargetUnit.UnitInfo == null || pTargetUnit.UnitInfo.m_bDie == true)
			{
				OnDestroy();
				return;
			}
			
			if(m_clsSelf.GetCurrentAnimState() == CAnimatorController.e_State.Attack)
			{
				CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				
				m_clsSelf.NavMeshAgentEnable(false);
				m_clsSelf.NavMeshAgentEnable(true);
				m_bAttackState = true;

				// With a missile list, each entry schedules its missiles through
				// CTriggerCreateMissile. Without one, the weapon collision part carries this
				// skill's index instead and is switched off when the attack ends.
				if (m_stMonsterSkill.listAtkMissileIndex != null)
				{
					for (int i = 0; i < m_stMonsterSkill.listAtkMissileIndex.Count; i++)
					{
						string eventBoneSocket;
						// The shoot point and cool time pair with the missile by position; a
						// missing entry means no bone socket and no extra delay.
						if (i < m_stMonsterSkill.listAtkShootPointName.Count)
						{
							eventBoneSocket = m_stMonsterSkill.listAtkShootPointName[i];
						}
						else
						{
							eventBoneSocket = string.Empty;
						}
						
						float fTargetDelayTime;
						if (i < m_stMonsterSkill.listCoolTime.Count)
						{
							fTargetDelayTime = m_stMonsterSkill.listCoolTime[i];
						}
						else
						{
							fTargetDelayTime = 0.0f;
						}

						int index;
						if (i < m_stMonsterSkill.listAtkMissileIndex.Count)
						{
							index = m_stMonsterSkill.listAtkMissileIndex[i];
						}
						else
						{
							index = 0;
						}

						stMissileInfo missileInfo = pMissileManager.GetMissileInfo(index);
						if (missileInfo.iIndex == 0)
						{
							continue;
						}

						// Start delay = cool time / attack-speed buff (only when applied and
						// non-zero) / animation accel; for example, 1.0 / 2.0 / 1.0 = 0.5 s after
						// now.
						if (m_clsSelf.MonsterInfo.m_BuffInfo.m_bApplyAttackSpeedBuff == true && m_clsSelf.MonsterInfo.m_BuffInfo.m_fAttackSpeedBuff != 0.0f)
						{
							fTargetDelayTime /= m_clsSelf.MonsterInfo.m_BuffInfo.m_fAttackSpeedBuff;
						}
						fTargetDelayTime /= m_clsSelf.fAnimMagnificationAccel;

						string boneEffect = missileInfo.strLaunchSound;
						for (int j = 0; j < missileInfo.byCount; j++)
						{
							// Missile j waits j × fIntervalDelay, divided by the buff but not by
							// the accel.
							float fDelayTime = j * missileInfo.fIntervalDelay;

							int indexleftright = j;
							if (m_clsSelf.MonsterInfo.m_BuffInfo.m_bApplyAttackSpeedBuff == true && m_clsSelf.MonsterInfo.m_BuffInfo.m_fAttackSpeedBuff != 0.0f)
							{
								fDelayTime /= m_clsSelf.MonsterInfo.m_BuffInfo.m_fAttackSpeedBuff;
							}
							
							// Spreads missiles left and right: j = 0, 1, 2, 3, 4 gives multipliers
							// 0, 1, -1, 2, -2 on v3Interval.x.
							if (j % 2 == 0)
							{
								indexleftright = (indexleftright / 2) * -1;
							}
							else
							{
								indexleftright = (indexleftright / 2) + 1;
							}

							Vector3 vecPosition = missileInfo.v3Interval;
							vecPosition.x *= indexleftright;

							pTriggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time + fTargetDelayTime, m_clsSelf.iUnitID, -1, pTargetUnit.v3OffsetOrgBoundCenter, index, j, boneEffect, m_stMonsterSkill.nSkillIndex, 0.0f, fDelayTime, 1.0f, eventBoneSocket, pTargetUnit.UnitType, vecPosition));
							// Only the first missile of each entry carries the launch sound.
							boneEffect = string.Empty;
						}
					}
				}
				else
				{
					m_clsSelf.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_nIndex);
					m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
					m_bUseBoneSocket = true;
				}
			}
			else
			{
				// Outside the Attack state the skill keeps targeting this enemy and requesting the
				// skill animation each frame.
				m_clsSelf.MonsterInfo.m_nAttackTargetID = pTargetUnit.iUnitID;
				SetSkillAnimation();
			}
		}

		if (m_bAttackState && m_clsSelf.GetCurrentAnimState() != CAnimatorController.e_State.Attack)
		{
			if (m_bUseBoneSocket)
			{
				m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
			}
			OnDestroy();
		}
	}
}
