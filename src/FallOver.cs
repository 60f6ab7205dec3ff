/*
 * Tweens the target to an absolute quarter-turn rotation over half a second.
 */
using Godot;

public class FallOver
{
  public FallOver(Node2D target)
  {
    target.GetTree().CreateTween().TweenProperty(target, "rotation", Mathf.Pi / 2, 0.5);
  }
}
