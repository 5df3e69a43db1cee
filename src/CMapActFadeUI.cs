/*
 * Queues a fade on the UI element with the stored key through the UI event handler, using the
 * stored duration, direction and children flag on every run.
 */
using System;
using UnityEngine;

public class CMapActFadeUI : CMapAction
{
	// Fields
	private float				mfTime;
	private bool				mbFromTo;
	private bool				mbChildren;
	private string				mstrKey;

	// Method
	public CMapActFadeUI(string strKey, float nTime, bool nFromTo, bool nChildren)
	{
		this.Index = e_Action.FadeUI;
		this.mfTime = nTime;
		this.mbFromTo = nFromTo;
		this.mbChildren = nChildren;
		this.mstrKey = strKey;
	}

	public override void Action(CGameMain gameMain)
	{
		CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
		uiManager.evt.AddFadeUI(mstrKey, 0.0f, mfTime, mbFromTo, false, mbChildren, true);
	}
}
