using UnityEngine;
using System.Collections.Generic;

public abstract class CMapAction
{
	//------------------------------------------------------------------------
	// 멤버 변수
	//------------------------------------------------------------------------

	#region 멤버 변수

	public enum e_Action
	{
		none,
		win,				// Game Win
		lose,				// Game Lose
		createMonster,		// 몬스터 생성
		destroyMonster,		// 몬스터 제거
		waveInvoke,			// 웨이브 시작
		waveStop,			// 웨이브 정지
		skillMonster,		// 유닛이 스킬 실행
		pvpResult,			// pvp결과를 기다린다.
		MissionText,		// 미션 텍스트 표시
		EditTime,			// 타이머
		PauseTimer,			// 타이머 멈추기
		ContinueTimer,		// 타이머 계속
		PlayStepMessage,	// 대사 출력
		PauseAllMonster,	// 몬스터 멈춤 (몬스터 제어)
		ContinueAllMonster,	// 몬스터 움직임 (몬스터 제어)
		GotoNextStep,		// 특정 스텝으로 이동
		Tutorial,			// 튜토리얼 그림 표시
		ActiveUI,			// 말풍선 켬
		FadeUI,				// 말풍선 끔
		ReStartAct,			// 다음 액트 진행 - 결과 처리에는 연결액트 정보 그대로 유지
		ResetCam,			// 캠 리셋
		ActiveInput,		// 다시 인풋 활성화
		StepComplete,		// 스텝 완료	(여건이 맞으면 다음단계로 넘어간다)
		ShakeCamera,		// 흔들기
		PlaySound,			// 사운드 재생 (보스 플레이 연상 등)
	};

	// 여러개의 떼거리 액션을 수행시킬 수 있는 연산자
	public enum e_AndOr
	{
		and,
		or
	}


	public List< int >		Belong = new List<int>(); // 이 액션이 속한 그룹들 (스텝 안)

	public int				Cardinal; // 선택 인덱스

	public e_Action		Index = CMapAction.e_Action.win;
	
	protected bool			bStart;

	protected bool			bFinish;

	protected bool			bRestart;		// 액션 재시작을 위한 변수

	protected float			WTime;
	
	protected bool			UseStepTimeout;

	public e_AndOr AndOr; // 첫번째 액션을 제외한 나머지 액션이 AND 연산인지, OR 연산인지 구별하기 위한 변수

	#endregion 멤버 변수

	protected CMapAction() {}

	//------------------------------------------------------------------------
	// 프로퍼티
	//------------------------------------------------------------------------
	#region 프로퍼티

	public CMapAction.e_Action Type
	{
		get { return Index; }
		set { Index = value; }
	}

	public bool IsStart
	{
		get { return bStart; }
	}
	
	/// <summary>
	/// Returns the restart flag, not the finish flag. Set when the action is stopped (wave limit
	/// reached, WaveStop); ReStartAct clears it so the action runs again.
	/// </summary>
	public bool IsComplete
	{
		get { return bRestart; }
		set { bRestart = value; }
	}
	
	public bool IsFinish
	{
		get { return bFinish; }
	}

	/// <summary>
	/// Monster spawns and waves keep working after their condition fired, so the map manager runs
	/// them again every frame until they are complete.
	/// </summary>
	public bool IsReservedAction
	{
		get { return Index == CMapAction.e_Action.createMonster || Index == CMapAction.e_Action.waveInvoke; }
	}

	public bool IsUseStepTimeout
	{
		get { return UseStepTimeout; }
		set { UseStepTimeout = value; }
	}

	#endregion 프로퍼티

	//------------------------------------------------------------------------
	// 가상 함수들
	//------------------------------------------------------------------------
	
	#region 가상 함수들

	public abstract void Action(CGameMain gameMain);
	
	#endregion 가상 함수들
}

// 승리
public class CMapActWin : CMapAction
{
	public CMapActWin()
	{
		Index = CMapAction.e_Action.win;
	}

	public override void Action(CGameMain gameMain)
	{
		// A win is ignored once the loss flag is set, and a loss once the win flag is set, so only
		// the first outcome sticks.
		if ((CSingleton<CClient>.Instance.GameMode.m_bLose))
			return;

		// Start time is recorded only on the first call; later calls set the flags again.
		if (!bStart)
		{
			WTime = gameMain.GameTime();
			
			bStart = true;
		}

		CSingleton<CClient>.Instance.GameMode.m_bWin = true;
		CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;
	}
}

// 실패
public class CMapActLose : CMapAction
{
	public CMapActLose()
	{
		Index = CMapAction.e_Action.lose;
	}

	public override void Action(CGameMain gameMain)
	{
		if ((CSingleton<CClient>.Instance.GameMode.m_bWin))
			return;

		CMissileManager mm = (CMissileManager)gameMain.Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

		CUIManager ui = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);

		if (!bStart)
		{
			bStart = true;

			WTime = gameMain.GameTime();
		}

		// All input is shut off and missiles cleared before switching to the result state.
		CSingleton<CInput>.Instance.EnableInput = false;
		CSingleton<CInput>.Instance.EnableMove = false;
		CSingleton<CInput>.Instance.EnableAttack = false;
		CSingleton<CInput>.Instance.EnableSkill = false;
		ui.evt.OnDisableInput();
		
		mm.ClearMissile();

		CSingleton<CClient>.Instance.GameMode.m_bLose = true;
		CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(0f, true);
	}
}

// 몬스터를 생성
public class CMapActCreateMonster : CMapAction
{
	private List< int >		Cards;			// 어떤 카드들로 보스들을 만들것인지 결정

	private List< string > RegenKeys; // Regen 키값으로 출생 위치 정보를 정함

	private stMapRegen.e_RegenType regenType;

	private float	SubTime;

	private float	IntervalTimer;

	private float ATimer;
	private bool bCreated;
	
	private bool bBossDead;
	private int iBoss;

	/// <summary>
	/// Next pass is throttled to at most once per second of real time.
	/// </summary>
	private float m_exceptionTime;	// 알 수 없는 버그로 인해.. 

	public CMapActCreateMonster(List< int > Cards, List< string > RegenKeys, stMapRegen.e_RegenType type, float Sub, float Interval)
	{
		Index			= CMapAction.e_Action.createMonster;
		this.Cards			= Cards;
		this.RegenKeys		= RegenKeys;
		regenType		= type;
		SubTime			= Sub;
		IntervalTimer	= Interval;
	}

	public override void Action(CGameMain gameMain)
	{
		if (!bStart)
		{
			bStart = true;

			WTime = gameMain.GameTime();
			// Set finished at once so the step is not held; a once-type regen clears it after
			// spawning to keep the step waiting.
			bFinish = true;
		}

		if (Time.time < m_exceptionTime + 1f) return;
		else m_exceptionTime = Time.time;

		bool bCreateMonsters = false;

		// First spawn happens only after SubTime has passed since the action began.
		if (!bCreated && WTime + SubTime < gameMain.GameTime())
		{
			// 한번만 생성하면 체크를 해제한다.
			bCreated = true;

			bCreateMonsters = true;

			ATimer = gameMain.GameTime();
		}

		if (regenType == stMapRegen.e_RegenType.once)
		{
			if (iBoss != 0 && !bBossDead)
			{
				CUnitManager um = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				
				CUnit unit = um.GetUnit(iBoss);
				// 알 수 없는 이유로 유닛매니저에 의해 유닛이 RemoveUnit 된 경우 참조문제가 발생하여 처리 루틴 추가.
				if (unit == null || (unit != null && unit.UnitInfo != null && unit.UnitInfo.m_bDie == true))
				{
					bBossDead = true;
					ATimer = gameMain.GameTime();
				}
			}

			// Once-type respawns only IntervalTimer after the tracked boss dies; spawn-type
			// repeats every IntervalTimer regardless.
			if (bBossDead && ATimer + IntervalTimer < gameMain.GameTime())
			{
				bBossDead = false;

				bCreateMonsters = true;
			}
		}

		if (regenType == stMapRegen.e_RegenType.spawn && bCreated && ATimer + IntervalTimer < gameMain.GameTime())
		{
			ATimer = gameMain.GameTime();
			
			bCreateMonsters = true;
		}

		if (bCreateMonsters)
		{
			CCardControl cc = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);

			// 만들 몬스터 정보를 카드에서 얻는다.
			int i = CSingleton<CRandomTable>.Instance.GetRandom(15, 0, Cards.Count);
			
			stCardInfo c = cc.GetCardInfo(Cards[i]);

			// 카드에 인덱스가 없는 경우에는 생성 하지 않는다.
			if (c.nIndex == 0) return;
			
			CUnitManager um = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

			CMapManager mapmg = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

			i = CSingleton<CRandomTable>.Instance.GetRandom(16, 0, RegenKeys.Count);

			List< stMapRegen > lRegen = mapmg.GetlstMapRegen(RegenKeys[i]);

			// Only the first regen entry for the chosen key gives the spawn place.
			um.ReserveCreateMonster( Cardinal, 0, 
									c.nIndex, lRegen[0].iIndex, false);

			if (regenType == stMapRegen.e_RegenType.once)
				bFinish = false;
		}
	}

	public List< int > GetCards
	{
		get { return Cards; }
	}

	public List< string > GetRegenKeys
	{
		get { return RegenKeys; }
	}

	public void SetSaveUnit(int unitID)
	{
		iBoss = unitID;
	}
}

// 몬스터를 파괴
// 해당 액션에 등록된 몬스터들만 파괴 시킴
public class CMapActDestroyMonster : CMapAction
{
	List< int >		Index;

	public CMapActDestroyMonster(List< int > index)
	{
		Type = CMapAction.e_Action.destroyMonster;
		Index = index;
	}

	public override void Action(CGameMain gameMain)
	{
		if (!bStart)
		{
			bStart = true;

			WTime = gameMain.GameTime();
		}

		CTriggerManager tm = (CTriggerManager)gameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		CUnitManager um = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

		foreach(CUnit unit in um.UserList)
		{
			if (unit == null)
				continue;

			if (unit.UnitType == CUnit.e_UnitType.user)
				continue;

			if (unit.UnitInfo == null)
				continue;

			if(unit.UnitInfo.m_bDie)
				continue;

			// An empty list removes every living non-player monster; otherwise only those whose
			// card index is listed.
			if (Index.Count <= 0 || Index.Contains(unit.ExcelInfo.nIndex))
			{
				unit.UnitInfo.m_bRemove = true;
				unit.Idle(false);

				// Fade starts after 0.3 s and the unit is removed at 1.3 s, after the 1 s fade
				// ends.
				tm.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + 0.3f, 1.0f, unit.iModelShaderLayer, "_Color"));
				tm.CreateTrigger(new CTriggerRemoveUnit(Time.time + 1.3f, 0.0f, unit.iUnitID));

				tm.RemoveTrigger(unit.iUnitID, typeof(CTriggerCreateMissile));
			}
		}

		// 몬스터 이펙트 제거
		if (Index.Count <= 0)
		{
			tm.CreateTrigger(new CTriggerClearMissile(Time.time, 0.0f));

			tm.RemoveTrigger(typeof(CTriggerCreateMissile));

			um.ClearReserveMonster();
		}
	}
}
