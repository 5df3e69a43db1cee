using System;
using System.IO;
using Xunit;

// The game keeps its state in singletons and the engine stand-in in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What several test files start from: a data file for the stand-in servers, a fresh game in the lobby.
public static class TestSetup
{
    // The stand-in servers' data file with one piece of text replaced.
    public static string Data(string from, string to)
    {
        string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "servers.json"));
        Assert.Contains(from, text);
        string path = Path.Combine(Path.GetTempPath(), "servers-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, text.Replace(from, to));
        return path;
    }

    // A fresh game from the title into the lobby.
    public static PlayerRun Lobby()
    {
        var run = new PlayerRun("Title");
        run.ToLobby();
        return run;
    }
}
