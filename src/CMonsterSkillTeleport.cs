/*
 * Runs as a frame-driven state machine. m_fStartTime of 0 means the owner is not yet hidden,
 * m_bStartMotion marks the start motion reached, and m_bEndMotion marks the reappearance done.
 * Start resolves the regen entry once and keeps its index in m_strTeleportEnd, which is later used
 * both to read the arrival position and to rejoin that path. The same effect spawn runs at
 * departure and at arrival.
 */
using UnityEngine;

/// <summary>
/// Plays the teleport start motion with body collision off, hides the owner for the skill time (fTime) after it
/// reaches idle, then reappears at the route's position and rejoins that route.
/// </summary>
public class CMonsterSkillTeleport : CMonsterSkill
{
	private float m_fStartTime;
	private bool m_bStartMotion;
	private bool m_bEndMotion;
	private string m_strTeleportEnd;

	public CMonsterSkillTeleport() : base()
	{
		
	}

	public override void Start()
	{
		CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		stMapRegen mapRegen = pMapManager.GetMapRegen(m_stMonsterSkill.strRegenIndex);
		
		m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_teleport_start, true, false);
		m_bDontMove = true;

		m_strTeleportEnd = mapRegen.iIndex;
	}

	public override void Update()
	{
		if(m_fStartTime == 0.0f)
		{
			CAnimatorController.e_State current = m_clsSelf.GetCurrentAnimState();

			if(m_bStartMotion == false)
			{
				// The start motion is confirmed by the current state, not the next one, and is
				// re-requested each frame until then. Confirming it plays the sound, turns body
				// collision off and spawns the departure effect once.
				if(current == CAnimatorController.e_State.mon_teleport_start)
				{
					m_bStartMotion = true;
					CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
					pSoundManager.Play("fx_skill_teleport", false);
					m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.BODY, false);	

					CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					CVisual visual = pVisualManager.AddNotUseVisual("Prefabs/FX/FX_strong_shoot", false, Vector3.zero, default(Quaternion));
					if (visual != null)
					{
						visual.cGameObj.transform.position = m_clsSelf.Move.m_Position;
						ParticleSystem[] particles = visual.cGameObj.GetComponentsInChildren<ParticleSystem>(true);
						float fMaxDelayTime = 0.0f;
						if (particles != null)
						{
							for (int p = 0; p < particles.Length; p++)
							{
								// Rescales each particle from the visual's current switchScale to
								// 5, so size 2 at scale 1 becomes 10, then stores 5 as the new
								// scale.
								particles[p].startSize /= visual.switchScale;
								particles[p].startSize *= 5.0f;

								// The effect's lifetime comes from the first particle whose
								// startDelay + duration is non-zero; if there is none, the effect
								// is destroyed after 2 s.
								if (fMaxDelayTime == 0.0f)
								{
									fMaxDelayTime = particles[p].startDelay + particles[p].duration;
								}
							}
							
							visual.switchScale = 5.0f;
						}
						if (fMaxDelayTime == 0.0f)
						{
							fMaxDelayTime = 2.0f;
						}

						CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						pTriggerManager.CreateTrigger(new CTriggerDestroyVisual(Time.time + fMaxDelayTime, 0, visual.IDVisual));
					}
				}
				else
				{
					m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_teleport_start, true, false);
				}
			}
			else
			{	
				// Hides the owner once it is back in Idle after the start motion; fTime counts
				// from here.
				if(current == CAnimatorController.e_State.Idle)
				{
					m_clsSelf.Visual.Enable(false);
					m_fStartTime = Time.time;
				}
			}
		}

		if(m_bEndMotion == false && m_fStartTime != 0.0f && m_fStartTime + m_stMonsterSkill.fTime < Time.time)
		{
			CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
			stMapRegen mapRegen = pMapManager.GetMapRegen(m_strTeleportEnd);
			
			// The spawn position and the temporary regen start are both set to the arrival point.
			m_clsSelf.MonsterInfo.m_vSpawnPosition = mapRegen.vecPosition;
			m_clsSelf.MonsterInfo.m_vecTempStartPosition = mapRegen.vecPosition;
			m_clsSelf.MonsterInfo.m_bTemporaryRegen = true;
			m_clsSelf.SetAnimState(CAnimatorController.e_State.mon_teleport_end, true, false);
			m_clsSelf.Visual.Enable(true);
			m_bEndMotion = true;
			CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
			pSoundManager.Play("fx_skill_teleport", false);

			CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			CVisual visual = pVisualManager.AddNotUseVisual("Prefabs/FX/FX_strong_shoot", false, Vector3.zero, default(Quaternion));
			if (visual != null)
			{
				// m_vecTempStartPosition was set just above, so the arrival effect appears at the
				// regen position.
				visual.cGameObj.transform.position = m_clsSelf.MonsterInfo.m_vecTempStartPosition;
				ParticleSystem[] particles = visual.cGameObj.GetComponentsInChildren<ParticleSystem>(true);
				float fMaxDelayTime = 0.0f;
				if (particles != null)
				{
					for (int p = 0; p < particles.Length; p++)
					{
						particles[p].startSize /= visual.switchScale;
						particles[p].startSize *= 5.0f;
						
						if (fMaxDelayTime == 0.0f)
						{
							fMaxDelayTime = particles[p].startDelay + particles[p].duration;
						}
					}
					
					visual.switchScale = 5.0f;
				}
				if (fMaxDelayTime == 0.0f)
				{
					fMaxDelayTime = 2.0f;
				}
				
				CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				pTriggerManager.CreateTrigger(new CTriggerDestroyVisual(Time.time + fMaxDelayTime, 0, visual.IDVisual));
			}
		}

		// Ends once the end motion is no longer the next state: body collision is restored and the
		// owner rejoins the path of the same regen point.
		if(m_bEndMotion && m_clsSelf.GetNextAnimState() != CAnimatorController.e_State.mon_teleport_end)
		{
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

			m_clsSelf.EnableCollision(CCollisionProcess.e_CollisionPart.BODY, true);
			pAIManager.PathActionMoveRegenPoint(m_clsSelf, m_strTeleportEnd, false);
			OnDestroy();
		}
	}
}
