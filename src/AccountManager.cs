using System;

/// <summary>
/// The platform account: asks the sign-in for the player's account and hands the answer to the
/// callback the screen registered, and shares images through the signed-in account. An answer is
/// "token" + AUTH_RESULT_SEPERATOR + "nickname", or "failed" + AUTH_RESULT_SEPERATOR when there is
/// no account.
/// </summary>
public class AccountManager
{
	private static AccountManager s_instance;

	public static AccountManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AccountManager();
			}
			return s_instance;
		}
	}

	public static readonly string[] AUTH_RESULT_SEPERATOR = { "__RESULT_SEP__" };

	public static bool m_bAutoLogin = false;      // keep the saved login token at start

	public static bool m_bSDKLoginDone = false;   // the sign-in answered with an account

	private Action<string> m_AuthAccountCallback;

	public void SetAuthAccountCallback(Action<string> callback)
	{
		m_AuthAccountCallback = callback;
	}

	/// <summary>
	/// Registers the callback and asks the Google sign-in for the account.
	/// </summary>
	public void AuthAccount(Action<string> callback)
	{
		SetAuthAccountCallback(callback);
		CSoomlaManager.Instance.SoomlaLoginGoogle();
	}

	/// <summary>
	/// The sign-in's answer; it goes to the registered callback once.
	/// </summary>
	public void OnAuthAccount(string strResult)
	{
		Action<string> callback = m_AuthAccountCallback;
		m_AuthAccountCallback = null;

		if (callback != null)
		{
			callback(strResult);
		}
	}

	/// <summary>
	/// Shares the image file at strPath to Facebook with the share text of its reward type.
	/// </summary>
	public void ShareImage(string strPath, CUnitControl.E_SHARE_REWARD_TYPE eRewardType)
	{
		string strMessage = CLocalization.Get("script_facebookshare_msg_type" + ((int)eRewardType).ToString());
		CSoomlaManager.Instance.ShareImageFile(Soomla.Profile.Provider.FACEBOOK, strMessage, strPath, (int)eRewardType);
	}
}
