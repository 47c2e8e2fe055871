// The example does the engine's part, on the stand-in in stubs/: it holds the build list, builds each
// scene in code from the game's scripts with blank placeholder sprites, runs the frames and takes the
// player's input as typed lines.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Example
{
    const float Step = 1 / 60f;
    const string Usage = "commands: press OBJECT METHOD | drag X1 Y1 X2 Y2 | wait SECONDS | show\n";

    public static void Main()
    {
        // Begin loads the first scene and runs one frame, so its scripts have started before the
        // first command is read.
        Begin();
        string line;
        // Reads until end of input, when ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
        {
            // A command missing a word indexes past the word array and a number that does not
            // parse throws FormatException; both print the usage and the loop goes on. Any other
            // exception ends the program.
            try { Console.Write(Run(line)); }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Console.Write(Usage); }
        }
    }

    /// <summary>Starts as a new run of the game does: time at its normal pace, the first scene of the build list.</summary>
    public static void Begin()
    {
        // Time.timeScale is a static, so a value set during an earlier run in the same process
        // would otherwise carry into this one.
        Time.timeScale = 1;
        // Each entry pairs a scene name with the method that builds it, and its position is the
        // build index: MainMenu is 0 and Credits, built by the same Menu method, is 3.
        SceneManager.buildList = new (string, Action)[] { ("MainMenu", Menu), ("Level 1", Level1), ("Level 2", Level2), ("Credits", Menu) };
        // LoadScene only marks the scene as pending; the flush at the start of the next frame
        // tears down the old objects and builds it, and that same frame starts its scripts.
        SceneManager.LoadScene(0);
        Engine.Frame(Step);
    }

    public static string Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless and a blank line gives an empty
        // array, whose first word is null.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so 0.5 always reads with a dot, whatever the machine's locale.
        float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
        switch (word.FirstOrDefault())
        {
            case null:
                return "";
            case "press":
                // A UI button: the method runs between frames, then a frame passes.
                var target = Engine.Live().LastOrDefault(g => g.name == word[1]);
                // Only live objects are searched, so an inactive object such as the hidden death
                // panel cannot be pressed; the last match in scene order wins. SendMessage gives
                // false when no script of the object declares the method, which turns an unknown
                // object or method into this message instead of an exception.
                if (target == null || !target.SendMessage(word[2]))
                    return $"nothing to press: {word[1]} {word[2]}\n";
                Engine.Frame(Step);
                return "";
            case "drag":
                return Drag(new Vector3(Number(1), Number(2)), new Vector3(Number(3), Number(4)));
            case "wait":
                // Seconds become whole frames by rounding: wait 0.02 is 1.2 frames, so 1; wait
                // 0.005 runs none, and so does a negative time.
                for (int frames = (int)Math.Round(Number(1) / Step); frames > 0; frames--)
                    Engine.Frame(Step);
                return "";
            case "show":
                // One line per live object, in scene order.
                return string.Concat(Engine.Live().Select(Describe));
            default:
                return Usage;
        }
    }

    static string Drag(Vector3 from, Vector3 to)
    {
        // The held object is the last live one whose collider box contains the start point;
        // objects without a collider never match. Later objects win, so a tile's handle, added to
        // the scene after its tile, is taken over the tile where both boxes cover the point.
        var held = Engine.Live().LastOrDefault(g => g.GetComponent<Collider2D>()?.bounds.Contains(from) == true);
        if (held == null)
            return "nothing to drag there\n";
        // Scripts read the pointer in screen pixels, so each world point goes through the main
        // camera: with the camera at (0, 0), world (1, 0) is pixel (460, 300).
        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
        held.SendMessage("OnMouseDown");
        // Five equal steps, each followed by a frame: dragging from x 0 to -3 puts the pointer at
        // -0.6, -1.2, -1.8, -2.4 and -3.
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(from + (to - from) * (i / 5f));
            held.SendMessage("OnMouseDrag");
            Engine.Frame(Step);
        }
        // The release follows the last step's frame, so triggers entered at the end point have
        // already fired when OnMouseUp runs; one more frame then lets the release take effect.
        held.SendMessage("OnMouseUp");
        Engine.Frame(Step);
        return "";
    }

    static string Describe(GameObject g)
    {
        var renderer = g.GetComponent<SpriteRenderer>();
        var body = g.GetComponent<Rigidbody2D>();
        var animator = g.GetComponent<Animator>();
        // A part appears only when its component exists; the Animator is read just for the Attack
        // and Dead booleans.
        return $"{g.name} [{g.tag}] at {g.transform.position} scale {g.transform.localScale}"
            + (renderer == null ? "" : $" {renderer.sprite?.name ?? "no sprite"} {renderer.color}")
            + (body == null ? "" : $" velocity {body.velocity}")
            + (animator == null ? "" : $" Attack {animator.GetBool("Attack")} Dead {animator.GetBool("Dead")}") + "\n";
    }

    /// <summary>
    /// A placeholder sprite that carries only a name; the tests tell sprites apart by these names.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Numbered frames: Frames("death", 2) gives death0 and death1.
    /// </summary>
    static Sprite[] Frames(string name, int count) => Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray();

    /// <summary>Sets a field that the Unity inspector would set, private ones too.</summary>
    static void Set(object script, string field, object value)
        => script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>An object on the robot's line with its sprite and, unless width is 0, a box collider one unit high.</summary>
    static GameObject Thing(string name, string sprite, float x, string tag = "Untagged", float width = 1, bool trigger = false)
    {
        var thing = new GameObject(name) { tag = tag };
        // Without a parent the local position is the world position; every such object sits on y 0
        // unless moved afterwards.
        thing.transform.localPosition = new Vector3(x, 0);
        thing.AddComponent<SpriteRenderer>().sprite = Art(sprite);
        // A width of 0 leaves the object without a collider, so it gets no contacts and cannot be
        // dragged.
        if (width > 0)
        {
            var box = thing.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, 1);
            box.isTrigger = trigger;
        }
        return thing;
    }

    /// <summary>
    /// Both menu scenes consist of this one object and script; which buttons it answers is up to
    /// LoadScene.
    /// </summary>
    static void Menu() => new GameObject("Menu").AddComponent<LoadScene>();

    static GameObject Robot()
    {
        // The robot starts at x -3, the spawn point that Level copies into the manager.
        var robot = Thing("Player", "robot", -3);
        robot.AddComponent<Rigidbody2D>();
        robot.AddComponent<Player>();
        var movement = robot.AddComponent<PlayerMovement>();
        // Each frame array gets two placeholder frames through reflection, as the fields may be
        // private.
        foreach (var (field, art) in new[] { ("walkArray", "walk_right"), ("attackArray", "attack_right"), ("walkArray_l", "walk_left"), ("attackArray_l", "attack_left"), ("deathArray", "death") })
            Set(movement, field, Frames(art, 2));
        var laser = Thing("Laser", "laser", 0, width: 6, trigger: true);
        Set(laser.AddComponent<PlayerLaser>(), "waning", Art("laser_waning"));
        // Prefab takes the object out of the scene, so it only serves as a template; Instantiate
        // gives copies named Laser(Clone).
        movement.laser = Engine.Prefab(laser);
        movement.corpse = Engine.Prefab(Thing("Corpse", "corpse", 0, width: 0));
        return robot;
    }

    static GameObject Tile(Sprite trashBinClose)
    {
        // Tiles are tagged Movement, which is how the tests count them.
        var tile = Thing("Tile", "tile", 0, "Movement", trigger: true);
        tile.AddComponent<ActionBehaviour>();
        tile.AddComponent<DragAndDrop>().trashBinClose = trashBinClose;
        var handle = Thing("Handle", "resize_arrow", 0.5f, width: 0.4f, trigger: true);
        handle.transform.parent = tile.transform;
        handle.AddComponent<Resize>().movement = tile;
        // Hidden at first; inactive children are left out of Live, so the handle gets no frames or
        // contacts until shown.
        handle.SetActive(false);
        // The handle leaves the scene with the tile; in each copy Resize.movement points at the
        // copied tile, while trashBinClose, outside the tree, stays shared.
        return Engine.Prefab(tile);
    }

    /// <summary>What both levels hold: the robot, the camera, the manager, the trash bin and the death panel.</summary>
    static void Level()
    {
        var robot = Robot();
        // Camera.main finds the camera by this tag; z -10 plays no part in any 2D check.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>();
        var panel = new GameObject("DeathPanel");
        panel.AddComponent<Revive>();
        // While hidden, the panel cannot be pressed.
        panel.SetActive(false);
        var bin = Thing("TrashBin", "trash_closed", 0, width: 1.5f, trigger: true);
        // The bin sits three units below the robot's line, so a tile reaches it only by being
        // dragged down.
        bin.transform.localPosition = new Vector3(0, -3);
        var trashBin = bin.AddComponent<TrashBin>();
        trashBin.trashBinOpen = Art("trash_open");
        // The closed sprite is the very instance the renderer starts with, and it is shared with
        // the tile prefab below.
        trashBin.trashBinClose = bin.GetComponent<SpriteRenderer>().sprite;
        var manager = new GameObject("Manager").AddComponent<Manager>();
        manager.movementPrefab = Tile(trashBin.trashBinClose);
        (manager.moveLeftSprite, manager.moveRightSprite, manager.jumpSprite, manager.attackSprite) = (Art("move_left"), Art("move_right"), Art("jump"), Art("attack"));
        // A second, complete robot kept only as a template; the live one built above is the one in
        // play.
        manager.playerPrefab = Engine.Prefab(Robot());
        // (-3, 0), where the live robot starts.
        manager.spawnPos = robot.transform.position;
        manager.deathPanel = panel;
    }

    static Enemy Foe(GameObject thing, Enemy.EnemyType type)
    {
        var enemy = thing.AddComponent<Enemy>();
        enemy.enemyType = type;
        return enemy;
    }

    static void Level1()
    {
        Level();
        // Along the line: spikes at -7, laser trigger at 4, laser tower at 7, turret at 10 and
        // exit at 14, with the robot starting at -3.
        Foe(Thing("SpikeTrap", "spikes", -7), Enemy.EnemyType.SpikeTrap);
        Thing("LaserTrigger", "laser_trigger", 4, "laserTrigger", trigger: true).AddComponent<LaserTrigger>();
        Set(Thing("LaserTower", "laser_tower", 7, "LaserTower").AddComponent<LaserTower>(), "deathArray", Frames("tower_death", 4));
        var turret = Thing("Turret", "turret_idle", 10, "Turret");
        var firePoint = new GameObject("FirePoint");
        // Because the position is set before parenting it counts from the turret, which puts the
        // fire point at world x 9.
        firePoint.transform.localPosition = new Vector3(-1, 0);
        firePoint.transform.parent = turret.transform;
        var enemy = Foe(turret, Enemy.EnemyType.Turret);
        (enemy.turretIdle, enemy.turretAttack, enemy.turretDead) = (turret.GetComponent<SpriteRenderer>().sprite, Art("turret_attack"), Art("turret_dead"));
        enemy.firePoint = firePoint.transform;
        var bullet = Thing("Bullet", "bullet", 0, width: 0.5f);
        bullet.AddComponent<Bullet>();
        enemy.bulletPrefab = Engine.Prefab(bullet);
        Thing("Exit", "exit", 14, trigger: true).AddComponent<NextScene>();
    }

    static void Level2()
    {
        Level();
        // Level 2 holds a laser enemy at -9, tagged Turret and with an Animator, its beam at -7,
        // two units wide, and spikes at 5.
        var laserEnemy = Thing("LaserEnemy", "laser_enemy", -9, "Turret");
        laserEnemy.AddComponent<Animator>();
        Foe(laserEnemy, Enemy.EnemyType.Laser);
        Thing("Beam", "beam", -7, width: 2, trigger: true).AddComponent<EnemyLaser>();
        Foe(Thing("SpikeTrap", "spikes", 5), Enemy.EnemyType.SpikeTrap);
    }
}
