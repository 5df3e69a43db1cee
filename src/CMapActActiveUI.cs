/*
 * Forwards the stored UI key, active flag and stop-all flag to the UI manager's event handler on
 * every run, keeping no start time or other state of its own.
 */
using System;
using UnityEngine;

public class CMapActActiveUI : CMapAction
{
	// Fields
	// UI 활성화
	private bool	mbActive2;
	// 모든 작업 중지
	private bool	mbOtherStop;
	// UI 키
	private string	mstrKey;

	// Method
	public CMapActActiveUI(string strKey, bool bActive, bool bAll)
	{
		this.Index = e_Action.ActiveUI;
		this.mbActive2 = bActive;
		this.mbOtherStop = bAll;
		this.mstrKey = strKey;
	}

	public override void Action(CGameMain gameMain)
	{
		CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
		uiManager.evt.ActiveUI(mstrKey, mbActive2, mbOtherStop);
	}
}
