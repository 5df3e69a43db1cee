/*
 * Abstract base for the game's managers, each updated on the period passed to CPeriodUpdate.
 * Managers reach each other through a shared list indexed by EManagerID and set through
 * ManagerList. Subclasses supply OnDestroy, LoadFromFile, Init and Update.
 */
using System.Collections.Generic;

public abstract class CManager : CPeriodUpdate
{
    /// <summary>
    /// Holds the shared list of all managers, indexed by EManagerID, and stays null until it is set
    /// through ManagerList.
    /// </summary>
    List<CManager> m_pManagerList = null;
    EManagerID m_eManagerID;

/// <summary>
/// Each value is used directly as a list index. MI_VISUAL_MANAGER is pinned to 1, so it and
/// MI_START_INIT both map to slot 1, and the later names count up from there, making
/// MI_INPUT_MANAGER 3.
/// </summary>
public enum EManagerID
	{
		MI_GAME_MAIN,
		MI_START_INIT,
		MI_VISUAL_MANAGER = 1,
		MI_MAP_MANAGER,
		MI_INPUT_MANAGER,
		MI_TRIGGER_MANAGER,
		MI_AI_MANAGER,
		MI_UNIT_MANAGER,
		MI_MISSILE_MANAGER,
		MI_ITEM_MANAGER,
		MI_UI_MANAGER,
		MI_CAMERA_MANAGER,
		MI_SOUND_MANAGER,
		MI_REPLAY_MANAGER,
		MI_SIMULATION_MANAGER,
		MI_EVENT_STATE_MANAGER,
		MI_MAX
	}
	bool m_bInit;
	bool m_bUpdateEvent;

	public abstract void OnDestroy();

    public abstract void LoadFromFile();

    public abstract void Init();

    public abstract void Update();

    public CManager(CManager.EManagerID _eManagerID, float updateSecond)
        : base(updateSecond)
    {
        m_eManagerID = _eManagerID;
    }

    /// <summary>
    /// Does nothing by default, and subclasses override it when they need late work.
    /// </summary>
    public virtual void LateUpdate()
    {
    }

    public bool IsInit
    {
        get { return m_bInit; }
        set { m_bInit = value; }
    }



    /// <summary>
    /// Set by CGameMain when this manager got an Update this frame; its LateUpdate runs only then.
    /// </summary>
    public bool IsUpdateEvent
    {
        get { return m_bUpdateEvent; }
        set { m_bUpdateEvent = value; }
    }

    public List<CManager> ManagerList
    {
        get { return m_pManagerList; }
        set { m_pManagerList = value; }
    }

    public EManagerID ManagerID
    {
        get { return m_eManagerID; }
        set { m_eManagerID = value; }
    }

    /// <summary>
    /// Returns null while the shared list is unset.
    /// </summary>
    public CManager Manager(CManager.EManagerID _pManager)
    {
        if (m_pManagerList == null)
        {
            return null;
        }

        // An ID past the end of the list yields null instead of throwing an error.
        if ((int)_pManager < (m_pManagerList.Count))
        {
            return m_pManagerList[(int)_pManager];
        }

        return null;
    }

}
