/*
 * Drives per-frame monster behaviour and player skill casting. It builds skill objects from
 * card-table data through a type switch, ticks them, runs each monster's scripted path actions and
 * waypoint movement, picks attack targets and fires missile volleys. State is shared through each
 * unit's MonsterInfo: the m_MoveAI route with its m_iCurrentPathLoopCount index,
 * fMonsterStateTimer, m_eDoPathActionSkill, m_eSearchRangeType and m_nAttackTargetID.
 * CreateMonsterPassiveSkill must run first, because it sizes the cooldown lists that
 * UpdateSkillCoolTime indexes against the skill set. UpdatePathAction keeps fMonsterStateTimer
 * nonzero while a timed action runs, and UpdatePath moves to the next waypoint only after that
 * timer is back at zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit logic sits in the public per-unit methods rather than in Update, whose state switch has
/// only empty cases. Sibling managers are reached through Manager(id) lookups each time they are
/// needed.
/// </summary>
public class CAIManager : CManager
{
	public CAIManager(CManager.EManagerID _e, float _f) : base(_e, _f)
	{

	}

	// 해제
	public override void OnDestroy()
	{
	}

	// 초기화
	public override void Init()
	{
	}

	/// <summary>
	/// Nothing is read here; the method only reports completion through AddManagerLoadComplete on
	/// the game-main manager.
	/// </summary>
	public override void LoadFromFile()
	{
		CGameMain GM = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
		GM.AddManagerLoadComplete();
	}

	public override void Update()
	{
		// Event handling runs only once the delayed state has caught up with the current state.
		if(CSingleton<CState>.Instance.delayedState == CSingleton<CState>.Instance.curState)
		{
			UpdateEventState();
		}
	}

	// ---------------------------------------------------
	// EVENT
	// ---------------------------------------------------
	private void UpdateEventState()
	{
		switch (CSingleton<CState>.Instance.curState)
		{
			case CState.E_EVENT_STATES.ESTATE_INIT:
				break;
			case CState.E_EVENT_STATES.ESTATE_INTRO:
				break;
			case CState.E_EVENT_STATES.ESTATE_PLAYING:
				break;
			case CState.E_EVENT_STATES.ESTATE_RESULT:
				break;
			case CState.E_EVENT_STATES.ESTATE_END_GAME:
				break;
		}
	}

	// 몬스터 패시브 스킬
	public void CreateMonsterPassiveSkill(CUnit _unit)
	{
        // Existing passive skills are cleared first, so a repeat call rebuilds the set instead of
        // stacking copies.
        _unit.MonsterInfo.ClearPassiveMonsterSkill();

        // 타이머 시간 초기화
        _unit.MonsterInfo.m_lstMonsterSkillTime.Clear();
        _unit.MonsterInfo.m_lstMonsterSkillEnable.Clear();

        // depend_other_skill_card 용
        for (byte i = 0; i < 3; i++)
        {
            // The loop resets exactly three slots, so both arrays must hold at least three
            // entries.
            _unit.MonsterInfo.m_bSkillActions[i] = false;
            _unit.MonsterInfo.m_nSkillActionCounters[i] = 0;
        }

        CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        // The skill set is keyed by the unit's table index and its current skill page, the same
        // lookup UpdateSkillCoolTime repeats each frame.
        stMonsterSkillSet _stMonsterSkillSet = cCardControl.GetMonsterSkillSet(_unit.ExcelInfo.nIndex, _unit.MonsterInfo.nPageSkill);

        if (_stMonsterSkillSet.listActiveSkill != null)
        {
            //  일반 스킬 타이머
            for (int i = 0; i < _stMonsterSkillSet.listActiveSkill.Count; i++)
            {
                // One timer per active-skill group, each starting at zero; UpdateSkillCoolTime
                // pairs timer i with listActiveSkill[i], so both lists must stay the same length.
                _unit.MonsterInfo.m_lstMonsterSkillTime.Add(0.0f);
            }
        }
        
        if(_stMonsterSkillSet.listPassiveSkill != null)
        {
			// 패시브 스킬은 생성시 바로 생성한다.
            for (int i = 0; i < _stMonsterSkillSet.listPassiveSkill.Count; i++)
            {
                // Passives are created unactivated, with the link-range start and the motion-stop
                // check both on.
                CreateMonsterSkill(_unit, _stMonsterSkillSet.listPassiveSkill[i], false, true, true);
            }

        }

        if (_stMonsterSkillSet.listHPSkill != null)
        {
            //  반드시 사용 공격 스킬 타이머
            for (int i = 0; i < _stMonsterSkillSet.listHPSkill.Count; i++)
            {
                // One used flag per HP-threshold skill, all false. UpdateSkillCoolTime sets each
                // one true when it fires, so each HP skill fires at most once until this method
                // runs again.
                _unit.MonsterInfo.m_lstMonsterSkillEnable.Add(false);
            }
        }
   
        // 처음 시작 특수 스킬 처리
        if(_unit.MonsterInfo.m_MoveAI.Count > 0)
        {
            // A skill action at the very first route entry is created here at spawn, but only for
            // units that have no monster animator.
            if (_unit.MonsterInfo.m_MoveAI[0].eActionType == stMapRegen.e_PathAction.skill)
            {
                if (_unit.GetAnimatorMonster() == null)
                {
                    CreateMonsterSkill(_unit, _unit.MonsterInfo.m_MoveAI[0].iMonsterSkillIndex, true, true, true);
                }
            }
        }
	}

    // 몬스터 스킬 생성
    public CMonsterSkill CreateMonsterSkill(CUnit _unit, stMonsterSkill.e_Type _e_Type, bool _bActivation = true, bool _bSkillStart = true, bool _bLinkCheck = true)
    {
        CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkill skill = cCardControl.GetMonsterSkill(_e_Type);
        // Resolves the enum type to a table row and forwards its nSkillIndex; a missing row yields
        // index 0, which the index overload rejects with null.
        return CreateMonsterSkill(_unit, skill.nSkillIndex, _bActivation, _bSkillStart, _bLinkCheck);
        
    }

    // 몬스터 스킬 생성
    public CMonsterSkill CreateMonsterSkill(CUnit _unit, int _nIndex, bool _bActivation = true, bool _bSkillStart = true, bool _bLinkCheck = true)
    {
        // Returns null for a null unit, missing UnitInfo, a dead unit, a motion-stopped unit when
        // _bLinkCheck is set, a skill index the unit already holds, a missing table row, or a type
        // with no class.
        if (_unit == null)
            return null;

        if (_unit.UnitInfo == null)
            return null;

        // 죽었다면
		if (_unit.UnitInfo.m_bDie)
            return null;

        // 스킬쓸수없는 상태인가
        if (_bLinkCheck && _unit.UnitInfo.m_bMotionStop)
            return null;

        // This guard stops repeated calls, such as the per-frame path-skill branch, from stacking
        // a second copy of the same skill index.
        CMonsterSkill CheckSkill = _unit.MonsterInfo.GetHaveMonsterSkill(_nIndex);
        if (CheckSkill != null)
            return null;

        CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkill _stMonsterSkill = cCardControl.GetMonsterSkill(_nIndex);

        // An nSkillIndex of 0 marks a lookup miss in the card table.
        if (_stMonsterSkill.nSkillIndex == 0)
            return null;

        CMonsterSkill _MonsterSkill = null;

        // Maps the table type to a concrete skill class. The type none, and any type not listed,
        // leaves _MonsterSkill null, so nothing is added and null is returned.
        switch (_stMonsterSkill.eType)
        {
            case stMonsterSkill.e_Type.none: break;
            case stMonsterSkill.e_Type.walkRunChange: _MonsterSkill = new CMonsterSkillWalkRunChange(); break;
            case stMonsterSkill.e_Type.walkRunChangeRandom: _MonsterSkill = new CMonsterSkillWalkRunChangeRandom(); break;
            case stMonsterSkill.e_Type.rushAttack: _MonsterSkill = new CMonsterSkillRushAttack(); break;
            case stMonsterSkill.e_Type.waveInvoke: _MonsterSkill = new CMonsterSkillWaveInvoke(); break;
            case stMonsterSkill.e_Type.rushEndDisappear: _MonsterSkill = new CMonsterSkillRushEndDisappear(); break;
            case stMonsterSkill.e_Type.rushAttackEndDisappear: _MonsterSkill = new CMonsterSkillRushAttackEndDisappear(); break;
            case stMonsterSkill.e_Type.throwStone: _MonsterSkill = new CMonsterSkillThrowStone(); break;
            case stMonsterSkill.e_Type.waveStop: _MonsterSkill = new CMonsterSkillWaveStop(); break;
            case stMonsterSkill.e_Type.move: _MonsterSkill = new CMonsterSkillMove(); break;
            case stMonsterSkill.e_Type.rushReturn: _MonsterSkill = new CMonsterSkillRushReturn(); break;
            case stMonsterSkill.e_Type.swim: _MonsterSkill = new CMonsterSkillSwim(); break;
            case stMonsterSkill.e_Type.jump: _MonsterSkill = new CMonsterSkillJump(); break;
            case stMonsterSkill.e_Type.teleport: _MonsterSkill = new CMonsterSkillTeleport(); break;
            case stMonsterSkill.e_Type.stunFall: _MonsterSkill = new CMonsterSkillStunFall(); break;
            case stMonsterSkill.e_Type.defence: _MonsterSkill = new CMonsterSkillDefence(); break;
			case stMonsterSkill.e_Type.superArmor: _MonsterSkill = new CMonsterSkillSuperArmor(); break;
            case stMonsterSkill.e_Type.run: _MonsterSkill = new CMonsterSkillRun(); break;
            case stMonsterSkill.e_Type.walk: _MonsterSkill = new CMonsterSkillWalk(); break;
            case stMonsterSkill.e_Type.normalAttackImmune: _MonsterSkill = new CMonsterSkillNormalAttackImmune(); break;
            case stMonsterSkill.e_Type.attackEscapeAndDisappear: _MonsterSkill = new CMonsterSkillAttackEscapeAndDisappear(); break;
            case stMonsterSkill.e_Type.superArmorWeekPoint: _MonsterSkill = new CMonsterSkillSuperArmorWeekPoint(); break;
            case stMonsterSkill.e_Type.selfDestruct: _MonsterSkill = new CMonsterSkillSelfDestruct(); break;
			case stMonsterSkill.e_Type.explosion: _MonsterSkill = new CMonsterSkillExplosion(); break;
			case stMonsterSkill.e_Type.attackPlayer: _MonsterSkill = new CMonsterSkillAttackPlayer(); break;
			case stMonsterSkill.e_Type.attackObject: _MonsterSkill = new CMonsterSkillAttackObject(); break;
			case stMonsterSkill.e_Type.attackAnything: _MonsterSkill = new CMonsterSkillAttackAnything(); break;
			case stMonsterSkill.e_Type.groggy: _MonsterSkill = new CMonsterSkillGroggy(); break;
			case stMonsterSkill.e_Type.escapeAndDisappear: _MonsterSkill = new CMonsterSkillEscapeAndDisappear(); break;
			case stMonsterSkill.e_Type.Disappear: _MonsterSkill = new CMonsterSkillDisappear(); break;
			case stMonsterSkill.e_Type.Escape: _MonsterSkill = new CMonsterSkillEscape(); break;
			case stMonsterSkill.e_Type.questTarget: _MonsterSkill = new CMonsterSkillQuestTarget(); break;
			case stMonsterSkill.e_Type.damagePercentImmune: _MonsterSkill = new CMonsterSkillDamagePercentImmune(); break;
			case stMonsterSkill.e_Type.linkImmune: _MonsterSkill = new CMonsterSkillLinkImmune(); break;
			case stMonsterSkill.e_Type.knuckbackImmune: _MonsterSkill = new CMonsterSkillKnuckbackImmune(); break;
			case stMonsterSkill.e_Type.optionImmune: _MonsterSkill = new CMonsterSkillOptionImmune(); break;
			case stMonsterSkill.e_Type.stunOptionImmune: _MonsterSkill = new CMonsterSkillStunOptionImmune(); break;
			case stMonsterSkill.e_Type.unbeatableOn: _MonsterSkill = new CMonsterSkillUnbeatAbleON(); break;
			case stMonsterSkill.e_Type.unbeatableOff: _MonsterSkill = new CMonsterSkillUnbeatAbleOFF(); break;
			case stMonsterSkill.e_Type.onlyWeakpointDamageOn: _MonsterSkill = new CMonsterSkillOnlyWeakPointDamageON(); break;
			case stMonsterSkill.e_Type.onlyWeakpointDamageOff: _MonsterSkill = new CMonsterSkillOnlyWeakPointDamageFF(); break;
			case stMonsterSkill.e_Type.rushAction: _MonsterSkill = new CMonsterSkillRushAction(); break;
			case stMonsterSkill.e_Type.nextChange: _MonsterSkill = new CMonsterSkillNextPage(); break;
			case stMonsterSkill.e_Type.delay: _MonsterSkill = new CMonsterSkillDelay(); break;
        }

        if (_MonsterSkill != null)
        {
            // SetData runs before the skill is listed or started, so the later start steps see the
            // unit, index, table row and activation flag.
            _MonsterSkill.SetData(_unit, _nIndex, _stMonsterSkill, _bActivation);
            _MonsterSkill.LIST_MANAGER = this.ManagerList;

            // Listing the skill before the start steps lets UpdateSkill tick it on later frames.
            _unit.MonsterInfo.m_lstMonsterSkill.Add(_MonsterSkill);

            // 슈퍼아머 FSM EventAttack() 보다 높은 Update이다. 밑으로 옮길시 스킬이 2번 생성
            _MonsterSkill.StartProcessSuperArmor();
            
            // 스킬 범위 안에 몬스터가 만들어졌으면 호출 한번..
            if (_bSkillStart)
            {
                // Skipped when _bSkillStart is false; every call in this class leaves it true.
                _MonsterSkill.StartProcessLinkRange();
            }

            // 생성된 즉시 바로 실행
            _MonsterSkill.Start();

            // Every caller in this class ignores the returned skill.
            return _MonsterSkill;
        }

        return null;
    }

    // 유저 스킬 생성
    public void CreatePlayerSkill(CUnit _unit, byte _n_slot)
    {
        // 아이템 슬롯
        _unit.PlayerInfo.m_UseSkillIndex = _n_slot;

        // m_UseSkillIndex is written just above, before this lookup and before GetHavePlayerSkill
        // below reads it.
        CPlayerInfo.cEquipSkill cES = _unit.PlayerInfo.GetUseEquipSkill();
        if (cES == null)
            return;

		// 스킬 정보 가져오기
		CSkillControl cSC = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo cI = cSC.GetSkillInfo(cES.m_iSkillID);
        // A row index of 0 means the equipped skill ID has no skill info, so no skill is cast.
        if (cI._S_iIndex == 0)
            return;

        // An existing skill object for this slot is reused. A new one is made only for the down,
        // slow and dot types; any other type leaves it null and nothing happens.
        CPlayerSkill _playerSkill = _unit.PlayerInfo.GetHavePlayerSkill(_unit.PlayerInfo.m_UseSkillIndex);

        if (_playerSkill == null)
        {
            switch (cI._S_eSkillType)
            {
                case stSkillInfo.e_SkillType.down:
                    _playerSkill = new CPlayerSkillDOWN();
                    break;

                case stSkillInfo.e_SkillType.slow:
                    _playerSkill = new CPlayerSkillSLOW();
                    break;

                case stSkillInfo.e_SkillType.dot:
                    _playerSkill = new CPlayerSkillDOT();
                    break;
            }
        }

        if (_playerSkill != null)
        {
            // Reused and new skills both get SetData, the manager list and AddSkill again, so each
            // cast re-initializes the object from the current equip data.
            _playerSkill.SetData(_unit, cI, cES);
            _playerSkill.m_manager = this.ManagerList;

            // The user animator's aim percent is set to 1.0 before the effect and skill start.
            _unit.GetAnimatorUser().SetAimPercent(1.0f);
            _unit.PlayerInfo.AddSkill(_playerSkill);

            _playerSkill.StartEffect();
            _playerSkill.Start();

			//------------------------------------------------
            // 적 스킬이 생성
            //------------------------------------------------
            if (_unit.lUnitServerIndex == CSingleton<CClient>.Instance.GameMode.m_lTargetUserID)
            {
                CUIManager uim = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The UI key is built from slot number and skill ID; slot 2 with skill 105 gives
                // "skill_bar_fill2_105".
                uim.evt.SetColor("skill_bar_fill" + _playerSkill.m_EquipSkillInfo.m_iSlotNum + "_" + _playerSkill.m_EquipSkillInfo.m_iSkillID, Color.red);
            }

        }

    }

    // 유저 스킬 업데이트
    // 스킬 게이지 움직임도 이것에서..
    public void UpdatePlayerSkill(CUnit _unit)
    {
        // Same guards as the monster updates: null unit, missing UnitInfo, dead, or motion-stopped
        // skips all player skills this frame.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

		// 죽었다면
		if (_unit.UnitInfo.m_bDie)
            return;

        // 스턴상태
        if (_unit.UnitInfo.m_bMotionStop)
            return;

        CPlayerSkill cSkill = null;
        for (int i = 0; i < _unit.PlayerInfo.m_listPlayerSkill.Count; i++)
        {
            cSkill = _unit.PlayerInfo.m_listPlayerSkill[i];
            // Null entries are skipped. Each live skill repositions its arrow effect before its
            // own Update.
            if (cSkill == null)
                continue;

            // 화살트레일
            cSkill.ArrowEffectPosition();
            cSkill.Update();
        }
    }

    // 몬스터 스킬 업데이트
    public void UpdateSkill(CUnit _unit)
    {
        // Ticks every non-null monster skill.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

        // 스턴상태
        if (_unit.UnitInfo.m_bMotionStop)
            return;

		// 이동 불가능하다면.
		if(_unit.UnitInfo.m_bMotionStop)
			return;

        for (int i = 0; i < _unit.MonsterInfo.m_lstMonsterSkill.Count; i++)
        {
            // 죽지 않았다면
            if (_unit.UnitInfo.m_bDie == false)
            {
                // The death check sits inside the loop, so if one skill's Update kills the unit,
                // the remaining skills are skipped this frame.
                if (_unit.MonsterInfo.m_lstMonsterSkill[i] != null)
                {
                    _unit.MonsterInfo.m_lstMonsterSkill[i].Update();
                }
            }
        }
    }

    // 몬스터 스킬 타이머 처리
    public void UpdateSkillCoolTime(CUnit _unit)
    {
        // Early exits: dead, motion-stopped, holding a no-move skill, or in a stop path action
        // whose timer is running. In all of these, cooldowns neither advance nor fire.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

		// 죽었다면
		if (_unit.UnitInfo.m_bDie)
            return;

        // 스턴상태
        if (_unit.UnitInfo.m_bMotionStop)
            return;

		// 이동 불가능하다면.
		if(_unit.UnitInfo.m_bMotionStop)
			return;

		if (_unit.MonsterInfo.ExistsDontMoveSkill())
			return;

		// 정지 행동 중이라면 스킬을 시전하지 않는다.
		if(_unit.MonsterInfo.m_iCurrentPathLoopCount < _unit.MonsterInfo.m_MoveAI.Count)
		{
			stMapRegen cPathAction = _unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount];
			if(cPathAction.eActionType == stMapRegen.e_PathAction.stop && _unit.MonsterInfo.fMonsterStateTimer != 0.0f)
				return;
		}

		// 카드
        CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        // Re-fetched each call, so a change of nSkillPage takes effect on the next frame.
        stMonsterSkillSet _stMonsterSkillSet = cCardControl.GetMonsterSkillSet(_unit.ExcelInfo.nIndex, _unit.MonsterInfo.nPageSkill);

		// AIManager
        CAIManager cAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

		// 조건 스킬 체크
		bool isCheckSkillUseType = false;
		
        //  일반 스킬 타이머
        for (int i = 0; i < _unit.MonsterInfo.m_lstMonsterSkillTime.Count; i++)
        {
			// 조건 스킬 중 사용하지 않을 스킬만 검사
			for(int j=0;j<_stMonsterSkillSet.listActiveSkill[i].listActiveSkill.Count;j++)
			{
				// If the unit currently holds any candidate skill from any active group, every
				// cooldown timer is frozen. For groups {101,102} and {201}, holding 201 stops all
				// timers until 201 leaves the unit's skill list.
				if(_unit.MonsterInfo.GetHaveMonsterSkill( _stMonsterSkillSet.listActiveSkill[i].listActiveSkill[j] ) != null)
				{
					isCheckSkillUseType = true;
					break;
				}
			}
		}

		// 조건 스킬 생성일 경우 타이머 작동하지 않음.
		if(isCheckSkillUseType == false)
		{
			for (int i = 0; i < _unit.MonsterInfo.m_lstMonsterSkillTime.Count; i++)
			{
                // Each timer gains deltaTime per call. With fCycle 3.0 and a 0.016 s frame, it
                // passes the threshold after 188 frames (3.008 > 3.0).
                _unit.MonsterInfo.m_lstMonsterSkillTime[i] += Time.deltaTime;
                if (_stMonsterSkillSet.listActiveSkill[i].fCycle < _unit.MonsterInfo.m_lstMonsterSkillTime[i])
				{
					// The timer restarts at zero before creation, so a failed CreateMonsterSkill
					// still waits a full cycle before the next try.
					_unit.MonsterInfo.m_lstMonsterSkillTime[i] = 0.0f;

					// nSelectSkill is used directly as an index into the group's candidate list.
					int nSelectSkill = CSingleton<CRandomTable>.Instance.GetRandom(0, 0, _stMonsterSkillSet.listActiveSkill[i].listActiveSkill.Count);
					cAIManager.CreateMonsterSkill(_unit, _stMonsterSkillSet.listActiveSkill[i].listActiveSkill[nSelectSkill]);
					// At most one skill fires per call; timers after this one in the list do not
					// advance on the frame an earlier one fires.
					return;
				}
			}
		}

        //  반드시 사용 공격 스킬 타이머
        for (int i = 0; i < _unit.MonsterInfo.m_lstMonsterSkillEnable.Count; i++)
        {
            // 사용이 아직 안됬다면
            if (_unit.MonsterInfo.m_lstMonsterSkillEnable[i] == false)
            {
                //현재 체력 확율
                if (CDefine.CalPercent(_unit.UnitInfo.MaxHP, _unit.UnitInfo.CUR_HP) * 100.0f <= _stMonsterSkillSet.listHPSkill[i].hp)
                {
					// The flag is set before creation, so a threshold skill that
					// CreateMonsterSkill rejects is never retried.
					_unit.MonsterInfo.m_lstMonsterSkillEnable[i] = true;
					int nSkillindex = _stMonsterSkillSet.listHPSkill[i].nIndex;

					// The HP threshold is compared against CalPercent of max and current HP scaled
					// by 100; the skill is created activated, with link start and link check on.
					cAIManager.CreateMonsterSkill(_unit, nSkillindex, true, true);
					return;
                }
            }
        }
    }
    // 경로이동이 멈출시 다시 타겟 방향으로 처리한다.
    private void ResetDestination(CUnit _unit)
    {
        // Does nothing without a unit, an agent controller, or an enabled agent.
        if (_unit == null || _unit.NavMeshAgentController == null || _unit.NavMeshAgentEnable() == false)
            return;

        // A unit with a movement mode whose agent still has a path is left alone.
        if (_unit.MonsterInfo.m_eMoveAI != stMapRegen.e_MoveAI.none && _unit.NavMeshAgentController.hasPath)
        {
            return;
        }

        // A zero destination is treated as no route, so nothing is re-issued.
        Vector3 vec = _unit.GetDestination();
        // 경로 없음
        if (vec == Vector3.zero)
        {
            return;
        }
        // The agent's destination is first written as zero, then SetDestination is called with the
        // saved point, so the same target is issued again; idle or walk is then chosen by
        // DoneMoveState.
        _unit.NavMeshAgentController.destination = Vector3.zero;
        _unit.SetDestination(vec);

        // 몬스터 패턴 확인
        if(DoneMoveState(_unit))
            _unit.Idle();
        else
            _unit.Walk();
    }

    // 경로 스킬 진행중인지 확인
	private bool IsDoingSkill(CUnit _unit)
	{
		// Non-monsters and units without MonsterInfo are never mid-skill.
		if(_unit == null || _unit.UnitType != CUnit.e_UnitType.monster || _unit.MonsterInfo == null)
			return false;

		// The current route entry is indexed without a bounds check; both callers compare
		// m_iCurrentPathLoopCount with m_MoveAI.Count first.
		if(_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].eActionType != stMapRegen.e_PathAction.skill)
			return false;

		return _unit.MonsterInfo.m_eDoPathActionSkill == CMonsterInfo.e_DoPathActionSkill.doing;
	}

	// 몬스터 패턴
	public void UpdatePathAction(CUnit _unit)
	{
        // Skips dead, stopped or chasing units (m_eSearchRangeType complete is set by
        // GoTargetUser), units holding a no-move skill, and finished routes.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

        if (_unit.UnitInfo.m_bDie)
            return;

        if (_unit.UnitInfo.m_bMotionStop)
            return;

        // 행동이 중지 시.
        if (_unit.MonsterInfo.m_eSearchRangeType == CMonsterInfo.e_SearchRangeType.complete)
            return;

		// 이동 불가능하다면.
		if(_unit.UnitInfo.m_bMotionStop)
			return;

		if (_unit.MonsterInfo.ExistsDontMoveSkill())
			return;

		if(_unit.MonsterInfo.m_MoveAI.Count <= _unit.MonsterInfo.m_iCurrentPathLoopCount)
			return;

		// All listed movement modes share one branch: until the unit arrives at the current point,
		// and unless a path skill is running, the route is re-issued and no action runs this
		// frame.
		switch(_unit.MonsterInfo.m_eMoveAI)
		{
			case stMapRegen.e_MoveAI.none:
			case stMapRegen.e_MoveAI.moveDown:

			case stMapRegen.e_MoveAI.path:
			case stMapRegen.e_MoveAI.patrol:
			case stMapRegen.e_MoveAI.roaming:
			case stMapRegen.e_MoveAI.reTarget:

				if(IsDoingSkill(_unit) == false && ArrivalDestination(_unit) == false)
				{
					ResetDestination(_unit);
					return;
				}
				break;
		}

        // Runs the action attached to the current route entry; a nonzero fMonsterStateTimer holds
        // UpdatePath on this entry.
        switch (_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].eActionType)
        {
            case stMapRegen.e_PathAction.none:
				// No action: the timer stays zero, so the idle-or-walk choice at the end applies.
				_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
                break;

            case stMapRegen.e_PathAction.stop:
				// Stop: the unit idles while the timer climbs, and the timer is cleared once it
				// exceeds fActionTime. With fActionTime 2.0 and 0.02 s frames, the reset comes on
				// the 102nd call.
				if (_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].fActionTime < _unit.MonsterInfo.fMonsterStateTimer)
				{
					_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				}
				else
				{
					_unit.MonsterInfo.fMonsterStateTimer += Time.deltaTime;
					_unit.Idle();
				}
                break;

            // 일반 공격이지만 적당히 가까이 갈때 공격만 해주시면 됩니다.
            case stMapRegen.e_PathAction.attack:
				if (_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].fActionTime < _unit.MonsterInfo.fMonsterStateTimer)
				{
					_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				}
				else
				{
					// On the first frame of the action, m_fActionTime is preset to fAtkSpeed, so
					// TryAttack's cooldown test passes at once.
					if (_unit.MonsterInfo.fMonsterStateTimer == 0.0f)
					{
						_unit.MonsterInfo.m_fActionTime = _unit.ExcelInfo.fAtkSpeed;
					}

					// Attack clears m_fActionTime, so later attacks within the same action wait
					// for the cooldown again.
					if (TryAttack(_unit))
					{
						Attack(_unit);
					}
					else
					{
						_unit.Idle();
					}
					_unit.MonsterInfo.fMonsterStateTimer += Time.deltaTime;
				}
                break;

            case stMapRegen.e_PathAction.remove:
                CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // Removal is handed to the trigger manager with the current time and this unit's
                // ID.
                cTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0.0f, _unit.iUnitID));
                break;

			case stMapRegen.e_PathAction.skill:
				if (_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].fActionTime < _unit.MonsterInfo.fMonsterStateTimer)
				{
					_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				}
				else
				{
					// The skill is created only once per entry; m_eDoPathActionSkill goes back to
					// idle when UpdatePath moves on or a new route is loaded.
					if (_unit.MonsterInfo.m_eDoPathActionSkill != CMonsterInfo.e_DoPathActionSkill.doing)
					{
						CreateMonsterSkill(_unit, _unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].iMonsterSkillIndex);
						_unit.MonsterInfo.m_eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.doing;
					}
					else
					{
						_unit.Idle();
					}

					_unit.MonsterInfo.fMonsterStateTimer += Time.deltaTime;
				}
				break;

			// 옵션 변경하는 녀석은 리셋 시간 필요없습니다.
			case stMapRegen.e_PathAction.moveAIChange:
				_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				// Switches the movement mode to the entry's eTraceAI; UpdatePath uses the new mode
				// on its next pass.
				_unit.MonsterInfo.m_eMoveAI = _unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].eTraceAI;
				break;

			// 지정한 위치로 이동
			case stMapRegen.e_PathAction.moveRegenPoint:
				_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				// Loads the named route and starts walking it; the _bMove flag is passed as true.
				PathActionMoveRegenPoint(_unit, _unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].sReRegenIndex, true);
				break;

			case stMapRegen.e_PathAction.etc:
				_unit.MonsterInfo.fMonsterStateTimer = 0.0f;
				break;
		}

        // With no timed action running, the unit idles once its route is done and walks otherwise.
        if (_unit.MonsterInfo.fMonsterStateTimer == 0.0f)
        {

            // 몬스터 패턴 확인
            if (DoneMoveState(_unit))
                _unit.Idle();
            else
                _unit.Walk();
        }
    }

	// 지정한 리젠 포인트 경로로 변경
	public void PathActionMoveRegenPoint(CUnit _unit, string name, bool _bMove)
	{
		// Resets all route progress: timer, index, path-skill state and the route-end flag.
		if (_unit == null)
			return;

		_unit.MonsterInfo.fMonsterStateTimer = 0.0f;

		// 맵매니저에서 MapRegenPoint 가져오기
		CMapManager cMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		// The route comes from the map manager by name and replaces the unit's move list.
		List<stMapRegen> arrRegen = cMapManager.GetlstMapRegen(name);

		// 진행중인것들은 없는걸로 한다.
		_unit.MonsterInfo.SetMoveAI(arrRegen);
		_unit.MonsterInfo.m_iCurrentPathLoopCount = 0;
		_unit.MonsterInfo.m_eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
		_unit.MonsterInfo.bRoutesEnd = false;
		// 맨앞으로 보낸다.
		_unit.SetDestination(_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].vecPosition);

		// 변경 후 움직이고 있지 않다면, 밑에 if문탈수 있게 Idle해준다.
		if(_bMove == false && DoneMoveState(_unit))
		{
			// The unit idles only when no movement was requested and DoneMoveState reports the
			// route done; otherwise Walk receives _bMove.
			_unit.Idle();
		}
		// 그 외에는 Walk해준다.
		else
		{
			_unit.Walk(_bMove);
		}
	}

	// 몬스터 이동
	public void UpdatePath(CUnit _unit)
	{
        // Runs only when the unit has arrived (or a path skill is running), no timed action is
        // active, it is not chasing, and it holds no no-move skill.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

        if (_unit.UnitInfo.m_bDie)
            return;

        if (_unit.UnitInfo.m_bMotionStop)
            return;

		// 이동 불가능하다면.
		if(_unit.UnitInfo.m_bMotionStop)
			return;

        if(_unit.MonsterInfo.m_MoveAI.Count <= _unit.MonsterInfo.m_iCurrentPathLoopCount)
            return;

		// 목적지에 도착하지 않았다면
		if(IsDoingSkill(_unit) == false && ArrivalDestination(_unit) == false)
			return;

		// A nonzero timer means a stop, attack or skill action at this entry is still running.
		if (_unit.MonsterInfo.fMonsterStateTimer != 0.0f)
			return;

		// 행동이 중지 시.
		if(_unit.MonsterInfo.m_eSearchRangeType == CMonsterInfo.e_SearchRangeType.complete)
			return;

		// 이동 불가능하다면.
		if(_unit.MonsterInfo.ExistsDontMoveSkill())
			return;

		switch (_unit.MonsterInfo.m_eMoveAI)
		{
			case stMapRegen.e_MoveAI.none:
			break;

			case stMapRegen.e_MoveAI.moveDown:
			// moveDown follows the target without considering enemy units, and re-issues the
			// destination only when the target's position has changed.
			CAIManager cAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			// 타겟을 계속 추적한다. 타겟이 멀어지면 그만큼 이동.
			CUnit unit = cAIManager.CalcFollowTargetIndex(_unit, false);
			if(unit == null)
				return;

			if(unit.UnitInfo == null)
				return;

			if(unit.UnitInfo.m_bDie)
				return;

			if(_unit.GetDestination() != unit.Move.m_Position)
			{
				_unit.SetDestination(unit.Move.m_Position);
			}
			break;

			// 목표를 찾지 못하면 정한 연속 이동을 실시한다 (다음 번째 포인트로..)
			case stMapRegen.e_MoveAI.path:
			if (0 < _unit.MonsterInfo.m_MoveAI.Count)
			{
				if(_unit.MonsterInfo.bRoutesEnd == false)
				{
					// One step per arrival. Stepping past the end sets bRoutesEnd and leaves the
					// index equal to Count; for a 3-point route, index 2 becomes 3. The later
					// Count checks then stop both route updates, and DoneMoveState reports done.
					_unit.MonsterInfo.m_iCurrentPathLoopCount++;
					_unit.MonsterInfo.m_eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
					if (_unit.MonsterInfo.m_MoveAI.Count <= _unit.MonsterInfo.m_iCurrentPathLoopCount)
					{
						_unit.MonsterInfo.bRoutesEnd = true;
					}
					else
					{
						_unit.SetDestination(_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].vecPosition);
					}
				}
			}
			break;

			// 정해진 포인트를 이동한다 ( 공식.. + 1 % max )
			case stMapRegen.e_MoveAI.patrol:
			if (0 < _unit.MonsterInfo.m_MoveAI.Count)
			{
				_unit.MonsterInfo.m_eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
				// Patrol wraps around: for 3 points, index 2 becomes 3 and then resets to 0, so
				// the route loops forever.
				_unit.MonsterInfo.m_iCurrentPathLoopCount++;
				if (_unit.MonsterInfo.m_MoveAI.Count <= _unit.MonsterInfo.m_iCurrentPathLoopCount)
				{
					_unit.MonsterInfo.m_iCurrentPathLoopCount = 0;
				}
				_unit.SetDestination(_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].vecPosition);
			}
			break;

			// 현재 포인트에서 조금씩 랜덤으로 이동한다. ( 반지름 * 1.0 % max )
			case stMapRegen.e_MoveAI.roaming:
            // The radius is fMeterRandom times a fraction in [0, 0.9999]; with fMeterRandom 4 and
            // a draw of 5000, the radius is 2.0 m.
            float vecRange = _unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].fMeterRandom * CDefine.RANDOM.Next(10000)/10000.0f;
            // The angle spans -180 to 179.99 degrees in 0.01-degree steps.
            float vecDegree = CDefine.RANDOM.Next(36000)/100.0f - 180f;
            Vector3 vec3 =  Quaternion.Euler(0.0f,vecDegree,0.0f) * Vector3.forward * vecRange;
			// Forward is rotated about Y and added to the current point, and the index never
			// changes, so the unit keeps roaming around the same entry.
			_unit.SetDestination(vec3 + (_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].vecPosition));
			break;

			// 맵 포인트를 랜덤하게 이동( 현재 포인트는 배제 )
			case stMapRegen.e_MoveAI.reTarget:
			// At least two points are required, otherwise the redraw loop below could never find a
			// different index.
			if (1 < _unit.MonsterInfo.m_MoveAI.Count)
			{
				_unit.MonsterInfo.nMonsterSaveStateCycle = _unit.MonsterInfo.m_iCurrentPathLoopCount;
				_unit.MonsterInfo.m_iCurrentPathLoopCount = CDefine.RANDOM.Next(0, _unit.MonsterInfo.m_MoveAI.Count);// +1 포함 X
				_unit.MonsterInfo.m_eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
				// The draw is repeated until it differs from the saved index, so the unit always
				// heads to a different point.
				while (_unit.MonsterInfo.nMonsterSaveStateCycle == _unit.MonsterInfo.m_iCurrentPathLoopCount)
				{
					_unit.MonsterInfo.m_iCurrentPathLoopCount = CDefine.RANDOM.Next(0, _unit.MonsterInfo.m_MoveAI.Count);
				}
				_unit.SetDestination(_unit.MonsterInfo.m_MoveAI[_unit.MonsterInfo.m_iCurrentPathLoopCount].vecPosition);
			}
			break;
		}
	}

	// 몬스터 공격(타겟 너무 멀면 다가가 처리)
	public void AICheckTime(CUnit _unit)
	{
        // Skips dead, stopped or no-move units, and any unit with a timed path action running.
        if (_unit == null)
            return;

        if (_unit.UnitInfo == null)
            return;

        if (_unit.UnitInfo.m_bDie)
            return;

        if (_unit.UnitInfo.m_bMotionStop)
            return;

        // 이동 불가능하다면.
        if (_unit.UnitInfo.m_bMotionStop)
            return;

		if (_unit.MonsterInfo.ExistsDontMoveSkill())
			return;

		if (_unit.MonsterInfo.fMonsterStateTimer != 0.0f)
			return;

		// A check time of zero turns this attack check off.
		if (_unit.ExcelInfo.fAtkAICheckTime == 0.0f)
			return;
		
		// 사정거리보다 멀다면, 공격가능한지 체크
		if (TryAttack(_unit))
		{
			Attack(_unit);
			return;
		}

		// When no attack is possible, the target is re-checked only after m_fMonsterWalkTime
		// reaches fAtkAICheckTime; the walk time then restarts from zero.
		if (_unit.MonsterInfo.m_fMonsterWalkTime < _unit.ExcelInfo.fAtkAICheckTime)
			return;

		_unit.MonsterInfo.m_fMonsterWalkTime = 0.0f;
		
		// 타겟 살피기(멀다면 가까워지기)
        GoTargetUser(_unit);
	}

	// 목적지 도착 확인
	public bool ArrivalDestination(CUnit _unit)
	{
		// A disabled agent never counts as arrived, so UpdatePath holds the route until the agent
		// is enabled.
		if (_unit.NavMeshAgentEnable() == false)
		{
			return false;
		}
		Vector3 vec = _unit.GetDestination();
		float stopDestance = _unit.GetStoppingDistance();

		// A square box in X and Z, with Y ignored. For destination (10,0,5) and stopping distance
		// 0.5, position (10.4,3,4.6) counts as arrived.
		if (_unit.Move.m_Position.x >= vec.x - stopDestance && _unit.Move.m_Position.x <= vec.x + stopDestance &&
			_unit.Move.m_Position.z >= vec.z - stopDestance && _unit.Move.m_Position.z <= vec.z + stopDestance)
		{
			return true;
		}

		return false;
	}

	// 공격. 미사일 생성
	public void Attack(CUnit _unit)
	{
		// Both timers reset and the attack animation plays even if the target check below then
		// aborts without firing.
		_unit.MonsterInfo.m_fActionRestartTime = 0.0f;
		_unit.MonsterInfo.m_fActionTime = 0.0f;
		_unit.SetAnimState(CAnimatorController.e_State.Attack);

		CUnitManager unitmgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		// The target is whatever m_nAttackTargetID holds, which CalcFollowTargetIndex keeps up to
		// date.
		CUnit target = unitmgr.GetUnit(_unit.MonsterInfo.m_nAttackTargetID);

		if(target == null)
			return;
		
		if(target.UnitInfo == null)
			return;
		
		if(target.UnitInfo.m_bDie)
			return;

		CMissileManager mgr = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		stMissileInfo cMissileInfo = mgr.GetMissileInfo(_unit.ExcelInfo.nAtkMissileIndex);

		// A missile index of 0 means the missile table has no entry.
		if (cMissileInfo.iIndex == 0)
			return;

		for (int i = 0; i < cMissileInfo.byCount; ++i)
		{
			int nNew = i;

			// Fans the shots out from the centre: i = 0,1,2,3,4 gives offsets 0, 1, -1, 2, -2.
			if (i % 2 == 0)
			{
				nNew = nNew / 2 * -1;
			}
			else
			{
				nNew = nNew / 2 + 1;
			}

			Vector3 vPrepos = cMissileInfo.v3Interval;
			// Only the X part of the interval is scaled by the offset; Y and Z are used unchanged.
			vPrepos.x *= nNew;

			// Each shot launches at now plus the shoot FX delay plus i times the interval delay;
			// with 0.2 and 0.1, the third shot (i=2) fires 0.4 s later.
			mgr.CreateMissile(_unit, null, target.v3OffsetOrgBoundCenter, cMissileInfo.iIndex, i, cMissileInfo.strLaunchSound, 0, 0.0f,
				Time.time + _unit.ExcelInfo.fAtkShootFXDelay + (i * cMissileInfo.fIntervalDelay), 1.0f, _unit.ExcelInfo.strAtkShootPointName, target.UnitType, vPrepos);
		}
	}

	// 공격 기다렸다가 공격
	private void AttackWalk(CUnit _unit)
	{
		// Acts only when no timed path action is running: it attacks when possible and otherwise
		// approaches the target.
		if (_unit.MonsterInfo.fMonsterStateTimer != 0.0f)
			return;

		// 공격가능하다면 공격
		if (TryAttack(_unit))
		{
			Attack(_unit);
		}
		// 불가능이면 걷기
		else
		{
			GoTargetUser(_unit);
		}
	}

	// 경로이동 확인
	private bool DoneMoveState(CUnit _unit)
	{
		// Done means no movement mode, or a path route that has reached its end; patrol, roaming,
		// reTarget and moveDown are never done.
		if(_unit.MonsterInfo.m_eMoveAI == stMapRegen.e_MoveAI.none)
			return true;
		
		if (_unit.MonsterInfo.m_eMoveAI == stMapRegen.e_MoveAI.path && _unit.MonsterInfo.bRoutesEnd == true)
			return true;
		
		return false;
	}

    // 타겟 위치 방향으로 가기-----------------------------
	public void GoTargetUser(CUnit _unit)
	{
		// Units with no attack type only follow or finish their route.
		if (_unit.ExcelInfo.eAttackType == stCardInfo.e_AttackType.none)
		{
			// 경로이동 확인
			if(DoneMoveState(_unit))
				_unit.Idle();
			else
				_unit.Walk();

			return;
		}

		bool bTarget = false;
		// The chase flag is cleared each call and set to complete again only when the unit chases
		// or holds on a target.
		_unit.MonsterInfo.m_eSearchRangeType = CMonsterInfo.e_SearchRangeType.none;

		CUnit fol = CalcFollowTargetIndex(_unit, true);

		if (fol != null)
		{
            if (_unit.UnitInfo.m_bDie == false)
            {
                // Beyond attack range, the unit picks a point near the target to approach.
                if (_unit.ExcelInfo.fAtkRange <
				CDefine.GetDistance2D(_unit.Move.m_Position, fol.Move.m_Position))
                {
					// 목적지 계산
					float ang = 360.0f - CDefine.CalDegree(_unit.Move.m_Position.x, _unit.Move.m_Position.z, fol.Move.m_Position.x, fol.Move.m_Position.z);
					float fAng = ang * Mathf.Deg2Rad;

					Vector3 vec = _unit.Move.m_Position;
					if (_unit.ExcelInfo.eAttackType == stCardInfo.e_AttackType.melee)
					{
						vec.x = fol.Move.m_Position.x;
						// Melee units aim for the target's X and a Z just inside range on the +Z
						// side; a target at (5,0,10) with range 2 gives (5, y, 11.9).
						vec.z = fol.Move.m_Position.z + (_unit.ExcelInfo.fAtkRange) - 0.1f;
					}
					else
					{
						// Ranged units aim for a point fAtkRange away from the target, using the
						// cosine and sine of 360 minus CalDegree.
						vec.x = fol.Move.m_Position.x - (-_unit.ExcelInfo.fAtkRange * Mathf.Cos(fAng)); 
						vec.z = fol.Move.m_Position.z + (-_unit.ExcelInfo.fAtkRange * Mathf.Sin(fAng));
					}

					// 경로이동이 없을 경우 Idle()만 한다.
					if (_unit.MonsterInfo.m_eMoveAI == stMapRegen.e_MoveAI.none)
					{
						_unit.Idle();
					}
					else
					{
						// 경로 백업(네비메쉬 끝났으면 되돌려 놓는다.)
						if (_unit.MonsterInfo.m_vPositionToRun == Vector3.zero)
						{
							_unit.MonsterInfo.m_vPositionToRun = _unit.GetDestination();
						}
						
						// Setting complete pauses UpdatePathAction and UpdatePath while the unit
						// chases.
						_unit.MonsterInfo.m_eSearchRangeType = CMonsterInfo.e_SearchRangeType.complete;
						_unit.SetDestination(vec);
						_unit.Walk();
					}

					// 공격 대상은 보고있음
					bTarget = true;
                }
                else
                {
					// Within range, normal units hold still and keep pausing the route; move
					// units, and any other eAtkAI value, leave bTarget false, so the route
					// continues.
					switch(_unit.ExcelInfo.eAtkAI)
					{
						case stCardInfo.e_AttackAI.normal:
							_unit.MonsterInfo.m_eSearchRangeType = CMonsterInfo.e_SearchRangeType.complete;
							bTarget = true;
							_unit.Idle();
							break;
						case stCardInfo.e_AttackAI.move:
							bTarget = false;
							break;
					}
                }
			}
		}

        if (bTarget == false)
        {
			// 경로이동 확인
			if(DoneMoveState(_unit))
				_unit.Idle();
			// 걷기 처리
			else
			{
				// 경로를 기억했다면 걷는다 끝(1틱을 더갈수 있으니 체크하자)
				if(_unit.MonsterInfo.m_vPositionToRun != Vector3.zero)
				{
					// The saved destination is restored once and then cleared, so later calls
					// simply keep walking.
					_unit.SetDestination(_unit.MonsterInfo.m_vPositionToRun);
					_unit.MonsterInfo.m_vPositionToRun = Vector3.zero;
				}
				_unit.Walk();
			}
        }
    }

    // 상대방을 공격할 수 있는가
    public bool TryAttack(CUnit _unit)
    {
        // Attack requires an alive unit with an attack type, a nonzero attack speed, and an action
        // time that has reached fAtkSpeed.
        if(_unit == null)
            return false;

        if(_unit.UnitInfo == null)
            return false;

        if(_unit.UnitInfo.m_bDie)
            return false;

		if (_unit.ExcelInfo.eAttackType == stCardInfo.e_AttackType.none)
			return false;

		if (_unit.ExcelInfo.fAtkSpeed == 0.0f)
			return false;
		
		if (_unit.MonsterInfo.m_fActionTime < _unit.ExcelInfo.fAtkSpeed)
			return false;

        // Finding the target also updates m_nAttackTargetID as a side effect, with enemy units
        // included by default.
        CUnit cFollowUnit = CalcFollowTargetIndex(_unit);
		if(cFollowUnit == null)
			return false;

        if(cFollowUnit.UnitInfo == null)
            return false;

		if (cFollowUnit.UnitInfo.m_bDie)
			return false;

        // Distance is measured in 2D, so a target exactly at fAtkRange still counts as in range.
        if (_unit.ExcelInfo.fAtkRange < CDefine.GetDistance2D(cFollowUnit.Move.m_Position, _unit.Move.m_Position))
            return false;

        return true;
    }

    // 타겟을 향한다
    public CUnit CalcFollowTargetIndex(CUnit _unit, bool include_enemyunit = true)
    {
        CUnitManager unitmgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitmgr.GetUnit(_unit.MonsterInfo.m_nAttackTargetID);

        // The current target is kept while it exists and is alive; otherwise a new one is searched
        // for by the unit's attack-target kind.
        if (unit == null || unit.UnitInfo.m_bDie)
        {
			switch(_unit.MonsterInfo.m_eAttackTarget)
			{
				case CMonsterInfo.e_AttackTarget.none: 
				case CMonsterInfo.e_AttackTarget.anything: unit = unitmgr.SearchToNearestEnemy(_unit, include_enemyunit, true); break;
				case CMonsterInfo.e_AttackTarget.player: unit = unitmgr.SearchToNearestEnemy(_unit, CUnit.e_UnitType.user, include_enemyunit); break;
				// Object hunters fall back from objects to mercenaries to users when each search
				// finds nothing alive.
				case CMonsterInfo.e_AttackTarget.Object:
					unit = unitmgr.SearchToNearestEnemy(_unit, CUnit.e_UnitType.Object, include_enemyunit); 
					if(unit == null || unit.UnitInfo.m_bDie)
					{
						unit = unitmgr.SearchToNearestEnemy(_unit, CUnit.e_UnitType.mercenary, include_enemyunit);
						if(unit == null || unit.UnitInfo.m_bDie)
						{
							unit = unitmgr.SearchToNearestEnemy(_unit, CUnit.e_UnitType.user, include_enemyunit);
						}
					}
					break;
			}
        }

        // The ID is stored only for a living target and cleared to 0 otherwise; the unit itself is
        // still returned, so callers check m_bDie.
        if (unit != null && unit.UnitInfo.m_bDie == false)
        {
            _unit.MonsterInfo.m_nAttackTargetID = unit.iUnitID;
        }
        else
        {
            _unit.MonsterInfo.m_nAttackTargetID = 0;
        }

        // Units with no attack type never keep a target ID, although the found unit is still
        // returned.
        if (_unit.ExcelInfo.eAttackType == stCardInfo.e_AttackType.none)
        {
            _unit.MonsterInfo.m_nAttackTargetID = 0;
        }

        return unit;
    }
}
