/*
 * Plays the lifting-leg animation when the node enters the tree, then frees the node once any
 * animation finishes.
 */
using Godot;

public partial class LiftingLegAnimation : Node2D
{
  public override void _Ready()
  {
    var animPlayer = GetNode<AnimationPlayer>("AnimationPlayer");
    animPlayer.Connect("animation_finished", new Callable(this, "OnAnimationFinished"));
    animPlayer.Play("Lifting_Leg_Animation");
  }

  private void OnAnimationFinished(string animName)
  {
    QueueFree();
  }
}
