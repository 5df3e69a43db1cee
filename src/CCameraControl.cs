/*
 * A control whose destroy, init and update steps do nothing; its file load only reports back to
 * the client singleton, adding to the count CClient checks before starting.
 */
using UnityEngine;

public class CCameraControl : CControl
{
	public CCameraControl( CControl.EControlID noType, float fInterval ) :
	base( noType, fInterval )
	{}
	
	//--------------------------------------------------
	public override void OnDestroy()
	{
	}
	
	//--------------------------------------------------
	public override void Init()
	{
	}
	
	//--------------------------------------------------
	public override void Update()
	{
	}
	//--------------------------------------------------
	public override void LoadFromFile()
	{
		CSingleton< CClient >.Instance.AddControlLoadComplete();
	}
}
