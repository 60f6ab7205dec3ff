/*
 * Places amount copies of SweatScene at random spots inside areaNode's rectangle, rejecting any
 * spot whose texture-sized box overlaps an earlier one. Placed positions accumulate in a list, so
 * later calls also avoid earlier units.
 */
using Godot;
using System.Collections.Generic;

public partial class sweatspawner : Node2D
{
	[Export] public PackedScene SweatScene;
	[Export] public ColorRect areaNode;

	Vector2 areaPosition;
	Vector2 areaSize;

	Rect2 allowedArea;

	Vector2 unitSize;
	Vector2 newPosition;
	Vector2 offset = new Vector2(10, 10);

	public int amount = 5; 

	List<Vector2> spawnedUnitsPosition = new List<Vector2>();

	public override void _Ready()
	{
		areaPosition = areaNode.Position;
		areaSize = areaNode.Size;

		allowedArea = new Rect2(areaPosition.X, areaPosition.Y, areaPosition.X + areaSize.X, areaPosition.Y + areaSize.Y);

		GD.Randomize();

	}

	public void _GenerateUnits()
	{
		for (int i = 0; i < amount; i++)
		{
			var instance = SweatScene.Instantiate<SweatMover>();

			instance.areaNode = areaNode;

			unitSize = instance.Texture.GetSize();

			bool positionValid;
			// Rejection sampling with no retry limit: the loop ends only once a spot clears every
			// recorded box.
			do {
				positionValid = true;
				newPosition = _GetRandomPositionInArea(instance);
				foreach (Vector2 spawnedPosition in spawnedUnitsPosition)
				{
					if (IsOverlapping(newPosition, unitSize, spawnedPosition, unitSize)) positionValid = false;
				}
			} while (!positionValid);

			instance.Position = newPosition;
			spawnedUnitsPosition.Add(newPosition);
			AddChild(instance);
		}
	}

	private Vector2 _GetRandomPositionInArea(Sprite2D sprite)
	{
		// The range starts offset inside the area and ends one texture size before its far edge;
		// an area at (0,0) sized 200x100 with a 20x20 texture gives x in [10,180] and y in
		// [10,80].
		float randomX = (float)GD.RandRange(areaPosition.X + offset.X, areaPosition.X + areaSize.X - sprite.Texture.GetSize().X);
		float randomY = (float)GD.RandRange(areaPosition.Y + offset.Y, areaPosition.Y + areaSize.Y - sprite.Texture.GetSize().Y);

		return new Vector2(randomX, randomY);
	}

	private bool IsOverlapping(Vector2 pos1, Vector2 size1, Vector2 pos2, Vector2 size2)
	{
		Rect2 rect1 = new Rect2(pos1, size1);
		Rect2 rect2 = new Rect2(pos2, size2);

		return rect1.Intersects(rect2);
	}
}
