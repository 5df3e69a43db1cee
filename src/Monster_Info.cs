using UnityEngine;
using System;
using System.Collections.Generic;
//------------------------------------------------------------------------------------
public class CMonsterInfo : CUnitInfo {
    //--------------------------------------------------
    public enum e_DoPathActionSkill {
        idle = 0,
        doing
    }
    //--------------------------------------------------
    public enum e_SearchRangeType {
        none = 0,       // 검색 불가.
        complete,       // 완전.
    }
    //--------------------------------------------------
    public enum e_WalkState {
        walk = 0,       // 걷기.
        run,            // 달리기.
        swim,           // 수영.
        fly,            // 비상.
        max,
    }
    //--------------------------------------------------
    public enum e_AttackTarget {
        none = 0,       // 공격 불가.
        player,         // 유저만 공격.
        Object,         // 오브젝트만 공격.
        anything,       // 둘다 공격.
    }
    //--------------------------------------------------
    public enum e_RegenState {
        None = 0,       // not regenerating.
    }
    //--------------------------------------------------
    public int[] m_aRatioOfDrop = new int[3];           // 아이템 드랍 확률,일반 몬스터는 0, 1만 사용, 보스는 3개다 사용.
    public bool[] m_bRatioOfDrop = new bool[3];         // 아이템 드랍 했는지 여부.
    //--------------------------------------------------
    public bool m_bSystemMonster = false;               // 치안용 몬스터.
    public Vector3 m_vSpawnPosition;
    public Vector3 m_vLastIdlePosition;
    //--------------------------------------------------
    public List<int> m_DeleteSkillList = new List<int>();
    //--------------------------------------------------
    public List<stMapRegen> m_MoveAI = new List<stMapRegen>();

	public List<CMonsterSkill> m_lstMonsterSkill = new List<CMonsterSkill>();
	public stMapRegen.e_MoveAI m_eMoveAI = stMapRegen.e_MoveAI.IDLE;
	public List<float> m_lstMonsterSkillTime = new List<float>();
	public List<bool> m_lstMonsterSkillEnable = new List<bool>();
	public int m_iPathLoopCount = 0;
	public int m_iCurrentPathLoopCount = 0;
	public int m_iCheckCount = 0;
	public float m_fFindRange = 0.0f;
	public float m_fFindAngle = 0.0f;
	public float m_fSpellingHalfAngle = 0.0f;
	public float m_fIdleTime = 0.0f;
    public e_DoPathActionSkill m_eDoPathActionSkill = e_DoPathActionSkill.idle;
    
    //--------------------------------------------------
    public bool m_bMove = false;
    public int m_nAttackTargetID = 0;
    public float m_fPrevPathMoveTime = 0.0f;
    public Vector3 m_vPositionToRun = Vector3.zero;
    public e_WalkState m_eWalkState = e_WalkState.walk;
    public float m_fSearchRange = 0.0f;
    public e_SearchRangeType m_eSearchRangeType = e_SearchRangeType.none;
    public e_AttackTarget m_eAttackTarget = e_AttackTarget.none;

    public stAddSkillMotionSpeed m_SkillMotionSpeed;

    /// <summary>
    /// Removes non-null entries one at a time; any null entries are then cleared by the final
    /// Clear, so the list always ends up empty. Skill OnDestroy is not called here.
    /// </summary>
    public void ClearMonsterSkill() {
        CMonsterSkill skill = null;
        int i = 0;
        while(i < m_lstMonsterSkill.Count) {
            skill = m_lstMonsterSkill[i];
            if(skill != null) {
                m_lstMonsterSkill.RemoveAt(i);
                skill = null;
                continue;
            }
            i++;
        }
        m_lstMonsterSkill.Clear();
    }

    //-------------------------------------------------------------------------------
    public void ClearPassiveMonsterSkill() {
        CMonsterSkill skill = null;
        int i = 0;
        while(i < m_lstMonsterSkill.Count) {
            skill = m_lstMonsterSkill[i];
            if(skill != null && skill.ISPASSIVE) {
                m_lstMonsterSkill.RemoveAt(i);
                skill = null;
                continue;
            }
            i++;
        }
    }

    //-------------------------------------------------------------------------------
    public void SetMoveAI(List<stMapRegen> _MoveAI) {
        if(null == (_MoveAI)) {
            CDefine.DebugLog("_lstMapRegen is Null");
            return;
        }
        if(0 == _MoveAI.Count) {
            return;
        }
        m_eMoveAI = _MoveAI[0].eMoveAI;
        m_MoveAI = _MoveAI;
    }



    /// <summary>
    /// Returns the first match, or null when nothing matches. Entries are assumed to be non-null.
    /// </summary>
    public CMonsterSkill GetHaveMonsterSkill(int nIndex) {
		for(int i = 0; i < m_lstMonsterSkill.Count; i++) {
			if(m_lstMonsterSkill[i].INDEX == nIndex) {
				return m_lstMonsterSkill[i];
			}
		}
		return null;
	}

	public CMonsterSkill GetHaveMonsterSkill(stMonsterSkill.e_Type eType) {
		for(int i = 0; i < m_lstMonsterSkill.Count; i++) {
			if(m_lstMonsterSkill[i].MONSTERSKILL.eType == eType) {
				return m_lstMonsterSkill[i];
			}
		}
		return null;
	}

	public bool ExistsDontMoveSkill() {
		CMonsterSkill skill = null;
		for(int i = 0; i < m_lstMonsterSkill.Count; i++) {
			skill = m_lstMonsterSkill[i];
			if(skill.DONTMOVE) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removed skills get their table index recorded in m_DeleteSkillList. Unlike OnDestroy, this
	/// does not undo animation, collision, or armor side effects.
	/// </summary>
	public void ClearDontMoveSkill() {
		CMonsterSkill skill = null;
		int i = 0;
		while(i < m_lstMonsterSkill.Count) {
			skill = m_lstMonsterSkill[i];
			if(skill.DONTMOVE) {
				m_DeleteSkillList.Add(skill.MONSTERSKILL.nSkillIndex);
				m_lstMonsterSkill.RemoveAt(i);
				continue;
			}
			i++;
		}
	}

    //--------------------------------------------------
    // Route state of CAIManager.
    public float fMonsterStateTimer = 0.0f;             // 현재 경로 행동(정지/공격/스킬) 경과 시간.
    public int nMonsterSaveStateCycle = 0;              // reTarget 이전 경로 인덱스.
    public bool bRoutesEnd = false;                     // path 경로 끝 도달.
    //--------------------------------------------------
    // State the monster skills read and write.
    public class cBuffInfo {
        public bool m_bApplyAttackSpeedBuff = false;    // 공격 속도 버프 적용 여부.
        public float m_fAttackSpeedBuff = 0.0f;         // 공격 속도 버프 배율.
    }
    public cBuffInfo m_BuffInfo = new cBuffInfo();
    public float m_fSwimDistance = 0.0f;                // 수영 높이.
    public float m_fKnockbackTime = 0.0f;               // 넉백 진행 시간, 0 이면 넉백 중 아님.
    public bool m_bTemporaryRegen = false;              // 임시 리젠 위치 사용.
    public Vector3 m_vecTempStartPosition = Vector3.zero;
    public e_RegenState m_eRegenState = e_RegenState.None;

	/// <summary>
	/// Set at spawn together with m_vSpawnPosition and Rotation; the animator warps the agent there
	/// once and clears it.
	/// </summary>
	public bool WaitWarpToSpawnPosition = false;

	/// <summary>
	/// Spawn rotation as Euler angles; zero keeps the model's own rotation.
	/// </summary>
	public Vector3 Rotation = Vector3.zero;

	public float AttackSpeed = 0.0f;

	public int nPageSkill = 0;

	/// <summary>
	/// Per hit-skill slot (stMonsterSkillSet.stSkillAction.e_Type): whether the slot was hit since
	/// the last check, and how many times.
	/// </summary>
	public bool[] m_bSkillActions = new bool[(int)stMonsterSkillSet.stSkillAction.e_Type.MAX];
	public int[] m_nSkillActionCounters = new int[(int)stMonsterSkillSet.stSkillAction.e_Type.MAX];

	public float m_fActionTime = 0.0f;
	public float m_fActionRestartTime = 0.0f;
	public float m_fMonsterSkillCheckTime = 0.0f;
	public float m_fMonsterWalkTime = 0.0f;

	/// <summary>
	/// AI hand-shake with the animator: WaitAi is cleared when a move or idle motion starts, and
	/// ReserveStop asks the AI to stop once the die motion starts.
	/// </summary>
	public bool WaitAi = false;
	public bool ReserveStop = false;

	/// <summary>
	/// Skill groups to cast once the monster's motion resumes; the motion-stop trigger casts them
	/// and clears the list. Nothing adds to it yet, so it stays empty.
	/// </summary>
	public List<int> listSkillGroupId = new List<int>();
}

public struct stAddSkillMotionSpeed {
    public bool mSkillAni;
    public CAnimatorController.e_State mAniEnum;
    public float mAniSpeed;
    public float mPlayAniTime;

    public void Clear()
    {
        mSkillAni = false;
        mAniEnum = CAnimatorController.e_State.None;
        mAniSpeed = 0;
        mPlayAniTime = 0;
    }
}
