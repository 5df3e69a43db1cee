/*
 * Clears the complete flag on the action stored under the given key in the map manager's action
 * table; a key not in the table is ignored.
 */
using System;
using UnityEngine;

public class CMapActReStartAct : CMapAction
{
	// Fields
	private int		mnRestart;

	// Method
	public CMapActReStartAct(int nRestart)
	{
		this.Index = e_Action.ReStartAct;
		this.mnRestart = nRestart;
	}

	public override void Action(CGameMain gameMain)
	{
		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(mapManager.MapActions.ContainsKey(mnRestart))
		{
			mapManager.MapActions[mnRestart].IsComplete = false;
		}
	}
}
