/*
 * Runs the in-game options popup as a Unity component. On first access it finds or creates one
 * shared instance. ShowOptionPopup builds the popup through a CUI, paints each setting from
 * COptionControl in ON_COLOR or OFF_COLOR, and links each button by method name to a private
 * handler. Those handlers toggle the settings or start Google or Facebook login through
 * CSoomlaManager, and the login results come back through AuthAccountCallback and the
 * Enable*LoginButton methods. The handlers use mCUI, so ShowOptionPopup must run first; settings
 * are persisted through CFileControl.SaveFile.
 */
using System;
using UnityEngine;

public class OptionManager : MonoBehaviour
{
    private static OptionManager mInstance;
    /// <summary>
    /// On first access this looks for an OptionManager already in the scene and otherwise creates a
    /// GameObject named OptionManager to hold one. Unity's overloaded == treats a destroyed
    /// component as null, so an instance destroyed later is found again or recreated on the next
    /// access.
    /// </summary>
    public static OptionManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(OptionManager)) as OptionManager;
                if (mInstance == null)
                {
                    mInstance = new GameObject("OptionManager").AddComponent<OptionManager>();
                }
            }
            return mInstance;
        }
    }
    /// <summary>
    /// This is the CUI passed to ShowOptionPopup and is null until that call. EH_BTN_CLOSE sets
    /// nothing back to null, so it stays set after the popup closes. The music, SFX, vibration and
    /// close handlers use it without a null check, while the Enable*LoginButton methods check it
    /// because login callbacks can arrive before any popup is shown.
    /// </summary>
    protected CUI mCUI;

    /// <summary>
    /// Channels are written as 0–255 values divided by 255 because Unity's Color takes 0–1 floats;
    /// for example, 121/255 is about 0.475. Because these are public fields on a MonoBehaviour,
    /// values set in the inspector replace these initializers.
    /// </summary>
    public Color OFF_COLOR = new Color(255.0f / 255.0f, 121.0f / 255.0f, 0 / 255.0f, 1.0f);
    public Color ON_COLOR = new Color(0.0f, 163.0f / 255.0f, 161.0f / 255.0f, 1.0f);

    private void Update()
    {
        // This component ticks CClient once per frame.
        CSingleton<CClient>.Instance.Update();

        // Escape closes the popup only while the CUI has it registered under its clone name.
        if (Input.GetKeyDown(KeyCode.Escape) && mCUI != null &&
            mCUI.IsExistPopUIName("popup_option(Clone)") == true)
        {
            EH_BTN_CLOSE();
        }
    }

    public void ShowOptionPopup(CUI aUI)
    {
        mCUI = aUI;

        // Removes whatever popup the CUI currently holds before the options popup is added.
        mCUI.RemovePopupUI();

        // Unity names the instantiated copy "popup_option(Clone)". AddPopupUI, the Escape check in
        // Update and GameObject.Find in EH_BTN_LANGUAGE all depend on that exact name.
        GameObject popupObject = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_option"));
        mCUI.AddDynamicUI(popupObject.transform, "Anchor", string.Empty);
        mCUI.AddPopupUI("popup_option(Clone)");
        // Here the text argument is null and a key starting with script_ is passed. The ON/OFF
        // labels further down do the reverse: literal text with a null key.
        mCUI.EditUILabelText("txt_option", null, "script_txt_option");

        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        
        // Every line of the Localization/Language text asset is appended to the prefab's list in
        // file order. A duplicate line gives a duplicate entry. The popup is a fresh instance on
        // each call, so entries do not pile up across openings.
        UIPopupList aa = (UIPopupList)popupObject.transform.GetComponentInChildren(typeof(UIPopupList));
        TextAsset txtAsset = ResourceSwitcher.Load("Localization/Language", typeof(TextAsset)) as TextAsset;
        ByteReader reader = new ByteReader(txtAsset);
        while (reader.canRead)
        {
            string line = reader.ReadLine();
            if (line == null)
                break;
            aa.items.Add(line);
        }

        // Preselects the saved language.
        aa.value = OptionControl.Language;
       
        // EditButtonLinkScript sets this component as the target, and EditButtonLinkFunction names
        // the method as a string. NGUI's UIButtonMessage delivers the click by message name, so
        // private handlers are reached, and renaming a handler breaks its button without a compile
        // error. A language is applied only when Btt_Language is clicked, not when the list
        // selection changes.
        mCUI.EditButtonLinkScript("Btt_Language", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_Language", "EH_BTN_LANGUAGE", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("txt_option_Language", null, "script_option_language");

        //google
        if (OptionControl.isGoogleLogin == true)
        {
            mCUI.SetUISpriteColor("Background_google_signin", ON_COLOR);
            mCUI.EditUILabelText("txt_google_signin", null, "script_option_connect");
        }
        else
        {
            mCUI.SetUISpriteColor("Background_google_signin", OFF_COLOR);
            mCUI.EditUILabelText("txt_google_signin", null, "script_option_disconnect");
        }
        mCUI.EditButtonLinkScript("Btt_google_signin", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_google_signin", "EH_BTN_GOOGLE_SIGNIN", UIButtonMessage.Trigger.OnClick);

        if (OptionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
        {
            mCUI.SetUISpriteColor("Background_music", ON_COLOR);
            mCUI.EditUILabelText("txt_music", "ON", null);
        }
        else
        {
            mCUI.SetUISpriteColor("Background_music", OFF_COLOR);
            mCUI.EditUILabelText("txt_music", "OFF", null);
        }
        mCUI.EditButtonLinkScript("Btt_music", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_music", "EH_BTN_MUSIC", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("txt_option_music", null, "script_option_music");

        if (OptionControl.EFx == COptionControl.E_FX.FX_ON)
        {
            mCUI.SetUISpriteColor("Background_SFX", ON_COLOR);
            mCUI.EditUILabelText("txt_SFX", "ON", null);
            
        }else{
            mCUI.SetUISpriteColor("Background_SFX", OFF_COLOR);
            mCUI.EditUILabelText("txt_SFX", "OFF", null);
           
        }
        mCUI.EditButtonLinkScript("Btt_SFX", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_SFX", "EH_BTN_SFX", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("txt_option_SFX", null, "script_option_soundeffect");

        if (OptionControl.isFacebookLogin == true)
        {
            mCUI.SetUISpriteColor("Background_facebook", ON_COLOR);
            mCUI.EditUILabelText("txt_facebook", null, "script_option_connect");
        }
        else
        {
            mCUI.SetUISpriteColor("Background_facebook", OFF_COLOR);
            mCUI.EditUILabelText("txt_facebook", null, "script_option_disconnect");
        }
        mCUI.EditButtonLinkScript("Btt_facebook", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_facebook", "EH_BTN_FACEBOOK", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("txt_option_Facebook", null, "script_txt_facebook_login");

        if (OptionControl.EVibrate == COptionControl.E_VIBRATE.VIBRATE_ON)
        {
            mCUI.SetUISpriteColor("Background_vibration", ON_COLOR);
            mCUI.EditUILabelText("Label_vibration", "ON", null);    
        }
        else
        {
            mCUI.SetUISpriteColor("Background_vibration", OFF_COLOR);
            mCUI.EditUILabelText("Label_vibration", "OFF", null);   
        }
        mCUI.EditButtonLinkScript("Btt_vibration", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_vibration", "EH_BTN_VIBRATION", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("txt_option_vibration", null, "script_option_vibration");

        mCUI.EditButtonLinkScript("Btt_Close", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_Close", "EH_BTN_CLOSE", UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkScript("Btt_Help", this, UIButtonMessage.Trigger.OnClick);
        mCUI.EditButtonLinkFunction("Btt_Help", "EH_BTN_QnA", UIButtonMessage.Trigger.OnClick);
        mCUI.EditUILabelText("Label_help", null, "script_option_help");

        mCUI.EditUILabelText("txt_option_google", null, "script_txt_google_login");
    }

    /// <summary>
    /// The callback is registered before login or logout starts so the result reaches
    /// AuthAccountCallback. isGoogleLogin is not changed here; it changes only when
    /// EnableGoogleLoginButton runs.
    /// </summary>
    private void EH_BTN_GOOGLE_SIGNIN()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        AccountManager.Instance.SetAuthAccountCallback(AuthAccountCallback);
        if (OptionControl.isGoogleLogin == true)
        {
            CSoomlaManager.Instance.SoomlaLogoutGoogle();
        }
        else
        {
            CSoomlaManager.Instance.SoomlaLoginGoogle();
        }
    }

    /// <summary>
    /// Expects "id" and "name" joined by AUTH_RESULT_SEPERATOR. Fewer than two parts counts as failure,
    /// and extra parts are ignored.
    /// </summary>
    public void AuthAccountCallback(string aAccountInfo)
    {
        // This must be an exact match with the failure literal. On failure the nickname and Google
        // name are reset to the localized guest name, but only while Play Games reports no
        // authenticated user.
        if (aAccountInfo.Equals("failed__RESULT_SEP__") == true)
        {
            if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == false)
            {
                CSingleton<CNetClient>.Instance.m_strNickName = CLocalization.Get("script_name_guest");
                CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.m_strNickName;
            }
            EnableGoogleLoginButton(false);
        }
        else
        {
            // StringSplitOptions.None keeps empty parts, so an account followed by the separator
            // and nothing else still yields two parts and counts as success with an empty name.
            // For example, "abc" + separator + "Kim" gives Account "abc" and name "Kim".
            string[] id_name = aAccountInfo.Split(AccountManager.AUTH_RESULT_SEPERATOR, StringSplitOptions.None);

            if (id_name.Length > 1)
            {
                GameServer.CGameClient GameClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                
                // Account, names and the server update change only while Play Games reports no
                // authenticated user. When it does report one, the stored values stay as they are
                // but the button still turns on.
                if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == false)
                {
                    CSingleton<CNetClient>.Instance.Account = id_name[0];
                    CSingleton<CNetClient>.Instance.GoogleName = id_name[1];

                    CSingleton<CNetClient>.Instance.m_strNickName = CSingleton<CNetClient>.Instance.GoogleName;
                    // Sends the current local ID with the new account and name to the game server
                    // so it can update this player's record.
                    GameClient.SendC_GS_UPDATE_ID(CSingleton<CNetClient>.Instance.ID, CSingleton<CNetClient>.Instance.Account,
                        CSingleton<CNetClient>.Instance.GoogleName);
                }
                EnableGoogleLoginButton(true);
            }
            else
            {
                if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == false)
                {
                    CSingleton<CNetClient>.Instance.m_strNickName = CLocalization.Get("script_name_guest");
                    CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.m_strNickName;
                }
                EnableGoogleLoginButton(false);
            }
        }

        // This runs after every outcome, so the player name label (the guest name after a failure)
        // and the profile image are refreshed whenever the file control's UI item exists.
        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        if (fileControl.m_clsNGUIControlItem != null)
        {
            fileControl.m_clsNGUIControlItem.EditUILabelText("txt_player_name", CSingleton<CNetClient>.Instance.m_strNickName, null);
            fileControl.m_clsNGUIControlItem.ResetProfileImage("img_player_profile");
        }
    }

    /// <summary>
    /// Flips the sound enum, applies it with SetSound and repaints the row. Nothing is saved here;
    /// saving happens in EH_BTN_CLOSE.
    /// </summary>
    private void EH_BTN_MUSIC()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (OptionControl.ESound == COptionControl.E_SOUND.SOUND_ON)
        {
            OptionControl.ESound = COptionControl.E_SOUND.SOUND_OFF;
            OptionControl.SetSound();
            mCUI.SetUISpriteColor("Background_music", OFF_COLOR);
            mCUI.EditUILabelText("txt_music", "OFF", null);
        }
        else
        {
            OptionControl.ESound = COptionControl.E_SOUND.SOUND_ON;
            OptionControl.SetSound();
            mCUI.SetUISpriteColor("Background_music", ON_COLOR);
            mCUI.EditUILabelText("txt_music", "ON", null);
        }
    }

    /// <summary>
    /// Same pattern as EH_BTN_MUSIC, using SetFX for the effects setting. It too is saved only when
    /// the popup closes.
    /// </summary>
    private void EH_BTN_SFX()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (OptionControl.EFx == COptionControl.E_FX.FX_ON)
        {
            OptionControl.EFx = COptionControl.E_FX.FX_OFF;
            OptionControl.SetFX();

            mCUI.SetUISpriteColor("Background_SFX", OFF_COLOR);
            mCUI.EditUILabelText("txt_SFX", "OFF", null);
        }
        else
        {
            OptionControl.EFx = COptionControl.E_FX.FX_ON;
            OptionControl.SetFX();

            mCUI.SetUISpriteColor("Background_SFX", ON_COLOR);
            mCUI.EditUILabelText("txt_SFX", "ON", null);

        }
    }

    /// <summary>
    /// Unlike the Google handler, this registers no callback. isFacebookLogin changes only through
    /// EnableFacebookLoginButton.
    /// </summary>
    private void EH_BTN_FACEBOOK()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (OptionControl.isFacebookLogin == true)
        {
            CSoomlaManager.Instance.SoomlaLogoutFacebook();
        }
        else
        {
            CSoomlaManager.Instance.SoomlaLoginFacebook();
        }
    }

    private void EH_BTN_QnA()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // Any language other than the three mapped below, including an empty value, falls back to
        // "eng". For example, "German" maps to "ger". The nation code and language code are
        // appended to the query as they are.
        string helpLanguage = "eng";

        switch (OptionControl.Language)
        {
            case "Spanish":
                helpLanguage = "spa";
                break;
            case "German":
                helpLanguage = "ger";
                break;
            case "French":
                helpLanguage = "fra";
                break;
        }
        Application.OpenURL("http://support.example/help/?q=" + CSingleton<CNetClient>.Instance.NationCode +
            "&lng=" + helpLanguage);
    }

    /// <summary>
    /// Unlike music and SFX, this only stores the enum and calls no apply method. The change is
    /// saved when the popup closes.
    /// </summary>
    private void EH_BTN_VIBRATION()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (OptionControl.EVibrate == COptionControl.E_VIBRATE.VIBRATE_ON)
        {
            OptionControl.EVibrate = COptionControl.E_VIBRATE.VIBRATE_OFF;
            mCUI.SetUISpriteColor("Background_vibration", OFF_COLOR);
            mCUI.EditUILabelText("Label_vibration", "OFF", null);
        }
        else
        {
            OptionControl.EVibrate = COptionControl.E_VIBRATE.VIBRATE_ON;
            mCUI.SetUISpriteColor("Background_vibration", ON_COLOR);
            mCUI.EditUILabelText("Label_vibration", "ON", null);
        }
    }

    private void EH_BTN_CLOSE()
    {
        // The Escape key in Update also reaches this handler. Saving after removing the popup
        // persists the music, SFX and vibration changes made while it was open.
        mCUI.RemovePopupUI();
        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        fileControl.SaveFile();
    }

    /// <summary>
    /// Applies the language picked in the popup's list: stores it, reloads the texts and saves the
    /// file. Picking the language already in use changes nothing.
    /// </summary>
    private void EH_BTN_LANGUAGE()
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        GameObject popupObject = GameObject.Find("popup_option(Clone)");
        // The popup is found by its clone name. If it has already been closed, nothing is applied.
        if (popupObject == null)
            return;

        UIPopupList languageList = (UIPopupList)popupObject.transform.GetComponentInChildren(typeof(UIPopupList));
        // A missing list or an empty selection is ignored, just like picking the language already
        // in use.
        if (languageList == null || string.IsNullOrEmpty(languageList.value) || languageList.value == OptionControl.Language)
            return;

        OptionControl.Language = languageList.value;
        CLocalization.Load(OptionControl.Language);

        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        fileControl.SaveFile();
    }

    /// <summary>
    /// Called by AuthAccountCallback with the login outcome. It sets isGoogleLogin, repaints the
    /// row only if a CUI has been given, and saves the file on every call, even when the flag
    /// already had that value.
    /// </summary>
    public void EnableGoogleLoginButton(bool aEnable)
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        if (aEnable == true)
        {
            OptionControl.isGoogleLogin = true;
             
            if (mCUI != null)
            {
                mCUI.SetUISpriteColor("Background_google_signin", ON_COLOR);
                mCUI.EditUILabelText("txt_google_signin", null, "script_option_connect");
            }
        }
        else
        {
            OptionControl.isGoogleLogin = false;
            if (mCUI != null)
            {
                mCUI.SetUISpriteColor("Background_google_signin", OFF_COLOR);
                mCUI.EditUILabelText("txt_google_signin", null, "script_option_disconnect");
            }    
        }
        fileControl.SaveFile();
    }

    /// <summary>
    /// Mirrors EnableGoogleLoginButton for Facebook: it sets isFacebookLogin, repaints the row when
    /// mCUI is set, and saves the file on every call.
    /// </summary>
    public void EnableFacebookLoginButton(bool aEnable)
    {
        COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        if (aEnable == true)
        {
            OptionControl.isFacebookLogin = true;

            if (mCUI != null)
            {
                mCUI.SetUISpriteColor("Background_facebook", ON_COLOR);
                mCUI.EditUILabelText("txt_facebook", null, "script_option_connect");
            }
        }
        else
        {
            OptionControl.isFacebookLogin = false;
            if (mCUI != null)
            {
                mCUI.SetUISpriteColor("Background_facebook", OFF_COLOR);
                mCUI.EditUILabelText("txt_facebook", null, "script_option_disconnect");
            }    
        }
        fileControl.SaveFile();
    }
}
