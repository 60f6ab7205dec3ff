/*
 * Runs a timed brushing round: each stroke raises a counter that wins at a difficulty-scaled
 * target, while a per-frame countdown from the inherited duration loses when it expires.
 */
using Godot;
using System;

public partial class BrushTeeth : MiniGame
{
    [Export] public Label countdownLabel;
    [Export] public Label brushTimesCounter;
    
    private int counter = 0;
    
    private float timeLeft;
    
    private int maxCount = 50;

    private int targetCount = 10;

    public override void _Ready()
    {
        timeLeft = duration;
        // Target scales with difficulty, e.g. 0.4 gives round(0.4 * 50) = 20 strokes.
        targetCount = (int)Mathf.Round(difficulty * maxCount);
        SetProcess(true);
        
    }

    public override void _Process(double delta)
    {
        if (timeLeft > 0)
        {
            timeLeft -= (float)delta;
            countdownLabel.Text = "Time left: " + Math.Round(timeLeft, 1);
        }
        else
        {
            // Lose is called again on every frame once timeLeft is at or below zero.
            Lose();
            countdownLabel.Text = "Time Limited!";
        }
    }
    
    private void _on_toothbrush_brushed()
    {
        counter += 1;
        brushTimesCounter.Text = "Brush Times: " + counter;
        if (counter >= targetCount)
        {
            Win();
        }
    }
}
