using UnityEngine;

/// <summary>
/// The control that reaches the screen's UI from code that holds no CUI: each call goes to the
/// CUI of the scene that is showing.
/// </summary>
public class CInterfaceControl : CControl
{
	public CInterfaceControl( CControl.EControlID noType, float fInterval ) :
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
		// Loads nothing but must still report, or IsControlLoadComplete never becomes true.
		CSingleton< CClient >.Instance.AddControlLoadComplete();
	}

	//--------------------------------------------------
	// The scene's screen; null while no scene with a CUI is loaded.
	CUI CurUI()
	{
		return ( CUI )Object.FindObjectOfType( typeof( CUI ) );
	}

	//--------------------------------------------------
	public Component GetUI( string pcName )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return null;

		return xUI.GetUI( pcName );
	}

	//--------------------------------------------------
	public void ActiveUI( string pcName, bool bActive, bool bChildren )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return;

		xUI.ActiveUI( pcName, bActive, bChildren );
	}

	//--------------------------------------------------
	public Texture2D GetTexture2D( string pcName )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return null;

		return xUI.GetTexture2D( pcName );
	}

	//--------------------------------------------------
	public bool IsExistPopUIName( string strPopupName )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return false;

		return xUI.IsExistPopUIName( strPopupName );
	}

	//--------------------------------------------------
	public bool RemoveDynamicUI( string pcName )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return false;

		return xUI.RemoveDynamicUI( pcName );
	}

	//--------------------------------------------------
	public bool AddDynamicUI( Transform ui, string strA, string strB )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return false;

		return xUI.AddDynamicUI( ui, strA, strB );
	}

	//--------------------------------------------------
	// Coroutines run on the screen's CUI, so they stop with the scene.
	public void StartCoroutine( string methodName, object value )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return;

		xUI.StartCoroutine( methodName, value );
	}

	//--------------------------------------------------
	public void StopCoroutine( string methodName )
	{
		CUI xUI = CurUI();
		if ( xUI == null )
			return;

		xUI.StopCoroutine( methodName );
	}
}
