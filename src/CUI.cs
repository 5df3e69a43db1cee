/*
 * Serves as the base MonoBehaviour for a screen. It indexes the UI objects under its roots by
 * object name, runs timed effects on them, passes network packets to overridable parsers, and
 * moves between scenes. InitUI (and Init3DUI for the 3D root) walks every child component,
 * inactive ones included, into name-keyed dictionaries. AddDynamicUI does the same for
 * instantiated prefabs, and most accessors first resolve a name through SetUI or a sibling look-up
 * that points a shared target field at the match. Fade, impact, moving, fill and delayed-active
 * requests are stored as records keyed by name; the Update methods advance them against Time.time
 * and drop finished ones after each pass. UpdatePacket takes at most one packet per server client,
 * gives it to the parsers and disposes it, and OnDestroy empties every registry before nulling it.
 */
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

    public string m_strCurUI = string.Empty;


    //gameclient

    GameServer.CGameClient m_pGameClient;
    /// <summary>
    /// With the game client above, these server clients are fetched from CNetClient by InitUI and
    /// again by SetClient; each packet update method returns early while its client is null.
    /// </summary>
    PVPServer.CPVPClient m_pPVPClient;
    VersionServer.CVersionClient m_pVersionClient;
    ChatServer.CChatClient m_pChatClient;
 

    //UIObject

    Dictionary<string, float> m_z = new Dictionary<string, float>();

    /// <summary>
    /// Root walked by InitUI. When it is null, InitUI stops after the client and time setup, so no
    /// 2D UI is registered, no chat window is loaded and no check-app handler is subscribed.
    /// </summary>
    public GameObject m_goUIRoot = null;               //inspector
    /// <summary>
    /// Root walked by Init3DUI. Its components go into the same m_UIList as the 2D ones, so a name
    /// used in both roots keeps whichever entry was registered first.
    /// </summary>
    public GameObject m_go3DUIRoot = null;

    /// <summary>
    /// Full chat label text as of the last UpdateChatText pass. A differing label means new lines
    /// have arrived, and an empty value marks that no chat has been seen yet.
    /// </summary>
    string m_strChat = string.Empty;
    /// <summary>
    /// Static, so the time the chat list was last shown is shared by every CUI instance;
    /// UpdateChatText hides the list once more than 3 seconds have passed since then.
    /// </summary>
    static float m_fShowChatWindowTime = 0;

    string m_strText = string.Empty;

    int m_nValue1;
    int m_nValue2;
    int m_nValue3;
    int m_nValue4;

    List<string> m_lstName = new List<string>();

    /// <summary>
    /// Chat commands matched with Contains in UpdateChatText, in the order of its if-chain.
    /// /resetall is tested before /reset because the shorter text is contained in the longer one.
    /// </summary>
    static string m_strChatCheat_CheatStart = "/cs";
    static string m_strChatCheat_CharacterLevel = "/cl";
    static string m_strChatCheat_GetItem = "/gi";
    static string m_strChatCheat_NextTeam = "/nt";
    static string m_strChatCheat_SetPlayerHP = "/sp";
    static string m_strChatCheat_Gold = "/gold";
    static string m_strChatCheat_Cash = "/cash";
    static string m_strChatCheat_ResetAll = "/resetall";
    static string m_strChatCheat_Reset = "/reset";

    /// <summary>
    /// Main name registry: one component per object name, filled by InitUI, Init3DUI and
    /// AddDynamicUI, and read through SetUI by almost every accessor below.
    /// </summary>
    protected Dictionary<string, Component> m_UIList = new Dictionary<string, Component>();
    protected Component m_TargetUi;                     //object reference

    Dictionary<string, UIButton> m_UIButtonList = new Dictionary<string, UIButton>();
    protected UIButton m_pUIButton;                     //object reference

    Dictionary<string, UIJoystick> m_UIJoystickList = new Dictionary<string, UIJoystick>();
    protected UIJoystick m_pUIJoystick;                 //object reference

    Dictionary<string, UIDraggablePanel> m_UIDraggablePanelList = new Dictionary<string, UIDraggablePanel>();
    protected UIDraggablePanel m_pUIDraggablePanel;     //object reference

    /// <summary>
    /// Button messages are kept per object name and then per trigger, so one object can carry
    /// messages for several triggers at once; only the first message for each trigger is kept.
    /// </summary>
    Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> m_UIButtonMessageList = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();
    protected UIButtonMessage m_pUIButtonMessage;       //object reference

    //param:animationUIList "object name, animation component"
    Dictionary<string, Animation> m_animationList = new Dictionary<string, Animation>();        //key is the object
    protected Animation m_pAnimation;                   //object reference

    //Anim UI List
    List<CAnimationUI> m_lstAnimation = new List<CAnimationUI>();

    //Fade UI List
    Dictionary<string, CFadeUI> m_FadeUIList = new Dictionary<string, CFadeUI>();
    /// <summary>
    /// Scratch list of fade keys that UpdateFadeUI drops after its pass. Keys are collected first
    /// because a Dictionary cannot be changed while it is enumerated; the other trigger lists below
    /// play the same role for their effect.
    /// </summary>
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

        // Each registry is emptied by its Clear method before the field is nulled. The Clear
        // methods dereference their collections, so calling one after the null assignment would
        // throw.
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

        // ClearUIEffect empties the rotating, moving, impact and fade registries together, which
        // is why those four are nulled only after it.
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

        // With the registries released, the resource factory is cleared, Unity is asked to unload
        // assets nothing references any more, and a full garbage collection follows.
        ResourceSwitcher.ClearResourceFactory();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The client singleton is torn down on every screen except the loading screen, so a pass
        // through loading keeps the client state alive.
        if (m_strCurUI != CSingleton<CGlobalUI>.Instance.m_LoadingUI)
        {
            CSingleton<CClient>.Instance.OnDestroy();
        }

    }

    /// <summary>
    /// Must run before any look-up by name. It records this screen as CGlobalUI's current one,
    /// fetches the four server clients and resets time scale, then registers every component under
    /// m_goUIRoot, inactive ones included. Each call adds one more onCheckApp subscription to the
    /// plugin event.
    /// </summary>
    protected void InitUI()
    {
        CSingleton<CGlobalUI>.Instance.m_CurGlobal = m_strCurUI;        
        m_pGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        m_pPVPClient = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        m_pVersionClient = (CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        m_pChatClient = (CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);
		// Filled by InitUIPosZ during the walk and dropped when InitUI returns; m_z keeps the same
		// values.
		Dictionary<string, float> zBuffers = new Dictionary<string, float>();

        // Restores normal game speed in case the previous screen left Time.timeScale changed.
        Time.timeScale = 1.0f;

        //Anim Skip
        UITweener.sIgnoreTimeScale = true;




        //init UI

        if (m_goUIRoot == null)
            return;

        // A UIPanel on the root itself is removed. Unity's Destroy takes effect at the end of the
        // frame, so the panel is still listed by the walk below.
        UIPanel panel = (UIPanel)m_goUIRoot.GetComponent(typeof(UIPanel));
        
        if (panel != null)
        {
            Destroy(panel);
        }

        //load object - rect//Component
        Component[] ChildObjects = m_goUIRoot.GetComponentsInChildren<Component>(true);
        // Every component passes through each registrar, and each registrar checks the exact type
        // itself and ignores the rest. One component can therefore land in several registries,
        // e.g. a UIButton in m_UIButtonList and also in m_UIList when IsUIType accepts it.
        for (int Index = 0; Index < ChildObjects.Length; ++Index)
        {
            AddLocalizeComp(ChildObjects[Index]);

            AddUIButton(ChildObjects[Index]);

            AddUIJoystick(ChildObjects[Index]);

            AddUIDraggablePanel(ChildObjects[Index]);

            AddUIButtonMessage(ChildObjects[Index]);

            // Tweens report their events to this screen's GameObject, so tween callbacks reach
            // this script's handlers.
            if(IsUITweenerType(ChildObjects[Index]) == true)
            {
                ((UITweener)ChildObjects[Index]).eventReceiver = base.gameObject;
            }

            if (IsUIType(ChildObjects[Index]) == true)
            {
                // Names are unique keys, and the first component seen under a name wins. The
                // exception is an entry holding a bare Transform, which is replaced by a later
                // component of the same name. For example, an object whose Transform was listed
                // before its UILabel ends up registered by the label, and its original info and z
                // are taken again.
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

            // Only the first Animation per object name is kept.
            if (IsAnimation(ChildObjects[Index]) == true)
            {
                if (m_animationList.ContainsKey(ChildObjects[Index].name) == false)
                {
                    m_animationList.Add(ChildObjects[Index].name, (Animation)ChildObjects[Index]);
                }
            }
        }

        // The chat window is instantiated after the walk, so its objects go through AddDynamicUI
        // under the already registered Anchor.
        LoadChatWindow();

        CSingleton<CGlobalUI>.Instance.popup_invite_call();

        NIAPUnityPlugin.getInstance().onCheckAppEvent += onCheckApp;
    }

    /// <summary>
    /// Does the same registration as InitUI for the 3D root, limited to m_UIList, original info and
    /// animations. No localisation, buttons, button messages, tween receivers or z records are set
    /// up here.
    /// </summary>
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

    /// <summary>
    /// Uses an exact type match with GetType, so a subclass of UIButton is not registered, and the
    /// first button per name is kept. AddUIJoystick and AddUIDraggablePanel below follow the same
    /// rule.
    /// </summary>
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

    /// <summary>
    /// Returns the CLocalizeComp on the same GameObject as a UILabel or UISprite. It returns null
    /// for any other component type, and when none is attached. Only the exact UILabel and UISprite
    /// types qualify.
    /// </summary>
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

    /// <summary>
    /// Ensures a label or sprite has one CLocalizeComp and sets its key. Without localizeKey the
    /// key is the screen name, an underscore and the object name, e.g. screen "Lobby" and object
    /// "Title" give "Lobby_Title". Calling it again overwrites the key on the same component.
    /// </summary>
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

    /// <summary>
    /// Groups messages by object name, then by trigger. A newly registered message is pointed at
    /// this screen's GameObject, so its function name is called on this script. A second message
    /// with the same name and trigger is ignored and keeps its own target.
    /// </summary>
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
        // Repeats the client look-up of InitUI without touching the UI, so packet updates use
        // whatever clients CNetClient holds now.
        m_pGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        m_pPVPClient = (CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        m_pVersionClient = (CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        m_pChatClient = (CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);
        CDefine.DebugLog("m_pGameClient : " + m_pGameClient);
    }

    public void ClearUI()
    {
        // Keys are copied first because entries cannot be removed while the Dictionary is
        // enumerated; each entry is then nulled and removed. The other Clear methods below use the
        // same pattern.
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

        // The scratch key list of UpdateActiveUI is emptied as well, so no pending removal
        // survives a clear.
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

    /// <summary>
    /// Loads the chat prefab and gives its children to AddDynamicUI under "Anchor" with no suffix.
    /// It then hides the chat list and input and links Btt_chat to EH_btn_Chat on this script. If
    /// the prefab is missing, the screen is left without chat and without the link.
    /// </summary>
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

    /// <summary>
    /// Toggles the input box. Closing it also hides the text list, while opening it leaves the list
    /// as it is.
    /// </summary>
    void EH_btn_Chat()
    {
        ActiveUI("ChatInput", !GetActiveUI("ChatInput"), true);

        if (!GetActiveUI("ChatInput"))
        {
            ActiveUI("ChatTextList", false, true);
        }
    }

    /// <summary>
    /// Polls the chat label. It hides the list 3 seconds after the last new line. When the text has
    /// changed, it pulls out the newest line without its time prefix and checks it for chat
    /// commands.
    /// </summary>
    public void UpdateChatText()
    {
        string strUILabel = GetUILabelText("ChatTextListUILabel");

        if (m_fShowChatWindowTime + 3 < Time.time)
        {
            ActiveUI("ChatTextList", false, true);
        }

        // Nothing happens on an empty label or when the text equals the last text seen.
        if (strUILabel == null || strUILabel == string.Empty)
        {
            return;
        }

        if (m_strChat == strUILabel)
        {
            return;
        }

        string strContentString = string.Empty;

        // For the first text seen, the whole label is taken as one line and the time prefix is cut
        // off. The prefix length comes from the current CClock time string, so the cut assumes
        // every stored prefix has that same length.
        if (m_strChat == string.Empty)
        {
            m_fShowChatWindowTime = Time.time;
            ActiveUI("ChatTextList", true, true);
            int nTimeStringLenghth = CSingleton<CClock>.Instance.GetTimeString().Length;
            strContentString = strUILabel.Substring(nTimeStringLenghth, strUILabel.Length - nTimeStringLenghth);
        }        
        else
        {
            // For later text, the loop scans back to the last newline and takes what follows it
            // after the time prefix. For example, with a prefix length of 5 and the last newline
            // at index 9, i is 10 and the content starts at index 15. If the text has no newline,
            // strContentString stays empty and no command matches.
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

        // Recorded after the extraction, so the next pass compares against the text that includes
        // this line.
        m_strChat = strUILabel;

        // A line containing /cs or /nt, or no command at all, does nothing. The chain stops at the
        // first command found.
        if (strContentString.Contains(m_strChatCheat_CheatStart))
        {
        }
        else if (strContentString.Contains(m_strChatCheat_CharacterLevel))
        {
            // The number is read from one character after the command to the end. For "/cl 30" the
            // command has 3 characters, so parsing starts at index 4 and reads "30". Int32.Parse
            // throws FormatException when that remainder is not a whole number.
            string str = m_strChatCheat_CharacterLevel;

            // The remainder must be at least one character long, so "/cl" alone or "/cl " sends
            // nothing. The branches below apply the same length check.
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
                // The item id is sent only when the control behind CI_START_INIT returns item info
                // for it, so an unknown id sends nothing.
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
            // Reached only by text containing /reset but not /resetall.
            m_pGameClient.SendC_GS_ADMIN_RESET();
        }
    }

    /// <summary>
    /// Asks the plugin to check the app on the first call and then at most once every 60 seconds. A
    /// value of 0 in m_fUpdateCheckAppTime means no check has been asked yet.
    /// </summary>
    private void UpdateCheckApp()
    {
        if (m_fUpdateCheckAppTime == 0 || m_fUpdateCheckAppTime + 60 < Time.time)
        {
            m_fUpdateCheckAppTime = Time.time;
            NIAPUnityPlugin.getInstance().requestCheckApp();
        }
    }

    /// <summary>
    /// Handler subscribed in InitUI. Any result text containing "YES" opens the disconnection popup
    /// at once; any other text is ignored.
    /// </summary>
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
        // Each client yields at most one packet per call, so a backlog is drained over several
        // calls, in the fixed order game, PVP, version, chat.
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

        // The global UI parses the packet before this screen's override, so the shared handling
        // has already run when the screen reacts.
        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((GameServer.CGamePacket.SUB)PostPacket.GetSUB(), PostPacket);
        NetworkMessageParser((GameServer.CGamePacket.SUB)PostPacket.GetSUB(), PostPacket);

        // The error path runs only for a packet with a non-zero error code while the client still
        // holds an error packet. It reconnects, stops the reply wait started by SendErrorPacket,
        // and shows the error for that code.
        if (PostPacket.sError != 0 && m_pGameClient.ExistsErrorPacket() == true)
        {
            //error
            CSingleton<CNetClient>.Instance.ConnectGameServer();

            // Stopped by name because SendErrorPacket starts it by name; StopCoroutine with a
            // string only affects coroutines that were started with a string.
            StopCoroutine("WaitForCloseEmpty");
            
            NetworkPacketError((ErrorNum)PostPacket.sError);                            //NetErrorString
        }

        // The packet is disposed after both parsers, so neither parser can keep it for later use.
        PostPacket.Dispose();
        // When the client reports its last packet, the reply wait is stopped as well.
        if (m_pGameClient.ExistLastPacket() == true)
        {
            StopCoroutine("WaitForCloseEmpty");
        }
    }

    /// <summary>
    /// Closes the top popup and resends the held error packet. Only a successful send opens the
    /// waiting popup and starts the 10-second WaitForCloseEmpty coroutine, which UpdateGamePacket
    /// stops on an error or last packet.
    /// </summary>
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

    /// <summary>
    /// Button handler; obj is the pressed button's GameObject. The game client drops its error
    /// packet and disconnects before the next scene loads.
    /// </summary>
    void ReStartGame(object obj)
    {
        if (m_pGameClient == null)
        {
            return;
        }

        m_pGameClient.ResetErrorPacket();
        m_pGameClient.Disconnect();

        string str = string.Empty;
        // The OnClick data stored by SetUIData on that button picks the path. The logout key
        // resets the patch state, network retry flags, quests and mail, then returns to the patch
        // scene. Anything else, including no data, goes to the title scene.
        if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
        { 
            str = (string)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
        }
        if (!string.IsNullOrEmpty(str) && str == "kakaoLogout")
        {
            CQuestControl tQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
            CMailControl tMailControl = (CMailControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAIL_CONTROL);

            CSingleton<CState>.Instance.curPatchState = CState.E_PATCH_STATE.companyLogo;
            CSingleton<CState>.Instance.prePatchState = CState.E_PATCH_STATE.companyLogo;
            CSingleton<CState>.Instance.fPatch_ShowUI_time = 0.0f;
            CSingleton<CNetClient>.Instance.ReTryConnect = true;
            CSingleton<CNetClient>.Instance.m_bGoToLogin = false;

            tQuestControl.ResetQuest();
            tMailControl.Clear();

            StartCoroutine(LoadScene(CDefine.SCENE_NAME_PATCH, 0.0f));
        }
        else
        {
            StartCoroutine(LoadScene(CDefine.SCENE_NAME_TITLE, 0.0f));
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

        // Same one-packet flow as the game client, without the error handling.
        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((PVPServer.CPVPPacket.SUB)PostPacket.GetSUB(), PostPacket);
        NetworkMessageParser((PVPServer.CPVPPacket.SUB)PostPacket.GetSUB(), PostPacket);

        PostPacket.Dispose();
    }

    // The server-info check that the version agreement calls for is asked once on this screen.
    bool m_bServerInfoAsked = false;

    public void UpdateVersionPacket()
    {
        // The if has no braces and covers only the switch. The agreement state is checked until
        // one of the three cases fires and then never again for this screen, while the packet
        // handling below runs on every call.
        if (m_bServerInfoAsked == false)
        switch (CSingleton<CGlobalUI>.Instance.GetVersionAgreement())
        {
            // Each case sets the flag before starting its popup coroutine, so a state that stays
            // set does not stack popups. Any other state leaves the flag false and is checked
            // again on the next call.
            case CommonData.eCheckVersion.eServerChecking:
                m_bServerInfoAsked = true;
                StartCoroutine(PopupServerCheckNotice(10.0f));
                break;

            case CommonData.eCheckVersion.eVersionNotMatch:
                m_bServerInfoAsked = true;
                StartCoroutine(PopupVersionAgreementOK(10.0f));
                break;

            case CommonData.eCheckVersion.eOverlap:
                m_bServerInfoAsked = true;
                StartCoroutine(PopupAccountOverLap(10.0f));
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
        // Version and chat packets go only to this screen's parser, not to CGlobalUI.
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

    /// <summary>
    /// Empty by default. A screen overrides the overloads for the servers it handles; a packet
    /// nobody handles is simply disposed by the update methods.
    /// </summary>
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

    /// <summary>
    /// Every registered control reloads its data, then the forbidden-name table and the random
    /// table. The order among controls follows the ControlList dictionary.
    /// </summary>
    public void LoadFromFileControl()
    {
        foreach (CControl.EControlID key in CSingleton<CClient>.Instance.ControlList.Keys)
        {
            CSingleton<CClient>.Instance.ControlList[key].LoadFromFile();
        }
        CSingleton<CTableForbiddenNames>.Instance.LoadFromFile();
        CSingleton<CRandomTable>.Instance.Init();
    }

    /// <summary>
    /// Registers an instantiated UI tree. strA names the registered parent the root is attached to,
    /// and strB is a suffix appended to every child's object name. Returns false only for a null
    /// root; name clashes quietly skip entries.
    /// </summary>
    public bool AddDynamicUI(Component ui, string strA, string strB = "")
    {
        if (ui == null)
        {
            return false;
        }

        //UIPanel Add
        bool IsAddPanel = true;

        // A UIPanel is added to the root only when neither the root nor any object from the strA
        // parent up to the scene root has one. Otherwise the tree is drawn by the nearest existing
        // panel.
        UIPanel uIPanel = (UIPanel)ui.GetComponent(typeof(UIPanel));
        if (uIPanel != null)
        {
            IsAddPanel = false;
        }
        // If strA is not registered, only the root's own panel is considered.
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

        // Suffixed names are worked out for all components before any renaming. Several components
        // share one GameObject, so renaming inside the loop would add the suffix again for the
        // next component of the same object. For example, suffix "_1" on object "Icon" gives
        // "Icon_1" for both its Transform and its UISprite.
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

                    // The GameObject itself is renamed, so later look-ups and effect keys use the
                    // suffixed name.
                    ChildObjects[Index].name = nameList[Index];

                    m_UIList.Add(nameList[Index], ChildObjects[Index]);
                    AddOriginalUIInfo(ChildObjects[Index]);

                    // Only the tree's root is attached to strA, and only when it was newly
                    // registered.
                    if (ui == ChildObjects[Index])
                    {
                        Attach(strA, nameList[Index]);
                    }
                }
                else
                {
                    // A name already held by a bare Transform is taken over by this component, as
                    // in InitUI; any other existing entry keeps its place.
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

    /// <summary>
    /// Waits one frame, then unregisters a dynamic UI given as its GameObject or as any object
    /// whose ToString is the name. Its panel leaves the render queue list and the object gets
    /// "remove" appended to its name. The object stays in the scene, and entries registered for its
    /// children stay in m_UIList.
    /// </summary>
    public IEnumerator DeleteRemoveDynamicUIToString(object str)
    {
        yield return null;

        string strName = (str is GameObject) ? ((GameObject)str).name : str.ToString();

        if (m_UIList.ContainsKey(strName) == true)
        {
            CDefine.RemoveRenderQ(((Component)m_UIList[strName]).GetComponent<UIPanel>());
            ((Component)m_UIList[strName]).name += "remove";
            m_UIList.Remove(strName);
        }
    }

    /// <summary>
    /// After fTime seconds, does the same render-queue removal, hands the name to RemoveDynamicUI
    /// and then drops the entry. A name no longer registered by then is ignored.
    /// </summary>
    public IEnumerator DelayRemoveDynamicUI(float fTime, string strName)
    {
        yield return new WaitForSeconds(fTime);

        if (m_UIList.ContainsKey(strName) == true)
        {
            CDefine.RemoveRenderQ(((Component)m_UIList[strName]).GetComponent<UIPanel>());
            RemoveDynamicUI(strName);
            m_UIList.Remove(strName);
        }
    }

    //---------------------------------------------------------------------
    //  popup stack, scene names, button data
    //---------------------------------------------------------------------

    protected List<string> m_lstPopupUI = new List<string>();
    string m_strPopupName = string.Empty;

    //scene of this screen, and the scene a load was asked for
    protected string cur_scene = string.Empty;
    protected string next_scene = string.Empty;

    //param:button data "object name, trigger, data"
    Dictionary<string, Dictionary<UIButtonMessage.Trigger, object>> m_UIDataList = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, object>>();

    //life-time state of this screen, compared by CClient with CDefine.HOMEBUTTON / INGAME
    public int nowLifeTime = 0;

    //suffix counters for effects added more than once under one name
    int m_iRotatingUICount = 0;
    int m_iMovingUICount = 0;
    int m_iFadeUICount = 0;
    int m_iImpactUICount = 0;

    /// <summary>
    /// Waits a frame, then starts an async load of the scene by build index. If an earlier load is
    /// still running, the request is dropped. CGlobalUI is then told to show loading progress for
    /// this screen.
    /// </summary>
    public IEnumerator LoadScene(int iSceneIndex)
    {
        yield return null;

        if (null != m_asyncOperation && false == m_asyncOperation.isDone)
        {
            yield break;
        }

        ClearParticle();
        System.GC.Collect();

        m_asyncOperation = Application.LoadLevelAsync(iSceneIndex);

        CSingleton<CGlobalUI>.Instance.LoadingNumber(this);
    }

    //---------------------------------------------------------------------
    //  registry helpers
    //---------------------------------------------------------------------

    protected bool IsUITweenerType(Component component)
    {
        return component is UITweener;
    }

    //keeps the local z of every registered UI, so a later look-up finds the depth it started with
    void InitUIPosZ(ref Dictionary<string, float> zBuffers, Component ui)
    {
        float z = ui.transform.localPosition.z;

        // Indexed assignment, so a repeated name overwrites the depth recorded before it.
        zBuffers[ui.name] = z;
        m_z[ui.name] = z;
    }

    /// <summary>
    /// Only the first record per name is kept, so later calls cannot overwrite the starting state.
    /// Components that are not widgets record white as their colour.
    /// </summary>
    void AddOriginalUIInfo(Component ui)
    {
        if (m_OriginalUIInfoList.ContainsKey(ui.name))
        {
            return;
        }

        Color color = Color.white;
        UIWidget widget = ui as UIWidget;
        if (widget != null)
        {
            color = widget.color;
        }

        m_OriginalUIInfoList.Add(ui.name, new COriginalUIInfo(ui.transform.localPosition, ui.transform.localScale, color));
    }

    /// <summary>
    /// Returns null for a name never recorded; callers fall back to current values or defaults.
    /// </summary>
    COriginalUIInfo GetOriginalUIInfo(string pcName)
    {
        if (m_OriginalUIInfoList.ContainsKey(pcName))
        {
            return m_OriginalUIInfoList[pcName];
        }
        return null;
    }

    //hangs a dynamic UI under a registered parent; the prefab's local position, rotation and scale are kept
    void Attach(string strParent, string strChild)
    {
        // Both names must be registered, otherwise nothing moves.
        if (!m_UIList.ContainsKey(strParent) || !m_UIList.ContainsKey(strChild))
        {
            return;
        }

        // Local values are saved before ChangeParent and written back after it, so the prefab
        // keeps its authored offset under the new parent. The layer is copied from the parent so
        // the child renders on the same layer.
        Transform child = m_UIList[strChild].transform;
        Vector3 position = child.localPosition;
        Quaternion rotation = child.localRotation;
        Vector3 scale = child.localScale;

        ChangeParent(child.gameObject, m_UIList[strParent].transform);

        child.localPosition = position;
        child.localRotation = rotation;
        child.localScale = scale;
        child.gameObject.layer = m_UIList[strParent].gameObject.layer;
    }

    //---------------------------------------------------------------------
    //  active
    //---------------------------------------------------------------------

    //pbAllContainer: every child is set too (the default); false sets the object alone, whose children keep their own state
    public void ActiveUI(string pcName, bool pbActive, bool pbAllContainer = true)
    {
        // SetUI points m_TargetUi at the registered component, and an unknown name does nothing.
        // Most accessors below start the same way.
        if (!SetUI(pcName))
        {
            return;
        }

        m_TargetUi.gameObject.SetActive(pbActive);

        if (pbAllContainer)
        {
            // GetComponentsInChildren includes the target itself and inactive children, so every
            // object in the subtree gets the same state.
            Component[] components = m_TargetUi.GetComponentsInChildren<Component>(true);
            for (int i = 0; i < components.Length; ++i)
            {
                components[i].gameObject.SetActive(pbActive);
            }
        }
    }

    //the change is made pfDelay seconds later; a later call for the same name replaces a waiting one
    public void ActiveUI(string pcName, bool pbActive, bool pbAllContainer, float pfDelay)
    {
        // A delay of zero or less applies at once. Otherwise a record keyed by name is stored for
        // UpdateActiveUI; e.g. a delay of 2 at Time.time 10 fires on the first update at or after
        // 12.
        if (pfDelay <= 0.0f)
        {
            ActiveUI(pcName, pbActive, pbAllContainer);
            return;
        }

        CActiveUI sActiveUI = new CActiveUI();
        sActiveUI.m_strName = pcName;
        sActiveUI.m_fActiveTime = Time.time + pfDelay;
        sActiveUI.m_bActive = pbActive;
        sActiveUI.m_bAllContainer = pbAllContainer;

        m_ActiveUIList[pcName] = sActiveUI;
    }

    /// <summary>
    /// Reports the object's own activeSelf, so an object switched on under an inactive parent still
    /// reads true. An unknown name reads false.
    /// </summary>
    public bool GetActiveUI(string pcName)
    {
        if (!SetUI(pcName))
        {
            return false;
        }

        return m_TargetUi.gameObject.activeSelf;
    }

    /// <summary>
    /// Applies the delayed requests that are due and removes them after the loop. Calling ActiveUI
    /// inside the loop is allowed because the three-argument overload never touches m_ActiveUIList.
    /// </summary>
    private void UpdateActiveUI()
    {
        foreach (string key in m_ActiveUIList.Keys)
        {
            CActiveUI active = m_ActiveUIList[key];

            if (active == null)
            {
                m_lstActiveUI.Add(key);
            }
            else if (active.m_fActiveTime <= Time.time)
            {
                m_lstActiveUI.Add(key);
                ActiveUI(active.m_strName, active.m_bActive, active.m_bAllContainer);
            }
        }

        for (int i = 0; i < m_lstActiveUI.Count; ++i)
        {
            m_ActiveUIList.Remove(m_lstActiveUI[i]);
        }
        m_lstActiveUI.Clear();
    }

    /// <summary>
    /// A given goTarget is used as is and pcName is ignored. Renderers of the whole subtree,
    /// inactive ones included, are switched.
    /// </summary>
    public void RendererEnableUI(string pcName, bool pbEnable, GameObject goTarget)
    {
        if (goTarget == null)
        {
            if (!SetUI(pcName))
            {
                return;
            }
            goTarget = m_TargetUi.gameObject;
        }

        Renderer[] renderers = goTarget.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = pbEnable;
        }
    }

    //true once the layer is set; false while the target is not there yet
    public bool SetLayer(string pcName, int pnLayer, bool pbAllContainer, GameObject goTarget = null)
    {
        // Same goTarget rule as RendererEnableUI.
        if (goTarget == null)
        {
            if (!SetUI(pcName))
            {
                return false;
            }
            goTarget = m_TargetUi.gameObject;
        }

        goTarget.layer = pnLayer;

        if (pbAllContainer)
        {
            Transform[] transforms = goTarget.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; ++i)
            {
                transforms[i].gameObject.layer = pnLayer;
            }
        }
        return true;
    }

    //---------------------------------------------------------------------
    //  button link and data
    //---------------------------------------------------------------------

    //a button with no message for the trigger gets one, so a long press can be linked on a click-only prefab
    bool SetOrAddUIButtonMessage(string pcName, UIButtonMessage.Trigger eTrigger)
    {
        // SetUIButtonMessage points m_pUIButtonMessage at a registered message for the name and
        // trigger.
        if (SetUIButtonMessage(pcName, eTrigger))
        {
            return true;
        }

        if (!SetUI(pcName))
        {
            return false;
        }

        // The new message goes through AddUIButtonMessage, which registers it and targets it at
        // this screen, so the second look-up finds it.
        UIButtonMessage message = m_TargetUi.gameObject.AddComponent<UIButtonMessage>();
        message.trigger = eTrigger;
        AddUIButtonMessage(message);

        return SetUIButtonMessage(pcName, eTrigger);
    }

    /// <summary>
    /// Redirects the message for the trigger to another script's GameObject. A null script or
    /// unknown name changes nothing.
    /// </summary>
    public void EditButtonLinkScript(string pcName, MonoBehaviour script, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {
        if (script == null || !SetOrAddUIButtonMessage(pcName, eTrigger))
        {
            return;
        }

        m_pUIButtonMessage.target = script.gameObject;
    }

    /// <summary>
    /// Sets the function the message calls on its target. Together with EditButtonLinkScript this
    /// fully rewires a button, as LoadChatWindow does for Btt_chat.
    /// </summary>
    public void EditButtonLinkFunction(string pcName, string pcFunctionName, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {
        if (!SetOrAddUIButtonMessage(pcName, eTrigger))
        {
            return;
        }

        m_pUIButtonMessage.functionName = pcFunctionName;
    }

    /// <summary>
    /// Stores one value per name and trigger, replacing any earlier one; handlers such as
    /// ReStartGame read it back with GetUIData.
    /// </summary>
    public void SetUIData(string pcName, object data, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {
        if (!m_UIDataList.ContainsKey(pcName))
        {
            m_UIDataList.Add(pcName, new Dictionary<UIButtonMessage.Trigger, object>());
        }

        m_UIDataList[pcName][eTrigger] = data;
    }

    /// <summary>
    /// Returns null both when nothing was stored and when null was stored.
    /// </summary>
    public object GetUIData(string pcName, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {
        if (m_UIDataList.ContainsKey(pcName) && m_UIDataList[pcName].ContainsKey(eTrigger))
        {
            return m_UIDataList[pcName][eTrigger];
        }
        return null;
    }

    //---------------------------------------------------------------------
    //  transform
    //---------------------------------------------------------------------

    public Vector3 GetLocalPosition(string pcName)
    {
        // An unknown name yields Vector3.zero, which cannot be told apart from a real zero
        // position; the other getters here behave the same way.
        if (!SetUI(pcName))
        {
            return Vector3.zero;
        }
        return m_TargetUi.transform.localPosition;
    }

    public Vector3 GetGlobalPosition(string pcName)
    {
        if (!SetUI(pcName))
        {
            return Vector3.zero;
        }
        return m_TargetUi.transform.position;
    }

    /// <summary>
    /// goTarget overrides the name look-up, as in the setters below.
    /// </summary>
    public void SetLocalPosition(string pcName, Vector3 vecPosition, GameObject goTarget = null)
    {
        if (goTarget == null)
        {
            if (!SetUI(pcName))
            {
                return;
            }
            goTarget = m_TargetUi.gameObject;
        }
        goTarget.transform.localPosition = vecPosition;
    }

    public void SetLocalRotation(string pcName, Vector3 vecAngle, GameObject goTarget = null)
    {
        if (goTarget == null)
        {
            if (!SetUI(pcName))
            {
                return;
            }
            goTarget = m_TargetUi.gameObject;
        }
        goTarget.transform.localEulerAngles = vecAngle;
    }

    public Vector3 GetLocalScale(string pcName)
    {
        if (!SetUI(pcName))
        {
            return Vector3.zero;
        }
        return m_TargetUi.transform.localScale;
    }

    public void SetLocalScale(string pcName, Vector3 vecScale, GameObject goTarget = null)
    {
        if (goTarget == null)
        {
            if (!SetUI(pcName))
            {
                return;
            }
            goTarget = m_TargetUi.gameObject;
        }
        goTarget.transform.localScale = vecScale;
    }

    //the new size also becomes the one RevertOriginalScale goes back to
    public void EditScale(string pcName, Vector3 vecScale)
    {
        if (!SetUI(pcName))
        {
            return;
        }

        m_TargetUi.transform.localScale = vecScale;

        COriginalUIInfo uiInfo = GetOriginalUIInfo(pcName);
        if (uiInfo != null)
        {
            uiInfo.m_vScale = vecScale;
        }
    }

    /// <summary>
    /// Each transform in the subtree is restored from the record for its own object name, so
    /// objects never recorded keep their current scale. With pbAllContainer false only the target
    /// is restored.
    /// </summary>
    public void RevertOriginalScale(string pcName, bool pbAllContainer = true)
    {
        if (!SetUI(pcName))
        {
            return;
        }

        Component[] components = pbAllContainer ? m_TargetUi.GetComponentsInChildren<Transform>(true) : new Component[] { m_TargetUi };
        for (int i = 0; i < components.Length; ++i)
        {
            COriginalUIInfo uiInfo = GetOriginalUIInfo(components[i].name);
            if (uiInfo != null)
            {
                components[i].transform.localScale = uiInfo.m_vScale;
            }
        }
    }

    //in NGUI 2 a sprite's size is its scale
    public float GetUISpriteWidth(string pcName)
    {
        if (!SetUI(pcName))
        {
            return 0.0f;
        }
        return m_TargetUi.transform.localScale.x;
    }

    public float GetUISpriteHeight(string pcName)
    {
        if (!SetUI(pcName))
        {
            return 0.0f;
        }
        return m_TargetUi.transform.localScale.y;
    }

    /// <summary>
    /// Uses the separate draggable-panel registry, not m_UIList, so only names registered as
    /// UIDraggablePanel work here.
    /// </summary>
    public void UIDraggablePanelRestrictWithinBounds(string pcName)
    {
        if (!SetUIDraggablePanel(pcName))
        {
            return;
        }

        m_pUIDraggablePanel.RestrictWithinBoundsForce();
    }

    //---------------------------------------------------------------------
    //  colour and alpha
    //---------------------------------------------------------------------

    List<UIWidget> GetWidgets(string pcName, bool pbAllContainer)
    {
        // Always returns a list, empty when the name is unknown or the target has no widget, so
        // callers can loop without checks.
        List<UIWidget> widgets = new List<UIWidget>();

        if (!SetUI(pcName))
        {
            return widgets;
        }

        if (pbAllContainer)
        {
            widgets.AddRange(m_TargetUi.GetComponentsInChildren<UIWidget>(true));
        }
        else
        {
            UIWidget widget = m_TargetUi.GetComponent<UIWidget>();
            if (widget != null)
            {
                widgets.Add(widget);
            }
        }
        return widgets;
    }

    public void SetColor(string pcName, Color color, bool pbAllContainer = true)
    {
        List<UIWidget> widgets = GetWidgets(pcName, pbAllContainer);
        for (int i = 0; i < widgets.Count; ++i)
        {
            widgets[i].color = color;
        }
    }

    /// <summary>
    /// Reads the target's own widget only, and returns white when there is none.
    /// </summary>
    public Color GetColor(string pcName)
    {
        List<UIWidget> widgets = GetWidgets(pcName, false);
        if (widgets.Count == 0)
        {
            return Color.white;
        }
        return widgets[0].color;
    }

    public void SetAlpha(string pcName, float pfAlpha, bool pbAllContainer = true)
    {
        // A UIPanel target has its panel alpha set and returns, ignoring pbAllContainer. Otherwise
        // each widget keeps its RGB and only alpha changes, e.g. colour (1, 0.5, 0, 1) with 0.25
        // becomes (1, 0.5, 0, 0.25).
        if (SetUI(pcName) && m_TargetUi is UIPanel)
        {
            ((UIPanel)m_TargetUi).alpha = pfAlpha;
            return;
        }

        List<UIWidget> widgets = GetWidgets(pcName, pbAllContainer);
        for (int i = 0; i < widgets.Count; ++i)
        {
            Color color = widgets[i].color;
            color.a = pfAlpha;
            widgets[i].color = color;
        }
    }

    /// <summary>
    /// Widgets are matched to records by their own object names, so a widget without a record keeps
    /// its current colour.
    /// </summary>
    public void RevertOriginalColor(string pcName, bool pbAllContainer = true)
    {
        List<UIWidget> widgets = GetWidgets(pcName, pbAllContainer);
        for (int i = 0; i < widgets.Count; ++i)
        {
            COriginalUIInfo uiInfo = GetOriginalUIInfo(widgets[i].name);
            if (uiInfo != null)
            {
                widgets[i].color = uiInfo.m_Color;
            }
        }
    }

    //---------------------------------------------------------------------
    //  tweens
    //---------------------------------------------------------------------

    List<UITweener> GetTweeners(string pcName, bool pbAllContainer)
    {
        // With pbAllContainer false, only tweens on the target's own GameObject are returned. An
        // unknown name gives an empty list.
        List<UITweener> tweeners = new List<UITweener>();

        if (!SetUI(pcName))
        {
            return tweeners;
        }

        if (pbAllContainer)
        {
            tweeners.AddRange(m_TargetUi.GetComponentsInChildren<UITweener>(true));
        }
        else
        {
            tweeners.AddRange(m_TargetUi.GetComponents<UITweener>());
        }
        return tweeners;
    }

    //the tweens of the object and its children play again from the start (or stop)
    public void SetTweenerEnable(string pcName, bool pbEnable)
    {
        List<UITweener> tweeners = GetTweeners(pcName, true);
        for (int i = 0; i < tweeners.Count; ++i)
        {
            if (pbEnable)
            {
                // Play(true) plays forward before the component is enabled; disabling just stops
                // the component from updating.
                tweeners[i].Play(true);
            }
            tweeners[i].enabled = pbEnable;
        }
    }

    //same as SetTweenerEnable, for the tweens on the object itself only
    public void EnableSelfTweener(string pcName, bool pbEnable)
    {
        List<UITweener> tweeners = GetTweeners(pcName, false);
        for (int i = 0; i < tweeners.Count; ++i)
        {
            if (pbEnable)
            {
                tweeners[i].Play(true);
            }
            tweeners[i].enabled = pbEnable;
        }
    }

    public void SetTweenerStyle(string pcName, UITweener.Style eStyle)
    {
        List<UITweener> tweeners = GetTweeners(pcName, true);
        for (int i = 0; i < tweeners.Count; ++i)
        {
            tweeners[i].style = eStyle;
        }
    }

    /// <summary>
    /// Matches the exact tween type, so a subclass of the given type is not destroyed. Only tweens
    /// on the object itself are looked at.
    /// </summary>
    public void DestroyTweenType(string pcName, Type type)
    {
        List<UITweener> tweeners = GetTweeners(pcName, false);
        for (int i = 0; i < tweeners.Count; ++i)
        {
            if (tweeners[i].GetType() == type)
            {
                Destroy(tweeners[i]);
            }
        }
    }

    //time until the last tween of the object and its children ends
    public float GetTweenTime(string pcName)
    {
        // Takes the largest delay plus duration, e.g. tweens of 0.2 + 0.5 and 0 + 0.6 give 0.7.
        // Loop styles are not considered, and no tweens gives 0.
        float fTime = 0.0f;

        List<UITweener> tweeners = GetTweeners(pcName, true);
        for (int i = 0; i < tweeners.Count; ++i)
        {
            fTime = Mathf.Max(fTime, tweeners[i].delay + tweeners[i].duration);
        }
        return fTime;
    }

    //---------------------------------------------------------------------
    //  fade
    //---------------------------------------------------------------------

    //pbFadeIn: alpha 0 to 1, else (the default) 1 to 0. pbIgnoreImpact: shown before the fade starts.
    //pbChildren: child widgets fade too. pbForce: a running fade of the name is kept.
    public bool AddFadeUI(string pcName, float pfFadeDelay, float pfFadeTime, bool pbFadeIn = false, bool pbIgnoreImpact = false, bool pbChildren = true, bool pbForce = false)
    {
        if (!SetUI(pcName))
        {
            return false;
        }

        // Times are absolute; e.g. delay 1 and time 2 at Time.time 10 start at 11 and end at 13.
        CFadeUI sFadeUI = new CFadeUI();
        sFadeUI.m_t = m_TargetUi;
        sFadeUI.m_fade_start_time = Time.time + pfFadeDelay;
        sFadeUI.m_fade_end_time = Time.time + pfFadeDelay + pfFadeTime;
        sFadeUI.m_fade_in = pbFadeIn;
        sFadeUI.m_ignore_impact = pbIgnoreImpact;
        sFadeUI.m_children = pbChildren;

        // A fade of the name that ends before this one starts is kept, so the two run one after
        // the other; one that would still run is replaced.
        CFadeUI sQueuedFade;
        if (!pbForce && (!m_FadeUIList.TryGetValue(m_TargetUi.name, out sQueuedFade) || sQueuedFade.m_fade_end_time > sFadeUI.m_fade_start_time))
        {
            m_FadeUIList.Remove(m_TargetUi.name);
        }

        // A key still present here belongs to a kept earlier fade or a forced one. The new fade
        // then gets the name plus the next counter value, e.g. "Title0", and UpdateFadeUI runs
        // every key on each pass.
        if (!m_FadeUIList.ContainsKey(m_TargetUi.name))
            m_FadeUIList.Add(m_TargetUi.name, sFadeUI);
        else
            m_FadeUIList.Add(m_TargetUi.name + m_iFadeUICount++, sFadeUI);

        // A fade-in drops to alpha 0 right away, so the object does not show at full alpha during
        // the delay. With pbIgnoreImpact its current alpha is kept until the fade begins.
        if (pbFadeIn && !pbIgnoreImpact)
        {
            SetAlpha(pcName, 0.0f, pbChildren);
        }
        return true;
    }

    /// <summary>
    /// Removes the base key and every suffix from 0 to the current counter, which covers all queued
    /// fades of the name.
    /// </summary>
    public void DeleteFadeUI(string pcName)
    {
        m_FadeUIList.Remove(pcName);
        for (int i = 0; i <= m_iFadeUICount; ++i)
        {
            m_FadeUIList.Remove(pcName + i);
        }
    }

    public void ClearFadeUI()
    {
        m_FadeUIList.Clear();
        m_lstFadeTrigger.Clear();
    }

    /// <summary>
    /// Skips fades that have not started. A started fade activates its object and sets alpha from
    /// CDefine.CalPercent of its span and elapsed time. At or after its end time it sets the final
    /// alpha, 1 for fade-in and 0 for fade-out, and is dropped. Entries whose target was destroyed
    /// are dropped too.
    /// </summary>
    private void UpdateFadeUI()
    {
        foreach (string key in m_FadeUIList.Keys)
        {
            CFadeUI fade = m_FadeUIList[key];

            if (fade == null || fade.m_t == null)
            {
                m_lstFadeTrigger.Add(key);
                continue;
            }

            if (fade.m_fade_start_time > Time.time)
            {
                continue;
            }

            fade.m_t.gameObject.SetActive(true);

            float fPercent = 1.0f;
            if (fade.m_fade_end_time > Time.time)
            {
                fPercent = CDefine.CalPercent(fade.m_fade_end_time - fade.m_fade_start_time, Time.time - fade.m_fade_start_time);
            }
            else
            {
                m_lstFadeTrigger.Add(key);
            }

            // Alpha is applied by object name through SetAlpha, so it reaches the component
            // registered under that name.
            SetAlpha(fade.m_t.name, fade.m_fade_in ? fPercent : 1.0f - fPercent, fade.m_children);
        }

        for (int i = 0; i < m_lstFadeTrigger.Count; ++i)
        {
            m_FadeUIList.Remove(m_lstFadeTrigger[i]);
        }
        m_lstFadeTrigger.Clear();
    }

    //---------------------------------------------------------------------
    //  impact (the object pops to 1 + pfScale times its size and settles back, pnStep beats)
    //---------------------------------------------------------------------

    public bool AddImpactUI(string pcName, float pfImpactDelay, float pfImpactTime, bool pbIgnoreImpact, bool pbForce)
    {
        // Convenience overload with scale 1 and a single beat, so the object starts at twice its
        // size.
        return AddImpactUI(pcName, pfImpactDelay, pfImpactTime, 1.0f, 1, pbIgnoreImpact, pbForce);
    }

    public bool AddImpactUI(string pcName, float pfImpactDelay, float pfImpactTime, float pfScale, int pnStep, bool pbIgnoreImpact = true, bool pbForce = false)
    {
        if (!SetUI(pcName))
        {
            return false;
        }

        CImpactUI sImpactUI = new CImpactUI();
        sImpactUI.m_t = m_TargetUi;
        sImpactUI.m_impact_start_time = Time.time + pfImpactDelay;
        sImpactUI.m_impact_end_time = Time.time + pfImpactDelay + pfImpactTime;
        sImpactUI.m_impact_scale = pfScale;
        sImpactUI.m_impact_step = pnStep;
        sImpactUI.m_ignore_impact = pbIgnoreImpact;

        // The recorded original scale is used when one exists, so an impact started while another
        // runs does not grow from the already enlarged size.
        COriginalUIInfo uiInfo = GetOriginalUIInfo(m_TargetUi.name);
        sImpactUI.m_original_scale = (uiInfo != null) ? uiInfo.m_vScale : m_TargetUi.transform.localScale;

        // Without pbForce, a running impact of the name is replaced. With it, the new one is added
        // under a suffixed key and both write the same object's scale.
        if (!pbForce)
        {
            m_ImpactUIList.Remove(m_TargetUi.name);
        }

        if (!m_ImpactUIList.ContainsKey(m_TargetUi.name))
            m_ImpactUIList.Add(m_TargetUi.name, sImpactUI);
        else
            m_ImpactUIList.Add(m_TargetUi.name + m_iImpactUICount++, sImpactUI);
        return true;
    }

    public void ClearImpactUI()
    {
        m_ImpactUIList.Clear();
        m_lstImpactTrigger.Clear();
    }

    /// <summary>
    /// Before its start, an impact shows or hides the object according to m_ignore_impact. During
    /// it, the object is scaled. After its end, the original scale is restored and the entry
    /// dropped.
    /// </summary>
    private void UpdateImpactUI()
    {
        foreach (string key in m_ImpactUIList.Keys)
        {
            CImpactUI impact = m_ImpactUIList[key];

            if (impact == null || impact.m_t == null)
            {
                m_lstImpactTrigger.Add(key);
                continue;
            }

            if (impact.m_impact_end_time < Time.time)
            {
                impact.m_t.transform.localScale = impact.m_original_scale;
                m_lstImpactTrigger.Add(key);
            }
            else if (impact.m_impact_start_time <= Time.time)
            {
                impact.m_t.gameObject.SetActive(true);

                float fPercent = CDefine.CalPercent(impact.m_impact_end_time - impact.m_impact_start_time, Time.time - impact.m_impact_start_time);
                // fBeat is |cos(p·π·n/2)| with n at least 1, and the swing shrinks by (1 − p).
                // With scale 1 and one beat, p 0 gives 2×, p 0.5 gives 1 + 0.5·0.707 ≈ 1.35×, and
                // p 1 gives 1×. Two beats dip to 1× at p 0.5 and rise again.
                float fBeat = Mathf.Abs(Mathf.Cos(fPercent * Mathf.PI * Mathf.Max(1, impact.m_impact_step) * 0.5f));
                float fScale = 1.0f + impact.m_impact_scale * (1.0f - fPercent) * fBeat;

                impact.m_t.transform.localScale = impact.m_original_scale * fScale;
            }
            else
            {
                impact.m_t.gameObject.SetActive(impact.m_ignore_impact);
            }
        }

        for (int i = 0; i < m_lstImpactTrigger.Count; ++i)
        {
            m_ImpactUIList.Remove(m_lstImpactTrigger[i]);
        }
        m_lstImpactTrigger.Clear();
    }

    //---------------------------------------------------------------------
    //  moving
    //---------------------------------------------------------------------

    //the far end of a move: the target position for E_TARGET, else the original one shifted by m_moving_px
    Vector3 GetMovingPosition(CMovingUI moving)
    {
        // E_TARGET uses the absolute m_position_px. Every other listed direction shifts the
        // original position by m_moving_px on one or both axes, e.g. E_TOP_LEFT with 20 from (100,
        // 50) gives (80, 70). A value not in the switch returns the original position.
        if (moving.m_moving_position == E_MOVING_UI_POSITION.E_TARGET)
        {
            return moving.m_position_px;
        }

        Vector3 position = moving.m_original_position;
        float px = moving.m_moving_px;

        switch (moving.m_moving_position)
        {
        case E_MOVING_UI_POSITION.E_BOT_CENTER: position.y -= px; break;
        case E_MOVING_UI_POSITION.E_BOT_LEFT: position.y -= px; position.x -= px; break;
        case E_MOVING_UI_POSITION.E_BOT_RIGHT: position.y -= px; position.x += px; break;
        case E_MOVING_UI_POSITION.E_MID_LEFT: position.x -= px; break;
        case E_MOVING_UI_POSITION.E_MID_RIGHT: position.x += px; break;
        case E_MOVING_UI_POSITION.E_TOP_CENTER: position.y += px; break;
        case E_MOVING_UI_POSITION.E_TOP_LEFT: position.y += px; position.x -= px; break;
        case E_MOVING_UI_POSITION.E_TOP_RIGHT: position.y += px; position.x += px; break;
        }
        return position;
    }

    /// <summary>
    /// Removes the base key and the suffixed keys 0 to the counter, as DeleteFadeUI does.
    /// </summary>
    public void DeleteMovingUI(string pcName)
    {
        m_MovingUIList.Remove(pcName);
        for (int i = 0; i <= m_iMovingUICount; ++i)
        {
            m_MovingUIList.Remove(pcName + i);
        }
    }

    public void ClearMovingUI()
    {
        m_MovingUIList.Clear();
        m_lstMovingTrigger.Clear();
    }

    //with m_moving_back_position the object comes from the far end back to its place, else it goes there
    private void UpdateMovingUI()
    {
        foreach (string key in m_MovingUIList.Keys)
        {
            CMovingUI moving = m_MovingUIList[key];

            if (moving == null || moving.m_t == null)
            {
                m_lstMovingTrigger.Add(key);
                continue;
            }

            // Endpoints are recomputed on each pass from the record. After the end time the object
            // snaps to the end point and the record is dropped; before the start it is shown or
            // hidden according to m_ignore_impact.
            Vector3 from = moving.m_moving_back_position ? GetMovingPosition(moving) : moving.m_original_position;
            Vector3 to = moving.m_moving_back_position ? moving.m_original_position : GetMovingPosition(moving);

            if (moving.m_moving_end_time < Time.time)
            {
                moving.m_t.transform.localPosition = to;
                m_lstMovingTrigger.Add(key);
            }
            else if (moving.m_moving_start_time <= Time.time)
            {
                moving.m_t.gameObject.SetActive(true);

                float fPercent = CDefine.CalPercent(moving.m_moving_end_time - moving.m_moving_start_time, Time.time - moving.m_moving_start_time);
                moving.m_t.transform.localPosition = Vector3.Lerp(from, to, fPercent);
            }
            else
            {
                moving.m_t.gameObject.SetActive(moving.m_ignore_impact);
            }
        }

        for (int i = 0; i < m_lstMovingTrigger.Count; ++i)
        {
            m_MovingUIList.Remove(m_lstMovingTrigger[i]);
        }
        m_lstMovingTrigger.Clear();
    }

    //---------------------------------------------------------------------
    //  sprite fill amount
    //---------------------------------------------------------------------

    public bool AddUISpriteFillAmount(string pcName, float pfDelay, float pfTime, float pfFrom, float pfTo)
    {
        // Only a target that is a UISprite, subclasses included, can be filled. The fill is set to
        // pfFrom at once, even while the delay runs, and a later request for the same name
        // replaces this one.
        if (!SetUI(pcName) || !(m_TargetUi is UISprite))
        {
            return false;
        }

        CUISpriteFillAmount sFill = new CUISpriteFillAmount();
        sFill.m_t = (UISprite)m_TargetUi;
        sFill.m_fill_start_time = Time.time + pfDelay;
        sFill.m_fill_end_time = Time.time + pfDelay + pfTime;
        sFill.m_fill_from = pfFrom;
        sFill.m_fill_to = pfTo;

        sFill.m_t.fillAmount = pfFrom;
        m_SpriteFillAmountList[pcName] = sFill;
        return true;
    }

    public void ClearUISpriteFillAmount()
    {
        m_SpriteFillAmountList.Clear();
        m_lstSpriteFillAmount.Clear();
    }

    /// <summary>
    /// After the end time, the fill is set exactly to m_fill_to and the entry dropped. Between
    /// start and end it is interpolated; before the start it stays at the value set by
    /// AddUISpriteFillAmount.
    /// </summary>
    private void UpdateUISpriteFillAmount()
    {
        foreach (string key in m_SpriteFillAmountList.Keys)
        {
            CUISpriteFillAmount fill = m_SpriteFillAmountList[key];

            if (fill == null || fill.m_t == null)
            {
                m_lstSpriteFillAmount.Add(key);
            }
            else if (fill.m_fill_end_time < Time.time)
            {
                fill.m_t.fillAmount = fill.m_fill_to;
                m_lstSpriteFillAmount.Add(key);
            }
            else if (fill.m_fill_start_time <= Time.time)
            {
                float fPercent = CDefine.CalPercent(fill.m_fill_end_time - fill.m_fill_start_time, Time.time - fill.m_fill_start_time);
                fill.m_t.fillAmount = Mathf.Lerp(fill.m_fill_from, fill.m_fill_to, fPercent);
            }
        }

        for (int i = 0; i < m_lstSpriteFillAmount.Count; ++i)
        {
            m_SpriteFillAmountList.Remove(m_lstSpriteFillAmount[i]);
        }
        m_lstSpriteFillAmount.Clear();
    }

    //---------------------------------------------------------------------
    //  animation
    //---------------------------------------------------------------------

    //plays recorded by AnimationPlay are dropped once they have finished
    private void UpdateAnimationUI()
    {
        // AnimationIsPlaying is asked by object and clip name; null entries and plays that have
        // stopped are removed in one RemoveAll pass.
        m_lstAnimation.RemoveAll(anim => anim == null || !AnimationIsPlaying(anim.m_strName, anim.m_strAnimation));
    }

    //---------------------------------------------------------------------
    //  common handlers
    //---------------------------------------------------------------------

    protected virtual void EH_btn_GoBack()
    {
        // Closes the top popup before leaving for the main scene; screens can override this
        // handler.
        RemovePopupUI();
        EH_btn_GoMain();
    }

    protected void EH_btn_GoMain()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_MAIN, 0.0f));
    }

    public void Close_AllPopup()
    {
        // Removes popups one at a time for as long as RestPopupUI returns true.
        while (RestPopupUI())
        {
            RemovePopupUI();
        }
    }

    /// <summary>
    /// Instantiates the help prefab and registers it under Anchor with no suffix. It then pushes
    /// the clone's name onto the popup stack so RemovePopupUI can close it.
    /// </summary>
    void OpenHelpPopup(string pcPrefab)
    {
        GameObject copyObj = (GameObject)Instantiate(ResourceSwitcher.Load(pcPrefab));
        AddDynamicUI(copyObj.transform, "Anchor");
        AddPopupUI(copyObj.name);
    }

    protected void EH_btn_TopHelpPage()
    {
        OpenHelpPopup("Prefabs/UI/popup_main_top_help_panel");
    }

    protected void EH_btn_SideHelpPage()
    {
        OpenHelpPopup("Prefabs/UI/popup_main_side_help_panel");
    }

    protected void EH_btn_Tutorial_Next()
    {
        CTutorialControl tutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        tutorialControl.GoToNextStep(this);
    }

    void EH_btn_BuyOK(object obj)
    {
        CShopPopupManager.Instance.SendPacketByType(this, obj);
    }

    /// <summary>
    /// The three shop popups are built by CShopPopupManager for this screen.
    /// </summary>
    public void OpenNeedLifePopup()
    {
        CShopPopupManager.Instance.BuildLifeShopPopup(this);
    }

    public void OpenNeedGoldPopup()
    {
        CShopPopupManager.Instance.BuildGoldShopPopup(this);
    }

    public void OpenNeedCashPopup()
    {
        CShopPopupManager.Instance.BuildCashShopPopup(this);
    }

    IEnumerator RemoveShareTutorialClearPopup(float pfTime)
    {
        yield return new WaitForSeconds(pfTime);

        // The popup is found by the "(Clone)" name Unity gives instantiated objects.
        RemovePopupUI("popup_share_result(Clone)");
    }

    /// <summary>UI depth and graphics quality of this screen, copied from CDefine on Awake.</summary>
    protected int m_nDepth;
    protected int GRAPHIC_QUALITY;

    protected void EH_btn_GoResult()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_RESULT, 0.0f));
    }

    //the inventory opens on its first tab, the bow: CInvenPartUI starts with the weapon part selected
    protected void EH_btn_GoInvenBow()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_INVENITEM, 0.0f));
    }

    //the lottery scene shows the gacha board when the reward type is gacha
    protected void EH_btn_GoShopGacha()
    {
        // The reward type must be set before the load so the lottery scene finds it.
        CSingleton<CGlobalUI>.Instance.RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_GACHA;
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_LOTTERY, 0.0f));
    }

    protected void EH_btn_GoSelectMission()
    {
        StartCoroutine(LoadScene(CDefine.SCENE_NAME_RANK, 0.0f));
    }

    protected void EH_btn_GoEventShop()
    {
        CEventShopPopup.Instance.ShowEventShopPopup();
    }

    //the options popup closes the popup on top (the one whose button was pressed) before it opens
    protected void EH_btn_GoOption()
    {
        OptionManager.Instance.ShowOptionPopup(this);
    }

    //OK of the quit confirmation
    protected void EH_btn_Quit_OK()
    {
        RemovePopupUI();
        ApplicationQuit();
    }

    //the colour the widget had when the screen loaded; white when none was recorded
    public Color GetOriginalUIColor(string pcName)
    {
        COriginalUIInfo uiInfo = GetOriginalUIInfo(pcName);
        if (uiInfo == null)
        {
            return Color.white;
        }
        return uiInfo.m_Color;
    }

    //the local position the object had when the screen loaded; zero when none was recorded
    public Vector3 GetOriginalUIPosition(string pcName)
    {
        COriginalUIInfo uiInfo = GetOriginalUIInfo(pcName);
        if (uiInfo == null)
        {
            return Vector3.zero;
        }
        return uiInfo.m_vPosition;
    }
}
