/*
 * Drives each minigame scene the way a player would, through simulated mouse moves, presses and
 * frame waits from Host and Play, and checks outcomes, labels, sprite images and node positions.
 * Play.MiniGame builds a fresh scene tree per game and subscribes the game's Done signal to the
 * shared results list, so each report is appended in order. Tests that start two games in a row
 * therefore expect two entries, and later waits advance only the newest tree.
 */
using Godot;

public class MiniGameTests
{
    /// <summary>
    /// Ordered record of every Done value; xUnit builds a new instance per test, so each test
    /// starts with an empty list.
    /// </summary>
    readonly List<bool> results = new();

    /// <summary>
    /// One stroke sweeps the pointer 300 px, from x=376 to x=676, with a one-frame wait (Play.Wait
    /// defaults to 1/60 s) after each move.
    /// </summary>
    static void Stroke()
    {
        Host.Mouse("move", 376, 300);
        Play.Wait();
        Host.Mouse("move", 676, 300);
        Play.Wait();
    }

    [Fact]
    public void TenToothbrushStrokesWinAtDifficultyPointTwo()
    {
        var brushTeeth = Play.MiniGame<BrushTeeth>("BrushTeeth", 0.2f, results);
        Host.Mouse("press", 576, 300);
        // Nine strokes must not finish the game; the tenth must, so at difficulty 0.2 the win
        // needs exactly ten.
        for (int i = 0; i < 9; i++) Stroke();
        Assert.Empty(results);
        Stroke();
        Host.Mouse("release", 676, 300);
        Assert.Equal("Brush Times: 10", brushTeeth.brushTimesCounter.Text);
        Assert.Equal([true], results);
    }

    [Fact]
    public void RunningOutOfTimeLosesTheToothbrushGame()
    {
        var brushTeeth = Play.MiniGame<BrushTeeth>("BrushTeeth", 0.2f, results);
        // No result at 4.9 s but a loss by 5.1 s, so the time limit at difficulty 0.2 falls
        // between them.
        Play.Wait(4.9);
        Assert.Empty(results);
        Play.Wait(0.2);
        Assert.Equal([false], results);
        Assert.Equal("Time Limited!", brushTeeth.countdownLabel.Text);
    }

    [Fact]
    public void AMiniGameReportsOneResultOnly()
    {
        Play.MiniGame<BrushTeeth>("BrushTeeth", 0, results);
        Host.Mouse("press", 576, 300);
        Stroke();
        Stroke();
        Host.Mouse("release", 676, 300);
        // Waiting 6 s after the win lets the timer run out; the list must still hold only the
        // single true.
        Play.Wait(6);
        Assert.Equal([true], results);
    }

    static void FollowTheTarget(Sprite2D target, double seconds)
    {
        // Runs about seconds × 60 one-frame steps, reading the target's position anew each time so
        // the pointer follows it as it moves.
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Host.Mouse("move", target.Position.X, target.Position.Y);
            Play.Wait();
        }
    }

    [Fact]
    public void HoldingTheButtonOnTheMovingTargetToTheEndLiftsTheLeg()
    {
        var target = Play.MiniGame<LiftingLeg>("LiftingLeg", 0.2f, results).GetNode<Sprite2D>("Target");
        var start = target.Position;
        Host.Mouse("press", start.X, start.Y);
        FollowTheTarget(target, 4.9);
        Assert.Empty(results);
        // Proves the target really moved, so following it was needed.
        Assert.NotEqual(start, target.Position);
        FollowTheTarget(target, 0.2);
        Host.Mouse("release", 0, 0);
        Assert.Equal([true], results);
    }

    [Fact]
    public void LettingGoOrLeavingTheTargetLosesTheLeg()
    {
        var target = Play.MiniGame<LiftingLeg>("LiftingLeg", 0.2f, results).GetNode<Sprite2D>("Target");
        Host.Mouse("press", target.Position.X, target.Position.Y);
        FollowTheTarget(target, 2.5);
        Host.Mouse("release", target.Position.X, target.Position.Y);
        Play.Wait();
        Assert.Equal([false], results);

        // Second game in the same test, so its result is appended after the first false.
        target = Play.MiniGame<LiftingLeg>("LiftingLeg", 0.2f, results).GetNode<Sprite2D>("Target");
        Host.Mouse("press", target.Position.X, target.Position.Y);
        FollowTheTarget(target, 2.5);
        // Still held, but 100 px below the target, which must count as leaving it.
        Host.Mouse("move", target.Position.X, target.Position.Y + 100);
        Play.Wait();
        Host.Mouse("release", 0, 0);
        Assert.Equal([false, false], results);
    }

    static List<SweatMover> Drops() => Play.Tree.GetNodesInGroup("sweat").Cast<SweatMover>().ToList();

    [Fact]
    public void SweatDropsComeByDifficultyAndNoneLiesOnAnother()
    {
        Play.MiniGame<WipingOffSweat>("WipingOffSweat", 1, results);
        var drops = Drops();
        // Difficulty 1 gives 30 drops and 0.2 gives 6 below, both equal to 30 × difficulty.
        Assert.Equal(30, drops.Count);
        foreach (var drop in drops)
            Assert.Single(drops, other => new Rect2(drop.Position, drop.Texture.GetSize()).Intersects(new Rect2(other.Position, other.Texture.GetSize())));
    }

    [Fact]
    public void WipingEveryDropUpOutOfTheAreaWins()
    {
        var wiping = Play.MiniGame<WipingOffSweat>("WipingOffSweat", 0.2f, results);
        var drops = Drops();
        Assert.Equal(6, drops.Count);
        foreach (var drop in drops)
        {
            // Drags each drop straight up to y=100; after release and one frame the drop must be
            // freed.
            Host.Mouse("press", drop.Position.X, drop.Position.Y);
            Host.Mouse("move", drop.Position.X, 100);
            Play.Wait();
            Host.Mouse("release", drop.Position.X, 100);
            Play.Wait();
            Assert.False(GodotObject.IsInstanceValid(drop));
        }
        Assert.Equal([true], results);
        Assert.Equal("Congratulations!", wiping.countdownLabel.Text);
    }

    [Fact]
    public void SweatLeftWhenTimeRunsOutLoses()
    {
        var wiping = Play.MiniGame<WipingOffSweat>("WipingOffSweat", 0.2f, results);
        Play.Wait(5.1);
        Assert.Equal([false], results);
        Assert.Equal("Lose!", wiping.countdownLabel.Text);
    }

    /// <summary>
    /// Expects the game to hold exactly one child, a Sprite2D, which is the image currently shown.
    /// </summary>
    Sprite2D Shown(TouchFists touchFists) => Assert.IsType<Sprite2D>(Assert.Single(touchFists.GetChildren()));

    [Fact]
    public void APressOnTheFistWinsAndOnAFakeoutLoses()
    {
        var touchFists = Play.MiniGame<TouchFists>("TouchFists", 0.6f, results);
        Play.Wait(2.9);
        // At difficulty 0.6 a fakeout is showing at 2.9 s and the fist by 3.1 s.
        Assert.StartsWith("fakeout", Play.Image(Shown(touchFists)));
        Play.Wait(0.2);
        Assert.Equal("fist.png", Play.Image(Shown(touchFists)));
        Play.Click(576, 300);
        Assert.Equal([true], results);

        Play.MiniGame<TouchFists>("TouchFists", 0.6f, results);
        // Pressing at once after the start must lose.
        Play.Click(576, 300);
        Assert.Equal([true, false], results);
    }

    [Fact]
    public void NoPressInTimeLosesTouchFists()
    {
        Play.MiniGame<TouchFists>("TouchFists", 0.2f, results);
        Play.Wait(4.9);
        Assert.Empty(results);
        Play.Wait(0.2);
        Assert.Equal([false], results);
    }

    [Fact]
    public void AMirroredOpponentsFistIsFlipped()
    {
        // Opponent index 1 sets CurrentEnemy from the Game scene's second enemy; a scale of (-1,
        // 1) mirrors the sprite horizontally.
        var touchFists = Play.MiniGame<TouchFists>("TouchFists", 0, results, 1);
        Assert.Equal(new Vector2(-1, 1), Shown(touchFists).Scale);
    }

    [Fact]
    public void TheNoodleRopeKeepsMovingAcrossTheMiddle()
    {
        var rope = Play.Run("SlurpingNoodle").GetNode<Node2D>("Rope");
        var crossings = 0;
        var right = rope.Position.X > 576;
        // Watches 1200 frames (20 s) and counts each frame where the rope changes side of x=576.
        for (int frame = 0; frame < 20 * 60; frame++)
        {
            Play.Wait();
            if (rope.Position.X > 576 != right) crossings++;
            right = rope.Position.X > 576;
        }
        Assert.True(crossings >= 3, $"{crossings} crossings");
    }
}
