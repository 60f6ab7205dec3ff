/*
 * Editor-configurable resource bundling one enemy's visuals, scenes and mirroring flag.
 */
using Godot;

public partial class Enemy : Resource
{
  [Export] public Texture2D Texture;
  [Export] public PackedScene Fist;
  [Export] public PackedScene[] Fakeouts;
  [Export] public bool Mirror = false;
}
