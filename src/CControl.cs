/*
 * Abstract base for controls, each tagged with an EControlID and built with a float that goes to
 * the CPeriodUpdate base. Subclasses supply OnDestroy, LoadFromFile, Init and Update. Each control
 * holds a CUI reference and a dictionary of controls keyed by EControlID, through which it reaches
 * the others.
 */
using UnityEngine;
using System.Collections.Generic;




public abstract class CControl : CPeriodUpdate
{
    private CUI mUI;

    private EControlID m_eControlID;

    private Dictionary<EControlID, CControl> m_dicControl;

    /// <summary>
    /// CI_START_INIT and CI_ITEM_CONTROL both equal 0, so the members after them count from 1.
    /// CI_MAX is 21, one past CI_INTERFACE_CONTROL at 20.
    /// </summary>
    public enum EControlID
    {
        CI_START_INIT = 0,
        CI_ITEM_CONTROL = 0,
        CI_MAP_CONTROL,
        CI_UNIT_CONTROL,
        CI_SHOP_CONTROL,
        CI_VISUAL_CONTROL,
        CI_SOUND_CONTROL,
        CI_EVENT_CONTROL,
        CI_OPTION_CONTROL,
        CI_TUTORIAL_CONTROL,
        CI_DAILY_CONTROL,
        CI_FILE_CONTROL,
        CI_SKILL_CONTROL,
        CI_CARD_CONTROL,
        CI_USER_CONTROL,
        CI_CAMERA_CONTROL,
        CI_MAIL_CONTROL,
        CI_QUEST_CONTROL,
        CI_SYSTEM_MESSAGE_CONTROL,
        CI_LOADING_CONTROL,
        CI_NOTICE_CONTROL,
        CI_INTERFACE_CONTROL,
        CI_MAX,
    }

    public abstract void OnDestroy();
    public abstract void LoadFromFile();
    public abstract void Init();
    public abstract void Update();

    public CControl(EControlID kCID, float DPS)
        : base(DPS)
    {
        m_eControlID = kCID;
    }

    public CUI m_clsNGUIControlItem { get { return mUI; } set { mUI = value; } }
    public Dictionary<EControlID, CControl> Controls { get { return m_dicControl; } set { m_dicControl = value; } }
    public EControlID ControlID { get { return m_eControlID; } set { m_eControlID = value; } }

    /// <summary>
    /// Returns the control registered under eCID, or null when none is. Controls must be assigned
    /// before the first call, because looking up a key in a null dictionary throws.
    /// </summary>
    public CControl Control(EControlID eCID)
    {
        if (m_dicControl.ContainsKey(eCID))
        {
            return m_dicControl[eCID];
        }

        return null;
    }
}
