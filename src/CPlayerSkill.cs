using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for a player's equipped skill. SetData and m_manager must be set first, then StartEffect
/// arms one shot, shows the start and arrow effects, and sets up the local player's skill buttons.
/// Shoot fires while a shot is left, and ShootAfterProcess spends it. On the last shot, it hides
/// the arrow effect, uses one charge of the equipped skill and resets m_UseSkillIndex to 255.
/// CancelProcess spends a shot without using a charge. OnDestroy hides an arrow effect that is
/// still shown.
/// </summary>
public abstract class CPlayerSkill
{
	protected stSkillInfo m_stSkillInfo;
	protected List<CManager> m_ManagerList;
	protected CUnit m_OwnerUnit;
	protected int m_iShotCount;
    /// <summary>
    /// Id of the attached arrow effect; 0 means none is shown.
    /// </summary>
    protected short m_ArrowEffectActiveIndex;
    protected CPlayerInfo.cEquipSkill	m_EquipInfo;
    public CUnit m_TargetUnit;
        
    #region abstract


    public abstract void HitAfterProcess(Vector3 vHitPoint, float fHitTime, System.Random randomTable);

    public abstract void Update();
    public abstract void Start();

    #endregion abstract

    protected CPlayerSkill()
	{
	}

    public void OnDestroy()
    {
        // Only an effect that is still shown is hidden, so OnDestroy after the last shot or a
        // cancel does nothing.
        if (m_ArrowEffectActiveIndex != 0)
        {
            CVisualManager vManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

            vManager.SetUseVisual(m_ArrowEffectActiveIndex, false);

            m_ArrowEffectActiveIndex = 0;
        }
    }

    public void Init()
    {
    }    

    public virtual void DamageAfterProcess(Vector3 vHitPoint, float fExplosionRate)
    {
		// Skills with more than one arrow already hit their extra targets with missiles from
		// ShootNormalMissile, so they skip this splash.
		if (m_stInfo._S_iArrowCount > 1)
		{
			return;
		}

		CUnitManager unitmanager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

		List<CUnit> subTarget = unitmanager.GetSkillSubTarget(m_OwnerUnit, m_TargetUnit, vHitPoint, m_stInfo);

		if (subTarget == null)
		{
			return;
		}
		
		foreach (CUnit hitUnit in subTarget)
        {
			// The damage argument is 0, and the missile and skill indexes are passed on, with
			// fExplosionRate as a scale.
			unitmanager.DamageProcess(m_OwnerUnit, hitUnit, hitUnit.v3OffsetOrgBoundCenter, 0, false, CCollisionProcess.e_CollisionPart.BODY, 0, 0, m_stInfo._S_iMissile, m_stInfo._S_iIndex, fExplosionRate, 1, 0, false);
        }
    }
     
    public virtual bool Shoot()
    {
        // No shot left, for example before StartEffect or after the last shot: nothing fires and
        // false is returned.
        if (m_iShotCount <= 0)
        {
            return false;
        }

        ShootNormalMissile();

        ShootAfterProcess();
        
        return true;
    }

    #region property

    public List<CManager> m_manager
    {
        set { m_ManagerList = value; }
        get { return m_ManagerList; }
    }

    #endregion property

    public CManager Manager(CManager.EManagerID _eManager)
    {
        if (m_ManagerList == null)
        {
            return null;
        }

        if ((int)_eManager < m_ManagerList.Count)
        {
            return m_ManagerList[(int)_eManager];
        }

        return null;
    }


    public void SetData(CUnit owner, stSkillInfo stInfo, CPlayerInfo.cEquipSkill stEquipInfo)
    {
        m_OwnerUnit = owner;

		m_stSkillInfo = stInfo;

        m_EquipInfo = stEquipInfo;
    }

	public void ShotEffect()
	{
		CVisualManager visualmanager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

		CVisual shotEffectVisual = visualmanager.AddNotUseVisual(m_stInfo._S_sShotEffect, false);
		
		if (shotEffectVisual != null)
		{
			CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

			ParticleSystem particle = (ParticleSystem)shotEffectVisual.cGameObj.GetComponent(typeof(ParticleSystem));

			float fParticleLifsTime = 0;

			shotEffectVisual.cGameObj.transform.position = m_OwnerUnit.Move.m_Position;
			shotEffectVisual.cGameObj.transform.LookAt(m_OwnerUnit.v3PlayersVec);
			
			if (particle != null)
			{
				// Lifetime is startDelay plus duration, for example 0.5 + 1.5 gives 2 seconds. A
				// zero result, or no particle system at all, falls back to 2 seconds.
				fParticleLifsTime = particle.startDelay + particle.duration;
			}
			
			if (fParticleLifsTime == 0)
			{
				fParticleLifsTime = 2;
			}
			
			triggermanager.CreateTrigger(new CTriggerSetUseVisual(Time.time + fParticleLifsTime, 0, shotEffectVisual.IDVisual, false));
		}
	}
    public void StartEffect()
    {
        CVisualManager visualmanager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CVisual startEffectVisual = visualmanager.AddNotUseVisual(m_stInfo._S_sStartEffect, false);

        // Each activation arms exactly one shot.
        m_iShotCount = 1;

		if (startEffectVisual != null)
		{
            visualmanager.Attach(m_OwnerUnit.iModelShaderLayer, startEffectVisual.IDVisual, m_OwnerUnit.Visual.cGameObj.name);

			CTriggerManager triggermanager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

			ParticleSystem particle = (ParticleSystem)startEffectVisual.cGameObj.GetComponent(typeof(ParticleSystem));

			float fParticleLifsTime = 0;

			if (particle != null)
			{
				fParticleLifsTime = particle.startDelay + particle.duration;
			}

			if (fParticleLifsTime == 0)
			{
				fParticleLifsTime = 2;
			}

			triggermanager.CreateTrigger(new CTriggerSetUseVisual(Time.time + fParticleLifsTime, 0, startEffectVisual.IDVisual, false));
		}

        CSoundManager soundmanager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        soundmanager.Play(m_stInfo._S_sStartSound, false);

        startEffectVisual = visualmanager.AddNotUseVisual(m_stInfo._S_sArrowEffect, false);

        if (startEffectVisual != null)
        {
            if (startEffectVisual.cGameObj.GetComponent<Collider>() != null)
            {
                // The arrow effect's collider is turned off while it rides on the "Shot_Effect"
                // point.
                startEffectVisual.cGameObj.GetComponent<Collider>().enabled = false;
            }
            visualmanager.Attach(m_OwnerUnit.iModelShaderLayer, startEffectVisual.IDVisual, "Shot_Effect");

            m_ArrowEffectActiveIndex = startEffectVisual.IDVisual;
        }

        // Only the local account's unit changes the HUD. Skill button 0 is always set to radial
        // fill, and buttons 1 and 2 only when that many skills are equipped.
        if (m_OwnerUnit.lUnitServerIndex == CSingleton<CClient>.Instance.GameUser.AccountID)
        {
            CUIManager uimanager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

            uimanager.evt.EditUISpriteType("ui_btt_skill0_color", UISprite.Type.Filled);
            uimanager.evt.EditUISpriteFillDirection("ui_btt_skill0_color", UISprite.FillDirection.Radial360);
            uimanager.evt.EditUISpriteInvert("ui_btt_skill0_color", false);

            if (m_OwnerUnit.PlayerInfo.m_EquipSkillList.Count > 1)
            {
                uimanager.evt.EditUISpriteType("ui_btt_skill1_color", UISprite.Type.Filled);
                uimanager.evt.EditUISpriteFillDirection("ui_btt_skill1_color", UISprite.FillDirection.Radial360);
                uimanager.evt.EditUISpriteInvert("ui_btt_skill1_color", false);
            }

            if (m_OwnerUnit.PlayerInfo.m_EquipSkillList.Count > 2)
            {
                uimanager.evt.EditUISpriteType("ui_btt_skill2_color", UISprite.Type.Filled);
                uimanager.evt.EditUISpriteFillDirection("ui_btt_skill2_color", UISprite.FillDirection.Radial360);
                uimanager.evt.EditUISpriteInvert("ui_btt_skill2_color", false);
            }
        }
    }
    public void ArrowEffectPosition()
    {
        if (m_ArrowEffectActiveIndex != 0)
        {
            CVisualManager vManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

            vManager.SetLocalPosition(m_ArrowEffectActiveIndex, Vector3.zero);
        }
    }

    protected void ShootNormalMissile()
    {
        CMissileManager missilemanager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

        stMissileInfo stMissile = missilemanager.GetMissileInfo(m_stInfo._S_iMissile);

        // A missile index of 0 means the skill has no missile, so nothing is fired.
        if (stMissile.iIndex == 0)
        {
            return;
        }

        CItem item = m_OwnerUnit.cUser.User_Info.GetItem(m_EquipSkillInfo.m_lItemID);
        if (item == null)
        {
            return;
        }
        // The damage bonus starts from the item's rune stat. For a user, the accessory bonus for
        // the item's own part is added: earring, ring or necklace.
        float fAddDamagerate = item.RuneStat();

        if (m_OwnerUnit.UnitType == CUnit.e_UnitType.user)
        {
            if (item.Info.partType == CItemInfo.e_Part.earring && m_OwnerUnit.PlayerInfo.m_EarringAdd > 0)
            {
                fAddDamagerate += m_OwnerUnit.PlayerInfo.m_EarringAdd;
            }
            if (item.Info.partType == CItemInfo.e_Part.ring && m_OwnerUnit.PlayerInfo.m_RingAdd > 0)
            {
                fAddDamagerate += m_OwnerUnit.PlayerInfo.m_RingAdd;
            }
            if (item.Info.partType == CItemInfo.e_Part.necklace && m_OwnerUnit.PlayerInfo.m_NecklaceAdd > 0)
            {
                fAddDamagerate += m_OwnerUnit.PlayerInfo.m_NecklaceAdd;
            }
        }

        missilemanager.CreateMissile(m_OwnerUnit, m_OwnerUnit.cOtherAttackUnit, m_OwnerUnit.v3PlayersVec, m_stInfo._S_iMissile, 0, stMissile.strLaunchSound, m_stInfo._S_iIndex, fAddDamagerate, Time.time, 1, "arrow01", CUnit.e_UnitType.user, Vector3.zero);
    
		if (m_stInfo._S_iArrowCount > 1 && m_OwnerUnit.cOtherAttackUnit != null)
		{
			CUnitManager unitmanager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			
            List <CUnit> subTarget = unitmanager.GetSkillSubTarget(m_OwnerUnit, m_OwnerUnit.cOtherAttackUnit, m_OwnerUnit.cOtherAttackUnit.Move.m_Position, m_stInfo);

			if (subTarget == null)
			{
				return;
			}
			
			// One arrow went to the main target, so the extra arrows number _S_iArrowCount - 1,
			// capped by the number of sub-targets. Example: 4 arrows and 2 sub-targets fire 2
			// extra missiles, passing 3 and 2 as their fifth argument.
			int iShotNum = m_stInfo._S_iArrowCount - 1;
			
			if (iShotNum > subTarget.Count)
			{
				iShotNum = subTarget.Count; 
			}
			
			for (int i = 0; i < iShotNum; i++)
			{
				missilemanager.CreateMissile(m_OwnerUnit, subTarget[i], subTarget[i].v3OffsetOrgBoundCenter, m_stInfo._S_iMissile, m_stInfo._S_iArrowCount - 1 - i, null, m_stInfo._S_iIndex, fAddDamagerate, Time.time, 1, "arrow01", CUnit.e_UnitType.user, Vector3.zero);
			}
		}
    }

    protected void ShootAfterProcess()
    {
        m_iShotCount--;

        if (m_iShotCount == 0)
        {
            CVisualManager vManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            
            vManager.SetUseVisual(m_ArrowEffectActiveIndex, false);
            
            m_ArrowEffectActiveIndex = 0;
            
            // m_iLeftCount is a byte and is lowered only while positive, so it never wraps below
            // zero.
            if (m_EquipInfo.m_iLeftCount > 0)
            {
                CUIManager cui = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

                m_EquipInfo.m_iLeftCount--;

                cui.UpdateSkillGageUI(m_OwnerUnit);
            }

            // 255 means no equipped skill is in use, so GetUseEquipSkill finds none afterwards.
            m_OwnerUnit.PlayerInfo.m_UseSkillIndex = 255;
        }
    }

    public void CancelProcess()
    {
        // Like ShootAfterProcess but without using a charge or updating the gauge.
        if (m_iShotCount <= 0)
        {
            return;
        }

        m_iShotCount--;

        if (m_iShotCount == 0)
        {
            CVisualManager vManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            vManager.SetUseVisual(m_ArrowEffectActiveIndex, false);
            m_ArrowEffectActiveIndex = 0;
            
            m_OwnerUnit.PlayerInfo.m_UseSkillIndex = 255;
        }
    }

    public CPlayerInfo.cEquipSkill m_EquipSkillInfo
    {
        get { return m_EquipInfo; }
    }

    public stSkillInfo m_stInfo
    {
        get { return m_stSkillInfo; }
    }

    public int m_iShotNum
    {
        get { return m_iShotCount; }
    }
}
