/*
 * Resumes the time conditions listed by key, recording the first run's game time in the inherited
 * WTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActContinueTimer : CMapAction
{
	// Fields
	// Condition 키
	private List<int>		mlstKey;

	// Method
	public CMapActContinueTimer(List<int> lstKey)
	{
		this.Index = e_Action.ContinueTimer;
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
			// Missing, ignored or non-time conditions are skipped, so the cast below only sees
			// conditions of kind time.
			if(tempCondition != null
				&& tempCondition.mbIgnore == false
				&& tempCondition.mCondition == CMapCondition.e_Condition.time)
			{
				((CMapConTime)tempCondition).Continue();
			}
        }
	}
}
