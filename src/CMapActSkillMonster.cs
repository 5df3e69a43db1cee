/*
 * Makes chosen monsters cast chosen skills: each unit in the unit manager's user list whose table
 * index appears in the unit key list casts every listed skill through the AI manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActSkillMonster : CMapAction
{
	// Fields
	// 스킬 쓸 몬스터의 ItemUnit키
	private List<int> mlstItemUnit;
	// 스킬의 Key
	private List<int> mlstSkillKey;

	// Method
	public CMapActSkillMonster(List<int> lstItemUnit, List<int> lstSkillKey)
	{
		this.Index = e_Action.skillMonster;
		this.mlstItemUnit = lstItemUnit;
		this.mlstSkillKey = lstSkillKey;
	}

	public override void Action(CGameMain gameMain)
	{
		if(bStart == false)
		{
			bStart = true;
			WTime = gameMain.GameTime();
		}

		CAIManager	aiManager = (CAIManager)gameMain.Manager(CManager.EManagerID.MI_AI_MANAGER);
		CUnitManager unitManager = (CUnitManager)gameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		
		// 가지고 있는 몬스터 체크
		CUnit	unit;
		for(int i = 0; i < unitManager.UserList.Count; ++i)
		{
			unit = unitManager.UserList[i];
			if(unit == null) continue;
			// Units of type 0 and units without UnitInfo are skipped.
			if((int)unit.UnitType == 0) continue;
			if(unit.UnitInfo == null) continue;
			
			// 비교
			for(int j = 0; j < mlstItemUnit.Count; ++j)
			{
				// A key listed twice repeats the casts, e.g. keys {5, 5} with two skills give four
				// casts per unit of index 5.
				if(unit.ExcelInfo.nIndex == mlstItemUnit[j])
				{
					// 스킬 사용
					for(int k = 0; k < mlstSkillKey.Count; ++k)
					{
						aiManager.CreateMonsterSkill(unit, mlstSkillKey[k], true, true, true);
					}
				}
			}
		}
	}
}
