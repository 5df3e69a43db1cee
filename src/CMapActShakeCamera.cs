/*
 * Shakes the camera left-right for type 0 or up-down for type 1 after setting fixed shake options,
 * and vibrates the device when the vibrate option's value is 0.
 */
using System;
using UnityEngine;

public class CMapActShakeCamera : CMapAction
{
	// Fields
	private float		mnForce;
	private int			mnType;

	// Method
	public CMapActShakeCamera(int nType, float nForce)
	{
		this.Index = e_Action.ShakeCamera;
		this.mnType = nType;
		this.mnForce = nForce;
	}

	public override void Action(CGameMain gameMain)
	{
		CCameraManager cameraManager = (CCameraManager)gameMain.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		cameraManager.SetShakeOption(0.05f, 30.0f);
		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if((int)optionControl.EVibrate == 0)
		{
			Handheld.Vibrate();
		}
		// Any other type sets the options and may vibrate but starts no shake.
		switch(mnType)
		{
		case 0:
			cameraManager.StartLeftRightShake(mnForce);
			break;
		case 1:
			cameraManager.StartUpDownShake(mnForce);
			break;
		}
	}
}
