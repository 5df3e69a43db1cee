/*
 * Holds the game's shared data types. CItem builds an item from a game packet, a mail entry or raw
 * numbers: it looks up its table info, skill and options through the client's controls, and asks
 * CUnitControl for its stats on demand. CMessageProcess types a message one character per
 * UpdateMessage call into a row of UILabel segments, with inline colour, scale and user-name
 * codes, line wrapping and paging. CTalkInfo, CUnitInfo, CUser and CInputSynk are mostly plain
 * records for talks, units, users and synced input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An owned item: its table row (Info), its skill (Skill), its enhancement numbers, level and
/// count, and its options. Its stats are not stored; they are computed from ENHANCE_PLUS, ENHANCE
/// and LEVEL whenever they are asked for.
/// </summary>
public class CItem
{
    /// <summary>
    /// Instance id. It is the packet's uidx, or 0 for an item built from a mail entry.
    /// </summary>
    public long ID;

    public CItemInfo Info;

    public stSkillInfo Skill;

    /// <summary>
    /// No constructor sets this. Only Copy(CItem) and Clear write it.
    /// </summary>
    public int Grid;

    public DateTime END_DATE;

    public int ENHANCE;

    public int ENHANCE_PLUS;

    public int LEVEL;

    public int Count;

    public byte INVEN_TYPE;

    public bool SEALED;

    public byte OPTION_COUNT;

    public int SocketCount;

    /// <summary>
    /// Each entry packs its type in the high 16 bits and its value in the low 16 bits (see
    /// GetOptionType). An option is kept only when its code and the option found for that code are
    /// both nonzero.
    /// </summary>
    public List<CItemControl.stOption> OPTION = new List<CItemControl.stOption>();

    public bool bDie;

    public CItem()
    {
    }

    /// <summary>
    /// Arguments are used by position. value is the item table index, MobValue becomes
    /// ENHANCE_PLUS, attackValue becomes ENHANCE, Value becomes LEVEL and limit_date is the skill
    /// code. Each nonzero code in TmpOption adds its option.
    /// </summary>
    public CItem(long id, int value, int MobValue, int attackValue, int Value, List<int> TmpOption, bool sealed_item, int limit_date = 0, int cnt = 1, byte inven_type = 0)
    {
        this.InitItem(id, value, MobValue, attackValue, Value, TmpOption, sealed_item, limit_date, cnt, inven_type);
    }

    /// <summary>
    /// By position, value is the table index, MobValue becomes ENHANCE_PLUS, grid becomes ENHANCE,
    /// enhance becomes LEVEL and limit_date is the skill code. No options are added, and INVEN_TYPE
    /// keeps its default of 0.
    /// </summary>
    public CItem(long id, int value, int MobValue, int grid, int enhance, bool sealed_item, int limit_date = 0, int cnt = 1)
    {
        this.InitItem(id, value, MobValue, grid, enhance, sealed_item, limit_date, cnt);
    }

    public CItem(stMailInfo _MailInfo)
    {
        // Mail mapping: m_nItemIndex gives the table index and use_limit gives ENHANCE_PLUS. level
        // goes to ENHANCE and m_nEnhanceIndex goes to LEVEL. The socket ids are the option codes
        // and plus is the skill code; the item is never sealed and sits in inventory type 0.
        this.InitItem(0L, _MailInfo.m_nItemIndex, _MailInfo.use_limit, _MailInfo.level, _MailInfo.m_nEnhanceIndex, _MailInfo.m_arrSocketID, false, _MailInfo.plus, _MailInfo.m_cnt, 0);
    }

    public CItem(GameServer.CGamePacket.PackItem p)
    {
        this.InitItem(p);
    }

    private void InitItem(GameServer.CGamePacket.PackItem _PackItem)
    {
        // Packet mapping: uidx is the id and idx the table index. kind, level and point go to
        // ENHANCE_PLUS, ENHANCE and LEVEL. isInven sets SEALED, upPrice is the skill code and
        // kindCount is the count.
        this.InitItem(_PackItem.uidx.n, _PackItem.idx.n, _PackItem.kind.n, _PackItem.level.n, _PackItem.point.n, _PackItem.isInven.b, _PackItem.upPrice.n, _PackItem.kindCount.n);
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // The kill array carries the option codes. Zero entries are skipped, as are codes whose
        // looked-up option is 0.
        if (_PackItem.kill.array != null && _PackItem.kill.array.Length > 0)
        {
            for (int i = 0; i < _PackItem.kill.array.Length; i++)
            {
                if (_PackItem.kill.array[i].n != 0)
                {
                    CItemControl.stOption option = itemControl.GetItemOption(_PackItem.kill.array[i].n);
                    if (option.option != 0)
                    {
                        this.OPTION.Add(option);
                    }
                }
            }
        }
        this.INVEN_TYPE = _PackItem.where.n;
    }

    private void InitItem(long id, int value, int MobValue, int attackValue, int Value, List<int> TmpOption, bool sealed_item, int limit_date, int cnt, byte inven_type)
    {
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // This must run before the options are added, because the base InitItem clears OPTION.
        this.InitItem(id, value, MobValue, attackValue, Value, sealed_item, limit_date, cnt);
        for (int i = 0; i < TmpOption.Count; i++)
        {
            if (TmpOption[i] != 0)
            {
                CItemControl.stOption option = itemControl.GetItemOption(TmpOption[i]);
                if (option.option != 0)
                {
                    this.OPTION.Add(option);
                }
            }
        }
        this.INVEN_TYPE = inven_type;
    }

    /// <summary>
    /// The base of every other InitItem. It fetches Info from the item control and Skill from the
    /// skill control, and sets the numbers. OPTION is emptied, so every init rebuilds the options
    /// from scratch. Grid, INVEN_TYPE, END_DATE and the other fields not set here keep their old
    /// values.
    /// </summary>
    private void InitItem(long id, int nCode, int enhancePlus, int enhance, int level, bool sealed_item, int skillCode, int cnt)
    {
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        this.Info = itemControl.GetItemInfo(nCode);
        this.ID = id;
        CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        this.Skill = skillControl.GetSkillInfo(skillCode);
        this.ENHANCE = enhance;
        this.ENHANCE_PLUS = enhancePlus;
        this.LEVEL = level;
        this.Count = cnt;
        this.SEALED = sealed_item;
        this.OPTION.Clear();
    }

    public void Copy(GameServer.CGamePacket.PackItem _PackItem)
    {
        this.InitItem(_PackItem);
    }

    /// <summary>
    /// ci.Info must not be null, since its tableIndex is read. END_DATE, m_bEquip, m_iRateCount,
    /// iPrice, bDie, SocketCount and OPTION_COUNT are not copied; this item keeps its own values
    /// for them.
    /// </summary>
    public void Copy(CItem ci)
    {
        this.InitItem(ci.ID, ci.Info.tableIndex, ci.ENHANCE_PLUS, ci.ENHANCE, ci.LEVEL, ci.SEALED, ci.Skill._S_iIndex, ci.Count);
        foreach (CItemControl.stOption current in ci.OPTION)
        {
            this.OPTION.Add(current);
        }
        this.INVEN_TYPE = ci.INVEN_TYPE;
        this.Grid = ci.Grid;
    }

    /// <summary>
    /// Only the options, Info, Grid and ID are reset. LEVEL, the enhancement numbers and Skill
    /// stay. With Info null, Attack, Deffence and RuneStat return 0, and Name falls back to the
    /// skill or an empty string.
    /// </summary>
    public void Clear()
    {
        this.OPTION.Clear();
        this.Info = null;
        this.Grid = 0;
        this.ID = 0L;
    }

    public bool IsMaxLevel()
    {
        // An item without Info never counts as max level.
        return this.Info != null && this.Info.maxLevel <= this.LEVEL;
    }

    public int GetMaxLevel()
    {
        if (this.Info != null)
        {
            return this.Info.maxLevel;
        }
        // Without Info the cap is reported as 1.
        return 1;
    }

    /// <summary>
    /// A code of 0 means LEVEL is used. The result is 0 when both are 0 or when the part is not a
    /// pet. For example, a pet at LEVEL 5 calling HP() returns CUnitControl.GetHP(5), while a
    /// weapon returns 0.
    /// </summary>
    public float HP(int _socketCode = 0)
    {
        if (_socketCode == 0)
        {
            _socketCode = this.LEVEL;
        }
        if (_socketCode == 0)
        {
            return 0f;
        }
        if (this.Info != null && this.Info.partType == CItemInfo.e_Part.pet)
        {
            return ((CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL)).GetHP(_socketCode);
        }
        return 0f;
    }

    public float Attack()
    {
        // Both enhancement numbers must be nonzero and Info must be set. Otherwise the item gives
        // no attack.
        if (this.Info == null || this.ENHANCE == 0 || this.ENHANCE_PLUS == 0)
        {
            return 0f;
        }
        return ((CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL)).GetItemAttack(this.ENHANCE_PLUS, this.ENHANCE, this.LEVEL);
    }

    public float Deffence()
    {
        if (this.Info == null || this.ENHANCE == 0 || this.ENHANCE_PLUS == 0)
        {
            return 0f;
        }
        return ((CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL)).GetItemShield(this.ENHANCE_PLUS, this.ENHANCE, this.LEVEL);
    }

    public float RuneStat()
    {
        // Same gates as Attack and Deffence; the value comes from the unit control's rune table.
        if (this.Info == null || this.ENHANCE == 0 || this.ENHANCE_PLUS == 0)
        {
            return 0f;
        }
        return ((CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL)).GetRuneAttack(this.ENHANCE_PLUS, this.ENHANCE, this.LEVEL);
    }

    /// <summary>
    /// Reads fAimSpeed through the weapon info type. Without Info it returns 0.
    /// </summary>
    public float AimSpeed()
    {
        if (this.Info != null)
        {
            CItemInfoWeapon cItemInfoWeapon = (CItemInfoWeapon)this.Info;
            return cItemInfoWeapon.fAimSpeed;
        }
        return 0f;
    }

    /// <summary>
    /// Maps the aim speed onto four labels: below 0.8, from 0.8 to below 1, from 1 to below 1.2,
    /// and 1.2 or more. For example, 1.1 gets the third label; an item with no Info (speed 0) gets
    /// the first.
    /// </summary>
    public string AimSpeedString()
    {
        float num = this.AimSpeed();
        if (num < 0.8f)
        {
            return "느림";
        }
        if (num >= 0.8 && num < 1f)
        {
            return "보통";
        }
        if (num >= 1f && num < 1.2f)
        {
            return "빠름";
        }
        return "매우빠름";
    }

    /// <summary>
    /// A nonzero skill index wins over the item table, so a skill item shows its skill text. Code
    /// and JobDesc follow the same order.
    /// </summary>
    public string Name
    {
        get
        {
            if (this.Skill._S_iIndex != 0)
            {
                return this.Skill._S_sInfo;
            }
            if (this.Info != null)
            {
                return this.Info.name;
            }
            return string.Empty;
        }
    }

    public int Code
    {
        get
        {
            if (this.Skill._S_iIndex != 0)
            {
                return this.Skill._S_iIndex;
            }
            if (this.Info != null)
            {
                return this.Info.tableIndex;
            }
            return 0;
        }
    }

    /// <summary>
    /// Without Info, the part is reported as weapon.
    /// </summary>
    public CItemInfo.e_Part Part
    {
        get
        {
            if (this.Info != null)
            {
                return this.Info.partType;
            }
            return CItemInfo.e_Part.weapon;
        }
    }

    public string InfoDesc
    {
        get
        {
            if (this.Info != null)
            {
                return this.Info.desc;
            }
            return string.Empty;
        }
    }

    public string JobDesc
    {
        get
        {
            if (this.Skill._S_iIndex != 0)
            {
                return this.Skill.JOB_INFO;
            }
            if (this.Info != null)
            {
                return this.Info.JOB_INFO;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads Info directly, so Info must be set before this is called.
    /// </summary>
    public int MailCode
    {
        get
        {
            return this.Info.tableIndex;
        }
    }

    /// <summary>
    /// Only the first option is read. For example, an option of 196624 (3 × 65536 + 16) gives type
    /// 3 here and value 16 from GetOptionValue.
    /// </summary>
    public int GetOptionType()
    {
        if (this.OPTION.Count > 0)
        {
            return this.OPTION[0].option >> 16 & 65535;
        }
        return 0;
    }

    public int GetOptionValue()
    {
        if (this.OPTION.Count > 0)
        {
            return this.OPTION[0].option & 65535;
        }
        return 0;
    }

    /// <summary>
    /// True while the item is worn; CUserInfo keeps at most one equipped item per part.
    /// </summary>
    public bool m_bEquip;

    /// <summary>
    /// Failed rarity-up tries on this item; each one raises the next try's success rate.
    /// </summary>
    public int m_iRateCount;

    /// <summary>
    /// Price the event shop asks for this item.
    /// </summary>
    public int iPrice;
}
/// <summary>
/// Types Message into UILabel segments one character per UpdateMessage call. A segment is added
/// whenever a line wraps or a colour or scale code appears. Each segment is placed right after the
/// earlier segments on its line, and each line is SizeFontIntervalHeight below the one before it.
/// TransformMessageRootCache and OriginMessageLabelCache must be set before the first segment is
/// made.
/// </summary>
public class CMessageProcess
{
    /// <summary>
    /// One label segment: a run of consecutive Message characters drawn with the same colour and
    /// scale.
    /// </summary>
    public class CMessageText
    {
        public UILabel MessageText;

        /// <summary>
        /// How many Message characters this segment shows. Summed over the earlier segments, it
        /// gives this segment's start in Message.
        /// </summary>
        public int ProgresMessageLenghtCount;

        /// <summary>
        /// Printed width of the segment's text. It is summed to measure a line and to place the
        /// next segment.
        /// </summary>
        public float FixedpressionWidth;

        /// <summary>
        /// The segment is in use; GetEmptyMessageText hands out only segments where this is false.
        /// </summary>
        public bool Progress;

        public byte Line;

        public CMessageText()
        {
        }

        /// <summary>
        /// Makes the label visible, white, empty and at depth 0, and marks the segment as free.
        /// </summary>
        public void Reset()
        {
            if (this.MessageText != null)
            {
                this.MessageText.gameObject.SetActive(true);
                this.MessageText.color = Color.white;
                this.MessageText.text = string.Empty;
                this.MessageText.depth = 0;
            }
            this.ProgresMessageLenghtCount = 0;
            this.FixedpressionWidth = 0f;
            this.Progress = false;
            this.Line = 0;
        }
    }

    /// <summary>
    /// Line currently being typed. It is compared against TotalLine to wrap and to page.
    /// </summary>
    private byte NowDrawLine;

    /// <summary>
    /// Index in Message of the next character to type.
    /// </summary>
    private int PointerMessageText;

    public bool AutoBackSpriteScale;

    private UISprite BackSprite;

    private Vector3 OriginPosition;

    private Vector3 OriginScale;

    /// <summary>
    /// Text being typed. Codes and leading spaces are removed from it in place as typing reaches
    /// them.
    /// </summary>
    private string Message = string.Empty;

    /// <summary>
    /// Width a line may reach before typing moves to the next line.
    /// </summary>
    public float SizeWidthContent = 300f;

    public float SizeFontIntervalHeight = 15f;

    /// <summary>
    /// Lines per page, before typing waits for a touch.
    /// </summary>
    public byte TotalLine = 4;

    private CMessageProcess.CMessageText NowProgressMessage;

    /// <summary>
    /// List order is typing order. Character offsets and x positions are summed along it.
    /// </summary>
    private List<CMessageProcess.CMessageText> TotalMessageText = new List<CMessageProcess.CMessageText>();

    private Transform TransformMessageRoot;

    /// <summary>
    /// Template label: new segments copy it, and it supplies the base position and the colour that
    /// the 'o' and 'w' codes restore.
    /// </summary>
    private UILabel OriginMessageLabel;

    /// <summary>
    /// When nonzero, typing stops once the current line's width reaches this value, and ".." is
    /// shown instead of the rest.
    /// </summary>
    private float FontSize;

    private CPeriodUpdate _PeriodMessageProcess = new CPeriodUpdate(0);

    /// <summary>
    /// The same string as Message, so both names see every in-place edit.
    /// </summary>
    public string PacketMessage
    {
        get
        {
            return this.Message;
        }
        set
        {
            this.Message = value;
        }
    }

    public int PointerMessage
    {
        get
        {
            return this.PointerMessageText;
        }
        set
        {
            this.PointerMessageText = value;
        }
    }

    public byte DrawLine
    {
        get
        {
            return this.NowDrawLine;
        }
        set
        {
            this.NowDrawLine = value;
        }
    }

    public CMessageProcess.CMessageText NowProgressMessageText
    {
        get
        {
            return this.NowProgressMessage;
        }
        set
        {
            this.NowProgressMessage = value;
        }
    }

    public List<CMessageProcess.CMessageText> TotalMessageTextCollection
    {
        get
        {
            return this.TotalMessageText;
        }
        set
        {
            this.TotalMessageText = value;
        }
    }

    public UILabel OriginMessageLabelCache
    {
        get
        {
            return this.OriginMessageLabel;
        }
        set
        {
            this.OriginMessageLabel = value;
        }
    }

    public Transform TransformMessageRootCache
    {
        get
        {
            return this.TransformMessageRoot;
        }
        set
        {
            this.TransformMessageRoot = value;
        }
    }

    public float FontSizeSize
    {
        get
        {
            return this.FontSize;
        }
        set
        {
            this.FontSize = value;
        }
    }

    public CPeriodUpdate PeriodMessageProcess
    {
        get
        {
            return this._PeriodMessageProcess;
        }
        set
        {
            this._PeriodMessageProcess = value;
        }
    }

    /// <summary>
    /// The segment list is set to null here, so no other method may be called afterwards.
    /// </summary>
    public void OnDestroy()
    {
        for (int i = 0; i < this.TotalMessageText.Count; i++)
        {
            this.TotalMessageText[i] = null;
        }
        this.TotalMessageText.Clear();
        this.TotalMessageText = null;
        this._PeriodMessageProcess = null;
    }

    /// <summary>
    /// Clears the text and counters. The labels are reset rather than destroyed, and the list is
    /// emptied.
    /// </summary>
    public void ClearMessage()
    {
        this.Message = string.Empty;
        this.NowDrawLine = 0;
        this.PointerMessageText = 0;
        this.ResetMessageText(false);
    }

    /// <summary>
    /// Types at most one character and returns true when it did. It returns false when the text is
    /// finished, when the page is waiting for a touch, or when the FontSize limit has been reached.
    /// </summary>
    public bool UpdateMessage()
    {
        if (this.Message.Length <= this.PointerMessageText)
        {
            return false;
        }
        if (this.NowProgressMessage.MessageText == null)
        {
            return false;
        }
        bool flag = false;
        // The line is full, so typing continues on the next line in a new segment, which takes the
        // old segment's colour. flag marks that this call opened a new line.
        if (this.SizeWidthContent < this.GetProgresLineWidth())
        {
            // The page is full, since the line count reached TotalLine on an even line. A touch
            // bumps the line to odd and calls NextPage to hide the lines typed so far; either way,
            // nothing is typed this call.
            if (this.TotalLine <= this.NowDrawLine && this.NowDrawLine % 2 == 0)
            {
                if (CSingleton<CInput>.Instance.IsTouch)
                {
                    this.NowDrawLine += 1;
                    this.NextPage();
                }
                return false;
            }
            this.NowDrawLine += 1;
            this.NowProgressMessage = this.GetEmptyMessageText(this.NowProgressMessage);
            flag = true;
            this.BackSpriteAutoScale();
        }
        // An empty message has nothing to type, so the call stops here.
        if (this.PacketMessage.Length == 0)
        {
            return false;
        }
        // Spaces at the very start of the message are dropped, so the first line does not begin
        // with blanks.
        while (!flag && this.PointerMessageText == 0 && this.PointerMessageText < this.Message.Length && this.PacketMessage[this.PointerMessageText] == ' ')
        {
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
        }
        // On a freshly opened line whose segment has no width yet, spaces at the pointer are
        // dropped so the line starts flush.
        while (flag && this.NowProgressMessage.FixedpressionWidth == 0f && this.PointerMessageText < this.Message.Length && this.PacketMessage[this.PointerMessageText] == ' ')
        {
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
        }
        if (this.Message.Length <= this.PointerMessageText)
        {
            return false;
        }
        if (this.FontSize != 0f && this.FontSize <= this.GetProgresLineWidth())
        {
            // The ".." marker is added once, unless the next character is '.' or the escaped
            // character. The marker segment has no recorded width, so the line width stays the
            // same; because the current segment then shows "..", later calls add nothing more.
            if (this.PacketMessage[this.PointerMessageText] != '.' && this.PacketMessage[this.PointerMessageText] != '\uB2E4' && this.NowProgressMessage.MessageText.text != "..")
            {
                this.NowProgressMessage = this.GetEmptyMessageText(null);
                this.NowProgressMessage.Line = this.NowDrawLine;
                CDefine.VEC3_MOVE = this.OriginMessageLabel.transform.localPosition;
                CDefine.VEC3_MOVE.x += this.GetNextLineWidth(this.NowProgressMessage);
                CDefine.VEC3_MOVE.y -= this.SizeFontIntervalHeight * (float)(this.NowProgressMessage.Line - 1);
                this.NowProgressMessage.MessageText.transform.localPosition = CDefine.VEC3_MOVE;
                this.NowProgressMessage.MessageText.text = "..";
            }
            return false;
        }
        // A '#' code changes colour or scale from this character on. Both the '#' and its letter
        // are removed from Message. For example, "#rHi" types "Hi" in red, in a segment of its
        // own. An unknown letter is just removed.
        if (this.PacketMessage[this.PointerMessageText] == '#')
        {
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
            // A segment just opened for a new line can take the code itself; otherwise a new
            // segment starts, so the earlier text keeps its look.
            if (!flag)
            {
                this.NowProgressMessage = this.GetEmptyMessageText(null);
            }
            switch (this.PacketMessage[this.PointerMessageText])
            {
                case 'b':
                    this.NowProgressMessage.MessageText.color = Color.blue;
                    break;
                case 'c':
                    this.NowProgressMessage.MessageText.color = Color.cyan;
                    break;
                case 'd':
                    this.NowProgressMessage.MessageText.transform.localScale = Vector3.one + Vector3.one;
                    break;
                case 'e':
                    this.NowProgressMessage.MessageText.color = Color.green;
                    break;
                case 'g':
                    this.NowProgressMessage.MessageText.color = Color.gray;
                    break;
                case 'k':
                    this.NowProgressMessage.MessageText.color = Color.black;
                    break;
                case 'l':
                    this.NowProgressMessage.MessageText.transform.localScale = Vector3.one;
                    break;
                case 'm':
                    this.NowProgressMessage.MessageText.color = Color.magenta;
                    break;
                case 'o':
                    this.NowProgressMessage.MessageText.color = this.OriginMessageLabel.color;
                    break;
                case 'r':
                    this.NowProgressMessage.MessageText.color = Color.red;
                    break;
                case 'u':
                    this.NowProgressMessage.MessageText.color = new Color(1f, 0.27450982f, 0.27450982f, 1f);
                    break;
                case 'w':
                    this.NowProgressMessage.MessageText.color = this.OriginMessageLabel.color;
                    break;
                case 'y':
                    this.NowProgressMessage.MessageText.color = Color.yellow;
                    break;
            }
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
            if (this.Message.Length <= this.PointerMessageText)
            {
                return false;
            }
        }
        // An '@' code inserts text. For 'n' the user's trimmed name goes in after the letter, and
        // then the letter is removed. For example, "@n!" with the name "Abc" becomes "Abc!". An
        // unknown letter is just removed.
        if (this.PacketMessage[this.PointerMessageText] == '@')
        {
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
            switch (this.PacketMessage[this.PointerMessageText])
            {
                case 'n':
                    {
                        this.Message = this.Message.Insert(this.PointerMessageText + 1, CSingleton<CClient>.Instance.GameUser.User_Info.Name.Trim());
                        break;
                    }
            }
            this.Message = this.Message.Remove(this.PointerMessageText, 1);
        }
        this.NowProgressMessage.Line = this.NowDrawLine;
        CDefine.VEC3_MOVE = this.OriginMessageLabel.transform.localPosition;
        CDefine.VEC3_MOVE.x += this.GetNextLineWidth(this.NowProgressMessage);
        CDefine.VEC3_MOVE.y -= this.SizeFontIntervalHeight * (float)(this.NowProgressMessage.Line - 1);
        this.NowProgressMessage.MessageText.transform.localPosition = CDefine.VEC3_MOVE;
        // The segment shows Message from the sum of the earlier segments' counts up to the
        // advanced pointer. For example, if earlier segments hold 5 characters and the pointer
        // moves to 8, this segment shows characters 5 to 7 and records a count of 3.
        int num = this.GetProgresLengthCount(this.NowProgressMessage);
        this.PointerMessageText++;
        this.NowProgressMessage.MessageText.text = this.PacketMessage.Substring(num, this.PointerMessageText - num);
        this.NowProgressMessage.ProgresMessageLenghtCount = (this.PointerMessageText - num);
        // The width is stored after the text is set, so GetProgresLineWidth and the next segment's
        // x see the new character.
        this.NowProgressMessage.FixedpressionWidth = this.NowProgressMessage.MessageText.printedSize.x;
        return true;
    }

    public int GetMessageTextCount()
    {
        return this.TotalMessageText.Count;
    }

    public void ResetMessageText(bool messageDestory = false)
    {
        for (int i = 0; i < this.TotalMessageText.Count; i++)
        {
            if (messageDestory)
            {
                UnityEngine.Object.Destroy(this.TotalMessageText[i].MessageText.gameObject);
            }
            else
            {
                this.TotalMessageText[i].Reset();
            }
        }
        this.TotalMessageText.Clear();
    }

    /// <summary>
    /// Returns the first free segment, marking it in use. If every segment is in use, a new label
    /// is created from the template and appended.
    /// </summary>
    public CMessageProcess.CMessageText GetEmptyMessageText(CMessageProcess.CMessageText _OldMessage = null)
    {
        int i = 0;
        for (; i < this.TotalMessageText.Count; i++)
        {
            if (!this.TotalMessageText[i].Progress)
            {
                this.TotalMessageText[i].Progress = true;
                return this.TotalMessageText[i];
            }
        }
        CMessageProcess.CMessageText messageText = new CMessageProcess.CMessageText();
        // The name carries the segment's index in the list; the label goes on layer 8, under the
        // message root.
        GameObject gameObject = new GameObject("event_txt" + i.ToString())
        {
            layer = 8
        };
        gameObject.transform.parent = this.TransformMessageRoot.transform;
        gameObject.transform.localRotation = (this.OriginMessageLabel.transform.localRotation);
        gameObject.transform.localScale = (this.OriginMessageLabel.transform.localScale);
        gameObject.transform.position = this.TransformMessageRoot.transform.position;
        messageText.MessageText = (UILabel)gameObject.AddComponent(typeof(UILabel));
        messageText.MessageText.Copy(this.OriginMessageLabel);
        messageText.Progress = true;
        this.TotalMessageText.Add(messageText);
        // Only a newly made segment takes _OldMessage's colour; a reused segment keeps its own.
        if (_OldMessage != null && _OldMessage.MessageText != null)
        {
            messageText.MessageText.color = _OldMessage.MessageText.color;
        }
        return messageText;
    }

    /// <summary>
    /// Characters shown by the segments before _Message in list order. If _Message is not in the
    /// list, the result is the total over all segments.
    /// </summary>
    private int GetProgresLengthCount(CMessageProcess.CMessageText _Message)
    {
        int num = 0;
        for (int i = 0; i < this.TotalMessageText.Count; i++)
        {
            if (this.TotalMessageText[i] == _Message)
            {
                return num;
            }
            num += this.TotalMessageText[i].ProgresMessageLenghtCount;
        }
        return num;
    }

    /// <summary>
    /// Width taken on _Message's line by the segments listed before it.
    /// </summary>
    private float GetNextLineWidth(CMessageProcess.CMessageText _Message)
    {
        float num = 0f;
        for (int i = 0; i < this.TotalMessageText.Count; i++)
        {
            if (this.TotalMessageText[i] == _Message)
            {
                return num;
            }
            if (this.TotalMessageText[i].Line == _Message.Line)
            {
                num += this.TotalMessageText[i].FixedpressionWidth;
            }
        }
        return num;
    }

    /// <summary>
    /// Total width of every segment on the current line.
    /// </summary>
    private float GetProgresLineWidth()
    {
        float num = 0f;
        for (int i = 0; i < this.TotalMessageText.Count; i++)
        {
            if (this.TotalMessageText[i].Line == this.NowDrawLine)
            {
                num += this.TotalMessageText[i].FixedpressionWidth;
            }
        }
        return num;
    }

    /// <summary>
    /// Runs only after a touch has moved NowDrawLine past TotalLine onto an odd line. It hides
    /// in-use segments from the front of the list while they sit on earlier lines, and stops at the
    /// first one that does not.
    /// </summary>
    private void NextPage()
    {
        if (this.TotalLine < this.NowDrawLine && this.NowDrawLine % 2 == 1)
        {
            for (int i = 0; i < this.TotalMessageText.Count; i++)
            {
                if (this.TotalMessageText[i].Progress && this.TotalMessageText[i].Line <= this.NowDrawLine - 1)
                {
                    this.TotalMessageText[i].MessageText.gameObject.SetActive(false);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Finds the UISprite under the message root and records its current position and scale as the
    /// full-size baseline. BackSpriteAutoScale resets to that baseline on each call before
    /// shrinking, so this must run first.
    /// </summary>
    public void SetBackSpriteAutoScaleHeight(bool _Active)
    {
        this.AutoBackSpriteScale = _Active;
        this.BackSprite = (UISprite)this.TransformMessageRootCache.GetComponentInChildren(typeof(UISprite));
        this.OriginPosition = this.BackSprite.transform.localPosition;
        this.OriginScale = this.BackSprite.transform.localScale;
        this.BackSpriteAutoScale();
    }

    public void BackSpriteAutoScale()
    {
        if (this.AutoBackSpriteScale)
        {
            this.BackSprite.transform.localPosition = this.OriginPosition;
            this.BackSprite.transform.localScale = this.OriginScale;
            Vector3 value = this.OriginPosition;
            Vector3 value2 = this.OriginScale;
            // Lines not yet used shrink the sprite by one line height each and shift it up by half
            // that, keeping one edge fixed. Example: TotalLine 4 and line 2 at height 15 give a
            // scale drop of 30 and a raise of 15. No shrink is applied once the line count
            // passes TotalLine.
            int b = this.TotalLine;
            b = Mathf.Max(0, b - this.NowDrawLine);
            value.y += this.SizeFontIntervalHeight * 0.5f * (float)b;
            value2.y -= this.SizeFontIntervalHeight * (float)b;
            this.BackSprite.transform.localPosition = value;
            this.BackSprite.transform.localScale = value2;
        }
    }

    /// <summary>
    /// _width is the line width limit, _height the line height, and _Line the number of lines per
    /// page.
    /// </summary>
    public void SetFontInterval(float _width, float _height, byte _Line)
    {
        this.SizeWidthContent = _width;
        this.SizeFontIntervalHeight = _height;
        this.TotalLine = _Line;
    }

    /// <summary>
    /// Outcome of the last typing run: m_eFail is 0 while nothing failed.
    /// </summary>
    public struct stState
    {
        public int m_eFail;
    }

    public stState g_enState;
}
public class CTalkInfo
{
    public Texture2D Portrate;

    public string Content = string.Empty;

    public string AttachResName = string.Empty;

    public string NpcName = string.Empty;

    public string NpcTitle = string.Empty;
}
/// <summary>
/// Stats and combat state of a unit: base stats from its card, current gauges, and hit, death and
/// removal flags.
/// </summary>
public class CUnitInfo
{
    public long CharacterID;

    public bool MAIN;

    public stCardInfo CharInfo;

    public float STAT_CHA;

    public float CUR_EXP;

    public float CUR_HP;

    public float CUR_SP;

    public float CUR_BOOSTER;

    public float CUR_FATIGUE;

    public float CUR_GAUGE;

    public bool lbPet;

    public bool lbChar;

    public bool lbCPetOwnerClient;

    public int lnItemSerial;

    public int lnIndex;

    public float BODY;

    public float CHARM;

    public float HEART;

    public float WIT;

    public float HAND;

    public float HP_R;

    public float SP_R;

    public float EGO;

    public float CHA;

    public float LUCK;

    public CUnitInfo()
    {
    }

    public void OnDestroy()
    {
    }

    public void Init()
    {
    }

    public CUnitInfo CloneUnitInfo()
    {
        return null;
    }

    /// <summary>
    /// Restores STAT_CHA from the card only when the card has bonus points. It returns true in
    /// every case.
    /// </summary>
    public bool ResetStatsPoint()
    {
        if (this.CharInfo.BONUS_POINT != 0)
        {
            this.STAT_CHA = this.CharInfo.STAT_CHA;
        }
        return true;
    }

    public float ATK;

    public float DEF;

    public float MaxHP;

    public bool m_bDie;

    public bool m_bHit;

    public bool m_bBertha;

    public bool m_bCaptured;

    public bool m_bMotionStop;

    public float m_fCrashDelayTime;

    public float m_fUnbeatableTime;

    public int m_nAttackerInstanceID;

    public int m_nAttackSkillCardID;

    /// <summary>
    /// Set when the map script takes the unit off the field (destroyMonster, a removed wave); it
    /// fades out and is removed a moment later.
    /// </summary>
    public bool m_bRemove;
}
/// <summary>
/// A user as the client keeps it: profile text, server info, play toggles, the input samples
/// exchanged for sync, and a CUserInfo holding the player list.
/// </summary>
public class CUser
{
    public byte FriendCount;

    public byte NeedFatigue;

    public long ServerTime;

    public byte ServerChannel;

    /// <summary>
    /// The user's id, also the key of this user in CUserControl's user table: a local seq from
    /// CreateUserSeq until EditUserSeq swaps in the server's id.
    /// </summary>
    public long AccountID;

    public bool send;

    public short somXOR;

    public short somShapShiftID;

    public CUserInfo User_Info;

    public bool UseSkillInputOn;

    public bool UseSkillWait;

    public bool AutoAttackOn;

    public bool AutoMoveOn;

    public bool StateUp;

    public bool SP_HPRecoveryOn;

    public bool skill_use;

    public string Name = string.Empty;

    public string Title = string.Empty;

    public string BANG_NAME = string.Empty;

    public string MyNote = string.Empty;

    public CInputSynk MyInputSnyk = new CInputSynk();

    public CInputSynk OtherInputsnyk = new CInputSynk();

    public DateTime CharHuntBongUseDate = default(DateTime);

    public int MaxFatigue = 42;

    /// <summary>
    /// Demo builds play the tutorial steps on their own; a normal session leaves this off.
    /// </summary>
    public bool demo_mode;

    /// <summary>
    /// Starts the player list with one initialised CPlayerInfo, so Players is never empty for a new
    /// user.
    /// </summary>
    public CUser()
    {
        this.User_Info = new CUserInfo();
        CPlayerInfo cPlayerInfo = new CPlayerInfo();
        cPlayerInfo.Init();
        this.User_Info.Players.Add(cPlayerInfo);
    }

    public void OnDestroy()
    {
    }

    public string szUID = string.Empty;

    public bool bIsDisconnect;

    /// <summary>
    /// Last time this user was refreshed; RemoveUserDisconnect drops disconnected users idle for
    /// more than 1800 seconds after it.
    /// </summary>
    public DateTime updateTick = DateTime.Now;

    /// <summary>
    /// Flag the game-server login reply carries; the alarm (push) option is switched on when it is set.
    /// </summary>
    public bool bDisAccountStart;
}
/// <summary>
/// One input sample for sync: a mouse-event flag, a time, a button or skill pair and a position or
/// rotation vector, stored in packet form.
/// </summary>
public class CInputSynk
{
    public bool IsMouseEvent;

    public float Time;

    public PVPServer.CPVPPacket.PackVector2 Button = new PVPServer.CPVPPacket.PackVector2();

    public PVPServer.CPVPPacket.PackVector3 Pos_Rot_Cam = new PVPServer.CPVPPacket.PackVector3();

    public CInputSynk()
    {
    }

    public CInputSynk(bool ContolActive, float time, Vector2 SkillID, Vector3 _Pos_Rot_Cam)
    {
        this.IsMouseEvent = ContolActive;
        this.Time = time;
        this.Button.Copy(SkillID);
        this.Pos_Rot_Cam.Copy(_Pos_Rot_Cam);
    }

    /// <summary>
    /// Builds a sample with no time and a zero vector; only the flag and the button pair are
    /// carried.
    /// </summary>
    public CInputSynk(bool ContolActive, Vector2 SkillID)
    {
        this.IsMouseEvent = ContolActive;
        this.Time = 0f;
        this.Button.Copy(SkillID);
        float num = 0f;
        this.Pos_Rot_Cam.x.f = num;
        this.Pos_Rot_Cam.y.f = num;
        this.Pos_Rot_Cam.z.f = num;
    }

    /// <summary>
    /// Fills this object's existing Button and Pos_Rot_Cam through Assign; the references
    /// themselves are never replaced.
    /// </summary>
    public void Copy(CInputSynk _RECV)
    {
        this.IsMouseEvent = _RECV.IsMouseEvent;
        this.Time = _RECV.Time;
        this.Button.Assign(_RECV.Button);
        this.Pos_Rot_Cam.Assign(_RECV.Pos_Rot_Cam);
    }
}
