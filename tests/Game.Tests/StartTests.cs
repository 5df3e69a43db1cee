using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The host's part in-process: the player starts the game at Patch, the version check and the login run against
// the stand-in servers, the title screen's play button logs in, and the lobby shows the account.
public class StartTests
{
    [Fact]
    public void PatchToTitleToLobbyShowsTheAccount()
    {
        using var servers = new StandInServers();
        FreshGame.Start();
        string run = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
        var output = new StringWriter();
        var player = new PlayerHost(PlayerHost.FindProjectRoot(AppContext.BaseDirectory), run, output);

        player.Start("Patch");
        WaitUntil(player, () => player.Find("Btt_play") is { activeInHierarchy: true });   // logged in on Title
        player.Execute("click Btt_play");
        WaitUntil(player, () => player.Find("Lv_count")?.GetComponent<UILabel>().text is { Length: > 0 });
        player.Execute("show");

        Assert.Equal("Main", UnityEngine.Application.loadedLevelName);
        string shown = output.ToString();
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
        FreshGame.Start();
        string run = Path.Combine(Path.GetTempPath(), "game-play-" + Guid.NewGuid().ToString("N"));
        var output = new StringWriter();
        var player = new PlayerHost(PlayerHost.FindProjectRoot(AppContext.BaseDirectory), run, output);

        player.Start("Title");
        WaitUntil(player, () => player.Find("Btt_play") is { activeInHierarchy: true });
        player.Execute("click Btt_play");
        WaitUntil(player, () => player.Find("Lv_count")?.GetComponent<UILabel>().text is { Length: > 0 });
        player.Execute("click Btt_select_mission");
        WaitUntil(player, () => player.Find("Btt_go_mission1") is { activeInHierarchy: true });
        player.Execute("click Btt_go_mission1");
        WaitUntil(player, () => player.Find("Btt_play_ready") is { activeInHierarchy: true });
        player.Execute("click Btt_play_ready");
        WaitUntil(player, () => UnityEngine.Application.loadedLevelName == "GamePlay"
            && player.Find("mission_value_0")?.GetComponent<UILabel>().text is { Length: > 0 });
        player.Wait(2f);

        Assert.Equal("0 / 3", player.Find("mission_value_0").GetComponent<UILabel>().text);
        Assert.Equal(3, UnityEngine.GameObject.Find("ModelPlayer").GetComponentsInChildren<CAnimatorMonster>().Length);
    }

    static void WaitUntil(PlayerHost player, Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(40), "timed out");
            player.Wait(0.5f);
        }
    }
}
