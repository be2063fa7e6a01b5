/*
 * Checks the Alarm frame by frame, then a fresh game through Play: Tom's visual and ten health
 * marks, the first blob landed, and Escape ending the run.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void alarmRunsOnlyAfterStartAndFinishesOnce()
    {
        Alarm alarm = new Alarm();
        alarm.step();
        Assert.False(alarm.isRunning() || alarm.isFinished());
        Assert.Equal(0.0f, alarm.m_age);

        alarm.start(0.05f);
        alarm.step();
        alarm.step();
        // Two steps are 0.033 s, short of 0.05; four are 0.067 s, so the alarm finishes, and the
        // second isFinished shows it reports once.
        Assert.Equal(2 * Time.deltaTime, alarm.m_age, 5);
        Assert.True(alarm.isRunning());
        Assert.False(alarm.isFinished());
        alarm.step();
        alarm.step();
        Assert.True(alarm.isFinished());
        Assert.False(alarm.isFinished());

        alarm.start(1.0f);
        alarm.stop();
        alarm.step();
        Assert.False(alarm.isRunning() || alarm.isFinished());
        Assert.Equal(0.0f, alarm.m_age);
    }

    [Fact]
    public void sceneShowsTomOnTheGroundTenHealthAndTheFirstBlobLanded()
    {
        Play p = new Play().line("1");
        Assert.True(p.sounded("spawn"));
        p.line("40");
        Assert.Equal(new[] { "0.00", "1.00" }, p.seen("tom_visual")[0][2..4]);
        Assert.Equal(10, p.health);
        string[] blob = p.seen("blob")[0];
        Assert.Equal(0.0f, p.blobRoot.position.y);
        Assert.InRange(Play.number(blob[3]) - Play.number(blob[5]) / 2, -0.11f, 0.11f);
    }

    [Fact]
    public void escapeEndsTheRun()
    {
        Play p = new Play().line("5 Escape");
        Assert.True(p.m_game.m_quit);
        // Quit ends the loop after the first frame: 1/60 s prints as 0.02.
        Assert.Equal("time 0.02", p.m_screen.Split('\n')[0]);
    }
}
