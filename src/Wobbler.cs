/*
 * Adds itself under its target and each frame scales one Vector2 property of it by 1 plus or minus
 * 5% along a sine of elapsed time, about 1.57 seconds per cycle, around the value captured at
 * construction.
 */
using Godot;

public partial class Wobbler : Node
{
  private Node target;
  private string property;
  private Vector2 value;
  private double time;

  public Wobbler(Node target, string property)
  {
    this.target = target;
    this.property = property;
    value = target.Get(property).As<Vector2>();
    target.AddChild(this);
  }

  public override void _Process(double delta)
  {
    time += delta;
    target.Set(property, value * (1 + 0.05f * Mathf.Sin(4 * (float)time)));
  }
}
