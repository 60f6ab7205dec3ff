/*
 * Drives the ring scene: each named state either sets the wrestler's sprite or attaches a one-shot
 * animation scene. On ready it shakes the camera, easing to zero over a second, and wobbles the
 * wrestler's scale. Victory plays the win state, then half a second later applies a random defeat
 * combination to the opponent.
 */
using Godot;

public partial class Dohyo : Node2D
{
  [Export] public Sprite2D osumosan;
  [Export] public PackedScene LiftingLegScene;
  [Export] public PackedScene ClapScene;
  [Export] public PackedScene WinScene;
  [Export] public Sprite2D opponent;
  [Export] public Camera2D camera;
  /// <summary>
  /// Created on the first SetAnxiety call and reused, so later calls tween from the current amount.
  /// </summary>
  private Shaker opponentShaker;

  public override void _Ready()
  {
    CameraShake();
    SumoWobble();
  }

  /// <summary>
  /// A state string that matches no branch changes nothing. The animated states clear the texture
  /// so that only the attached child scene is visible.
  /// </summary>
  public void SetOsumosanState(string state)
  {
    if (state == "Idle") SetOsumosanSprite("sumo_leg_base");
    else if (state == "LiftingLeg")
    {
      osumosan.Texture = null;
      var scene = LiftingLegScene.Instantiate<Node2D>();
      osumosan.AddChild(scene);
    }
    else if (state == "WipingOffSweat") SetOsumosanSprite("sumo_present");
    else if (state == "ThrowingSalt") SetOsumosanSprite("sumo_fly");
    else if (state == "BrushTeeth")
    {
      osumosan.Texture = null;
      var scene = ClapScene.Instantiate<Node2D>();
      osumosan.AddChild(scene);
    }
    else if (state == "TouchFists") SetOsumosanSprite("sumo_pray");
    else if (state == "Victory")
    {
      osumosan.Texture = null;
      var scene = WinScene.Instantiate<Node2D>();
      osumosan.AddChild(scene);
    }
  }

  private void SetOsumosanSprite(string name)
  {
    osumosan.Texture = GD.Load<Texture2D>($"res://assets/images/{name}.png");
  }

  public async void SumoWobble()
  {
    new Wobbler(osumosan, "scale");
  }

  public async void CameraShake(float duration = 1.0f)
  {
    var shaker = new Shaker(camera, "position");
    var tween = GetTree().CreateTween(); 
    tween.TweenMethod(
      Callable.From<float>(shaker.SetAmount), 
      shaker.amount,
      0,
      duration
    );
    // The timer stops the shaker at the same moment the tween reaches zero.
    GetTree().CreateTimer(duration).Timeout += shaker.Stop;

  }

  public void SetAnxiety(float level)
  {
    if (opponentShaker == null) opponentShaker = new Shaker(opponent, "scale");
    var tween = GetTree().CreateTween();
    // Eases over five seconds to 0.1 per anxiety level, e.g. level 3 targets 0.3.
    tween.TweenMethod(
      Callable.From<float>(opponentShaker.SetAmount), 
      opponentShaker.amount,
      0.1f * level,
      5.0f
      ).SetTrans(Tween.TransitionType.Cubic);
  }

  public void Victory()
  {
    SetOsumosanState("Victory");

    GetTree().CreateTimer(.5).Timeout += EnemyDefeat;
  }

  private void EnemyDefeat()
  {
    // Randf is in [0,1): the first three bands get 20% each and the last four get 10% each, e.g.
    // 0.65 picks Flyaway plus Shrink.
    float value = GD.Randf();

    if (value < 0.2f)
    {
      new FallOver(opponent);
      new DropDown(opponent);
    }
    else if (value < 0.4f)
    {
      new Spin(opponent);
    }
    else if (value < 0.6f)
    {
      new Flyaway(opponent);
    }
    else if (value < 0.7f)
    {
      new Flyaway(opponent);
      new Shrink(opponent);
    }
    else if (value < 0.8f)
    {
      new Shrink(opponent);
    }
    else if (value < 0.9f)
    {
      new Spin(opponent);
      new Flyaway(opponent);
    }
    else
    {
      new Flyaway(opponent);
      new FallOver(opponent);
      new DropDown(opponent);
      new Spin(opponent);
      new Shrink(opponent);
    }
  }
}
