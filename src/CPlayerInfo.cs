using UnityEngine;
using System.Collections.Generic;

public class CPlayerInfo : CUnitInfo
{
	/// <summary>
	/// One equipped skill slot; m_iLeftCount is the remaining uses.
	/// </summary>
	public class cEquipSkill
	{
		public byte	m_iLeftCount;
		public byte	m_iSlotNum;
        public byte m_iSkillIndex;
        public long m_lItemID;
		public int	m_iSkillID;

		/// <summary>
		/// Skill level of the slot, and the level it started the game with (restored from it).
		/// </summary>
		public byte m_nSkillLevel;
		public byte m_nSkillLevel_Defalut;
	}

	public List<cEquipSkill> m_EquipSkillList = new List<cEquipSkill>();

	public CPetInfo	m_PetInfo;
	public int m_iPotionCount;
	public int m_iHit;
	public int m_iDie;
	public int m_iKnockBack;
	public int m_iKnockDown;
	public int m_iBlowUp;
	public int m_iPushBack;
	public int m_iTrip;
	public int m_iTripping;
	public int m_iBDShield;
	public int m_iBDShieldHit;
	/// <summary>
	/// 255 means no skill is currently in use.
	/// </summary>
	public byte m_UseSkillIndex = 255;
    public float m_fOldLauncingTime;
    public float m_fReserveValue;
    /// <summary>
    /// Starts at the static default of 1.3.
    /// </summary>
    public float m_fExpRate = m_fExpPlus;

	public int m_iCurKillPoint;
	/// <summary>
	/// Kill points stored per rank type; type 0 is reserved for the total.
	/// </summary>
	private Dictionary<int, int> m_KillPoint = new Dictionary<int, int>();
    public List<CPlayerSkill> m_listPlayerSkill = new List<CPlayerSkill>();
    
    public static float m_fExpPlus = 1.3f;
    public static float m_fBlueCrystalPlus = 0.5f;

    /// <summary>
    /// Aim spread: the equipped weapon's aim value less the aim-speed options, never below
    /// MIN_AIM_SPREAD; smaller aims faster. MAX_AIM_SPREAD is the value without a weapon.
    /// </summary>
    public float fAimSpread = MAX_AIM_SPREAD;
    public static float MIN_AIM_SPREAD = 0.5f;
    public static float MAX_AIM_SPREAD = 1.0f;

    /// <summary>
    /// While true the player is dodging; ClearHitCount ends it.
    /// </summary>
    public bool m_isAvoid;

    /// <summary>
    /// Sums of the equipped items' options, rebuilt by CUserInfo.ResetStatsPoint. The aim-speed
    /// option is a percentage taken off fAimSpread.
    /// </summary>
    public float m_fDamageUp;
    public float m_fDamageDown;
    public float m_fAimSpeedUp;
    public float m_fCriticalDamage;
    public float m_fCritChance;
    public float m_fHpUp;

    /// <summary>
    /// Skill damage added per accessory part, in percent.
    /// </summary>
    public float m_NecklaceAdd;
    public float m_RingAdd;
    public float m_EarringAdd;

    /// <summary>
    /// Extra arrows given by the necklace, ring and earring options.
    /// </summary>
    public int m_iNecklaceArrow;
    public int m_iRingArrow;
    public int m_iEarringArrow;

    public void ClearHitCount()
    {
        m_iHit = 0;
        m_iDie = 0;
        m_iKnockBack = 0;
        m_iKnockDown = 0;
        m_iBlowUp = 0;
        m_iPushBack = 0;
        m_iTrip = 0;
        m_iTripping = 0;
        m_isAvoid = false;

        ClearPlayerSKill();
    }

    public cEquipSkill GetUseEquipSkill()
    {
        for (byte i = 0; i < m_EquipSkillList.Count; i++)
        {
            cEquipSkill equipSkill = m_EquipSkillList[i];

            if (equipSkill != null && equipSkill.m_iSkillIndex == m_UseSkillIndex)
            {
                return equipSkill;
            }
        }

        return null;
    }

    public void ClearPlayerSKill()
    {
        CPlayerSkill playerSkill = null;

        // Removes non-null entries one by one and steps past nulls; the following Clear empties
        // the rest anyway.
        for (int i = 0; i < m_listPlayerSkill.Count; )
        {
            playerSkill = m_listPlayerSkill[i];

            if (playerSkill != null)
            {
                playerSkill.OnDestroy();
                m_listPlayerSkill.RemoveAt(i);
                playerSkill = null;
            }
            else
            {
                ++i;
            }
        }

        m_listPlayerSkill.Clear();
    }

    public CPlayerSkill GetHavePlayerSkill(int skillId)
    {
        CPlayerSkill playerSkill = null;

        for (int i = 0; i < m_listPlayerSkill.Count; i++)
        {
            playerSkill = m_listPlayerSkill[i];

            if (playerSkill == null)
            {
                continue;
            }

            if (playerSkill.m_EquipSkillInfo.m_iSkillID == skillId)
            {
                return playerSkill;
            }
        }

        return null;
    }

    public CPlayerSkill GetHavePlayerSkill(byte skillIndex)
    {
        CPlayerSkill playerSkill = null;

        for (int i = 0; i < m_listPlayerSkill.Count; i++)
        {
            playerSkill = m_listPlayerSkill[i];

            if (playerSkill == null)
            {
                continue;
            }

            if (playerSkill.m_EquipSkillInfo.m_iSkillIndex == skillIndex)
            {
                return playerSkill;
            }
        }

        return null;
    }
	public bool IsPossibleActiveSkill(byte skillIndex)
	{
		for (byte i = 0; i < m_EquipSkillList.Count; i++)
		{
			cEquipSkill equipSkill = m_EquipSkillList[i];
			
			if (equipSkill != null && equipSkill.m_iSkillIndex == skillIndex)
			{
				// Found slot reports usable only with uses left; a missing slot reports unusable.
				return equipSkill.m_iLeftCount > 0;
			}
		}
		
		return false;
	}

	public cEquipSkill GetEquipSkill(byte skillIndex)
	{
		for (byte i = 0; i < m_EquipSkillList.Count; i++)
		{
			cEquipSkill equipSkill = m_EquipSkillList[i];

			if (equipSkill != null && equipSkill.m_iSkillIndex == skillIndex)
			{
				return equipSkill;
			}
		}

		return null;
	}

    public void RemoveSkillLeaveMaxSkillSlot()
    {
        // Keeps at most 3 active skills, destroying the oldest first.
        while(3 < m_listPlayerSkill.Count ){
            m_listPlayerSkill[0].OnDestroy();
            m_listPlayerSkill.RemoveAt(0);
        }

    }
    public void AddSkill(CPlayerSkill playerSkill)
    {
        m_listPlayerSkill.Add(playerSkill);
    }

	public void AddKillPoint(int iRankType, int iKillPoint)
	{
		// First points for a rank type create its entry; later ones add to it.
		if (m_KillPoint.ContainsKey(iRankType) == false)
		{
			m_KillPoint.Add(iRankType, iKillPoint);
		}
		else
		{
			m_KillPoint[iRankType] += iKillPoint;
		}
	}

	public int GetKillPoint(int iRankType)
	{
		// Rank type 0 returns the sum over every type.
		if (iRankType == 0)
		{
			int iCurKillPoint = 0;

			foreach (int iRankKind in m_KillPoint.Keys)
			{
				iCurKillPoint += m_KillPoint[iRankKind];
			}

			return iCurKillPoint;
		}

		if (m_KillPoint.ContainsKey(iRankType))
		{
			return m_KillPoint[iRankType];
		}

		return 0;
	}
	public void ClearKillPoint()
	{
		m_KillPoint.Clear();
	}

    /// <summary>
    /// The main player's battle record sent with the game result: mission score, highest round
    /// reached, result score and skill boxes opened (the kills and the monsters lost are the map's
    /// counts below).
    /// </summary>
    public int m_iMissionScore;
    public ushort m_ushMaxRound;
    public ushort m_ushResultScore;
    public ushort m_ushSkillOpenBox;

    /// <summary>
    /// Set by AttackReady on the local player; AttackShoot fires only while it is set.
    /// </summary>
    public bool m_ShootReady;

    /// <summary>
    /// Direction of the last roll on x (-1 or 1).
    /// </summary>
    public Vector3 m_vFoot;

    public float m_fAnimCoolTime;

    /// <summary>
    /// Arrows left in this play; the shot that spends the last one ends the play.
    /// </summary>
    public int m_iArrowCount;

    /// <summary>
    /// Shots fired while playing.
    /// </summary>
    public int m_iShotCount;

    /// <summary>
    /// Rolls forced on this player by the opponent's PvP skill shots; the PvP result sends them (its
    /// dodge points).
    /// </summary>
    public int m_iAvoidCount;

    /// <summary>
    /// Super-critical hits and normal (non-skill) hits landed while playing.
    /// </summary>
    public int m_nSuperCritical;
    public int m_nCriticalNormalAttack;

    /// <summary>
    /// This play's score as the map manager keeps it on the user's unit: kills and removed
    /// monsters of all teams, and the rank values shown next to them.
    /// </summary>
    public int totalKillCount;
    public int totalRemoveCount;
    public int iRankRP;
    public int iRankPoint;

    /// <summary>
    /// A stat bonus cleared with the other item bonuses when CUserInfo.ResetStatsPoint rebuilds the
    /// stats; no item option adds to it.
    /// </summary>
    public float cxk;

    /// <summary>
    /// Character slot of the player; its motion sounds use index slot + 1, and the unit is named
    /// after it.
    /// </summary>
    public byte m_iSlotNumber;
}
