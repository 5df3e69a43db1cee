using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestSetup;

// Stage play as a user plays it from the title: the mission screen and the ready popup, the start and the loading,
// then aiming and shooting to a win and its result, an equipped skill, the last arrow, running out of time to a loss
// and its result, or giving up.
public class StagePlayTests
{
    static CManager Manager(CManager.EManagerID id) => CSingletonMono<CGamePlay>.Instance.Manager(id);

    // Frames one by one until done (for what shows only a few frames).
    static void FrameUntil(PlayerRun run, Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
            run.Player.Wait(PlayerHost.FrameStep);
        Assert.True(done(), "timed out");
    }

    // The end screen's next button to the result, whose counts run (the rank, the gold, the experience bar) until its
    // help shows; a PVP match's rows and marks stay hidden.
    static void OpenResult(PlayerRun run)
    {
        run.Do("click btt_go_to_nextresult");
        run.WaitUntil(() => Application.loadedLevelName == "result" && run.Shows("txt_help"));
        Assert.Equal(("Lv. 10", "49%"), (run.Text("txt_Lv"), run.Text("txt_exp_num")));
        Assert.False(run.Shows("pvp_victory_set") || run.Shows("pvp_rate_set") || run.Shows("result_pvp_win"));
    }

    [Fact]
    public void StageSelectTotalsTheConsumablesAndTheStartTakesWhatTheyCost()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToLobby();
        run.Do("click Btt_select_mission");
        run.WaitUntil(() => run.Shows("Btt_go_mission1"));

        // The survival room cleared at rank C opens survival, whose popup shows the clear's reward point.
        run.Do("click Btt_Survival");
        run.WaitUntil(() => run.Text("txt_mission_name") == "Survival");
        Assert.True(run.Shows("lottery_point_01"));
        run.Do("click Btt_Close");

        run.Do("click Btt_go_mission1");
        run.WaitUntil(() => run.Shows("consume_set_item_Checkbox600002"));
        run.Do("click consume_set_item_Checkbox600002");
        run.WaitUntil(() => run.Text("consume_set_txt_consume_cash_num") == "5", 5);

        run.Do("click Btt_play_ready");
        FrameUntil(run, () => run.Text("Loading_set_txt_hint") is { Length: > 0 });
        Assert.Contains(run.Text("Loading_set_txt_hint"), File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "loading_text.xml")));
        run.WaitUntil(() => Application.loadedLevelName == "GamePlay" && run.Text("mission_value_0") is { Length: > 0 });

        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        Assert.Equal((95, 5000, 4), (user.Cash, user.Gold, user.Energy));
        Assert.Equal(new List<int> { 600002 }, user.ConsumeItemIds);
        Assert.StartsWith("play-1-", user.play_key);
    }

    // The result of the win: the kills of the play, the server's rank, gold and reward draws, which lead on to the
    // mission reward board, where one is drawn.
    [Fact]
    public void AimingAndShootingWinsStageOneWithTheFinishingShotThenTheResultAndTheRewardBoard()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        var units = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var replay = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);
        Assert.True(run.Shows("Joystick_attack0") && run.Shows("Btt_option") && run.Shows("score_num"));

        // A short drag turns the aim a little left, across the monsters' way; each shot is charged a little.
        run.Do("drag 640 360 615 360");
        var monsters = new List<CUnit>();
        for (int i = 0; i < 40 && run.Text("mission_value_0") != "3 / 3"; i++)
        {
            monsters = units.UserList.FindAll(u => u.UnitType == CUnit.e_UnitType.monster);
            run.Do("press Joystick_attack0");
            run.Player.Wait(0.6f);
            run.Do("release Joystick_attack0");
        }
        Assert.Equal("3 / 3", run.Text("mission_value_0"));
        Assert.Equal("3", run.Text("score_num"));

        // The finishing shot: time slows and the camera looks along the killing shot's way to its target.
        FrameUntil(run, () => replay.m_eReplayState == E_REPLAY_STATES.REPLAY_PLAYWAIT);
        Assert.Equal(0.5f, Time.timeScale);
        Transform camera = GameObject.Find("Main Camera").transform;
        Assert.Contains(monsters, m => m.UnitInfo?.CUR_HP <= 0 && Vector3.Dot(camera.forward, (m.v3OffsetOrgBoundCenter - camera.position).normalized) > 0.95f);

        run.WaitUntil(() => run.Shows("text_winresult") && run.Shows("btt_go_to_nextresult"));
        Assert.False(run.Shows("text_loseresult"));
        OpenResult(run);
        Assert.Equal(("3", "0", "2", "150"), (run.Text("number_kill"), run.Text("number_lost"), run.Text("number_reward_lottery"), run.Text("reward_gold_num")));
        Assert.True(run.Shows("result_rank") && run.Shows("lottery_point_03") && !run.Shows("lottery_point_04"));

        // Escape opens the level reached's share popup, whose continue button leaves the result.
        run.Do("key Escape", "wait 1.2", "click popup_Btt_continue_levelup");
        run.WaitUntil(() => Application.loadedLevelName == "lottery" && run.Text("pick_count_num_00") == "1");
    }

    // A necklace and a ring with skills, equipped in the inventory: in play each slot shows the gauge of its skill's
    // uses (one, two); the necklace's button arms its skill (its start sound), the next shot lets the skill's missile go
    // and spends its one use, which empties its own gauge alone, and the button arms it no more. The ring's slow shows its
    // floating text at each use.
    [Fact]
    public void TheEquippedNecklacesSkillFiresAndSpendsItsUseFromItsOwnGauge()
    {
        string item = "{ \"uidx\": 3, \"idx\": 2, \"kind\": 2, \"level\": 1, \"point\": 1, \"kindCount\": 1 }";
        using var servers = new StandInServers(Data(item,
            item + ", { \"uidx\": 4, \"idx\": 300001, \"kind\": 1, \"level\": 1, \"point\": 1, \"upPrice\": 300001, \"kindCount\": 1 }"
            + ", { \"uidx\": 5, \"idx\": 400002, \"kind\": 1, \"level\": 1, \"point\": 1, \"upPrice\": 400002, \"kindCount\": 1 }"));
        var run = new PlayerRun("Title");
        run.ToStageOne(() =>
        {
            run.OpenEgg();
            run.Do("click Btt_inventory");
            run.WaitUntil(() => run.Text("txt_item_title902") == "Hunter Bow");
            foreach (var (tab, title) in new[] { ("amulet", "Knocks the target down."), ("ring", "Three arrows that slow the target.") })
            {
                run.Do("click Btt_inven_main_" + tab);
                run.WaitUntil(() => run.Text("txt_item_title901") == title);
                run.Do("click Btt_inven901", "click Btt_equip");
                run.WaitUntil(() => run.Shows("txt_equip901"));
            }
            run.Do("key Escape");
            run.WaitUntil(() => run.Shows("Btt_select_mission"));
        });
        CPlayerInfo player = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).GetUserUnit().PlayerInfo;
        CPlayerInfo.cEquipSkill skill = player.GetEquipSkill(0);
        float Fill(string gauge) => run.Shows(gauge) ? run.Player.Find(gauge).GetComponent<UISprite>().fillAmount : -1;
        Assert.Equal((1f, 1f), (Fill("skill_bar_fill0_1"), Fill("skill_bar_fill1_2")));

        run.Do("press btt_skill_set0", "release btt_skill_set0");
        Assert.True(run.Shows("fx_skill_start") && player.m_UseSkillIndex == 0);
        for (int i = 0; i < 5 && skill.m_iLeftCount > 0; i++)
            run.Do("press Joystick_attack0", "wait 0.6", "release Joystick_attack0", "wait 0.6");
        Assert.True(run.Shows("fx_skill_shot"));
        Assert.Equal(0, skill.m_iLeftCount);
        Assert.Equal((0f, 1f), (Fill("skill_bar_fill0_1"), Fill("skill_bar_fill1_2")));
        run.Do("press btt_skill_set0", "release btt_skill_set0");
        Assert.Equal(255, player.m_UseSkillIndex);

        // The ring's two uses slow what their arrows hit, each with a floating "slow" text; the second use's texts are the
        // first's, back from the pool, and show their sprite again.
        CPlayerInfo.cEquipSkill ring = player.GetEquipSkill(1);
        var units = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        List<string> ShownTexts() => run.Player.Show().Split('\n')
            .Where(line => line.Trim().StartsWith("UISprite_txt_set(Clone)|") && !line.Contains("(hidden)")).ToList();
        var firstTexts = new List<string>();
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        for (int use = 2; use > 0; use--)
        {
            // (The monsters stand still, so that none shoots, and the wait lets every arrow in flight end, so that none
            // meets the use's one arrow or hurts a monster after this. Then they are at full HP, so that no arrow kills,
            // which shows no text, and the first of them is centred on the aim line, so that the use's arrow hits it.)
            units.ActivateAllUnit(false, true);
            run.Do("wait 3");
            List<CUnit> monsters = units.UserList.FindAll(u => u.UnitType == CUnit.e_UnitType.monster && !u.UnitInfo.m_bDie);
            monsters.ForEach(u => u.UnitInfo.CUR_HP = u.UnitInfo.MaxHP);
            Ray aim = camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            Vector3 centre = monsters[0].v3OffsetOrgBoundCenter;
            Vector3 onAim = aim.origin + aim.direction * Vector3.Dot(centre - aim.origin, aim.direction);
            monsters[0].Visual.cGameObj.transform.position = monsters[0].Move.m_Position += onAim - centre;
            monsters[0].ResetMoveSpeed();
            run.Do("press btt_skill_set1", "release btt_skill_set1");
            for (int i = 0; i < 5 && ShownTexts().Count == 0; i++)
            {
                run.Do("press Joystick_attack0", "wait 0.6", "release Joystick_attack0");
                for (int frame = 0; frame < 40 && ShownTexts().Count == 0; frame++)
                    run.Player.Wait(PlayerHost.FrameStep);
            }
            Assert.NotEmpty(ShownTexts());
            foreach (string text in ShownTexts())
            {
                string root = text.Trim().Split(' ')[0];
                Assert.True(run.Shows("UISprite_txt" + root.Substring(root.IndexOf('|'))), root);
                if (use == 1)
                    Assert.Contains(root, firstTexts);
                firstTexts.Add(root);
            }
        }
        Assert.Equal(0, ring.m_iLeftCount);
    }

    // The stage's last arrow, or the player's death under the monsters' shots, ends it lost: the result shows the lost
    // text alone.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLastArrowOrThePlayersDeathEndsTheStageLost(bool lastArrow)
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        CPlayerInfo player = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).GetUserUnit().PlayerInfo;
        if (lastArrow)
        {
            player.m_iArrowCount = 1;
            for (int i = 0; i < 5 && player.m_iArrowCount > 0; i++)
                run.Do("press Joystick_attack0", "wait 0.6", "release Joystick_attack0", "wait 0.6");
        }
        else
        {
            // A hit that leaves 30 % or less (the monsters here take 1 a hit) shows the low-HP overlay; the killing hit
            // removes it.
            player.CUR_HP = 2;
            run.WaitUntil(() => run.Shows("Fx_blood(Clone)"));
            Assert.Equal(1f, player.CUR_HP);
        }
        run.WaitUntil(() => run.Shows("btt_go_to_nextresult"));
        Assert.True(run.Shows("text_loseresult"));
        Assert.False(run.Shows("text_winresult") || run.Shows("text_completed_setresult") || run.Shows("Fx_blood(Clone)"));
    }

    // The result of the loss: no rank and no draws, so Escape leads back to the mission select at the new level.
    [Fact]
    public void StageOneIsLostWhenTheTimeRunsOutWhileTheMonstersHitThenTheResultLeadsBackToTheMissions()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        // This run's copy of stage 1's script gives 15 seconds instead of 180.
        string script = Path.Combine(Application.streamingAssetsPath, "Map", "stage_1.xml");
        File.WriteAllText(script, File.ReadAllText(script).Replace("시간=\"180\"", "시간=\"15\""));
        run.ToStageOne();
        CUnit player = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).GetUserUnit();
        Assert.Equal("204/204", run.Text("uilabel_hp"));

        run.WaitUntil(() => run.Shows("btt_go_to_nextresult"));
        // Meanwhile the monsters have come near and their shots hit, as the HP shows.
        Assert.True(player.PlayerInfo.CUR_HP < 204);
        Assert.Equal((int)player.PlayerInfo.CUR_HP + "/204", run.Text("uilabel_hp"));
        Assert.Equal("00:00", run.Text("mission_value_3"));
        Assert.True(run.Shows("text_loseresult"));
        Assert.False(run.Shows("text_winresult"));
        OpenResult(run);
        Assert.Equal(("0", "1,502", "150", "40"), (run.Text("number_reward_lottery"), run.Text("number_total_point"), run.Text("number_reward_gold"), run.Text("number_reward_exp")));

        run.Do("key Escape", "wait 1.2", "click popup_Btt_continue_levelup");
        run.WaitUntil(() => Application.loadedLevelName == "select_mission_re" && run.Text("Lv_count") == "10");
    }

    // The stage's wave summons its monsters; a wave placed at random over fewer regen points than its summons uses the
    // points again once each is taken, so all of them come.
    [Fact]
    public void ARandomlyPlacedWaveWithMoreSummonsThanRegenPointsSummonsThemAll()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        // This run's copy of the wave table gives stage 1's wave three summons placed at random over its one point w1.
        string table = Path.Combine(Application.streamingAssetsPath, "Map", "wave_table.xml");
        File.WriteAllText(table, File.ReadAllText(table).Replace(
            "random_place=\"0\" count=\"2\" regen_delay=\"3\" remove_mon=\"0\" wave_count=\"1\" regen_1=\"w1\" regen_2=\"w2\"",
            "random_place=\"2\" count=\"3\" regen_delay=\"3\" remove_mon=\"0\" wave_count=\"1\" regen_1=\"w1\""));
        run.ToStageOne();
        var units = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        run.Do("wait 3");
        // The script's own monster at point 1 and the wave's three.
        Assert.Equal(4, units.UserList.Count(u => u.UnitType == CUnit.e_UnitType.monster));
    }

    // The stage's monsters walk to the player; one whose walk state is run (as its escape skills set it) runs instead.
    [Fact]
    public void AMonsterSetToRunRunsWhenItMoves()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        var units = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        run.WaitUntil(() => units.UserList.Any(u => u.UnitType == CUnit.e_UnitType.monster));
        CUnit monster = units.UserList.First(u => u.UnitType == CUnit.e_UnitType.monster);
        monster.MonsterInfo.m_eWalkState = CMonsterInfo.e_WalkState.run;
        FrameUntil(run, () => monster.AnimForceState == CAnimatorController.e_State.Run);
    }

    // The play's option button pauses the stage with the give-up popup: its NO plays on, its OK tells the game server
    // the game ended (C_GS_GAME_END) and goes back to the lobby.
    [Fact]
    public void PauseResumesOrGivesUpToTheLobby()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        run.Do("wait 2", "click Btt_option");
        Assert.Equal("Give up", run.Text("txt_popup_set_ok_no_contents0"));
        string time = run.Text("mission_value_3");
        run.Do("wait 2");
        Assert.Equal(time, run.Text("mission_value_3"));

        run.Do("click Btt_popup_set_ok_no_no0", "wait 2");
        Assert.NotEqual(time, run.Text("mission_value_3"));
        run.Do("click Btt_option", "click Btt_popup_set_ok_no_ok0");
        run.WaitUntil(() => Application.loadedLevelName == "Main" && run.Shows("Btt_select_mission"));
        Assert.Contains("<- C_GS_GAME_END", servers.Log);
    }
}
