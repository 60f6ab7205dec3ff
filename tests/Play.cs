using Godot;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the scenes that start/ builds on the engine's stand-in, as a player would.
static class Play
{
    public static SceneTree Tree;

    public static Node Run(string scene)
    {
        Tree = Host.Run(scene);
        return Tree.CurrentScene;
    }

    // Adds a minigame the way Fight does, at a difficulty, and collects what it reports.
    public static T MiniGame<T>(string scene, float difficulty, List<bool> results, int opponent = 0) where T : MiniGame
    {
        Tree = new SceneTree();
        var game = Scenes.Get(scene).Instantiate<T>();
        game.difficulty = difficulty;
        if (game is TouchFists touchFists) touchFists.CurrentEnemy = Opponent(opponent);
        Tree.Root.AddChild(game);
        game.Done += results.Add;
        return game;
    }

    public static void Wait(double seconds = 1 / 60.0) => Host.Wait(Tree, seconds);

    public static void Click(float x, float y)
    {
        Host.Mouse("press", x, y);
        Host.Mouse("release", x, y);
        Wait();
    }

    public static Enemy Opponent(int index) => Scenes.Get("Game").Instantiate<Game>().Enemies[index];

    public static string Image(Sprite2D sprite) => Path.GetFileName(sprite.Texture?.ResourcePath);

    // Starts the game and clicks the first story's button: the first fight.
    public static Fight Fight()
    {
        var game = Run("Game");
        Click(576, 520);
        return (Fight)game.GetChildren()[0];
    }

    // Reports the result of the fight's current minigame, as the minigame would.
    public static MiniGame Finish(Fight fight, bool won)
    {
        var current = (MiniGame)fight.MiniGameSubViewport.GetChildren()[0];
        current.EmitSignal(global::MiniGame.SignalName.Done, won);
        return (MiniGame)fight.MiniGameSubViewport.GetChildren()[0];
    }
}
