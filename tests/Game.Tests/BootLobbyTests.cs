using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestSetup;

// The boot and login answers, the lobby's own widgets, the options popup with the language list, the saved new-item
// list, the title's back key and the alarms set at quit, each from the start through the game's own screens.
public class BootLobbyTests
{
    static string Handler(PlayerRun run, string button) => run.Player.Find(button).GetComponent<UIButtonMessage>().functionName;

    // What the engine stand-in prints while the action runs (the application's quit, the alarms set).
    static string ConsoleOutput(Action action)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    // Server checking (4), an old version (3) and the account in use elsewhere (5): one server-info request, then the
    // server's message or the overlap notice, whose OK opens the store (3) and quits; it covers the title, whose play
    // button (shown once the login is done, which an overlap stops) takes no touch.
    [Theory]
    [InlineData(4, "Back at ten", "ApplicationQuit")]
    [InlineData(3, "Back at ten", "GoGooglePlayStore")]
    [InlineData(5, "동일한 계정으로 다른 기기에서 접속 하여\n연결이 끊어 졌습니다.\n계정정보를 확인 해보시길 바랍니다.", "ApplicationQuit")]
    public void VersionVerdictShowsTheServersMessageOnce(int verdict, string message, string okHandler)
    {
        using var servers = new StandInServers(Data("\"result\": 1, \"patchAddress\": \"\"",
            "\"result\": " + verdict + ", \"patchAddress\": \"Back at ten\""));
        var run = new PlayerRun("Title");
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") != null);
        run.Player.Wait(1f);

        Assert.Equal(message, run.Text("txt_popup_set_ok_contents9999"));
        Assert.Equal(okHandler, Handler(run, "Btt_popup_set_ok9999"));
        Assert.Equal(2, Regex.Matches(servers.Log, "<- C_VS_REQ_LOGIN").Count); // the version check, then the server-info request
        run.WaitUntil(() => run.Shows("Btt_play") || verdict == 5);
        run.Do("click Btt_play", "wait 1");
        Assert.DoesNotContain("C_GS_MAIN_ENTER", servers.Log);

        Assert.Contains("Application.Quit", ConsoleOutput(() => run.Do("click Btt_popup_set_ok9999")));
    }

    // A refused login (its reply is not kept as an error packet) and a new account's refused nickname both show their
    // own error; its OK brings the title again, whose play button stays hidden and out of reach.
    [Theory]
    [InlineData("\"GS_C_RES_LOGIN\": {", "\"GS_C_RES_LOGIN\": { \"sError\": 2,", 2)]
    [InlineData("\"GS_C_RES_LOGIN\": { \"ID\": 1001, \"bCharacter\": true,",
        "\"GS_C_NICKNAME\": { \"sError\": 5 }, \"GS_C_RES_LOGIN\": { \"ID\": 1001, \"bCharacter\": false,", 5)]
    public void LoginErrorsShowTheirError(string from, string to, int error)
    {
        using var servers = new StandInServers(Data(from, to));
        var run = new PlayerRun("Title");
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") != null);

        Assert.Equal(CommonNet.CNetError.GetErrorMessage((CommonNet.ErrorNum)error), run.Text("txt_popup_set_ok_contents9999"));
        run.Do("click Btt_popup_set_ok9999");
        run.WaitUntil(() => Regex.Matches(servers.Log, "<- C_GS_REQ_LOGIN").Count == 2);
        run.Do("wait 1", "click Btt_play", "wait 1");
        Assert.DoesNotContain("<- C_GS_MAIN_ENTER", servers.Log);
    }

    // The lobby shows the sign-in name (the boot's guest name), which the login registered as the account's name;
    // the sign-in prompt's NO (answered on the way in) closes the prompt, and the top help opens after it.
    [Fact]
    public void LobbyShowsTheRegisteredNameAndTheHelpAfterThePrompt()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Patch");
        run.ToLobby();
        run.Player.Wait(0.5f);

        Assert.Equal("Guest", run.Text("txt_player_name"));
        Assert.Equal("Guest", CSingleton<CClient>.Instance.GameUser.User_Info.Name);
        Assert.True(run.Shows("img_player_profile"));
        Assert.False(run.Shows("popup_set_ok_no(Clone)"));
        Assert.True(run.Shows("popup_main_top_help_panel(Clone)"));
    }

    // The language picked from Language.txt is saved by its button, music, effects and vibration when the back key
    // closes the popup (the lobby's back key leaves it to the popup's own, and opens no quit popup); the popup shows
    // them after a restart.
    [Fact]
    public void OptionsAreSavedAndShownAfterARestart()
    {
        using var servers = new StandInServers();
        string folder = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
        var run = new PlayerRun("Title", folder);
        run.ToLobby();
        run.Do("click Btt_option", "pick Language_list English", "click Btt_Language", "click Btt_music", "click Btt_SFX",
            "click Btt_vibration", "key Escape");
        Assert.False(run.Shows("popup_option(Clone)") || run.Shows("popup_set_ok_no(Clone)0"));
        Assert.Equal("English", CLocalization.language);
        Assert.Contains("BGM=\"False\" SFX=\"False\" LANGUAGE=\"English\" VIBRATE=\"False\"",
            File.ReadAllText(Path.Combine(folder, "Assets", "StreamingAssets", "save.xml")));

        run = new PlayerRun("Patch", folder);
        run.ToLobby();
        run.Do("click Btt_option");
        Assert.Equal(new[] { "OFF", "OFF", "OFF" }, new[] { run.Text("txt_music"), run.Text("txt_SFX"), run.Text("Label_vibration") });
        Assert.Equal("English", run.Player.Find("Language_list").GetComponent<UIPopupList>().value);
    }

    // The start (the patch screen) reads the save file's new-item list: every saved item, whatever numbers its ID names
    // carry (an empty ID0 skipped at an earlier load leaves ID1 and ID3).
    [Fact]
    public void StartReadsEverySavedNewItem()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "Assets", "StreamingAssets"));
        File.WriteAllText(Path.Combine(folder, "Assets", "StreamingAssets", "save.xml"),
            "<root><save /><option /><newitem ID1=\"5001\" ID3=\"5003\" /></root>");
        new PlayerRun("Patch", folder);

        Assert.Equal(new[] { "5001", "5003" }, CSingleton<CGlobalUI>.Instance.NewItems.Values);
    }

    // The title's back key opens the quit popup; it stays on a second press, and once closed it opens again filled
    // and linked.
    [Fact]
    public void TitleBackKeyReopensTheQuitPopupFilled()
    {
        var run = new PlayerRun("Title");
        run.Do("key Escape", "key Escape");
        Assert.True(run.Shows("popup_set_ok_no(Clone)0"));
        run.Do("click Btt_popup_set_ok_no_no0", "key Escape");

        Assert.Equal("Are you sure you want to quit the game?", run.Text("txt_popup_set_ok_no_contents0"));
        Assert.Equal("EH_btn_Quit_OK", Handler(run, "Btt_popup_set_ok_no_ok0"));
        Assert.Equal("RemovePopupUI", Handler(run, "Btt_popup_set_ok_no_no0"));
    }

    // At quit PushManager sets its alarms for the lobby's free-draw countdown and the time until the arrows are full.
    [Fact]
    public void QuitSetsTheAlarmsFromTheLobbysCountdowns()
    {
        using var servers = new StandInServers(Data("\"battery\": 5,", "\"battery\": 5, \"lotteryCouponTime\": 3600,"));
        var run = new PlayerRun("Patch");
        run.ToLobby();
        string log = ConsoleOutput(EngineHost.Quit);

        Match lotto = Regex.Match(log, "alarm set: \"Your free draw is ready!\" in (\\d+) ms");
        Match arrows = Regex.Match(log, "alarm set: \"Your arrows are full again!\" in (\\d+) ms");
        Assert.InRange(long.Parse(lotto.Groups[1].Value), 3500000L, 3600000L);
        Assert.InRange(long.Parse(arrows.Groups[1].Value), 600000L + 1L, 1200000L);
    }
}
