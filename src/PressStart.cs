/*
 * Fades the button in and out forever, with each tween's end starting the next, after an initial
 * four-second wait.
 */
using Godot;

public partial class PressStart : TextureButton
{
    bool loaded = false;
    bool on;

    public override void _Ready()
    {
        Modulate = new Color(1, 1, 1, 0);
        Blink();
    }
    

    void Blink()
    {
        on = !on;
        var t = GetTree().CreateTween();
        // Only the first fade waits four seconds, because loaded becomes true right after it is
        // created.
        t.TweenProperty(this, "modulate:a", on ? 1f : 0f, 1).SetDelay(loaded ? 0 : 4);
        t.Finished += Blink;
        loaded = true;
    }
}
