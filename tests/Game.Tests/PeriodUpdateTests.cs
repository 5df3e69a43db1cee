using Xunit;

public class PeriodUpdateTests
{
    // CGameMain and CClient ask each manager/control IsNowUpdateTime(Time.time) every frame.
    [Fact]
    public void TimePeriodKeepsItsRhythmAndJumpsAfterALongGap()
    {
        var period = new CPeriodUpdate(1f);

        Assert.False(period.IsNowUpdateTime(0.5f));
        Assert.True(period.IsNowUpdateTime(1.1f));  // due; the next one stays at 2.0
        Assert.False(period.IsNowUpdateTime(1.9f));
        Assert.True(period.IsNowUpdateTime(2.0f));
        Assert.True(period.IsNowUpdateTime(3.5f));  // a gap past 1.2 periods restarts from 3.5
        Assert.False(period.IsNowUpdateTime(4.4f));
        Assert.True(period.IsNowUpdateTime(4.5f));
    }

    [Fact]
    public void CountPeriodFiresEveryNthCall()
    {
        var period = new CPeriodUpdate(3);

        Assert.Equal(new[] { false, false, true, false, false, true },
            new[] { period.IsNowUpdateTime(), period.IsNowUpdateTime(), period.IsNowUpdateTime(),
                    period.IsNowUpdateTime(), period.IsNowUpdateTime(), period.IsNowUpdateTime() });
    }
}
