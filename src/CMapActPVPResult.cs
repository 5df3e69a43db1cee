/*
 * Ends a PvP match: it flags game over, compares the two players' HP percentages to pick win or
 * loss, and switches the event state to the result screen.
 */
using System;
using UnityEngine;

public class CMapActPVPResult : CMapAction
{
	// Method
	public CMapActPVPResult()
	{
		this.Index = e_Action.pvpResult;
	}

	public override void Action(CGameMain gameMain)
	{
		if(bStart == false)
		{
			bStart = true;
			WTime = gameMain.GameTime();
		}

		CSingleton<CClient>.Instance.GameMode.m_bIsGameOver = true;

		CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = unitManager.GetUserUnit();
		CUnit otherUnit = unitManager.GetOtherUserUnit(CSingleton<CClient>.Instance.GameUser.AccountID);
		
		// No opposing unit means a win; equal percentages, e.g. both at 40, set neither the win
		// nor the lose flag.
		if(otherUnit == null)
		{
			CSingleton<CClient>.Instance.GameMode.m_bWin = true;
		}
		else
		{
			float nPercent = CDefine.CalPercent(unit.UnitInfo.MaxHP, unit.UnitInfo.CUR_HP);
			float nOtherPercent = CDefine.CalPercent(otherUnit.UnitInfo.MaxHP, otherUnit.UnitInfo.CUR_HP);
			
			if(nPercent > nOtherPercent)
			{
				CSingleton<CClient>.Instance.GameMode.m_bWin = true;
			}
			else if(nPercent < nOtherPercent)
			{
				CSingleton<CClient>.Instance.GameMode.m_bLose = true;
			}
		}

		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(1.0f, true);
	}
}
