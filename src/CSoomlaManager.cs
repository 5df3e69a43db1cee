using UnityEngine;
using System.Collections;
using System.IO;
using Soomla.Profile;

/// <summary>
/// The game's bridge to the social profile plug-in: Google and Facebook sign-in, the screenshot
/// that is shared and its upload. Results go back to the screen that is showing (its CUI), and the
/// account result to AccountManager.
/// </summary>
public class CSoomlaManager
{
	private static CSoomlaManager s_instance;

	public static CSoomlaManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new CSoomlaManager();
			}
			return s_instance;
		}
	}

	private const string SCREENSHOT_FILE_NAME = "temp_screen_shot.png";

	public string m_strTitle = string.Empty;      // title of the share post

	public string m_strMessage = string.Empty;    // text of the share post

	public int m_iShareFacebookType;              // CUnitControl.E_SHARE_REWARD_TYPE of the share

	public Texture2D m_tex;                       // the last screenshot, shown in the share popup

	public void Init()
	{
		SoomlaProfile.Initialize();
	}

	public void SoomlaLoginGoogle()
	{
		Login(Provider.GOOGLE);
	}

	public void SoomlaLogoutGoogle()
	{
		SoomlaProfile.Logout(Provider.GOOGLE);
	}

	public void SoomlaLoginFacebook()
	{
		Login(Provider.FACEBOOK);
	}

	public void SoomlaLogoutFacebook()
	{
		SoomlaProfile.Logout(Provider.FACEBOOK);
	}

	/// <summary>
	/// A finished sign-in goes to the screen's onLoginFinished; a sign-in that did not happen is
	/// reported to the account callback as the failure string.
	/// </summary>
	private void Login(Provider provider)
	{
		SoomlaProfile.Login(provider);

		if (SoomlaProfile.IsLoggedIn(provider))
		{
			CUI xUI = CurUI();
			if (xUI != null)
			{
				xUI.onLoginFinished(provider);
			}
		}
		else
		{
			AccountManager.Instance.OnAuthAccount("failed" + AccountManager.AUTH_RESULT_SEPERATOR[0]);
		}
	}

	/// <summary>
	/// Shares the last screenshot with a title; an empty message uses m_strMessage.
	/// </summary>
	public void SoomlaShareImage(Provider provider, string strTitle, string strMessage, int iShareType)
	{
		m_iShareFacebookType = iShareType;

		if (string.IsNullOrEmpty(strMessage))
		{
			strMessage = m_strMessage;
		}

		ShareImageFile(provider, strTitle + "\n" + strMessage, ScreenshotPath(), iShareType);
	}

	/// <summary>
	/// Uploads the image file to the provider's wall. The screen's ShareImageCallback gets "TRUE"
	/// once the upload is handed to a signed-in provider, "FALSE" when nobody is signed in.
	/// </summary>
	public void ShareImageFile(Provider provider, string strMessage, string strPath, int iShareType)
	{
		m_iShareFacebookType = iShareType;

		CUI xUI = CurUI();

		if (SoomlaProfile.IsLoggedIn(provider) == false || File.Exists(strPath) == false)
		{
			if (xUI != null)
			{
				xUI.ShareImageCallback("FALSE", string.Empty, iShareType);
			}
			return;
		}

		SoomlaProfile.UploadImage(provider, strMessage, strPath);

		if (xUI != null)
		{
			xUI.ShareImageCallback("TRUE", string.Empty, iShareType);
		}
	}

	/// <summary>
	/// Captures the screen at the end of this frame into m_tex and into the share file. A UI
	/// name given in oHideUI is hidden for the capture.
	/// </summary>
	public IEnumerator SoomlaTakeScreenshot(object oHideUI)
	{
		CUI xUI = CurUI();
		string strHideUI = oHideUI as string;

		if (xUI != null && string.IsNullOrEmpty(strHideUI) == false)
		{
			xUI.ActiveUI(strHideUI, false, true);
		}

		// ReadPixels reads only a frame that has finished rendering.
		yield return new WaitForEndOfFrame();

		ScreenshotDestroy();

		int width = Screen.width;
		int height = Screen.height;
		m_tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		m_tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		m_tex.Apply();

		string strPath = ScreenshotPath();
		if (File.Exists(strPath))
		{
			File.Delete(strPath);
		}
		File.WriteAllBytes(strPath, m_tex.EncodeToPNG());

		if (xUI != null && string.IsNullOrEmpty(strHideUI) == false)
		{
			xUI.ActiveUI(strHideUI, true, true);
		}
	}

	/// <summary>
	/// Takes the screenshot after fDelay seconds, counted in real time when bRealTime is set and
	/// in game time (slowed with Time.timeScale) otherwise.
	/// </summary>
	public IEnumerator SoomlaTakeScreenshotDelay(float fDelay, string strHideUI, bool bRealTime)
	{
		if (bRealTime)
		{
			float fEndTime = Time.realtimeSinceStartup + fDelay;
			while (Time.realtimeSinceStartup < fEndTime)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(fDelay);
		}

		IEnumerator capture = SoomlaTakeScreenshot(strHideUI);
		while (capture.MoveNext())
		{
			yield return capture.Current;
		}
	}

	public void ScreenshotDestroy()
	{
		if (m_tex != null)
		{
			Object.Destroy(m_tex);
			m_tex = null;
		}
	}

	private string ScreenshotPath()
	{
		return Path.Combine(Application.persistentDataPath, SCREENSHOT_FILE_NAME);
	}

	// The scene's screen; null while no scene with a CUI is loaded.
	private CUI CurUI()
	{
		return (CUI)Object.FindObjectOfType(typeof(CUI));
	}
}
