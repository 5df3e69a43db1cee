using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// A run of the game as a user starts it: a fresh game, the player at a scene, typed commands, and waits until the
// screen shows what a step is waiting for.
public sealed class PlayerRun
{
    public readonly PlayerHost Player;
    public readonly StringWriter Output = new StringWriter();

    // A folder of an earlier run starts the game again on that run's data and save file (a restart).
    public PlayerRun(string scene, string folder = null)
    {
        FreshGame.Start();
        Player = new PlayerHost(PlayerHost.FindProjectRoot(AppContext.BaseDirectory),
            folder ?? Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N")), Output);
        Player.Start(scene);
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
            Player.Execute(command);
    }

    public void WaitUntil(Func<bool> done, int seconds = 40)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(seconds), "timed out");
            Player.Wait(0.5f);
        }
    }

    public bool Shows(string name) => Player.Find(name) is { activeInHierarchy: true };

    public string Text(string name) => Player.Find(name)?.GetComponent<UILabel>()?.text;

    // From the title (logged in by the version check and the game login) through its play button to the lobby, where
    // the sign-in prompt that the lobby's lists bring (at Lv 7 and above) is answered first, as a user must.
    public void ToLobby()
    {
        WaitUntil(() => Shows("Btt_play"));
        Do("click Btt_play");
        WaitUntil(() => Text("Lv_count") is { Length: > 0 });
        Player.Wait(1f);
        if (Shows("Btt_popup_set_ok_no_no"))
            Do("click Btt_popup_set_ok_no_no");
    }

    // The lobby's egg hatched: PVP opens, and with it the inventory (which sends a player at Lv 5 and above back to the
    // lobby until then).
    public void OpenEgg()
    {
        Do("click egg_touch(Clone)");
        WaitUntil(() => Text("txt_popup_set_ok_contents9999") == "PvP is now open!");
        Do("click Btt_popup_set_ok9999");
    }

    // From the title through the lobby's mission screen and stage 1's ready popup into its play (with what the run does
    // in the lobby first, back in the lobby after it).
    public void ToStageOne(Action inLobby = null)
    {
        ToLobby();
        inLobby?.Invoke();
        Do("click Btt_select_mission");
        WaitUntil(() => Shows("Btt_go_mission1"));
        Do("click Btt_go_mission1");
        WaitUntil(() => Shows("Btt_play_ready"));
        Do("click Btt_play_ready");
        WaitUntil(() => UnityEngine.Application.loadedLevelName == "GamePlay" && Text("mission_value_0") is { Length: > 0 });
    }
}
