/*
 * Plays the sound with the stored key through the sound manager on every run, passing false as the
 * second argument.
 */
using System;
using UnityEngine;

public class CMapActPlaySound : CMapAction
{
	// Fields
	// Sound 키
	private string			mstrKey;

	// Method
	public CMapActPlaySound(string strKey)
	{
		this.Index = e_Action.PlaySound;
		this.mstrKey = strKey;
	}

	public override void Action(CGameMain gameMain)
	{
		CSoundManager soundManager = (CSoundManager)gameMain.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		soundManager.Play(mstrKey, false);
	}
}
