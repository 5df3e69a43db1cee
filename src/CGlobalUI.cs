/*
 * Keeps session-wide client UI state and turns game-server and PVP-server replies into changes to
 * the local player, the inventory and on-screen popups. The two NetworkMessageParser overloads
 * switch on the packet sub-type, cast the packet and call one private Process handler. Most
 * handlers return early on a nonzero sError, write fields of the User_Info shared through
 * CSingleton<CClient>, call SetMainUI to redraw the currency and stat labels, and finish with a
 * popup built by NGUIPopupSetOk, NGUIPopupSetOkNo or NGUIPopupSetEmpty. Those builders name their
 * objects with the fixed POPUP_KEY 9999 and skip creation when an object of that name already
 * exists, so a second popup of one kind is dropped while the first is open. Static helpers create
 * user, pet and NPC models for UI scenes, and dictionaries keep new-item markers, scroll positions
 * and flags between scenes, with new-item changes written out through CFileControl.SaveFile.
 */
using System;
using System.Collections.Generic;
using GameServer;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;
using PVPServer;
using UnityEngine;

public class CGlobalUI
{
    /// <summary>
    /// Suffix counter for AddSelectCardEffect: each effect is registered under the current value
    /// and the counter then goes up by one, so effects added in one session get different suffixes
    /// (0, 1, 2, ...).
    /// </summary>
    private int effectIndex;
    public bool bShowTopHelp;
    public bool IsSoundOn;
    /// <summary>
    /// Starts as help_off in the constructor; no handler in this class changes it.
    /// </summary>
    public CGlobalUI.E_HELP_STATE helpState;
    /// <summary>
    /// Item announcements queued by ProcessGS_C_GET_ITEM_MESSAGE in arrival order and drained by
    /// UpdateGetItemMessage once each entry is more than 5 seconds old.
    /// </summary>
    private List<CGlobalUI.stGetItemMessage> getItemMessages;
    public bool bShowSideHelp;
    public bool bPetChanged;
    /// <summary>
    /// Plain wrapper around stringValue; the constructor sets it to the empty string, so reads
    /// return null only if a caller assigns null.
    /// </summary>
    public string m_CurGlobal
    {
        get
        {
            return this.stringValue;
        }
        set
        {
            this.stringValue = value;
        }
    }
    private string stringValue;
    public bool IsFXOn;
    public byte byteValue;
    public bool loginMessage;
    public bool upgradeMessage;
    /// <summary>
    /// Backing value for iChapter; the constructor does not set it, so it starts at 0.
    /// </summary>
    private ushort ushortValue;
    /// <summary>
    /// Exposed unchanged through RemoveFriends; code in this class only creates it, and callers add
    /// and read entries through that property.
    /// </summary>
    private Dictionary<string, string> removeFriends;

    /// <summary>
    /// Plain wrapper around ushortValue, so values are limited to 0..65535 and start at 0.
    /// </summary>
    public ushort iChapter
    {
        get
        {
            return this.ushortValue;
        }
        set
        {
            this.ushortValue = value;
        }
    }

    public bool bUnitChanged;

    /// <summary>
    /// Maps a position to an item ID string. Every add in this class uses the current Count as the
    /// key and ClearNewItem renumbers after a removal, so the keys stay 0..Count-1 with no gaps.
    /// </summary>
    private Dictionary<int, string> newItems;
    /// <summary>
    /// Scroll offset per scene name, written by SetSceneScrollPos and read back by
    /// GetSceneScrollPos, which falls back to Vector3.zero.
    /// </summary>
    private Dictionary<string, Vector3> sceneScrollPos;

    public float fLastCommentTime;
    public byte byteValue2;
    public bool bLoginWeekComment;

    /// <summary>
    /// Text for the server maintenance notice: a fixed message from the constructor until a
    /// GS_C_SERVER_CHECK_INFO packet brings a nonempty replacement.
    /// </summary>
    private string serverCheckNotice;

    public bool bLoginComment;
    public bool bIsTermsAcceptedValue;
    public bool m_bNoPopupClose;
    public bool IsIntroOn;
    public bool init_naming;
    public bool need_open_survival;
    /// <summary>
    /// Starts at eNone; ProcessGS_C_OVERLAP_USER sets it to eOverlap after dropping the game
    /// connection, and other code reads it through GetVersionAgreement.
    /// </summary>
    private CommonData.eCheckVersion versionAgreement;
    /// <summary>
    /// Game time (Time.time) at which the friend cooldown started by the reset method in the Friend
    /// region ends; 0 until that method first runs.
    /// </summary>
    private float kakaoFriendTime;
    /// <summary>
    /// Starts true; the reset method in the Friend region clears it, and nothing in this class sets
    /// it back.
    /// </summary>
    public bool kakaoFriendTimeReady;
    public string m_LoadingUI;
    public string next_scene_name;
    public bool m_bSaveUserInfo;
    public bool firstUpgrade;
    /// <summary>
    /// A single invite record that ProcessGS_C_PVP_REQ_INVITE_FRIEND overwrites field by field for
    /// each new invite, so GetPVPInviteMsg always hands out this same instance. Its expireTime is 0
    /// until the first invite arrives.
    /// </summary>
    public CGlobalUI.cPVPInviteMsg pvpInviteMsg;
    public string m_strLoadingTexPath;
    /// <summary>
    /// Exposed through ParticleColors; nothing in this class adds entries.
    /// </summary>
    private Dictionary<string, CGlobalUI.cParticleColorActive> particleColors;
    /// <summary>
    /// Exposed through HelpTutorials; nothing in this class adds entries.
    /// </summary>
    private Dictionary<int, int> helpTutorials;
    public int m_iPreview_ItemIndex;
    public int m_iPreview_CostumeIndex;
    public float m_fTimeCheck;
    /// <summary>
    /// Backing field for RewardType; starts at NONE.
    /// </summary>
    public CGlobalUI.E_REWARD_TYPE rewardType;
    public bool rewardMessage;
    /// <summary>
    /// Starts empty; this class only creates it.
    /// </summary>
    public List<string> lstDropMessage;

    /// <summary>
    /// Sets the starting state for one session: sound and effects on, every collection empty, the
    /// invite record created with a zero expiry and the version agreement at eNone. Fields not
    /// assigned here keep their default values, for example bShowTopHelp false and iChapter 0.
    /// </summary>
    public CGlobalUI()
    {
        this.effectIndex = 0;
        this.IsSoundOn = true;
        this.helpState = CGlobalUI.E_HELP_STATE.help_off;
        this.getItemMessages = new List<CGlobalUI.stGetItemMessage>();
        this.bShowSideHelp = false;
        this.bPetChanged = false;
        this.m_CurGlobal = string.Empty;
        this.IsFXOn = true;
        this.byteValue = 1;
        this.loginMessage = true;
        this.upgradeMessage = true;
        this.newItems = new Dictionary<int, string>();
        this.removeFriends = new Dictionary<string, string>();
        this.sceneScrollPos = new Dictionary<string, Vector3>();
        // Default maintenance text, kept until SetServerCheckNotice replaces it.
        this.serverCheckNotice = "현재 서버 점검중 입니다.\n잠시 후에 이용해 주세요.";
        this.bLoginComment = false;
        this.bIsTermsAcceptedValue = false;
        this.m_bNoPopupClose = false;
        this.IsIntroOn = false;
        this.init_naming = false;
        this.versionAgreement = CommonData.eCheckVersion.eNone;
        this.kakaoFriendTime = 0f;
        this.kakaoFriendTimeReady = true;
        this.need_open_survival = false;
        this.m_LoadingUI = string.Empty;
        this.next_scene_name = string.Empty;
        this.m_bSaveUserInfo = false;
        this.firstUpgrade = true;
        this.pvpInviteMsg = new CGlobalUI.cPVPInviteMsg();
        this.m_strLoadingTexPath = string.Empty;
        this.particleColors = new Dictionary<string, CGlobalUI.cParticleColorActive>();
        this.helpTutorials = new Dictionary<int, int>();
        this.m_iPreview_ItemIndex = 0;
        this.m_iPreview_CostumeIndex = 0;
        this.m_fTimeCheck = 0f;
        this.rewardType = CGlobalUI.E_REWARD_TYPE.NONE;
        this.rewardMessage = false;
        this.lstDropMessage = new List<string>();
    }
    #region NetworkProcess
    /// <summary>
    /// Routes one game-server packet to its handler by sub-type. Each case casts with as, so the
    /// handler receives null when the packet object is of another type; sub-types not listed reach
    /// default and are ignored without logging.
    /// </summary>
    public void NetworkMessageParser(CGamePacket.SUB sub, PKS_PACKET packet)
    {
        switch (sub)
        {
            case CGamePacket.SUB.GS_C_ADMIN_LIFE:
                ProcessGS_C_ADMIN_LIFE(packet as CGamePacket.GS_C_ADMIN_LIFE);
                break;
            case CGamePacket.SUB.GS_C_ADMIN_GOLD:
                ProcessGS_C_ADMIN_GOLD(packet as CGamePacket.GS_C_ADMIN_GOLD);
                break;
            case CGamePacket.SUB.GS_C_ADMIN_CASH:
                ProcessGS_C_ADMIN_CASH(packet as CGamePacket.GS_C_ADMIN_CASH);
                break;
            case CGamePacket.SUB.GS_C_ADMIN_ITEM:
                ProcessGS_C_ADMIN_ITEM(packet as CGamePacket.GS_C_ADMIN_ITEM);
                break;
            case CGamePacket.SUB.GS_C_TUTORIAL_REWARD:
                this.ProcessGS_C_TUTORIAL_REWARD(packet as CGamePacket.GS_C_TUTORIAL_REWARD);
                break;
            case CGamePacket.SUB.GS_C_ADMIN_RESET:
                this.ProcessGS_C_ADMIN_RESET(packet as CGamePacket.GS_C_ADMIN_RESET);
                break;
            case CGamePacket.SUB.GS_C_ADMIN_RESETALL:
                this.ProcessGS_C_ADMIN_RESETALL(packet as CGamePacket.GS_C_ADMIN_RESETALL);
                break;
            case CGamePacket.SUB.GS_C_SERVER_CHECK_INFO:
                this.ProcessGS_C_SERVER_CHECK_INFO(packet as CGamePacket.GS_C_SERVER_CHECK_INFO);
                break;
            case CGamePacket.SUB.GS_C_OVERLAP_USER:
                this.ProcessGS_C_OVERLAP_USER(packet as CGamePacket.GS_C_OVERLAP_USER);
                break;
            case CGamePacket.SUB.GS_C_PVP_REQ_INVITE_FRIEND:
                this.ProcessGS_C_PVP_REQ_INVITE_FRIEND(packet as CGamePacket.GS_C_PVP_REQ_INVITE_FRIEND);
                break;
            case CGamePacket.SUB.GS_C_PVP_RES_INVITE_FRIEND:
                this.ProcessGS_C_PVP_RES_INVITE_FRIEND(packet as CGamePacket.GS_C_PVP_RES_INVITE_FRIEND);
                break;
            case CGamePacket.SUB.GS_C_PVP_USER_LIST:
                this.ProcessGS_C_PVP_USER_LIST(packet as CGamePacket.GS_C_PVP_USER_LIST);
                break;
            case CGamePacket.SUB.GS_C_PVP_CREATE_ROOM:
                this.ProcessGS_C_PVP_CREATE_ROOM(packet as CGamePacket.GS_C_PVP_CREATE_ROOM);
                break;
            case CGamePacket.SUB.GS_C_GET_ITEM_MESSAGE:
                this.ProcessGS_C_GET_ITEM_MESSAGE(packet as CGamePacket.GS_C_GET_ITEM_MESSAGE);
                break;
            case CGamePacket.SUB.GS_C_SHOP_CASH:
                this.ProcessGS_C_SHOP_CASH(packet as CGamePacket.GS_C_SHOP_CASH);
                break;
            case CGamePacket.SUB.GS_C_EVENT_CONTINUE:
                this.ProcessGS_C_EVENT_CONTINUE(packet as CGamePacket.GS_C_EVENT_CONTINUE);
                break;
            case CGamePacket.SUB.GS_C_SHOP_GOLD:
                this.ProcessGS_C_SHOP_GOLD(packet as CGamePacket.GS_C_SHOP_GOLD);
                break;
            case CGamePacket.SUB.GS_C_SHOP_LIFE:
                this.ProcessGS_C_SHOP_LIFE(packet as CGamePacket.GS_C_SHOP_LIFE);
                break;
            case CGamePacket.SUB.GS_C_SHOP_PURCHASE:
                this.ProcessGS_C_SHOP_PURCHASE(packet as CGamePacket.GS_C_SHOP_PURCHASE);
                break;
            case CGamePacket.SUB.GS_C_QUEST_REWARD:
                this.ProcessGS_C_QUEST_REWARD(packet as CGamePacket.GS_C_QUEST_REWARD);
                break;
            case CGamePacket.SUB.GS_C_OPTION_REVIEW:
                this.ProcessGS_C_OPTION_REVIEW(packet as CGamePacket.GS_C_OPTION_REVIEW);
                break;
            case CGamePacket.SUB.GS_C_SHARE_REWARD:
                this.ProcessGS_C_SHARE_REWARD(packet as CGamePacket.GS_C_SHARE_REWARD);
                break;
            case CGamePacket.SUB.GS_C_OPTION_REVIEW_CONFORM:
                ProcessGS_C_OPTION_REVIEW_CONFORM(packet as CGamePacket.GS_C_OPTION_REVIEW_CONFORM);
                break;
            case CGamePacket.SUB.GS_C_SHOP_ITEM:
                ProcessGS_C_SHOP_ITEM(packet as CGamePacket.GS_C_SHOP_ITEM);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Only PVP_C_RES_LOGIN is handled on the PVP channel; any other sub-type is ignored.
    /// </summary>
    public void NetworkMessageParser(CPVPPacket.SUB sub, PKS_PACKET packet)
    {
        CPVPPacket.SUB subType = sub;
        if (subType == CPVPPacket.SUB.PVP_C_RES_LOGIN)
        {
            this.ProcessPVP_C_RES_LOGIN(packet as CPVPPacket.PVP_C_RES_LOGIN);
        }
    }
    #endregion

    #region GetItemMessage
    /// <summary>
    /// Shows each queued item announcement once it is more than 5 seconds old and drops it from the
    /// queue. The index only advances when an entry stays, because RemoveAt shifts later entries
    /// down into position i. For example, entries stamped 10.0 and 14.0 checked at Time.time 15.5:
    /// the first passes (15.0 &lt; 15.5) and is shown and removed, the second now sits at index 0
    /// and waits until Time.time passes 19.0.
    /// </summary>
    public void UpdateGetItemMessage()
    {
        CSystemMessageControl messageControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL) as CSystemMessageControl;
        CItemControl itemControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT) as CItemControl;
        CItemInfo itemInfo = null;
        int i = 0;
        while (i < this.getItemMessages.Count)
        {
            // A strictly greater age than 5 seconds is required; an entry exactly 5 seconds old
            // waits for the next call.
            if (this.getItemMessages[i].time + 5f < Time.time)
            {
                // The item is looked up by the index the server sent in the packet's state field.
                itemInfo = itemControl.GetItemInfo(this.getItemMessages[i].itemIndex);
                // An unknown item index yields no message, but the entry is still removed below,
                // so it is not retried.
                if (itemInfo != null)
                {
                    // Built from the sender name, the item name and idxRarity; the # sequences are
                    // passed to the message control as they are.
                    string message = "#y" + this.getItemMessages[i].userName + "#w님이 " + itemInfo.name + "(#r" + itemInfo.idxRarity + "성급#w) 을(를) 획득했습니다!!";
                    // Shown under E_SYS_MESSAGE.getItem with a duration argument of 5.
                    messageControl.Add(E_SYS_MESSAGE.getItem, 5f, message);
                }
                this.getItemMessages.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
    #endregion

    #region ProcessGS
    /// <summary>
    /// Replaces the local Energy with the value the server sent and redraws the main counters. The
    /// error code is logged before the check, so the log line appears on success too.
    /// </summary>
    private void ProcessGS_C_ADMIN_LIFE(CGamePacket.GS_C_ADMIN_LIFE packet)
    {
        CDefine.DebugLog("GS_C_ADMIN_LIFE error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        // The server value overwrites Energy outright rather than being added to it.
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.life.n;
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        SetMainUI(fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Same flow as the life command, applied to Gold.
    /// </summary>
    private void ProcessGS_C_ADMIN_GOLD(CGamePacket.GS_C_ADMIN_GOLD packet)
    {
        CDefine.DebugLog("GS_C_ADMIN_GOLD error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.gold.n;
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        SetMainUI(fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Same flow as the life command, applied to Cash.
    /// </summary>
    private void ProcessGS_C_ADMIN_CASH(CGamePacket.GS_C_ADMIN_CASH packet)
    {
        CDefine.DebugLog("GS_C_ADMIN_CASH error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.cash.n;
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        SetMainUI(fileControl.m_clsNGUIControlItem);
    }
    // The item the admin command asked for joins the inventory as a new item.
    private void ProcessGS_C_ADMIN_ITEM(CGamePacket.GS_C_ADMIN_ITEM packet)
    {
        CDefine.DebugLog("GS_C_ADMIN_ITEM error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CItem item = new CItem(packet.item);
        CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(item);
        // The key is the current Count, so the item becomes the next marker position; with markers
        // 0 and 1 present it lands at key 2. The file is saved right after the marker is added and
        // before the counters are redrawn.
        CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, item.ID.ToString());
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.SaveFile();
        SetMainUI(fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Takes four player values from the packet, redraws the counters, then adds each rewarded item
    /// to the inventory as a new-item marker. Unlike the admin handlers, it logs only the packet
    /// name, not the error code.
    /// </summary>
    private void ProcessGS_C_TUTORIAL_REWARD(CGamePacket.GS_C_TUTORIAL_REWARD packet)
    {
        CDefine.DebugLog("GS_C_TUTORIAL_REWARD");
        if (packet.sError != 0)
        {
            return;
        }
        // Four counters are assigned here from the packet fields exactly as written; SetMainUI
        // below then redraws them.
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.tutorialReward.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.level.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.gold.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.HONOR = packet.curXp.n;
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        SetMainUI(fileControl.m_clsNGUIControlItem);

        // A missing item list, a missing array or an empty array all skip the loop; the counter
        // update above has already happened.
        if (packet.items != null && packet.items.array != null && packet.items.array.Length > 0)
        {
            foreach (var packItem in packet.items.array)
            {
                CItem item = new CItem(packItem);
                if (item != null)
                {
                    CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(item);

                    // Each item gets the next marker key, and the file is saved after every item
                    // rather than once after the loop.
                    CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, item.ID.ToString());
                    fileControl.SaveFile();
                }
            }
        }
    }
    /// <summary>
    /// Calls AdminReset on the local player data and shows an OK popup whose button runs
    /// ReStartGame with no button data.
    /// </summary>
    private void ProcessGS_C_ADMIN_RESET(CGamePacket.GS_C_ADMIN_RESET packet)
    {
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.AdminReset();
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        NGUIPopupSetOk("게임을 재시작 합니다.", null, "ReStartGame", fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Runs the same two steps as ProcessGS_C_ADMIN_RESET.
    /// </summary>
    private void ProcessGS_C_ADMIN_RESETALL(CGamePacket.GS_C_ADMIN_RESETALL packet)
    {
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.AdminReset();
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        NGUIPopupSetOk("게임을 재시작 합니다.", null, "ReStartGame", fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Passes the maintenance time from the packet to the system message control and, when a
    /// message text is present, stores it as the notice returned by GetServerCheckNotice.
    /// </summary>
    private void ProcessGS_C_SERVER_CHECK_INFO(CGamePacket.GS_C_SERVER_CHECK_INFO packet)
    {
        if (packet.sError != 0)
        {
            return;
        }
        CSystemMessageControl messageControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL)
            as CSystemMessageControl;
        // The first argument is true for any nonzero onlyAdmin value, and the raw value goes along
        // as the second argument; 0 gives (false, 0).
        messageControl.SetServerCheckTime(packet.onlyAdmin.n != 0, packet.onlyAdmin.n);
        // A null or empty message keeps the previous notice, which may still be the constructor's
        // default.
        if (!string.IsNullOrEmpty(packet.strCheckMessage.str))
        {
            this.SetServerCheckNotice(packet.strCheckMessage.str);
        }
    }
    /// <summary>
    /// Ends the session when the server reports the same account logged in elsewhere. The game
    /// connection is closed first, then the version agreement is set to eOverlap so
    /// GetVersionAgreement reports the cause, and only then the popup is shown.
    /// </summary>
    private void ProcessGS_C_OVERLAP_USER(CGamePacket.GS_C_OVERLAP_USER packet)
    {
        if (packet.sError != 0)
        {
            return;
        }
        CGameClient cGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        cGameClient.Disconnect();
        this.SetVersionAgreement(CommonData.eCheckVersion.eOverlap);
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        NGUIPopupSetOverlap(fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Records an incoming game invite and shows it. Nothing happens when an invite popup or a PvE
    /// join popup is already open, so the record in pvpInviteMsg is not replaced while the player
    /// is looking at an earlier one.
    /// </summary>
    private void ProcessGS_C_PVP_REQ_INVITE_FRIEND(CGamePacket.GS_C_PVP_REQ_INVITE_FRIEND packet)
    {
        if (packet.sError != 0)
        {
            return;
        }
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (!fileControl.m_clsNGUIControlItem.GetUI("popup_invite_call(Clone)") && !fileControl.m_clsNGUIControlItem.GetUI("popup_PvE_join(Clone)"))
        {
            // The packet fields are copied into the shared record in the mapping written here;
            // popup_invite_call and the system message read senderName from it.
            this.pvpInviteMsg.senderId = packet.send.n;
            this.pvpInviteMsg.senderServer = packet.index.n;
            this.pvpInviteMsg.senderName = packet.msg.str;
            this.pvpInviteMsg.senderText = packet.nick.str;
            this.pvpInviteMsg.roomNo = packet.enemyMsgIndex.n;
            // The invite is valid for 13 seconds from arrival; arriving at Time.time 100 it
            // expires at 113.
            this.pvpInviteMsg.expireTime = Time.time + 13f;
            CSystemMessageControl messageControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL)
                as CSystemMessageControl;
            // Posts a 5-second system message under E_SYS_MESSAGE.dropitem even when
            // popup_invite_call below decides not to open the popup on the current screen.
            messageControl.Add(E_SYS_MESSAGE.dropitem, 5f, "#y" + this.pvpInviteMsg.senderName.Trim() + "#w님에게 게임 초대 메세지가 왔습니다.");
            // popup_invite_call applies its own screen checks and the expiry test before building
            // anything.
            this.popup_invite_call();
        }
    }
    /// <summary>
    /// Handles the reply to an invite this client sent. The waiting popup is closed before the
    /// error check, so it also goes away when the server reports an error.
    /// </summary>
    private void ProcessGS_C_PVP_RES_INVITE_FRIEND(CGamePacket.GS_C_PVP_RES_INVITE_FRIEND packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();

        CDefine.DebugLog("GS_C_PVP_RES_INVITE_FRIEND error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }

        string text;
        // matchUidx selects the outcome: 0 shows nothing, 1 to 3 each open an OK popup with its
        // own message, button data 0 and the RemovePopupUI handler, and any other value shows
        // nothing.
        switch (packet.matchUidx.n)
        {
            case 0:
                break;
            case 1:
                text = "상대방이 게임 중이 아닙니다.";
                NGUIPopupSetOk(text, 0, "RemovePopupUI", fileControl.m_clsNGUIControlItem);
                break;
            case 2:
                text = "상대방이 이미 게임 중 입니다.";
                NGUIPopupSetOk(text, 0, "RemovePopupUI", fileControl.m_clsNGUIControlItem);
                break;
            case 3:
                text = "상대방이 신청을 취소 하였습니다.";
                NGUIPopupSetOk(text, 0, "RemovePopupUI", fileControl.m_clsNGUIControlItem);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Stores the player's own Country from the packet, then builds one CUser per listed opponent
    /// and registers it with the user control. For each entry, profile values are copied first,
    /// then items are added and ability values collected into ConsumeItemIds, and ResetStatsPoint
    /// runs only after both lists are filled.
    /// </summary>
    private void ProcessGS_C_PVP_USER_LIST(CGamePacket.GS_C_PVP_USER_LIST packet)
    {
        CDefine.DebugLog("GS_C_PVP_USER_LIST error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.Country = packet.code.n;
        // A null or empty list adds no users; the Country update above still applies.
        if (packet.pvpUserList.array != null && 0 < packet.pvpUserList.array.Length)
        {
            foreach (var pvpUser in packet.pvpUserList.array)
            {
                CUser user = new CUser();
                user.Name = pvpUser.name.str;
                user.AccountID = pvpUser.uidx.n;
                user.User_Info.Pattern = pvpUser.pattern.str;
                user.User_Info.Exp = pvpUser.curxp.n;
                user.User_Info.AvatarId = pvpUser.avatarIdx.n;
                user.User_Info.PvpPoint = pvpUser.winpp.n;
                user.User_Info.WinCount = pvpUser.win.n;
                user.User_Info.Rank = pvpUser.dan.n;
                user.User_Info.GroupIndex = pvpUser.grupidx.n;
                user.User_Info.GroupCount = pvpUser.groupcount.n;
                user.User_Info.Comment = pvpUser.winMent.str;
                user.User_Info.Country = pvpUser.country.n;
                user.User_Info.m_iCurrentLevel = pvpUser.level.n;
                user.User_Info.IsFriend = pvpUser.isfriend.n;
                user.User_Info.Hp = pvpUser.hp.n;

                // Each element becomes a new CItem in that user's inventory; a null or empty array
                // adds none.
                if (pvpUser.item.array != null && 0 < pvpUser.item.array.Length)
                {
                    for (int j = 0; j < pvpUser.item.array.Length; j++)
                    {
                        user.User_Info.AddItem(new CItem(pvpUser.item.array[j]));
                    }
                }

                // Ability values are stored as ids in ConsumeItemIds, in packet order.
                if (pvpUser.ability.array != null && 0 < pvpUser.ability.array.Length)
                {
                    for (int j = 0; j < pvpUser.ability.array.Length; j++)
                    {
                        user.User_Info.ConsumeItemIds.Add(pvpUser.ability.array[j].n);
                    }
                }

                // Runs after items and ids are in place and before the user is handed to the user
                // control.
                user.User_Info.ResetStatsPoint();
                CUserControl cUserControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
                // The user control is fetched again for every entry; each call adds one user.
                cUserControl.AddUser(user);
            }
        }
    }
    /// <summary>
    /// Prepares the player for a match after the server created a room. Shared values are written
    /// first: auth key, counters, play_key, play_time, the current clock as play_server_tick and
    /// the consumable ids. A friend game is then set up locally with a bot opponent and the loading
    /// scene; otherwise the client reconnects to the PVP server at the address in the packet.
    /// </summary>
    private void ProcessGS_C_PVP_CREATE_ROOM(CGamePacket.GS_C_PVP_CREATE_ROOM packet)
    {
        CDefine.DebugLog("GS_C_PVP_CREATE_ROOM error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.m_lPvpAuthKey = packet.uidx.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.island.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.batteryComp.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.batteryType.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Point = packet.rivalComp.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.play_key = packet.name.str;
        CSingleton<CClient>.Instance.GameUser.User_Info.play_time = packet.code.n;
        // SetMainLifeTime measures elapsed seconds from this tick, so the recharge countdown
        // restarts from the time this packet is handled.
        CSingleton<CClient>.Instance.GameUser.User_Info.play_server_tick = CSingleton<CClock>.Instance.ProcessTime();
        // Cleared first so ids from an earlier room do not remain next to the new ones.
        CSingleton<CClient>.Instance.GameUser.User_Info.ConsumeItemIds.Clear();
        if (packet.items.array != null && packet.items.array.Length > 0)
        {
            for (int i = 0; i < packet.items.array.Length; i++)
            {
                CSingleton<CClient>.Instance.GameUser.User_Info.ConsumeItemIds.Add(packet.items.array[i].n);
            }
        }

        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        SetMainUI(fileControl.m_clsNGUIControlItem);
        // isFriend is a boolean packet field; true takes the local bot path, false the PVP server
        // path.
        if (packet.isFriend.b)
        {
            CMapControl cMapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL) as CMapControl;
            // The map is looked up by the stage already stored in GameMode, not by a value from
            // the packet.
            stMapInfo mapInfo = cMapControl.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
            // An i_MapIdx of 0 means no map matched. The handler stops after the player values and main
            // UI were already updated.
            if (mapInfo.i_MapIdx == 0)
            {
                return;
            }
            CDefine.gLevelName = mapInfo.sz_MapScene;
            CSingleton<CClient>.Instance.GameMode.m_nStageID = mapInfo.i_MapIdx;
            // Called with 0 and true, while the PVP login handler passes the map's i_PVPMaxUser
            // and false.
            CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, 0, true);
            CSingleton<CClient>.Instance.GameUser.AutoAttackOn = false;
            CSingleton<CClient>.Instance.GameUser.AutoMoveOn = false;
            CGameMode gameMode = CSingleton<CClient>.Instance.GameMode;
            int turnType;
            // When m_bFixedTurn is false, the turn type is picked at random: Next(2) < 1 is a 50% chance of
            // 0, otherwise 4.
            if (CSingleton<CClient>.Instance.GameMode.m_bFixedTurn || CDefine.RANDOM.Next(2) < 1)
            {
                turnType = 0;
            }
            else
            {
                turnType = 4;
            }
            gameMode.m_eCurrTurn = (CGameMode.e_TurnType)turnType;
            CSingleton<CClient>.Instance.GameMode.m_nTurnCount = 0;

            CUnitControl unitControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
            CUserControl userControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL) as CUserControl;
            // The bot opponent is built from the player's own User_Info plus the packet's invite
            // string, and added to the user control before the scene load starts.
            userControl.AddUser(unitControl.CreateBotUser(CSingleton<CClient>.Instance.GameUser.User_Info, packet.invite.str));

            // The loading scene is started as a coroutine on the current UI object with a delay of
            // 0.
            fileControl.m_clsNGUIControlItem.StartCoroutine(fileControl.m_clsNGUIControlItem.LoadScene(CDefine.SCENE_NAME_LOADING, 0f));
        }
        else
        {
            CPVPClient pVPClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP) as CPVPClient;
            // The old PVP connection is closed before the address is replaced; ConnectPVPServer
            // runs only after strName, strIP and iPort are all set from the packet.
            pVPClient.Disconnect();
            pVPClient.pConnectInfo.strName = packet.img.str;
            pVPClient.pConnectInfo.strIP = packet.pattern.str;
            pVPClient.pConnectInfo.iPort = packet.country.n;
            CDefine.DebugLog(pVPClient.pConnectInfo.strName);
            CDefine.DebugLog(pVPClient.pConnectInfo.strIP);
            CDefine.DebugLog(pVPClient.pConnectInfo.iPort.ToString());
            CSingleton<CNetClient>.Instance.ConnectPVPServer();
        }
    }
    /// <summary>
    /// Queues an item announcement stamped with the current Time.time; UpdateGetItemMessage shows
    /// it about 5 seconds later.
    /// </summary>
    private void ProcessGS_C_GET_ITEM_MESSAGE(CGamePacket.GS_C_GET_ITEM_MESSAGE packet)
    {
        CDefine.DebugLog("GS_C_GET_ITEM_MESSAGE error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        // packet.ment becomes the user name and packet.state the item index looked up later.
        this.getItemMessages.Add(new CGlobalUI.stGetItemMessage(packet.ment.str, packet.state.n, Time.time));
    }
    /// <summary>
    /// Starts a PVP match once the PVP server accepts the login: the map comes from packet.result,
    /// the map type is set with that map's i_PVPMaxUser, auto attack and auto move are turned off,
    /// and the loading scene is loaded.
    /// </summary>
    private void ProcessPVP_C_RES_LOGIN(CPVPPacket.PVP_C_RES_LOGIN packet)
    {
        CDefine.DebugLog("PVP_C_RES_LOGIN error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        if (packet.sError != 0)
        {
            return;
        }
        CMapControl cMapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL) as CMapControl;
        stMapInfo mapInfo = cMapControl.GetMapInfo(packet.result.n);
        // Same rule as room creation: an i_MapIdx of 0 means no map, and no scene is loaded.
        if (mapInfo.i_MapIdx == 0)
        {
            return;
        }
        CDefine.gLevelName = mapInfo.sz_MapScene;
        CSingleton<CClient>.Instance.GameMode.m_nStageID = mapInfo.i_MapIdx;
        CSingleton<CClient>.Instance.GameMode.SetMapType(mapInfo.en_MapType, mapInfo.i_PVPMaxUser, false);
        CSingleton<CClient>.Instance.GameUser.AutoAttackOn = false;
        CSingleton<CClient>.Instance.GameUser.AutoMoveOn = false;
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.StartCoroutine(fileControl.m_clsNGUIControlItem.LoadScene(CDefine.SCENE_NAME_LOADING, 0f));
    }
    /// <summary>
    /// Completes a cash purchase. All popups are closed before the result is read. A database
    /// connection failure or a cash timeout keeps the receipt and offers a retry; every other
    /// outcome deletes the receipt file for goodId, and only an sError of 0 goes on to apply the
    /// purchase.
    /// </summary>
    private void ProcessGS_C_SHOP_CASH(CGamePacket.GS_C_SHOP_CASH packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();
        fileControl.m_clsNGUIControlItem.RemovePopupUI();

        CDefine.DebugLog("GS_C_SHOP_CASH error:----------------------------------------" + (CommonNet.ErrorNum)packet.sError);
        switch ((CommonNet.ErrorNum)packet.sError)
        {
            case CommonNet.ErrorNum.FAIL_DB_CONNECTION_GAME:
            case CommonNet.ErrorNum.FAIL_SHOP_CASH_TIMEOUT:
                {
                    string timeoutText = CLocalization.Get("script_shop_cash_timeout");
                    // goodId becomes the data of both the OK and the No button, since
                    // NGUIPopupSetOkNo puts the same object on both; OK runs TryAgainReceiptData
                    // and No runs RemovePopupUI.
                    NGUIPopupSetOkNo(timeoutText, packet.goodId.str, "TryAgainReceiptData", "RemovePopupUI", fileControl.m_clsNGUIControlItem);
                }
                return;

            default:
                // The receipt file is deleted before the success test, so it is removed both on
                // success and for the remaining error codes.
                ReceiptFile.Delete(packet.goodId.str);
                if (packet.sError != 0)
                {
                    // For those other error codes the player sees the script_shop_cash_completed
                    // text and OK runs CheckReceiptFile.
                    string text = CLocalization.Get("script_shop_cash_completed");
                    NGUIPopupSetOk(text, null, "CheckReceiptFile", fileControl.m_clsNGUIControlItem);
                    return;
                }
                ///////////결제성공////////////
                CShopControl coslotControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
                // The shop entry is looked up by the package index from the packet.
                stShopPrice sSP1 = coslotControl.GetShopCash(packet.pkgIdx.n);
                // An m_iIndex of 0 means no shop entry for this index. The handler stops before any values
                // or UI change.
                if (sSP1.m_iIndex == 0)
                {
                    return;
                }

                ///////////////Quest
                CQuestControl cQuestControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL) as CQuestControl;
                // The quest progress value is the sum of the two amount fields m_iCount and m_iBonus.
                cQuestControl.CheckQuestMessage(E_QUEST_TYPE.buy_cash, 0, 0, sSP1.m_iCount + sSP1.m_iBonus);

                // HONOR and Cash take the server values after the quest check.
                CSingleton<CClient>.Instance.GameUser.User_Info.HONOR = packet.errCode.n;
                CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.wallet.n;
                SetMainUI(fileControl.m_clsNGUIControlItem);

                CEventControl cEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;

                // %1 in the localized format is replaced by the localized entry name.
                string str = CLocalization.Get("script_format_buy_item_success");
                str = str.Replace("%1", CLocalization.Get(sSP1.m_strName));

                // By default OK leads to CheckReceiptFile. When a cash_buy event applies and its
                // item is not yet done (isEnd false), OK instead opens PopupEventContinue with that
                // event item.
                string targetMethod = "CheckReceiptFile";
                object param = null;
                if (cEventControl.CheckEventEnable(E_EVENT_TYPE.cash_buy))
                {
                    // The event item is looked up by package index with two zero arguments.
                    CEventProcess event_item = cEventControl.GetEventItem(packet.pkgIdx.n, 0, 0);
                    if (!event_item.isEnd)
                    {
                        targetMethod = "PopupEventContinue";
                        param = event_item;
                    }
                }
                NGUIPopupSetOk(str, param, targetMethod, fileControl.m_clsNGUIControlItem);

                // The effect is placed on the OK popup from the line above; its name
                // popup_set_ok(Clone)9999 is the same string NGUIPopupSetOk builds, so if an OK
                // popup was already open the effect lands on that one.
                AddSelectCardEffect(fileControl.m_clsNGUIControlItem, fileControl.m_clsNGUIControlItem.GetUI("popup_set_ok(Clone)9999").gameObject);
                break;
        }
    }
    /// <summary>
    /// Reports that an event reward was processed. The waiting popup is closed before the error
    /// check. The event item is looked up before any clear, and its name, when found, goes into the
    /// message; when isMail is set the event item for that play count is cleared.
    /// </summary>
    private void ProcessGS_C_EVENT_CONTINUE(CGamePacket.GS_C_EVENT_CONTINUE packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();

        if (packet.sError != 0)
        {
            return;
        }

        CEventControl cEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
        CEventProcess cEvent_item = cEventControl.FindEventItem(packet.playCount.n, packet.nextTime.n);

        string str = null;

        if (packet.isMail.b)
        {
            cEventControl.ClearEventItem(packet.playCount.n);
        }

        if (cEvent_item != null)
        {
            // The event name is wrapped in brackets; with or without it, OK runs CheckReceiptFile.
            str = "[" + cEvent_item.name + "] 이벤트 처리가 완료 되었습니다.\r\n편지함을 확인하여 주십시오.";
        }
        else
        {
            str = "이벤트 처리가 완료 되었습니다.\r\n편지함을 확인하여 주십시오.";
        }

        NGUIPopupSetOk(str, null, "CheckReceiptFile", fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Applies a gold purchase. All popups are closed first; a nonzero error or an unknown shop
    /// index (m_iIndex 0) stops here. Otherwise Cash, Gold and HONOR take the server values and the
    /// counters are redrawn. When a gold_buy event is active and its item is not finished, an
    /// event-continue request is sent with a waiting popup; the success OK popup follows in every
    /// case that gets past the checks.
    /// </summary>
    private void ProcessGS_C_SHOP_GOLD(CGamePacket.GS_C_SHOP_GOLD packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();
        fileControl.m_clsNGUIControlItem.RemovePopupUI();

        if (packet.sError != 0)
        {
            return;
        }

        CShopControl cControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice sSP = cControl.GetShopGold(packet.gold.n);
        if (sSP.m_iIndex == 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.cash.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.pkgIdx.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.HONOR = packet.errCode.n;
        CSingleton<CGlobalUI>.Instance.SetMainUI(fileControl.m_clsNGUIControlItem);

        CEventControl cEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
        if (cEventControl.CheckEventEnable(E_EVENT_TYPE.gold_buy))
        {
            // The event item is looked up by the same value used for the shop lookup.
            CEventProcess cEvent_item = cEventControl.GetEventItem(packet.gold.n, 0, 0);
            if (!cEvent_item.isEnd)
            {
                CGameClient cGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
                // ProcessGS_C_EVENT_CONTINUE closes the waiting popup when a GS_C_EVENT_CONTINUE
                // packet arrives.
                cGameClient.SendC_GS_EVENT_CONTINUE(cEvent_item);

                // The key goes into the third argument of EditUILabelText, the slot
                // NGUIPopupSetReview uses for localization keys, unlike the literal text
                // NGUIPopupSetOk passes in the second slot.
                string str = "script_const_waitting_for_reply";
                // The waiting popup is named popup_set_empty(Clone)9999 and the OK popup below
                // popup_set_ok(Clone)9999, so both can be open at once.
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(str, fileControl.m_clsNGUIControlItem);
                int value = 10;
                // Starts the named coroutine on the current UI with 10 as its argument.
                fileControl.m_clsNGUIControlItem.StartCoroutine("WaitForCloseEmpty", value);
            }
        }

        string str2 = CLocalization.Get("script_format_buy_item_success");
        str2 = str2.Replace("%1", CLocalization.Get(sSP.m_strName));
        NGUIPopupSetOk(str2, null, "RemovePopupUI", fileControl.m_clsNGUIControlItem);

        AddSelectCardEffect(fileControl.m_clsNGUIControlItem, fileControl.m_clsNGUIControlItem.GetUI("popup_set_ok(Clone)9999").gameObject);
    }
    /// <summary>
    /// Same flow as the gold purchase, keyed by packet.battery and checking the life_buy event;
    /// Energy also takes the server value.
    /// </summary>
    private void ProcessGS_C_SHOP_LIFE(CGamePacket.GS_C_SHOP_LIFE packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();
        fileControl.m_clsNGUIControlItem.RemovePopupUI();

        if (packet.sError != 0)
        {
            return;
        }

        CShopControl cControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice slotLife = cControl.GetShopLife(packet.battery.n);
        if (slotLife.m_iIndex == 0)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.cash.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.pkgIdx.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.buildTime.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.HONOR = packet.errCode.n;
        CSingleton<CGlobalUI>.Instance.SetMainUI(fileControl.m_clsNGUIControlItem);

        CEventControl cEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
        if (cEventControl.CheckEventEnable(E_EVENT_TYPE.life_buy))
        {
            CEventProcess cEvent_item = cEventControl.GetEventItem(packet.battery.n, 0, 0);
            if (!cEvent_item.isEnd)
            {
                CGameClient cGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
                cGameClient.SendC_GS_EVENT_CONTINUE(cEvent_item);

                string str = "script_const_waitting_for_reply";
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(str, fileControl.m_clsNGUIControlItem);
                int value = 10;
                fileControl.m_clsNGUIControlItem.StartCoroutine("WaitForCloseEmpty", value);
            }
        }

        string str2 = CLocalization.Get("script_format_buy_item_success");
        str2 = str2.Replace("%1", CLocalization.Get(slotLife.m_strName));
        NGUIPopupSetOk(str2, null, "RemovePopupUI", fileControl.m_clsNGUIControlItem);

        AddSelectCardEffect(fileControl.m_clsNGUIControlItem, fileControl.m_clsNGUIControlItem.GetUI("popup_set_ok(Clone)9999").gameObject);
    }
    /// <summary>
    /// Starts a store purchase. The previous waiting popup is closed, a new one opened and
    /// DelayEH_btn_popup_empty started with 20, all before the error check, so the waiting popup is
    /// scheduled to close on every path. With a valid shop entry, the product id is joined from the
    /// mail list and BillingManager.Purchase is started with PurchaseCallback as its completion.
    /// </summary>
    private void ProcessGS_C_SHOP_PURCHASE(CGamePacket.GS_C_SHOP_PURCHASE packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();
        string str = "script_const_waitting_for_reply";
        NGUIPopupSetEmpty(str, fileControl.m_clsNGUIControlItem);
        int value = 20;
        fileControl.m_clsNGUIControlItem.StartCoroutine("DelayEH_btn_popup_empty", value);

        if (packet.sError != 0)
        {
            return;
        }

        CShopControl cControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice slotCash = cControl.GetShopCash(packet.errCode.n);
        if (slotCash.m_iIndex == 0)
        {
            return;
        }

        CGameClient cGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;

        string productId = string.Empty;
        // The strings are joined in order with no separator; ["ab", "cd"] gives "abcd", and a null
        // or empty list leaves the empty string.
        if (packet.mailList.array != null && packet.mailList.array.Length > 0)
        {
            for (int i = 0; i < packet.mailList.array.Length; i++)
            {
                productId += packet.mailList.array[i].str;
            }
        }

        // Arguments are the entry index from errCode, the joined product id and the packet guid as
        // text.
        BillingManager.Instance.Purchase(packet.errCode.n, productId, packet.guid.guid.ToString(), new Action<string>(this.PurchaseCallback));
    }
    /// <summary>
    /// Closes open popups and opens the review request popup; the packet's error code is not
    /// consulted.
    /// </summary>
    private void ProcessGS_C_OPTION_REVIEW(CGamePacket.GS_C_OPTION_REVIEW packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.RemovePopupUI();
        NGUIPopupSetReview(fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Applies the review reward: Cash takes the server value and an OK popup announces it, with OK
    /// running onProcessGS_C_SHARE_REWARD on the current UI.
    /// </summary>
    private void ProcessGS_C_OPTION_REVIEW_CONFORM(CGamePacket.GS_C_OPTION_REVIEW_CONFORM packet)
    {
        CDefine.DebugLog("GS_C_OPTION_REVIEW_CONFORM");
        if (packet.sError != 0)
        {
            return;
        }
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.isReview.n;
        SetMainUI(fileControl.m_clsNGUIControlItem);

        // The amount in the text is this constant, so the %1 placeholder becomes the localized
        // currency name followed by " +10" whatever the packet held.
        int sum = 10;
        string text = string.Empty;
        text = CLocalization.Get("script_const_get_reward_item");
        text = text.Replace("%1", CLocalization.Get("script_const_odin") + " +" + sum.ToString());
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(text, null, "onProcessGS_C_SHARE_REWARD", fileControl.m_clsNGUIControlItem);
    }
    /// <summary>
    /// Applies a quest reward without reading sError: the quest is marked clear with five packet
    /// values, Cash, Gold and Energy take the server values, the counters are redrawn and the
    /// reward popup is shown for the quest index.
    /// </summary>
    private void ProcessGS_C_QUEST_REWARD(CGamePacket.GS_C_QUEST_REWARD packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();

        CQuestControl cQuestControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL) as CQuestControl;
        cQuestControl.SetQuestClear(packet.index.n, packet.xp.n, packet.success.n, packet.is_mail.b, packet.level.n);

        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.ex.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.curXp.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Energy = packet.maxXp.n;
        SetMainUI(fileControl.m_clsNGUIControlItem);

        int index = packet.index.n;
        CQuestPopup.Instance.ShowQuestRewardPopup(index);
    }
    /// <summary>
    /// Handles a share reward. The waiting popup and both share popups are closed before the error
    /// check, so they go away on every path.
    /// </summary>
    private void ProcessGS_C_SHARE_REWARD(CGamePacket.GS_C_SHARE_REWARD packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();
        fileControl.m_clsNGUIControlItem.RemovePopupUI("popup_share_result(Clone)");
        fileControl.m_clsNGUIControlItem.RemovePopupUI("popup_share_reward(Clone)");

        if (packet.sError != 0)
        {
            return;
        }

        // The reward kind comes from the Soomla manager's stored share type, not from the packet.
        // Only the tutorial-clear type sets IsTutorialShared.
        CUnitControl.E_SHARE_REWARD_TYPE type = (CUnitControl.E_SHARE_REWARD_TYPE)CSoomlaManager.Instance.m_iShareFacebookType;
        switch (type)
        {
            case CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_TUTORIALCLEAR:
                CSingleton<CClient>.Instance.GameUser.User_Info.IsTutorialShared = true;
                break;
        }

        // Keeps the old Cash value so the gain can be shown. Only a positive difference produces
        // the reward popup; otherwise the share flow continues directly.
        int sum = CSingleton<CClient>.Instance.GameUser.User_Info.Cash;
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.state.n;
        SetMainUI(fileControl.m_clsNGUIControlItem);

        // Cash 120 before and 150 in the packet gives 30, shown as " +30" after the localized
        // currency name; 150 before and 150 after gives 0 and skips the popup.
        int result = packet.state.n - sum;
        if (result > 0)
        {
            string text = string.Empty;
            text = CLocalization.Get("script_const_get_reward_item");
            text = text.Replace("%1", CLocalization.Get("script_const_odin") + " +" + result.ToString());
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(text, null, "onProcessGS_C_SHARE_REWARD", fileControl.m_clsNGUIControlItem);
        }
        else
        {
            fileControl.m_clsNGUIControlItem.onProcessGS_C_SHARE_REWARD();
        }
    }
    /// <summary>
    /// Applies a bought equipment item: it joins the inventory, shop and currency values take the
    /// server values, the buy panel is closed and an OK popup shown, and the item is stored as a
    /// new-item marker and saved. On the inventory screen the list is refreshed and, when the item
    /// is not equipped, an equip request is sent with a waiting popup.
    /// </summary>
    private void ProcessGS_C_SHOP_ITEM(CGamePacket.GS_C_SHOP_ITEM packet)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        fileControl.m_clsNGUIControlItem.EH_btn_popup_empty();

        if (packet.sError != 0)
        {
            return;
        }

        CItem cItem = new CItem(packet.item);
        if (cItem == null)
        {
            return;
        }
        CSingleton<CClient>.Instance.GameUser.User_Info.AddItem(cItem);
        // Cash, Gold and HONOR are assigned from the packet fields exactly as written; the shop
        // flags and time follow.
        CSingleton<CClient>.Instance.GameUser.User_Info.Cash = packet.gold.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.Gold = packet.itemIdx.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.HONOR = packet.price.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.ShopKeep = packet.isKeep.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.ShopPlus = packet.isPlus.n;
        CSingleton<CClient>.Instance.GameUser.User_Info.IsPurchased = packet.isPurchase.b;
        CSingleton<CClient>.Instance.GameUser.User_Info.IsNewShopItem = packet.isNew.b;
        CSingleton<CClient>.Instance.GameUser.User_Info.ShopItemTime = packet.time.time;

        CSingleton<CGlobalUI>.Instance.SetMainUI(fileControl.m_clsNGUIControlItem);

        string text = CLocalization.Get("script_format_buy_item_success");
        text = text.Replace("%1", CLocalization.Get(cItem.Info.name));
        // The buy panel is removed by name before the OK popup opens.
        fileControl.m_clsNGUIControlItem.RemovePopupUI("popup_buy_equip_item_Panel(Clone)");
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(text, null, "RemovePopupUI", fileControl.m_clsNGUIControlItem);

        ///////New Item Control//////
        CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, cItem.ID.ToString());
        // Saved right after the marker is added, the same order the admin item handler uses.
        fileControl.SaveFile();

        // The screen is chosen by this string comparison; when it matches, m_clsNGUIControlItem is
        // used as a CInvenPartUI for the scroll refresh and the new-item check.
        if (fileControl.m_clsNGUIControlItem.m_strCurUI == CDefine.SCENE_NAME_INVENITEM)
        {
            // InitScroll runs as a coroutine with the arguments 0 and false.
            fileControl.m_clsNGUIControlItem.StartCoroutine((fileControl.m_clsNGUIControlItem as CInvenPartUI).InitScroll(0f, false));
            (fileControl.m_clsNGUIControlItem as CInvenPartUI).ExistNewItem();

            ///////장착상태가 아니면 장착처리...//////
            long cItem_id = cItem.ID;
            // Equips the bought item only when it is not already equipped; the request passes the
            // item id and 1, and a waiting popup with 10 passed to WaitForCloseEmpty covers the
            // reply.
            if (!CSingleton<CClient>.Instance.GameUser.User_Info.IsEquipItem(cItem_id))
            {
                CGameClient cGameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
                cGameClient.SendC_GS_EQUIP_ITEM(cItem_id, 1);

                string str = "script_const_waitting_for_reply";
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(str, fileControl.m_clsNGUIControlItem);
                int value = 10;
                fileControl.m_clsNGUIControlItem.StartCoroutine("WaitForCloseEmpty", value);
            }
        }
    }
    #endregion
    /// <summary>
    /// Completion for BillingManager.Purchase; the status code is handed on unchanged to
    /// CShopPopupManager.
    /// </summary>
    private void PurchaseCallback(string statusCode)
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)
                    as CFileControl;
        CShopPopupManager.Instance.PurchaseCallback(statusCode);
    }

    #region System
    /// <summary>
    /// Opens the invite popup for the invite in pvpInviteMsg when the current screen allows it. It
    /// returns without a popup when there is no current UI, or the current screen is the patch,
    /// loading, title, current level or in-game scene. The popup is built only while the invite is
    /// unexpired and neither an invite nor a PvE join popup is open.
    /// </summary>
    public void popup_invite_call()
    {
        CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (fileControl.m_clsNGUIControlItem == null)
        {
            return;
        }

        CUI cUI = fileControl.m_clsNGUIControlItem as CUI;
        if (cUI.m_strCurUI == CDefine.SCENE_NAME_PATCH)
        {
            return;
        }
        if (cUI.m_strCurUI == CDefine.SCENE_NAME_LOADING)
        {
            return;
        }
        if (cUI.m_strCurUI == CDefine.SCENE_NAME_TITLE)
        {
            return;
        }
        // gLevelName is the scene set by the map handlers above, so a loaded battle map also
        // blocks the popup.
        if (cUI.m_strCurUI == CDefine.gLevelName)
        {
            return;
        }
        if (cUI.m_strCurUI == CDefine.SCENE_NAME_INGAME)
        {
            return;
        }
        // An expireTime of 0 means no invite has arrived yet; a Time.time at or past the expiry
        // means it lapsed.
        if (this.pvpInviteMsg.expireTime != 0f && Time.time < this.pvpInviteMsg.expireTime && !cUI.GetUI("popup_invite_call(Clone)")
            && !cUI.GetUI("popup_PvE_join(Clone)")
            )
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_invite_call")) as GameObject;
            cUI.AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
            // The trimmed sender name is placed in front of fixed text.
            cUI.EditUILabelText("txt_invite_call_name", this.pvpInviteMsg.senderName.Trim() + " 님의\n함께하기 초대", null);
            // The OK button sends its click to EH_btn_InvitCallExpand on the current CUI.
            cUI.EditButtonLinkScript("Btt_invite_call_ok", cUI, UIButtonMessage.Trigger.OnClick);
            cUI.EditButtonLinkFunction("Btt_invite_call_ok", "EH_btn_InvitCallExpand", UIButtonMessage.Trigger.OnClick);
            // The popup removes itself when the invite expires: received at 100 and opened at 104,
            // it is removed after 9 seconds.
            cUI.StartCoroutine(cUI.DelayRemoveDynamicUI(this.pvpInviteMsg.expireTime - Time.time, "popup_invite_call(Clone)"));
        }
    }
    #endregion

    #region PopupProcess

    /// <summary>
    /// Opens the review request popup once; when it already exists nothing is built. The text
    /// labels take localization keys in the third argument, and the later, no and ok buttons call
    /// EH_btn_review_later, EH_btn_review_no and EH_btn_review_ok on the given CUI. Unlike the
    /// other builders, its name carries no POPUP_KEY suffix.
    /// </summary>
    public void NGUIPopupSetReview(CUI fileControl)
    {
        string UI = "popup_set_review(Clone)";
        if (fileControl.GetUI(UI) == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_review")) as GameObject;
            fileControl.AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
            fileControl.EditUILabelText("txt_popup_set_ok_no_contents", null, "script_review_please");
            fileControl.EditButtonLinkScript("Btt_popup_set_review_later", fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_review_later", "EH_btn_review_later", UIButtonMessage.Trigger.OnClick);
            fileControl.EditUILabelText("txt_later_popup_x", null, "script_review_later");
            fileControl.EditButtonLinkScript("Btt_popup_set_review_no", fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_review_no", "EH_btn_review_no", UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkScript("Btt_popup_set_review_ok", fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_review_ok", "EH_btn_review_ok", UIButtonMessage.Trigger.OnClick);

            // AddPopupUI registers the name and ActiveUI shows it; both run only for a newly built
            // popup.
            fileControl.AddPopupUI(UI);
            fileControl.ActiveUI(UI, true, true);
        }
    }

    /// <summary>
    /// Opens the waiting popup that handlers show while a reply is pending. The text goes into the
    /// third argument of EditUILabelText, so callers pass a key such as
    /// script_const_waitting_for_reply.
    /// </summary>
    public void NGUIPopupSetEmpty(string txt_popup_set_empty_contents, CUI fileControl)
    {
        // The shared static POPUP_KEY is set to 9999 before names are built, so the names here do
        // not depend on a value other code left in it.
        CDefine.POPUP_KEY = 9999;
        string UI = "popup_set_empty(Clone)" + CDefine.POPUP_KEY;
        if (fileControl.GetUI(UI) == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_empty")) as GameObject;
            // The key is passed as the suffix for the new object, which is why its label is
            // addressed below with the key appended, as txt_popup_set_empty_contents9999.
            fileControl.AddDynamicUI(gameObject.transform, "Anchor", CDefine.POPUP_KEY.ToString());
            fileControl.EditUILabelText("txt_popup_set_empty_contents" + CDefine.POPUP_KEY, null, txt_popup_set_empty_contents);
            fileControl.AddPopupUI(UI);
            fileControl.ActiveUI(UI, true, true);
        }
    }

    /// <summary>
    /// Opens the single OK popup and returns its name, popup_set_ok(Clone)9999, whether or not it
    /// was built. The text is literal and goes into the second argument; Btt_popup_set_ok is stored
    /// as the button's data and EH_btn_popup_set_ok names the method called on fileControl when it
    /// is clicked. When the popup is already open, the new text and handler are ignored.
    /// </summary>
    public string NGUIPopupSetOk(string txt_popup_set_ok_contents, object Btt_popup_set_ok, string EH_btn_popup_set_ok, CUI fileControl)
    {
        CDefine.POPUP_KEY = 9999;
        string UI = "popup_set_ok(Clone)" + CDefine.POPUP_KEY;
        if (fileControl.GetUI(UI) == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok")) as GameObject;
            fileControl.AddDynamicUI(gameObject.transform, "Anchor", CDefine.POPUP_KEY.ToString());
            fileControl.EditUILabelText("txt_popup_set_ok_contents" + CDefine.POPUP_KEY, txt_popup_set_ok_contents, null);
            fileControl.SetUIData("Btt_popup_set_ok" + CDefine.POPUP_KEY, Btt_popup_set_ok, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkScript("Btt_popup_set_ok" + CDefine.POPUP_KEY, fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_ok" + CDefine.POPUP_KEY, EH_btn_popup_set_ok, UIButtonMessage.Trigger.OnClick);
            fileControl.AddPopupUI(UI);
            fileControl.ActiveUI(UI, true, true);
        }
        return UI;
    }

    // The notice of the account in use on another device (the game server's overlap, the boot's verdict); its OK quits.
    public void NGUIPopupSetOverlap(CUI fileControl)
    {
        NGUIPopupSetOk("동일한 계정으로 다른 기기에서 접속 하여\n연결이 끊어 졌습니다.\n계정정보를 확인 해보시길 바랍니다.", null, "ApplicationQuit", fileControl);
    }

    /// <summary>
    /// Opens the two-button popup and returns its name, popup_set_ok_no(Clone)9999. Both buttons
    /// receive the same data object; OK calls EH_btn_popup_set_ok_ok and No calls
    /// EH_btn_popup_set_ok_no. As with the OK popup, nothing is rebuilt while one with this name
    /// exists.
    /// </summary>
    public string NGUIPopupSetOkNo(string txt_popup_set_ok_contents
        , object Btt_popup_set_ok, string EH_btn_popup_set_ok_ok, string EH_btn_popup_set_ok_no, CUI fileControl)
    {
        CDefine.POPUP_KEY = 9999;
        string UI = "popup_set_ok_no(Clone)" + CDefine.POPUP_KEY;
        if (fileControl.GetUI(UI) == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no")) as GameObject;
            fileControl.AddDynamicUI(gameObject.transform, "Anchor", CDefine.POPUP_KEY.ToString());
            fileControl.EditUILabelText("txt_popup_set_ok_no_contents" + CDefine.POPUP_KEY, txt_popup_set_ok_contents, null);

            //적용
            fileControl.SetUIData("Btt_popup_set_ok_no_ok" + CDefine.POPUP_KEY, Btt_popup_set_ok, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.POPUP_KEY, fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + CDefine.POPUP_KEY, EH_btn_popup_set_ok_ok, UIButtonMessage.Trigger.OnClick);

            //삭제
            fileControl.SetUIData("Btt_popup_set_ok_no_no" + CDefine.POPUP_KEY, Btt_popup_set_ok, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkScript("Btt_popup_set_ok_no_no" + CDefine.POPUP_KEY, fileControl, UIButtonMessage.Trigger.OnClick);
            fileControl.EditButtonLinkFunction("Btt_popup_set_ok_no_no" + CDefine.POPUP_KEY, EH_btn_popup_set_ok_no, UIButtonMessage.Trigger.OnClick);

            fileControl.AddPopupUI(UI);
            fileControl.ActiveUI(UI, true, true);
        }
        return UI;
    }
    #endregion

    #region LoadingNumber
    /// <summary>
    /// Marks the screen that is handing over to a scene load. When that screen is destroyed by the
    /// load, CUI.OnDestroy sees its name here and keeps the client alive.
    /// </summary>
    public void LoadingNumber(CUI fadeButton)
    {
        this.m_LoadingUI = fadeButton.m_strCurUI;
    }
    #endregion

    #region Character
    /// <summary>
    /// Redraws the header counters and the main player's attack and defense labels from the shared
    /// User_Info. Gold, Cash and HONOR go through InsertComma; life is shown as Energy against the
    /// level-based cap. Most handlers above call it right after writing these values.
    /// </summary>
    public void SetMainUI(CUI cUI)
    {
        CUnitControl cUnitControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;

        // The text has the form "x <Energy>/<cap>", where the cap comes from the level derived from Exp.
        cUI.EditUILabelText("life_count", "x " + CSingleton<CClient>.Instance.GameUser.User_Info.Energy + "/"
            + cUnitControl.GetArrowNumber(cUnitControl.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp)), null);
        cUI.EditUILabelText("gold_count", cUI.InsertComma(CSingleton<CClient>.Instance.GameUser.User_Info.Gold.ToString()), null);
        cUI.EditUILabelText("cash_count", cUI.InsertComma(CSingleton<CClient>.Instance.GameUser.User_Info.Cash.ToString()), null);
        cUI.EditUILabelText("honor_count", cUI.InsertComma(CSingleton<CClient>.Instance.GameUser.User_Info.HONOR.ToString()), null);

        // Called before GetMainPlayer's ATK and DEF are read for the two labels; the opponent list
        // handler makes the same call before registering each user.
        CSingleton<CClient>.Instance.GameUser.User_Info.ResetStatsPoint();
        cUI.EditUILabelText("txt_player_ATT_num", cUI.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.Instance.GameUser.User_Info.GetMainPlayer().ATK, 0f).ToString()), null);
        cUI.EditUILabelText("txt_player_DEF_num", cUI.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.Instance.GameUser.User_Info.GetMainPlayer().DEF, 0f).ToString()), null);
    }
    /// <summary>
    /// Plays the card select effect over a UI element. A null target returns before anything is
    /// loaded. The effect is registered under the current effectIndex suffix, placed at the chosen
    /// position with a fixed depth, and given a CDelayDestroy component.
    /// </summary>
    public void AddSelectCardEffect(CUI cUI, object target, string strPositionUI = null)
    {
        if (target == null)
        {
            return;
        }
        GameObject effect = UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/FX/Fx_card_select", typeof(GameObject))) as GameObject;
        COptionControl optionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
        // With effects switched off in the options, the effect still appears but every AudioSource
        // in it, inactive children included, is muted.
        if (optionControl.EFx == COptionControl.E_FX.FX_OFF)
        {
            Component[] audioSources = effect.GetComponentsInChildren(typeof(AudioSource), true);
            foreach (Component source in audioSources)
            {
                (source as AudioSource).mute = true;
            }
        }
        cUI.AddDynamicUI(effect.transform, "Anchor", this.effectIndex.ToString());

        Vector3 position;
        // A named UI element wins over the target; without a name, target must be a GameObject
        // because it is cast for its position.
        if (strPositionUI != null)
        {
            position = cUI.GetGlobalPosition(strPositionUI);
        }
        else
        {
            position = ((GameObject)target).transform.position;
        }
        effect.transform.position = position;
        Vector3 localPosition = effect.transform.localPosition;
        // World x and y are copied first and then the local z is forced to -400, so the effect
        // follows the target on screen but sits at a fixed depth under its parent.
        localPosition.z = -400f;
        effect.transform.localPosition = localPosition;

        effect.AddComponent(typeof(CDelayDestroy));
        // Incremented after registration, so the first effect uses suffix 0.
        this.effectIndex++;
    }
    /// <summary>
    /// Updates the life recharge countdown label, stores in m_ArrowRemainTime the seconds until
    /// Energy reaches the cap, and raises Energy by one when the current interval has run out.
    /// </summary>
    public void SetMainLifeTime(CUI cUI)
    {
        CUnitControl cUnitControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
        int arrowNumber = cUnitControl.GetArrowNumber(cUnitControl.ExpToLevel(CSingleton<CClient>.Instance.GameUser.User_Info.Exp));
        int lifeCount = CSingleton<CClient>.Instance.GameUser.User_Info.Energy;
        string timeText = string.Empty;
        // PushManager's arrow alarm rings when the arrows are full again (at once when they are).
        CDefine.m_ArrowRemainTime = 0;
        // The countdown runs only while Energy is below the cap from GetArrowNumber. At or above the
        // cap the time label is set to empty.
        if (arrowNumber > lifeCount)
        {
            int playTime = CSingleton<CClient>.Instance.GameUser.User_Info.play_time;
            long num = CSingleton<CClock>.Instance.ProcessTime();
            float serverTick = CSingleton<CClient>.Instance.GameUser.User_Info.play_server_tick;
            // Seconds remaining = LIFE_RECHARGE_TIME minus playTime minus the seconds elapsed since
            // serverTick. For example, LIFE_RECHARGE_TIME 600, playTime 100 and 200 s elapsed gives
            // 300, shown as "05:00". At zero or below, one is added to Energy, playTime is cleared
            // and serverTick restarts from now.
            int num2 = CDefine.LIFE_RECHARGE_TIME - playTime - (int)(num - serverTick);
            // Adds a full interval for each missing life after the one in progress. With cap 5,
            // Energy 2 and 300 seconds left it is 300 + (5 - 2 - 1) * LIFE_RECHARGE_TIME; with an
            // interval of 600 that is 1500.
            CDefine.m_ArrowRemainTime = num2 + (arrowNumber - lifeCount - 1) * CDefine.LIFE_RECHARGE_TIME;
            if (num2 <= 0)
            {
                CSingleton<CClient>.Instance.GameUser.User_Info.play_time = 0;
                CSingleton<CClient>.Instance.GameUser.User_Info.Energy++;
                CSingleton<CClient>.Instance.GameUser.User_Info.play_server_tick = CSingleton<CClock>.Instance.ProcessTime();
                // Only the life label is refreshed here, with the cap computed above; the other
                // counters are left alone.
                cUI.EditUILabelText("life_count", "x " + CSingleton<CClient>.Instance.GameUser.User_Info.Energy + "/" + arrowNumber, null);
            }
            // Minutes and seconds are padded to two digits: 65 seconds gives 1 and 5, shown as
            // "01:05". Values of 100 minutes or more keep three digits.
            int num3 = num2 / 60;
            int num4 = num2 % 60;
            string text = num3.ToString();
            string text2 = num4.ToString();
            if (text.Length == 1)
            {
                text = '0' + text;
            }
            if (text2.Length == 1)
            {
                text2 = '0' + text2;
            }
            timeText = text + ":" + text2;
        }
        cUI.EditUILabelText("time_count", timeText, null);
    }
    #endregion

    #region NPC
    /// <summary>
    /// Spawns an NPC model at the origin and places it through the given CUI. iRoomNo 1 and 2
    /// choose their own prefabs and any other value, including 0 and negatives, falls back to the
    /// third. The model is positioned at vPos, scaled evenly by fScale, rotated to (7, -180, 0) and
    /// has its renderers enabled before it is returned.
    /// </summary>
    public static GameObject MakeNpcUnit(CUI cUI, int iRoomNo, Vector3 vPos, float fScale = 1f, bool bLayer = true, bool bMultiCreate = false)
    {
        GameObject gameObject = null;
        string path = string.Empty;
        switch (iRoomNo)
        {
            case 1:
                path = "Prefabs/Npc/npc_loki";
                gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                break;
            case 2:
                path = "Prefabs/Npc/npc_odin";
                gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                break;
            default:
                path = "Prefabs/Npc/npc_frayja";
                gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                break;
        }
        cUI.SetLocalPosition(gameObject.name, vPos, gameObject);
        cUI.SetLocalScale(gameObject.name, new Vector3(fScale, fScale, fScale), gameObject);
        cUI.SetLocalRotation(gameObject.name, new Vector3(7f, -180f, 0f), gameObject);
        cUI.RendererEnableUI(string.Empty, true, gameObject);
        return gameObject;
    }

    #endregion

    #region Pet
    /// <summary>
    /// Spawns a pet model from cItemInfoPet.model and wraps it in a CPetInfo. The object is named
    /// strName when given, otherwise "pet" plus the table index, so tableIndex 12 gives "pet12". It
    /// is placed, scaled, rotated to (0.5, 235, 0) and shown; the CVisual is bound to the object,
    /// the CAnimatorPet in its children is linked to the pet info with state mon_crying, and with
    /// bLayer it is moved to layer 8.
    /// </summary>
    public static CPetInfo MakeUserPet(CUI cUI, CItemInfoPet cItemInfoPet, Vector3 vPos, float fScale = 1f, bool bLayer = true, bool bMultiCreate = false, string strName = "")
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(cItemInfoPet.model, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        if (!string.IsNullOrEmpty(strName))
        {
            gameObject.name = strName;
        }
        else
        {
            gameObject.name = "pet" + cItemInfoPet.tableIndex;
        }
        cUI.SetLocalPosition(gameObject.name, vPos, gameObject);
        cUI.SetLocalScale(gameObject.name, new Vector3(fScale, fScale, fScale), gameObject);
        cUI.SetLocalRotation(gameObject.name, new Vector3(0.5f, 235f, 0f), gameObject);
        cUI.RendererEnableUI(string.Empty, true, gameObject);

        CPetInfo petInfo = new CPetInfo();
        petInfo.m_PetModel = new CVisual();
        petInfo.m_PetModel.cGameObj = gameObject;
        petInfo.m_PetModel.Init(cItemInfoPet.model, true);
        petInfo.m_AnimUpdater = gameObject.GetComponentInChildren<CAnimatorPet>();
        petInfo.m_AnimUpdater.SetPetInfo(petInfo, CAnimatorController.e_State.mon_crying);

        if (bLayer)
        {
            cUI.SetLayer(gameObject.name, 8, true, gameObject);
        }
        return petInfo;
    }
    #endregion

    #region User
    /// <summary>
    /// Shows the local player's model for preview at (-0.8, -0.76, 0.7) with scale 0.8; bLayer is
    /// true, so an existing model with the same name is reused unless bMultiCreate asks for a new
    /// one.
    /// </summary>
    public static CUnit MakePreviewUnit(CUI cUI, bool bMultiCreate = false)
    {
        Vector3 vPos = new Vector3(-0.8f, -0.76f, 0.7f);
        return CGlobalUI.MakeUserUnit(cUI, CSingleton<CClient>.Instance.GameUser, vPos, 0.8f, true, bMultiCreate);
    }
    /// <summary>
    /// Builds or reuses a user's model and wraps it in a CUnit whose info is the user's main
    /// player. The object name is the AccountID, "c" and the AvatarId: AccountID 10234 with
    /// AvatarId 1 gives "10234c1", the same pattern DeleteMakeUserUnit looks for. The first
    /// CharacterController in its children and the Collider on the root are disabled.
    /// </summary>
    public static CUnit MakeUserUnit(CUI cUI, CUser cUser, Vector3 vPos, float fScale = 1f, bool bLayer = true, bool bMultiCreate = false)
    {
        // Users whose AccountID has fewer than 3 digits get no model and return null.
        if (cUser.AccountID.ToString().Length < 3)
        {
            return null;
        }
        GameObject gameObject = null;
        bool flag = false;
        // When bLayer is true, an existing object named "<AccountID>c<AvatarId>" is reused unless
        // bMultiCreate forces a new one. A reused object marks the unit with m_bReusedModel.
        if (bLayer)
        {
            gameObject = GameObject.Find(cUser.AccountID.ToString() + "c" + cUser.User_Info.AvatarId);
            if (gameObject != null)
            {
                flag = true;
            }
        }
        string path = string.Empty;
        if (!flag || bMultiCreate)
        {
            // Only AvatarId values 0 and 1 have a prefab path here.
            switch (cUser.User_Info.AvatarId)
            {
                case 0:
                    path = "Prefabs/Player/cr_woman";
                    gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case 1:
                    path = "Prefabs/Player/cr";
                    gameObject = UnityEngine.Object.Instantiate(ResourceSwitcher.Load(path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                    break;
            }
            if (bLayer)
            {
                // With bLayer the new model is kept across scene loads, so a later call with
                // bLayer can find it by name and reuse it.
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
        }
        // The name is set on reused and new objects alike, which keeps the lookup above and
        // DeleteMakeUserUnit matching.
        gameObject.name = cUser.AccountID.ToString() + "c" + cUser.User_Info.AvatarId;
        if (bLayer)
        {
            cUI.SetLayer(gameObject.name, 8, true, gameObject);
        }
        cUI.SetLocalPosition(gameObject.name, vPos, gameObject);
        cUI.SetLocalScale(gameObject.name, new Vector3(fScale, fScale, fScale), gameObject);
        cUI.SetLocalRotation(gameObject.name, new Vector3(0f, -180f, 0f), gameObject);
        cUI.RendererEnableUI(string.Empty, true, gameObject);

        // The object named arrow01 anywhere in the scene has its renderers turned off each time a
        // user model is made.
        cUI.RendererEnableUI("arrow01", false, GameObject.Find("arrow01"));

        CUnit cUnit = new CUnit();
        cUnit.UnitType = CUnit.e_UnitType.user;
        cUnit.UnitInfo = cUser.User_Info.GetMainPlayer();
        cUnit.lUnitServerIndex = cUser.AccountID;
        // InitUnit runs before the visual and animator are attached.
        cUnit.InitUnit();

        cUnit.Visual = new CVisual();
        cUnit.Visual.cGameObj = gameObject;
        // The visual is initialised with the prefab path, which stays empty for a reused model
        // that was not recreated.
        cUnit.Visual.Init(path, true);
        cUnit.AnimatorController = gameObject.GetComponentInChildren<CAnimatorUser>();
        cUnit.GetAnimatorUser().SetUnit(cUnit);

        CharacterController component = gameObject.GetComponentInChildren<CharacterController>();
        component.enabled = false;
        gameObject.GetComponent<Collider>().enabled = false;

        if (flag)
        {
            cUnit.m_bReusedModel = true;
        }
        return cUnit;
    }
    /// <summary>
    /// Destroys the local player's models for both avatar variants, "&lt;AccountID&gt;c0" and
    /// "&lt;AccountID&gt;c1", each only when it is found.
    /// </summary>
    public static void DeleteMakeUserUnit(CUI cUI)
    {
        GameObject gameObject = GameObject.Find(CSingleton<CClient>.Instance.GameUser.AccountID.ToString() + "c" + 0);
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        gameObject = GameObject.Find(CSingleton<CClient>.Instance.GameUser.AccountID.ToString() + "c" + 1);
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    #endregion

    #region Scroll
    /// <summary>
    /// Stores or replaces the scroll offset for a scene name; a new name adds an entry, a known
    /// name overwrites it.
    /// </summary>
    public void SetSceneScrollPos(string strScene, Vector3 vPos)
    {
        if (!this.sceneScrollPos.ContainsKey(strScene))
        {
            this.sceneScrollPos.Add(strScene, vPos);
        }
        else
        {
            this.sceneScrollPos[strScene] = vPos;
        }
    }
    /// <summary>
    /// Returns the stored offset, or Vector3.zero for a scene never stored.
    /// </summary>
    public Vector3 GetSceneScrollPos(string strScene)
    {
        if (this.sceneScrollPos.ContainsKey(strScene))
        {
            return this.sceneScrollPos[strScene];
        }
        return Vector3.zero;
    }
    #endregion

    #region Item
    /// <summary>
    /// Returns the live dictionary, not a copy; handlers in this class add to it through this
    /// property with Count as the key.
    /// </summary>
    public Dictionary<int, string> NewItems
    {
        get
        {
            return this.newItems;
        }
    }
    /// <summary>
    /// Removes one new-item marker by item ID, renumbers the rest and saves. Only one entry goes
    /// per call: when an ID appears under several keys, the last key seen in enumeration wins.
    /// {0:"a", 1:"b", 2:"c"} with "b" becomes {0:"a", 1:"c"}. An ID not present changes nothing and
    /// skips the save.
    /// </summary>
    public void ClearNewItem(string checkid)
    {
        if (this.newItems.ContainsValue(checkid))
        {
            // -1 marks not found; keys are never negative because they start at Count.
            int index = -1;

            foreach (int key in this.newItems.Keys)
            {
                if (checkid.Equals(this.newItems[key]))
                {
                    index = key;
                }
            }

            if (index >= 0)
            {
                this.newItems.Remove(index);

                // Renumbering is needed because adds use Count as the key: without it, keys {0, 2}
                // left after removing key 1 would make the next Add use key 2 and throw on the
                // duplicate.
                List<string> reIndex = new List<string>();

                foreach (int key in this.newItems.Keys)
                {
                    reIndex.Add(this.newItems[key]);
                }

                // The values were copied out before Clear, in key enumeration order, and are
                // re-added as 0..n-1.
                this.newItems.Clear();

                for (int i = 0; i < reIndex.Count; i++)
                {
                    this.newItems.Add(i, reIndex[i]);
                }

                CFileControl fileControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
                fileControl.SaveFile();
            }
        }
    }
    #endregion

    #region Remove Friends
    /// <summary>
    /// Returns the live dictionary; callers add and remove entries directly.
    /// </summary>
    public Dictionary<string, string> RemoveFriends
    {
        get
        {
            return this.removeFriends;
        }
    }
    #endregion

    #region Scroll
    /// <summary>
    /// The same dictionary that SetSceneScrollPos and GetSceneScrollPos use.
    /// </summary>
    public Dictionary<string, Vector3> SceneScrollPositions
    {
        get
        {
            return this.sceneScrollPos;
        }
    }
    #endregion

    #region Version Check
    /// <summary>
    /// eNone until something sets it, eOverlap after a duplicate-login packet.
    /// </summary>
    public CommonData.eCheckVersion GetVersionAgreement()
    {
        return this.versionAgreement;
    }
    public void SetVersionAgreement(CommonData.eCheckVersion eCheck)
    {
        this.versionAgreement = eCheck;
    }
    #endregion

    #region Server_Check
    public string GetServerCheckNotice()
    {
        return this.serverCheckNotice;
    }
    /// <summary>
    /// The server check handler calls this only with nonempty packet text.
    /// </summary>
    public void SetServerCheckNotice(string strNotice)
    {
        this.serverCheckNotice = strNotice;
    }
    #endregion

    #region pvp_friendinvite_msg
    /// <summary>
    /// Returns the shared record itself, so later invites overwrite what the caller holds.
    /// </summary>
    public CGlobalUI.cPVPInviteMsg GetPVPInviteMsg()
    {
        return this.pvpInviteMsg;
    }
    #endregion

    #region Friend
    /// <summary>
    /// Starts a 600-second friend cooldown: the end time becomes Time.time plus 600 and the ready
    /// flag is cleared.
    /// </summary>
    public void ResetKakaoFriendTime()
    {
        this.kakaoFriendTime = Time.time + 600f;
        this.kakaoFriendTimeReady = false;
    }
    private void onFriendsError(string str, string strErrorID)
    {
    }
    #endregion


    #region ChangeColor
    /// <summary>
    /// Live dictionary; entries are added by callers.
    /// </summary>
    public Dictionary<string, CGlobalUI.cParticleColorActive> ParticleColors
    {
        get
        {
            return this.particleColors;
        }
    }
    #endregion

    #region HelpTutorial
    /// <summary>
    /// Live dictionary; entries are added by callers.
    /// </summary>
    public Dictionary<int, int> HelpTutorials
    {
        get
        {
            return this.helpTutorials;
        }
    }
    #endregion

    #region Reward Message
    /// <summary>
    /// Backed by rewardType, which starts at NONE.
    /// </summary>
    public CGlobalUI.E_REWARD_TYPE RewardType
    {
        get
        {
            return this.rewardType;
        }
        set
        {
            this.rewardType = value;
        }
    }

    /// <summary>
    /// Backed by rewardMessage, which starts false.
    /// </summary>
    public bool IsRewardMessage
    {
        get
        {
            return this.rewardMessage;
        }
        set
        {
            this.rewardMessage = value;
        }
    }
    #endregion

    #region GetItemMessage
    /// <summary>
    /// One queued item announcement: the name and item index from the packet and the Time.time when
    /// it arrived, which decides when it is shown.
    /// </summary>
    public struct stGetItemMessage
    {
        public string userName;
        public int itemIndex;
        public float time;

        public stGetItemMessage(string userName, int itemIndex, float time)
        {
            this.userName = userName;
            this.itemIndex = itemIndex;
            this.time = time;
        }
    }
    #endregion

    #region PVPInvite_Msg
    /// <summary>
    /// Details of the last invite received. expireTime is an absolute Time.time value; 0 means no
    /// invite yet.
    /// </summary>
    public class cPVPInviteMsg
    {
        public long senderId;
        public short senderServer;
        public string senderName;
        public string senderText;
        public int roomNo;
        public float expireTime;
    }
    #endregion

    #region cParticleColorActive
    /// <summary>
    /// A named color entry for ParticleColors; the color starts white.
    /// </summary>
    public class cParticleColorActive
    {
        public string name;
        public Color color = Color.white;
    }
    #endregion

    #region E_HELP_STATE
    /// <summary>
    /// Values for helpState, which starts at help_off.
    /// </summary>
    public enum E_HELP_STATE
    {
        help_on,
        help_off,
        help_onoff
    }
    #endregion

    #region BottomPopup
    public enum E_POPUP_SET
    {
        POPUP_SET_NONE,
        POPUP_SET_QUIT
    }
    #endregion

    /// <summary>
    /// Values for rewardType, which starts at NONE.
    /// </summary>
    public enum E_REWARD_TYPE
    {
        NONE,
        REWARD_MISSION,
        REWARD_PVP,
        REWARD_GACHA,
    }

    #region Kept across scenes
    /// <summary>
    /// Event key -> day (yyMMdd) its web event popup was last closed; the popup shows once a day.
    /// </summary>
    public Dictionary<string, string> dicEventSave = new Dictionary<string, string>();
    /// <summary>
    /// Monster card id -> kills in the current battle; the result screen reports them to the
    /// quests and clears the table.
    /// </summary>
    public Dictionary<int, int> m_dicBattleDefeatMonster = new Dictionary<int, int>();
    public string m_strLoadingHint = string.Empty;
    public float m_fLoadingStartTime = 0f;
    public int MainLifeTime = 0;
    public bool m_bItemReset = false;
    public bool m_bPreviewPetReset = false;
    public bool m_bRarityUpResult = false;
    public bool m_bChapterupResult = false;
    public bool m_bChapterClearNotice = false;
    public bool m_bChapterClearCheck = false;
    public bool m_bMissionClearCheck = false;
    public bool m_bUpdateSurvivalRankFlag = false;
    public bool playPvp = false;
    public bool playSurvival = false;
    public bool openSurvival = false;
    public bool firstUpgradeSkill = false;
    #endregion

    /// <summary>Emptied by the mission screen when a game starts.</summary>
    public List<GameObject> cheersCallBackObj = new List<GameObject>();
    /// <summary>Emptied by the in-game HUD when it starts.</summary>
    public List<string> m_listForceOffInit = new List<string>();
}
