/*
 * Spawns a difficulty-scaled number of sweat units, then each frame reports a win once group
 * "sweat" is empty, or a loss once the countdown reaches zero.
 */
using Godot;
using System;

public partial class WipingOffSweat : MiniGame
{
	private float timeLeft;
	[Export] public Label countdownLabel;
	[Export] public sweatspawner spawner;

	int maxAmountPerSecond = 6;

	public override void _Ready()
	{
		timeLeft = duration;

		// For example, difficulty 0.5 and duration 4 give round(0.5 * 6 * 4) = 12 units.
		spawner.amount = (int)Mathf.Round(difficulty * maxAmountPerSecond * duration);

		spawner._GenerateUnits();

		SetProcess(true);
	}

    public override void _Process(double delta)
    {
		var matchingNode = GetTree().GetNodesInGroup("sweat");

		if (matchingNode.Count == 0)
		{
			SetProcess(false);
			countdownLabel.Text = "Congratulations!";
			EmitSignal(SignalName.Done, true);
			return;
		}

		if (timeLeft > 0)
		{
			timeLeft -= (float)delta;
			countdownLabel.Text = "Time left: " + Math.Round(timeLeft, 1).ToString();
		}
		else
		{
			SetProcess(false);
			countdownLabel.Text = "Lose!";
			EmitSignal(SignalName.Done, false);
		}
	}
}
