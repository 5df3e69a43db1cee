using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for a map script condition; the map manager reads mnGotoScript, mlstNextScript and
/// mbIgnore.
/// </summary>
public abstract class CMapCondition
{
	// Enum
	public enum e_Condition
	{
		none = 0,
		destroy,		// 파괴 조건
		survival,		// 생존 조건
		time,			// 시간 조건
		place,			// 배치 조건
		gatherItem,		// 아이템 획득
		actionComplete,		// 액션 완료
		remove,			// 제거 체크
	}

	// Fields
	public int					mnGotoScript;
	public int					mnMoveTo;
	public List<int>			mlstMonsterKey = new List<int>();
	public bool					mbIgnore;
	public bool					mIsMonsterPause;
	public List<int>			mlstNextScript = new List<int>();
	public string		mstrExp = string.Empty;
	protected e_Condition		meCondition;
	/// <summary>
	/// Subclasses set this back to true whenever their counted value changes.
	/// </summary>
	public bool mbExpFirst = true;
	/// <summary>
	/// The condition's own index in the map script.
	/// </summary>
	public int Step;
	/// <summary>
	/// The step the condition is checked in; 0 means every step.
	/// </summary>
	public int StepCondition;
	/// <summary>
	/// Conditions that must be complete before this one is checked; null when there are none.
	/// </summary>
	public List<int> FirstConditionIndexes;

	// Methods

	// public method
	public e_Condition mCondition
	{
		get { return this.meCondition; }
		set { this.meCondition = value; }
	}

	public abstract bool Condition(CGameMain gameMain);

	/// <summary>
	/// Set when the condition's progress changed (the step engine marks it complete); the mission
	/// panel plays its tween once and clears it.
	/// </summary>
	public bool ProgressUpdated;

	/// <summary>
	/// The mission panel's warning pulse for this fail condition has fired.
	/// </summary>
	public bool is_colored;
}

public class CMapConNone : CMapCondition
{
	// Method
	public CMapConNone()
	{
		this.meCondition = e_Condition.none;
	}

	public override bool Condition(CGameMain gameMain)
	{
		// Always satisfied.
		return true;
	}
}

// 파괴 조건
public class CMapConDestroy : CMapCondition
{
	// Fields
	// Monster 묶음 Key
	private List<int>			mlstKey;
	private int nCurKillCount = 0;
	private int nChkKillCount = 0;

	// Method
	public CMapConDestroy(List<int> lstKey, int nKillCount)
	{
		this.meCondition = e_Condition.destroy;
		this.mlstKey = lstKey;
		this.nChkKillCount = nKillCount;
	}

	public override bool Condition(CGameMain gameMain)
	{
		return nChkKillCount <= KillCount(gameMain);
	}
	
	public int KillCount(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		int nKillCount = 0;
		if(mlstKey != null)
		{
			for(int i = 0; i < mlstKey.Count; ++i)
			{
				nKillCount += mapManager.GetKillCount(mlstKey[i]);
			}
		}
		else
		{
			// A null key list counts kills under group key zero.
			nKillCount = mapManager.GetKillCount(0);
		}

		// Caches the count so mbExpFirst is set only when the count changes.
		if(nCurKillCount != nKillCount)
		{
			nCurKillCount = nKillCount;
			mbExpFirst = true;
		}

		return nKillCount;
	}

	// public method
	public List<int> mlstMonsterKey
	{
		get { return mlstKey; }
	}
	
	public int nKillCount
	{
		get { return nChkKillCount; }
	}
}

// 생존 조건
public class CMapConSurvival : CMapCondition
{
	// Fields
	// Monster 묶음 Key
	private List<int>				mlstKey;
	private int						mnCurKillCount = 0;
	private int						mnKillCount = 0;

	// Method
	public CMapConSurvival(List<int> lstKey, int nKillCount)
	{
		this.meCondition = e_Condition.survival;
		this.mlstKey = lstKey;
		this.mnKillCount = nKillCount;
	}

	public override bool Condition(CGameMain gameMain)
	{
		return KillCount(gameMain) <= mnKillCount;
	}

	
	public int KillCount(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		int nKillCount = 0;
		if(mlstKey != null)
		{
			for(int i = 0; i < mlstKey.Count; ++i)
			{
				nKillCount += mapManager.GetKillCount(mlstKey[i]);
			}
		}

		if(mnCurKillCount != nKillCount)
		{
			mnCurKillCount = nKillCount;
			mbExpFirst = true;
		}

		return nKillCount;
	}

	// public method
	public int nKillCount
	{
		get { return mnKillCount; }
	}
}

// 시간 조건
// 제한 시간 카운트
public class CMapConTime : CMapCondition
{
	// Fields
	// Pause 였던 시간
	private float		mnPauseTime;
	// 제한 시간
	private float		mnTime;
	// Pause 상태
	private bool		mbPause;

	// Method
	public CMapConTime(float nTime)
	{
		this.meCondition = e_Condition.time;
		this.mnTime = nTime;
	}

	public override bool Condition(CGameMain gameMain)
	{
		if(mbPause == true)
		{
			// While paused, the deadline moves with game time so the remaining time stays fixed.
			mnTime = gameMain.GameTime() + mnPauseTime;
		}

		// Also writes the result flag, so each check overwrites the time clear state.
		CSingleton<CClient>.Instance.GameMode.m_bTimeClear
			= mnTime < gameMain.GameTime();
		return mnTime < gameMain.GameTime();
	}

	public void Pause(CGameMain gameMain)
	{
		// A second pause keeps the first remaining time.
		if(mbPause == false)
		{
			mnPauseTime = mnTime - gameMain.GameTime();
			mbPause = true;
		}
	}

	public void Continue()
	{
		mbPause = false;
	}

	// 카운트를 추가함
	public void AddTime(float nAdd)
	{
		// While paused, the added time goes to the stored remainder, because mnTime is rebuilt
		// from it.
		if(mbPause == true)
		{
			mnPauseTime += nAdd;
		}
		else
		{
			mnTime += nAdd;
		}
	}

	// public method
	public float nTime
	{
		get { return this.mnTime; }
		set { this.mnTime = value; }
	}
}

// 배치 조건
// 지정 위치 영역 안에 유닛이 있는지 체크
public class CMapConPlace : CMapCondition
{
	// Fields
	// Card 키 (여러개가 중 하나라도)
	private List<int>		mlstKey;
	// Regen 아이디
	private string			mstrKey;
	// 영역 안 체크 여부
	private bool			mbArea;

	// Method
	public CMapConPlace(List<int> lstKey, string strKey, bool bArea)
	{
		this.meCondition = e_Condition.place;

		this.mlstKey = lstKey;
		this.mstrKey = strKey;
		this.mbArea = bArea;
	}

	public override bool Condition(CGameMain gameMain)
	{
		CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		List<CUnit> lstUnit = new List<CUnit>();
		// Null keys, no units or a regen without a position all give false, even in the stay-out
		// mode.
		if(mlstKey == null)	return false;
		for(int i = 0; i < mlstKey.Count; ++i)
		{
			unitManager.GetCardUnit(mlstKey[i], ref lstUnit);
		}

		if(lstUnit.Count == 0)
		{
			return false;
		}
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		stMapRegen mapRegen = mapManager.GetMapRegen(mstrKey);
		// Position strings mark a regen as valid; the check itself uses mvecPos.
		if(mapRegen.iIndex == null || mapRegen.iIndex == string.Empty)
		{
			return false;
		}

		CUnit unit = null;
		bool bInOut = false;			// 비교좌표 내에 몬스터가 있는지 체크
		for(int i = 0; i < lstUnit.Count; ++i)
		{
			unit = lstUnit[i];
			if(unit == null) continue;
			if(unit.Visual == null) continue;		// 언로딩일 경우 Exception
			if(unit.UnitInfo.m_bDie) continue;	// 모션대기 또는 죽었을 경우

			if(mbArea == true)
			{
				if(unit.Move.m_Position.x >= mapRegen.vecPosition.x - unit.GetStoppingDistance()
					&& unit.Move.m_Position.x <= mapRegen.vecPosition.x + unit.GetStoppingDistance()
					&& unit.Move.m_Position.z >= mapRegen.vecPosition.z - unit.GetStoppingDistance()
					&& unit.Move.m_Position.z <= mapRegen.vecPosition.z + unit.GetStoppingDistance())
				{
					return true;
				}
			}
			else if(unit.Move.m_Position.x >= mapRegen.vecPosition.x - (unit.GetStoppingDistance() + 5.0f)
				&& unit.Move.m_Position.x <= mapRegen.vecPosition.x + unit.GetStoppingDistance() + 5.0f
				&& unit.Move.m_Position.z >= mapRegen.vecPosition.z - (unit.GetStoppingDistance() + 5.0f)
				&& unit.Move.m_Position.z <= mapRegen.vecPosition.z + unit.GetStoppingDistance() + 5.0f)
			{
				bInOut = true;
			}
		}

		if(mbArea == false && bInOut == false)	return true;

		return false;
	}
}

// 아이템 획득
public class CMapConGatherItem : CMapCondition
{
	// Fields
	private int						mnCurKillCount = 0;
	private int				mnItemUnitKey;
	private int				mnCount;

	// Method
	public CMapConGatherItem(int nItemUnitKey, int nCount)
	{
		this.meCondition = e_Condition.gatherItem;
		this.mnItemUnitKey = nItemUnitKey;
		this.mnCount = nCount;
	}

	public override bool Condition(CGameMain gameMain)
	{
		return this.mnCount <= KillCount(gameMain);
	}

	
	public int KillCount(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		int nKillCount = mapManager.GetKillCount(mnItemUnitKey);

		if(mnCurKillCount != nKillCount)
		{
			mnCurKillCount = nKillCount;
			mbExpFirst = true;
		}

		return nKillCount;
	}

	// public method
	public int nCount
	{
		get { return mnCount; }
	}
}

// 액션 완료
public class CMapConActionComplete : CMapCondition
{
	// Fields
	// Action 키
	private int			mnActionKey;
	
	// Method
	public CMapConActionComplete(int nKey)
	{
		this.meCondition = e_Condition.actionComplete;
		this.mnActionKey = nKey;
	}

	public override bool Condition(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		return mapManager.ActionComplete(mnActionKey);
	}
}

/// <summary>
/// Met once units removed across the listed groups reach the count; a null list uses group key
/// zero.
/// </summary>
public class CMapConRemove : CMapCondition
{
	// Fields
	// Monster 묶음 Key
	private List<int>			mlstKey;
	private int nCurKillCount = 0;
	private int nChkKillCount = 0;

	// Method
	public CMapConRemove(List<int> lstKey, int nKillCount)
	{
		this.meCondition = e_Condition.remove;
		this.mlstKey = lstKey;
		this.nChkKillCount = nKillCount;
	}

	public override bool Condition(CGameMain gameMain)
	{
		return nChkKillCount <= RemoveCount(gameMain);
	}
	
	public int RemoveCount(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		int nKillCount = 0;
		if(mlstKey != null)
		{
			for(int i = 0; i < mlstKey.Count; ++i)
			{
				nKillCount += mapManager.GetRemoveCount(mlstKey[i]);
			}
		}
		else
		{
			nKillCount = mapManager.GetRemoveCount(0);
		}

		if(nCurKillCount != nKillCount)
		{
			nCurKillCount = nKillCount;
			mbExpFirst = true;
		}

		return nKillCount;
	}

	// public method
	public List<int> mlstMonsterKey
	{
		get { return mlstKey; }
	}
	
	public int nKillCount
	{
		get { return nChkKillCount; }
	}
}
