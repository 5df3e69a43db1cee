using Xunit;

// What every screen's jobs stand on, seen through the game's own code from the start: the title loads the notice and
// event lists from the web server.
public class HostTests
{
    [Fact]
    public void TitleLoadsTheWebLists()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        var notices = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        run.WaitUntil(() => notices.bWebNoticeLoad && notices.m_lstWebEvent.Count > 0);
        Assert.Equal(2, notices.m_lstWebNotice.Count);
    }
}
