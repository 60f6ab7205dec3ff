// The start: runs a scene (Game unless one is named) at 60 frames a second on the engine's
// stand-in, and takes the mouse from standard input, one command a line:
// wait S, move X Y, press X Y, release X Y, show.
using System;
using System.Globalization;
using System.IO;
using Godot;

var tree = Host.Run(args.Length > 0 ? args[0] : "Game");
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
    if (words.Length == 0) continue;
    if (words[0] == "wait") Host.Wait(tree, Number(1));
    else if (words[0] == "show") Host.Show(tree.Root, "");
    else if (words[0] is "move" or "press" or "release") Host.Mouse(words[0], Number(1), Number(2));
    else Console.Error.WriteLine($"unknown command: {line}");
}

public static class Host
{
    public static SceneTree Run(string scene)
    {
        var tree = new SceneTree();
        tree.ChangeSceneToPacked(Scenes.Get(scene));
        tree.Step(0);
        return tree;
    }

    public static void Wait(SceneTree tree, double seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++) tree.Step(1 / 60.0);
    }

    public static void Mouse(string action, float x, float y) =>
        Input.ParseInputEvent(action == "move"
            ? new InputEventMouseMotion { Position = new(x, y) }
            : new InputEventMouseButton { ButtonIndex = MouseButton.Left, Pressed = action == "press", Position = new(x, y) });

    public static void Show(Node node, string indent)
    {
        var detail = node switch
        {
            Label label => $" \"{label.Text}\"",
            Sprite2D sprite => $" at {sprite.Position} {Path.GetFileName(sprite.Texture?.ResourcePath)}",
            _ => "",
        };
        Console.WriteLine($"{indent}{node.Name} ({node.GetType().Name}){detail}");
        foreach (var child in node.GetChildren()) Show(child, indent + "  ");
    }
}
