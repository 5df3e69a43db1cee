/*
 * Records the first run's game time in WTime, then asks the map manager to pause all monsters,
 * with fixed arguments false and true.
 */
using System;
using UnityEngine;

public class CMapActPauseAllMonster : CMapAction
{
	// Method

	public CMapActPauseAllMonster()
	{
		this.Index = e_Action.PauseAllMonster;
	}

	public override void Action(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(bStart == false)
		{
			WTime = gameMain.GameTime();
			bStart = true;
		}

		mapManager.PauseAllMonster(false, true);
	}
}
