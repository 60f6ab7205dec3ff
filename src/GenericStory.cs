/*
 * Puts EnemyImage on the exported enemy sprite when ready, so EnemyImage must be set before
 * entering the tree; pressing start emits End.
 */
using Godot;

public partial class GenericStory : Node2D
{
    [Export] public Sprite2D enemy;
    public Texture2D EnemyImage;

    [Signal] public delegate void EndEventHandler();

    public override void _Ready()
    {
        enemy.Texture = EnemyImage;
    }

    private void _on_press_start_pressed()
    {
        EmitSignal(SignalName.End);
    }
}
