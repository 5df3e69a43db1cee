/*
 * Resets the game camera to the stored horizontal and vertical values, passing a fixed 30 as the
 * third argument on every run.
 */
using System;
using UnityEngine;

public class CMapActResetCam : CMapAction
{
	// Fields
	private float		mnHorizontal;
	private float		mnVertical;

	// Method
	public CMapActResetCam(float nHorizontal, float nVertical)
	{
		this.Index = e_Action.ResetCam;
		this.mnHorizontal = nHorizontal;
		this.mnVertical = nVertical;
	}

	public override void Action(CGameMain gameMain)
	{
		CCameraManager cameraManager = (CCameraManager)gameMain.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		cameraManager.mGamecam.Reset(mnHorizontal, mnVertical, 30.0f);
	}
}
