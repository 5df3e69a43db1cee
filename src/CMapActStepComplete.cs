/*
 * Raises the step counter in the player unit's buff manager by one, doing nothing when the player
 * unit or its buff manager is missing.
 */
using System;
using UnityEngine;

public class CMapActStepComplete : CMapAction
{
	// Method
	public CMapActStepComplete()
	{
		this.Index = e_Action.StepComplete;
	}

	public override void Action(CGameMain gameMain)
	{
		CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = unitManager.GetUserUnit();
		if(unit == null || unit.miBuffManager == null)
		{
			return;
		}

		unit.miBuffManager.mnStep++;
	}
}
