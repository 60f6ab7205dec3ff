/*
 * Tweens the target node's scale to zero over one second.
 */
using Godot;

public class Shrink
{
  public Shrink(Node2D target)
  {
    target.GetTree().CreateTween().TweenProperty(target, "scale", Vector2.Zero, 1);
  }
}
