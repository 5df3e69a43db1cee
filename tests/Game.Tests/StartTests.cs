using UnityEngine;
using Xunit;

// The host's part in-process: the player starts the game at Patch, the version check and the login run against
// the stand-in servers, the title screen's play button logs in, and the lobby shows the account.
public class StartTests
{
    [Fact]
    public void PatchToTitleToLobbyShowsTheAccount()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Patch");
        // The company logo fades in after a second and is fully shown through its hold, until it fades out.
        run.Do("wait 2.3", "show");
        Assert.Matches(@"\n +company_logo\r?\n", run.Output.ToString());
        run.ToLobby();
        run.Do("show");

        Assert.Equal("Main", Application.loadedLevelName);
        string shown = run.Output.ToString();
        Assert.Contains("Lv_count \"9\"", shown);
        Assert.Contains("gold_count \"5,000\"", shown);
        Assert.Contains("cash_count \"100\"", shown);
    }

    // From the lobby the mission select starts stage 1: its ready popup, the loading scene, then play, where the
    // map script creates the stage's monsters and shows its kill objective.
    [Fact]
    public void LobbyStartsStageOneWhoseScriptCreatesItsMonsters()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        run.ToStageOne();
        run.Player.Wait(2f);

        Assert.Equal("0 / 3", run.Text("mission_value_0"));
        Assert.Equal(3, GameObject.Find("ModelPlayer").GetComponentsInChildren<CAnimatorMonster>().Length);
    }
}
