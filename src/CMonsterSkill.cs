/*
 * Shared base for a monster's skill instances. SetData binds the owner unit, skill index, skill
 * data and passive flag, and LIST_MANAGER must be assigned before any code that looks up a manager
 * through Manager. Subclasses supply Start and Update. OnDestroy performs the teardown: it resets
 * motion speed and the weapon's skill index, and queues a cooldown delay skill or child skill. It
 * also ends the passive super armor skills that StartProcessSuperArmor created and removes this
 * skill from the owner's list. StartProcessLinkRange casts the same skill on nearby non-user
 * units, either at once or after a trigger delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//------------------------------------------------------------------------------------
public abstract class CMonsterSkill {

    //--------------------------------------------------
    protected stMonsterSkill    m_stMonsterSkill;
    /// <summary>
    /// Skill index from SetData; CMonsterInfo.GetHaveMonsterSkill(int) matches on it.
    /// </summary>
    protected int               m_nIndex;
    /// <summary>
    /// Indexed by CManager.EManagerID values.
    /// </summary>
    protected List<CManager>    m_lstManager;
    protected CUnit             m_clsSelf;
    /// <summary>
    /// Set by subclasses that block movement; CMonsterInfo.ExistsDontMoveSkill and
    /// ClearDontMoveSkill look for it.
    /// </summary>
    protected bool              m_bDontMove     = false;
    /// <summary>
    /// Only passive skills are ended by the super armor teardown in OnDestroy, and
    /// CMonsterInfo.ClearPassiveMonsterSkill removes only these.
    /// </summary>
    protected bool              m_bIsPassive    = false;

    //--------------------------------------------------
    public int INDEX { get { return m_nIndex; } }
    public stMonsterSkill MONSTERSKILL { get { return m_stMonsterSkill; } }
    public bool DONTMOVE { get { return m_bDontMove; } }
    public bool ISPASSIVE { get { return m_bIsPassive; } }
    public List<CManager> LIST_MANAGER { get { return m_lstManager; } set { m_lstManager = value; } }
    //--------------------------------------------------
    public CManager Manager(CManager.EManagerID _eID) {
        // Null when the list is unset or the ID's value is past its end; a list of three managers
        // serves IDs with values 0 to 2.
        if(null == LIST_MANAGER) {
            return null;
        }
        //--------------------------------------------------
        if((int)_eID < LIST_MANAGER.Count) {
            return (LIST_MANAGER[(int)_eID]);
        }
        return null;
    }
    //--------------------------------------------------
    public abstract void Update();
    public abstract void Start();

    //--------------------------------------------------
    protected CMonsterSkill() {
        return;
    }

    //------------------------------------------------------------------------------------
    public virtual void OnDestroy() {
        //--------------------------------------------------
        // 스킬 정보의 모션 속도 초기화.
        m_clsSelf.MonsterInfo.m_SkillMotionSpeed.Clear();
        // Weapon collision goes back to skill index 0, undoing what the rush skills' EnableWeapon
        // set; the motion speed data written by SetSkillAnimation was cleared just before.
        m_clsSelf.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, 0);
        //--------------------------------------------------
        if(0f != m_stMonsterSkill.bCoolTime) {
            // With a cooldown, a delay skill of that length is added and any child skill is queued
            // by trigger for when the cooldown ends; without one, the child skill is queued for
            // the current time. A child index of 0 means none.
            CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
            CMonsterSkillDelay clsMonsterSkillDelay = clsAI.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.delay, true, true, true) as CMonsterSkillDelay;
            if(null != (clsMonsterSkillDelay))            
                clsMonsterSkillDelay.SetDelay(m_stMonsterSkill.bCoolTime);
            //--------------------------------------------------
            CTriggerManager clsTrigger = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            if(0 != (m_stMonsterSkill.nChildIndex))            
                clsTrigger.CreateTrigger(new CTriggerCreateMonsterSkill(Time.time + m_stMonsterSkill.bCoolTime, 0f, m_clsSelf.iUnitID, m_stMonsterSkill.nChildIndex, true, true));            
        }
        else if(0 != (m_stMonsterSkill.nChildIndex)) {
            CTriggerManager clsTrigger = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            clsTrigger.CreateTrigger(new CTriggerCreateMonsterSkill(Time.time, 0f, m_clsSelf.iUnitID, m_stMonsterSkill.nChildIndex, true, true));            
        }
        //--------------------------------------------------
        switch(m_stMonsterSkill.bAtkSuperArmor) {
            // Mirrors StartProcessSuperArmor: the super armor and immunity skills it added are
            // looked up by type and ended, but only when passive. Their own OnDestroy removes them
            // from the monster's skill list.
            case (int)stMonsterSkill.e_SuperArmor.none:
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmor:
                CMonsterSkill clsSuperArmorSkill = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);                
                if(null != (clsSuperArmorSkill)) {
                    if(true == clsSuperArmorSkill.m_bIsPassive) {
                        clsSuperArmorSkill.OnDestroy();
                    }
                }
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmorAttackImmune:
                CMonsterSkill clsSuperArmorSkill2 = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                if(null != (clsSuperArmorSkill2)) {
                    if(true == clsSuperArmorSkill2.m_bIsPassive) {
                        clsSuperArmorSkill2.OnDestroy();
                    }
                }                
                clsSuperArmorSkill2 = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.optionImmune);
                if(null != (clsSuperArmorSkill2)) {
                    if(true == clsSuperArmorSkill2.m_bIsPassive) {
                        clsSuperArmorSkill2.OnDestroy();
                    }
                }
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmorStunImmune:
                CMonsterSkill clsSuperArmorSkill3 = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                if(null != (clsSuperArmorSkill3)) {
                    if(true == clsSuperArmorSkill3.m_bIsPassive) {
                        clsSuperArmorSkill3.OnDestroy();
                    }
                }                
                clsSuperArmorSkill3 = m_clsSelf.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.stunOptionImmune);              
                if(null != (clsSuperArmorSkill3)) {
                    if(true == clsSuperArmorSkill3.m_bIsPassive) {
                        clsSuperArmorSkill3.OnDestroy();
                    }
                }
                break;
        }
        //--------------------------------------------------
        m_clsSelf.MonsterInfo.m_lstMonsterSkill.Remove(this);
    }

    //------------------------------------------------------------------------------------
    public void Init() {
        return;
    }

    //--------------------------------------------------
    public void SetSkillAnimation() {
		// Does nothing for a null or empty animation name.
		if(null != m_stMonsterSkill.strAniName && m_stMonsterSkill.strAniName != string.Empty) {
			CVisualControl clsVisual = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
			CAnimatorController.e_State animType = clsVisual.GetAnimAtString(m_stMonsterSkill.strAniName);
			m_clsSelf.SetAnimState(animType, true, false);


            CMonsterInfo info = m_clsSelf.MonsterInfo;

            // The last character of the animation name picks the sub-state, counted from zero: a
            // name ending in 3 gives 2. float.Parse throws if that character is not a number.
            float fIndex = (float.Parse(m_stMonsterSkill.strAniName.Substring(m_stMonsterSkill.strAniName.Length - 1, 1)) - 1.0f);
            m_clsSelf.SetAnimSubState(fIndex);

            #region 스킬 모션 처리.
            // 모션 체인지 처리.
            if (m_stMonsterSkill.fAniSpeed != 0)
            {
                // Recorded only when fAniSpeed is nonzero: the state, the sub-state index in
                // mAniSpeed and fAniSpeed as mPlayAniTime. OnDestroy clears it.
                info.m_SkillMotionSpeed.mSkillAni = true;
                info.m_SkillMotionSpeed.mAniEnum = animType;
                info.m_SkillMotionSpeed.mAniSpeed = fIndex;
                info.m_SkillMotionSpeed.mPlayAniTime = m_stMonsterSkill.fAniSpeed;
            }
            #endregion
        }
	}

    //------------------------------------------------------------------------------------
    public void SetData(CUnit _clsSelf, int _nIndex, stMonsterSkill _stMonsterSkill, bool _bIsPassive) {
        // OnDestroy and most subclass methods read the owner unit and skill data set here.
        m_clsSelf = _clsSelf;
        m_nIndex = _nIndex;
        m_stMonsterSkill = _stMonsterSkill;
        m_bIsPassive = _bIsPassive;
    }

    //--------------------------------------------------------------------------------
    public void StartProcessSuperArmor() {
        // Adds super armor alone, or super armor with attack-option or stun-option immunity,
        // according to bAtkSuperArmor; OnDestroy ends the same set.
        switch (m_stMonsterSkill.bAtkSuperArmor) {
            case (int)stMonsterSkill.e_SuperArmor.none:
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmor:
                CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
                clsAI.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.superArmor, true, true, true);
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmorAttackImmune:
                CAIManager clsAI2 = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
                clsAI2.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.superArmor, true, true, true);
                clsAI2.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.optionImmune, true, true, true);
                break;
            case (int)stMonsterSkill.e_SuperArmor.superArmorStunImmune:
                CAIManager clsAI3 = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
                clsAI3.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.superArmor, true, true, true);
                clsAI3.CreateMonsterSkill(m_clsSelf, stMonsterSkill.e_Type.stunOptionImmune, true, true, true);
                break;
        }
        return;
    }

    //--------------------------------------------------------------------------------
    public void StartProcessLinkRange() {
        #region 링크 처리.
        // fLinkRange is a diameter, so only units within half of it, measured in 2D, are linked.
        // Players, this unit itself, dead or deleted units, and units that have the linkImmune
        // skill are skipped.
        if (0 != m_stMonsterSkill.fLinkRange)
        {
            // All three managers are fetched once; clsAI and clsTrigger are used only for units
            // that pass the filters and range check.
            CAIManager clsAI = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;                   // 인공지능 매니저.
            CUnitManager clsUnitMgr = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;        // 유닛 매니저.
            CTriggerManager clsTrigger = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;// 트리거 매니저.
            CUnit clsTemp = null;
            // 유닛.
            for (int i = 0; i < clsUnitMgr.UserList.Count; i++)
            {
                clsTemp = clsUnitMgr.UserList[i];
                if (null == clsTemp) continue;
                if (null == clsTemp.UnitInfo) continue;               // 오브젝트 체크.
                if (clsTemp.Visual == null) continue;       // 제거 체크.
                if (clsTemp.UnitInfo.m_bDie) continue;           // 사망 체크.
                if (clsTemp.UnitType == CUnit.e_UnitType.user) continue; // 유닛 종류 체크.
                if (clsTemp.iUnitID == m_clsSelf.iUnitID) continue;               // 몬스터 체크.
                // Non-user units reaching here are read as monsters through MonsterInfo.
                CMonsterSkill skill = clsTemp.MonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.linkImmune);// 링크 체크.
                if (null != (skill)) continue;
                // Example: fLinkRange 10 links units whose 2D distance from this monster is 5 or
                // less.
                if (CDefine.GetDistance2D(m_clsSelf.Move.m_Position, clsTemp.Move.m_Position) <= (m_stMonsterSkill.fLinkRange / 2f))
                {
                    // With a link delay, the linked unit is idled now and the same skill index is
                    // created for it by trigger after the delay; otherwise it is created
                    // immediately.
                    if (0 != m_stMonsterSkill.fLinkDelay)
                    {
                        clsTemp.Idle(true);
                        clsTrigger.CreateTrigger(new CTriggerCreateMonsterSkill(Time.time + m_stMonsterSkill.fLinkDelay,
                        0f, clsTemp.iUnitID, m_stMonsterSkill.nSkillIndex, true, false));
                    }
                    else
                    {
                        clsAI.CreateMonsterSkill(clsTemp, m_stMonsterSkill.nSkillIndex, true, false, true);
                    }
                }
            }
        }
        #endregion
        return;
    }
}
