/*
 * Extends the deadline of each listed time condition by a fixed amount, capped by a constant
 * allowance minus any time already overdue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActEditTime : CMapAction
{
	// Fields
	// 상수
	private float			mnConstantTime;
	private float			mnMaxTime;
	// Condition 키
	private List<int>		mlstKey;

	// Method
	public CMapActEditTime(List<int> lstKey, float nMaxTime, float nConstantTime)
	{
		this.Index = e_Action.EditTime;
		this.mnConstantTime = nConstantTime;
		this.mnMaxTime = nMaxTime;
		this.mlstKey = lstKey;
	}

	public override void Action(CGameMain gameMain)
	{
		if(bStart == false)
		{
			WTime = gameMain.GameTime();
			bStart = true;
		}
		
		if(mlstKey == null) return;

		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        foreach(int key in mlstKey)
        {
        	CMapCondition tempCondition = mapManager.GetMapCondition(key);
			if(tempCondition != null
				&& tempCondition.mbIgnore == false
				&& tempCondition.mCondition == CMapCondition.e_Condition.time)
			{
				CMapConTime tempTime = (CMapConTime)tempCondition;

				// 소비된 시간 체크
				float nTimeSub = tempTime.nTime - gameMain.GameTime();
				if(nTimeSub > 0) nTimeSub = 0;	// Pause 상태일 경우
				// After the clamp nTimeSub is either zero or the negative overshoot, so the cap
				// shrinks by it, e.g. constant 30 and 5 s overdue give a cap of 25.
				float nMaxTime = mnConstantTime + nTimeSub;

				float nAdd = nTimeSub;
				// With mnMaxTime 10 the add is 10 unless the cap is lower, so being 28 s overdue
				// against constant 30 adds only 2.
				if(nTimeSub < mnMaxTime) nAdd = mnMaxTime;
				if(nAdd > nMaxTime) nAdd = nMaxTime;
				
				tempTime.mbExpFirst = true;
				tempTime.AddTime(nAdd);
			}
        }
	}
}
