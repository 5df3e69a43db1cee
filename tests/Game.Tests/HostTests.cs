using UnityEngine;
using Xunit;

// What every screen's jobs stand on, seen through the game's own code from the start: a popup closed by its button
// and opened again is the first one's equal (its objects go at the end of the frame), and the title loads the
// notice and event lists from the web server.
public class HostTests
{
    [Fact]
    public void TitleLoadsTheWebListsAndReopensAClosedPopupFilled()
    {
        using var servers = new StandInServers();
        var run = new PlayerRun("Title");
        var notices = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        run.WaitUntil(() => notices.bWebNoticeLoad && notices.m_lstWebEvent.Count > 0);
        Assert.Equal(2, notices.m_lstWebNotice.Count);

        CUI title = Object.FindObjectOfType<CTitleUI>();
        for (int i = 0; i < 2; i++)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("text " + i, 0, "RemovePopupUI", title);
            run.Player.Wait(0.1f);
            Assert.Equal("text " + i, run.Text("txt_popup_set_ok_contents9999"));
            run.Do("click Btt_popup_set_ok9999");
            Assert.Null(GameObject.Find("popup_set_ok(Clone)9999"));
        }
    }
}
