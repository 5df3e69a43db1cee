/*
 * Activates a tutorial: the script's integer type is cast to the tutorial control's enum at
 * construction, and each run passes it with the option and the UI event handler to the tutorial
 * control.
 */
using System;
using UnityEngine;

public class CMapActTutorial : CMapAction
{
	// Fields
	private CTutorialControl.e_Type		meType;
	private int							mnOption;

	// Method
	public CMapActTutorial(int Type, int nOption)
	{
		this.Index = e_Action.Tutorial;
		this.meType = (CTutorialControl.e_Type)Type;
		this.mnOption = nOption;
	}

	public override void Action(CGameMain gameMain)
	{
		CTutorialControl tutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
		CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
		tutorialControl.ActivateTutorial(uiManager.evt, meType, mnOption);
	}
}
