/*
 * Shows the step banner: it writes the stored text into the step label and plays the banner's
 * Animation.
 */
using System;
using UnityEngine;

public class CMapActPlayStepMessage : CMapAction
{
	// Fields
	// Text
	private string			mstrText;

	// Method
	public CMapActPlayStepMessage(string strText)
	{
		this.Index = e_Action.PlayStepMessage;
		this.mstrText = strText;
	}

	public override void Action(CGameMain gameMain)
	{
		CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
		Component comp = uiManager.evt.GetUI("step_set");
		
		if(bStart == false)
		{
			WTime = gameMain.GameTime();

			bStart = true;
		}
		
		// The start time is already set, so a missing banner or Animation leaves the action
		// started with nothing shown.
		if(comp == null)
		{
			return;
		}
		if(comp.gameObject.GetComponent<Animation>() == null)
		{
			return;
		}
		// A hidden banner is activated before its animation is played.
		if(comp.gameObject.activeInHierarchy == false)
		{
			comp.gameObject.SetActive(true);
		}
		
		uiManager.evt.EditUILabelText("step_txt", null, mstrText);
		comp.gameObject.GetComponent<Animation>().Play();
	}
}
