/*
 * Runs the per-frame loop for a fixed list of game subsystems and keeps the match clock. The
 * constructor registers this instance at index 0, followed by fourteen subsystems. Every loop over
 * the list starts at 1, so this instance never re-enters its own Init, Update, LateUpdate or
 * OnDestroy. Update first advances the clock, then flags and runs each subsystem whose update time
 * has come. LateUpdate runs only the flagged ones and clears the flag. Load completion is counted
 * until it equals the list size, and pauses freeze the clock by pushing its start time forward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGameMain : CManager
{
    /// <summary>
    /// Counter compared with managers.Count; with the fifteen entries built in the constructor,
    /// loading counts as complete at 15.
    /// </summary>
    private int loadCompleteCount;
    /// <summary>
    /// Time.time at which the match clock began, shifted forward during pauses; 0 means the clock
    /// has not started, which InitGameTime and GameTime() both rely on.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Start time in effect when the current pause began; StopTime adds the paused duration to it.
    /// </summary>
    private float resumeBaseTime;
    private float gameTime;
    /// <summary>
    /// Time.time when the current pause began, or 0 when no pause moment has been recorded yet.
    /// </summary>
    private float time;
    private List<CManager> managers;
    private bool isPaused;

    public CGameMain(CManager.EManagerID _ID, float _UPDATE_TIME) : base(_ID, _UPDATE_TIME)
    {
        this.managers = new List<CManager>();
        // Index 0 is this instance; the loops below skip it.
        this.managers.Add(this);
        this.managers.Add(new CVisualManager(CManager.EManagerID.MI_START_INIT, 0f));
        this.managers.Add(new CMapManager(CManager.EManagerID.MI_MAP_MANAGER, 0f));
        this.managers.Add(new CInputManager(CManager.EManagerID.MI_INPUT_MANAGER, 0f));
        this.managers.Add(new CTriggerManager(CManager.EManagerID.MI_TRIGGER_MANAGER, 0f));
        this.managers.Add(new CAIManager(CManager.EManagerID.MI_AI_MANAGER, float.MaxValue));
        this.managers.Add(new CUnitManager(CManager.EManagerID.MI_UNIT_MANAGER, 0f));
        this.managers.Add(new CMissileManager(CManager.EManagerID.MI_MISSILE_MANAGER, 0f));
        this.managers.Add(new CItemManager(CManager.EManagerID.MI_ITEM_MANAGER, 0f));
        this.managers.Add(new CUIManager(CManager.EManagerID.MI_UI_MANAGER, 0f));
        this.managers.Add(new CCameraManager(CManager.EManagerID.MI_CAMERA_MANAGER, 0f));
        this.managers.Add(new CSoundManager(CManager.EManagerID.MI_SOUND_MANAGER, 0f));
        this.managers.Add(new CReplayManager(CManager.EManagerID.MI_REPLAY_MANAGER, 0f));
        this.managers.Add(new CSimulationManager(CManager.EManagerID.MI_SIMULATION_MANAGER, 0f));
        this.managers.Add(new CEventStateManager(CManager.EManagerID.MI_EVENT_STATE_MANAGER, 0f));
        ManagerList = this.managers;
    }

    private void ClearManager()
    {
        // Starts at 1 so OnDestroy is not called on this instance, whose own OnDestroy calls back
        // into this method.
        for (int i = 1; i < this.managers.Count; i++)
        {
            this.managers[i].OnDestroy();
            this.managers[i] = null;
        }
        this.managers.Clear();
    }

    public void ContinueGameTime()
    {
        if (this.isPaused)
        {
            this.isPaused = false;
            // Keeps the shift accumulated during the pause as the new base; resetting time lets
            // the next pause record its own start moment.
            this.resumeBaseTime = this.startTime;
            this.time = 0f;
        }
    }

    public float GameTime()
    {
        // Before the clock has started, report 0 rather than a stale gameTime.
        if (this.startTime == 0f)
        {
            return 0f;
        }
        return this.gameTime;
    }

    /// <summary>
    /// While playing and not heading to the result state, UpdateGameTime overwrites this value on
    /// the next Update, so a set value only persists outside that state.
    /// </summary>
    public void GameTime(float _SET_TIME)
    {
        this.gameTime = _SET_TIME;
    }

    public bool IsManagerLoadComplete()
    {
        // The count includes this instance, so its own LoadFromFile call is needed for completion.
        return (((int) this.managers.Count) == this.loadCompleteCount);
    }

    public void AddManagerLoadComplete()
    {
        this.loadCompleteCount++;
    }

    public override void Init()
    {
        // Each subsystem receives the shared list before its Init, in list order.
        for (int i = 1; i < this.managers.Count; i++)
        {
            this.managers[i].ManagerList = this.managers;
            this.managers[i].Init();
        }
    }

    private void InitGameTime()
    {
        // The clock starts only once, after the fade-in timer exposed by WaitingTime has run out
        // during play; the startTime == 0 test makes later frames skip this.
        if ((((CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING) && (CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT)) && (CSingletonMono<CGamePlay>.Instance.WaitingTime <= 0f)) && (this.startTime == 0f))
        {
            this.startTime = Time.time;
            this.resumeBaseTime = this.startTime;
        }
    }

    public override void LateUpdate()
    {
        for (int i = 1; i < this.managers.Count; i++)
        {
            if (this.managers[i].IsUpdateEvent)
            {
                this.managers[i].IsUpdateEvent = false;
                this.managers[i].LateUpdate();
            }
        }
    }

    public override void LoadFromFile()
    {
        // Looks up the manager registered as MI_GAME_MAIN and counts one completed load for it.
        CGameMain main = (CGameMain) this.Manager(CManager.EManagerID.MI_GAME_MAIN);
        main.AddManagerLoadComplete();
    }

    public void PauseGameTime()
    {
        if (!this.isPaused)
        {
            this.isPaused = true;
            // Clearing time makes StopTime record the first paused frame as the pause moment.
            this.time = 0f;
        }
    }

    private void StopTime()
    {
        // Freezing applies only outside PVP network mode, for either a manual pause or the game
        // mode's own pause flag.
        if (!CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork() && (CSingleton<CClient>.Instance.GameMode.m_bIsPaused || this.isPaused))
        {
            if (this.time == 0f)
            {
                this.time = Time.time;
            }
            // Example: resumeBaseTime 10, pause recorded at 50; at 53 startTime becomes 13, so
            // gameTime = 53 - 13 = 40, the same as at the pause.
            this.startTime = this.resumeBaseTime + (Time.time - this.time);
        }
    }

    public override void Update()
    {
        // Clock steps run before the subsystems so they read this frame's gameTime.
        this.InitGameTime();
        this.StopTime();
        this.UpdateGameTime();
        CSingleton<CRandomTable>.Instance.Update();
        for (int i = 1; i < this.managers.Count; i++)
        {
            if (this.managers[i].IsNowUpdateTime(Time.time))
            {
                this.managers[i].IsUpdateEvent = true;
                this.managers[i].Update();
            }
        }
    }

    private void UpdateGameTime()
    {
        if ((CSingleton<CState>.Instance.curState == CState.E_EVENT_STATES.ESTATE_PLAYING) && (CSingleton<CState>.Instance.changeState != CState.E_EVENT_STATES.ESTATE_RESULT))
        {
            // Outside the playing state gameTime keeps its last value.
            this.gameTime = Time.time - this.startTime;
        }
    }

    public override void OnDestroy()
    {
        this.ClearManager();
        this.managers = null;
    }

    public int IsManagerLoadCompleteCount
    {
        get
        {
            return this.loadCompleteCount;
        }
        set
        {
            // Lets callers reset or adjust the load counter directly.
            this.loadCompleteCount = value;
        }
    }

    public bool IsManualPause
    {
        get
        {
            // Reports only the manual pause flag, not the game mode's pause.
            return this.isPaused;
        }
    }

    /// <summary>
    /// Left false: the orbit camera then sways the equipment while it keeps a locked target.
    /// </summary>
    public bool isBuilt;
}
