/*
 * Resolves hits between missiles and unit colliders. InitProcess binds the owning unit, an
 * optional missile and a skill index. For a missile, Update sweeps a ray along the distance moved
 * this frame, and it treats dropping to navmesh height as hitting the ground. Both that ray and
 * OnTriggerEnter feed OnCollision. OnCollision skips missiles and units already recorded in the
 * two hit dictionaries, checks whether the target can be attacked, plays effects, and removes
 * normal missiles. It then asks the unit manager to apply damage using the settings of the body
 * part that was struck.
 */
using UnityEngine;
using System.Collections.Generic;

// 몬스터, 총알 부딛힘 정보

public class CCollisionProcess : MonoBehaviour
{
	public enum e_CollisionPart
	{
		BODY,		// 몸체
		HEAD,		// 머리
		ARM,		// 팔
		LEG,		// 다리
		WEAK_POINT, // 급소
		WEAPON,		//무기
	};

	/// <summary>
	/// Read from the part that GetCCollisionProcess picks, then passed to DamageProcess together
	/// with DAMAGE_PERCENT and SLOW_PERCENT.
	/// </summary>
	public CCollisionProcess.e_CollisionPart COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;

	public float DAMAGE_PERCENT = 0.0f; // 비율 설정 값
	
	public float SLOW_PERCENT = 0.0f; // 슬로우 면적 값
	
	public float WEEK_THICKNESS = (float)0.1;

	CMissile			m_Missile	= null;
	CUnit				m_Unit		= null;

	/// <summary>
	/// When m_Missile is null, a non-zero value is the only way this collider deals hits; it also
	/// gates the pvp avoid-area check.
	/// </summary>
	int					m_nSkillIndex	= 0;

	public bool				BROKEN	= false;						// 부셔 졌는가?

	/// <summary>
	/// Both dictionaries are used as sets (key equals value) so the same missile or unit is handled
	/// once, until InitProcess or EnableCollider(false) clears them.
	/// </summary>
	Dictionary<int, int>	m_dicHitMissile	= new Dictionary<int, int>();
	Dictionary<int, int>	m_dicHitUnit	= new Dictionary<int, int>();
	public bool m_bPetPart;


	public CMissile	GetMissile() { return m_Missile; }
	public CUnit	GetUnit() { return m_Unit; }

	/// <summary>
	/// Disabling clears the hit records, so a collider that is enabled again can hit the same
	/// targets again.
	/// </summary>
	public void EnableCollider(bool bEnable)
	{
		if (GetComponent<Collider>() != null)
		{
			GetComponent<Collider>().enabled = bEnable;
		}

		if (!bEnable)
		{
			m_dicHitMissile.Clear();
			m_dicHitUnit.Clear();
		}

		enabled = bEnable;
	}

	public bool IsEnableCollider()
	{
		if (GetComponent<Collider>() == null)
			return false;

		return GetComponent<Collider>().enabled;
	}

	public void SetSkillIndex(int n)
	{
		m_nSkillIndex = n;
	}


	void Start()
	{
	}


	public void Update()
	{
		Collider col = GetComponent<Collider>();

		if (col == null || m_Missile == null)
			return;

		// Displacement this frame; zero means the missile did not move, and returning avoids
		// casting a ray with no direction.
		Vector3 v = m_Missile.MOVE.m_Position - m_Missile.MOVE.m_OldPosition;

		if (v == Vector3.zero)
			return;

		Ray ray = new Ray(m_Missile.MOVE.m_OldPosition, v);

		// The own collider is switched off during the cast so the ray cannot report this missile
		// itself.
		col.enabled = false;
		RaycastHit hit;

		// Ray length is the distance moved, so only hits along this frame's path count.
		Physics.Raycast(ray, out hit, v.magnitude);

		col.enabled = true;

		if (hit.collider != null)
		{
			OnCollision(hit.collider, ray, hit.point);
		}
		else
		{
			if (m_Missile.MISSILEINFO.eDestroy != stMissileInfo.e_Destroy.impossibleImmuneWall)
			{
				// Nearest navmesh point within 100 units; a missile at y 0.2 over a point at y 0.5
				// gives 0.2 <= 0.5, so it explodes as a ground hit.
				if (NavMesh.SamplePosition(m_Missile.MOVE.m_Position, out CDefine.NAVMESH_HIT, 100.0f, -1))
				{
					if (m_Missile.MOVE.m_Position.y <= CDefine.NAVMESH_HIT.position.y)
					{
						CMissileManager mm = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
						CSoundManager sm = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
						CUIManager ui = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

						// Impact point is the midpoint of the frame's path, e.g. (0,1,0) and
						// (0,0,0) give (0,0.5,0).
						v = (float)0.5 * (m_Missile.MOVE.m_OldPosition + m_Missile.MOVE.m_Position);

						ui.AddMissileBoom(m_Missile.MISSILEINFO.strHitEffect, v, m_Missile.MISSILEINFO.fHitEffectSize);
						sm.AddPlay(m_Missile.MISSILEINFO.strExplosionSound);
						mm.RemoveMissile(m_Missile.MISSILEINDEX);

						if (m_Unit != null)
						{
							// 데미지 처리
							m_Unit.DamageAfterProcess(null, v, m_nSkillIndex, m_Missile.ADDDAMAGERATE);
						}
					}
				}
			}
		}
	}


	void OnTriggerEnter(Collider coll_Enter)
	{
		if (coll_Enter == null)
			return;

		Vector3 v = coll_Enter.transform.position - transform.position;

		// 충돌체가 자기 자신과 같은 위치에 존재 하는 경우
		if (v == Vector3.zero)
		{
			// Fallback direction for when the other collider sits exactly on this one, since a
			// zero direction would make a useless ray.
			v = transform.forward;
		}

		Ray ray = new Ray(transform.position, v);

		v = coll_Enter.ClosestPointOnBounds(transform.position);

		OnCollision(coll_Enter, ray, v);
	}



	void OnCollision(Collider coll_Enter, Ray ray, Vector3 point)
	{
		if (coll_Enter == null)
		{
			return;
		}

		CMissileManager mm = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		CSoundManager sm = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		CUnitManager um = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUIManager ui = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);


		CCollisionProcess cp = coll_Enter.GetComponent<CCollisionProcess>();

		// 대상이 없는 경우
		if (cp == null)
		{
			// A collider without this component is an obstacle: the missile explodes unless it is
			// immuneWall, and a collider with no missile ignores it.
			if (m_Missile != null)
			{
				if (m_Missile.MISSILEINFO.eDestroy != stMissileInfo.e_Destroy.impossibleImmuneWall)
				{
					ui.AddMissileBoom(m_Missile.MISSILEINFO.strHitEffect, point, m_Missile.MISSILEINFO.fHitEffectSize);
					sm.AddPlay(m_Missile.MISSILEINFO.strExplosionSound);
					mm.RemoveMissile(m_Missile.MISSILEINDEX);
					EnableCollider(false);

					if (m_Unit != null)
					{
						// 데미지 처리
						m_Unit.DamageAfterProcess(null, point, m_nSkillIndex, m_Missile.ADDDAMAGERATE);
					}
				}
			}
			return;
		}

		if (m_Missile == null)
		{
			// A collider with no missile never reacts to missiles, and reacts to nothing when its
			// skill index is 0.
			if (m_nSkillIndex == 0 || cp.m_Missile != null)
				return;
		}

		if (cp.m_Missile != null)
		{
			if (m_dicHitMissile.ContainsKey(cp.m_Missile.MISSILEINDEX))
			{
				return;
			}
		}

		if (cp.m_Unit != null)
		{
			if (m_dicHitUnit.ContainsKey(cp.m_Unit.iUnitID))
			{
				return;
			}
		}

		// Self hits and targets the unit manager rejects as not attackable are dropped before any
		// effect plays.
		if (m_Unit != null && cp.m_Unit != null)
		{
			if (m_Unit.iUnitID == cp.m_Unit.iUnitID)
				return;

			if (!um.AttackAble(m_Unit, cp.m_Unit, true, true))
			{
				return;
			}
		}

		if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
		{
			if (m_nSkillIndex != 0 && cp.m_Unit != null)
			{
				if (ui.evt.AvoidArea)
				{
					return;
				}
			}
		}

		float dtime = 0.0f;
		float ratio = 1.0f;
		int wingLevel = 0;
		
		// Without a missile these stay 0, 0 and 1 and are passed unchanged to DamageProcess.
		if (m_Missile != null)
		{
			wingLevel = m_Missile.MISSILEINFO.iIndex;

			dtime = m_Missile.ADDDAMAGERATE;
			ratio = m_Missile.SPEED;

			ui.AddMissileBoom(m_Missile.MISSILEINFO.strHitEffect, point, m_Missile.MISSILEINFO.fHitEffectSize);
			sm.AddPlay(m_Missile.MISSILEINFO.strExplosionSound);

			// Only normal missiles are removed on hit; others keep flying, and m_dicHitUnit stops
			// them from hitting the same unit twice.
			if (m_Missile.MISSILEINFO.eDestroy == stMissileInfo.e_Destroy.normal)
			{
				mm.RemoveMissile(m_Missile.MISSILEINDEX);
			}
		}


		// A missile-versus-missile hit ends here with no unit damage; non-normal missiles are
		// recorded so they are not handled again.
		if (cp.m_Missile != null)
		{
			ui.AddMissileBoom(cp.m_Missile.MISSILEINFO.strHitEffect, point, cp.m_Missile.MISSILEINFO.fHitEffectSize);
			sm.AddPlay(cp.m_Missile.MISSILEINFO.strExplosionSound);

			if (cp.m_Missile.MISSILEINFO.eDestroy == stMissileInfo.e_Destroy.normal)
			{
				mm.RemoveMissile(cp.m_Missile.MISSILEINDEX);
			}
			else
			{
				m_dicHitMissile.Add(cp.m_Missile.MISSILEINDEX, cp.m_Missile.MISSILEINDEX);
			}
			return;
		}
		else if (cp.m_Unit != null)
		{
			// The ContainsKey check above returned early for known IDs, so this Add never meets a
			// duplicate key.
			m_dicHitUnit.Add(cp.m_Unit.iUnitID, cp.m_Unit.iUnitID);
		}

		if (m_Unit == null || cp.m_Unit == null)
			return;

		// The struck unit chooses which of its part components the ray met; that part's settings
		// shape the damage.
		cp = cp.m_Unit.GetCCollisionProcess(cp, ray);
		um.DamageProcess(m_Unit, cp.m_Unit, point, (float)0.0, true, cp.COLLISION_PART, cp.DAMAGE_PERCENT, cp.SLOW_PERCENT,
														wingLevel, m_nSkillIndex, dtime, ratio, 0, false);
	}

	public void InitProcess(CUnit unit, CMissile missile, int n)
	{
		m_nSkillIndex = n;

		m_Missile = missile;
		m_Unit = unit;

		m_dicHitMissile.Clear();
		m_dicHitUnit.Clear();
	}


	CManager Manager(CManager.EManagerID n)
	{
		if (CSingletonMono<CGamePlay>.Instance == null)
			return null;

		return CSingletonMono<CGamePlay>.Instance.Manager(n);
	}
}
