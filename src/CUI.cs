using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CommonNet;

using Table;
using ResultLabel = CDefine.ResultLabel;


using PVPServer;
using GameServer;
using ChatServer;
using VersionServer;

public partial class CUI : MonoBehaviour
{


    //global data

    protected string m_strCurUI = string.Empty;


    //gameclient

    GameServer.CGameClient m_pGameClient;
    PVPServer.CPVPClient m_pPVPClient;
    VersionServer.CVersionClient m_pVersionClient;
    ChatServer.CChatClient m_pChatClient;
 

    //UIObject

    Dictionary<string, float> m_z = new Dictionary<string, float>();

    public GameObject m_goUIRoot = null;               //inspector
    public GameObject m_go3DUIRoot = null;

    string m_strChat = string.Empty;
    static float m_fShowChatWindowTime = 0;

    string m_strText = string.Empty;

    int m_nValue1;
    int m_nValue2;
    int m_nValue3;
    int m_nValue4;

    List<string> m_lstName = new List<string>();

    static string m_strChatCheat_CheatStart = "/cs";
    static string m_strChatCheat_CharacterLevel = "/cl";
    static string m_strChatCheat_GetItem = "/gi";
    static string m_strChatCheat_NextTeam = "/nt";
    static string m_strChatCheat_SetPlayerHP = "/sp";
    static string m_strChatCheat_Gold = "/gold";
    static string m_strChatCheat_Cash = "/cash";
    static string m_strChatCheat_ResetAll = "/resetall";
    static string m_strChatCheat_Reset = "/reset";

    protected Dictionary<string, Component> m_UIList = new Dictionary<string, Component>();
    protected Component m_TargetUi;                     //object reference

    Dictionary<string, UIButton> m_UIButtonList = new Dictionary<string, UIButton>();
    protected UIButton m_pUIButton;                     //object reference

    Dictionary<string, UIJoystick> m_UIJoystickList = new Dictionary<string, UIJoystick>();
    protected UIJoystick m_pUIJoystick;                 //object reference

    Dictionary<string, UIDraggablePanel> m_UIDraggablePanelList = new Dictionary<string, UIDraggablePanel>();
    protected UIDraggablePanel m_pUIDraggablePanel;     //object reference

    Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> m_UIButtonMessageList = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();
    protected UIButtonMessage m_pUIButtonMessage;       //object reference

    //param:animationUIList "object name, animation component"
    Dictionary<string, Animation> m_animationList = new Dictionary<string, Animation>();        //key is the object
    protected Animation m_pAnimation;                   //object reference

    //Anim UI List
    List<CAnimationUI> m_lstAnimation = new List<CAnimationUI>();

    //Fade UI List
    Dictionary<string, CFadeUI> m_FadeUIList = new Dictionary<string, CFadeUI>();
    List<string> m_lstFadeTrigger = new List<string>();

    //Impact UI List
    Dictionary<string, CImpactUI> m_ImpactUIList = new Dictionary<string, CImpactUI>();
    List<string> m_lstImpactTrigger = new List<string>();

    //Moving UI List
    Dictionary<string, CMovingUI> m_MovingUIList = new Dictionary<string, CMovingUI>();
    List<string> m_lstMovingTrigger = new List<string>();

    //Rotating UI List
    Dictionary<string, CRotatingUI> m_RotatingUIList = new Dictionary<string, CRotatingUI>();
    List<string> m_lstRotatingTrigger = new List<string>();

    //UISpriteFillAmount List
    Dictionary<string, CUISpriteFillAmount> m_SpriteFillAmountList = new Dictionary<string, CUISpriteFillAmount>();
    List<string> m_lstSpriteFillAmount = new List<string>();

    //Active UI List
    Dictionary<string, CActiveUI> m_ActiveUIList = new Dictionary<string, CActiveUI>();
    List<string> m_lstActiveUI = new List<string>();

    //texture2d
    Dictionary<string, Texture2D> m_texture2DList = new Dictionary<string, Texture2D>();

    //UI Info// For Dynamic UI
    Dictionary<string, COriginalUIInfo> m_OriginalUIInfoList = new Dictionary<string, COriginalUIInfo>();

    //앱 자가 갱신 안됨 팝업(단말기에 설치된 앱을 삭제하고 해당 스토어에서 다시 받으라는 팝업에서
    //"업데이트 받으러 가기" 버튼을 누르지 않고 게임을 어뷰징 계속 사용하는 경우 갱신 관련
    //버그를 악용하는 경우가 발생하여 노출
    private float m_fUpdateCheckAppTime = 0;

    public float m_fGachaItemTime = 0;
    public List<cShopGachaItem> m_lstGachaItem = new List<cShopGachaItem>();
    public String m_strGachaPrefab = string.Empty;



    //asyncload
    protected AsyncOperation m_asyncOperation = null;

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------

    protected virtual void OnDestroy()
    {

        ClearUI();

        m_UIList = null;
        m_TargetUi = null;

        ClearUIButton();

        m_UIButtonList = null;
        m_pUIButton = null;

        ClearUIJoystick();

        m_UIJoystickList = null;
        m_pUIJoystick = null;
        
        ClearUIDraggablePanel();

        m_UIDraggablePanelList = null;
        m_pUIDraggablePanel = null;

        ClearUIButtonMessage();

        m_UIButtonMessageList = null;
        m_pUIButtonMessage = null;

        ClearAnimation();
        m_animationList = null;
        m_pAnimation = null;

        ClearUISpriteFillAmount();

        m_SpriteFillAmountList = null;
        m_lstSpriteFillAmount = null;

        ClearActiveUI();

        m_ActiveUIList = null;
        m_lstActiveUI = null;

        ClearUIEffect();

        m_RotatingUIList = null;
        m_lstRotatingTrigger = null;

        m_MovingUIList = null;
        m_lstMovingTrigger = null;

        m_ImpactUIList = null;
        m_lstImpactTrigger = null;

        m_FadeUIList = null;
        m_lstFadeTrigger = null;

        ClearTexture2D();

        m_texture2DList = null;

        ClearOriginalUIInfo();

        m_OriginalUIInfoList = null;

        ResourceSwitcher.ClearResourceFactory();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (m_strCurUI != CSingleton<CGlobalUI>.Instance.m_LoadingUI)
        {
            CSingleton<CClient>.Instance.OnDestroy();
        }

    }

    protected void InitUI()
    {
        CSingleton<CGlobalUI>.Instance.m_CurGlobal = m_strCurUI;        
        m_pGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        m_pPVPClient = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        m_pVersionClient = (CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        m_pChatClient = (CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);
		Dictionary<string, float> zBuffers = new Dictionary<string, float>();

        Time.timeScale = 1.0f;

        //Anim Skip
        UITweener.sIgnoreTimeScale = true;




        //init UI

        if (m_goUIRoot == null)
            return;

        UIPanel panel = (UIPanel)m_goUIRoot.GetComponent(typeof(UIPanel));
        
        if (panel != null)
        {
            Destroy(panel);
        }

        //load object - rect//Component
        Component[] ChildObjects = m_goUIRoot.GetComponentsInChildren<Component>(true);
        for (int Index = 0; Index < ChildObjects.Length; ++Index)
        {
            AddLocalizeComp(ChildObjects[Index]);

            AddUIButton(ChildObjects[Index]);

            AddUIJoystick(ChildObjects[Index]);

            AddUIDraggablePanel(ChildObjects[Index]);

            AddUIButtonMessage(ChildObjects[Index]);

            if(IsUITweenerType(ChildObjects[Index]) == true)
            {
                ((UITweener)ChildObjects[Index]).eventReceiver = base.gameObject;
            }

            if (IsUIType(ChildObjects[Index]) == true)
            {
                if (m_UIList.ContainsKey(ChildObjects[Index].name) == false)
                {
                    m_UIList.Add(ChildObjects[Index].name, ChildObjects[Index]);
                    AddOriginalUIInfo(ChildObjects[Index]);
                    InitUIPosZ(ref zBuffers, ChildObjects[Index]);
                }
                else
                {
                    if (m_UIList[ChildObjects[Index].name].GetType() == typeof(Transform))
                    {
                        m_UIList.Remove(ChildObjects[Index].name);
                        m_UIList.Add(ChildObjects[Index].name, ChildObjects[Index]);
                        m_OriginalUIInfoList.Remove(ChildObjects[Index].name);
                        AddOriginalUIInfo(ChildObjects[Index]);
                        InitUIPosZ(ref zBuffers, ChildObjects[Index]);
                    }
                }
            }

            if (IsAnimation(ChildObjects[Index]) == true)
            {
                if (m_animationList.ContainsKey(ChildObjects[Index].name) == false)
                {
                    m_animationList.Add(ChildObjects[Index].name, (Animation)ChildObjects[Index]);
                }
            }
        }

        LoadChatWindow();

        CSingleton<CGlobalUI>.Instance.popup_invite_call();

        NIAPUnityPlugin.getInstance().onCheckAppEvent += onCheckApp;
    }

    protected void Init3DUI()
    {
        //init 3dUI

        if (m_go3DUIRoot == null)
            return;

        //load object - rect//Component
        Component[] ChildObjects = m_go3DUIRoot.GetComponentsInChildren<Component>(true);
        for (int Index = 0; Index < ChildObjects.Length; ++Index)
        {
            if (IsUIType(ChildObjects[Index]) == true)
            {
                if (m_UIList.ContainsKey(ChildObjects[Index].name) == false)
                {
                    m_UIList.Add(ChildObjects[Index].name, ChildObjects[Index]);
                    AddOriginalUIInfo(ChildObjects[Index]);
                }
                else
                {
                    if (m_UIList[ChildObjects[Index].name].GetType() == typeof(Transform))
                    {
                        m_UIList.Remove(ChildObjects[Index].name);
                        m_UIList.Add(ChildObjects[Index].name, ChildObjects[Index]);
                        m_OriginalUIInfoList.Remove(ChildObjects[Index].name);
                        AddOriginalUIInfo(ChildObjects[Index]);
                    }
                }
            }

            if (IsAnimation(ChildObjects[Index]) == true)
            {
                if (m_animationList.ContainsKey(ChildObjects[Index].name) == false)
                {
                    m_animationList.Add(ChildObjects[Index].name, (Animation)ChildObjects[Index]);
                }
            }
        }
    }

    public void ResetProfileImage(string pName)
    {

    }

    void AddUIButton(Component ui)
    {
        if (ui.GetType() == typeof(UIButton))
        {
            if (m_UIButtonList.ContainsKey(ui.name) == false)
            {
                m_UIButtonList.Add(ui.name, (UIButton)ui);
            }
        }
    }

    void AddUIJoystick(Component ui)
    {
        if (ui.GetType() == typeof(UIJoystick))
        {
            if (m_UIJoystickList.ContainsKey(ui.name) == false)
            {
                m_UIJoystickList.Add(ui.name, (UIJoystick)ui);
            }
        }
    }

    void AddUIDraggablePanel(Component ui)
    {
        if (ui.GetType() == typeof(UIDraggablePanel))
        {
            if (m_UIDraggablePanelList.ContainsKey(ui.name) == false)
            {
                m_UIDraggablePanelList.Add(ui.name, (UIDraggablePanel)ui);
            }
        }
    }

    CLocalizeComp FindLocalizeComp(Component ui)
    {
        if (ui.GetType() != typeof(UILabel) && ui.GetType() != typeof(UISprite))
        {
            return null;
        }

        Component[] compList = ui.gameObject.GetComponents<Component>();

        foreach (Component comp in compList)
        {
            if (comp.GetType() == typeof(CLocalizeComp))
            {
                return (CLocalizeComp)comp;
            }
        }

        return null;
    }

    void RemoveLocalizeComp(Component uiLabel)
    {
        CLocalizeComp comp = FindLocalizeComp(uiLabel);

        if (comp != null)
        {
            GameObject.Destroy(comp);
        }
    }

    void AddLocalizeComp(Component ui, string localizeKey = null)
    {
        if (ui.GetType() == typeof(UILabel) || ui.GetType() == typeof(UISprite))
        {

            CLocalizeComp comp = FindLocalizeComp(ui);
            
            if (comp == null)
            {
                comp = ui.gameObject.AddComponent<CLocalizeComp>();
            }

            comp.m_strKey = String.IsNullOrEmpty(localizeKey) ? m_strCurUI +"_" + ui.gameObject.name : localizeKey;
        }
    }

    void AddUIButtonMessage(Component ui)
    {
        if (ui.GetType() == typeof(UIButtonMessage))
        {
            if (m_UIButtonMessageList.ContainsKey(ui.name) == false)
            {
                Dictionary<UIButtonMessage.Trigger, UIButtonMessage> dictionary = new Dictionary<UIButtonMessage.Trigger, UIButtonMessage>();
                m_UIButtonMessageList.Add(ui.name, dictionary);
            }

            if (m_UIButtonMessageList[ui.name].ContainsKey(((UIButtonMessage)ui).trigger) == false)
            {
                m_UIButtonMessageList[ui.name].Add(((UIButtonMessage)ui).trigger, (UIButtonMessage)ui);

                //dynamic target
                ((UIButtonMessage)ui).target = base.gameObject;
            }
        }
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------

    public void SetClient()
    {
        m_pGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        m_pPVPClient = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        m_pVersionClient = (CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        m_pChatClient = (CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);
        CDefine.DebugLog("m_pGameClient : " + m_pGameClient);
    }

    public void ClearUI()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_UIList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_UIList[deleteList[i]] = null;
            m_UIList.Remove(deleteList[i]);
        }

        m_UIList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearUIButton()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_UIButtonList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_UIButtonList[deleteList[i]] = null;
            m_UIButtonList.Remove(deleteList[i]);
        }

        m_UIButtonList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearUIJoystick()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_UIJoystickList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_UIJoystickList[deleteList[i]] = null;
            m_UIJoystickList.Remove(deleteList[i]);
        }

        m_UIJoystickList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearUIDraggablePanel()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_UIDraggablePanelList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_UIDraggablePanelList[deleteList[i]] = null;
            m_UIDraggablePanelList.Remove(deleteList[i]);
        }

        m_UIDraggablePanelList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearUIButtonMessage()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_UIButtonMessageList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_UIButtonMessageList[deleteList[i]] = null;
            m_UIButtonMessageList.Remove(deleteList[i]);
        }

        m_UIButtonMessageList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearAnimation()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_animationList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_animationList[deleteList[i]] = null;
            m_animationList.Remove(deleteList[i]);
        }

        m_animationList.Clear();
        deleteList.Clear();
        deleteList = null;
    }

    public void ClearActiveUI()
    {
        List<string> deleteList = new List<string>();

        foreach (string key in m_ActiveUIList.Keys)
        {
            deleteList.Add(key);
        }

        for (int i = 0; i < deleteList.Count; ++i)
        {
            m_ActiveUIList[deleteList[i]] = null;
            m_ActiveUIList.Remove(deleteList[i]);
        }

        m_ActiveUIList.Clear();
        deleteList.Clear();
        deleteList = null;

        for (int i = 0; i < m_lstActiveUI.Count; ++i)
        {
            m_lstActiveUI[i] = null;
        }
        m_lstActiveUI.Clear();
    }

    public void ClearUIEffect()
    {
        ClearRotatingUI();
        ClearMovingUI();
        ClearImpactUI();
        ClearFadeUI();
    }

    void LoadChatWindow()
    {
        UnityEngine.Object container = ResourceSwitcher.Load("Prefabs/UI/ChatWindow");
        if (container == null)
        {
            return;
        }

        GameObject uiRoot = (GameObject)Instantiate(container);
        if (uiRoot == null)
        {
            return;
        }

        AddDynamicUI(uiRoot.transform, "Anchor", string.Empty);

        ActiveUI("ChatTextList", false, true);
        ActiveUI("ChatInput", false, true);

        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);

        EditButtonLinkFunction("Btt_chat", "EH_btn_Chat", UIButtonMessage.Trigger.OnClick);
    }

    void EH_btn_Chat()
    {
        ActiveUI("ChatInput", !GetActiveUI("ChatInput"), true);

        if (!GetActiveUI("ChatInput"))
        {
            ActiveUI("ChatTextList", false, true);
        }
    }

    public void UpdateChatText()
    {
        string strUILabel = GetUILabelText("ChatTextListUILabel");

        if (m_fShowChatWindowTime + 3 < Time.time)
        {
            ActiveUI("ChatTextList", false, true);
        }

        if (strUILabel == null || strUILabel == string.Empty)
        {
            return;
        }

        if (m_strChat == strUILabel)
        {
            return;
        }

        string strContentString = string.Empty;

        if (m_strChat == string.Empty)
        {
            m_fShowChatWindowTime = Time.time;
            ActiveUI("ChatTextList", true, true);
            int nTimeStringLenghth = CSingleton<CClock>.Instance.GetTimeString().Length;
            strContentString = strUILabel.Substring(nTimeStringLenghth, strUILabel.Length - nTimeStringLenghth);
        }        
        else
        {
            for (int i = strUILabel.Length; i > 0; --i)
            {
                if (strUILabel[i - 1] == '\n')
                {
                    m_fShowChatWindowTime = Time.time;
                    ActiveUI("ChatTextList", true, true);
                    int nTimeStringLenghth = CSingleton<CClock>.Instance.GetTimeString().Length;
                    strContentString = strUILabel.Substring(i + nTimeStringLenghth, strUILabel.Length - (i + nTimeStringLenghth));
                    break;
                }
            }
        }

        m_strChat = strUILabel;

        if (strContentString.Contains(m_strChatCheat_CheatStart))
        {
        }
        else if (strContentString.Contains(m_strChatCheat_CharacterLevel))
        {
            string str = m_strChatCheat_CharacterLevel;

            if (str.Length + 1 < strContentString.Length)
            {
                int number = Int32.Parse(strContentString.Substring(str.Length + 1, strContentString.Length - (str.Length + 1)));

                m_pGameClient.SendC_GS_ADMIN_LEVEL((short)number);
            }
        }
        else if (strContentString.Contains(m_strChatCheat_GetItem))
        {
            string str = m_strChatCheat_GetItem;

            if (str.Length + 1 < strContentString.Length)
            {
                int number = Int32.Parse(strContentString.Substring(str.Length + 1, strContentString.Length - (str.Length + 1)));
                CItemControl tem = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

                CItemInfo info = tem.GetItemInfo((int)number);
                if (info != null)
                {
                    m_pGameClient.SendC_GS_ADMIN_ITEM((int)number); 
                }
            }
        }
        else if (strContentString.Contains(m_strChatCheat_NextTeam))
        {

        }
        else if (strContentString.Contains(m_strChatCheat_SetPlayerHP))
        {
            string str = m_strChatCheat_SetPlayerHP;

            if (str.Length + 1 < strContentString.Length)
            {
                int number = Int32.Parse(strContentString.Substring(str.Length + 1, strContentString.Length - (str.Length + 1)));

                m_pGameClient.SendC_GS_ADMIN_LIFE(number);
            }
        }
        else if (strContentString.Contains(m_strChatCheat_Gold))
        {
            string str = m_strChatCheat_Gold;

            if (str.Length + 1 < strContentString.Length)
            {
                int number = Int32.Parse(strContentString.Substring(str.Length + 1, strContentString.Length - (str.Length + 1)));

                m_pGameClient.SendC_GS_ADMIN_GOLD(number);
            }
        }
        else if (strContentString.Contains(m_strChatCheat_Cash))
        {
            string str = m_strChatCheat_Cash;

            if (str.Length + 1 < strContentString.Length)
            {
                int number = Int32.Parse(strContentString.Substring(str.Length + 1, strContentString.Length - (str.Length + 1)));

                m_pGameClient.SendC_GS_ADMIN_CASH(number);
            }
        }
        else if (strContentString.Contains(m_strChatCheat_ResetAll))
        {
            m_pGameClient.SendC_GS_ADMIN_RESETALL();
        }
        else if (strContentString.Contains(m_strChatCheat_Reset))
        {
            m_pGameClient.SendC_GS_ADMIN_RESET();
        }
    }

    private void UpdateCheckApp()
    {
        if (m_fUpdateCheckAppTime == 0 || m_fUpdateCheckAppTime + 60 < Time.time)
        {
            m_fUpdateCheckAppTime = Time.time;
            NIAPUnityPlugin.getInstance().requestCheckApp();
        }
    }

    public void onCheckApp(string pResult)
    {
        if (pResult.Contains("YES") == true)
        {
            StartCoroutine(PopupDissconnectionApp(0f));
        }
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------

    public void UpdatePacket()
    {
        UpdateGamePacket();
        UpdatePVPPacket();
        UpdateVersionPacket();
        UpdateChatPacket();
    }

    public void UpdateGamePacket()
    {
        if (m_pGameClient == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET PostPacket;
        PostPacket = m_pGameClient.GetPostProcessPacket();
        if (PostPacket == null)
        {
            return;
        }

        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((GameServer.CGamePacket.SUB)PostPacket.GetSUB(), PostPacket);
        NetworkMessageParser((GameServer.CGamePacket.SUB)PostPacket.GetSUB(), PostPacket);

        PostPacket.Dispose();

        if (m_pGameClient.ExistsErrorPacket() == true)
        {
            //error
            CSingleton<CNetClient>.Instance.ConnectGameServer();

            StopCoroutine("WaitForCloseEmpty");
            
            NetworkPacketError((ErrorNum)PostPacket.sError);                            //NetErrorString
        }
        if (m_pGameClient.ExistLastPacket() == true)
        {
            StopCoroutine("WaitForCloseEmpty");
        }
    }

    void SendErrorPacket()
    {
        if (m_pGameClient == null)
        {
            return;
        }

        RemovePopupUI();

        if (m_pGameClient.SendC_GS_ErrorPacket() == true)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForCloseEmpty", 10);
        }
    }

    void ReStartGame(object obj)
    {
        if (m_pGameClient == null)
        {
            return;
        }

        m_pGameClient.ResetErrorPacket();
        m_pGameClient.Disconnect();

        string str = string.Empty;
        if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
        { 
            str = (string)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
        }
        if (!string.IsNullOrEmpty(str) && str == "kakaoLogout")
        {
            CQuestControl tQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
            CMailControl tMailControl = (CMailControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAIL_CONTROL);

            CSingleton<CState>.Instance.m_eCurState = CState.E_PATCH_STATE.companyLogo;
            CSingleton<CState>.Instance.m_eRepeat = CState.E_PATCH_STATE.companyLogo;
            CSingleton<CState>.Instance.m_fNextStateDelay = 0.0f;
            CSingleton<CNetClient>.Instance.ReTryConnect = true;
            CSingleton<CNetClient>.Instance.m_bGoToLogin = false;

            tQuestControl.ResetQuest();
            tMailControl.Clear();

            StartCoroutine(LoadScene(CDefine.m_strStateScene, 0.0f));
        }
        else
        {
            StartCoroutine(LoadScene(CDefine.m_ReStartScene, 0.0f));
        }
    }

    public void UpdatePVPPacket()
    {
        if (m_pPVPClient == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET PostPacket;
        PostPacket = m_pPVPClient.GetPostProcessPacket();
        if (PostPacket == null)
        {
            return;
        }

        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((PVPServer.CPVPPacket.SUB)PostPacket.GetSUB(), PostPacket);
        NetworkMessageParser((PVPServer.CPVPPacket.SUB)PostPacket.GetSUB(), PostPacket);

        PostPacket.Dispose();
    }

    public void UpdateVersionPacket()
    {
        switch (CSingleton<CGlobalUI>.Instance.GetVersionAgreement())
        {
            case CommonData.eCheckVersion.eServerChecking:
                StartCoroutine(PopupServerCheckNotice(0.0f));
                break;

            case CommonData.eCheckVersion.eVersionNotMatch:
                StartCoroutine(PopupVersionAgreementOK(0.0f));
                break;

            case CommonData.eCheckVersion.eOverlap:
                StartCoroutine(PopupAccountOverLap(0.0f));
                break;
        }

        if (m_pVersionClient == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET PostPacket;
        PostPacket = m_pVersionClient.GetPostProcessPacket();
        if (PostPacket == null)
        {
            return;
        }
        NetworkMessageParser((CVersionPacket.SUB)PostPacket.GetSUB(), PostPacket);
        PostPacket.Dispose();       
    }

    public void UpdateChatPacket()
    {
        if (m_pChatClient == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET PostPacket;
        PostPacket = m_pChatClient.GetPostProcessPacket();
        if (PostPacket == null)
        {
            return;
        }
        NetworkMessageParser((ChatServer.CChatPacket.SUB)PostPacket.GetSUB(), PostPacket);
        PostPacket.Dispose();
    }

    public virtual void NetworkMessageParser(CVersionPacket.SUB eSUB, NetworkLibrary.Packet.PKS_PACKET PKS_PACKET) { }
    public virtual void NetworkMessageParser(CGamePacket.SUB eSUB, NetworkLibrary.Packet.PKS_PACKET PKS_PACKET) { }
    public virtual void NetworkMessageParser(CPVPPacket.SUB eSUB, NetworkLibrary.Packet.PKS_PACKET PostPacket) { }
    public virtual void NetworkMessageParser(CChatPacket.SUB eSUB, NetworkLibrary.Packet.PKS_PACKET PKS_PACKET) { }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------

    public void LoadDefaultSettingXML()
    {
        ResourceSwitcher.LoadDefaultSettingXML();
    }

    public void LoadFromFileControl()
    {
        foreach (CControl.EControlID key in CSingleton<CClient>.Instance.m_dicControl.Keys)
        {
            CSingleton<CClient>.Instance.m_dicControl[key].LoadFromFile();
        }
        CSingleton<CTableForbiddenNames>.Instance.LoadFromFile();
        CSingleton<CRandomTable>.Instance.Init();
    }

    public bool AddDynamicUI(Component ui, string strA, string strB)
    {
        if (ui == null)
        {
            return false;
        }

        //UIPanel Add
        bool IsAddPanel = true;

        UIPanel uIPanel = (UIPanel)ui.GetComponent(typeof(UIPanel));
        if (uIPanel != null)
        {
            IsAddPanel = false;
        }
        if (m_UIList.ContainsKey(strA))
        {
            Component uiB = m_UIList[strA];
            for (Transform tTransform = uiB.transform; tTransform != null; tTransform = tTransform.transform.parent)
            {
                uIPanel = (UIPanel)tTransform.GetComponent(typeof(UIPanel));
                
                if (uIPanel != null)
                {
                    IsAddPanel = false;
                }
            }
        }
        if (IsAddPanel)
        {
            ui.gameObject.AddComponent(typeof(UIPanel));
        }


        //UIObject Add

        List<string> nameList = new List<string>();

        Component[] ChildObjects = ui.GetComponentsInChildren<Component>(true);

        for (int Index = 0; Index < ChildObjects.Length; ++Index)
        {

            nameList.Add(ChildObjects[Index].name + strB);
        }

        for (int Index = 0; Index < ChildObjects.Length; ++Index)
        {

            AddUIButton(ChildObjects[Index]);

            AddUIJoystick(ChildObjects[Index]);

            AddUIDraggablePanel(ChildObjects[Index]);

            AddUIButtonMessage(ChildObjects[Index]);

            if(IsUITweenerType(ChildObjects[Index]) == true)
            {
                ((UITweener)ChildObjects[Index]).eventReceiver = base.gameObject;
            }

            if (IsUIType(ChildObjects[Index]) == true)
            {               
                if (m_UIList.ContainsKey(nameList[Index]) == false)
                {

                    ChildObjects[Index].name = nameList[Index];

                    m_UIList.Add(nameList[Index], ChildObjects[Index]);
                    AddOriginalUIInfo(ChildObjects[Index]);

                    if (ui == ChildObjects[Index])
                    {
                        Attach(strA, nameList[Index]);
                    }
                }
                else
                {
                    if (m_UIList[nameList[Index]].GetType() == typeof(Transform))
                    {
                        m_UIList.Remove(nameList[Index]);
                        m_UIList.Add(nameList[Index], ChildObjects[Index]);
                        m_OriginalUIInfoList.Remove(ChildObjects[Index].name);
                        AddOriginalUIInfo(ChildObjects[Index]);
                    }
                }
            }
        }
        nameList.Clear();
        nameList = null;

        return true;
    }

    public IEnumerator DeleteRemoveDynamicUIToString(object str)
    {
        yield return null;

        if (m_UIList.ContainsKey(str.ToString()) == true)
        {
            CDefine.RemoveRenderQ(((GameObject)str).GetComponent<UIPanel>());
            ((GameObject)str).name += "remove";
            m_UIList.Remove(str.ToString());
        }
    }

    public IEnumerator DelayRemoveDynamicUI(float fTime, string strName)
    {
        yield return new WaitForSeconds(fTime);

        if (m_UIList.ContainsKey(strName) == true)
        {
            CDefine.RemoveRenderQ(((Component)m_UIList[strName]).GetComponent<UIPanel>());
            ((Component)m_UIList[strName]).name += "remove";
            m_UIList.Remove(strName);
        }
    }
}
