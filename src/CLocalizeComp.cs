using UnityEngine;
/// <summary>
/// Localize Component는 CLocalization.Load로 load된 file에 있는 내용과 자신에게 붙어있는 문자열을 매치시킨다.
/// </summary>
public class CLocalizeComp : MonoBehaviour 
{
	public string m_strKey = null;

	bool forceUpdate;
	string mLanguage;

	/// <summary>
	/// Start forces a first localize; later OnEnable calls localize again so a widget hidden during
	/// a language switch catches up.
	/// </summary>
	void Start()
	{
		forceUpdate = true;
		Localize();
	}

	void OnLocalize()
	{
		// Skips widgets already showing the current language, so repeated broadcasts cost little.
		if (mLanguage != CLocalization.language)
		{
			Localize();
		}
	}

	void OnEnable()
	{
		if (forceUpdate)
		{
			Localize();
		}
	}


	public void Localize()
	{
		string strValue = string.IsNullOrEmpty(m_strKey) ? null : CLocalization.Get(m_strKey);
		
		if (strValue != null)
		{
			UIWidget w = GetComponent<UIWidget>();

			UILabel lbl = w as UILabel;
			UISprite sp = w as UISprite;

			if (lbl != null)
			{
				// If this happens to be a UILabel, also check if it has a UIInput.
				// If it does, then it's the input's label that's being localized, not this one.
				UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

				// A label inside an input only gets the placeholder text, so what the user typed
				// is not overwritten.
				if (input != null && input.label == lbl)
				{
					input.defaultText = strValue;
				}
				else
				{
					lbl.text = strValue;
				}
			}
			else if (sp != null)
			{
				// For sprites the translated value is a sprite name, and the sprite is resized to
				// that image's native size.
				sp.spriteName = strValue;
				sp.MakePixelPerfect();
			}
			// Language is recorded only on success, so a missing key leaves the widget retrying on
			// every broadcast.
			mLanguage = CLocalization.language;
		}
	}

}
