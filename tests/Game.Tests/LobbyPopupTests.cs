using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static TestSetup;

// The lobby's popups from the start, against the stand-in servers: the mail box, the login's web events, notices and
// attendance, the quests, the server check's countdown, a friend's invite and the chat's admin commands.
public class LobbyPopupTests
{
    static CUser User => CSingleton<CClient>.Instance.GameUser;

    // The number the lobby gave the popup last opened (the suffix of its widgets' names).
    static string Suffix(string popup) => UnityEngine.Object.FindObjectOfType<CMainUI>().POPUpName.Substring(popup.Length);

    [Fact]
    public void MailBoxShowsItsTabsAndClaimsOneMailThenTheRest()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.WaitUntil(() => run.Text("txt_num_event") == "5");
        Assert.True(run.Shows("new_mail"));

        run.Do("click Btt_mail");
        string n = Suffix("popup_event(Clone)");
        Assert.Equal("2일 남음", run.Text("txt_time11"));
        Assert.Equal("1시간 남음", run.Text("txt_time12"));
        Assert.Null(run.Player.Find("mail_element(Clone)13"));
        Assert.True(run.Shows("mark_tab_2" + n));

        run.Do("click Btt_tab_2" + n);
        n = Suffix("popup_event(Clone)");
        Assert.EndsWith("분 남음", run.Text("txt_time13"));
        run.Do("click Btt_ok_gift13");
        run.WaitUntil(() => run.Text("gold_count") == "6,000");
        Assert.Equal("100", run.Text("cash_count"));
        run.WaitUntil(() => run.Player.Find("mail_element(Clone)13") == null);

        run.Do("click Btt_all_ok_gift" + Suffix("popup_event(Clone)"));
        run.WaitUntil(() => run.Text("cash_count") == "150");
        Assert.StartsWith("x 8/", run.Text("life_count"));
        Assert.Equal("6,000", run.Text("gold_count"));

        int iWeapons = User.User_Info.Items.Count(item => item != null && item.Code == 2);
        run.Do("click Btt_tab_0" + Suffix("popup_event(Clone)"), "click Btt_all_ok_gift" + Suffix("popup_event(Clone)"));
        run.WaitUntil(() => run.Text("txt_num_event") == "0");
        Assert.Equal(iWeapons + 1, User.User_Info.Items.Count(item => item != null && item.Code == 2));
        Assert.Contains(User.User_Info.Items, item => item != null && item.Code == 100002);
    }

    // Once the lobby's sign-in prompt and help pages are closed: the web event, the web notice, its list of two
    // notices, one notice, and at its close the month's attendance popup.
    [Fact]
    public void LoginPopupsRunFromTheEventsToTheAttendance()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.WaitUntil(() => run.Shows("popup_main_top_help_panel(Clone)"));
        run.Do("key Escape", "key Escape");

        run.WaitUntil(() => run.Shows("Btt_event_close"));
        run.Do("click Btt_event_close");
        run.WaitUntil(() => run.Shows("Btt_notice_list"));
        run.Do("click Btt_notice_list");
        run.WaitUntil(() => run.Text("txt_notice_title1") == "New stages");
        Assert.Equal("Server maintenance", run.Text("txt_notice_title0"));
        run.Do("click Btt_ok_detail1");
        run.WaitUntil(() => run.Text("notice_txt(Clone)content") == "Chapter 2 is open.");
        Assert.Equal("2026-12-01", run.Text("txt_notice_date"));

        run.Do("click Btt_notice_close");
        run.WaitUntil(() => run.Shows("popup_Daily(Clone)"));
        Assert.Equal("500", run.Text("reward_num2"));
        Assert.False(run.Shows("reward_num7"));
        run.Do("click Btt_daily_close");
        Assert.Null(run.Player.Find("popup_Daily(Clone)"));
    }

    // The same popups on the web service's own lists (answered here; the stand-in web server moves off port 80): an
    // event whose banner cannot be downloaded, then three notices, the first with two images on one line of its text.
    [Fact]
    public void LoginPopupsShowTheServicesCountOfNoticesAndAnEventWithoutItsBanner()
    {
        using var servers = new StandInServers(Data("\"web\": 80", "\"web\": 0"));
        using var web = new HttpListener();
        web.Prefixes.Add("http://notice.example/");
        web.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var call = web.GetContext();
                string path = call.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes(path.EndsWith("event_pop") ? """{"listCnt":"1","eventList":[{"eventTitle":"Lost","eventSDate":"2026-12-01 00:00:00","eventEDate":"2026-12-31 23:59:59","eventSummary":"","eventBanner":"http://notice.example/images/no_banner.png"}]}"""
                    : path.EndsWith("notice_pop") ? """{"noticeList_top":"3","noticeList":[{"noticeTitle":"Pictures","noticeSDate":"2026-12-03 09:00:00","noticeContent":"<p>Before:<img src=\"http://notice.example/images/a.png\" name=\"a.png\" alt=\"\" /> between,<img src=\"http://notice.example/images/b.png\" name=\"b.png\" alt=\"\" /> after.</p>"},{"noticeTitle":"Second","noticeSDate":"2026-12-02 09:00:00","noticeContent":"Two."},{"noticeTitle":"Third","noticeSDate":"2026-12-01 09:00:00","noticeContent":"Three."}]}""" : "");
                call.Response.StatusCode = body.Length > 0 ? 200 : 404;
                call.Response.OutputStream.Write(body);
                call.Response.Close();
            }
        });
        var run = Lobby();
        run.WaitUntil(() => run.Shows("popup_main_top_help_panel(Clone)"));
        run.Do("key Escape", "key Escape");

        // The event opens without its banner, and its close leads on to the web notice.
        run.WaitUntil(() => run.Shows("Btt_event_close"));
        run.Do("click Btt_event_close");
        run.WaitUntil(() => run.Shows("Btt_notice_list"));

        // The list holds the three notices the service reports.
        run.Do("click Btt_notice_list");
        run.WaitUntil(() => run.Text("txt_notice_title2") == "Third");

        // The first notice keeps the text between its two images, each of which it places below the text.
        run.Do("click Btt_ok_detail0");
        run.WaitUntil(() => run.Text("notice_txt(Clone)content") is { Length: > 0 });
        Assert.Equal("Before: between, after.", run.Text("notice_txt(Clone)content"));
        Assert.NotNull(run.Player.Find("notice_pic(Clone)1"));
    }

    [Fact]
    public void QuestWindowOpensFromTheLobbyAndClaimsTheDoneQuest()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.WaitUntil(() => run.Shows("new_quest"));
        run.Do("click Btt_quest");
        Assert.Equal("Goblin hunt", run.Text("txt_quest_name0"));
        Assert.True(run.Shows("Btt_quest_reward0"));
        Assert.Equal("0 / 1", run.Text("txt_clear_num1"));

        run.Do("click Btt_quest_reward0");
        run.WaitUntil(() => run.Shows("popup_set_ok_item_reward(Clone)"));
        Assert.Equal("5,100", run.Text("gold_count"));
        Assert.StartsWith("x 6/", run.Text("life_count"));
        run.WaitUntil(() => run.Text("txt_quest_name2") == "Goblin hunt");
        Assert.True(run.Shows("clear2"));
    }

    // The game server announces a check 12 seconds away: the countdown's system messages, then the check's popup.
    [Fact]
    public void ServerCheckCountsDownInMessagesToItsPopup()
    {
        using var servers = new StandInServers(Data("\"onlyAdmin\": 0, \"strCheckMessage\": \"\"", "\"onlyAdmin\": 12, \"strCheckMessage\": \"Checked now.\""));
        var run = Lobby();
        run.WaitUntil(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(label => label.text == "초 뒤 "
            && label.transform.parent.name.StartsWith("ui_item_message(Clone)")));
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") == "Checked now.");
    }

    // A friend's invite (the data file lets one follow the lobby's lists) opens its call popup, whose OK opens the join
    // popup.
    static PlayerRun JoinPopup()
    {
        var run = Lobby();
        run.WaitUntil(() => run.Shows("Btt_invite_call_ok"));
        run.Do("click Btt_invite_call_ok");
        return run;
    }

    // Another invite follows each /gold typed in the chat.
    static string InviteData() => Data("[ \"GS_C_SERVER_CHECK_INFO\" ]",
        "[ \"GS_C_SERVER_CHECK_INFO\", \"GS_C_PVP_REQ_INVITE_FRIEND\" ], \"GS_C_ADMIN_GOLD\": [ \"GS_C_PVP_REQ_INVITE_FRIEND\" ]");

    // Joining: the server's answer, to a second invite after the first was left to expire.
    [Fact]
    public void FriendInviteJoinedGetsTheServersAnswer()
    {
        using var servers = new StandInServers(InviteData());
        var run = Lobby();
        run.WaitUntil(() => run.Shows("Btt_invite_call_ok"));
        run.Player.Wait(13f);
        run.Do("click Btt_chat", "type ChatTextListUILabel [00:00:00] /gold 1000");
        run.WaitUntil(() => run.Shows("Btt_invite_call_ok"));
        Assert.Equal("Friend 님의\n함께하기 초대", run.Text("txt_invite_call_name"));
        run.Do("click Btt_invite_call_ok", "click Btt_PvE_join_accept");
        run.WaitUntil(() => run.Text("txt_popup_set_ok_contents9999") == "상대방이 게임 중이 아닙니다.");
    }

    // Left alone, the join popup counts its 30 seconds down and closes.
    [Fact]
    public void FriendInviteLeftAloneClosesItsJoinPopupAfterItsCountdown()
    {
        using var servers = new StandInServers(InviteData());
        var run = JoinPopup();
        run.Player.Wait(29.5f);
        Assert.Equal("1", run.Text("txt_popup_stop_Time"));
        run.Player.Wait(1f);
        Assert.False(run.Shows("popup_PvE_join(Clone)"));
    }

    [Fact]
    public void ChatAdminCommandsChangeTheAccount()
    {
        using var servers = new StandInServers();
        var run = Lobby();
        run.Do("click Btt_chat", "type ChatTextListUILabel [00:00:00] /gold 1000", "type ChatTextListUILabel [00:00:01] /cash 20",
            "type ChatTextListUILabel [00:00:02] /sp 3", "type ChatTextListUILabel [00:00:03] /gi 3",
            "type ChatTextListUILabel [00:00:04] /cl 12");
        run.WaitUntil(() => run.Text("Lv_count") == "12");
        Assert.Equal("6,000", run.Text("gold_count"));
        Assert.Equal("120", run.Text("cash_count"));
        Assert.StartsWith("x 3/", run.Text("life_count"));
        Assert.Contains(User.User_Info.Items, item => item != null && item.Code == 3);
    }
}
