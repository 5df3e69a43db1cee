/*
 * Writes the stored text into the mission label and restarts that label's alpha tween so the new
 * text appears.
 */
using System;
using UnityEngine;

public class CMapActMissionText : CMapAction
{
	// Fields
	// 미션 텍스트
	private string			mstrMissionText;

	// Method
	public CMapActMissionText(string strMissionText)
	{
		this.Index = e_Action.MissionText;
		this.mstrMissionText = strMissionText;
	}

	public override void Action(CGameMain gameMain)
	{
		CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
		Component comp = uiManager.evt.GetUI("txt_step_mission");
		
		if(bStart == false)
		{
			WTime = gameMain.GameTime();

			bStart = true;
		}
		
		// The start time is already set here, so a missing label or tween leaves the action
		// started with nothing shown.
		if(comp == null)
		{
			return;
		}
		TweenAlpha tA = comp.gameObject.GetComponent<TweenAlpha>();
		if(tA == null)
		{
			return;
		}
		
		uiManager.evt.EditUILabelText("txt_step_mission", null, mstrMissionText);
		tA.Reset(false);
		tA.Play(true);
	}
}
