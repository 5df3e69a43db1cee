/*
 * Drives the boot screen as a per-frame state machine whose current and pending states live in the
 * shared CState singleton: first logo, second logo, account login, version check, asset-bundle
 * patch download, then loading the title scene. Awake loads saved data, settings, receipts and
 * localization before the UI is built, and Start fits the resolution and clears the progress bars.
 * Update acts on a state only once curPatchState equals prePatchState, and it adopts a change only
 * after fPatch_ShowUI_time has passed, so a state can delay the next one. The version and patch
 * coroutines come from ResourceSwitcher; this class polls its flags and restarts a coroutine when
 * progress stalls for ten seconds.
 */
using Soomla;
using System.Collections;
using UnityEngine;

public class CPatchUI : CUI
{
    /// <summary>
    /// Keeps the version coroutine from being started again every frame. It is cleared when a
    /// restart request or a stall stops coroutines, so the next frame starts it again. In
    /// non-bundle mode it is simply set true.
    /// </summary>
    private bool m_bIsPatchProcess_mode;
    /// <summary>
    /// Shared by two states. In versionCheck it guards the update popup, and in fileCheck it guards
    /// the patch download coroutine, with the same reset-on-stall behaviour as
    /// m_bIsPatchProcess_mode.
    /// </summary>
    private bool m_bIsProcessFileCheck;

    /// <summary>
    /// Starting at -10 makes the first watchdog test (-10 + 10 &lt; Time.time) pass on the first
    /// frame with a positive time. Every reset puts it back to -10.
    /// </summary>
    private float m_fLastCheckTime = -10f;
    /// <summary>
    /// Progress and file name recorded at the last watchdog check. An empty name means nothing has
    /// been recorded yet, so the first check only records and never restarts.
    /// </summary>
    private float m_fLastBundleLoadingPer = 0f;
    private string m_sLastLoadingName = string.Empty;

    /// <summary>
    /// UI 초기화
    /// </summary>
    private void Awake()
    {
        // The static mode is copied from CDefine on every Awake.
        CPatchUI.eMode = CDefine.URL_MODE;

        CSingleton<CState>.Instance.game_state = CState.GAME_STATE.GAME_STATE_PATCH;

        CFileControl control_file = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        // Saved file data is loaded first; onAccountCompleted later writes it back with SaveFile.
        control_file.LoadFile();

        CSoundControl control_sound = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        // The sound control keeps a reference back to this UI instance.
        control_sound.m_patch_ui = this;

        ResourceSwitcher.Init();
        LoadDefaultSettingXML();
        ReceiptFile.Load();

        // Localization is initialized before InitUI and before the key lookups such as
        // "script_check_version" and "script_name_guest" used later.
        CLocalization.Initialize();

        InitUI();

        // These stay hidden at first. The companyLogo state shows title_base_set after its fades,
        // and versionCheck shows Title_Leap.
        ActiveUI("title_base_set", false);
        ActiveUI("Btt_login", false);
        
        ActiveUI("Title_Leap", false);

        PushManager.Instance.CancelAlarm();
    }
    
    /// <summary>
    /// 실제 로딩 UI 초기화
    /// </summary>
    void Start()
    {
        // Keeps the device awake while files download.
        UnityEngine.Screen.sleepTimeout = (int)SleepTimeout.NeverSleep; // 절전 모드 정지
        float fScreenRational = (float)Screen.height / (float)Screen.width;
        // Fits the screen to the GUI_SIZE_800 aspect. Example: 1280x1024 gives a ratio of 0.8 >
        // 0.6, so the width stays 1280 and the height becomes GUI_SIZE_800.y * (1280 /
        // GUI_SIZE_800.x), truncated to int. A ratio of exactly 0.6 leaves the resolution
        // unchanged.
        if (fScreenRational > 0.6f)
        {
            float fResoutionWidth = Screen.width / CDefine.GUI_SIZE_800.x;
            int nResoutionHeight = (int)(CDefine.GUI_SIZE_800.y * fResoutionWidth);
            Screen.SetResolution(Screen.width, nResoutionHeight, false);
        }
        else if (fScreenRational < 0.6f)
        {
            float fResoutionHeight = Screen.height / CDefine.GUI_SIZE_800.y;
            int nResoutionWidth = (int)(CDefine.GUI_SIZE_800.x * fResoutionHeight);
            Screen.SetResolution(nResoutionWidth, Screen.height, false);
        }

        // Both bars start empty; fileCheck fills them from ResourceSwitcher each frame.
        EditUISpriteFillAmount("progress_bar", 0f);
        EditUISpriteFillAmount("progress_bar_total", 0f);
        EditUILabelText("txt_Version", "Ver. " + ResourceSwitcher.GetCurrentVersion());
        
        ActiveUI("title_GRB_all", false);

        CSoomlaManager.Instance.Init();
    }

    /// <summary>
    /// 패치 실행
    /// </summary>
    void Update()
    {
        // The client is updated before the state logic, every frame, in every state.
        CSingleton<CClient>.Instance.Update();
        UpdateUI();

        // A new state is adopted only when its scheduled time has arrived. Resetting the time to 0
        // lets any later change be adopted on the next frame unless that state schedules its own
        // delay.
        if (CSingleton<CState>.Instance.prePatchState != CSingleton<CState>.Instance.curPatchState &&
            CSingleton<CState>.Instance.fPatch_ShowUI_time <= Time.time)
        {
            CSingleton<CState>.Instance.prePatchState = CSingleton<CState>.Instance.curPatchState;
            CSingleton<CState>.Instance.fPatch_ShowUI_time = 0f;
        }

        // The state body runs every frame while the states match. One-shot states (the two logos
        // and termsCheck) move curPatchState away at once, so their body runs only one time.
        if (CSingleton<CState>.Instance.prePatchState == CSingleton<CState>.Instance.curPatchState)
        {

            switch (CSingleton<CState>.Instance.prePatchState)
            {
                // Shows the first logo and hides it after 2 s. The next state is scheduled for the
                // same moment, so the second logo starts as the first disappears.
                case CState.E_PATCH_STATE.kakaoLogo:
                    {
                        ActiveUI("kakao_logo", true);
                        ActiveUI("kakao_logo", false, false, 2f);

                        CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.companyLogo;
                        CSingleton<CState>.Instance.fPatch_ShowUI_time = Time.time + 2f;
                    }
                    break;

                case CState.E_PATCH_STATE.companyLogo:
                    {
                        // Timeline: the fades use 0.3 s and 3 s values, and title_base_set appears
                        // after 0.3 + 3 + 0.3 = 3.6 s, the same moment termsCheck is adopted.
                        float fDelay1 = 0.3f;
                        float fDelay2 = 3f;
                        float fDelay3 = 0.3f;

                        AddFadeUI("company_logo", 1f, fDelay1, true, false, true, false);
                        AddFadeUI("company_logo", fDelay1 + fDelay2, fDelay3, false, true, true, false);
                        ActiveUI("title_base_set", true, true, fDelay1 + fDelay2 + fDelay3);

                        CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.termsCheck;
                        CSingleton<CState>.Instance.fPatch_ShowUI_time = Time.time + fDelay1 + fDelay2 + fDelay3;

                        COptionControl control_option = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        // The logo sound plays only when the option value nLogoSound is 0.
                        if (control_option.nLogoSound == 0)
                        {
                            CSoundControl control_sound = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                            control_sound.AudioSourceSinglePlay("fx_logo_sound");
                        }
                    }
                    break;

                case CState.E_PATCH_STATE.termsCheck:
                    {
                        // AccountManagerLogin switches the state to max, so login is requested
                        // once. The auth callback later sets versionCheck.
                        AccountManagerLogin();
                    }
                    break;
                case CState.E_PATCH_STATE.versionCheck:
                    {
                        // These UI calls repeat every frame while in versionCheck.
                        ActiveUI("Loding_IMG", true);
                        ActiveUI("Title_Leap", true);
                        ActiveUI("txt_state", true);
                        
                        EditUILabelText("txt_state", null, "script_check_version");
                        // In asset-bundle mode nothing happens until the default settings have
                        // loaded. In other modes the version step is marked finished at once.
                        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eAssetbundle)
                        {
                            if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete())
                            {
                                if (m_bIsPatchProcess_mode == false)
                                {
                                    m_bIsPatchProcess_mode = true;
                                    StartCoroutine(ResourceSwitcher.DownLoadVersionPathXML());
                                }
                                if (ResourceSwitcher.bIsVersionStop == false)
                                {
                                    // An externally raised restart request stops every coroutine
                                    // on this behaviour and clears the start guard and stop flag,
                                    // so the next frame starts the version download again from a
                                    // fresh watchdog state.
                                    if (ResourceSwitcher.m_bIsReversionProcessAble == true)
                                    {
                                        ResourceSwitcher.m_bIsReversionProcessAble = false;
                                        CDefine.DebugLog("reversion" + ResourceSwitcher.m_bIsReversionProcessAble);

                                        StopAllCoroutines();
                                        m_bIsPatchProcess_mode = false;
                                        ResourceSwitcher.bIsVersionStop = false;
                                        m_fLastCheckTime = -10f;
                                        m_fLastBundleLoadingPer = 0f;
                                        m_sLastLoadingName = string.Empty;
                                    }
                                    // Stall watchdog, run at most once every 10 s. Example: at
                                    // t=20 it records file A at 0.4. If at t=30.01 it is still
                                    // file A at 0.4, coroutines are stopped and the cleared guard
                                    // restarts the download on the next frame.
                                    if (m_fLastCheckTime + 10f < Time.time)
                                    {
                                        m_fLastCheckTime = Time.time;
                                        // An exact float comparison. Any change in percent or file
                                        // name counts as progress and only refreshes the snapshot.
                                        if (m_sLastLoadingName != string.Empty && m_fLastBundleLoadingPer == ResourceSwitcher.DownloadingPercent && m_sLastLoadingName == ResourceSwitcher.LoadingFileName)
                                        {
                                            CDefine.DebugLog(m_sLastLoadingName);
                                            CDefine.DebugLog(m_fLastCheckTime + " : " + Time.time);
                                            CDefine.DebugLog("reversion");
                                            StopAllCoroutines();
                                            m_bIsPatchProcess_mode = false;
                                            ResourceSwitcher.bIsVersionStop = false;
                                            m_fLastBundleLoadingPer = 0f;
                                            m_sLastLoadingName = string.Empty;
                                        }
                                        else
                                        {
                                            m_fLastBundleLoadingPer = ResourceSwitcher.DownloadingPercent;
                                            m_sLastLoadingName = ResourceSwitcher.LoadingFileName;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_bIsPatchProcess_mode = true;
                            ResourceSwitcher.bIsVersionStop = true;
                        }

                        if (ResourceSwitcher.bIsVersionStop == true)
                        {
                            // When the server build is newer than the local build, the popup
                            // coroutine starts once and the state stays in versionCheck. Otherwise
                            // the flow moves on to fileCheck.
                            if (ResourceSwitcher.iBuildVersion > ResourceSwitcher.GetBuildVersion())
                            {
                                if (m_bIsProcessFileCheck == false)
                                {
                                    m_bIsProcessFileCheck = true;
                                    StartCoroutine(PopupVersionAgreementOK(0.0f));
                                }
                            }
                            else
                            {
                                EditUILabelText("txt_Version", "Ver. " + ResourceSwitcher.GetCurrentVersion());
                                // Moving on resets the watchdog and shows the progress bar set.
                                // m_bIsProcessFileCheck is still false on this path, so fileCheck
                                // starts the patch download.
                                CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.fileCheck;

                                m_fLastCheckTime = -10f;
                                m_fLastBundleLoadingPer = 0f;
                                m_sLastLoadingName = string.Empty;

                                ActiveUI("txt_state", false);
                                ActiveUI("progress_bar_set", true);
                                EditUILabelText("txt_loading", ResourceSwitcher.LoadingName);
                            }
                        }
                    }
                    break;
                case CState.E_PATCH_STATE.fileCheck:
                    {
                        // Mirrors versionCheck, using m_bIsProcessFileCheck, bIsFileStop and
                        // m_bIsRepatchProcessAble in place of the version flags.
                        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eAssetbundle)
                        {
                            if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete())
                            {
                                if (m_bIsProcessFileCheck == false)
                                {
                                    m_bIsProcessFileCheck = true;
                                    StartCoroutine(ResourceSwitcher.DownloadPatch());
                                }
                                if (ResourceSwitcher.bIsFileStop == false)
                                {
                                    if (ResourceSwitcher.m_bIsRepatchProcessAble == true)
                                    {
                                        ResourceSwitcher.m_bIsRepatchProcessAble = false;
                                        CDefine.DebugLog("repatch" + ResourceSwitcher.m_bIsRepatchProcessAble);

                                        StopAllCoroutines();
                                        m_bIsProcessFileCheck = false;
                                        ResourceSwitcher.bIsFileStop = false;
                                        m_fLastCheckTime = -10f;
                                        m_fLastBundleLoadingPer = 0f;
                                        m_sLastLoadingName = string.Empty;
                                    }
                                    if (m_fLastCheckTime + 10f < Time.time)
                                    {
                                        m_fLastCheckTime = Time.time;
                                        if (m_sLastLoadingName != string.Empty && m_fLastBundleLoadingPer == ResourceSwitcher.DownloadingPercent && m_sLastLoadingName == ResourceSwitcher.LoadingFileName)
                                        {
                                            CDefine.DebugLog(m_sLastLoadingName);
                                            CDefine.DebugLog(m_fLastCheckTime + " : " + Time.time);
                                            CDefine.DebugLog("repatch");
                                            StopAllCoroutines();
                                            m_bIsProcessFileCheck = false;
                                            ResourceSwitcher.bIsFileStop = false;
                                            m_fLastBundleLoadingPer = 0f;
                                            m_sLastLoadingName = string.Empty;
                                        }
                                        else
                                        {
                                            m_fLastBundleLoadingPer = ResourceSwitcher.DownloadingPercent;
                                            m_sLastLoadingName = ResourceSwitcher.LoadingFileName;
                                        }
                                    }
                                }
                                // The bars are refreshed every frame while the default settings
                                // are loaded, whether or not a restart happened this frame.
                                EditUISpriteFillAmount("progress_bar", ResourceSwitcher.DownloadingPercent);
                                EditUISpriteFillAmount("progress_bar_total", ResourceSwitcher.TotalDownloadingPercent);
                                EditUILabelText("txt_loading", ResourceSwitcher.LoadingName);
                            }
                        }
                        else
                        {
                            m_bIsProcessFileCheck = true;
                            ResourceSwitcher.bIsFileStop = true;
                        }

                        // When the patch finishes, the bar is hidden and the final state is set.
                        // That state hands over to GoToTitleScene.
                        if (ResourceSwitcher.bIsFileStop == true)
                        {
                            ActiveUI("progress_bar_set", false);

                            CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.kakao;
                            m_fLastCheckTime = -10f;
                            m_fLastBundleLoadingPer = 0f;
                            m_sLastLoadingName = string.Empty;

                        }
                    }
                    break;

                case CState.E_PATCH_STATE.kakao:
                    {
                        GoToTitleScene();
                    }
                    break;
            }
        }

        // Both checks read the same key press, but their prePatchState conditions are disjoint.
        // After the first logo state a confirmation popup opens, and during it the app quits
        // directly, unless ExistProcessEscape reports something to close.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CSingleton<CState>.Instance.prePatchState > CState.E_PATCH_STATE.kakaoLogo &&
                ExistProcessEscape() == false)
            {
                OpenQuitPopup();
            }
        }
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CSingleton<CState>.Instance.prePatchState <= CState.E_PATCH_STATE.kakaoLogo &&
                ExistProcessEscape() == false)
            {
                Application.Quit();
            }
        }
    }

    #region ACTION_CALLBACK_LIST

    /// <summary>
    /// Receives the login result. The literal failure string and any result that splits into fewer
    /// than two parts both fall back to the localized guest name. Otherwise the first part goes to
    /// PW and the second becomes both names, and the SDK login is marked done. Every path ends in
    /// onAccountCompleted.
    /// </summary>
    private void AuthAccountCallback( string result )
    {
        COptionControl control_option = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl control_file = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        // 인증 실패시! 게스트 아이디 사용
        if (result.Equals("failed__RESULT_SEP__"))
        {
            CSingleton<CNetClient>.Instance.m_strNickName = CLocalization.Get("script_name_guest");
            CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.m_strNickName;

            onAccountCompleted();
        }
        else
        {
            // 밸리데이션 체크
            string[] a_result = result.Split(AccountManager.AUTH_RESULT_SEPERATOR, System.StringSplitOptions.None);
            // Example: "p" + separator + "Name" splits into ["p", "Name"], so PW is "p" and
            // GoogleName and m_strNickName are "Name".
            if (a_result.Length > 1)
            {
                CSingleton<CNetClient>.Instance.PW = a_result[0];
                CSingleton<CNetClient>.Instance.GoogleName = a_result[1];
                CSingleton<CNetClient>.Instance.m_strNickName = CSingleton<CNetClient>.Instance.GoogleName;
                
                AccountManager.m_bSDKLoginDone = true;
                onAccountCompleted();
            }
            else
            {
                // As with the explicit failure above, the guest name is used.
                CSingleton<CNetClient>.Instance.m_strNickName = CLocalization.Get("script_name_guest");
                CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.m_strNickName;

                onAccountCompleted();
            }
        }
    }

    /// <summary>
    /// ( 계정 처리 ) 매니져 인증 처리
    /// </summary>
    void AccountManagerLogin()
    {
        // Setting max, which has no case in Update, stops termsCheck from requesting login again
        // while the callback is pending.
        CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.max;
        AccountManager.Instance.AuthAccount(AuthAccountCallback);
    }

	#endregion

	#region UI_ACTION_CALLBACK_LIST



    void EH_btn_AccountOK()
    {
        // Both checkboxes must be ticked. Otherwise the term popup opens and the state does not
        // change.
        CSingleton<CGlobalUI>.Instance.bIsTermsAcceptedValue = (GetUICheckbox("terms_Checkbox") && GetUICheckbox("users_Checkbox") == true) ? true : false;
        if (CSingleton<CGlobalUI>.Instance.bIsTermsAcceptedValue)
        {
            ActiveUI("term_Panel", false);
            CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.versionCheck;
        }
        else
            OpenTermPopup();
    }

    void EH_btn_AccountCancel()
    {
        OpenQuitPopup();
    }

    /// <summary>
    /// Saves file data, advances to versionCheck, then registers for push messages.
    /// </summary>
    void onAccountCompleted()
    {
        CFileControl control_file = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        control_file.SaveFile();

        CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.versionCheck;

        PushManager.Instance.GCMRegistration();
    }
    
    /// <summary>
    /// 타이틀씬 이동;
    /// </summary>
    void GoToTitleScene()
    {
        //타이틀 씬으로 이동
        ActiveUI("Title_Leap", false);
        ActiveUI("txt_state", true);

        EditUILabelText("txt_state", null, "script_loading_resource");


        // 패치 완료 후 바로 타이틀 씬으로 이동.
        CSingleton<CNetClient>.Instance.bIsNetworkConnectFailed = false;
        // The network-failure flag is cleared before the title scene load starts.
        StartCoroutine(LoadScene(CDefine.TITLE_SCENE_NUMBER));
    }

    void OpenQuitPopup()
    {
        // The popup count becomes a suffix. For example, a count of 2 gives
        // "popup_set_ok_no(Clone)2" and "Btt_popup_set_ok_no_ok2". The same suffix is appended to
        // every name looked up afterwards, so each lookup targets this popup instance.
        GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
        string strOverCount = PopupUICount().ToString();
        AddDynamicUI(obj.transform, "Anchor", strOverCount);

        AddPopupUI("popup_set_ok_no(Clone)" + strOverCount);
        
        ActiveUI("popup_set_ok_no(Clone)" + strOverCount, true);

        EditButtonLinkScript("Btt_popup_set_ok_no_ok" + strOverCount, this, UIButtonMessage.Trigger.OnClick);
        // The OK button calls EH_btn_Quit_OK and the No button calls RemovePopupUI, both on this
        // script.
        EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + strOverCount, "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_popup_set_ok_no_no" + strOverCount, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strOverCount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditUILabelText("txt_popup_set_ok_no_contents" + strOverCount, "Are you sure you want to quit the game?");
    }


    void OpenTermPopup()
    {
        ActiveUI("popup_term_Panel", true);

        // The OK button of the term popup is wired to CloseTermPopup on this script.
        EditButtonLinkScript("Btt_term_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_term_ok", "CloseTermPopup", UIButtonMessage.Trigger.OnClick);
    }

    void CloseTermPopup()
    {
        ActiveUI("popup_term_Panel", false);
    }

    void LoopingLoadImage()
    {
        float fLastCellDelay = 0.0f;
        // Scans loading_bg4 and its children, inactive ones included. The delay kept is that of
        // the last tweener found, not the largest; it is 0 when there are none.
        Component[] aCom = GetUI("loading_bg4").GetComponentsInChildren<Component>(true);
        for (int j = 0; j < aCom.Length; ++j)
        {
            if (IsUITweenerType(aCom[j]))
            {
                UITweener tweener = (UITweener)aCom[j];

                fLastCellDelay = tweener.delay;
            }
        }
        StartCoroutine(LoopingLoadImage(fLastCellDelay));
    }

    IEnumerator LoopingLoadImage(float fDelay)
    {
        // After that delay, the loading image is shown again and the tweeners of all four loading
        // backgrounds are enabled.
        yield return new WaitForSeconds(fDelay);

        ActiveUI("Loding_IMG", true);
        SetTweenerEnable("loading_bg1", true);
        SetTweenerEnable("loading_bg2", true);
        SetTweenerEnable("loading_bg3", true);
        SetTweenerEnable("loading_bg4", true);
    }
    #endregion
    /// <summary>
    /// Server address set this boot uses, taken from CDefine.URL_MODE on Awake.
    /// </summary>
    public static int eMode;
}
