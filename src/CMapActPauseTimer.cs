/*
 * Pauses the time conditions listed by key, recording the first run's game time in WTime;
 * CMapActContinueTimer resumes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActPauseTimer : CMapAction
{
	// Fields
	// Condition 키
	private List<int>		mlstKey;

	// Method
	public CMapActPauseTimer(List<int> lstKey)
	{
		this.Index = e_Action.PauseTimer;
		this.mlstKey = lstKey;
	}

	public override void Action(CGameMain gameMain)
	{
		if(bStart == false)
		{
			WTime = gameMain.GameTime();
			bStart = true;
		}
		
		// The start time is set before this check, so a null key list still marks the action
		// started.
		if(mlstKey == null) return;

		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        foreach(int key in mlstKey)
        {
        	CMapCondition tempCondition = mapManager.GetMapCondition(key);
			// A second pause has no effect, since CMapConTime.Pause keeps the remaining time saved
			// by the first.
			if(tempCondition != null
				&& tempCondition.mbIgnore == false
				&& tempCondition.mCondition == CMapCondition.e_Condition.time)
			{
				((CMapConTime)tempCondition).Pause(gameMain);
			}
        }
	}
}
