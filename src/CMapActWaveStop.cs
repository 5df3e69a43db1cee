/*
 * Records the first run's game time in WTime, then asks the map manager to stop the wave with the
 * stored key on every run.
 */
using System;
using UnityEngine;

public class CMapActWaveStop : CMapAction
{
	// Fields
	// wave정보 키
	private	int		mnKey;

	// Method
	public CMapActWaveStop(int nKey)
	{
		this.Index = e_Action.waveStop;
		this.mnKey = nKey;
	}

	public override void Action(CGameMain gameMain)
	{
		if(bStart == false)
		{
			bStart = true;
			WTime = gameMain.GameTime();
		}

		CMapManager mapManager = (CMapManager)gameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		mapManager.WaveStop(mnKey);
	}
}
