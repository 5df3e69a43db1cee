using System.IO;
using UnityEngine;
using Xunit;

// The end of a stage or a match: the result screen with the game server's values, the way on to the reward board
// or back to the mission select, and the tutorial that a new account plays.
public class ResultTutorialTests
{
    static CMapManager Map => (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);

    // The end screen's next button to the result, whose counts run (the rank, the gold, the experience bar) until its
    // help shows.
    static void OpenResult(PlayerRun run)
    {
        run.WaitUntil(() => run.Shows("btt_go_to_nextresult"));
        run.Do("click btt_go_to_nextresult");
        run.WaitUntil(() => Application.loadedLevelName == "result" && run.Shows("txt_help"));
        Assert.Equal(("Lv. 10", "49%"), (run.Text("txt_Lv"), run.Text("txt_exp_num")));
    }

    // A won stage: the kills of the play reach the result, the rank and the reward draws come from the server, and
    // the draws lead to the mission reward board, where one is drawn.
    [Fact]
    public void WonStageShowsItsResultAndLeadsToTheRewardBoard()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        run.Do("drag 640 360 615 360");
        for (int i = 0; i < 40 && run.Text("mission_value_0") != "3 / 3"; i++)
            run.Do("press Joystick_attack0", "wait 0.6", "release Joystick_attack0");
        OpenResult(run);
        Assert.Equal(("3", "0", "2", "150"), (run.Text("number_kill"), run.Text("number_lost"), run.Text("number_reward_lottery"), run.Text("reward_gold_num")));
        Assert.True(run.Shows("result_rank") && run.Shows("lottery_point_03") && !run.Shows("lottery_point_04"));

        // Escape opens the level reached's share popup, whose continue button leaves the result.
        run.Do("key Escape", "wait 1.2", "click popup_Btt_continue_levelup");

        run.WaitUntil(() => Application.loadedLevelName == "lottery" && run.Text("pick_count_num_00") == "1");
    }

    // A stage lost by time: no rank and no draws, so Escape leads back to the mission select at the new level.
    [Fact]
    public void LostStageShowsItsResultAndLeadsBackToTheMissionsAtTheNewLevel()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        ((CMapConTime)Map.GetMapCondition(3)).AddTime(-180f);
        OpenResult(run);
        Assert.Equal(("0", "1,502", "150", "40"), (run.Text("number_reward_lottery"), run.Text("number_total_point"), run.Text("number_reward_gold"), run.Text("number_reward_exp")));

        run.Do("key Escape", "wait 1.2", "click popup_Btt_continue_levelup");

        run.WaitUntil(() => Application.loadedLevelName == "select_mission_re" && run.Text("Lv_count") == "10");
    }

    // A PVP match's result: the server's reply sets the account's totals, which the result screen saves.
    [Fact]
    public void PvpResultTakesTheAccountsNewTotalsFromTheServer()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToLobby();
        CSingleton<CClient>.Instance.GameMode.SetMapType(stMapInfo.e_Type.pvp, 0, true);
        CSingleton<CClient>.Instance.GameMode.m_bWin = true;
        var lobby = (CUI)Object.FindObjectOfType(typeof(CUI));
        lobby.StartCoroutine(lobby.LoadScene("result", 0f));
        CUserInfo user = CSingleton<CClient>.Instance.GameUser.User_Info;
        run.WaitUntil(() => user.WinCount == 1, 10);

        Assert.Equal((330, 5120, 0, 1020, 15), (user.Exp, user.Gold, user.LoseCount, user.Rating, user.Point));
    }

    // A new account (its tutorial not done) plays its matches as tutorial matches, and stage 1 shows the dodge step's
    // text until the player rolls.
    [Fact]
    public void NewAccountPlaysTheTutorial()
    {
        string data = Path.Combine(Path.GetTempPath(), "servers-new-account-" + System.Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(data, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "servers.json"))
            .Replace("\"isTutorial\": true", "\"isTutorial\": false"));
        using var servers = new StandInServers(data);
        var run = new PlayerRun("Title");
        run.ToStageOne();
        Assert.True(CSingleton<CClient>.Instance.GameMode.m_bIsTutorial);

        run.WaitUntil(() => run.Text("tutorial_center_msg_text") == "Swipe to roll away from the attack.");
        Assert.True(run.Shows("tutorial_dodge_set"));
        run.Do("press btt_right_set", "release btt_right_set");
        run.WaitUntil(() => !run.Shows("tutorial_mask_set(Clone)"), 10);
    }
}
