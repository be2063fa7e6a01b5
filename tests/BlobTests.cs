/*
 * Drives the blobs through Play by typed lines and reads the results back off the printed screen
 * or the spawner's blob list. The tests cover waves from the spawn points, the cap on live blobs,
 * jumps toward Tom, hits, death and the red gizmo box. Play's put moves a root directly to set up
 * a contact before the next frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BlobTests
{
    [Fact]
    public void wavesFallEveryFiveSecondsFromEachOpenPointThatMovesAndFades()
    {
        Play p = new Play().line("1");
        Assert.True(p.sounded("spawn"));
        string[] point = p.line("1").seen("spawn_1")[0];
        // On a screen line, words 2 and 3 are x and y, 5 and 6 the scale, and 8 to 10 the colour.
        Assert.Equal(new[] { "0.00", "0.54", "1.00" }, point[8..11]);
        Assert.Equal("5.00", point[3]);
        Assert.InRange(Play.number(point[2]), -7.0f, 7.0f);
        Assert.NotEqual("5.00", point[2]);
        // 1 + 1 + 298 = 300 frames, which is 5.00 s at 1/60 s a frame; the next frame sounds the
        // second wave.
        Assert.Equal("0.00", p.line("298").seen("spawn_1")[0][10]);
        Assert.True(p.line("1").sounded("spawn"));
        Assert.Equal(2, p.m_game.m_scene.m_spawner.getBlobs().Count);

        // 1791 frames is 29.85 s and 1811 frames is 30.18 s, so spawn_2 opens between them. Eight
        // blobs is seven waves from spawn_1 (0, 5, … 30 s) plus the first from spawn_2.
        Assert.Empty(p.line("1490").seen("spawn_2"));
        Assert.Single(p.line("20").seen("spawn_2"));
        Assert.Equal(8, p.m_game.m_scene.m_spawner.getBlobs().Count);
        // 3591 frames is 59.85 s and 3611 frames is 60.18 s.
        Assert.Empty(p.line("1780").seen("spawn_3"));
        Assert.Single(p.line("20").seen("spawn_3"));
    }

    [Fact]
    public void atMostTwentyFiveBlobsLiveAndTheOldestGoFirst()
    {
        Play p = new Play().line("3880");
        List<Blob> before = p.m_game.m_scene.m_spawner.getBlobs().ToList();
        List<Blob> after = p.line("40").m_game.m_scene.m_spawner.getBlobs();
        // 3880 frames is 64.67 s and 3920 frames is 65.33 s, so the wave at 65 s adds one blob
        // from each of three open points and the three oldest are dropped.
        Assert.Equal(before.Skip(3), after.Take(before.Count - 3));
        Assert.Equal(before.Count, after.Count);
        Assert.True(after.Count <= 25);
        Assert.Equal(before.Count, p.seen("blob").Count);
        Assert.DoesNotContain(before[0].transform.parent.gameObject, Engine.m_objects);
    }

    [Fact]
    public void blobsWaitThenJumpTowardTomAsHighAsTheirSizeAndStayInTheArena()
    {
        // The largest jumps at 35, not 40.
        Play p = Play.withBlob(3).line("58");
        Assert.Equal(2.0f, p.blob.transform.localScale.x);
        Assert.Equal(5.0f, p.blobRoot.position.x);
        float top = 0.0f;
        for (int i = 0; i < 70; i++)
        {
            top = System.Math.Max(top, p.line("1").blobRoot.position.y);
        }
        // The bounds work out to about 8.03 and 8.92.
        Assert.InRange(top, 0.9f * 35.0f * 35.0f / (2 * 9.81f * 7.0f), 35.0f * 35.0f / (2 * 9.81f * 7.0f));
        Assert.True(p.blobRoot.position.x < 5.0f);
        // x 8 is the camera's right edge.
        Assert.Equal(8.0f, p.put(p.blobRoot, 9.0f, 3.0f).line("1").blobRoot.position.x);
    }

    [Fact]
    public void aHitBlobSoundsBlinksAndCannotBeHitAgainForAMoment()
    {
        Play p = Play.withBlob(3);
        Assert.True(p.put(p.blobRoot, 1.3f, 0.0f).line("1 Attack").sounded("hit"));
        bool blinked = false;
        for (int i = 0; i < 8; i++)
        {
            // A blink is a frame in which the blob's line is missing from the screen.
            blinked |= p.line("1").seen("blob").Count == 0;
        }
        Assert.True(blinked);
        Assert.False(p.put(p.blobRoot, 1.3f, 0.0f).line("1 Attack").sounded("hit"));
        p.line("20").put(p.blobRoot, 1.3f, 0.0f);
        Assert.True(p.line("1 Attack").sounded("hit"));
    }

    [Fact]
    public void aDeadBlobIsTintedSmokesSlidesToAStopAndHurtsNoOne()
    {
        Play p = new Play().line("1").line("1 Jump").line("14");
        p.put(p.blobRoot, 0.3f, 0.0f).line("1 Dash").line("8");
        // Play.blobDead means a particles line is on the screen.
        Assert.True(p.blobDead);
        float x = p.blobRoot.position.x;
        for (int i = 0; i < 120; i++)
        {
            p.line("1");
            Assert.True(p.blobRoot.position.x >= x);
            x = p.blobRoot.position.x;
            Assert.Equal(p.blob.transform.position.x, Play.number(p.seen("particles")[0][2]), 2);
        }
        Assert.Equal(x, p.line("20").blobRoot.position.x);
        string[] blob = p.seen("blob")[0];
        Assert.Equal("0.00", blob[9]);
        // Green is zero and red plus blue is one: a mix of the two.
        Assert.Equal(1.0f, Play.number(blob[8]) + Play.number(blob[10]), 2);
        Assert.InRange(Play.number(blob[8]), 0.25f, 0.75f);
        // Ten health lines still printed after Tom stands on the dead blob.
        Assert.Equal(10, p.put(p.tomRoot, x, 0.0f).line("5").health);
    }

    [Fact]
    public void gizmosShowEachBlobInRed()
    {
        Play p = new Play(true).line("40");
        string[] blob = p.seen("blob")[0];
        // The box's centre and size must match the blob's printed position and scale.
        Assert.Contains($"box at {blob[2]} {blob[3]} size {blob[5]} {blob[6]} colour 1.00 0.00 0.00", p.m_screen);
    }

    [Fact]
    public void aLandingBlobStopsWhileAliveAndADeadOneIsHitOnlyInTheAir()
    {
        Play p = new Play().line("61");
        bool jumped = false;
        for (int i = 0; i < 80 && !(jumped && p.blobRoot.position.y == 0.0f); i++)
        {
            jumped |= p.line("1").blobRoot.position.y > 0.0f;
        }
        float x = p.blobRoot.position.x;
        Assert.NotEqual(5.0f, x);
        Assert.Equal(x, p.line("20").blobRoot.position.x);

        p = new Play().line("1").line("1 Jump").line("14");
        Assert.True(p.put(p.blobRoot, 0.3f, p.tomRoot.position.y - 0.3f).line("1 Dash").sounded("hit") && p.blobDead);
        // Each hit on the dead blob needs it raised off the ground.
        Assert.True(p.line("20").put(p.blobRoot, 1.3f, 0.3f).line("1 Attack").sounded("hit"));
        Assert.False(p.line("60").put(p.blobRoot, 1.3f, 0.0f).line("1 Attack").sounded("hit"));
    }
}
