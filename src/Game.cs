/*
 * Alternates a story scene and a fight for each enemy in Enemies order, with each child scene
 * replacing the last. Winning a fight advances to the next enemy, and after the last enemy the
 * whole scene changes to NextScene.
 */
using Godot;

public partial class Game : Node2D
{
    [Export] public Enemy[] Enemies;
    [Export] public PackedScene GenericStoryScene;
    [Export] public PackedScene NextScene;
	[Export] public PackedScene FightScene;

	int fightIndex = 0;

    public override void _Ready()
    {
        StartStory(Enemies[0]);
	}

	public override void _Process(double delta)
	{
	}

	private void StartStory(Enemy enemy)
	{
		RemoveScene();
		var story = GenericStoryScene.Instantiate<GenericStory>();
        story.EnemyImage = enemy.Texture;

        AddChild(story);
		story.End += OnEndStory;
	}

	private void RemoveScene()
	{
        foreach (Node child in GetChildren())
        {
            RemoveChild(child);
            child.QueueFree();
        }
    }

    private void OnEndStory()
	{
        RemoveScene();
        var fight = FightScene.Instantiate<Fight>();

		// Difficulty grows by 0.2 per fight: 0.2 for the first enemy, 0.6 for the third.
		fight.difficulty = (fightIndex + 1) * 0.2f;
        fight.CurrentEnemy = Enemies[fightIndex];
        AddChild(fight);

		fight.Win += OnWinFight;
    }

    private void OnWinFight()
    {
        fightIndex++;
        // Past the last enemy, loading NextScene replaces this whole scene, not just its children.
        if(fightIndex >= Enemies.Length)
        {
            GetTree().ChangeSceneToPacked(NextScene);
        } else
        {
            StartStory(Enemies[fightIndex]);
        }
    }
}
