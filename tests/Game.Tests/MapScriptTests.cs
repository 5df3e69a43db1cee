/*
 * Exercises the map script's step conditions, the stage time limit and the trigger manager
 * directly on a CGameMain or CTriggerManager built in code, with no scene loaded. Tests that build
 * a CGameMain first load the item tables through GameTables.Control. Recorded logs each lifecycle
 * call, so the trigger test can check both their order and their count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapScriptTests
{
    /// <summary>
    /// The overrides never call the base members, so they only record the name of each call in the
    /// order the manager makes it.
    /// </summary>
    sealed class Recorded : CTrigger
    {
        public List<string> Calls = new List<string>();
        public Recorded(float start, float duration, int index) : base(start, duration, index) { }
        public override void Start() => Calls.Add("start");
        public override void Update() => Calls.Add("update");
        public override void OnDestroy() => Calls.Add("destroy");
        public override void FinishUpdate() => Calls.Add("finish");
    }

    // The map script's step engine asks each condition of the step whether it is met.
    [Fact]
    public void KillConditionsCountTheirGroupsOrAllGroups()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
        var main = new CGameMain(CManager.EManagerID.MI_GAME_MAIN, 0f);
        var map = (CMapManager)main.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        map.ManagerList = main.ManagerList;   // as CGameMain.Init joins them (its UI manager needs the play scene)
        var destroy = new CMapConDestroy(new List<int> { 1, 2 }, 3);
        var destroyAny = new CMapConDestroy(null, 4);
        var survival = new CMapConSurvival(new List<int> { 1 }, 1);
        var gather = new CMapConGatherItem(3, 1);
        var remove = new CMapConRemove(new List<int> { 2 }, 1);

        map.AddKillCount(1, 2);
        Assert.Equal((false, false, false, false), (destroy.Condition(main), destroyAny.Condition(main), survival.Condition(main), gather.Condition(main)));
        map.AddKillCount(2, 1);
        // The null-list condition adds up every group: 2+1+1 = 4 meets its target of 4.
        map.AddKillCount(3, 1);
        Assert.Equal((true, true, false, true), (destroy.Condition(main), destroyAny.Condition(main), survival.Condition(main), gather.Condition(main)));
        Assert.False(remove.Condition(main));
        map.AddRemoveCount(2, 1);
        Assert.True(remove.Condition(main));
        Assert.True(new CMapConNone().Condition(main));
        Assert.False(new CMapConActionComplete(99).Condition(main));
    }

    // A stage's time limit stops while paused and takes added time either way.
    [Fact]
    public void TimeConditionKeepsItsRemainderWhilePaused()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
        var main = new CGameMain(CManager.EManagerID.MI_GAME_MAIN, 0f);   // game time stays 0
        var limit = new CMapConTime(5f);

        // While paused, the added 3 seconds go to the remainder (5+3 = 8) instead of running out.
        limit.Pause(main);
        limit.AddTime(3f);
        Assert.False(limit.Condition(main));
        Assert.Equal(8f, limit.nTime);
        limit.Continue();
        // 8-9 leaves -1, so the limit is met and the game mode's shared time-clear flag is set.
        limit.AddTime(-9f);
        Assert.True(limit.Condition(main));
        Assert.True(CSingleton<CClient>.Instance.GameMode.m_bTimeClear);
    }

    // Skills, waves and effects hand timed triggers to the trigger manager, which runs them each frame.
    [Fact]
    public void TriggersStartOnceRunUntilTheirEndAndWaitWhilePaused()
    {
        var triggers = new CTriggerManager(CManager.EManagerID.MI_TRIGGER_MANAGER, 0f);
        float t = Time.time;
        var a = new Recorded(t + 1f, 2f, 7);
        var b = new Recorded(t + 1f, 10f, 8);
        triggers.CreateTrigger(a);
        // The second create of the same trigger adds no second start or second set of calls, as
        // the counts below show.
        triggers.CreateTrigger(a);
        triggers.CreateTrigger(b);

        // At t, before the start at t+1, the manager still calls FinishUpdate.
        triggers.Update();
        Assert.Equal(new[] { "finish" }, a.Calls);
        EngineHost.RunFrame(1.5f);
        triggers.Update();
        EngineHost.RunFrame(1f);
        triggers.Update();
        // At t+1.5 it starts and updates; at t+2.5 it only updates.
        Assert.Equal(new[] { "finish", "start", "update", "finish", "update", "finish" }, a.Calls);
        EngineHost.RunFrame(1f);
        // At t+3.5 it is past its end at t+3, so its last update is followed by destroy, and later
        // Updates call it no more.
        triggers.Update();
        Assert.Equal(new[] { "update", "destroy" }, a.Calls.GetRange(6, 2));
        triggers.Update();
        Assert.Equal(8, a.Calls.Count);

        triggers.ActivateAllTrigger(false);
        EngineHost.RunFrame(4f);
        triggers.Update();
        // Four paused seconds push b's end from t+11 to t+15.
        Assert.Equal(t + 15f, b.FinishTime, 3);
        triggers.ActivateAllTrigger(true);
        triggers.RemoveTrigger(8);
        // Removing by index destroys b at once, and the next Update calls it no more.
        Assert.Equal("destroy", b.Calls[^1]);
        triggers.Update();
        Assert.Equal("destroy", b.Calls[^1]);
    }

    // Hits recolour a unit's outline through a timed trigger, which on a PvP map recolours its player's item too; a
    // source unit gone by then leaves the outline's recolour alone, without an error.
    [Fact]
    public void ShaderColourTriggerOnAPvpMapRunsWhenItsUnitIsGone()
    {
        GameTables.Control<CItemControl>(CControl.EControlID.CI_START_INIT);
        var main = new CGameMain(CManager.EManagerID.MI_GAME_MAIN, 0f);
        var triggers = (CTriggerManager)main.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        triggers.ManagerList = main.ManagerList;
        CGameMode mode = CSingleton<CClient>.Instance.GameMode;
        // The game mode is a shared singleton, so the finally block restores the normal map type
        // for the tests that follow.
        mode.SetMapType(stMapInfo.e_Type.pvp, 0, false);
        try
        {
            // Its window ended a second ago, so the first Update runs it through to its end.
            triggers.CreateTrigger(new CTriggerChangeShaderColor(Time.time - 2f, 1f, 99, 0, "m4story/outline", "_Color", Color.white));
            Assert.Null(Record.Exception(() => triggers.Update()));
        }
        finally { mode.SetMapType(stMapInfo.e_Type.normal, 0, false); }
    }
}
