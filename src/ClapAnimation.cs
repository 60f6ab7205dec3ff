/*
 * Plays the clap animation when the node enters the tree, then frees the node once any animation
 * finishes.
 */
using Godot;

public partial class ClapAnimation : Node2D
{
  public override void _Ready()
  {
    var animPlayer = GetNode<AnimationPlayer>("AnimationPlayer");
    animPlayer.Connect("animation_finished", new Callable(this, "OnAnimationFinished"));
    animPlayer.Play("Clap_Animation");
  }

  private void OnAnimationFinished(string animName)
  {
    QueueFree();
  }
}
