/*
 * Drives a Play session frame by frame through scripted input lines and checks Tom's movement,
 * jumping, dashing, slamming, arm and leg attacks, damage, game over, sounds, animation and gizmo
 * boxes. Each line call advances the given number of frames with the named inputs held. State
 * carries over between calls on the same Play, so the order of calls inside a test sets each
 * outcome. Assertions read Tom's and the blob's root positions and the drawn, sounded and
 * animation results.
 */
using System.Linq;
using Xunit;

public class TomTests
{
    // The first blob is lifted far out of the way: it falls for seconds before it can touch Tom.
    private static Play alone(bool gizmos = false)
    {
        Play p = new Play(gizmos).line("1");
        return p.put(p.blobRoot, 0.0f, 1000.0f);
    }

    [Fact]
    public void movingAcceleratesToTopSpeedFacesTheWayAndStaysInTheArena()
    {
        Play p = alone().line("30 Right");
        float x = p.tomRoot.position.x;
        // After 30 frames of pushing, Tom moves 10/60 in one frame, which is a top speed of 10 at
        // 60 frames per second.
        Assert.Equal(10.0f / 60.0f, p.line("1 Right").tomRoot.position.x - x, 4);
        Assert.Equal("-1.00", p.seen("tom_visual")[0][5]);
        // Sixty more frames would carry him well past 8, so 8.0 is where the arena stops him.
        Assert.Equal(8.0f, p.line("60 Right").tomRoot.position.x);

        x = p.line("30 horizontal=-0.5").tomRoot.position.x;
        Assert.True(x < 7.0f);
        Assert.Equal("1.00", p.seen("tom_visual")[0][5]);
        x = p.line("30 horizontal=0.2").tomRoot.position.x;
        // Once Tom has settled under a push of 0.2, five more frames do not move him at all.
        Assert.Equal(x, p.line("5 horizontal=0.2").tomRoot.position.x);
    }

    [Fact]
    public void jumpingRisesFromTheGroundOnlyAndFallsBack()
    {
        Play p = alone().line("1 Jump");
        float top = 0.0f;
        for (int i = 0; i < 60; i++)
        {
            // A second press in the air does nothing.
            top = System.Math.Max(top, p.line(i == 10 ? "1 Jump" : "1").tomRoot.position.y);
        }
        // The peak is checked over 60 frames, and by their end Tom must be back on the ground at
        // exactly zero.
        Assert.InRange(top, 4.3f, 4.6f);
        Assert.Equal(0.0f, p.tomRoot.position.y);
    }

    [Fact]
    public void groundDashRushesHitsABlobAndRefillsTheSlamBarOverTheCooldown()
    {
        Play p = Play.withBlob(3);
        p.put(p.blobRoot, 3.0f, 0.0f).line("10 Right");
        float x = p.tomRoot.position.x;
        p.line("1 Dash");
        Assert.True(p.sounded("dash"));
        p.line("14");
        // The bar refills linearly over 90 frames: 14 frames after the dash gives 10 * 14 / 90 =
        // 1.56.
        Assert.Equal("1.56", p.seen("slam_bar")[0][5]);
        Assert.True(p.tomRoot.position.x - x > 4.0f);
        Assert.True(p.sounded("hit"));
        Assert.True(p.blobRoot.position.x > 3.0f);
        Assert.False(p.blobDead);
        // Another 76 frames make 90 in all, so the bar is full at 10.00.
        Assert.Equal("10.00", p.line("76").seen("slam_bar")[0][5]);
        // Two of its three health are gone: one arm hit ends it.
        Assert.True(p.put(p.blobRoot, p.tomRoot.position.x + 1.3f, 0.0f).line("1 Attack").blobDead);
    }

    [Fact]
    public void airSlamFallsFastStopsSidewaysAndThrowsTheBlobUpAndAway()
    {
        // The 14 frames after the jump let the upward speed fall to 10 or less, so the slam is
        // allowed.
        Play p = Play.withBlob(3).line("10 Right").line("1 Jump Right").line("14 Right");
        float x = p.tomRoot.position.x;
        float y = p.tomRoot.position.y;
        p.put(p.blobRoot, x + 0.3f, 0.0f).line("1 Dash Right");
        Assert.True(p.sounded("slam"));
        // The slam removes all sideways speed, so x is unchanged even with Right held.
        Assert.Equal(x, p.tomRoot.position.x);
        Assert.True(y - p.tomRoot.position.y > 0.5f);
        Assert.True(p.line("8").sounded("hit"));
        Assert.True(p.blobDead);
        p.line("10");
        Assert.True(p.blobRoot.position.y > 0.0f && p.blobRoot.position.x > x + 0.3f);
    }

    [Fact]
    public void armAttackShowsTheArmBrieflyAndTakesOneHealthAHit()
    {
        Play p = Play.withBlob(3);
        int hits = 0;
        while (!p.blobDead && hits < 4)
        {
            p.put(p.blobRoot, 1.3f, 0.0f).line("1 Attack");
            hits++;
            // The arm is drawn at 0.88, 0.50 with Tom at the origin, so a blob at 1.3 is in reach.
            Assert.Equal(new[] { "0.88", "0.50" }, p.seen("arm")[0][2..4]);
            Assert.True(p.sounded("hit"));
            Assert.Empty(p.line("20").seen("arm"));
            Assert.True(p.blobRoot.position.x > 1.3f);
        }
        // The blob dies on the third hit, so the loop never reaches its bound of four.
        Assert.Equal(3, hits);
    }

    [Fact]
    public void legKickShowsTheLegInTheAirEndsByItselfAndLetsTomSteer()
    {
        Play p = Play.withBlob(2).line("1 Jump").line("5");
        float x = p.tomRoot.position.x;
        p.put(p.blobRoot, x + 1.2f, p.tomRoot.position.y).line("1 Attack Right");
        // The leg is drawn 1.0 in front of Tom, level with him in the air.
        Assert.Equal(x + 1.0f, Play.number(p.seen("leg")[0][2]), 2);
        Assert.True(p.sounded("hit"));
        // The leg stays for the attack frame plus 11 more and is gone on the next one.
        Assert.Single(p.line("11 Right").seen("leg"));
        Assert.Empty(p.line("1 Right").seen("leg"));
        Assert.True(p.tomRoot.position.y > 0.0f && p.tomRoot.position.x > x + 0.1f);
        Assert.True(p.blobRoot.position.x > x + 1.5f);
        Assert.False(p.blobDead);
    }

    [Fact]
    public void touchingABlobCostsOneHealthKnocksTomAwayAndBlinksForASecond()
    {
        Play p = new Play().line("2");
        p.put(p.blobRoot, 0.5f, 0.0f).line("1");
        Assert.Equal(9, p.health);
        // Losing one health removes the health entry that was drawn at x -2.50.
        Assert.DoesNotContain(p.seen("health"), w => w[2] == "-2.50");
        p.line("5");
        Assert.True(p.tomRoot.position.x < 0.0f && p.tomRoot.position.y > 0.0f);
        bool blinked = false;
        for (int i = 0; i < 50; i++)
        {
            // The blob sits on Tom each frame, yet health stays 9, so blinking also shields him
            // from further touches.
            blinked |= p.put(p.blobRoot, p.tomRoot.position.x, 0.0f).line("1").seen("tom_visual").Count == 0;
        }
        Assert.True(blinked);
        Assert.Equal(9, p.health);
        p.line("5").put(p.blobRoot, p.tomRoot.position.x, 0.0f);
        // After those 55 frames the blink is over, and the next touch costs a second health.
        Assert.Equal(8, p.line("1").health);
    }

    [Fact]
    public void atNoHealthTheGameIsOverUntilRestart()
    {
        Play p = new Play().line("2");
        for (int i = 0; i < 12 && p.health > 0; i++)
        {
            // Each touch is followed by 61 frames, longer than the one-second blink, so every pass
            // costs one health, and 12 passes cover all 10.
            p.put(p.blobRoot, p.tomRoot.position.x, 0.0f).line("61");
        }
        Assert.Equal(0, p.health);
        Assert.Single(p.seen("game_over"));
        float x = p.line("60").tomRoot.position.x;
        p.line("30 Right Jump");
        // While the game is over, movement and jump input leave Tom where he stands.
        Assert.Equal(x, p.tomRoot.position.x);
        Assert.Equal(0.0f, p.tomRoot.position.y);

        p.line("1 Restart").line("1");
        Assert.Equal(10, p.health);
        Assert.Empty(p.seen("game_over"));
    }

    [Fact]
    public void soundsAndAnimationFollowWhatTomDoes()
    {
        Play p = alone();
        Assert.Equal("idle", p.anim);
        Assert.Equal("run", p.line("10 Right").anim);
        Assert.Equal("jump", p.line("1 Jump").anim);
        Assert.Equal("slam", p.line("14").line("1 Dash").anim);
        Assert.True(p.sounded("slam", "1.00"));
        Assert.Equal("idle", p.line("10").anim);
        // The 90-frame wait lets the dash cooldown left by the slam run out before the next dash.
        Assert.Equal("dash", p.line("90").line("10 Right").line("1 Dash").anim);
        Assert.True(p.sounded("dash", "1.00"));
        // The dash animation is over within 15 frames.
        Assert.NotEqual("dash", p.line("15").anim);
        Assert.Equal("attack_arm", p.line("30").line("1 Attack").anim);
        Assert.True(p.sounded("attack", "0.50"));
        Assert.Equal("idle", p.line("6").anim);
        Assert.Equal("attack_leg", p.line("1 Jump").line("5").line("1 Attack").anim);
        Assert.True(p.sounded("attack", "0.50"));
        Assert.NotEqual("attack_leg", p.line("12").anim);
    }

    [Fact]
    public void gizmosShowTheHurtBoxInBlueAndAnAttackInYellow()
    {
        Play p = alone(true).line("1");
        // Tom's hurt box is 0.5 by 2.0, centred one unit up, and drawn blue.
        Assert.Contains(p.seen("box"), w => string.Join(" ", w[2..]) == "0.00 1.00 size 0.50 2.00 colour 0.00 0.00 1.00");
        p.line("1 Attack");
        // The attack box matches where the arm is drawn and is drawn yellow.
        Assert.Contains(p.seen("box"), w => string.Join(" ", w[2..]) == "0.88 0.50 size 0.75 0.50 colour 1.00 1.00 0.00");
    }

    [Fact]
    public void dashSlamAndAttackNeedTheirConditionsAndBrakingIsStronger()
    {
        Play p = alone();
        // A dash needs speed.
        Assert.False(p.line("1 Dash").sounded("dash"));
        // A slam needs the upward speed at most 10.
        Assert.False(p.line("1 Jump").line("1 Dash").sounded("slam"));
        // In the air the push is a quarter.
        float x = p.tomRoot.position.x;
        // A quarter of the 40 acceleration is 10, so one frame gives a speed of 10/60 and a move
        // of 10/60/60.
        Assert.Equal(10.0f / 60.0f / 60.0f, p.line("1 Right").tomRoot.position.x - x, 4);
        x = p.line("60").line("30 Right").tomRoot.position.x;
        // Turning and letting go brake at 90, where pushing on accelerates at 40.
        Assert.Equal(8.5f / 60.0f, p.line("1 Left").tomRoot.position.x - x, 4);
        x = p.tomRoot.position.x;
        // Letting go brakes at 90 too: 8.5 - 1.5 = 7.
        Assert.Equal(7.0f / 60.0f, p.line("1").tomRoot.position.x - x, 4);
        Assert.True(p.line("1 Dash").sounded("dash"));
        // An attack once input is paused does nothing.
        Assert.False(p.line("1 Attack").sounded("attack"));
        // The cooldown holds the next dash back.
        Assert.False(p.line("20").line("10 Right").line("1 Dash").sounded("dash"));
        // These 16 frames, with the 31 before them, are still within 90 frames of the dash, so the
        // slam is held back as well.
        Assert.False(p.line("1 Jump").line("14").line("1 Dash").sounded("slam"));
    }
}
