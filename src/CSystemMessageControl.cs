using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///<summary>
///시스템 메시지 컨트롤 클래스입니다.
///</summary>
public class CSystemMessageControl : CControl
{
    /// <summary>
    /// 메세지 생성 카운트
    /// </summary>
    public int m_iMessageCnt = 0;

    /// <summary>
    /// 시스템 메세지 리스트입니다.
    /// </summary>
    Dictionary<E_SYS_MESSAGE, stSystemMessageGroup> m_dicSystemMessage = new Dictionary<E_SYS_MESSAGE, stSystemMessageGroup>();

    /// <summary>
    /// 메세지 삭제 상태
    /// </summary>
    bool m_bClearing = false;

    /// <summary>
    /// 서버 시간 활성화
    /// </summary>
    bool m_bServerNotice = false;

    /// <summary>
    /// 서버 체크 시간
    /// </summary>
    DateTime m_dtServerCheckDate = new DateTime();

    /// <summary>
    /// 마지막 출력 시간
    /// </summary>
    float m_fLastTime = float.MinValue;

    /// <summary>
    /// 파라미터 생성자입니다.
    /// </summary>
    /// <param name="eID"> 컨트롤 ID </param>
    public CSystemMessageControl( EControlID eID,  float fFrequency ) : base(eID, fFrequency)
    {
    }

    /// <summary>
    /// 컨트롤 해제시 호출됩니다.
    /// </summary>
    public override void OnDestroy()
    {
    }

    /// <summary>
    /// This method is left empty; the message state is set up in field initializers.
    /// </summary>
    public override void Init()
    {

    }

    /// <summary>
    /// 컨트롤 파일 로드가 필요할 때 오버라이딩합니다.
    /// </summary>
    public override void LoadFromFile()
    {
        // Nothing needs to be loaded, but completion must still be reported to the client.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// 컨트롤 매 프레임마다 검사합니다.
    /// </summary>
    public override void Update()
    {
        //삭제중이면 리턴
        if (m_bClearing) return;

        //유저 메세지 타입
        for(int i=0; i< 4; i++)
        {
            //해당 키가 없으면 건너뜀
            if (!m_dicSystemMessage.ContainsKey((E_SYS_MESSAGE)i)) continue;

            //메세지 없으면 건너뜀
            if (m_dicSystemMessage[(E_SYS_MESSAGE)i].lstMessage.Count == 0) continue;

            //시스템 메세지 처리
            InitMessage((E_SYS_MESSAGE)i);
        }

        // server check
        UpdateCheckServerTime();
    }

    private void UpdateCheckServerTime()
    {
        // The countdown runs only after SetServerCheckTime has been called with true.
        if (!m_bServerNotice)
            return;

        // This is the time remaining until the check, not the time elapsed. It becomes negative
        // after the scheduled moment.
        long elapsedTicks = m_dtServerCheckDate.Ticks - DateTime.Now.Ticks;
        TimeSpan elapsedSpan = new TimeSpan(elapsedTicks);

        // The cast truncates toward zero. For example, 59.9 s left becomes 59, and -0.5 s becomes
        // 0, which falls into the popup branch.
        int elaspedTime = (int)elapsedSpan.TotalSeconds;

        if (60 <= elaspedTime)
        {
            // The 60-second gap relies on Time.time, and the modulo check relies on the remaining
            // whole seconds. Together they fire once per whole minute. For example, at 300 s left
            // the player sees "5" minutes. The next message can only come at 240 s, because 299 to
            // 241 are not multiples of 60.
            if (m_fLastTime+60.0f < Time.time && elaspedTime % 60 == 0)
            {
                m_fLastTime = Time.time;
                // The #y, #w, #m and #r prefixes are markup inside the message text, passed
                // through Add as they are. Countdown messages reuse the dropitem channel with a
                // 5-second display time.
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#y" + elaspedTime / 60 + "#w분 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
        else if (10 <= elaspedTime)
        {
            // This works like the minute branch but in 10-second steps, from 59 s down to 10 s.
            // Only 50, 40, 30, 20 and 10 can pass the modulo check.
            if (m_fLastTime + 10.0f < Time.time && elaspedTime % 10 == 0)
            {
                m_fLastTime = Time.time;
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#m" + elaspedTime + "#w초 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
        else if (1 <= elaspedTime)
        {
            // Below 10 seconds there is no modulo check, so a message is queued about once per
            // second until the count reaches zero.
            if (m_fLastTime + 1.0f < Time.time)
            {
                m_fLastTime = Time.time;
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#r" + elaspedTime + "#w초 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
        else
        {
            // This branch is reached once the remaining time is 0 or less. It runs on every Update
            // while m_bServerNotice stays true, so the popup request repeats each frame.
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CSingleton<CGlobalUI>.Instance.GetServerCheckNotice(), null, "ApplicationQuit", m_clsNGUIControlItem);
        }
    }

    /// <summary>
    /// 메시지를 추가로 등록합니다.
    /// </summary>
    /// <param name="_eSysMessage"> 메시지 타입 </param>
    /// <param name="_fDisplayTime"> 메시지 표시 시간 </param>
    /// <param name="_strMessage"> 메시지 </param>
    public void Add(E_SYS_MESSAGE _eSysMessage, float _fDisplayTime, string _strMessage)
    {
        //메세지 생성
        CSystemMessage pMessage = new CSystemMessage();
        // The stored text is the localized result when the argument is a key; texts built
        // dynamically, such as the countdown strings, have no entry and are kept as given.
        pMessage.strMessage = CLocalization.Get(_strMessage) ?? _strMessage;
        pMessage.fDisplayTime = _fDisplayTime;
        pMessage.eSysMessage = _eSysMessage;
        // The running count gives each message a unique suffix for its UI object names, such as
        // "ui_item_message(Clone)" + iIndex. The count is never reset, even by Clear.
        pMessage.iIndex = m_iMessageCnt;
        pMessage.pUI = m_clsNGUIControlItem;

        //key값이 없으면
        if (!m_dicSystemMessage.ContainsKey(_eSysMessage))
        {
            stSystemMessageGroup sMessage = new stSystemMessageGroup();
            sMessage.eSysMessage = _eSysMessage;
            sMessage.fChangeTime = 0f;
            sMessage.lstMessage = new List<CSystemMessage>();
            sMessage.lstMessage.Add(pMessage);

            //리스트 생성
            m_dicSystemMessage.Add(_eSysMessage, sMessage);
        }
        else
        {
            //key값이 있으면 메세지를 리스트에 추가
            m_dicSystemMessage[_eSysMessage].lstMessage.Add(pMessage);
        }

        ++m_iMessageCnt;
    }

    /// <summary>
    /// 해당 타입의 메시지를 지웁니다.
    /// </summary>
    /// <param name="_eSysMessage"> 메시지 타입 </param>
    public void Clear(E_SYS_MESSAGE _eSysMessage)
    {
        // Update returns early while this flag is set. The flag is only set for the span of this
        // synchronous call.
        m_bClearing = true;
        //해당 키가 있으면
        if (m_dicSystemMessage.ContainsKey(_eSysMessage))
        {
            // This only empties the list. Messages removed here never reach OnDestroy, and their
            // UI objects are not removed in this method.
            m_dicSystemMessage[_eSysMessage].lstMessage.Clear();
        }
        m_bClearing = false;
    }

    /// <summary>
    /// 전체 메시지를 지웁니다.
    /// </summary>
    public void Clear()
    {
        m_bClearing = true;
        //리스트 변동 중..
        foreach (E_SYS_MESSAGE nKey in m_dicSystemMessage.Keys)
        {
            if (m_dicSystemMessage.ContainsKey(nKey))
            {
                // Only the list contents are cleared, never the dictionary itself. That is why
                // enumerating Keys here does not change the key collection.
                m_dicSystemMessage[nKey].lstMessage.Clear();
            }
        }
        m_bClearing = false;
    }

    /// <summary>
    /// 각각의 메세지들을 처리합니다.
    /// </summary>
    /// <param name="_eSysMessage"> 메세지 타입 </param>
    void InitMessage(E_SYS_MESSAGE _eSysMessage)
    {
        //처리할 메세지 인덱스
        int iIndex = 0;

        // Messages in this type's list are processed in order each frame; index 0 is the oldest.
        // When an entry is removed, the index is left as it is, so the next entry moves into this
        // slot.
        while (iIndex < m_dicSystemMessage[_eSysMessage].lstMessage.Count)
        {
            //지울때가 된것이라면
            if (m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].bRemoved)
            {
                //지울 시간이 지났을 때
                if (Time.time - m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].fRemoveTime > 1f)
                {
                    //시간을 지나간 메세지 제거
                    m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].OnDestroy();
                    m_dicSystemMessage[_eSysMessage].lstMessage.RemoveAt(iIndex);

                    // Skip Update for the removed entry and do not advance the index, because
                    // RemoveAt already shifted the next message into this slot.
                    continue;
                }
            }

            //출력될 시간이 된것이라면
            if (m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].fNowTime == 0)
            {
                //새로 나오는 메세지를 위치조정
                for (int i = 0; i < iIndex; ++i)
                {
                    // A message with fNowTime 0 has not been shown yet. Every older message ahead
                    // of it is moved one slot before the new one is displayed, so they never
                    // overlap.
                    m_dicSystemMessage[_eSysMessage].lstMessage[i].UpMessage();
                }

                //출력
                m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].DisplayMessage();
            }

            //메세지 업데이트
            m_dicSystemMessage[_eSysMessage].lstMessage[iIndex].Update();

            ++iIndex;
        }
    }

    /// <summary>
    /// 서버 점검 시간을 설정합니다.
    /// </summary>
    public void SetServerCheckTime(bool bServerCheck, double serverTime)
    {
        m_bServerNotice = bServerCheck;
        // The check time is fixed as local now plus serverTime seconds. Later changes to the
        // system clock shift the countdown.
        m_dtServerCheckDate = DateTime.Now;
        m_dtServerCheckDate = m_dtServerCheckDate.AddSeconds(serverTime);
    }

    //메세지 구조체
    public struct stSystemMessageGroup
    {
        //시스템 메세지 타입
        public E_SYS_MESSAGE eSysMessage;

        //표시시간
        public float fChangeTime;

        //표시할 메시지
        public List<CSystemMessage> lstMessage;
    }
}

/// <summary>
/// CSystemMessageControl 에서 사용될 메시지 클래스입니다.
/// </summary>
public class CSystemMessage
{
    /// <summary>
    /// 메세지 지워지기
    /// </summary>
    public bool bRemoved = false;

    /// <summary>
    /// 보일 메시지
    /// </summary>
    public string strMessage;

    /// <summary>
    /// 보일 시간
    /// </summary>
    public float fDisplayTime = 0f;

    /// <summary>
    /// 표시된 시간
    /// </summary>
    public float fNowTime = 0f;

    /// <summary>
    /// 메시지 지워지고 있는시간
    /// </summary>
    public float fRemoveTime = 0f;

    /// <summary>
    /// 아이템 UI 번호
    /// </summary>
    public int iIndex = 0;

    /// <summary>
    /// 메시지 처리의 타입 ex) 알림
    /// </summary>
    public E_SYS_MESSAGE eSysMessage;

    /// <summary>
    /// UI
    /// </summary>
    public CUI pUI;

    /// <summary>
    /// 새로 나온 메세지 이동위치
    /// </summary>
    Vector3 m_MessageScript = Vector3.zero;

    /// <summary>
    /// 기존 메세지들 이동위치
    /// </summary>
    Vector3 m_MovingPosition = Vector3.zero;

    /// <summary>
    /// 프로세스 업데이트
    /// </summary>
    public void Update()
    {
        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                // fNowTime is set by DisplayMessage. Until then it is 0, so this condition is true
                // at once for an undisplayed message. InitMessage displays the message before
                // calling Update, which avoids that case.
                if (Time.time - fNowTime > fDisplayTime && !bRemoved)
                {
                    bRemoved = true;
                    fRemoveTime = Time.time;

                    // A 0.3 s fade-out is started, and the UI object is removed by a coroutine
                    // after 0.4 s.
                    pUI.AddFadeUI("ui_item_message(Clone)" + iIndex, 0, 0.3f, false, false, true);
                    pUI.StartCoroutine(RemoveMessage(0.4f));
                }

                //삭제시간이 되었다면
                if (bRemoved && Time.time - fRemoveTime > 0.5f && pUI.GetActiveUI("ui_item_message(Clone)" + iIndex))
                {
                    //메세지 삭제
                    pUI.RemoveDynamicUI("ui_item_message(Clone)" + iIndex);
                }
                break;
            case E_SYS_MESSAGE.notification:
                if (Time.time - fNowTime > fDisplayTime && !bRemoved)
                {
                    // fRemoveTime is not set here, so it keeps its initial value.
                    bRemoved = true;

                    // Notifications always use the single object with suffix 0. Only one
                    // notification is on screen at a time.
                    pUI.AddMovingUI("ui_noti_message(Clone)0", 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 40, false, true);
                    pUI.StartCoroutine(RemoveMessage(0.5f));
                }
                break;
            case E_SYS_MESSAGE.questitem:
                if (Time.time - fNowTime > fDisplayTime && !bRemoved)
                {
                    bRemoved = true;
                    pUI.StartCoroutine(RemoveMessage(0f));
                }
                break;
            case E_SYS_MESSAGE.getItem:
                if (Time.time - fNowTime > fDisplayTime && !bRemoved)
                {
                    bRemoved = true;
                    fRemoveTime = Time.time;

                    pUI.AddFadeUI("ui_item_message2(Clone)" + iIndex, 0, 0.3f, false, false, true);
                    pUI.StartCoroutine(RemoveMessage(0.4f));
                }

                //삭제시간이 되었다면
                if (bRemoved && Time.time - fRemoveTime > 0.5f && pUI.GetActiveUI("ui_item_message2(Clone)" + iIndex))
                {
                    //메세지 삭제
                    pUI.RemoveDynamicUI("ui_item_message2(Clone)" + iIndex);
                }
                break;
        }
    }

    public void OnDestroy()
    {

    }

    /// <summary>
    ///  메세지 위치 갱신
    /// </summary>
    public void UpMessage()
    {
        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                //싱크가 안맞으면
                if (m_MessageScript != Vector3.zero && m_MessageScript != pUI.GetLocalPosition("ui_item_message(Clone)" + iIndex))
                {
                    //위치 조정
                    pUI.DeleteMovingUI("ui_item_message(Clone)" + iIndex);
                    pUI.DeleteFadeUI("ui_item_message(Clone)" + iIndex);

                    pUI.SetLocalPosition("ui_item_message(Clone)" + iIndex, m_MessageScript);
                }

                Component obj = pUI.GetUI("ui_item_message(Clone)" + iIndex);
                if (obj != null)
                {
                    Component[] arrComponent = obj.GetComponentsInChildren<Component>(true);
                    for (int i = 0; i < arrComponent.Length; ++i)
                    {
                        // Only exact UILabel components are matched, not subclasses. Their alpha
                        // is reset to full, in case a fade-in was interrupted by the snap.
                        if (arrComponent[i].GetType() == typeof(UILabel))
                        {
                            Color pColor = ((UILabel)arrComponent[i]).color;
                            pColor.a = 1;
                            ((UILabel)arrComponent[i]).color = pColor;
                        }
                    }
                }

                // The message slides up 17 units. The expected end position is stored so that the
                // next call can snap to it if the previous slide did not finish.
                pUI.AddMovingUI("ui_item_message(Clone)" + iIndex, 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, 17, false, true);
                m_MovingPosition = pUI.GetLocalPosition("ui_item_message(Clone)" + iIndex);
                m_MessageScript = m_MovingPosition;
                m_MessageScript.y -= 17;
                break;
            case E_SYS_MESSAGE.notification:
                break;
            case E_SYS_MESSAGE.questitem:
                break;
            case E_SYS_MESSAGE.getItem:
                //싱크가 안맞으면
                if (m_MessageScript != Vector3.zero && m_MessageScript != pUI.GetLocalPosition("ui_item_message2(Clone)" + iIndex))
                {
                    //위치 조정
                    pUI.DeleteMovingUI("ui_item_message2(Clone)" + iIndex);
                    pUI.DeleteFadeUI("ui_item_message2(Clone)" + iIndex);

                    pUI.SetLocalPosition("ui_item_message2(Clone)" + iIndex, m_MessageScript);
                }

                Component obj2 = pUI.GetUI("ui_item_message2(Clone)" + iIndex);
                if (obj2 != null)
                {
                    Component[] arrComponent = obj2.GetComponentsInChildren<Component>(true);
                    for (int i = 0; i < arrComponent.Length; ++i)
                    {
                        if (arrComponent[i].GetType() == typeof(UILabel))
                        {
                            Color pColor = ((UILabel)arrComponent[i]).color;
                            pColor.a = 1;
                            ((UILabel)arrComponent[i]).color = pColor;
                        }
                    }
                }

                // getItem messages slide the other way from dropitem messages: -17 here, with the
                // expected target y raised by 17.
                pUI.AddMovingUI("ui_item_message2(Clone)" + iIndex, 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, -17, false, true);
                m_MovingPosition = pUI.GetLocalPosition("ui_item_message2(Clone)" + iIndex);
                m_MessageScript = m_MovingPosition;
                m_MessageScript.y += 17;
                break;
        }
    }

    /// <summary>
    /// 메세지 지우기
    /// </summary>
    /// <param name="_Time"> 대기 시간 </param>
    /// <returns></returns>
    IEnumerator RemoveMessage(float _Time)
    {
        yield return new WaitForSeconds(_Time);

        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                pUI.RemoveDynamicUI("ui_item_message(Clone)" + iIndex);
                break;
            case E_SYS_MESSAGE.notification:
                pUI.RemoveDynamicUI("ui_noti_message(Clone)0");
                break;
            case E_SYS_MESSAGE.questitem:
                pUI.RemoveDynamicUI("ui_quest_message(Clone)0");
                break;
            case E_SYS_MESSAGE.getItem:
                pUI.RemoveDynamicUI("ui_item_message2(Clone)" + iIndex);
                break;
        }
    }

    /// <summary>
    /// 메세지 표시
    /// </summary>
    public void DisplayMessage()
    {
        // Setting this marks the message as shown. The display time counts from this moment, and
        // InitMessage will not display the message again.
        fNowTime = Time.time;

        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                //UI생성
                GameObject pMessage = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_item_message"));
                // The iIndex suffix keeps each drop message object apart from the others so they
                // can be named one by one.
                pUI.AddDynamicUI(pMessage.transform, "Anchor", iIndex.ToString());

                pUI.EditUILabelTextMessageProcess("ItemUILabel" + iIndex, strMessage, 0);

                //페이드 인 처리
                pUI.AddFadeUI("ui_item_message(Clone)" + iIndex, 0, 0.3f, true, false, true);
                break;
            case E_SYS_MESSAGE.notification:
                //다른 메시지가 없을때만
                if (!pUI.GetActiveUI("ui_noti_message(Clone)0"))
                {
                    //UI생성
                    GameObject pMessage2 = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_noti_message"));
                    pUI.AddDynamicUI(pMessage2.transform, "Anchor", "0");
                    pUI.EditUILabelTextMessageProcess("NotiUILabel0", strMessage, 0);

                    pUI.AddMovingUI("ui_noti_message(Clone)0", 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, 40, false, true);
                }
                break;
            case E_SYS_MESSAGE.questitem:
                //다른 메시지가 없을때만
                if (!pUI.GetActiveUI("ui_quest_message(Clone)0"))
                {
                    //UI생성
                    GameObject pMessage3 = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_quest_message"));
                    pUI.AddDynamicUI(pMessage3.transform, "Anchor", "0");

                    pUI.EditUILabelTextMessageProcess("ItemUILabel0", strMessage, 0);
                }
                break;
            case E_SYS_MESSAGE.getItem:
                //UI생성
                GameObject pMessage4 = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_item_message2"));
                pUI.AddDynamicUI(pMessage4.transform, "Anchor", iIndex.ToString());

                pUI.EditUILabelTextMessageProcess("ItemUILabel" + iIndex, strMessage, 0);

                //페이드 인 처리
                pUI.AddFadeUI("ui_item_message2(Clone)" + iIndex, 0, 0.3f, true, false, true);
                break;
        }
    }
}
