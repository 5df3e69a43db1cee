/*
 * Records the first run's game time in the inherited WTime, then asks the map manager to resume
 * all monsters on every run.
 */
using System;
using UnityEngine;

public class CMapActContinueAllMonster : CMapAction
{
	// Method
	public CMapActContinueAllMonster()
	{
		this.Index = e_Action.ContinueAllMonster;
	}

	public override void Action(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(bStart == false)
		{
			WTime = gameMain.GameTime();
			bStart = true;
		}

		mapManager.ContinueAllMonster(true);
	}
}
