/*
 * Runs one bout as a series of minigames shown inside a subviewport, with each minigame's Done
 * result moving a win counter up or down. Below numStages wins a new random minigame is started,
 * at numStages the final minigame is started, and winning that plays the victory and emits Win
 * four seconds later.
 */
using Godot;
using System;

public partial class Fight : Node2D
{
    [Export] public int numStages = 5;
    [Export] public PackedScene[] MiniGameScenes { get; set; }
    [Export] public PackedScene FinalMiniGame { get; set; }
    [Export] public float difficulty = 0.2f;
    [Export] public Enemy CurrentEnemy;
    [Export] public Node MiniGameSubViewport { get; set; }
    [Export] public Dohyo dohyo;

    private PackedScene CurrentMiniGameScene;
    /// <summary>
    /// Net wins, kept between 0 and numStages; it drives which minigame comes next and the anxiety
    /// shown on the dohyo.
    /// </summary>
    private int numWins = 0;

    public override void _Ready()
    {
        dohyo.opponent.Texture = CurrentEnemy.Texture;
        GD.Print("Fight Started");
        GD.Randomize();
        StartRandomMinigame();
    }

    public void StartRandomMinigame()
    {
        var scene = NextMiniGame();

        StartMinigame(scene, scene.Instantiate<MiniGame>());
    }

    public void StartMinigame(PackedScene scene, MiniGame instance)
    {
        // Clears the previous minigame first, so the subviewport only ever holds the new instance.
        RemoveMiniGame();

        GD.Print(instance.Name);
        dohyo.SetOsumosanState(instance.Name);

        instance.difficulty = difficulty;
        MiniGameSubViewport.AddChild(instance);
        // Remembered so NextMiniGame can avoid picking the same scene twice in a row.
        CurrentMiniGameScene = scene;

        instance.Done += OnMiniGameDone;
    }

    private void RemoveMiniGame()
    {
        // RemoveChild takes the node out of the tree at once, while QueueFree only frees it at the
        // end of the frame.
        foreach (Node child in MiniGameSubViewport.GetChildren())
        {
            MiniGameSubViewport.RemoveChild(child);
            child.QueueFree();
        }
    }

    private PackedScene NextMiniGame()
    {
        // Draws random scenes until one differs from the current one.
        while(true)
        {
            var scene = MiniGameScenes[GD.Randi() % MiniGameScenes.Length];
            if (scene != CurrentMiniGameScene) { return scene; }
        }
    }

    public void OnMiniGameDone(bool didWin)
    {
        UpdateWins(didWin);
    }

    public void UpdateWins(bool didWin)
    {
        // Only at numStages is the final minigame running: winning it ends the fight, and losing
        // it drops the count back to 0.
        if(numWins == numStages)
        {
            if(didWin)
            {
                Won();
                return;
            } else
            {
                numWins = 0;
            }
        } 
            
        // For example, with numStages 5 a win at 4 gives 5 and starts the final minigame, and a
        // loss at 0 stays at 0.
        numWins = Math.Max(0, numWins + (didWin ? 1 : -1));

        if(numWins < numStages)
            StartRandomMinigame();
        else
        {
            TouchFists finalMiniGame = FinalMiniGame.Instantiate<TouchFists>();
            finalMiniGame.CurrentEnemy = CurrentEnemy;
            StartMinigame(FinalMiniGame, finalMiniGame);
        }

        GD.Print(numWins);
        dohyo.SetAnxiety((float)numWins / numStages);
    }

    [Signal]
    public delegate void WinEventHandler();
    /// <summary>
    /// Win is delayed four seconds after dohyo.Victory.
    /// </summary>
    private void Won()
    {
        dohyo.Victory();
        GetTree().CreateTimer(4).Timeout += () =>
        {
            EmitSignal(SignalName.Win);
        };
    }
}
