/*
 * Base node for a mini-game: subclasses call Win or Lose to report the result through the Done
 * signal.
 */
using Godot;

[ScriptPath("res://mini_games/MiniGame.cs")]
public partial class MiniGame : Node2D
{
    [Export]
    public float duration = 5.0f;

	[Export]
    public float difficulty = 0.2f;

    /// <summary>
    /// Set by the first Win or Lose, so Done fires at most once and later calls do nothing.
    /// </summary>
    bool done = false;

    [Signal] public delegate void DoneEventHandler(bool didWin );

    public override void _Ready()
    {
    }

    public override void _Process(double delta)
    {
    }

    protected void Win() {
        if (!done) {
            EmitSignal(SignalName.Done, true);
            done = true;
        }
    }

    protected void Lose() {
        if (!done) {
            EmitSignal(SignalName.Done, false);
            done = true;
        }
    }
}
