// Plays the game on the start's own scenes (example/), one job a test, then the rules the jobs rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for every test, so the constructor below runs before each one.
/// Because the engine state is static, the assembly attribute keeps the tests from running at the
/// same time.
/// </summary>
public class GameTests
{
    readonly StringWriter output = new();

    // The engine is static: each test starts from a fresh load of the first level
    public GameTests()
    {
        // Everything printed from here on, including sound plays and gizmos, is captured so Count
        // can check it.
        Console.SetOut(output);
        Scenes.Register();
        Engine.Boot(1);
        // One frame has every Start run before the test acts.
        Engine.Frame();
    }

    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    static Transform Player => Find("Player").transform;
    static Light Lamp => Find("Lamp").GetComponent<Light>();
    static Slider Bar => Find("LampBar").GetComponent<Slider>();
    static bool Shot => Find("Projectile(Clone)") != null;
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// The text is escaped, so parentheses match literally. All output since construction counts
    /// unless it has been cleared.
    /// </summary>
    int Count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    static void Wait(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    // Runs frames until the condition holds, at most max; returns how many ran
    static int WaitUntil(Func<bool> condition, int max = 3000)
    {
        int frames = 0;
        for (; !condition() && frames < max; frames++) Engine.Frame();
        // A condition still false after max frames fails the test instead of returning max.
        Assert.True(condition());
        return frames;
    }

    /// <summary>
    /// The button is seen during this one frame and then cleared at its end.
    /// </summary>
    static void Press(string button) { Input.SetButton(button, true); Engine.Frame(); }
    static void Release(string button) { Input.SetButton(button, false); Engine.Frame(); }
    static void LampOn() { Press("Fire2"); Release("Fire2"); }

    // The camera looks straight down from above the origin
    static void Aim(Vector3 at) => Input.mousePosition = new Vector3(at.x, at.z, 0);

    [Fact]
    public void MainMenuPlaysTheNextSceneAndQuits()
    {
        // Booting on the menu scene replaces the level built in the constructor.
        Engine.Boot(0);
        Engine.Find<MainMenu>().PlayGame();
        Engine.Frame();
        Assert.Equal(1, Scene);
        Assert.Null(Find("Canvas"));
        // Quit takes effect without running a frame.
        Engine.Boot(0);
        Engine.Find<MainMenu>().QuitGame();
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void MusicLivesAcrossScenesAndPlaysOnce()
    {
        Engine.Boot(0);
        var music = Engine.Find<MusicManagerr>();
        music.PlayMusic();
        // A second PlayMusic must not print "plays music" again.
        music.PlayMusic();
        Engine.Find<MainMenu>().PlayGame();
        Engine.Frame();
        Assert.Same(music, Engine.Find<MusicManagerr>());
        Assert.Equal(1, Count("plays music"));
        music.StopMusic();
        Assert.False(music._audioSource.isPlaying);
    }

    [Fact]
    public void PlayerTurnsAndWalksEasingInAndOut()
    {
        var walk = Find("Player").GetComponent<PlayerMovement>()._audioSource;
        var start = Player.position;
        Input.SetAxis("Horizontal", 1);
        // After two frames of easing in, the player has moved between 0.001 and 0.1.
        Wait(2);
        Assert.InRange(Vector3.Distance(start, Player.position), 0.001f, 0.1f);
        Wait(100);
        // After 2 s the player faces +x, is past x 5 and has footsteps playing.
        Assert.True(Player.forward.x > 0.99f && Player.position.x > 5 && walk.isPlaying);
        Input.SetAxis("Horizontal", 0);
        var x = Player.position.x;
        Wait(1);
        Assert.False(walk.isPlaying);
        // The footsteps stop at once, yet the player still drifts forward for a frame while easing
        // out.
        Assert.True(Player.position.x > x);
        Wait(50);
        x = Player.position.x;
        Wait(1);
        // Fifty frames later the x position changes by less than the third decimal place per
        // frame.
        Assert.Equal(x, Player.position.x, 3);
    }

    [Fact]
    public void LampTurnsToTheGroundPointUnderTheMouse()
    {
        // From the player at (0, −12) on the ground, the point (3, −8) lies 3 along x and 4 along
        // z, so the lamp should face (3, 0, 4).
        Aim(new Vector3(3, 0, -8));
        Engine.Frame();
        Assert.True(Vector3.Angle(Find("Lamp").transform.forward, new Vector3(3, 0, 4)) < 0.1f);
    }

    [Fact]
    public void Fire2SwitchesTheLampOnceAPress()
    {
        Press("Fire2");
        Assert.Equal((Color.white, 65f, 10f), (Lamp.color, Lamp.spotAngle, Lamp.range));
        Release("Fire2");
        // The second press, after a release, switches the lamp off, which shows as range 0.
        Press("Fire2");
        Assert.Equal(0, Lamp.range);
    }

    [Fact]
    public void Fire1ShinesRedWithASoundEvery07Seconds()
    {
        // The lamp off stays off
        Press("Fire1");
        // Fire1 while the lamp is off must leave it white with range 0.
        Release("Fire1");
        Assert.Equal((Color.white, 0f), (Lamp.color, Lamp.range));

        LampOn();
        // Sounds printed before the red light started are dropped, so they are not counted.
        output.GetStringBuilder().Clear();
        Press("Fire1");
        Assert.Equal((Color.red, 35f, 8f), (Lamp.color, Lamp.spotAngle, Lamp.range));
        // 0.7 s is 35 frames of 0.02 s. One sound must have played by frame 35 of the red light
        // and a second at frame 36.
        Wait(34);
        Assert.Equal(1, Count("plays RedLight once"));
        Wait(1);
        Assert.Equal(2, Count("plays RedLight once"));
        Release("Fire1");
        Assert.Equal((Color.white, 65f, 10f), (Lamp.color, Lamp.spotAngle, Lamp.range));
    }

    [Fact]
    public void LampBarDrainsInSearchAndSwitchesTheLampOffButNotRed()
    {
        // The far corner is out of every guard's reach.
        Player.position = new Vector3(-25, 1, 25);
        Assert.Equal(100, Bar.value);
        LampOn();
        Wait(40);
        // The bar drains in steps of 0.3, so the drop divided by 0.3 must be a whole count of at
        // least 5. For example, 97 gives 10 ticks.
        float ticks = (100 - Bar.value) / 0.3f;
        Assert.True(ticks >= 5 && Math.Abs(ticks - Math.Round(ticks)) < 0.01);
        Press("Fire1");
        float red = Bar.value;
        Wait(20);
        // The red light does not drain the bar.
        Assert.Equal(red, Bar.value);
        Release("Fire1");

        // Once the bar reaches 0, the lamp switches off after one more frame, yet Fire1 can still
        // shine red at range 8.
        WaitUntil(() => Bar.value == 0);
        Engine.Frame();
        Assert.Equal(0, Lamp.range);
        Press("Fire1");
        Wait(5);
        Assert.Equal((Color.red, 8f), (Lamp.color, Lamp.range));
    }

    [Fact]
    public void RedLightFreezesTheGuardItCatches()
    {
        var guard = Find("Guard2");
        float Speed() => guard.GetComponent<Guard>().speed;
        // This spot is 4 from Guard2 at (8, −8), inside its shooting range of 6.
        Player.position = new Vector3(4, 1, -8);
        LampOn();
        Aim(guard.transform.position);
        Press("Fire1");
        var at = guard.transform.position;
        Wait(80);
        Assert.True(at == guard.transform.position && Speed() == 0 && !Shot);
        // At 2 from the frozen guard, inside its area range of 2.5, no area attack may start.
        Player.position = at + new Vector3(-2, 0, 0);
        Wait(5);
        Assert.Null(Find("FirstArea(Clone)"));

        // Out of shooting range: out of the light it walks at 3.1, in it stops, and so on release
        Player.position = new Vector3(1.5f, 1, -8);
        // At (1.5, −8) the player is 6.5 from the guard, beyond its shooting range. The aim points
        // away from it.
        Aim(new Vector3(1.5f, 0, -20));
        Engine.Frame();
        Assert.Equal(3.1f, Speed());
        Aim(guard.transform.position);
        Engine.Frame();
        Assert.Equal(0, Speed());
        Release("Fire1");
        Assert.Equal(3.1f, Speed());
        // At 4 from the guard, now unfrozen, it must shoot within 60 frames.
        Player.position = guard.transform.position + new Vector3(-4, 0, 0);
        WaitUntil(() => Shot, 60);
    }

    [Fact]
    public void WallBetweenLampAndGuardKeepsItWalking()
    {
        var guard = Find("Guard1");
        // The wall at z −4 stands between this spot and Guard1 on z 0.
        Player.position = new Vector3(0, 1, -5);
        LampOn();
        Aim(guard.transform.position);
        Press("Fire1");
        Assert.NotEqual(0, guard.GetComponent<Guard>().speed);
    }

    [Fact]
    public void NoiseSendsTheNearGuardsToThePlayerOnce()
    {
        // From the start point, Guard2 is about 8.9 away, inside the noise range of 10. Guard1 is
        // at least 12 away.
        Transform near = Find("Guard2").transform, far = Find("Guard1").transform;
        LampOn();
        Press("Fire1");
        // A new noise takes the place of the one not yet visited
        Vector3 first = Player.position, noise = Player.position += new Vector3(2, 0, 0), last = new Vector3(15, 1, 8);
        // Only this second noise counts, and the first is never visited.
        Press("Fire1");
        Player.position = new Vector3(-25, 1, 25);
        Vector3 w1 = new Vector3(8, 1, -8), w2 = new Vector3(8, 1, 8);
        var visits = new System.Collections.Generic.List<Vector3> { near.position };
        for (int i = 0; i < 2500; i++)
        {
            Engine.Frame();
            Assert.True(Vector3.Distance(far.position, noise) > 10);
            // A visit is recorded on each new arrival at one of the listed points.
            if (near.position == visits[^1] || !new[] { first, noise, last, w1, w2 }.Contains(near.position)) continue;
            visits.Add(near.position);
            // Right after Guard2 reaches the noise, a further noise is made at last. The player
            // then leaves so that nothing else draws the guard.
            if (visits.Count == 2)
            {
                var away = Player.position;
                Player.position = last;
                Press("Fire1");
                Player.position = away;
            }
        }
        // Guard2 first reaches its second waypoint, then the noise, then the later noise, and
        // afterwards resumes its patrol.
        Assert.Equal(new[] { w2, noise, last, w1, w2 }, visits.Skip(1));
    }

    [Fact]
    public void GuardPatrolsItsWaypointsWaitingAtEach()
    {
        var guard = Find("Guard1").transform;
        Vector3 w1 = new Vector3(-4, 1, 0), w2 = new Vector3(4, 1, 0);
        // Eight units at speed 2 take 4 s, which is about 200 frames.
        Assert.InRange(WaitUntil(() => guard.position == w2), 195, 205);
        // The 0.5 s wait is 25 frames, so after 24 the guard is still there.
        Wait(24);
        Assert.True(guard.position == w2);
        Wait(2);
        Assert.InRange(WaitUntil(() => guard.position == w1), 195, 205);
    }

    [Fact]
    public void GuardShootsWhereThePlayerStood()
    {
        // The player stands 4 from Guard2, inside its shooting range.
        Player.position = new Vector3(4, 1, -8);
        Wait(45);
        Assert.Equal(0.5f, Find("Guard2").GetComponent<Guard>().speed);
        Assert.False(Shot);
        // The guard slows to 0.5 first and fires within ten more frames.
        WaitUntil(() => Shot, 10);
        var shot = Find("Projectile(Clone)");
        Engine.Frame();
        var target = Player.position;
        Player.position = new Vector3(-25, 1, 25);
        var last = shot.transform.position;
        // The loop keeps the projectile's last position before it is destroyed, checking for at
        // most 100 frames.
        for (int i = 0; i < 100 && Engine.objects.Contains(shot); i++, Engine.Frame()) last = shot.transform.position;
        Assert.DoesNotContain(shot, Engine.objects);
        // The projectile ends within 0.2 of where the player stood when it was fired.
        Assert.True(Vector3.Distance(last, target) <= 0.2f);
        Assert.Equal(2, Find("Guard2").GetComponent<Guard>().speed);
    }

    [Fact]
    public void HitSendsThePlayerBackAndRefillsTheLamp()
    {
        LampOn();
        Wait(20);
        for (int hit = 0; hit < 2; hit++)
        {
            // This spot is inside Guard2's shooting range, so a hit follows.
            Player.position = new Vector3(4, 1, -8);
            // A hit puts the player back at the start point, z −12.
            WaitUntil(() => Player.position.z == -12, 200);
            Assert.True(Player.position == new Vector3(0, 1, -12) && Bar.value == 100 && !Shot);
            // The hit sound still plays at the second hit: it is not played again
            Assert.Equal(1, Count("Player: plays playerHit"));
        }
    }

    [Fact]
    public void AreaAttackShowsThreeAreasThenSendsThePlayerBack()
    {
        // The player stands 1 from Guard1, inside its area range of 2.5.
        Player.position = Find("Guard1").transform.position + new Vector3(0, 0, -1);
        string Areas() => string.Join(" ", Engine.objects.Select(o => o.name).Where(n => n.Contains("Area")));
        Engine.Frame();
        Assert.Equal("FirstArea(Clone)", Areas());
        // The second area follows after 0.5 s, the final area 0.8 s later, and all are gone after
        // another 0.3 s.
        Wait(25);
        Assert.Equal("SecondArea(Clone)", Areas());
        Wait(40);
        Assert.Equal("FinalArea(Clone)", Areas());
        Wait(15);
        Assert.Equal("", Areas());
        Assert.True(Player.position == new Vector3(0, 1, -12) && !Shot);
        Engine.Frame();
        Assert.Equal(2, Find("Guard1").GetComponent<Guard>().speed);
    }

    [Fact]
    public void AreaAttackMissesAPlayerWhoLeftAndTheGuardShootsAgain()
    {
        var guard = Find("Guard1").transform;
        Player.position = guard.position + new Vector3(0, 0, -1);
        Engine.Frame();
        // At 7 from the guard, the player is out of both area and shooting range, so the attack
        // must not move them.
        var away = Player.position = guard.position + new Vector3(0, 0, -7);
        Wait(80);
        Assert.Equal(away, Player.position);
        // At 4 from the guard, the player is back in shooting range.
        Player.position = guard.position + new Vector3(0, 0, -4);
        WaitUntil(() => Shot, 55);
    }

    [Fact]
    public void EndPointLoadsTheNextLevelAfterTheTransition()
    {
        // This is the end point. Level 2 mirrors it onto the same spot because its x is 0.
        Player.position = new Vector3(0, 1, 14);
        Wait(70);
        // The transition trigger fires once, and the scene changes only on the next frame.
        Assert.Equal(1, Count("LevelLoader: trigger Start"));
        Assert.Equal(1, Scene);
        Wait(1);
        Assert.Equal(2, Scene);

        // The last level has no next scene: it stays
        Engine.Frame();
        // The test expects the second level to stay loaded with its player.
        Player.position = new Vector3(0, 1, 14);
        Wait(80);
        Assert.True(Scene == 2 && Find("Player") != null);
    }

    [Fact]
    public void SoundManagerPlaysTheNamedClipOnly()
    {
        // Loading depends on a RedLight file in the Resources folder beside the build.
        Assert.Equal("RedLight", SoundManagerScript.redLight.name);
        SoundManagerScript.PlaySound("winSound");
        // An unknown clip name must play nothing.
        SoundManagerScript.PlaySound("nothing");
        Assert.Equal(1, Count("SoundManager: plays"));
        Assert.Equal(1, Count("SoundManager: plays winSound once"));
    }

    [Fact]
    public void ShowDrawsEachGuardPathAsAClosedLoop()
    {
        Scenes.Show();
        // Guard1's path draws a sphere at (4, 0, 0) and a line each way between its two waypoints,
        // the last line closing the loop back to the first.
        Assert.Contains("sphere (4.00, 0.00, 0.00) radius 0.3\n  line (-4.00, 0.00, 0.00) (4.00, 0.00, 0.00)\n  line (4.00, 0.00, 0.00) (-4.00, 0.00, 0.00)",
            output.ToString());
    }
}
