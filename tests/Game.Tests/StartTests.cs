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
        string run = Path.Combine(Path.GetTempPath(), "game-start-" + System.Guid.NewGuid().ToString("N"));
        var output = new StringWriter();
        var player = new PlayerHost(PlayerHost.FindProjectRoot(System.AppContext.BaseDirectory), run, output);

        player.Start("Patch");
        player.Wait(8f);
        Assert.Equal("Title", UnityEngine.Application.loadedLevelName);
        player.Execute("click Btt_play");
        player.Wait(4f);
        player.Execute("show");

        Assert.Equal("Main", UnityEngine.Application.loadedLevelName);
        string shown = output.ToString();
        Assert.Contains("Lv_count \"9\"", shown);
        Assert.Contains("gold_count \"5,000\"", shown);
        Assert.Contains("cash_count \"100\"", shown);
    }
}
