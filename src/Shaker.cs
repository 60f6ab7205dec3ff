/*
 * Adds itself as a child of its target and each frame jitters one Vector2 property around its
 * captured starting value; Stop restores that value and frees the shaker.
 */
using Godot;

public partial class Shaker : Node
{
  public float amount = 0.05f;
  private Node target;
  private string property;
  private Vector2 value;

  public Shaker(Node target, string property)
  {
    this.target = target;
    this.property = property;
    value = target.Get(property).As<Vector2>();
    target.AddChild(this);
  }

  public override void _Process(double delta)
  {
    var offset = new Vector2((float)GD.RandRange(-amount, amount), (float)GD.RandRange(-amount, amount));
    // Each axis moves by up to amount times its own value: with amount 0.05 and value (576, 324),
    // by up to 28.8 and 16.2.
    target.Set(property, value + value * offset);
  }

  public void SetAmount(float amount)
  {
    this.amount = amount;
  }

  public void Stop()
  {
    target.Set(property, value);
    QueueFree();
  }
}
