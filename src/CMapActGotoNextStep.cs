/*
 * Records the first run's game time in WTime, then tells the map manager to move to the next step
 * on every run.
 */
using System;
using UnityEngine;

public class CMapActGotoNextStep : CMapAction
{
	// Method
	public CMapActGotoNextStep()
	{
		this.Index = e_Action.GotoNextStep;
	}

	public override void Action(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(bStart == false)
		{
			WTime = gameMain.GameTime();
			bStart = true;
		}

		mapManager.GotoNextStep();
	}
}
