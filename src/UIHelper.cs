using UnityEngine;

/// <summary>
/// UI edits for code that holds no screen: they go to the CUI of the scene that is showing.
/// </summary>
public static class UIHelper
{
	/// <summary>
	/// Same as CUI.EditUILabelText on the scene's screen; does nothing while no scene with a CUI
	/// is loaded.
	/// </summary>
	public static void EditUILabelText(string strObjName, string strText, string strKey)
	{
		CUI xUI = (CUI)Object.FindObjectOfType(typeof(CUI));
		if (xUI == null)
			return;

		xUI.EditUILabelText(strObjName, strText, strKey);
	}
}
