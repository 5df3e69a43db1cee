/*
 * Handles the system popups of CUI and the name-keyed registries of UI components, textures,
 * animations and timed rotate or move effects. Each popup coroutine shows a waiting popup through
 * CGlobalUI, sends one request through the server client, then polls a flag on that client every
 * frame until it turns true or a countdown runs out. On timeout an error popup replaces the
 * waiting one, and on success three of the four coroutines replace it with a result popup. Name
 * lookups go through the Set* helpers, which cache the last found component (m_TargetUi and its
 * siblings) for the methods that follow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer;

///////////////////////////////////////////////////////////////////////////
public partial class CUI : MonoBehaviour {

	//	UI를 삭제해 줘야 하는데, 스크립트로 생성된 놈들은 수동으로 해줘야 한다.
	public bool RemoveDynamicUI( string pcName ) {
		//	ui가져와서 m_UIList 에 갖고 있는지 확인, 갖고 있으면 정보 삭제
		if (SetUI(pcName) == false)
			return false;

		// SetUI has put the root in m_TargetUi. GetComponentsInChildren(true) also returns
		// inactive children and the root's own components, and each one is checked against every
		// registry by its object name.
		Component[] childrens = m_TargetUi.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < childrens.Length; ++i) {
			// A child whose name is registered is removed from that registry and its GameObject
			// destroyed. The cached component of each registry is skipped here and handled after
			// the loop.
			if (m_TargetUi != childrens[i]) {
				if (m_UIList.ContainsKey(childrens[i].name)) {
					m_UIList.Remove(childrens[i].name);
					GameObject.Destroy(childrens[i].gameObject);
				}
			}

			// Original UI info is only forgotten. Nothing is destroyed for it.
			if( m_OriginalUIInfoList.ContainsKey( childrens[i].name ) )
				m_OriginalUIInfoList.Remove( childrens[i].name );

			if (m_pUIButton != childrens[i]) {
				if (m_UIButtonList.ContainsKey(childrens[i].name)) {
					m_UIButtonList.Remove(childrens[i].name);
					GameObject.Destroy(childrens[i].gameObject);
				}
			}

			if (m_pUIJoystick != childrens[i]) {
				if (m_UIJoystickList.ContainsKey(childrens[i].name)) {
					m_UIJoystickList.Remove(childrens[i].name);
					GameObject.Destroy(childrens[i].gameObject);
				}
			}

			if (m_pUIDraggablePanel != childrens[i]) {
				if (m_UIDraggablePanelList.ContainsKey(childrens[i].name)) {
					m_UIDraggablePanelList.Remove(childrens[i].name);
					GameObject.Destroy(childrens[i].gameObject);
				}
			}

			if (m_pUIButtonMessage != childrens[i]) {
				if (m_UIButtonMessageList.ContainsKey(childrens[i].name)) {
					m_UIButtonMessageList.Remove(childrens[i].name);
					GameObject.Destroy(childrens[i].gameObject);
				}
			}
		}

		// The root's own entries are removed last, under pcName. Each Destroy here uses the cached
		// component of that registry.
		if (m_UIList.ContainsKey(pcName)) {
			m_UIList.Remove(pcName);
			GameObject.Destroy(m_TargetUi.gameObject);
		}

		if( m_OriginalUIInfoList.ContainsKey( pcName ) )
			m_OriginalUIInfoList.Remove( pcName );

		if (m_UIButtonList.ContainsKey(pcName)) {
			m_UIButtonList.Remove(pcName);
			GameObject.Destroy(m_pUIButton.gameObject);
		}

		if (m_UIJoystickList.ContainsKey(pcName)) {
			m_UIJoystickList.Remove(pcName);
			GameObject.Destroy(m_pUIJoystick.gameObject);
		}

		if (m_UIDraggablePanelList.ContainsKey(pcName)) {
			m_UIDraggablePanelList.Remove(pcName);
			GameObject.Destroy(m_pUIDraggablePanel.gameObject);
		}

		if (m_UIButtonMessageList.ContainsKey(pcName)) {
			m_UIButtonMessageList.Remove(pcName);
			GameObject.Destroy(m_pUIButtonMessage.gameObject);
		}

		// All caches are cleared so that no later Set* call can match a destroyed object by name.
		// This includes m_pAnimation, which this method does not otherwise touch.
		m_TargetUi = null;
		m_pUIButton = null;
		m_pUIJoystick = null;
		m_pUIDraggablePanel = null;
		m_pUIButtonMessage = null;
		m_pAnimation = null;

		return true;
	}

    /// <summary>
    /// Coroutine that asks the server for its check notice and waits up to pfTime seconds of frame
    /// time for the reply. It must be started with StartCoroutine. The reply is seen only through
    /// serverClient.m_bReceviedCheckNotice, which nothing in this method sets to true.
    /// </summary>
    protected IEnumerator PopupServerCheckNotice( float pfTime ) {
        float fWatingTime = pfTime;

        //  네트워크로 기다리는 UI 
        CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
        // The waiting popup is shown first. The reply branch and NetworkPacketError both close it
        // with EH_btn_popup_empty.
        globalUI.NGUIPopupSetEmpty("script_const_checking_notice_message", this);

        CNetClient    netClient = CSingleton<CNetClient>.Instance;
        // The cast requires the server slot of CNetClient to hold a CServerClient. Anything else
        // throws InvalidCastException.
        CServerClient serverClient = (CServerClient)netClient.GetClient( CNetClient.E_CLIENT.CLIENT_SERVER );
        serverClient.SendC_SERVER_INFO_MESSAGE();

        //  응답 체크
        while (true)
        {
            // The flag is checked before the countdown, so a reply seen this frame wins even if
            // time has just run out. With pfTime of zero or less, the first frame without a reply
            // already times out.
            if( serverClient.m_bReceviedCheckNotice == true )
            {
                // Resetting the flag lets a later run of this coroutine wait for a fresh reply
                // instead of seeing the old one.
                serverClient.m_bReceviedCheckNotice = false;

                // One frame passes before the popups are swapped.
                yield return null;
                // The server's notice replaces the waiting popup; its OK quits.
                EH_btn_popup_empty();
                globalUI.NGUIPopupSetOk(globalUI.GetServerCheckNotice(), null, "ApplicationQuit", this);
                break;
            }

            // Example: pfTime 3 at 60 frames per second loses about 0.0167 each frame, so roughly
            // 180 frames pass before the error branch.
            if (0.0f < fWatingTime)
                fWatingTime -= Time.deltaTime;

            if (0.0f >= fWatingTime)
            {
                //  응답 시간이 지났으므로 에러 충족
				CommonNet.ErrorNum errorNum;
                // A recorded network error code is reported when there is one. Otherwise the wait
                // is reported as network_time_out.
                if (CDefine.dwNetworkError != 0)
                    errorNum = CommonNet.CNetError.GetError( CDefine.dwNetworkError );
				else 
					errorNum = CommonNet.ErrorNum.network_time_out;
                // NetworkPacketError closes the waiting popup itself and shows an OK popup that
                // calls ReStartGame.
                NetworkPacketError(errorNum);
                break;
            }
            // Yielding null resumes the loop once per frame.
            yield return null;
        }
    }

    /// <summary>
    /// Same wait-and-poll scheme as PopupServerCheckNotice, for the app version check. The reply
    /// flag is m_bAcceptAppVersion.
    /// </summary>
    protected IEnumerator PopupVersionAgreementOK(float pfTime)
	{
		float fWatingTime = pfTime;

        //  네트워크로 기다리는 UI 
		CGlobalUI	globalUI	= CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetEmpty("script_const_checking_app_version", this);

		CNetClient	netClient	= CSingleton<CNetClient>.Instance;
		CServerClient serverClient = (CServerClient)netClient.GetClient( CNetClient.E_CLIENT.CLIENT_SERVER );
		serverClient.SendC_SERVER_INFO_VERSION();

        //  응답 체크
        while (true)
		{
			if( serverClient.m_bAcceptAppVersion == true )
			{
				serverClient.m_bAcceptAppVersion = false;

				yield return null;
				// The server's message replaces the waiting popup; its OK opens the platform's store.
				EH_btn_popup_empty();
				// Any platform other than RuntimePlatform.IPhonePlayer, the editor included, gets
				// GoGooglePlayStore as the OK callback.
				globalUI.NGUIPopupSetOk(globalUI.GetServerCheckNotice(), null, Application.platform == RuntimePlatform.IPhonePlayer ? "GoAppleStore" : "GoGooglePlayStore", this);
				break;
			}

			if (0.0f < fWatingTime)
				fWatingTime -= Time.deltaTime;

			// Timeout handling matches PopupServerCheckNotice.
			if (0.0f >= fWatingTime)
			{
				//  응답 시간이 지났으므로 에러 충족
				CommonNet.ErrorNum errorNum;
                if (CDefine.dwNetworkError != 0)
                    errorNum = CommonNet.CNetError.GetError( CDefine.dwNetworkError );
				else 
				    errorNum = CommonNet.ErrorNum.network_time_out;
				NetworkPacketError(errorNum);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Same scheme for the duplicate-login check. The request carries CNetClient's Account, and the
	/// reply flag is m_bAcceptDuplication.
	/// </summary>
	protected IEnumerator PopupAccountOverLap( float pfTime ) {
		float fWatingTime = pfTime;

		//	네트워크로 기다리는 UI 
		CGlobalUI	globalUI	= CSingleton<CGlobalUI>.Instance;
        globalUI.NGUIPopupSetEmpty("script_const_checking_account_duplication", this);

		CNetClient		netClient		= CSingleton<CNetClient>.Instance;
		CServerClient	serverClient	= (CServerClient)netClient.GetClient( CNetClient.E_CLIENT.CLIENT_SERVER );
        serverClient.SendC_SERVER_INFO_ACCOUNT(CSingleton<CNetClient>.Instance.Account);
        
        //  응답 체크
        while (true)
		{
			if( serverClient.m_bAcceptDuplication == true )
			{
				serverClient.m_bAcceptDuplication = false;

				yield return null;
				// The overlap notice replaces the waiting popup; its OK quits.
				EH_btn_popup_empty();
				// Unlike the other checks, this one uses NGUIPopupSetOverlap, which takes only
				// this CUI and no callback name.
				globalUI.NGUIPopupSetOverlap(this);
				break;
			}

			if (0.0f < fWatingTime)
				fWatingTime -= Time.deltaTime;

			if (0.0f >= fWatingTime)
			{
				//  응답 시간이 지났으므로 에러 충족
				CommonNet.ErrorNum errorNum;
                if (CDefine.dwNetworkError != 0)
                    errorNum = CommonNet.CNetError.GetError( CDefine.dwNetworkError );
                else
                    errorNum = CommonNet.ErrorNum.network_time_out;
				NetworkPacketError(errorNum);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Same scheme for the disconnect report, keyed by AcceptResult. On acceptance the coroutine
	/// just ends one frame later; it neither closes the waiting popup nor opens another.
	/// </summary>
	protected IEnumerator PopupDissconnectionApp( float pfTime ) {
		float fWatingTime = pfTime;

		//	네트워크로 기다리는 UI 
		CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		
		CNetClient		netClient		= CSingleton<CNetClient>.Instance;
		CServerClient	serverClient	= (CServerClient) netClient.GetClient( CNetClient.E_CLIENT.CLIENT_SERVER );
		serverClient.SendC_SERVER_INFO_DISCONNECTED( CSingleton<CNetClient>.Instance.Account );
		
        //  응답 체크                              
        while (true)
		{
			if( serverClient.AcceptResult == true )
			{
				serverClient.AcceptResult = false;

				yield return null;
				break;
			}

			if (0.0f < fWatingTime)
				fWatingTime -= Time.deltaTime;

			if (0.0f >= fWatingTime)
			{
				//  응답 시간이 지났으므로 에러 충족
				CommonNet.ErrorNum errorNum;
                if (CDefine.dwNetworkError != 0)
                    errorNum = CommonNet.CNetError.GetError(CDefine.dwNetworkError);
				else
				    errorNum = CommonNet.ErrorNum.network_time_out;
				NetworkPacketError(errorNum);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Called by name as the OK callback of the check-notice popup. Application.Quit has no effect
	/// when running in the editor.
	/// </summary>
	void ApplicationQuit() {
		// 어플 종료
		Application.Quit();
	}

	/// <summary>
	/// OK callback for the version popup on iPhone. The store address comes from the localization
	/// entry script_apple_store_url and is opened before the quit.
	/// </summary>
	void GoAppleStore() {		
		Application.OpenURL( CLocalization.Get ("script_apple_store_url") );
		Application.Quit();
	}

	/// <summary>
	/// Android and every other platform: same as GoAppleStore, with the address from
	/// script_google_store_url.
	/// </summary>
	void GoGooglePlayStore() {
		Application.OpenURL( CLocalization.Get( "script_google_store_url" ) );
		Application.Quit();
	}

	// 네트워크 에러
	protected void NetworkPacketError(CommonNet.ErrorNum eErrorNum) {
		// Closes any waiting popup under the shared key before the error popup opens.
		EH_btn_popup_empty();

		// CNetError maps the error number to display text. The OK button calls ReStartGame by name
		// on this CUI.
		string pcMessage = CommonNet.CNetError.GetErrorMessage( eErrorNum );

		CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetOk( pcMessage, null, "ReStartGame", this );
	}

	/// <summary>
	/// Counts pfTime down by frame time, starting one frame later, and then closes the waiting
	/// popup. Example: 0.5 at 30 frames per second closes after about 16 frames.
	/// </summary>
	protected IEnumerator WaitForCloseEmpty(float pfTime) {
		float fTempTime = pfTime;

		while (true) {
			yield return null;

			if (0.0f < fTempTime)
				fTempTime -= Time.deltaTime;
			else {
				EH_btn_popup_empty();
				break;
			}
		}
	}

	/// <summary>
	/// Counts down exactly like WaitForCloseEmpty(float). Even with a time of zero or less, it
	/// still waits one frame before closing.
	/// </summary>
	protected IEnumerator DelayEH_btn_popup_empty( float pfTime ) {
		float fTempTime = pfTime;

		while (true) {
			yield return null;

			if (0.0f < fTempTime)
				fTempTime -= Time.deltaTime;
			else {
				EH_btn_popup_empty();
				break;
			}
		}
	}

	/// <summary>
	/// Popup instances are named with CDefine.POPUP_KEY as a suffix. Setting it to 9999 first makes the
	/// name match, for example "popup_set_empty(Clone)9999".
	/// </summary>
	public void EH_btn_popup_empty() {
	    //  여기서 CDefine.POPUP_KEY는 어차피 리무브에서 사용되니
        //  임시로 편법을 쓰기 위해 균일한값 9999를 사용한다.
		CDefine.POPUP_KEY = 9999;
		RemovePopupUI("popup_set_empty(Clone)" + CDefine.POPUP_KEY);
	}

	/// <summary>
	/// Same 9999 key scheme as EH_btn_popup_empty, for the single-button popup.
	/// </summary>
	protected void EH_btn_popup_set_ok_OK() {
		CDefine.POPUP_KEY = 9999;
		RemovePopupUI("popup_set_ok(Clone)" + CDefine.POPUP_KEY);
	}

	protected void EH_btn_popup_set_ok_no_OK() {
		CDefine.POPUP_KEY = 9999;
		// The popup set value is read from the OK button's click data under the same 9999 suffix
		// before the popup is removed.
		CGlobalUI.E_POPUP_SET ePopupSet = (CGlobalUI.E_POPUP_SET)(int)GetUIData("Btt_popup_ok_no_ok" + CDefine.POPUP_KEY, UIButtonMessage.Trigger.OnClick);

		RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.POPUP_KEY);
	}

	protected void EH_btn_popup_set_ok_no_NO() {
		CDefine.POPUP_KEY = 9999;
		RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.POPUP_KEY);
	}

	/// <summary>
	/// obj is the clicked button's GameObject. Its name keys the CEventProcess stored for that
	/// button's click, and that value is read before the popup is removed.
	/// </summary>
	protected void PopupEventContinue(object obj) {
		CEventProcess pEventProcess = (CEventProcess)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

		RemovePopupUI();

		// A button without event data just closes the popup.
		if (pEventProcess == null)
			return;

		// The event's name is shown in square brackets at the start of the message. The event
		// object travels with the OK popup to CheckEventContinue.
		string pcMessage = "[" + pEventProcess.name + "] 이벤트 선물을 편지함으로 가져 옵니다.";

		CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetOk(pcMessage, pEventProcess, "CheckEventContinue", this);
	}

	/// <summary>
	/// Second step after PopupEventContinue's OK. It sends the continue request for the event and
	/// shows the waiting popup.
	/// </summary>
	protected void CheckEventContinue(object obj) {
		CEventProcess pEventProcess = (CEventProcess)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

		RemovePopupUI();

		if (pEventProcess == null)
			return;

		CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		gameClient.SendC_GS_EVENT_CONTINUE(pEventProcess);

		CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		// A close of the waiting popup is scheduled for about ten seconds later, whether or not a
		// reply arrives first.
		StartCoroutine("WaitForCloseEmpty", 10);
	}

	/// <summary>
	/// Virtual, so a screen can add its own step after the receipt check. This base version only
	/// closes the current popup.
	/// </summary>
	protected virtual void FinishCheckReceiptFile() {
		RemovePopupUI();
	}

	/// <summary>
	/// Entry point for resending stored purchase receipts. An empty ReceiptFile goes straight to
	/// FinishCheckReceiptFile. Otherwise an OK/No popup asks first: OK leads to CheckReceiptData,
	/// and No leads to FinishCheckReceiptFile.
	/// </summary>
	protected void CheckReceiptFile() {
		if (ReceiptFile.Length < 1) {
			FinishCheckReceiptFile();
			return;
		}

		RemovePopupUI();

		CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
		globalUI.NGUIPopupSetOkNo(CLocalization.Get("script_receipt_file"), null, "CheckReceiptData", "FinishCheckReceiptFile", this);
	}

	protected void CheckReceiptData() {
		// Only the head entry is sent per confirmation. A null head sends nothing, but the current
		// popup is still closed.
		string pcReceiptData = ReceiptFile.GetHead();

		RemovePopupUI();

		if (pcReceiptData != null)
			SendReceiptData(pcReceiptData);
	}

	/// <summary>
	/// Retry path: the clicked button's click data holds the receipt key, which ReceiptFile.Find
	/// turns back into the stored receipt. Missing data or an unknown key only closes the popup.
	/// </summary>
	protected void TryAgainReceiptData(object obj) {
		string key = (string)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

		RemovePopupUI();

		if (key == null)
			return;

		string pcReceiptData = ReceiptFile.Find(key);
		if (pcReceiptData != null)
			SendReceiptData(pcReceiptData);
	}

	/// <summary>
	/// Decodes a stored receipt, which is Base64 of a JSON object, and forwards its fields to the
	/// game server as a cash-shop request. It then shows the waiting popup.
	/// </summary>
	private void SendReceiptData(string pcReceiptData) {
		CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);

		bool bWaitResult = false;

		SimpleJSON.JSONNode receipt = SimpleJSON.JSONNode.LoadFromBase64(pcReceiptData);
		string payload = (string)receipt["developerPayload"];

		string purchaseToken = (string)receipt["purchaseToken"];

		string purchaseTime = (string)receipt["purchaseTime"];

		string productID = (string)receipt["productId"];

		string orderId = (string)receipt["orderId"];

		// index and nonce go through int.Parse. A receipt whose values are not integer text throws
		// FormatException, and then no request or waiting popup follows.
		string index = (string)receipt["index"];

		string nonce = (string)receipt["nonce"];

		string guid = (string)receipt["guid"];

		// The fourth argument is String.Empty. The store fields follow in the order orderId,
		// productId, purchaseTime, developerPayload, purchaseToken.
		gameClient.SendC_GS_SHOP_CASH(int.Parse(index), guid, int.Parse(nonce), String.Empty, orderId, productID, purchaseTime, payload, purchaseToken);
		bWaitResult = true;


		// bWaitResult is set right after the send line, so the waiting popup opens whenever that
		// call returns.
		if (bWaitResult) {
			CGlobalUI globalUI = CSingleton<CGlobalUI>.Instance;
			globalUI.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			StartCoroutine("WaitForCloseEmpty", 10);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////
	//	텍스쳐 2D 관련
	//
	///////////////////////////////////////////////////////////////////////////////////
	public Texture2D GetTexture2D(string pcName) {
		// Lazy cache by resource name. The first request loads through ResourceSwitcher and stores
		// the result, and later requests reuse it. A null load is cached as null and never
		// retried. A loaded object that is not a Texture2D makes the cast throw.
		if (!m_texture2DList.ContainsKey(pcName)) {
			m_texture2DList.Add(pcName, (Texture2D)ResourceSwitcher.Load(pcName));
			
		}
		return m_texture2DList[pcName];
	}

	/// <summary>
	/// Drops every cached texture reference. The textures are only forgotten by this cache, not
	/// unloaded here.
	/// </summary>
	public void ClearTexture2D() {
		List<string> tmpList = new List<string>();
		foreach (string key in m_texture2DList.Keys) {
			tmpList.Add(key);
		}

		for (int i = 0; i < tmpList.Count; ++i) {
			m_texture2DList[tmpList[i]] = null;
			
			
			m_texture2DList.Remove(tmpList[i]);
		}
		m_texture2DList.Clear();
        tmpList.Clear();
        tmpList = null;
	}

	///////////////////////////////////////////////////////////////////////////////////
	//	UI 관련
	//
	///////////////////////////////////////////////////////////////////////////////////
	public void ClearOriginalUIInfo() {
		// Keys are copied first because m_OriginalUIInfoList cannot be changed while it is being enumerated.
		List<string> tmpList = new List<string>();
		foreach( string key in m_OriginalUIInfoList.Keys ) {
			tmpList.Add( key );
		}

		for( int i=0; i<tmpList.Count; ++i ) {
			m_OriginalUIInfoList[ tmpList[i] ] = null;
			
			
			m_OriginalUIInfoList.Remove( tmpList[i] );
		}
		m_OriginalUIInfoList.Clear();
        tmpList.Clear();
        tmpList = null;
	}
	
	//  파티클이 보통 오브젝트들보다 부모 Z 차이로 멀어지는 경우가 있어 클리어 시켜준다.
	private void ClearParticle() {
		// Without a UI root there is nothing to search.
		if (m_goUIRoot == null)
			return;

		Component[] components = m_goUIRoot.GetComponentsInChildren<Component> (true);
		for (int i = 0; i < components.Length; ++i) {
			// Only components whose exact type is ParticleSystem match. Clear(true) also empties
			// child particle systems before the component is destroyed.
			if (components[i].GetType() == typeof(ParticleSystem)) {
				((ParticleSystem)components[i]).Clear( true );
                Destroy((ParticleSystem)components[i]);
            }
		}
	}

	/// <summary>
	/// Per-frame UI step. The updaters run in this fixed order, so, for example, rotation is
	/// applied before movement within the same call.
	/// </summary>
	protected void UpdateUI() {
		ResetTutorialClearBtt();
		UpdateActiveUI();
		UpdateUISpriteFillAmount();
		UpdateRotatingUI();
		UpdateMovingUI();
		UpdateImpactUI();
		UpdateFadeUI();
		UpdateAnimationUI();
		UpdatePacket();

		UpdateChatText();

		UpdateCheckApp();
	}

	/// <summary>
	/// Registers a component under its GameObject name. A second component with the same name is
	/// refused, and the first one stays.
	/// </summary>
	public bool AddUI(Component component) {
		if (!m_UIList.ContainsKey(component.name)) {
			m_UIList.Add(component.name, component);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each Get* goes through its Set* helper, so a successful lookup also becomes the cached
	/// current component of that kind.
	/// </summary>
	public Component GetUI(string pcName) {
		if (SetUI(pcName))
			return m_UIList[pcName];
		return null;
	}

	public Component GetUIButton(string pcName) {
		if (SetUIButton(pcName))
			return m_UIButtonList[pcName];
		return null;
	}

	public Component GetUIJoystick(string pcName) {
		if (SetUIJoystick(pcName))
			return m_UIJoystickList[pcName];
		return null;
	}

	public Component GetUIDraggablePanel(string pcName) {
		if (SetUIDraggablePanel(pcName))
			return m_UIDraggablePanelList[pcName];
		return null;
	}

	public Component GetUIButtonMessage(string pcName, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick) {
		if (SetUIButtonMessage(pcName, eTrigger))
			return m_UIButtonMessageList[pcName][eTrigger];
		return null;
	}

	/// <summary>
	/// Searches all descendants of the registered parent, including inactive ones and the parent's
	/// own components. It returns the first whose name and exact type match, so a subclass of type
	/// does not match.
	/// </summary>
	public Component GetSubUI(string ptName, string pcName, Type type) {
		if (SetUI(ptName)) {
			Component[] childrens = m_UIList[ptName].GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childrens.Length; ++i) {
				if (childrens[i].name == pcName && childrens[i].GetType() == type)
					return childrens[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Groups a digit string by thousands from the right, with at most four commas; each threshold
	/// counts the commas already added. Example: "1234567" has length 7, so a comma at index 4
	/// gives "1234,567". That has length 8, which is over 7, so another comma at index 1 gives
	/// "1,234,567".
	/// </summary>
	public string InsertComma(string pzString) {
		string Number = pzString;
		
		if (Number.Length > 3) {
			Number = Number.Insert(Number.Length - 3, ",");
			
			if (Number.Length > 7) {
				Number = Number.Insert(Number.Length - 7, ",");
				
				if (Number.Length > 11) {
					Number = Number.Insert(Number.Length - 11, ",");
					
					if (Number.Length > 15) {
						Number = Number.Insert(Number.Length - 15, ",");
					}
				}
			}
		}
		return Number;
	}

	///////////////////////////////////////////////////////////////////////////////////
	//	UI 관련
	//
	///////////////////////////////////////////////////////////////////////////////////
	private bool SetUI(string pcName) {
		// Returns the cached m_TargetUi when its name already matches, without touching the
		// dictionary.
		if (m_UIList == null)
			return false;

		if (m_TargetUi != null && m_TargetUi.name == pcName)
			return true;

		// The cache is cleared before the lookup, so a failed lookup leaves m_TargetUi null rather
		// than pointing at the previous component.
		m_TargetUi = null;

		if (m_UIList.ContainsKey(pcName)) {
			m_TargetUi = m_UIList[pcName];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same caching as SetUI, over m_UIButtonList.
	/// </summary>
	private bool SetUIButton(string pcName) {
		if (m_pUIButton != null && m_pUIButton.name == pcName)
			return true;

		m_pUIButton = null;

		if (m_UIButtonList.ContainsKey(pcName)) {
			m_pUIButton = m_UIButtonList[pcName];
			return true;
		}
		return false;
	}

	private bool SetUIJoystick(string pcName) {
		if (m_pUIJoystick != null && m_pUIJoystick.name == pcName)
			return true;

		m_pUIJoystick = null;

		if (m_UIJoystickList.ContainsKey(pcName)) {
			m_pUIJoystick = m_UIJoystickList[pcName];
			return true;
		}
		return false;
	}

	private bool SetUIDraggablePanel(string pcName) {
		if (m_pUIDraggablePanel != null && m_pUIDraggablePanel.name == pcName)
			return true;

		m_pUIDraggablePanel = null;

		if (m_UIDraggablePanelList.ContainsKey(pcName)) {
			m_pUIDraggablePanel = m_UIDraggablePanelList[pcName];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Button messages are stored per name and then per trigger, so the cache matches only when
	/// both the name and the trigger are equal.
	/// </summary>
	private bool SetUIButtonMessage(string pcName, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick) {
		if (m_pUIButtonMessage != null && m_pUIButtonMessage.name == pcName && m_pUIButtonMessage.trigger == eTrigger)
			return true;

		m_pUIButtonMessage = null;

		if (m_UIButtonMessageList.ContainsKey(pcName)) {
			if (m_UIButtonMessageList[pcName].ContainsKey(eTrigger)) {
				m_pUIButtonMessage = m_UIButtonMessageList[pcName][eTrigger];
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Plain lookup that leaves the m_pAnimation cache untouched.
	/// </summary>
	private Animation GetAnimation(string pcName) {
		if (m_animationList.ContainsKey(pcName))
			return m_animationList[pcName];
		return null;
	}

	/// <summary>
	/// Same caching as SetUI, over m_animationList. Every Animation* method below relies on it and
	/// does nothing, or returns false or 0, when the name is not registered.
	/// </summary>
	private bool SetAnimation(string pcName) {
		if (m_pAnimation != null && m_pAnimation.name == pcName)
			return true;

		m_pAnimation = null;

		if (m_animationList.ContainsKey(pcName)) {
			m_pAnimation = m_animationList[pcName];
			return true;
		}
		return false;
	}

	public void AnimationPlay(string pcName, string pcAnimationName) {
		if (!SetAnimation(pcName))
			return;

		// Each play is also recorded in m_lstAnimation, so repeated calls add repeated entries.
		m_pAnimation.Play(pcAnimationName);
		m_lstAnimation.Add(new CAnimationUI(pcName, pcAnimationName));
	}

	public void AnimationStop(string pcName, string pcAnimationName) {
		if (!SetAnimation(pcName))
			return;

		m_pAnimation.Stop(pcAnimationName);
	}

	public bool AnimationIsPlaying(string pcName, string pcAnimationName) {
		if (!SetAnimation(pcName))
			return false;

		return m_pAnimation.IsPlaying(pcAnimationName);
	}

	public float AnimationLength(string pcName, string pcAnimationName) {
		if (!SetAnimation(pcName))
			return 0.0f;

		return m_pAnimation[pcAnimationName].length;
	}

	public float AnimationTime(string pcName, string pcAnimationName) {
		if (!SetAnimation(pcName))
			return 0.0f;

		return m_pAnimation[pcAnimationName].time;
	}

	/// <summary>
	/// Setter overload: moves the named clip's playback position to pfTime seconds.
	/// </summary>
	public void AnimationTime(string pcName, string pcAnimationName, float pfTime) {
		if (!SetAnimation(pcName))
			return;

		m_pAnimation[pcAnimationName].time = pfTime;
	}

	/// <summary>
	/// Uses exact type comparison, so subclasses of the listed types are not counted. Transform is
	/// listed, so every GameObject's transform qualifies.
	/// </summary>
	protected bool IsUIType(Component component) {
		if (component == null)
			return false;

		Type type = component.GetType();
		if (type == typeof(UITexture)							||
			type == typeof(UILabel)								||
			type == typeof(UISprite)							||
			type == typeof(UICheckbox)							||
			type == typeof(UISlider)							||
			type == typeof(UIPanel)								||
			type == typeof(UIGrid)								||
			type == typeof(UISlicedSprite)						||
			type == typeof(UIActionBtn)							||
			type == typeof(UIBtnChangePanel)					||
			type == typeof(UIBtnWWW)							||
			type == typeof(EZUIButton)							||
			type == typeof(EZUIButton3D)						||
			type == typeof(UIListButton)						||
			type == typeof(UIListItem)							||
			type == typeof(UIListItemContainer)					||
			type == typeof(EZUIPanelTab)						||
			type == typeof(UIProgressBar)						||
			type == typeof(UIRadioBtn)							||
			type == typeof(UIRadioBtn3D)						||
			type == typeof(UIScrollList)						||
			type == typeof(EZUISlider)							||
			type == typeof(UIStateToggleBtn)					||
			type == typeof(UIStateToggleBtn3D)					||
			type == typeof(UITextField)							||
			type == typeof(UIVirtualScreen)						||
			type == typeof(UIBistateInteractivePanel)			||
			type == typeof(UIInteractivePanel)					||
			type == typeof(EZUIPanel)							||
			type == typeof(PackedSprite)						||
			type == typeof(SimpleSprite)						||
			type == typeof(Sprite)								||
			type == typeof(SpriteText)							||
			type == typeof(Transform)
			)
			return true;
		return false;
	}

	/// <summary>
	/// Exact type check against Animation only.
	/// </summary>
	protected bool IsAnimation(Component component) {
		if (component == null)
			return false;

		Type type = component.GetType();
		if (type == typeof(Animation) )
			return true;
		return false;
	}

	/// <summary>
	/// Non-forced form: replaces any existing rotation for the same name.
	/// </summary>
	public bool AddRotatingUI(string pcName, float pfRotatingDelay, float pfRotatingTime, bool pbRotatingForward, bool pbRotatingToX, bool pbRotatingToY, bool pbRotatingToZ, bool pbIgnoreImpact) {
		return AddRotatingUI(pcName, pfRotatingDelay, pfRotatingTime, pbRotatingForward, pbRotatingToX, pbRotatingToY, pbRotatingToZ, pbIgnoreImpact, false);
	}

	/// <summary>
	/// Start and end are absolute times from Time.time. Example: with a delay of 1 and a time of 2
	/// at time 10, the rotation runs from 11 to 13. Without pbForce, an existing rotation for the
	/// name is replaced. With pbForce, a second entry is added under the name plus the shared
	/// counter m_iRotatingUICount.
	/// </summary>
	public bool AddRotatingUI(string pcName, float pfRotatingDelay, float pfRotatingTime, bool pbRotatingForward, bool pbRotatingToX, bool pbRotatingToY, bool pbRotatingToZ, bool pbIgnoreImpact, bool pbForce) {
		if (!SetUI(pcName))
			return false;

		CRotatingUI sRotatingUI = new CRotatingUI();

		sRotatingUI.m_t						= m_TargetUi;
		sRotatingUI.m_rotating_start_time	= Time.time + pfRotatingDelay;
		sRotatingUI.m_rotating_end_time		= Time.time + pfRotatingDelay + pfRotatingTime;
		sRotatingUI.m_rotating_forward		= pbRotatingForward;
		sRotatingUI.m_rotating_to_x			= pbRotatingToX;
		sRotatingUI.m_rotating_to_y			= pbRotatingToY;
		sRotatingUI.m_rotating_to_z			= pbRotatingToZ;
		sRotatingUI.m_ignore_impact			= pbIgnoreImpact;
		// The angle at add time is what UpdateRotatingUI restores once the end time has passed.
		sRotatingUI.m_original_angle		= sRotatingUI.m_t.transform.localEulerAngles;

		if (!pbForce) {
			if (m_RotatingUIList.ContainsKey(m_TargetUi.name)) {
				m_RotatingUIList[m_TargetUi.name] = null;
				m_RotatingUIList.Remove(m_TargetUi.name);
			}
		}

		if (!m_RotatingUIList.ContainsKey(m_TargetUi.name))
			m_RotatingUIList.Add(m_TargetUi.name, sRotatingUI);
		else
			m_RotatingUIList.Add(m_TargetUi.name + m_iRotatingUICount++, sRotatingUI);
		return true;
	}

	public bool AddRotatingUI(string pcName, float pfRotatingDelay, float pfRotatingTime, byte pnRotatingTX, byte pnRotatingTY, byte pnRotatingTZ, bool pbRotatingToX, bool pbRotatingToY, bool pbRotatingToZ, bool pbIgnoreImpact) {
		return AddRotatingUI(pcName, pfRotatingDelay, pfRotatingTime, pnRotatingTX, pnRotatingTY, pnRotatingTZ, pbRotatingToX, pbRotatingToY, pbRotatingToZ, pbIgnoreImpact, false);
	}

	/// <summary>
	/// Turn-count form: tx, ty and tz scale 360 degrees in UpdateRotatingUI's non-forward branch,
	/// and the to-axis flags choose the sign. m_rotating_forward is not assigned here.
	/// </summary>
	public bool AddRotatingUI(string pcName, float pfRotatingDelay, float pfRotatingTime, byte pnRotatingTX, byte pnRotatingTY, byte pnRotatingTZ, bool pbRotatingToX, bool pbRotatingToY, bool pbRotatingToZ, bool pbIgnoreImpact, bool pbForce) {
		if (!SetUI(pcName))
			return false;

		CRotatingUI sRotatingUI = new CRotatingUI();

		sRotatingUI.m_t						= m_TargetUi;
		sRotatingUI.m_rotating_start_time	= Time.time + pfRotatingDelay;
		sRotatingUI.m_rotating_end_time		= Time.time + pfRotatingDelay + pfRotatingTime;
		sRotatingUI.m_rotating_tx			= pnRotatingTX;
		sRotatingUI.m_rotating_ty			= pnRotatingTY;
		sRotatingUI.m_rotating_tz			= pnRotatingTZ;
		sRotatingUI.m_rotating_to_x			= pbRotatingToX;
		sRotatingUI.m_rotating_to_y			= pbRotatingToY;
		sRotatingUI.m_rotating_to_z			= pbRotatingToZ;
		sRotatingUI.m_ignore_impact			= pbIgnoreImpact;
		sRotatingUI.m_original_angle		= sRotatingUI.m_t.transform.localEulerAngles;

		if (!pbForce) {
			if (m_RotatingUIList.ContainsKey(m_TargetUi.name)) {
				m_RotatingUIList[m_TargetUi.name] = null;
				m_RotatingUIList.Remove(m_TargetUi.name);
			}
		}

		if (!m_RotatingUIList.ContainsKey(m_TargetUi.name))
			m_RotatingUIList.Add(m_TargetUi.name, sRotatingUI);
		else
			m_RotatingUIList.Add(m_TargetUi.name + m_iRotatingUICount++, sRotatingUI);
		return true;
	}

	/// <summary>
	/// Removes entries stored under the name plus a numeric suffix from 0 to m_iRotatingUICount.
	/// </summary>
	public void DeleteRotatingUI(string pcName) {
		if (!SetUI(pcName))
			return;

		// Example: with m_iRotatingUICount at 2 and the name "Icon", the keys "Icon0", "Icon1" and
		// "Icon2" are tried. The plain key "Icon" is not among them.
		for (int i = 0; i <= m_iRotatingUICount; ++i) {
			if (m_RotatingUIList.ContainsKey(m_TargetUi.name + i)) {
				m_RotatingUIList[m_TargetUi.name + i] = null;
				m_RotatingUIList.Remove(m_TargetUi.name + i);
			}
		}
	}

	/// <summary>
	/// Also empties m_lstRotatingTrigger, the removal queue that UpdateRotatingUI fills.
	/// </summary>
	public void ClearRotatingUI() {
		List<string> tmpList = new List<string>();
		foreach(string key in m_RotatingUIList.Keys) {
			tmpList.Add(key);
		}

		for( int i=0; i<tmpList.Count; ++i ) {
			m_RotatingUIList[tmpList[i]] = null;
			
			
			m_RotatingUIList.Remove(tmpList[i]);
		}
		m_RotatingUIList.Clear();
		tmpList.Clear();
		tmpList = null;

		for( int i = 0; i < m_lstRotatingTrigger.Count; ++i ) {
			m_lstRotatingTrigger[i] = null;
		}
		m_lstRotatingTrigger.Clear();
	}

	private void UpdateRotatingUI() {
		CRotatingUI rotating;

		// Finished or dead entries are collected in m_lstRotatingTrigger and removed after the loop, because the
		// dictionary cannot change during enumeration.
		foreach( string key in m_RotatingUIList.Keys ) {
			rotating = m_RotatingUIList[key];

			// Entries whose data or target is gone are queued for removal.
			if (rotating == null || rotating.m_t == null) {
				m_lstRotatingTrigger.Add(key);
				continue;
			}

			// Strictly after the end time, the original angle is put back and the entry is queued
			// for removal. At exactly the end time, the rotating branch still runs.
			if (rotating.m_rotating_end_time < Time.time) {
				rotating.m_t.transform.localEulerAngles = rotating.m_original_angle;

				m_lstRotatingTrigger.Add(key);
			}
			else if (rotating.m_rotating_start_time <= Time.time) {
				// Non-forward mode sets every axis from the start angle: the flag picks + or -,
				// and the turn count scales 360 degrees. Example: tx 2 and fPercent 0.25 give 180
				// when m_rotating_to_x is set, and -180 when it is not.
				if (!rotating.m_rotating_forward) {
					Vector3 changeAngle = rotating.m_original_angle;
					float	fPercent = CDefine.CalPercent(rotating.m_rotating_end_time - rotating.m_rotating_start_time, Time.time - rotating.m_rotating_start_time);

					float rotateTo;
					if (rotating.m_rotating_to_x) {
						rotateTo = 360.0f * rotating.m_rotating_tx * fPercent;
						changeAngle.x = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}
					else {
						rotateTo = -360.0f * rotating.m_rotating_tx * fPercent;
						changeAngle.x = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}

					if (rotating.m_rotating_to_y) {
						rotateTo = 360.0f * rotating.m_rotating_ty * fPercent;
						changeAngle.y = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}
					else {
						rotateTo = -360.0f * rotating.m_rotating_ty * fPercent;
						changeAngle.y = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}

					if (rotating.m_rotating_to_z) {
						rotateTo = 360.0f * rotating.m_rotating_tz * fPercent;
						changeAngle.z = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}
					else {
						rotateTo = -360.0f * rotating.m_rotating_tz * fPercent;
						changeAngle.z = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}
				}
				else {
					// Forward mode changes only the flagged axes, each set to 180 plus 180 times
					// fPercent; for example, 0.5 gives 270. Unflagged axes keep their original
					// angle.
					Vector3 changeAngle = rotating.m_original_angle;
					float	fPercent = CDefine.CalPercent(rotating.m_rotating_end_time - rotating.m_rotating_start_time, Time.time - rotating.m_rotating_start_time);

					if (rotating.m_rotating_to_x) {
						float rotateTo = 180.0f + 180.0f * fPercent;
						changeAngle.x = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}

					if (rotating.m_rotating_to_y) {
						float rotateTo = 180.0f + 180.0f * fPercent;
						changeAngle.y = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}

					if (rotating.m_rotating_to_z) {
						float rotateTo = 180.0f + 180.0f * fPercent;
						changeAngle.z = rotateTo;
						rotating.m_t.transform.localEulerAngles = changeAngle;
					}
				}

				// While rotating, the target, every ancestor and every descendant GameObject is
				// switched on.
				rotating.m_t.gameObject.SetActive(true);
				Transform parent = rotating.m_t.transform.parent;
				while (parent != null) {
					parent.gameObject.SetActive(true);
					parent = parent.transform.parent;
				}
				Component[] components = rotating.m_t.GetComponentsInChildren<Component>(true);
				for (int i = 0; i < components.Length; ++i) {
					components[i].gameObject.SetActive(true);
				}
			}
			else {
				// Before the start time, the target and its descendants are shown only when
				// m_ignore_impact is set, and only then are the ancestors activated too.
				rotating.m_t.gameObject.SetActive(rotating.m_ignore_impact);
				if (rotating.m_ignore_impact) {
					Transform parent = rotating.m_t.transform.parent;
					while (parent != null) {
						parent.gameObject.SetActive(true);
						parent = parent.transform.parent;
					}
				}
				Component[] components = rotating.m_t.GetComponentsInChildren<Component>(true);
				for (int i = 0; i < components.Length; ++i) {
					components[i].gameObject.SetActive(rotating.m_ignore_impact);
				}
			}
		}

		// Queued keys are removed now that enumeration is over. The queue is then emptied for the
		// next frame.
		for( int i=0; i<m_lstRotatingTrigger.Count; ++i ) {
			m_RotatingUIList[ m_lstRotatingTrigger[i] ] = null;
			m_RotatingUIList.Remove(m_lstRotatingTrigger[i]);
		}
		m_lstRotatingTrigger.Clear();
	}

	/// <summary>
	/// Position form: passes pfMovingPx 0 so there is no initial offset, with move-back on, impact
	/// ignored and no forcing. The target comes from vecPositionPx.
	/// </summary>
	public bool AddMovingUI(string pcName, float pfMovingDelay, float pfMovingTime, E_MOVING_UI_POSITION eMovingPosition, Vector3 vecPositionPx) {
		return AddMovingUI(pcName, pfMovingDelay, pfMovingTime, eMovingPosition, 0.0f, true, true, false, vecPositionPx);
	}

	public bool AddMovingUI(string pcName, float pfMovingDelay, float pfMovingTime, E_MOVING_UI_POSITION eMovingPosition, float pfMovingPx, bool pbMoveBackPosition, bool pbIgnoreImpact) {
		return AddMovingUI(pcName, pfMovingDelay, pfMovingTime, eMovingPosition, pfMovingPx, pbMoveBackPosition, pbIgnoreImpact, false, Vector3.zero);
	}

	public bool AddMovingUI(string pcName, float pfMovingDelay, float pfMovingTime, E_MOVING_UI_POSITION eMovingPosition, float pfMovingPx, bool pbMoveBackPosition, bool pbIgnoreImpact, bool pbForce) {
		return AddMovingUI(pcName, pfMovingDelay, pfMovingTime, eMovingPosition, pfMovingPx, pbMoveBackPosition, pbIgnoreImpact, pbForce, Vector3.zero);
	}

	/// <summary>
	/// Timing works like AddRotatingUI. Duplicates under pbForce use the separate counter m_iMovingUICount.
	/// </summary>
	public bool AddMovingUI(string pcName, float pfMovingDelay, float pfMovingTime, E_MOVING_UI_POSITION eMovingPosition, float pfMovingPx, bool pbMoveBackPosition, bool pbIgnoreImpact, bool pbForce, Vector3 vecPositionPx) {
		if (!SetUI(pcName))
			return false;

		CMovingUI sMovingUI = new CMovingUI();

		sMovingUI.m_t						= m_TargetUi;		// m_TargetUi 에 대해서, SetUI( pcName )

		sMovingUI.m_moving_start_time		= Time.time + pfMovingDelay;					// pfMovingDelay 가 지나면, Moving이 시작한다.
		sMovingUI.m_moving_end_time			= Time.time + pfMovingDelay + pfMovingTime;		//	시간이 얼마나 걸릴 것인가를 계산함
		sMovingUI.m_moving_position			= eMovingPosition;								//	상하중하 좌우중앙을 결정하는 플레그
		sMovingUI.m_moving_px				= pfMovingPx;									//	얼마나 움직일 것인가

		sMovingUI.m_moving_back_position	= pbMoveBackPosition;							//	나중에 원래 자리로 돌아오게 하는 플레그
		sMovingUI.m_ignore_impact			= pbIgnoreImpact;
		// Read from the transform at call time. A call made while an earlier move is under way
		// records that in-between position as the original.
		sMovingUI.m_original_position		= sMovingUI.m_t.transform.localPosition;
		sMovingUI.m_position_px				= vecPositionPx;

		if (!pbForce) {
			if (m_MovingUIList.ContainsKey(m_TargetUi.name)) {
				m_MovingUIList[m_TargetUi.name] = null;
				m_MovingUIList.Remove(m_TargetUi.name);
			}
		}

		if (!m_MovingUIList.ContainsKey(m_TargetUi.name))
			m_MovingUIList.Add(m_TargetUi.name, sMovingUI);
		else
			m_MovingUIList.Add(m_TargetUi.name + m_iMovingUICount++, sMovingUI);

		Vector3 position;

		// With move-back on, the object is placed at once pfMovingPx away in the direction of
		// eMovingPosition, while the stored original stays as the place to return to. Example:
		// original (10, 0, 0), E_TOP_LEFT and 20 give (-10, 20, 0). E_MID_CENTER applies no
		// offset.
		if (pbMoveBackPosition) {
			position = sMovingUI.m_original_position;

			switch (eMovingPosition) {
			case E_MOVING_UI_POSITION.E_BOT_CENTER:		position.y -= pfMovingPx;						break;
			case E_MOVING_UI_POSITION.E_BOT_LEFT:		position.y -= pfMovingPx; position.x -= pfMovingPx;	break;
			case E_MOVING_UI_POSITION.E_BOT_RIGHT:		position.y -= pfMovingPx; position.x += pfMovingPx;	break;
			case E_MOVING_UI_POSITION.E_MID_CENTER:																break;
			case E_MOVING_UI_POSITION.E_MID_LEFT:		position.x -= pfMovingPx;							break;
			case E_MOVING_UI_POSITION.E_MID_RIGHT:		position.x += pfMovingPx;							break;
			case E_MOVING_UI_POSITION.E_TOP_CENTER:		position.y += pfMovingPx;						break;
			case E_MOVING_UI_POSITION.E_TOP_LEFT:		position.y += pfMovingPx; position.x -= pfMovingPx;	break;
			case E_MOVING_UI_POSITION.E_TOP_RIGHT:		position.y += pfMovingPx; position.x += pfMovingPx;	break;
			}

			m_TargetUi.transform.localPosition = position;
		}

		return true;
	}

	/// <summary>
	/// Closes the waiting popup after iSeconds unless a reply closed it first; the screens start it
	/// by name next to NGUIPopupSetEmpty.
	/// </summary>
	IEnumerator WaitForCloseEmpty(int iSeconds)
	{
		yield return new WaitForSeconds(iSeconds);
		EH_btn_popup_empty();
	}
}
