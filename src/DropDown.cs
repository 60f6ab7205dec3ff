/*
 * Tweens the target node down by one viewport height over one second.
 */
using Godot;

public class DropDown
{
  public DropDown(Node2D target)
  {
    target.GetTree().CreateTween().TweenProperty(target, "position:y", target.Position.Y + target.GetViewportRect().Size.Y, 1);
  }
}
