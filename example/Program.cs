// The start: the host's part of Unity's player and editor. It builds the game's scenes in code, feeds the
// keyboard, mouse and button clicks from standard input, one command a line, and shows the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Registers the scene builders, boots the player on the main menu, then reads standard input one
// line at a time until input ends or the game has quit. Each line is split on spaces and
// dispatched on its first word. Only "play", "quit" and "wait" run frames. The other commands only
// set input state or print, so their effect shows after a following "wait". Scenes holds the
// builders that Engine calls on every load, so Register must run before Boot indexes them.
Scenes.Register();
Engine.Boot(0);
string line;
// hasQuit is checked before the next read, so no line after a successful "quit" is consumed.
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    // Repeated spaces give no empty words, and a blank line gives an empty array whose
    // FirstOrDefault is null.
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The invariant culture makes "0.5" parse the same on every locale. A missing word throws
    // IndexOutOfRangeException and a bad number throws FormatException, and both are caught below.
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    try
    {
        switch (w.FirstOrDefault())
        {
            // The guard lets play and quit act only while a MainMenu exists. In a level both words
            // fall through to the default case and are reported as unknown.
            case "play" or "quit" when Engine.Find<MainMenu>() is MainMenu menu:
                if (w[0] == "play") menu.PlayGame(); else menu.QuitGame();
                // Scene loads asked for during a frame are applied only at its end, so one frame
                // runs for the menu's choice to take effect.
                Engine.Frame();
                break;
            // A "music" line with no second word throws inside the guard and is reported as
            // unknown. Any word other than on or off reaches the default case.
            case "music" when w[1] == "on": Engine.Find<MusicManagerr>().PlayMusic(); break;
            case "music" when w[1] == "off": Engine.Find<MusicManagerr>().StopMusic(); break;
            // Axis values persist across frames until set again.
            case "axis": Input.SetAxis(w[1], F(2)); break;
            case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); break;
            // A press or release lasts for the next frame only and is cleared at its end.
            case "press" or "release": Input.SetButton(w[1], w[0] == "press"); break;
            case "wait":
                // Each frame is 0.02 s, so "wait 50" advances one second. Zero or a negative count
                // runs nothing.
                for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame();
                break;
            case "show": Scenes.Show(); break;
            case null: break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }
    catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
    {
        // Malformed arguments get the same reply as an unknown word.
        Console.WriteLine($"unknown command: {line}");
    }
}

/// <summary>
/// Each builder creates the scene's objects in code when Engine loads that build index.
/// </summary>
public static class Scenes
{
    // The build's scenes: 0 the main menu, 1 and 2 the levels
    public static void Register() => Engine.scenes = new Action[] { Menu, () => Level(1), () => Level(-1) };

    // The screen as text, then the scene view's gizmos
    public static void Show()
    {
        // Time is derived from the frame count, so 100 frames print 2.00 s.
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex} at {Time.time:F2} s");
        foreach (var o in Engine.objects)
        {
            var s = $"  {o.name} {o.transform.position}";
            if (o.GetComponent<Light>() is Light l) s += $" light {l.color} angle {l.spotAngle} range {l.range}";
            if (o.GetComponent<Slider>() is Slider b) s += $" bar {b.value:F1}";
            // One-shot sounds print when played but never set isPlaying, so only looping Play
            // calls appear here.
            foreach (var a in o.GetComponents<AudioSource>().Where(a => a.isPlaying)) s += $" playing {a.clip}";
            Console.WriteLine(s);
        }
        Console.WriteLine("gizmos:");
        // Prefabs are not in Engine.objects, so only in-scene behaviours draw gizmos.
        foreach (var b in Engine.objects.SelectMany(o => o.GetComponents<MonoBehaviour>())) Engine.Send(b, "OnDrawGizmos");
    }

    static AudioSource Audio(GameObject o, string clip)
    {
        var a = o.AddComponent<AudioSource>();
        a.clip = new AudioClip { name = clip };
        return a;
    }

    static void Menu()
    {
        // The menu object is not kept, so it vanishes when a level loads.
        new GameObject("Canvas").AddComponent<MainMenu>();
        var music = new GameObject("MusicManager");
        music.AddComponent<MusicManagerr>()._audioSource = Audio(music, "music");
    }

    // A level; the second is the first mirrored (side -1)
    static void Level(float side)
    {
        // Every placed object is mirrored on x by side and sits at height 1 unless y says
        // otherwise.
        GameObject At(string name, float x, float z, float y = 1, string tag = "Untagged", int layer = 0)
        {
            var o = new GameObject(name) { tag = tag, layer = layer };
            o.transform.position = new Vector3(side * x + 0, y, z); // + 0: no -0.00 on screen
            return o;
        }
        // A trigger box fires OnTriggerEnter when it starts to overlap another collider.
        void Box(GameObject o, float x, float y, float z, bool trigger = false)
        {
            var c = o.AddComponent<Collider>();
            c.size = new Vector3(x, y, z);
            c.isTrigger = trigger;
        }

        // Layer 8 is the ground that combat.Mask selects for mouse aiming. The 60×1×60 slab
        // centred at height 0 has its top at 0.5.
        Box(At("Ground", 0, 0, 0, layer: 8), 60, 1, 60);
        // Layer 9 is the wall that combat.viewMask selects. Spanning x −4 to 4 at z −4, it stands
        // between the start point at z −12 and Guard1's patrol at z 0.
        Box(At("Wall", 0, -4, layer: 9), 8, 2, 1);
        // The camera sits 20 above the origin, so a mouse point (x, y) aims at world (x, z).
        var camera = At("Main Camera", 0, 0, 20).AddComponent<Camera>();
        At("StartPoint", 0, -12, 0, "StartPoint");

        var player = At("Player", 0, -12, tag: "Player");
        Box(player, 1, 2, 1);
        var movement = player.AddComponent<PlayerMovement>();
        movement.rigidBody = player.AddComponent<Rigidbody>();
        movement._audioSource = Audio(player, "footsteps");
        var combat = player.AddComponent<PlayerCombat>();
        combat._audioSource = Audio(player, "playerHit");
        // As a child of the player, the lamp is carried along by every change to the player's
        // position.
        combat.lamp = At("Lamp", 0, -12);
        combat.lamp.transform.SetParent(player.transform);
        combat.lamp.AddComponent<Light>();
        combat.GameCamera = camera;
        combat.Mask = 1 << 8;
        combat.viewMask = 1 << 9;
        combat.viewDistanceWhite = 10;
        combat.viewDistanceRed = 8;
        combat.startTimeLampTick = 0.05f;
        // The bar is not placed with At, so it stays at the origin in both levels.
        var bar = new GameObject("LampBar");
        combat.healthBar = bar.AddComponent<HealthBarScript>();
        combat.healthBar.slider = bar.AddComponent<Slider>();

        // Guards instantiate this prefab, and each copy is named "Projectile(Clone)".
        var projectile = Engine.Prefab("Projectile");
        projectile.AddComponent<ProjectileManager>().speed = 10;
        Box(projectile, .5f, .5f, .5f, true);
        // Each guard starts on its first waypoint. The path holder's two children are the
        // waypoints, set at height 0.
        GameObject Guard(string name, float x1, float z1, float x2, float z2)
        {
            var g = At(name, x1, z1);
            var guard = g.AddComponent<Guard>();
            guard.speed = 2;
            guard.waitTime = .5f;
            guard.pathHolder = At(name + " Path", x1, z1, 0).transform;
            At(name + " Waypoint 1", x1, z1, 0).transform.SetParent(guard.pathHolder);
            At(name + " Waypoint 2", x2, z2, 0).transform.SetParent(guard.pathHolder);
            var attack = g.AddComponent<GuardAttack>();
            attack.playerPosition = player.transform;
            attack.startTimeBetweenShots = 1;
            attack.detectionRangeProjectile = 6;
            attack.detectionRangeArea = 2.5f;
            attack.projectile = projectile;
            // Every guard gets its own three area prefabs.
            attack.firstArea = Engine.Prefab("FirstArea");
            attack.secondArea = Engine.Prefab("SecondArea");
            attack.finalArea = Engine.Prefab("FinalArea");
            return g;
        }
        // Guard1 patrols x −4 to 4 along z 0, and Guard2 patrols z −8 to 8 at x 8. Both are
        // mirrored in level 2.
        combat.Guards = new[] { Guard("Guard1", -4, 0, 4, 0), Guard("Guard2", 8, -8, 8, 8) };

        var noise = At("NoiseManager", 0, 0, 0, "NoiseManager").AddComponent<NoiseManagerScript>();
        noise.Player = player;
        noise.Guards = combat.Guards;
        noise.detectionRange = 10;
        var sound = new GameObject("SoundManager");
        sound.AddComponent<SoundManagerScript>();
        sound.AddComponent<AudioSource>();
        // The tag lets scripts look the loader up with FindGameObjectWithTag.
        var loader = new GameObject("LevelLoader") { tag = "LevelLoader" };
        loader.AddComponent<LevelLoader>().transition = loader.AddComponent<Animator>();
        // The 2-unit trigger box overlaps the 1×2×1 player once both x and z are within 1.5 of the
        // end point.
        var end = At("EndPoint", 0, 14);
        end.AddComponent<EndPointManager>();
        Box(end, 2, 2, 2, true);
    }
}
