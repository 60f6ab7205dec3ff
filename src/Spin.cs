/*
 * Tweens the target through four more full turns in one second.
 */
using Godot;

public class Spin
{
  public Spin(Node2D target)
  {
    target.GetTree().CreateTween().TweenProperty(target, "rotation", target.Rotation + 4 * Mathf.Tau, 1);
  }
}
