/*
 * Drives the game through Play and Scenes to check the run of story, fight and end screen, the
 * fight's win meter and final TouchFists round, the Dohyo's poses, camera shake and anxiety, and
 * the story button's fade-in. Dohyo() gives a Dohyo alone in a new SceneTree, so its timers and
 * tweens run without a Fight around it.
 */
using Godot;

public class GameTests
{
    [Fact]
    public void EachOpponentHasItsStoryThenAHarderFightUntilTheEndScreen()
    {
        var game = (Game)Play.Run("Game");
        for (int i = 0; i < 3; i++)
        {
            var story = Assert.IsType<GenericStory>(Assert.Single(game.GetChildren()));
            Assert.Same(game.Enemies[i].Texture, story.enemy.Texture);
            // (576, 520) lies inside the PressStart rectangle of x 476 to 676 and y 480 to 560 set
            // in Scenes.
            Play.Click(576, 520);
            var fight = Assert.IsType<Fight>(Assert.Single(game.GetChildren()));
            // Difficulty grows by 0.2 per opponent: 0.2, 0.4, then 0.6.
            Assert.Equal((i + 1) * 0.2f, fight.difficulty, 0.0001f);
            Assert.Same(game.Enemies[i], fight.CurrentEnemy);
            // Emitting Win directly skips the fight's mini-games.
            fight.EmitSignal(Fight.SignalName.Win);
            Play.Wait();
        }
        // After the third opponent the EndScreen replaces the Game as the tree's current scene.
        Assert.IsType<EndScreen>(Play.Tree.CurrentScene);
    }

    [Fact]
    public void TheMeterRisesWithAWinAndFallsWithALossButNotBelowZero()
    {
        var fight = Play.Fight();
        var previous = Play.Finish(fight, true);
        // One win sets numWins to 1; each of the twenty losses after it must leave it at 0, never
        // below.
        Assert.Equal(1, fight.Get("numWins").As<int>());
        for (int i = 0; i < 20; i++)
        {
            var next = Play.Finish(fight, false);
            Assert.Equal(0, fight.Get("numWins").As<int>());
            // Two mini-games in a row must not share a name.
            Assert.NotEqual(previous.Name.ToString(), next.Name.ToString());
            previous = next;
        }
    }

    [Fact]
    public void AFullMeterBringsTouchFistsWhereALossStartsOverAndAWinEndsTheFight()
    {
        var fight = Play.Fight();
        var won = false;
        fight.Win += () => won = true;
        for (int i = 0; i < 4; i++) Play.Finish(fight, true);
        // The fifth straight win brings TouchFists, against the same enemy as the fight.
        var final = Assert.IsType<TouchFists>(Play.Finish(fight, true));
        Assert.Same(fight.CurrentEnemy, final.CurrentEnemy);

        // Losing TouchFists resets the meter and brings back an ordinary mini-game.
        Assert.IsNotType<TouchFists>(Play.Finish(fight, false));
        Assert.Equal(0, fight.Get("numWins").As<int>());

        // Five wins climb back to TouchFists, and the next win takes it and starts a WinAnimation.
        for (int i = 0; i < 5; i++) Play.Finish(fight, true);
        Play.Finish(fight, true);
        Assert.Single(fight.dohyo.osumosan.GetChildren().OfType<WinAnimation>());
        // Win must come between 3.9 and 4.1 seconds after that.
        Play.Wait(3.9);
        Assert.False(won);
        Play.Wait(0.2);
        Assert.True(won);
    }

    static Dohyo Dohyo()
    {
        var fight = Scenes.Get("Fight").Instantiate<Fight>();
        var dohyo = fight.dohyo;
        // Taking the dohyo out of its fight and adding it to a new tree's root runs its _Ready
        // there, with no Fight above it.
        fight.RemoveChild(dohyo);
        Play.Tree = new SceneTree();
        Play.Tree.Root.AddChild(dohyo);
        return dohyo;
    }

    [Fact]
    public void EachMiniGameHasItsPoseAndAnAnimationFreesItselfWhenItEnds()
    {
        var dohyo = Dohyo();
        // Each state paired with the image file the osumosan should show in it.
        var poses = new[] { ("Idle", "sumo_leg_base.png"), ("WipingOffSweat", "sumo_present.png"), ("ThrowingSalt", "sumo_fly.png"), ("TouchFists", "sumo_pray.png") };
        foreach (var (state, image) in poses)
        {
            dohyo.SetOsumosanState(state);
            Assert.Equal(image, Play.Image(dohyo.osumosan));
        }
        dohyo.SetOsumosanState("BrushTeeth");
        dohyo.SetOsumosanState("LiftingLeg");
        // BrushTeeth then LiftingLeg clear the texture and add a clap and a lifting-leg animation,
        // and 1.1 seconds later both have freed themselves.
        Assert.Null(dohyo.osumosan.Texture);
        Assert.Single(dohyo.osumosan.GetChildren().OfType<ClapAnimation>());
        Assert.Single(dohyo.osumosan.GetChildren().OfType<LiftingLegAnimation>());
        Play.Wait(1.1);
        Assert.Empty(dohyo.osumosan.GetChildren().OfType<Node2D>());
    }

    [Fact]
    public void TheCameraShakesAtTheStartAndIsBackInPlaceAfterASecond()
    {
        var dohyo = Dohyo();
        var centre = new Vector2(576, 324);
        Play.Wait();
        // The shake moves the camera off the centre set in Scenes; a second later it is back, with
        // no children left.
        Assert.NotEqual(centre, dohyo.camera.Position);
        Play.Wait(1);
        Assert.Equal(centre, dohyo.camera.Position);
        Assert.Empty(dohyo.camera.GetChildren());
    }

    [Fact]
    public void TheOpponentsAnxietyFollowsTheMeterAndTheDefeatMovesIt()
    {
        var dohyo = Dohyo();
        dohyo.SetAnxiety(0.6f);
        Play.Wait(5.1);
        var shaker = Assert.IsType<Shaker>(Assert.Single(dohyo.opponent.GetChildren()));
        // After 5.1 seconds, anxiety 0.6 gives the opponent's Shaker an amount of 0.06; anxiety 0
        // then keeps the same Shaker at 0 rather than freeing it.
        Assert.Equal(0.06f, shaker.amount, 0.0001f);
        dohyo.SetAnxiety(0);
        Play.Wait(5.1);
        Assert.Same(shaker, Assert.Single(dohyo.opponent.GetChildren()));
        Assert.Equal(0, shaker.amount);

        var opponent = dohyo.opponent;
        dohyo.Victory();
        Assert.Single(dohyo.osumosan.GetChildren().OfType<WinAnimation>());
        Play.Wait(0.8);
        // A move, a turn or a shrink below 0.9 all count as the defeat having started.
        Assert.True(opponent.Position != new Vector2(800, 450) || opponent.Rotation != 0 || opponent.Scale.X < 0.9f);
    }

    [Fact]
    public void TheStoryButtonFadesInAfterFourSecondsThenBlinks()
    {
        var game = Play.Run("Game");
        var button = game.GetChildren()[0].GetChildren().OfType<PressStart>().Single();
        // Alpha stays 0 until about 4 seconds, is near 1 at 5 seconds and near 0 again at 6
        // seconds.
        Assert.Equal(0, button.Modulate.A);
        Play.Wait(3.9);
        Assert.Equal(0, button.Modulate.A);
        Play.Wait(1.1);
        Assert.InRange(button.Modulate.A, 0.9f, 1);
        Play.Wait(1);
        Assert.InRange(button.Modulate.A, 0, 0.1f);
    }
}
