/*
 * Keeps a stack of open popup names (m_lstPopupUI) and offers thin getters and setters over named
 * NGUI widgets. A popup is instantiated from a prefab, attached with AddDynamicUI and pushed with
 * AddPopupUI. RemovePopupUI pops the newest entry or one found by substring, passes it to
 * ActiveUI(false) and RemoveDynamicUI, and sets Time.timeScale back to 1. Most widget helpers
 * first call SetUI (or SetUIButton, SetUIJoystick or SetUIDraggablePanel) to select the target
 * into a shared field, then cast it; when the lookup fails they return a default, and the cast
 * only succeeds if the widget has the expected type. The review prompt, invite-join popup,
 * level-up result popups, item slots and item details are built on these helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    #region Common Function
    /// <summary>
    /// Declining sends false to the server and closes whichever popup is newest.
    /// </summary>
    void EH_btn_review_no(object obj)
    {
        CGameClient game_client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        game_client.SendC_GS_OPTION_REVIEW(false);
		this.RemovePopupUI();
    }
    /// <summary>
    /// Only closes the popup; nothing is sent, so the server records no answer.
    /// </summary>
    void EH_btn_review_later(object obj)
    {
		this.RemovePopupUI();
    }
    /// <summary>
    /// Agreeing to review: the answer goes to the server (its reply gives the reward) and the store
    /// page opens. Unlike GoGooglePlayStore the app keeps running, so the reply can arrive.
    /// </summary>
    void EH_btn_review_ok(object obj)
    {
        CGameClient game_client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        game_client.SendC_GS_OPTION_REVIEW(true);
		this.RemovePopupUI();
        Application.OpenURL(CLocalization.Get("script_google_store_url"));
    }

    /// <summary>
    /// Defers the checkbox handling by 0.15 seconds through CheckMoney and WaitTime, passing the
    /// clicked object along.
    /// </summary>
    void EH_btn_item_Checkbox(object obj)
    {
		StartCoroutine(CheckMoney(0.15f, obj));
    }

	/// <summary>
	/// Runs WaitTime to completion, then yields one more value. A non-YieldInstruction value such
	/// as true makes Unity resume on the next frame.
	/// </summary>
	public IEnumerator CheckMoney(float _fMsgTime, object obj)
    {
		yield return StartCoroutine(WaitTime(_fMsgTime, obj));
		yield return true;
    }

    /// <summary>
    /// Walks every consume item in the item table. For each item whose checkbox
    /// "consume_set_item_Checkbox"+subfix+key is checked, it adds the item's price to exactly one
    /// total and appends its key to select_list. The price used is iGold if nonzero, else iCash,
    /// else m_APpoint. For example, a checked item with iGold 0 and iCash 50 adds 50 to
    /// catalyst_gold. Totals are added onto the incoming values, so callers start them at 0.
    /// </summary>
    protected void CalcMoney(ref int material_gold, ref int catalyst_gold, ref int upgrade_gold, ref List<int> select_list, string subfix)
    {
        CItemControl control = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // If the table has no consume entry, the Dictionary indexer throws KeyNotFoundException.
        Dictionary<int, CItemInfo> list = control.p_ddItemList[CItemInfo.e_Part.consume];
        CItemInfo item_info = null;

        foreach (int key in list.Keys)
        {
            item_info = list[key];

            if (item_info == null) { continue; }

            // For example, subfix "_pvp" and key 12 give "consume_set_item_Checkbox_pvp12".
            string updateUIName = "consume_set_item_Checkbox" + subfix + key;

            // A missing checkbox widget reads as false, so that item is skipped.
            bool checkbox = this.GetUICheckbox(updateUIName);

            if (!checkbox) { continue; }

            if (0 != item_info.iGold)
            {
                material_gold = material_gold + item_info.iGold;
            }
            else if (0 != item_info.iCash)
            {
                catalyst_gold = catalyst_gold + item_info.iCash;
            }
            else if (0 != item_info.m_APpoint)
            {
                upgrade_gold = upgrade_gold + item_info.m_APpoint;
            }

            // A checked item is listed even when all three of its prices are zero.
            select_list.Add(key);
        }
    }

    // btn_InvitCallExpand
    public void EH_btn_InvitCallExpand()
    {
        // Replaces the incoming call popup with the join popup for the invite stored in CGlobalUI.
        this.RemoveDynamicUI("popup_invite_call(Clone)");

        // The timeout and accept paths write the same value, 0.
        CSingleton<CGlobalUI>.Instance.pvpInviteMsg.expireTime = 0;

        // A join popup already on the stack stops everything below. The tap then adds no duplicate
        // and does not restart the countdown.
        if (this.IsExistPopUIName("popup_PvE_join"))
            return;

        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_PvE_join"));
        this.AddDynamicUI(copyObj.transform, "Anchor");
        // The stack entry is the clone name with no count suffix, so later lookups by the
        // substring "popup_PvE_join" find it.
        this.AddPopupUI(copyObj.name);

        // The label is the sender's trimmed name followed by fixed text.
        EditUILabelText("txt_PvE_join_name", CSingleton<CGlobalUI>.Instance.GetPVPInviteMsg().senderName.Trim() + " 님의\n함께하기 초대");

        CMapControl map_control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo map_info = map_control.GetMapInfo(CSingleton<CGlobalUI>.Instance.GetPVPInviteMsg().roomNo);

        EditButtonLinkScript("Btt_PvE_join_accept", this, UIButtonMessage.Trigger.OnClick);
        // Accept runs EH_btn_InvitCallOK. Cancel calls the parameterless RemovePopupUI, which pops
        // the newest popup.
        EditButtonLinkFunction("Btt_PvE_join_accept", "EH_btn_InvitCallOK");

        EditButtonLinkScript("Btt_PvE_join_cancel", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_PvE_join_cancel", "RemovePopupUI");

        // Starts one coroutine per second, 0 through 30, each of which updates the countdown label
        // (30 minus elapsed seconds); the last one closes the popup.
        for (int i = 0; i <= 30; ++i) StartCoroutine("popup_PvE_join_Time", (float)i);

        // The "_pvp" suffix here must match the one CalcMoney reads when the invite is accepted.
        StartCoroutine(InitConsumeItemScroll(0.0f, "_pvp"));
    }

    /// <summary>
    /// Accepting collects the checked "_pvp" consume items while the popup is still open, then
    /// closes it. It stops with no reply if the room's map is unknown or the energy is too low.
    /// Otherwise it sends the reply, clears the invite and shows a waiting popup.
    /// </summary>
    void EH_btn_InvitCallOK()
    {
        List<int> use_consume_item_list = new List<int>();
        int material_gold = 0;
        int catalyst_gold = 0;
        int upgrade_gold = 0;

        CalcMoney(ref material_gold, ref catalyst_gold, ref upgrade_gold, ref use_consume_item_list, "_pvp");

        this.RemovePopupUI("popup_PvE_join");

        CMapControl map_control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        stMapInfo map_info = map_control.GetMapInfo(CSingleton<CGlobalUI>.Instance.pvpInviteMsg.roomNo);

        // An index of 0 means no map was found. The popup is already gone at this point and
        // nothing is sent.
        if (0 == map_info.i_MapIdx)
        {
            return;
        }


        // Energy below the map's by_ActivePower opens the need-life popup instead of replying. For
        // example, energy 4 against a cost of 5 stops here.
        if (CSingleton<CClient>.Instance.GameUser.User_Info.Energy < map_info.by_ActivePower)
        {
            OpenNeedLifePopup();

            return;
        }

        CGameClient game_client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        game_client.SendC_GS_PVP_RES_INVITE_FRIEND(use_consume_item_list, CSingleton<CGlobalUI>.Instance.pvpInviteMsg.senderId, CSingleton<CGlobalUI>.Instance.pvpInviteMsg.senderServer);

        CSingleton<CGlobalUI>.Instance.pvpInviteMsg.expireTime = 0;

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        // Started by its string name, so StopCoroutine("WaitForCloseEmpty") can cancel it.
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Each of the 31 instances waits its own offset in seconds. While the popup is open it writes
    /// 30 minus that offset to the label, so offset 12 shows "18". The instance at offset 30 also
    /// runs when the popup was closed early.
    /// </summary>
    IEnumerator popup_PvE_join_Time(float _fMsgTime)
    {
        yield return new WaitForSeconds(_fMsgTime);

        // The label update is skipped once the join popup is gone.
        if(this.IsExistPopUIName("popup_PvE_join"))
            EditUILabelText("txt_popup_stop_Time", string.Format("{0}", 30 - (int)_fMsgTime));

        // 30초 지나면
        if (_fMsgTime == 30.0f)
        {
            StartCoroutine("popup_PvE_join_timeout");
            this.RemovePopupUI("popup_PvE_join");
        }
    }

    /// <summary>
    /// The invite was not taken in time: it is dropped so its call popup does not come back.
    /// </summary>
    IEnumerator popup_PvE_join_timeout()
    {
        CSingleton<CGlobalUI>.Instance.pvpInviteMsg.expireTime = 0;
        // The yield only makes this a coroutine; it ends right after clearing the expiry.
        yield break;
    }
    #endregion

    /// <summary>
    /// Shows the level-up popup for the length of its tween. Any earlier copy and its pending close
    /// timer are dropped first. The current stack count is appended to the name, so with two popups
    /// open the entry becomes "popup_equipment_levelup(Clone)2". The tween time is returned so the
    /// caller can wait on it.
    /// </summary>
    protected float OpenPopup_equipment_levelup()
    {
        this.RemovePopupUI("popup_equipment_levelup(Clone)");

        // Stopping the earlier timer first keeps it from closing the new popup before its tween
        // ends.
        StopCoroutine("DestroyCopytxtLvUp");

        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
        // The count is read before AddPopupUI, so on an empty stack the suffix is "0".
        string popupUICount = this.PopupUICount().ToString();
        this.AddDynamicUI(copyObj.transform, "Anchor", popupUICount);
        this.AddPopupUI(copyObj.name + popupUICount);

        float fTweenTime = this.GetTweenTime(copyObj.name + popupUICount);

        // When this timer fires it pops whichever popup is newest at that time, not this one by
        // name.
        StartCoroutine("DestroyCopytxtLvUp", fTweenTime);

        return fTweenTime;
    }

    /// <summary>
    /// Same flow for the failure popup. Its timer has its own coroutine name, so success and
    /// failure timers do not stop each other.
    /// </summary>
    protected float OpenPopup_equipment_levelupfail()
    {
        this.RemovePopupUI("popup_equipment_levelup_fail(Clone)");

        StopCoroutine("DestroyCopytxtLvUpfail");

        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup_fail"));
        string popupUICount = this.PopupUICount().ToString();
        this.AddDynamicUI(copyObj.transform, "Anchor", popupUICount);
        this.AddPopupUI(copyObj.name + popupUICount);

        float fTweenTime = this.GetTweenTime(copyObj.name + popupUICount);

        StartCoroutine("DestroyCopytxtLvUpfail", fTweenTime);

        return fTweenTime;
    }

    /// <summary>
    /// After the wait, closes the newest popup on the stack.
    /// </summary>
    IEnumerator DestroyCopytxtLvUp(float _fTime)
    {
        yield return new WaitForSeconds(_fTime);

        this.RemovePopupUI();
    }

    IEnumerator DestroyCopytxtLvUpfail(float _fTime)
    {
        yield return new WaitForSeconds(_fTime);

        this.RemovePopupUI();
    }

    #region openPopup
    /// <summary>
    /// The buttons are looked up with the same count suffix that was passed to AddDynamicUI. Ready
    /// goes to EH_btn_GoPlayReadyScene, and cancel pops the newest popup.
    /// </summary>
    protected void OpenWarningStagePopup(string carrot_price)
    {
        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_warning_stage"));
        string popupUICount = this.PopupUICount().ToString();
        this.AddDynamicUI(copyObj.transform, "Anchor", popupUICount);
        this.AddPopupUI(copyObj.name + popupUICount);

        EditButtonLinkScript("Btt_ready_stage" + popupUICount, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_ready_stage" + popupUICount, "EH_btn_GoPlayReadyScene");
        EditButtonLinkScript("Btt_cancel_stage" + popupUICount, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cancel_stage" + popupUICount, "RemovePopupUI");
    }

    /// <summary>
    /// After the delay, removes the first popup whose name contains _strName.
    /// </summary>
    public IEnumerator DelayRemovePopupUI(float _fValue, string _strName)
    {
        yield return new WaitForSeconds(_fValue);

        this.RemovePopupUI(_strName);
    }

    public IEnumerator DelayActiveEffect(float _fTime, string _strUIName, bool _bState)
    {
        yield return new WaitForSeconds(_fTime);

        this.ActiveUI(_strUIName, _bState, true);
    }

    /// <summary>
    /// Unity objects that were already destroyed compare equal to null, so an effect removed
    /// earlier is skipped.
    /// </summary>
    public IEnumerator DelayRemoveEffect(float _fTime, GameObject _goEffect)
    {
        yield return new WaitForSeconds(_fTime);

        if (null != _goEffect)
            DestroyObject(_goEffect);
    }
    #endregion

	#region Popup UI
	/// <summary>
	/// m_strPopupName remembers the last name added. It is not changed on removal, so POPUpName can
	/// name a popup that has already closed.
	/// </summary>
	public void AddPopupUI(string _strPopupName)
	{
		this.m_lstPopupUI.Add(_strPopupName);
		this.m_strPopupName = _strPopupName;
	}

	/// <summary>
	/// True while any popup is on the stack.
	/// </summary>
	public bool RestPopupUI()
	{
		if (0 < this.m_lstPopupUI.Count)
			return true;

		return false;
	}

	public int PopupUICount()
	{
		return this.m_lstPopupUI.Count;
	}

    /// <summary>
    /// Returns the newest entry, or an empty string when the stack is empty.
    /// </summary>
    public string GetLastPopupUIName()
    {
        if (0 < this.m_lstPopupUI.Count)
            return this.m_lstPopupUI[this.m_lstPopupUI.Count - 1];

        return string.Empty;
    }

    /// <summary>
    /// Returns the oldest entry that contains the text. For example, "popup_set_ok" also matches an
    /// older "popup_set_ok_no(Clone)". Returns an empty string when nothing matches.
    /// </summary>
    public string GetPopupUIName(string _strPopupName)
    {
        for (int i = 0; i < this.m_lstPopupUI.Count; ++i)
        {
            if (this.m_lstPopupUI[i].Contains(_strPopupName))
                return this.m_lstPopupUI[i];
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same substring rule as GetPopupUIName.
    /// </summary>
    public bool IsExistPopUIName(string _strPopupName)
    {
		for (int i = 0; i < this.m_lstPopupUI.Count; ++i)
		{
			if (this.m_lstPopupUI[i].Contains(_strPopupName))
				return true;
		}

		return false;
    }

    /// <summary>
    /// Pops the newest popup and sets timeScale back to 1, so a popup that slowed or paused the
    /// game resumes it. An empty stack changes nothing, including timeScale.
    /// </summary>
    public void RemovePopupUI()
    {
        if (0 < this.m_lstPopupUI.Count)
        {
            this.ActiveUI(this.m_lstPopupUI[this.m_lstPopupUI.Count - 1], false, true);
            this.RemoveDynamicUI(this.m_lstPopupUI[this.m_lstPopupUI.Count - 1]);
            this.m_lstPopupUI.RemoveAt(this.m_lstPopupUI.Count - 1);
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Works on the first substring match. When nothing matches, the list is unchanged, but
    /// ActiveUI and RemoveDynamicUI receive the empty name and timeScale is still set to 1.
    /// </summary>
    public void RemovePopupUI(string _strPopupName)
	{
		if (0 < this.m_lstPopupUI.Count)
		{
            string popupUIName = this.GetPopupUIName(_strPopupName);

			this.ActiveUI(popupUIName, false, true);
			this.RemoveDynamicUI(popupUIName);
			this.m_lstPopupUI.Remove(popupUIName);
			Time.timeScale = 1.0f;
		}
	}
    #endregion

    #region Common UI

    /// <summary>
    /// Escape/back handling. Modal system popups (wait panel, ok/no, ok, empty) swallow the key
    /// without closing. Otherwise the newest popup is closed. Returns false only when the stack is
    /// empty, so the caller can fall back to its own back action.
    /// The options popup keeps the key too: its own back key (OptionManager) saves the options and
    /// closes it.
    /// </summary>
    public bool ExistProcessEscape()
	{
		// The checks search the whole stack by substring, so the key is swallowed even when such a
		// popup is not the newest.
		if (true == IsExistPopUIName("pvp_wait_panel(Clone)"))
			return true;

		if (true == IsExistPopUIName("popup_set_ok_no(Clone)"))
			return true;

		if (true == IsExistPopUIName("popup_set_ok(Clone)"))
			return true;

        if (true == IsExistPopUIName("popup_set_empty(Clone)"))
			return true;

		// The options popup is closed by its own back key (OptionManager), which saves the options.
		if (true == IsExistPopUIName("popup_option(Clone)"))
			return true;

		// Reached only when none of the modal popups above is open.
		if (true == RestPopupUI())
		{
			RemovePopupUI();
			return true;
		}

		return false;
	}

    // popUI name Return
    public string POPUpName
    {
        // Returns the last name passed to AddPopupUI, which is not always the current top of the
        // stack.
        get { return m_strPopupName; }
    }

    /// <summary>
    /// Sets up a CMessageProcess on the named label and clears the label's text. It then calls
    /// UpdateMessage repeatedly until it returns false, all within this call, and returns the
    /// process.
    /// </summary>
    public CMessageProcess EditUILabelTextMessageProcess(string _strObjName, string _strText, float _fDelay = 0.0f)
    {
        CMessageProcess message_process = new CMessageProcess();
        message_process.SetFontInterval(Screen.width, 20, 1);    // 기본값
        // The widget must be a UILabel. A null lookup fails when .text is set on the next line.
        message_process.OriginMessageLabelCache = (UILabel)this.GetUI(_strObjName);
        message_process.OriginMessageLabelCache.text = string.Empty;

        // The label's parent transform becomes the message root.
        message_process.TransformMessageRootCache = message_process.OriginMessageLabelCache.transform.parent;

        message_process.PacketMessage = _strText;
        message_process.PointerMessage = 0;
        message_process.ResetMessageText();
        message_process.NowProgressMessageText = message_process.GetEmptyMessageText();
        message_process.DrawLine = 1;
        message_process.g_enState.m_eFail = 0;
        message_process.PeriodMessageProcess.uptTime = _fDelay;

        while (message_process.UpdateMessage()) ;

        return message_process;
    }

    // ------ textEdit ------
    public void EditUILabelText(string _strObjName, string _strText, string _strKey = null)
    {
        // UI_Check
        if (false == this.SetUI(_strObjName)) return;

        // key 값인지 검사
        if (!string.IsNullOrEmpty(_strKey))
        {
            // With a key, the localized string replaces _strText when found, and a localize
            // component for that key is added to the label.
            string str = CLocalization.Get(_strKey);
            this.AddLocalizeComp(this.m_TargetUi, _strKey);

            // A null lookup keeps the caller's text as the fallback.
            if (null != str)
                _strText = str;
        }
        else
        {
            // Without a key, any localize component is removed, so the literal text is not tied to
            // a key.
            this.RemoveLocalizeComp(this.m_TargetUi);
        }

        // A null text leaves the label unchanged.
        if (_strText != null)
            ((UILabel)this.m_TargetUi).text = _strText;
    }

    public string GetUILabelText(string _strObjName)
    {
        // A missing label reads as an empty string. GetLabelText below gives the same result.
        if (false == this.SetUI(_strObjName)) return string.Empty;

        return ((UILabel)this.m_TargetUi).text;
    }

    public void SetUILabelFont(string _strObjName, UIFont font)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UILabel)this.m_TargetUi).font = font;
    }

    public UIFont GetUILabelFont(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return null;

        return ((UILabel)this.m_TargetUi).font; 
    }

    // ------ textGet ------
    public string GetLabelText(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return string.Empty;

        return ((UILabel)this.m_TargetUi).text;
    }

    // ------ getLabelWidth ------
    public float GetUILabelWidth(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return 0.0f;

        // printedSize is the size of the rendered text. A missing label reads as 0.
        return ((UILabel)this.m_TargetUi).printedSize.x;
    }
    
    // ------ getLabelHeight ------
    public float GetUILabelHeight(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return 0.0f;

        return ((UILabel)this.m_TargetUi).printedSize.y;
    }

    // ------ UI SpriteColor ------
    public Color GetUISpriteColor(string _strName)
    {
        // A missing widget reads as white.
        if (false == this.SetUI(_strName)) return Color.white;

        return ((UIWidget)this.m_TargetUi).color;
    }

    public void SetUISpriteColor(string _strName, Color color)
    {
        if (false == this.SetUI(_strName)) return;

        ((UIWidget)this.m_TargetUi).color = color;
    }

    // ------ CheckBox ------
    public void SetUICheckbox(string _strObjName, bool _bCheck)
    {
        if (false == this.SetUI(_strObjName)) return;

        // Besides the checked state, it stores the check sprite's alpha in its original UI info (1
        // when checked, 0 when not), so the stored original colour matches the new state.
        UICheckbox component = (UICheckbox)this.m_TargetUi;

        if(component.checkSprite != null)
        {
            COriginalUIInfo uiInfo = this.GetOriginalUIInfo(component.checkSprite.name);

            if (uiInfo != null)
                uiInfo.m_Color.a = (_bCheck == true ? 1.0f : 0.0f);
        }

        component.isChecked = _bCheck;
    }

    public bool GetUICheckbox(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return false;

        // A missing checkbox reads as unchecked, which CalcMoney relies on.
        return ((UICheckbox)this.m_TargetUi).isChecked;
    }

    public void SetUICheckboxTweenTime(string _strObjName, float _fTweenTime)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UICheckbox)this.m_TargetUi).checkSpriteTweenTime = _fTweenTime;
    }

    // ------ UI Sprite  ------
    public void EditUISpriteAtlas(string _strObjName, UIAtlas ptrUIAtlas)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).atlas = ptrUIAtlas;
    }

    public void EditUISprite(string _strObjName, string _strValue)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).spriteName = _strValue;
    }

    public void EditUISpriteType(string _strObjName, UISprite.Type _type)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).type = _type;
    }

    public void EditUISpriteFillDirection(string _strObjName, UISprite.FillDirection _FillDirection)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).fillDirection = _FillDirection;
    }

    public void EditUISpriteInvert(string _strObjName, bool _bInvert)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).invert = _bInvert;
    }

    public void EditUISpriteFillAmount(string _strObjName, float _fValue)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISprite)this.m_TargetUi).fillAmount = _fValue;
    }

    public string GetUISpriteName(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return string.Empty;

        return ((UISprite)this.m_TargetUi).spriteName;
    }
    
    // ------ UI Panel ------
    public void EditUIPanelAlpha(string _strObjName, float _fValue)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UIPanel)this.m_TargetUi).alpha = _fValue;
    }

    public void SetUIGridRepositionNow(string _strObjName, bool _bNow = true)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UIGrid)this.m_TargetUi).repositionNow = _bNow;
    }

    public bool GetSpringPanelEnable(string _strObjName)
    {
        if (false == this.SetUI(_strObjName)) return false;

        // A panel without a SpringPanel counts as not enabled.
        SpringPanel component = (SpringPanel)((UIPanel)this.m_TargetUi).GetComponent(typeof(SpringPanel));

        if (component == null)
            return false;

        return component.enabled;
    }

    // ------ UI Texture ------
    public void EditUITexture(string _strObjName, Texture2D t2DTexture)
    {
        // A null texture is ignored, so the current texture stays.
        if (null == t2DTexture) return;
        if (false == this.SetUI(_strObjName)) return;

        ((UITexture)this.m_TargetUi).mainTexture = t2DTexture;
    }

	public void EditUITexture(string _strObjName, string _strPath)
	{
		if (false == this.SetUI(_strObjName)) return;

        ((UITexture)this.m_TargetUi).mainTexture = (Texture2D)ResourceSwitcher.Load(_strPath, typeof(Texture2D));
	}

	public Vector2 GetUIJoystickPosition(string _strObjName)
	{
		// Joystick helpers use their own selector and return zero values when it fails.
		if (false == this.SetUIJoystick(_strObjName)) return Vector2.zero;

		return this.m_pUIJoystick.position;
	}

	public int GetUIJoystickTabCount(string _strObjName)
	{
		if (false == this.SetUIJoystick(_strObjName)) return 0;

		return this.m_pUIJoystick.tapCount;
	}

	public bool GetUIButtonPressed(string _strObjName)
	{// UI_Check
		if (false == this.SetUIButton(_strObjName)) return false;

		return this.m_pUIButton.isPressed;
	}

	/// <summary>
	/// Sets enabled_user on the button and, with _bAllContainer, on every UIButton below it,
	/// including inactive ones. It then restores the original colours when enabling or tints with
	/// grayColor when disabling.
	/// </summary>
	public void SetUIButtonEnabled(string _strObjName, bool _bState, bool _bAllContainer = true)
	{// UI_Check
		if (false == this.SetUIButton(_strObjName)) return;

		this.m_pUIButton.enabled_user = _bState;

		if (_bAllContainer)
		{
			Component[] components = this.m_pUIButton.GetComponentsInChildren<Component>(true);

			for (int i = 0; i < components.Length; i++)
			{
				// The exact type comparison skips subclasses of UIButton. GetComponentsInChildren
				// also returns the root's own components, so the root button is set a second time.
				if (components[i].GetType() == typeof(UIButton))
					((UIButton)components[i]).enabled_user = _bState;
			}
		}

        if (_bState)
        {
            this.RevertOriginalColor(_strObjName, _bAllContainer);
        }
        else
        {
            this.SetColor(_strObjName, this.m_pUIButton.grayColor, _bAllContainer);
        }
	}

    /// <summary>
    /// Marks the button disabled for the user and calls UpdateColor directly, without the SetColor
    /// tint that SetUIButtonEnabled applies.
    /// </summary>
    public void SetUIButtonUpdateColor(string _strObjName)
    {
        // UI_Check
        if (false == this.SetUIButton(_strObjName)) return;

        this.m_pUIButton.enabled_user = false;
        this.m_pUIButton.UpdateColor(false, true);
    }

    public void SetUIDraggablePanelLastPos(string _strObjName, Vector3 _vecPos)
    {
        // A zero vector means no saved position, so the panel is not moved to the origin.
        if (_vecPos == Vector3.zero)
            return;

        if (false == this.SetUIDraggablePanel(_strObjName)) return;

        this.m_pUIDraggablePanel.MoveAbsoluteUser(_vecPos);
    }

    public Vector3 GetUIDraggablePanelLastPos(string _strObjName)
    {
        // A missing panel reads as zero, which SetUIDraggablePanelLastPos ignores. Saving and
        // restoring a missing panel's position therefore does nothing.
        if (false == this.SetUIDraggablePanel(_strObjName)) return Vector3.zero;

        return this.m_pUIDraggablePanel.LastPos;
    }

    /// <summary>
    /// Waits before clamping the panel, giving its content time to settle.
    /// </summary>
    public IEnumerator UIDraggablePanelRestrictWithinBoundsForce(string _strObjName, float _fMsgTime)
    {
        yield return new WaitForSeconds(_fMsgTime);

        this.UIDraggablePanelRestrictWithinBounds(_strObjName);
    }

    // ------ Slider ------
    public void EditUISliderValue(string _strObjName, float value)
    {
        if (false == this.SetUI(_strObjName)) return;

        ((UISlider)this.m_TargetUi).value = value;
    }

    #endregion

    /// <summary>
    /// Fills an item slot whose parts are named by prefix plus uiName. A long press opens details
    /// using the item's ID. Weapons and armour use their own atlases. Runes (necklace, ring,
    /// earring) show a colour frame per kind and have no level label. Grades above 4 show an aura.
    /// Info.idxRarity indexes STR_RARITY_COLOR directly, so it must be within that array.
    /// </summary>
    public void SetItemSet(string uiName, CItem _item, bool selected_box = false, bool equip_flag = false)
    {
        // A null item leaves the slot showing whatever it showed before.
        if (_item == null)
            return;

        EditButtonLinkScript("button_item" + uiName, this, UIButtonMessage.Trigger.OnLongPress);
        EditButtonLinkFunction("button_item" + uiName, "SetItemInfomation", UIButtonMessage.Trigger.OnLongPress);
        // The long-press data holds the item ID, which SetItemInfomation reads back.
        SetUIData("button_item" + uiName, _item.ID, UIButtonMessage.Trigger.OnLongPress);
        // Parts not listed here, such as consume, keep the icon's current atlas, and their
        // item_color state is not touched.
        switch (_item.Info.partType)
        {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.costume_weapon:
                {
                    GameObject pSetatlas = (GameObject)ResourceSwitcher.Load("Atlas/weapon_set", typeof(GameObject));
                    UIAtlas atlas = (UIAtlas)pSetatlas.GetComponent(typeof(UIAtlas));

                    EditUISpriteAtlas("item_icon" + uiName, atlas);
                    ActiveUI("item_color" + uiName, false, true);
                }
                break;

            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_armor:
                {
                    GameObject pSetatlas = (GameObject)ResourceSwitcher.Load("Atlas/armor_set", typeof(GameObject));
                    UIAtlas atlas = (UIAtlas)pSetatlas.GetComponent(typeof(UIAtlas));

                    EditUISpriteAtlas("item_icon" + uiName, atlas);
                    ActiveUI("item_color" + uiName, false, true);
                }
                break;

            case CItemInfo.e_Part.accessory:
                {
                    GameObject pSetatlas = (GameObject)ResourceSwitcher.Load("Atlas/shop_accessory_set", typeof(GameObject));
                    UIAtlas atlas = (UIAtlas)pSetatlas.GetComponent(typeof(UIAtlas));

                    EditUISpriteAtlas("item_icon" + uiName, atlas);
                    ActiveUI("item_color" + uiName, false, true);
                }
                break;

            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring:
                {
                    GameObject pSetatlas = (GameObject)ResourceSwitcher.Load("Atlas/Rune_set", typeof(GameObject));
                    UIAtlas atlas = (UIAtlas)pSetatlas.GetComponent(typeof(UIAtlas));

                    EditUISpriteAtlas("item_icon" + uiName, atlas);
                    EditUISpriteAtlas("item_color" + uiName, atlas);


                    // Runes show the colour frame. Its sprite is picked by kind below.
                    ActiveUI("item_color" + uiName, true, true);

                    switch (_item.Info.partType)
                    {
                        case CItemInfo.e_Part.necklace:
                            EditUISprite("item_color" + uiName, "rune_color_01");
                            break;
                        case CItemInfo.e_Part.ring:
                            EditUISprite("item_color" + uiName, "rune_color_02");
                            break;
                        case CItemInfo.e_Part.earring:
                            EditUISprite("item_color" + uiName, "rune_color_03");
                            break;
                    }
                }
                break;
        }

        // The aura shows for rarity 5 and above: rarity 4 shows none, 5 shows it.
        ActiveUI("item_aura" + uiName, (4 < _item.Info.idxRarity) ? true : false, true);
        // The icon is hidden when resName is empty, but its sprite name is still set.
        ActiveUI("item_icon" + uiName, !string.IsNullOrEmpty(_item.Info.resName), false);
        EditUISprite("item_icon" + uiName, _item.Info.resName);
        EditUISprite("rarity_num" + uiName, CDefine.STR_RARITY_COLOR[_item.Info.idxRarity]);

        // Non-rune items show "Lv.7", or "Lv.10(Max)" at max level.
        if (_item.Info.partType != CItemInfo.e_Part.necklace &&
            _item.Info.partType != CItemInfo.e_Part.ring &&
            _item.Info.partType != CItemInfo.e_Part.earring)
        {
            if (_item.IsMaxLevel())
            {
                EditUILabelText("txt_level" + uiName, "Lv." + _item.LEVEL + "(Max)");
            }
            else
            {
                EditUILabelText("txt_level" + uiName, "Lv." + _item.LEVEL.ToString());
            }
            ActiveUI("txt_level" + uiName, true, true);
        }
        else
            ActiveUI("txt_level" + uiName, false, true);

        // 장착중 체크
        if (equip_flag)
        {
            // The equipped mark shows only when the caller asks for it and the item is equipped.
            ActiveUI("equiped_check" + uiName, _item.m_bEquip, true);
        }
        else
        {
            ActiveUI("equiped_check" + uiName, false, true);
        }

        ActiveUI("selected_box" + uiName, selected_box, true);

        // 원소속성 제거
        ActiveUI("element" + uiName, false, true);

        // These parts hide the rarity number that was set above.
        switch (_item.Info.partType)
        {
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.consume:
            case CItemInfo.e_Part.etc:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
                ActiveUI("rarity_num" + uiName, false, true);
                break;
        }

        SetAlpha("txt_level" + uiName, 0.04f, false);
    }

    /// <summary>
    /// Reads the key from the long-press data first, then from the click data, accepting a boxed
    /// long or int. If neither is set, the key stays 0.
    /// </summary>
    public void SetItemInfomation(object obj)
    {
        long item_unique_key = 0;

        if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnLongPress) != null)
        {
            try
            {
                // Unboxing needs the exact type, so a boxed int throws here. The catch block then
                // retries it as int.
                item_unique_key = (long)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnLongPress);
            }
            catch(Exception)
            {
                item_unique_key = (int)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnLongPress);
            }
        }
        else if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
        {
            try
            {
                item_unique_key = (long)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
            }
            catch(Exception)
            {
                item_unique_key = (int)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
            }
        }

        CItemControl item_control = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        // keyvalue의 item 정보 검사 (인벤정보 우선 -> item table info)
        CItem refrenceItem = CSingleton<CClient>.Instance.GameUser.User_Info.GetItem(item_unique_key);

        if (refrenceItem == null)
        {
            CItemInfo itemInfo = null;
            itemInfo = item_control.GetItemInfo((int)item_unique_key);

            if (itemInfo == null)
            {
                // A key found in neither the inventory nor the table opens no popup.
                return;
            }

            refrenceItem = new CItem(0, itemInfo.tableIndex, itemInfo.idxRarity, itemInfo.m_iIndexChapter, itemInfo.minLevel, false, 0, 1);
        }

        // A fixed suffix replaces the stack count. Removing the previous detail popup first keeps
        // only one open. The stack entry is the clone name without the suffix, which the substring
        // lookup on the next line matches.
        string popupUICount = "SetItemInfomation";
        this.RemovePopupUI("popup_item_detail02_Panel");
        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_item_detail02_Panel"));
        this.AddDynamicUI(copyObj.transform, "Anchor", popupUICount);
        this.AddPopupUI(copyObj.name);

        SetDetailIfomation(refrenceItem, popupUICount, false);
    }

    /// <summary>
    /// Every listed part uses the same atlas path. Unlisted parts, such as consume, get an empty
    /// string.
    /// </summary>
    public string GetItemPartAtlas(CItemInfo.e_Part _eItemPart)
    {
        switch (_eItemPart)
        {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring:
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.material:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                return "Atlas/item_set";
        }

        return string.Empty;
    }

    /// <summary>
    /// Costume parts share their base part's name. Parts not listed, such as pet, get an empty
    /// string.
    /// </summary>
    public string GetItemPartName(CItemInfo.e_Part _eItemPart)
    {
        switch (_eItemPart)
        {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.costume_weapon:
                return CLocalization.Get("script_const_weapon");

            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_armor:
                return CLocalization.Get("script_const_armor");

            case CItemInfo.e_Part.necklace:
                return CLocalization.Get("script_const_amulet");

            case CItemInfo.e_Part.ring:
                return CLocalization.Get("script_const_ring");

            case CItemInfo.e_Part.earring:
                return CLocalization.Get("script_const_earring");

            case CItemInfo.e_Part.accessory:
                return CLocalization.Get("script_const_charm");

            case CItemInfo.e_Part.material:
                return CLocalization.Get("script_const_material");
        }

        return string.Empty;
    }

    /// <summary>
    /// Both armour parts give the shield label, and the other listed parts give the attack label.
    /// Unlisted parts get an empty string.
    /// </summary>
    public string GetItemPartStat(CItemInfo.e_Part _eItemPart)
    {
        switch (_eItemPart)
        {
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_armor:
                return CLocalization.Get("script_const_shield");

            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring:
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.material:
            case CItemInfo.e_Part.costume_weapon:
                return CLocalization.Get("script_const_attack");
        }

        return string.Empty;
    }

    /// <summary>
    /// The -1 defaults are passed unchanged to CalcItemPower. A positive power is comma-formatted,
    /// and zero or below gives an empty string, so the label shows nothing.
    /// </summary>
    public string CalcItemPartStat(CItemInfo _itemInfo, int _iQhantityType = -1, int _iQhantity = -1, int _iRefineLevel = -1)
    {
        CItemControl item_control = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        int iValue = 0;

        iValue = item_control.CalcItemPower(_itemInfo, _iQhantityType, _iQhantity, _iRefineLevel);

        string strValue;
        if (iValue > 0)
        {
            strValue = InsertComma(iValue.ToString());
        }
        else
        {
            strValue = string.Empty;
        }

        return strValue;
    }

    /// <summary>
    /// Same as the CItemInfo overload but for an item instance.
    /// </summary>
    public string CalcItemPartStat(CItem _item, int _iQhantityType = -1, int _iQhantity = -1, int _iRefineLevel = -1)
    {
        CItemControl item_control = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        int iValue = 0;

        iValue = item_control.CalcItemPower(_item, _iQhantityType, _iQhantity, _iRefineLevel);

        string strValue;
        if (iValue > 0)
        {
            strValue = InsertComma(iValue.ToString());
        }
        else
        {
            strValue = string.Empty;
        }

        return strValue;
    }
}
