/*
 * Runs scripted event dialogue, timed pop-up comments and purchase-event items for one client
 * control. Comment definitions are read from comment.xml into an index map and into per-type
 * lists. Init must run first to create those lists, and InitEventUI must bind the panel, label and
 * five choice buttons before any event text is shown. Update passes touches and a timed period to
 * two CMessageProcess instances, one for the event panel and one for comment pop-ups. NextTalk
 * walks an event's talk lines by consecutive index, SectionTalk turns marked lines into choice
 * buttons, and SelectSection jumps to the chosen sibling event. Item events arrive as server
 * packets, are grouped by group index, filtered by type in CheckEventEnable and matched against
 * conditions and dates in GetEventItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using GameServer;

public partial class CEventControl : CControl
{
    /// <summary>
    /// Marker value of m_nNowEventIndex meaning the multi-section talk in m_pMultiSectionTalk is
    /// running instead of an entry of m_EventDic. SkipEvent and NextTalk never mark it cleared, and
    /// SelectSection swaps it for the talk's own m_iEventIndex.
    /// </summary>
    static public readonly int MAX_EVENT = 9999999;
    bool m_bIsNewEventSet = false;
    public bool IsNewEventSet
    {
        get { return m_bIsNewEventSet; }
        set { m_bIsNewEventSet = value; }
    }

    /// <summary>
    /// Index of the running event, or 0 when none runs; IsProgresEvent, NextTalk and Update all
    /// test against 0.
    /// </summary>
    int m_nNowEventIndex;
    /// <summary>
    /// Key into the running event's m_InfoTalk. It starts at -1 so that the first NextTalk
    /// increment lands on talk 0.
    /// </summary>
    int m_nNowTalkIndex = -1;
    /// <summary>
    /// Event index to event definition. Option events of a choice sit at consecutive keys after the
    /// event that asks the question.
    /// </summary>
    Dictionary<int, CEventInfo> m_EventDic = new Dictionary<int, CEventInfo>();
    public Dictionary<int, CEventInfo> EventDic
    {
        get { return m_EventDic; }
        set { m_EventDic = value; }
    }

    /// <summary>
    /// Texts of the five choice buttons, filled by SectionTalk and emptied by ResetSection.
    /// </summary>
    string[] m_pSelectBtnText = new string[5];
    EZUIButton[] m_pSelectBtt = new EZUIButton[5];

    SpriteText m_EventNameSprite;
    Sprite m_EventPicture;

    /// <summary>
    /// Values ONE to FIVE (0 to 4) are offsets added to an event index when a choice is made.
    /// STANDBY means buttons are shown and the dialogue waits for SelectSection, and NONE means no
    /// choice is pending. MAX_SELECT_SECTION has the same value, 5, as STANDBY.
    /// </summary>
    public enum E_SELECT_SECTION
    {
        SELECT_SECTION_ONE = 0,
        SELECT_SECTION_TWO,
        SELECT_SECTION_THREE,
        SELECT_SECTION_FOUR,
        SELECT_SECTION_FIVE,
        SELECT_SECTION_STANDBY,
        SELECT_SECTION_NONE,
        MAX_SELECT_SECTION = 5,
    };

    float m_fOldTimeScale = Time.timeScale;
    /// <summary>
    /// STANDBY here blocks NextTalk and stops both Update paths from advancing event text.
    /// </summary>
    E_SELECT_SECTION m_eSectionSelect = E_SELECT_SECTION.SELECT_SECTION_NONE;

    /// <summary>
    /// Talk used while m_nNowEventIndex equals MAX_EVENT. Its m_iEventIndex is the base for the
    /// choice offsets in SelectSection.
    /// </summary>
    CEventInfo m_pMultiSectionTalk = new CEventInfo();
    public CEventInfo MultiSectionTalk
    {
        get { return m_pMultiSectionTalk; }
        set { m_pMultiSectionTalk = value; }
    }

    /// <summary>
    /// One message process types event dialogue into the event panel label, and the other types
    /// comments into an instantiated pop-up; each has its own period and pointer.
    /// </summary>
    CMessageProcess m_EventMessageProcess = new CMessageProcess();
    CMessageProcess m_CommentMessageProcess = new CMessageProcess();

    /// <summary>
    /// Index of the comment now being typed, or -1. SetSelectComment refuses a new comment while it
    /// is not -1, and the timed Update path resets it to -1 when typing ends.
    /// </summary>
    int m_nNowCommentIndex = -1;
    /// <summary>
    /// Last comment index started by SetSelectComment; unlike m_nNowCommentIndex it is not reset
    /// when the comment finishes.
    /// </summary>
    int m_nOldCommentIndex = -1;
    public int OldCommentIndex
    {
        get { return m_nOldCommentIndex; }
        set { m_nOldCommentIndex = value; }
    }

    Dictionary<int, stCommentInfo> m_CommentDic = new Dictionary<int, stCommentInfo>();
    public Dictionary<int, stCommentInfo> CommentDic
    {
        get { return m_CommentDic; }
        set { m_CommentDic = value; }
    }
    /// <summary>
    /// Comment lists by type, used for random picks in CommentTypeToIndex. Init creates one list
    /// for each of the eleven types, and LoadComment adds to them through the indexer, which throws
    /// for a missing type.
    /// </summary>
    Dictionary<stCommentInfo.e_Type, List<stCommentInfo>> m_CommentRandomDic = new Dictionary<stCommentInfo.e_Type, List<stCommentInfo>>();

    public struct stEventList
    {
        public E_EVENT_TYPE eventType;
        public List<CEventProcess> eventList;
    }

    /// <summary>
    /// Group index to the item events of that group. The group's eventType is taken from the first
    /// item that created the group.
    /// </summary>
    Dictionary<int, stEventList> m_EventItemList = new Dictionary<int, stEventList>(); //EVENT_TYPE, ItemIndex
    public Dictionary<int, stEventList> EventItemList
    {
        get { return m_EventItemList; }
    }
    /// <summary>
    /// Group keys chosen by the last CheckEventEnable; GetEventItem searches only these groups, in
    /// this order.
    /// </summary>
    List<int> m_EventKeyList = new List<int>();      //Item List
    /// <summary>
    /// Shared instance returned by GetEventItem when nothing matches. Every such call gets the same
    /// object, so changes to it would carry into later calls.
    /// </summary>
    CEventProcess m_EmptyEventProcess = new CEventProcess();

    public CEventControl(CControl.EControlID eID, float fUpdatePeriod) : base(eID, fUpdatePeriod)
    {

    }

    /// <summary>
    /// ClearEventInfo runs first because it still enumerates m_EventDic. After this method the
    /// fields are null, and no other member that uses them can be called.
    /// </summary>
    public override void OnDestroy()
    {
        ClearEventInfo();
        m_EventDic = null;
        m_pSelectBtnText = null;
        m_pSelectBtt = null;
        m_pMultiSectionTalk = null;
        m_EventMessageProcess.OnDestroy();
        m_EventMessageProcess = null;
        m_CommentMessageProcess.OnDestroy();
        m_CommentMessageProcess = null;
        m_CommentDic.Clear();
        m_CommentDic = null;
    }
    private void ClearEventInfo()
    {
        // The keys are copied first because removing entries while enumerating a Dictionary's Keys
        // throws InvalidOperationException.
        List<int> lstEraseData = new List<int>();
        foreach (int key in m_EventDic.Keys)
        {
            lstEraseData.Add(key);
        }
        for (int i = 0; i < lstEraseData.Count; i++)
        {
            m_EventDic[lstEraseData[i]] = null;
            m_EventDic.Remove(lstEraseData[i]);
        }
        m_EventDic.Clear();
        lstEraseData.Clear();
        lstEraseData = null;

        // Drops the lookup cache so that GetEventInfo cannot hand back an event that is no longer
        // in the map.
        m_CurEventInfo = null;
    }

    public override void Init()
    {
        for (byte i = 0; i < 5; i++)
        {
            m_pSelectBtnText[i] = string.Empty;
        }

        List<stCommentInfo> tempCommentInfo = null;
        // Builds lists for eleven consecutive enum values starting at login. A type further along
        // the enum would have no list, and LoadComment would throw on it.
        for( int i = 0; i < 11; ++i )
        {
            tempCommentInfo = new List<stCommentInfo>();
            m_CommentRandomDic.Add((stCommentInfo.e_Type)((int)stCommentInfo.e_Type.login + i), tempCommentInfo);
        }
    }

    public override void LoadFromFile()
    {
        string xml = "comment.xml";
        
        XmlDocument xmlDoc = new XmlDocument();
        // The streaming-asset path is used only in Resources mode; the other branch rebuilds the
        // path from the downloaded copy's complete name.
        string dataPath = ResourceSwitcher.StreamingAssetFilePath + xml;
        // In Resources mode the file is read as a plain streaming asset; in asset-bundle mode
        // the encrypted downloaded copy is decrypted in memory.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            System.IO.Stream sr = CDefine.LoadStreamingAsset(dataPath);
            xmlDoc.Load(sr);
        }
        else
        {
            dataPath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(xml).completeName;
            // The whole decrypted file is loaded into memory. The key is a fixed prefix joined to
            // the file name.
            System.IO.Stream encryptstream = new System.IO.MemoryStream(CEncryptor.DecryptToByte(dataPath, "zemi" + System.IO.Path.GetFileName(xml)));
            xmlDoc.Load(encryptstream);
        }

        LoadComment(xmlDoc);

        // Tells the client that this control has finished loading, after the comments have been
        // parsed.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// Reads every child of each root child named comment as one comment row. A malformed number
    /// throws FormatException, and a repeated index makes the m_CommentDic.Add call throw
    /// ArgumentException. Other root children are ignored.
    /// </summary>
    private void LoadComment(XmlDocument xdoc)
    {
        XmlElement root = xdoc.DocumentElement;
        XmlNodeList commentList = root.ChildNodes;
        for (int commentListIndex = 0; commentListIndex < commentList.Count; commentListIndex++)
        {
            switch (commentList[commentListIndex].Name)
            {
                case "comment":
                    XmlNodeList infoList = commentList[commentListIndex].ChildNodes;
                    XmlAttributeCollection attrCol = null;
                    string elementName = string.Empty;
                    for (int infoListIndex = 0; infoListIndex < infoList.Count; infoListIndex++)
                    {
                        // A row with no index attribute, or an empty one, is skipped before any
                        // other attribute is read.
                        attrCol = infoList[infoListIndex].Attributes;
                        elementName = "index";
                        if (attrCol[elementName] == null || attrCol[elementName].Value == string.Empty)
                        {
                            continue;
                        }

                        stCommentInfo csvCommentInfo = new stCommentInfo();
                        elementName = "index";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_nIndex = int.Parse(attrCol[elementName].Value);
                        }
                        elementName = "prefab";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_strPrefabName = attrCol[elementName].Value;
                        }
                        elementName = "width";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_fWidth = float.Parse(attrCol[elementName].Value);
                        }
                        elementName = "height";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_fHeight = float.Parse(attrCol[elementName].Value);
                        }
                        elementName = "line";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_byLine = byte.Parse(attrCol[elementName].Value);
                        }
                        elementName = "time";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_fTime = float.Parse(attrCol[elementName].Value);
                        }
                        // The type string goes through the shared CDefine.STR_TEMP1, which is not
                        // reset between rows. A row without a type therefore takes the previous
                        // row's type, for example a second row with no type after a "min5" row
                        // becomes min5.
                        elementName = "type";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            CDefine.STR_TEMP1 = attrCol[elementName].Value;
                        }
                        elementName = "comment";
                        if (attrCol[elementName] != null && attrCol[elementName].Value != string.Empty)
                        {
                            csvCommentInfo.m_strComment = attrCol[elementName].Value;
                        }

                        // A type string not listed here leaves m_eCommentType at the value it had
                        // in the new stCommentInfo.
                        switch(CDefine.STR_TEMP1)
                        {
                            case "login":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.login;
                                break;
                            case "login_week":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.loginWeek;
                                break;
                            case "min3":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.min3;
                                break;
                            case "min5":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.min5;
                                break;
                            case "min10":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.min10;
                                break;
                            case "friend":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.friend;
                                break;
                            case "mission":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.mission;
                                break;
                            case "mail":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.mail;
                                break;
                            case "present":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.present;
                                break;
                            case "rotation":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.rotation;
                                break;
                            case "touch":
                                csvCommentInfo.m_eCommentType = stCommentInfo.e_Type.touch;
                                break;
                        }

                        // The row is stored twice: by index for direct lookup, and in its type
                        // list for random selection.
                        m_CommentDic.Add(csvCommentInfo.m_nIndex, csvCommentInfo);
                        m_CommentRandomDic[csvCommentInfo.m_eCommentType].Add(csvCommentInfo);
                    }

                    break;
                default:
                    break;
            }
        }
    }
    
    /// <summary>
    /// A touch first tries to move to the next talk line. If that does not happen, UpdateMessage is
    /// called in a loop until it returns false, so one touch can advance many steps in one frame.
    /// Without a touch, each process advances at most one step when its own period allows it.
    /// </summary>
    public override void Update()
    {
        if (CSingleton<CInput>.Instance.IsTouch)
        {
			if(false == NextTalk())
            {
                // The loop stops at once while a choice is pending (STANDBY) or no event runs.
                while (m_nNowEventIndex != 0 && m_eSectionSelect != E_SELECT_SECTION.SELECT_SECTION_STANDBY)
                {
                    if (false == m_EventMessageProcess.UpdateMessage())
                    {
                        break;
                    }
                }
			}
            
            // A touch advances a running comment by one step only; both return values lead to a
            // return.
            if (m_nNowCommentIndex == -1)
            {
                return;
            }
            if (false == m_CommentMessageProcess.UpdateMessage())
            {
                return;
            }
		}
        else
        {
            if (m_EventMessageProcess.PeriodMessageProcess.IsNowUpdateTime())
            {  
                // Event text is not advanced while the choice buttons wait for a selection.
                if (m_nNowEventIndex != 0 && m_eSectionSelect != E_SELECT_SECTION.SELECT_SECTION_STANDBY)
                {
                    m_EventMessageProcess.UpdateMessage();
                }
            }
            
            if (m_CommentMessageProcess.PeriodMessageProcess.IsNowUpdateTime())
            {
                if (m_nNowCommentIndex != -1)
                {
                    // A false return means the comment has finished, so both indices are reset.
                    // This lets SetSelectComment accept the next comment.
                    if (false == m_CommentMessageProcess.UpdateMessage())
                    {
                        m_nNowCommentIndex = -1;
                        m_nNowTalkIndex = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the running event cleared, except for the multi-section talk, and closes the panel. A
    /// cleared event makes SelectSection end the dialogue instead of replaying it.
    /// </summary>
    public void SkipEvent()
    {
        if (m_nNowEventIndex != MAX_EVENT)
        {
            m_EventDic[m_nNowEventIndex].m_bClear = true;
        }
        ClearMessageEvent();
    }

    /// <summary>
    /// Only the values are changed, not the keys, so enumerating Keys while writing is allowed
    /// here.
    /// </summary>
    public void ReStartEvent()
    {
        foreach (int eventKey in m_EventDic.Keys)
        {
            m_EventDic[eventKey].m_bClear = false;
        }
    }

    public void TutorialSkip()
    {
        TutorialSkip(false);
    }

    /// <summary>
    /// Runs when neither 13111 nor 14111 is cleared, or when bForce is set. For example, with
    /// bForce false and 13111 already cleared, nothing changes. The forced path also clears 14111
    /// to 14113.
    /// </summary>
    public void TutorialSkip(bool bForce)
    {
        if( (GetEventInfo(13111).m_bClear == false && GetEventInfo(14111).m_bClear == false ) ||  bForce == true )
        {
            GetEventInfo(3111).m_bClear = true;
            GetEventInfo(4111).m_bClear = true;
            GetEventInfo(5111).m_bClear = true;
            GetEventInfo(6111).m_bClear = true;
            GetEventInfo(7111).m_bClear = true;
            GetEventInfo(8111).m_bClear = true;
            GetEventInfo(9111).m_bClear = true;
            GetEventInfo(10111).m_bClear = true;
            GetEventInfo(11111).m_bClear = true;
            GetEventInfo(12111).m_bClear = true;

            GetEventInfo(13111).m_bClear = true;

            if( bForce == true)
            {
                GetEventInfo(14111).m_bClear = true;
                GetEventInfo(14112).m_bClear = true;
                GetEventInfo(14113).m_bClear = true;
            }

            ClearMessageEvent();
        }
    }

    /// <summary>
    /// Binds the panel widgets by UI name; buttons are named event_btt01 to event_btt05 from i + 1.
    /// It must run before NextTalk, SectionTalk or ResetSection, which use these references.
    /// </summary>
    public void InitEventUI()
    {
        m_EventNameSprite = (SpriteText)((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetUI("event_name");
        m_EventPicture = (Sprite)((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetUI("event_pic");
        for (byte i = 0; i < 5; i++)
        {
            m_pSelectBtt[i] = (EZUIButton)((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetUI("event_btt0" + (i + 1));
        }
        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).ActiveUI("event_set", false, true);

        // The event label is also used by SectionTalk to measure button text. Its parent becomes
        // the root that the message process types into.
        m_EventMessageProcess.OriginMessageLabelCache = (UILabel)((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetUI("event_txt");
        m_EventMessageProcess.OriginMessageLabelCache.text = string.Empty;
        m_EventMessageProcess.TransformMessageRootCache = m_EventMessageProcess.OriginMessageLabelCache.transform.parent;

        m_EventMessageProcess.TotalMessageTextCollection.Clear();

        // Starts from a hidden panel with no running event.
        ClearMessageEvent();
    }

    public void ClearMessageComment()
    {
        // Clears the event message process's text and resets the comment and talk indices; the
        // comment process itself is not reset here.
        m_EventMessageProcess.ClearMessage();

        m_nNowCommentIndex = -1;
        m_nNowTalkIndex = -1;
    }

    /// <summary>
    /// Ends the running event: the typed text and the choice buttons are cleared, the event panel
    /// is hidden and no event or talk line is current any more.
    /// </summary>
    private void ClearMessageEvent()
    {
        m_EventMessageProcess.ClearMessage();
        // ResetSection returns without change until InitEventUI has bound all five buttons.
        ResetSection();
        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).ActiveUI("event_set", false, true);

        m_nNowEventIndex = 0;
        m_nNowTalkIndex = -1;
    }

    /// <summary>
    /// Moves to the next talk line once the current line is fully typed, meaning PointerMessage is
    /// at the end or one character before it. It returns true when a new line or a choice was set
    /// up. When the next consecutive talk index is missing, the event is marked cleared and closed.
    /// For example, with talk keys 0, 1 and 3, the event ends after talk 1.
    /// </summary>
    private bool NextTalk()
    {
        if (m_nNowEventIndex == 0)
        {
            return false;
        }
        if (m_eSectionSelect == E_SELECT_SECTION.SELECT_SECTION_STANDBY)
        {
            return false;
        }
       
        // An empty PacketMessage (length 0, pointer 0) passes this test. That is how
        // SelectSection's call, made after SectionTalk emptied the message, goes straight to the
        // next line.
        if (m_EventMessageProcess.PointerMessage == m_EventMessageProcess.PacketMessage.Length ||
            m_EventMessageProcess.PointerMessage == (m_EventMessageProcess.PacketMessage.Length - 1))
        {
            CEventInfo curEventInfo = null;
            if (m_nNowEventIndex == MAX_EVENT)
            {
                curEventInfo = m_pMultiSectionTalk;
            }
            else
            {
                curEventInfo = GetEventInfo(m_nNowEventIndex);
            }

            // The talk index is carried over when SelectSection switches events. If a choice was
            // shown at talk 3, the chosen event's next line must be keyed 4.
            ++m_nNowTalkIndex;
            if (curEventInfo.m_InfoTalk.ContainsKey(m_nNowTalkIndex))
            {
                //멀티 Section
                if (SectionTalk(curEventInfo))
                {
                    return true;
                }
                
                m_EventNameSprite.Text = string.Empty;    //이벤트 대화에는 나오지 않는다
                
                // An empty token hides the picture; otherwise the texture is loaded from the
                // Texture/ folder.
                string tempFileName = GetEventPictureToken(curEventInfo.m_InfoTalk[m_nNowTalkIndex]);
				if (tempFileName == string.Empty)
				{
                    m_EventPicture.gameObject.SetActive(false);
				}
				else
				{
                    m_EventPicture.gameObject.SetActive(true);
                    m_EventPicture.SetTexture(((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetTexture2D("Texture/" + tempFileName));
				}
				
                // Loads the new line and resets typing to its start on the first draw line, so
                // that Update types it from the beginning.
                m_EventMessageProcess.PacketMessage = curEventInfo.m_InfoTalk[m_nNowTalkIndex].Content;
                m_EventMessageProcess.PointerMessage = 0;
                m_EventMessageProcess.ResetMessageText(false);
                m_EventMessageProcess.NowProgressMessageText = m_EventMessageProcess.GetEmptyMessageText();
                m_EventMessageProcess.DrawLine = 1;
                return true;
            }

            if (m_nNowEventIndex != MAX_EVENT)
            {
                // The multi-section talk (MAX_EVENT) has no entry in m_EventDic, so only ordinary
                // events are marked cleared.
                m_EventDic[m_nNowEventIndex].m_bClear = true;
            }
            ClearMessageEvent();
        }
        return false;
    }

    /// <summary>
    /// If the current talk index is listed in the event's sectionIndex, shows choice buttons
    /// instead of text and enters STANDBY. It returns false when the event has no section list or
    /// the index is not listed, and NextTalk then shows the line as plain text.
    /// </summary>
    private bool SectionTalk(CEventInfo curEventInfo)
    {
        if (curEventInfo.sectionIndex == null)
        {
            return false;
        }

        for (int i = 0; i < curEventInfo.sectionIndex.Count; ++i)
        {
            if (m_nNowTalkIndex == curEventInfo.sectionIndex[i])
            {
                // The message is emptied so that the NextTalk call from SelectSection finds the
                // line finished (pointer 0 equals length 0).
                m_EventMessageProcess.PacketMessage = string.Empty;
                m_eSectionSelect = E_SELECT_SECTION.SELECT_SECTION_STANDBY;
                m_EventNameSprite.Text = string.Empty;    //이벤트 대화에는 나오지 않는다
                
                string tempFileName = GetEventPictureToken(curEventInfo.m_InfoTalk[m_nNowTalkIndex]);
				if (tempFileName == string.Empty)
				{
                    m_EventPicture.gameObject.SetActive(false);
				}
				else
				{
                    m_EventPicture.gameObject.SetActive(true);
                    m_EventPicture.SetTexture(((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).GetTexture2D("Texture/" + tempFileName));
				}

                // Options come from events m_iEventIndex + 0, + 1 and so on, each needing a talk
                // line at the same talk index. The search stops at the first event that is missing
                // or lacks that line.
                byte selectNum = 0;
                CEventInfo selectEventInfo = null;
                while (true)
                {
                    selectEventInfo = GetEventInfo(curEventInfo.m_iEventIndex + selectNum);
                    if (selectEventInfo == null || selectEventInfo.m_InfoTalk.ContainsKey(m_nNowTalkIndex) == false)
                    {
                        break;
                    }

                    m_pSelectBtnText[selectNum] = selectEventInfo.m_InfoTalk[m_nNowTalkIndex].Content;
                    selectNum++;
                }

                for (byte nIndex = 0; nIndex < selectNum; nIndex++)
                {
                    ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).ActiveUI(m_pSelectBtt[nIndex].name, true, true);
                    // The event label is used only to measure the text. The button is 1.3 times
                    // the printed width, so 100 printed units give a 130 wide button, and the
                    // label is emptied again after each measure.
                    m_EventMessageProcess.OriginMessageLabelCache.text = m_pSelectBtnText[nIndex];
                    m_pSelectBtt[nIndex].width = m_EventMessageProcess.OriginMessageLabelCache.printedSize.x * 1.3f;
                    m_pSelectBtt[nIndex].height = 25f;
                    m_pSelectBtt[nIndex].Text = m_pSelectBtnText[nIndex];
                    m_pSelectBtt[nIndex].SetTexture(m_pSelectBtt[nIndex].GetTexture());
                    m_EventMessageProcess.OriginMessageLabelCache.text = string.Empty;
                }

                // Positions are offsets from button 0. Two buttons stack vertically. Three or four
                // form a two-column grid at half the content width. Five use thirds: with
                // SizeWidthContent 300, row one sits at x offsets 0, 100 and 200 and row two at 0
                // and 100, one font interval lower.
                switch (selectNum)
                {
                    case 1:
                        break;
                    case 2:
                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[1].gameObject.transform.position = CDefine.VEC3_MOVE;
                        break;
                    case 3:
                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += (m_EventMessageProcess.SizeWidthContent / 2);
                        m_pSelectBtt[1].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[2].gameObject.transform.position = CDefine.VEC3_MOVE;
                        break;
                    case 4:
                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += (m_EventMessageProcess.SizeWidthContent / 2);
                        m_pSelectBtt[1].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[2].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += (m_EventMessageProcess.SizeWidthContent / 2);
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[3].gameObject.transform.position = CDefine.VEC3_MOVE;
                        break;
                    case 5:
                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += (m_EventMessageProcess.SizeWidthContent / 3);
                        m_pSelectBtt[1].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += ((m_EventMessageProcess.SizeWidthContent / 3) * 2);
                        m_pSelectBtt[2].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[3].gameObject.transform.position = CDefine.VEC3_MOVE;

                        CDefine.VEC3_MOVE = m_pSelectBtt[0].gameObject.transform.position;
                        CDefine.VEC3_MOVE.x += (m_EventMessageProcess.SizeWidthContent / 3);
                        CDefine.VEC3_MOVE.y -= m_EventMessageProcess.SizeFontIntervalHeight;
                        m_pSelectBtt[4].gameObject.transform.position = CDefine.VEC3_MOVE;
                        break;
                }

                // The pointer and text are reset so that the next NextTalk starts from an empty,
                // finished message.
                m_EventMessageProcess.PointerMessage = 0;
                m_EventMessageProcess.ResetMessageText(false);
                m_EventMessageProcess.NowProgressMessageText = m_EventMessageProcess.GetEmptyMessageText();
                m_EventMessageProcess.DrawLine = 1;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Works only while the choice buttons wait (STANDBY). Any other state ignores the call.
    /// </summary>
    public void SelectSection(E_SELECT_SECTION nSelectString)
    {
        if (m_eSectionSelect == E_SELECT_SECTION.SELECT_SECTION_STANDBY)
        {
            // ResetSection sets the state to NONE, so the choice is assigned after it, never
            // before.
            ResetSection();
            
            m_eSectionSelect = nSelectString;
            // The chosen option (0 to 4) is added to the talk's event index, the way SectionTalk
            // found the options at firstKeyValue + n; the multi-section talk has its own.
            m_nNowEventIndex = (m_nNowEventIndex == MAX_EVENT ? m_pMultiSectionTalk.m_iEventIndex : m_nNowEventIndex) + (int)m_eSectionSelect;
			// For example, a talk at event 3111 with the second option (SELECT_SECTION_TWO = 1)
			// moves to 3112. A missing or already cleared option event ends the dialogue instead.
			if (m_EventDic.ContainsKey(m_nNowEventIndex) == false)
			{
				ClearMessageEvent();
			}
            else if (m_EventDic[m_nNowEventIndex].m_bClear == true)
            {
                ClearMessageEvent();
            }
            else
            {
                // NextTalk continues at the next talk index inside the chosen event.
                NextTalk();
            }
        }
    }

    /// <summary>
    /// Hides the choice buttons, empties their texts and widths, and moves buttons 1 to 4 back onto
    /// button 0 so that SectionTalk's offsets start from one origin. Before InitEventUI has bound
    /// every button it returns early and leaves the state unchanged.
    /// </summary>
    private void ResetSection()
    {
        for (byte i = 0; i < 5; i++)
        {
            if (m_pSelectBtt[i] == null)
            {
                return;
            }
        }

        m_eSectionSelect = E_SELECT_SECTION.SELECT_SECTION_NONE;
        m_pSelectBtt[1].gameObject.transform.position = m_pSelectBtt[0].gameObject.transform.position;
        m_pSelectBtt[2].gameObject.transform.position = m_pSelectBtt[0].gameObject.transform.position;
        m_pSelectBtt[3].gameObject.transform.position = m_pSelectBtt[0].gameObject.transform.position;
        m_pSelectBtt[4].gameObject.transform.position = m_pSelectBtt[0].gameObject.transform.position;
        m_EventMessageProcess.OriginMessageLabelCache.text = string.Empty;
        for (byte i = 0; i < 5; i++)
        {
            ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).ActiveUI(m_pSelectBtt[i].name, false, true);
            m_pSelectBtt[i].width = 0;
            m_pSelectBtnText[i] = string.Empty;
        }
    }

    /// <summary>
    /// Starts typing comment nIndex in a new pop-up and returns true. It returns false while
    /// another comment is running, for an unknown index, or while the notice list pop-up is open.
    /// </summary>
    public bool SetSelectComment(int nIndex)
    {
        //알림창 중복 표시 방지
        if (m_nNowCommentIndex != -1)
        {
            return false;
        }

        if (m_CommentDic.ContainsKey(nIndex) == false)
        {
            return false;
        }
        if (((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).IsExistPopUIName("popup_notice_list(Clone)") == true)
        {
            return false;
        }

        // Any earlier instance of the same prefab is removed by its clone name before a new one is
        // instantiated, so at most one pop-up per prefab is left.
        stCommentInfo curCommentInfo = m_CommentDic[nIndex];

        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).RemoveDynamicUI(System.IO.Path.GetFileName(curCommentInfo.m_strPrefabName) + "(Clone)");
        // Unity names the instance after the prefab with "(Clone)" appended, which is the name the
        // removal above and the timed deletion below use.
        GameObject tempCommentBg = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load(curCommentInfo.m_strPrefabName));
        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).AddDynamicUI(tempCommentBg.transform, "Anchor", string.Empty);

        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).StopCoroutine("DeleteRemoveDynamicUIToString");
        ((CInterfaceControl)CSingleton<CClient>.Instance.Control(EControlID.CI_INTERFACE_CONTROL)).StartCoroutine("DeleteRemoveDynamicUIToString", curCommentInfo.m_fTime + "~" + tempCommentBg.transform.name); //바로 지워지지 않게 딜레이 시간 추가.
        
        // Sets m_nNowCommentIndex first, so that a second SetSelectComment call is refused until
        // Update resets it.
        m_nNowCommentIndex = nIndex;
        m_nOldCommentIndex = nIndex;
        m_nNowTalkIndex = -1;
        // The pop-up's width, height and line count from the XML set the layout; the label found
        // in the prefab becomes the typing target.
        m_CommentMessageProcess.SetFontInterval(curCommentInfo.m_fWidth, curCommentInfo.m_fHeight, curCommentInfo.m_byLine);
        m_CommentMessageProcess.OriginMessageLabelCache = (UILabel)tempCommentBg.GetComponentInChildren(typeof(UILabel));
        m_CommentMessageProcess.OriginMessageLabelCache.text = string.Empty;
        m_CommentMessageProcess.TransformMessageRootCache = m_CommentMessageProcess.OriginMessageLabelCache.transform.parent;
        // The stored comment text is used as a localization key, and the localized result is
        // typed.
        m_CommentMessageProcess.PacketMessage = CLocalization.Get(curCommentInfo.m_strComment);
        m_CommentMessageProcess.PointerMessage = 0;
        m_CommentMessageProcess.ResetMessageText(false);
        m_CommentMessageProcess.NowProgressMessageText = m_CommentMessageProcess.GetEmptyMessageText();
        m_CommentMessageProcess.DrawLine = 1;

        m_CommentMessageProcess.SetBackSpriteAutoScaleHeight(true);
        return true;
    }

    /// <summary>
    /// Returns the index of a random comment of the given type, or -1 when the type has no
    /// comments. Random.Range with integers excludes the upper bound, so for a list of 3 it picks
    /// 0, 1 or 2.
    /// </summary>
    public int CommentTypeToIndex(stCommentInfo.e_Type e_type)
    {
        if (m_CommentRandomDic.ContainsKey(e_type) == true && m_CommentRandomDic[e_type].Count > 0)
        {
            return m_CommentRandomDic[e_type][UnityEngine.Random.Range(0, m_CommentRandomDic[e_type].Count)].m_nIndex;
        }
        return -1;
    }

    /// <summary>
    /// Marks the event cleared; the return value is false in every case.
    /// </summary>
    public bool SetSelectEvent(int nIndex)
    {
        m_EventDic[nIndex].m_bClear = true;
        return false;
    }

    /// <summary>
    /// Lookup cache for GetEventInfo and SetEventInfo; it holds the last event found.
    /// </summary>
    CEventInfo m_CurEventInfo = null;

    public CEventInfo GetEventInfo(int nIndex)
    {
        if (false == SetEventInfo(nIndex))
        {
            return null;
        }
        return m_CurEventInfo;
    }

    /// <summary>
    /// Reuses the cache when it already holds nIndex. On a miss it clears the cache and loads the
    /// event from m_EventDic. It returns false, leaving the cache null, when the index is unknown.
    /// </summary>
    public bool SetEventInfo(int nIndex)
    {
        if (m_CurEventInfo != null && m_CurEventInfo.m_iEventIndex == nIndex)
        {
            return true;
        }
        else
        {
            m_CurEventInfo = null;
            if (m_EventDic.ContainsKey(nIndex) == true)
            {
                m_CurEventInfo = m_EventDic[nIndex];
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// While the multi-section talk runs the index is MAX_EVENT, and the lookup returns null unless
	/// m_EventDic has that key.
	/// </summary>
	public CEventInfo GetNowEvent()
	{
		if(IsProgresEvent())
		{
			return GetEventInfo(m_nNowEventIndex);
		}
		return null;
	}

    public bool IsProgresEvent()
    {
        return (m_nNowEventIndex == 0 ? false : true);
    }

    /// <summary>
    /// Returned by GetCommentInfo and GetNowComment when the index is unknown or no comment runs.
    /// </summary>
    stCommentInfo commentInfo;
    public stCommentInfo GetCommentInfo(int nIndex)
    {
        if (m_CommentDic.ContainsKey(nIndex) == true)
        {
            return m_CommentDic[nIndex];
        }
        return commentInfo;
    }

    public stCommentInfo GetNowComment()
    {
        if (IsProgresComment() == true)
        {
            return GetCommentInfo(m_nNowCommentIndex);
        }
        return commentInfo;
    }

    public bool IsProgresComment()
    {
        return (m_nNowCommentIndex == -1 ? false : true);
    }

    /// <summary>
    /// Picks the picture for a talk line. A non-empty AttachResName wins. Otherwise the first
    /// letter of NpcName selects a fixed name, and h with a digit from 1 to 5 selects girl_001 to
    /// girl_005, so "h3" gives girl/girl_003. Any other letter gives an empty result.
    /// </summary>
    private string GetEventPictureToken(CTalkInfo curTalkInfo)
    {
        CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(EControlID.CI_FILE_CONTROL);

        if (curTalkInfo.AttachResName == string.Empty)
        {
            if (curTalkInfo.NpcName != string.Empty)
            {
                switch (curTalkInfo.NpcName[0])
                {
                    case 'm':
                        return "엠";
                    case 'c':
                        return "씨";
                    case 's':
                        return "에스";
                    case 'r':
                        return "알";
                    case 'x':
                        return "엑스";
                    case 'h':
                        switch (curTalkInfo.NpcName[1])
                        {
                            case '1':
                                return "girl/girl_001";
                            case '2':
                                return "girl/girl_002";
                            case '3':
                                return "girl/girl_003";
                            case '4':
                                return "girl/girl_004";
                            case '5':
                                return "girl/girl_005";
                            default: return string.Empty;
                        }
                }
                return string.Empty;
            }
        }
        else
        {
            return curTalkInfo.AttachResName;
        }

        // Reached only when both AttachResName and NpcName are empty. Event indices 100001 to
        // 100009 then get girl_006, and all others get no picture.
        if (m_nNowEventIndex < 100010 && m_nNowEventIndex >100000)
        {
            return "girl/girl_006";
        }
        return string.Empty;
    }

    /// <summary>
    /// Gives both message processes the same period. The count is truncated, so 1.7 becomes 1.
    /// </summary>
    public void SetMessageUpdatePeriod(float fSpeed)
    {
        m_EventMessageProcess.PeriodMessageProcess.uptTime = fSpeed;
        m_CommentMessageProcess.PeriodMessageProcess.uptTime = fSpeed;
        m_EventMessageProcess.PeriodMessageProcess.uptCount = (int)fSpeed;
        m_CommentMessageProcess.PeriodMessageProcess.uptCount = (int)fSpeed;
    }

    //Item Event
    public void SetEventList(CGamePacket.GS_C_EVENT_LIST eventList)
    {
        // Each packet replaces the whole list; the keys picked from the old one are dropped by the
        // next CheckEventEnable, which every purchase calls before GetEventItem.
        m_EventItemList.Clear();
        // A packet with a null or empty array leaves the list empty.
        if (eventList.eventList.array != null && eventList.eventList.array.Length > 0)
        {
            for (int idx = 0; idx < eventList.eventList.array.Length; ++idx)
            {
                CEventProcess eventitem = new CEventProcess();
                eventitem.SetEventData(eventList.eventList.array[idx]);
                // Items are grouped by bGroupIndex. The first item of a group decides the group's
                // eventType, and later items only join its list.
                if (!m_EventItemList.ContainsKey(eventitem.bGroupIndex))
                {
                    stEventList tempItem;
                    tempItem = new stEventList();
                    tempItem.eventType = eventitem.eventType;
                    tempItem.eventList = new List<CEventProcess>();
                    m_EventItemList.Add(eventitem.bGroupIndex, tempItem);
                }
                m_EventItemList[eventitem.bGroupIndex].eventList.Add(eventitem);
            }
        }
    }
    public bool CheckEventEnable(E_EVENT_TYPE eType)
    {
        bool result = false;
        // Collects, in place of the last purchase's pick, every key whose group has the requested
        // type; it returns true if at least one does.
        ResetEventKey();
        foreach (int keyindex in m_EventItemList.Keys)
        {
            if (m_EventItemList[keyindex].eventType == eType)
            {
                // The Contains check keeps each key once, which ClearEventItem relies on.
                if (!m_EventKeyList.Contains(keyindex))
                {
                    m_EventKeyList.Add(keyindex);
                }
                result = true;
            }
        }
        return result;
    }
    public void ResetEventKey()
    {
        m_EventKeyList.Clear();
    }
    public List<int> GetEventKey()
    {
        return m_EventKeyList;
    }
    /// <summary>
    /// Returns the first item, in key-list then item order, whose conditions all match and whose
    /// start to end range contains the local time, ends included. A condition of 0 matches any
    /// code, for example facebookCondition 0 accepts nFacebookCode 5. Without a match, the shared
    /// empty item is returned instead of null.
    /// </summary>
    public CEventProcess GetEventItem(int nFacebookCode = 0, int nFriendGuildCode = 0, int nCharaCode = 0)
    {
        DateTime cur = DateTime.Now;
        foreach (int keyindex in m_EventKeyList)
        {
            // Each key must still be in m_EventItemList, so CheckEventEnable has to run after the
            // latest SetEventList.
            stEventList tempItem = m_EventItemList[keyindex];
            foreach(CEventProcess eventitem in tempItem.eventList)
            {
                if(eventitem.facebookCondition==0 || eventitem.facebookCondition == nFacebookCode)
                {
                    if (eventitem.guildCondition == 0 || eventitem.guildCondition == nFriendGuildCode)
                    {
                        if (eventitem.charaCondition == 0 || eventitem.charaCondition == nCharaCode)
                        {
                            if (eventitem.start <= cur && eventitem.end >= cur)
                            {
                                return eventitem;
                            }
                        }
                    }
                }
            }
        }
        return m_EmptyEventProcess;
    }
    public void ClearEventItem(int nIndex)
    {
        if (m_EventItemList.ContainsKey(nIndex))
        {
            m_EventItemList.Remove(nIndex);
        }
        // List.Remove deletes only the first occurrence; one is enough because CheckEventEnable
        // never adds a key twice.
        m_EventKeyList.Remove(nIndex);		//EventKey List가 중복되어 삭제시 같이 삭제
    }

    /// <summary>
    /// Looks up the group by code, then the item whose iIndex equals nID, checking the group index
    /// again. It returns null when the group or the item is missing.
    /// </summary>
    public CEventProcess FindEventItem(int nEventCode, int nID)
    {
        if(false == m_EventItemList.ContainsKey(nEventCode))
        {
            return null;
        }

        stEventList tempItem = m_EventItemList[nEventCode];                    //EventKey
        foreach (CEventProcess eventitem in tempItem.eventList)
        {
            if(eventitem.bGroupIndex == nEventCode && eventitem.iIndex == nID)
            {
                return eventitem;
            }
        }
        return null;
    }
    /// <summary>
    /// Index of the comment now shown, -1 when none.
    /// </summary>
    public int eCommentIndex
    {
        get { return m_nNowCommentIndex; }
    }
}
