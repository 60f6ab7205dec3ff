// Stands in for the game's scene files (.tscn): each scene is built as the node tree that its file
// would hold, with the nodes, exports and connections that the scripts use.
using System;
using Godot;

public static class Scenes
{
    /// <summary>
    /// Each branch wraps a builder delegate, so every Instantiate builds a fresh node tree, and the
    /// nested Get calls inside a builder run only when it does; an unknown name throws
    /// ArgumentException.
    /// </summary>
    public static PackedScene Get(string name) => name switch
    {
        "Game" => new(() => new Game
        {
            Enemies = [Opponent("enemy1", false), Opponent("enemy2", true), Opponent("enemy3", false)],
            GenericStoryScene = Get("GenericStory"),
            FightScene = Get("Fight"),
            NextScene = Get("EndScreen"),
        }),
        "GenericStory" => new(GenericStory),
        "Fight" => new(Fight),
        "BrushTeeth" => new(BrushTeeth),
        "LiftingLeg" => new(() => With(new LiftingLeg(), new Sprite2D { Name = "Target", Texture = Image("leg_target"), Position = new(300, 400) })),
        "WipingOffSweat" => new(WipingOffSweat),
        "TouchFists" => new(() => new TouchFists()),
        "EndScreen" => new(() => new EndScreen()),
        "SlurpingNoodle" => new(() => With(new SlurpingNoodle(), new Node2D { Name = "Rope" })),
        _ => throw new ArgumentException($"no scene named {name}"),
    };

    static Node GenericStory()
    {
        var enemy = new Sprite2D { Name = "enemy", Position = new(576, 260) };
        var pressStart = new PressStart { TextureNormal = Image("press_start"), Position = new(476, 480), Size = new(200, 80) };
        // The exported enemy field and the added child are the same sprite, so _Ready puts the
        // texture on the visible node.
        var story = With(new GenericStory { enemy = enemy }, enemy, pressStart);
        // Connected by name, and Callable finds the private handler by reflection; the button
        // spans x 476 to 676 and y 480 to 560, so a release at (576, 520) presses it.
        pressStart.Connect("pressed", new Callable(story, "_on_press_start_pressed"));
        return story;
    }

    static Node Fight()
    {
        // The camera sits at (576, 324), the middle of the 1152 by 648 viewport rect.
        var dohyo = new Dohyo
        {
            osumosan = new Sprite2D { Name = "osumosan", Texture = Image("sumo_leg_base"), Position = new(350, 450) },
            opponent = new Sprite2D { Name = "opponent", Position = new(800, 450) },
            camera = new Camera2D { Position = new(576, 324) },
            LiftingLegScene = Animation<LiftingLegAnimation>(),
            ClapScene = Animation<ClapAnimation>(),
            WinScene = Animation<WinAnimation>(),
        };
        var miniGames = new Node2D { Name = "MiniGameSubViewport" };
        // The tests expect the fifth straight win to bring FinalMiniGame.
        var fight = new Fight
        {
            numStages = 5,
            MiniGameScenes = [Get("BrushTeeth"), Get("LiftingLeg"), Get("WipingOffSweat")],
            FinalMiniGame = Get("TouchFists"),
            MiniGameSubViewport = miniGames,
            dohyo = dohyo,
        };
        // The inner With puts the osumosan, opponent and camera under the dohyo before the dohyo
        // and the mini-game holder join the fight.
        return With(fight, With(dohyo, dohyo.osumosan, dohyo.opponent, dohyo.camera), miniGames);
    }

    static Node BrushTeeth()
    {
        var checker = new Node2D { Name = "checker", Position = new(576, 300) };
        var toothbrush = new brushmover { Name = "toothbrush", Texture = Image("toothbrush"), Position = new(576, 300), checker = checker };
        // Assigning the labels does not put them in the tree; adding them as children on the
        // return line does.
        var brushTeeth = new BrushTeeth { countdownLabel = new() { Name = "countdownLabel" }, brushTimesCounter = new() { Name = "brushTimesCounter" } };
        toothbrush.Connect("Brushed", new Callable(brushTeeth, "_on_toothbrush_brushed"));
        // The tip is at (90, 0) from the toothbrush, so at (666, 300) globally while the brush is
        // at its start.
        var tip = new Node2D { Name = "point", Position = new(90, 0) };
        return With(brushTeeth, brushTeeth.countdownLabel, brushTeeth.brushTimesCounter, checker, With(toothbrush, tip));
    }

    static Node WipingOffSweat()
    {
        // The area spans x 76 to 1076 and y 150 to 550.
        var area = new ColorRect { Name = "area", Position = new(76, 150), Size = new(1000, 400) };
        // Each instance is a new SweatMover already in the sweat group, so GetNodesInGroup finds
        // it once it is in the tree.
        var sweat = new PackedScene(() =>
        {
            var drop = new SweatMover { Texture = Image("sweat") };
            drop.AddToGroup("sweat");
            return drop;
        });
        var wiping = new WipingOffSweat { countdownLabel = new() { Name = "countdownLabel" }, spawner = new() { areaNode = area, SweatScene = sweat } };
        return With(wiping, wiping.countdownLabel, area, wiping.spawner);
    }

    /// <summary>
    /// Each enemy gets its own fist and two fakeout scenes; Mirror makes TouchFists flip them.
    /// </summary>
    static Enemy Opponent(string image, bool mirror) =>
        new() { Texture = Image(image), Fist = Sprite("fist"), Fakeouts = [Sprite("fakeout1"), Sprite("fakeout2")], Mirror = mirror };

    static PackedScene Sprite(string image) => new(() => new Sprite2D { Texture = Image(image), Position = new(576, 300) });

    static PackedScene Animation<T>() where T : Node, new() => new(() => With(new T(), new AnimationPlayer()));

    /// <summary>
    /// A missing file gives null and an error line from GD.Load.
    /// </summary>
    static Texture2D Image(string name) => GD.Load<Texture2D>($"res://assets/images/{name}.png");

    static T With<T>(T node, params Node[] children) where T : Node
    {
        // Children are added in order; if the node is not yet in a tree, their _Ready waits until
        // it joins one, children before parents.
        foreach (var child in children) node.AddChild(child);
        return node;
    }
}
