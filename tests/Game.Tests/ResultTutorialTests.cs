using System.IO;
using UnityEngine;
using Xunit;

// The end of a stage or a match: the result screen with the game server's values, the way on to the reward board
// or back to the mission select, and the tutorial that a new account plays.
public class ResultTutorialTests
{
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
        run.ToLobby();
        Assert.True(CSingleton<CClient>.Instance.GameMode.m_bIsTutorial);

        run.Do("click Btt_select_mission");
        run.WaitUntil(() => run.Shows("Btt_go_mission1"));
        run.Do("click Btt_go_mission1");
        run.WaitUntil(() => run.Shows("Btt_play_ready"));
        run.Do("click Btt_play_ready");
        run.WaitUntil(() => run.Text("tutorial_center_msg_text") == "Swipe to roll away from the attack.");
        Assert.True(run.Shows("tutorial_dodge_set"));
    }
}
