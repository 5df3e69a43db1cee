/*
 * Switches one kind of player input on or off in the shared CInput singleton when the map action
 * runs; disabling any input first notifies the UI event handler, while enabling notifies nothing.
 */
using System;
using UnityEngine;

public class CMapActActiveInput : CMapAction
{
	// Fields
	private CInput.e_InputType	mInputType;
	private bool		mbActive2;

	// Method
	public CMapActActiveInput(bool bActive, CInput.e_InputType eInputType)
	{
		this.Index = e_Action.ActiveInput;
		this.mbActive2 = bActive;
		this.mInputType = eInputType;
	}

	public override void Action(CGameMain gameMain)
	{
		if(mbActive2 == false)
		{
			CUIManager uiManager = (CUIManager)gameMain.Manager(CManager.EManagerID.MI_UI_MANAGER);
			uiManager.evt.OnDisableInput();
		}

		// Input types outside these four cases change no flag, though a disable still sends the UI
		// notice.
		switch(mInputType)
		{
		case CInput.e_InputType.move:
			CSingleton<CInput>.Instance.EnableMove = mbActive2;
			break;
		case CInput.e_InputType.aim:
			CSingleton<CInput>.Instance.EnableAim = mbActive2;
			break;
		case CInput.e_InputType.snap:
			CSingleton<CInput>.Instance.IsAutoAimInput = mbActive2;
			break;
		case CInput.e_InputType.shot:
			CSingleton<CInput>.Instance.EnableAttack = mbActive2;
			break;
		}
	}
}
