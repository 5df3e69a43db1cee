using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 리소스로 들어가기때문에 명칭이 같으면 LocalizeComponent가 작동됨. 꼭 부를것!
/// </summary>
public class CLocalization : MonoBehaviour
{
	static Dictionary<string, string> s_Dictionary;
	static TextAsset mAsset = null;
	public static string language
	{
		get
		{
			// Language is the loaded asset's name, or empty before any successful load.
			return (mAsset == null) ? string.Empty : mAsset.name;
		}
	}


	/// <summary>
	/// Uses the saved option language when set, otherwise the system language name such as English;
	/// Load falls back to English if no file matches.
	/// </summary>
	public static void Initialize()
	{
		COptionControl o = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if( o.Language == string.Empty )
		{
			Load( Application.systemLanguage.ToString() );
		}
		else
		{
			Load( o.Language );
		}
	}

	public static void Load( string strLanguage )
	{
		// Load the language file
		mAsset = ResourceSwitcher.Load("Localization/" + strLanguage, typeof(TextAsset)) as TextAsset;
		
		// Clear the previous dictionary
		if (s_Dictionary != null)
		{
			// The old dictionary is dropped before the new one is read, so while both files are
			// missing Get returns null for every key.
			s_Dictionary.Clear();
			s_Dictionary = null;
		}
		
		// Fall back to English if the language file doesn't exist
		if( mAsset == null )
		{
			mAsset = ResourceSwitcher.Load("Localization/English", typeof(TextAsset)) as TextAsset;
		}
		
		// Read the dictionary from the loaded file
		if( mAsset != null )
		{
			ByteReader reader = new ByteReader(mAsset);
			// Broadcasting OnLocalize only after the dictionary is filled lets every widget read
			// the new text straight away.
			s_Dictionary = reader.ReadDictionary();
			// Additional code -- notify ALL widgets to reset their values
			UIRoot.Broadcast("OnLocalize");
		}
	}

	/// <summary>
	/// Localize the specified value. Returns null if the key isn't found.
	/// </summary>

	public static string Localize(string key)
	{
		return Get( key );
	}

	public static string Get(string key)
	{
		string value;
		// Returns null both before any load and for an unknown key; callers must treat null as no
		// translation.
		return (s_Dictionary != null && s_Dictionary.TryGetValue(key, out value)) ? value : null;
	}
}
