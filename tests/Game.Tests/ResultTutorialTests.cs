using Xunit;
using static TestSetup;

// The tutorial that a new account plays.
public class ResultTutorialTests
{
    // A new account (its tutorial not done) plays its matches as tutorial matches, and stage 1 shows the dodge step's
    // text until the player rolls.
    [Fact]
    public void NewAccountPlaysTheTutorial()
    {
        using var servers = new StandInServers(Data("\"isTutorial\": true", "\"isTutorial\": false"));
        var run = new PlayerRun("Title");
        run.ToStageOne();
        Assert.True(CSingleton<CClient>.Instance.GameMode.m_bIsTutorial);

        run.WaitUntil(() => run.Text("tutorial_center_msg_text") == "Swipe to roll away from the attack.");
        Assert.True(run.Shows("tutorial_dodge_set"));
        run.Do("press btt_right_set", "release btt_right_set");
        run.WaitUntil(() => !run.Shows("tutorial_mask_set(Clone)"), 10);
    }
}
