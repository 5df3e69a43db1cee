/*
 * Drives the title screen: it initializes client state and UI, then waits in Update for the
 * network login to complete. After that it either enables the play button or takes the player
 * through the account-withdrawal cancel flow. m_eState moves from LOADWAIT to COMPLETE, or to
 * DISACCOUNTWAIT while withdrawal popups are open; a confirmed cancellation that needs a new login
 * sends it and returns to LOADWAIT. Popup buttons call handlers by name, and a "delete" tag stored
 * on a popup button chooses between the reset-and-relogin path and the plain continue path.
 * Blocked or declining players are sent back to the patch scene.
 */
using UnityEngine;
using GameServer;

public class CTitleUI : CUI
{
	private enum E_TITLE_STATE : int
	{
		LOADWAIT,
		RENAMEWAIT,
		DISACCOUNTWAIT,
		COMPLETE,
	}

	/// <summary>
	/// Starts as LOADWAIT, the enum's first value, so Update begins polling the login as soon as
	/// the scene runs.
	/// </summary>
	private E_TITLE_STATE m_eState;
	
	public CTitleUI()
	{
	}

	void Awake()
	{
		m_strCurUI = CDefine.SCENE_NAME_TITLE;
		CSingleton<CState>.Instance.game_state = CState.GAME_STATE.GAME_STATS_TITLE;
		CSingleton<CClient>.Instance.Init();
		CLocalization.Initialize();
		
		InitUI();
		Init3DUI();
	}
	
	// Use this for initialization
	void Start () 
	{
		//화면이 꺼지지 않도록 한다.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//화면 해상도를 복구한다.
        float aspect = (float)Screen.height / (float)Screen.width;
        // Above 0.6 height-to-width, the width is kept and the height becomes GUI_SIZE_800.y times
        // width / GUI_SIZE_800.x. Below 0.6, the height is kept and the width is scaled the same
        // way from GUI_SIZE_800.x. Exactly 0.6 is left as it is.
        if(aspect > 0.6f)
        {
            float increaseScale = Screen.width / CDefine.GUI_SIZE_800.x;
            int resultHeightSize = (int)(CDefine.GUI_SIZE_800.y * increaseScale);
            Screen.SetResolution(Screen.width, resultHeightSize, false);
        }        
        else if(aspect < 0.6f)
        {
            float increaseScale = (float)Screen.height / CDefine.GUI_SIZE_800.y;
            int resultHeightSize = (int)(CDefine.GUI_SIZE_800.x * increaseScale);
            Screen.SetResolution(resultHeightSize, Screen.height, false);
        }

		//버젼정보를 표시한다.
		EditUILabelText("txt_Version", "Ver. " + ResourceSwitcher.GetCurrentVersion(), null);
	
		//공지사항을 읽어온다.
		CNoticeControl noticeControl = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
		noticeControl.SetNoticeData();
		ActiveUI("title_GRB_all",false,true);

		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		// The flag is used once: the auth callback is set before the Google login starts so the
		// result reaches OptionManager. Clearing the flag stops a later run of this Start from
		// logging in again.
		if(optionControl.m_bFBLogin)
		{
			AccountManager.Instance.SetAuthAccountCallback(OptionManager.Instance.AuthAccountCallback);
			optionControl.m_bFBLogin = false;
			CSoomlaManager.Instance.SoomlaLoginGoogle();
		}

		optionControl.isGoogleLogin = Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.GOOGLE);
	}
	
	// Update is called once per frame
	void Update () 
	{
		CSingleton<CClient>.Instance.Update();
		UpdateUI();
	
		// Hidden every frame until the network layer reports completion, so the button cannot be
		// pressed before the login ends.
		if(CSingleton<CNetClient>.Instance.m_bComplete == false)
		{
			ActiveUI("Btt_play",false,true);
		}
	
		// While the login is awaited the game server's replies are read too, so a refused login is shown.
		if(m_eState == E_TITLE_STATE.LOADWAIT)
			SetClient();

		// If the login completes with neither flag set, the state stays LOADWAIT and both checks
		// repeat next frame.
		if(m_eState == E_TITLE_STATE.LOADWAIT && CSingleton<CNetClient>.Instance.m_bComplete)
		{
			if(CSingleton<CClient>.Instance.GameUser.bDisAccountStart)
			{
				m_eState = E_TITLE_STATE.DISACCOUNTWAIT;
				DisAccountCancelPopup();
			}
			else if(CSingleton<CNetClient>.Instance.LoginStart)
			{
				ActiveUI("txt_state", false, true);
				ActiveUI("Btt_play", true, true);
				m_eState = E_TITLE_STATE.COMPLETE;
			}

			SetClient();
		}
		
		//android 환경
		if(Input.GetKeyDown(KeyCode.Escape) && !ExistProcessEscape())
		{
			// Opens on every such press, each time as a separately numbered popup.
			OpenQuit();
		}
	}
	
	public override void NetworkMessageParser(CGamePacket.SUB sub, NetworkLibrary.Packet.PKS_PACKET packet)
	{
		switch((CGamePacket.SUB)sub)
		{
			case CGamePacket.SUB.GS_C_DIS_ACCOUNT_CANCEL:ProcessGS_C_DIS_ACCOUNT_CANCEL(packet as CGamePacket.GS_C_DIS_ACCOUNT_CANCEL);break;
			// A refused login is kept out of the client's error packets, so its error is shown here.
			case CGamePacket.SUB.GS_C_RES_LOGIN:if(packet.sError != 0) NetworkPacketError((CommonNet.ErrorNum)packet.sError);break;
		}
	}
	
	//로그인 처리
	void EH_btn_Login()
	{
		// Does nothing until the server has assigned a nonzero user sequence. A blocked account
		// gets a popup whose OK runs Block_Out instead of entering the game.
		if(CSingleton<CNetClient>.Instance.UserSeq != 0)
		{
			if(!CSingleton<CNetClient>.Instance.m_bIsBlock)
			{
				SetUIButtonEnabled("EH_btn_Login", false, true);
				EH_btn_GoMain();
			}
			else
			{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("다음과 같은 사유로 블럭되었습니다.\n" + CSingleton<CNetClient>.Instance.m_sBlockContent, null, "Block_Out", this);
			}
		}
	}
	
	#region Network
	//탈퇴 취소 결과 처리
	void ProcessGS_C_DIS_ACCOUNT_CANCEL(CGamePacket.GS_C_DIS_ACCOUNT_CANCEL packet)
	{
		// EH_btn_popup_empty is called first, even when the reply carries an error.
		EH_btn_popup_empty();
		CDefine.DebugLog("GS_C_DIS_ACCOUNT_CANCEL error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
	
		if(packet.sError != 0)
		{
			return;
		}
	
		// code.b decides whether the follow-up popup carries the "delete" tag, which
		// EH_btn_DisAccountCancelComplete reads to choose a new login.
		if(packet.code.b)
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("탈퇴 처리가 취소되었습니다.\n게임에 접속합니다.","delete","EH_btn_DisAccountCancelComplete",this);
		}
		else
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("탈퇴 처리가 취소되었습니다.\n게임에 접속합니다.",null,"EH_btn_DisAccountCancelComplete",this);
		}
	}
	#endregion

	void EH_btn_DisAccountCancelComplete(object e)
	{
		CSingleton<CClient>.Instance.GameUser.bDisAccountStart = false;
		
		string strUI = string.Empty;
		// The tag set when the popup was built is read back from the clicked button; a missing tag
		// counts as the plain continue path.
		if(GetUIData(((GameObject)e).name, UIButtonMessage.Trigger.OnClick) != null)
			strUI = (string)GetUIData(((GameObject)e).name, UIButtonMessage.Trigger.OnClick);
			
		if(!string.IsNullOrEmpty(strUI) && strUI == "delete")
		{
			// Both flags are cleared before the login request, so Update waits for the new reply
			// rather than acting on the old completed one.
			CSingleton<CNetClient>.Instance.m_bComplete = false;
			CSingleton<CNetClient>.Instance.LoginStart = false;
			CGameClient gsclient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			gsclient.SendC_GS_REQ_LOGIN(ResourceSwitcher.GetCurrentVersion(),CSingleton<CNetClient>.Instance.ID,CSingleton<CNetClient>.Instance.m_strNickName,string.Empty);
			m_eState = E_TITLE_STATE.LOADWAIT;
		}
		else
		{
			ActiveUI("Btt_play", true, true);
			ActiveUI("txt_state", false, true);
			m_eState = E_TITLE_STATE.COMPLETE;
		}
	
		RemovePopupUI("popup_set_ok(Clone)");
	}
	
	void OpenQuit()
	{
		GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
		// The current popup count becomes a suffix on every object name, so stacked quit popups
		// keep distinct names for their button links.
		string popupCount = PopupUICount().ToString();
		AddDynamicUI(popup.transform , "Anchor" , popupCount);
		AddPopupUI("popup_set_ok_no(Clone)" + popupCount);
		ActiveUI("popup_set_ok_no(Clone)" + popupCount , true , true);
		
		EditButtonLinkScript("Btt_popup_set_ok_no_ok"+popupCount , this , UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_ok_no_ok"+popupCount , "EH_btn_Quit_OK" , UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_set_ok_no_no"+popupCount , this , UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_ok_no_no"+popupCount , "RemovePopupUI" , UIButtonMessage.Trigger.OnClick);
		EditUILabelText("txt_popup_set_ok_no_contents"+popupCount,"Are you sure you want to quit the game?",null);
	}
	#region 
	
	/// <summary>
	/// Left empty, so the back action does nothing on the title screen.
	/// </summary>
	protected override void EH_btn_GoBack()
	{

	}
	#endregion
	
	#region 탈퇴
	//탈퇴 취소 처리
	void DisAccountCancelPopup()
	{
		//탈퇴가 인정되는 14일전 탈퇴요청 취소 팝업.
		if(CSingleton<CNetClient>.Instance.m_tDisTime < CSingleton<CNetClient>.Instance.DateFromServer.AddDays(14f))
		{
			// The branch follows a comparison of m_tDisTime with the server date plus 14 days. The
			// second popup carries the "delete" tag, which routes OK to a data reset.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo("고객님의 계정은 탈퇴 처리 중입니다.\n탈퇴를 취소 하시겠습니까?",null,"EH_btn_DisAccountCancelOK","EH_btn_DisAccountCancelNO",this);
		}
		//탈퇴 계정에 대한 14일이 지나감.
		else
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo("고객님의 계정은 탈퇴 요청 14일이 지나\n모든 데이터가 삭제 되었습니다.\n\n다시 게임을 시작 하시겠습니까?","delete","EH_btn_DisAccountCancelOK","EH_btn_DisAccountCancelNO",this);
		}
	}

	//탈퇴 취소가 확정되었음.
	void EH_btn_DisAccountCancelOK(object go)
	{
		string strUI = string.Empty;
		if(GetUIData(((GameObject)go).name, UIButtonMessage.Trigger.OnClick) != null)
			strUI = (string)GetUIData(((GameObject)go).name, UIButtonMessage.Trigger.OnClick);
			
		if(!string.IsNullOrEmpty(strUI) && strUI == "delete")
		{
			// With the tag, the local user info is reset before asking the server and true is
			// sent; otherwise false is sent.
			CSingleton<CClient>.Instance.GameUser.User_Info.AdminReset();
			CGameClient gsclient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			gsclient.SendC_GS_DIS_ACCOUNT_CANCEL(true);
		}
		else
		{
			CGameClient gsclient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			gsclient.SendC_GS_DIS_ACCOUNT_CANCEL(false);
		}

		RemovePopupUI("popup_set_ok_no(Clone)");
		// A waiting popup covers the screen until the reply reaches
		// ProcessGS_C_DIS_ACCOUNT_CANCEL, which calls EH_btn_popup_empty.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply",this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}
	
	//탈퇴 취소함.
	void EH_btn_DisAccountCancelNO(object go)
	{
		//탈퇴 취소 게임에 진입하지 않고 취소.
		CSingleton<CGlobalUI>.Instance.m_bNoPopupClose = false;
		// Local data is saved before leaving; onUnregisterComplete then closes the waiting popup
		// just opened and loads the patch scene.
		CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		fileControl.SaveFile();

		///타이틀 화면으로 대기후 다시 구글로그인을 요청함.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply",this);
		StartCoroutine("WaitForCloseEmpty", 10);
		onUnregisterComplete();
	}

	//구글 로그인 등록이 취소된 상황에서 타이틀로 재 이동.
	void onUnregisterComplete()
	{
		EH_btn_popup_empty();
	
		//타이틀 화면으로 이동.
		CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.companyLogo;
		// Both patch states and the UI timer are reset so the patch scene restarts from the
		// company logo; Block_Out repeats the same steps.
		CSingleton<CState>.Instance.prePatchState = CState.E_PATCH_STATE.companyLogo;
		CSingleton<CState>.Instance.fPatch_ShowUI_time = 0;
		StartCoroutine(LoadScene(CDefine.SCENE_NAME_PATCH, 0.0f));
	}
	
	#endregion

	void Block_Out()
	{
		CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.companyLogo;
		CSingleton<CState>.Instance.prePatchState = CState.E_PATCH_STATE.companyLogo;
		CSingleton<CState>.Instance.fPatch_ShowUI_time = 0;
		StartCoroutine(LoadScene(CDefine.SCENE_NAME_PATCH, 0.0f));
	}
}
