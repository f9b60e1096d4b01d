/*
 * Plays the game's jobs end to end, through Program.Run commands and direct Engine.Frame calls,
 * and checks scene, speed, sounds, labels, saved best score and object layout. Each test starts
 * fresh. The constructor deletes the preferences file, captures Console output so sound lines can
 * be read and cleared through Sounds, and loads the menu; Dispose deletes the file again. Every
 * test shares the static Engine and Console, so parallel runs are switched off. Helpers find the
 * player by tag and list objects by component, lowest first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of shared/JOBS.md, played through the start's scenes and commands.
public class JobTests : IDisposable
{
    /// <summary>
    /// Speed lost to gravity in one frame at gravity scale 1: 9.81 / 60 ≈ 0.1635.
    /// </summary>
    static readonly float gravityStep = 9.81f * Time.deltaTime;
    StringWriter output = new StringWriter();

    public JobTests()
    {
        // Removing the file makes GetInt("MaxScore") start from 0 and HasKey false.
        File.Delete(PlayerPrefs.path);
        Console.SetOut(output);
        Program.Start();
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
    }

    // From the menu into the game, with its first rings spawned.
    static void Play()
    {
        Program.Run("click");
        // A click in the menu loads the game at the end of that frame. Six more frames then let
        // the first rings spawn.
        Program.Run("wait 0.1");
    }

    // Clicks in each frame that starts with the ball below height; returns the highest height reached.
    static float Climb(float height, int frames)
    {
        float top = Player.transform.position.y;
        for (int i = 0; i < frames; i++)
        {
            // The press lasts one frame, because Engine.Frame clears Input at its end.
            Input.mouseDown = Player.transform.position.y < height;
            Engine.Frame();
            top = Math.Max(top, Player.transform.position.y);
        }
        return top;
    }

    static GameObject Player => GameObject.FindWithTag("Player");

    static float Speed => Player.GetComponent<Rigidbody2D>().velocity.y;

    static string Colour => Player.GetComponent<PlayerController>().M_Color;

    static Text Label(string name) => Engine.objects.First(g => g.name == name).GetComponent<Text>();

    /// <summary>
    /// Sorted by height ascending, so [0] is the lowest such object.
    /// </summary>
    static GameObject[] All<T>() => Engine.objects.Where(g => g.GetComponent<T>() != null).OrderBy(g => g.transform.position.y).ToArray();

    static bool PanelShows => Engine.objects.First(g => g.name == "OverPanel").activeSelf;

    // The sounds printed since the last call.
    string Sounds()
    {
        string sounds = output.ToString();
        // Clearing the builder makes the next call return only output written after this one.
        output.GetStringBuilder().Clear();
        return sounds;
    }

    [Fact]
    public void ClickOrStartButtonLoadsTheGame()
    {
        Program.Run("click");
        Assert.Equal(1, Engine.scene);
        // Start reloads scene 0, killing every scene object, so the second half begins from the
        // menu again.
        Program.Start();
        Program.Run("press StartGame");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void BackToMenuLoadsTheMenu()
    {
        Play();
        Program.Run("touch border");
        Program.Run("wait 0.5");
        Program.Run("press BackToMenu");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void QuitButtonOrEscapeQuits()
    {
        Program.Run("press QuitGame");
        Assert.True(Engine.quit);
        Program.Start();
        Play();
        Program.Run("esc");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ClickJumpsAtNineAddsToARiseUpToTwelveAndNotOverUi()
    {
        Play();
        Program.Run("click");
        Assert.Contains("sound: jump", Sounds());
        // The first click sets speed 9, and the same frame's gravity leaves 9 − 0.1635 ≈ 8.837. A
        // second click gives 12 − 0.1635. A click over UI changes nothing but gravity, and only
        // the second click's jump sound is printed after the earlier clear.
        Assert.Equal(9 - gravityStep, Speed, 3);
        Program.Run("click");
        Assert.Equal(12 - gravityStep, Speed, 3);
        Input.mouseDown = Input.overUI = true;
        Engine.Frame();
        Assert.Equal(12 - 2 * gravityStep, Speed, 3);
        Assert.Equal("sound: jump\n", Sounds());
    }

    [Fact]
    public void RingsSpawnFromPosWithStarsAndPickupAndRotate()
    {
        Play();
        GameObject[] rings = All<Circle>();
        // After 0.1 s there are two rings, the lowest at 8, with a star at each ring's height and
        // a pickup at 0.
        Assert.Equal(2, rings.Length);
        Assert.Equal(8, rings[0].transform.position.y);
        Assert.Equal(rings.Select(r => r.transform.position.y), All<RewardProp>().Select(s => s.transform.position.y));
        Assert.Contains(All<ChangeProp>(), p => p.transform.position.y == 0);
        // Every segment but the green one is solid, matching the player's starting colour.
        Assert.All(rings[0].GetComponent<Circle>().Colliders, c => Assert.Equal(c.tag != "Green", c.enabled));
        float angle = rings[0].transform.eulerAngles.z;
        Climb(100, 18);
        Assert.Equal(2, All<Circle>().Length);
        Program.Run("wait 0.2");
        Assert.Equal(3, All<Circle>().Length);
        // The angle is read before 18 + 12 = 30 frames, which is 0.5 s. A turn of 57.5° means 115°
        // a second.
        Assert.Equal(115 / 2f, rings[0].transform.eulerAngles.z - angle, 1);
        Program.Run("wait 2");
        Assert.InRange(All<Circle>().Length, 3, 4);
    }

    [Fact]
    public void RingsAre14To20ApartAndSomeHaveAPickupMidwayToTheNext()
    {
        Play();
        Climb(1000, 3600);
        float[] stars = All<RewardProp>().Select(s => s.transform.position.y).ToArray();
        // Leaves out the pickup at 0 and any pickup above the highest star.
        float[] midway = All<ChangeProp>().Select(p => p.transform.position.y).Where(y => y != 0 && y < stars.Last()).ToArray();
        // Zip pairs each star with the one below it, so each difference is the gap between
        // neighbouring rings.
        Assert.All(stars.Skip(1).Zip(stars), pair => Assert.InRange(pair.First - pair.Second, 14, 20));
        Assert.InRange(midway.Length, 1, stars.Length - 2);
        // First + Second − 2y near 0 means y lies halfway between two neighbouring stars.
        Assert.All(midway, y => Assert.Contains(stars.Skip(1).Zip(stars), pair => Math.Abs(pair.First + pair.Second - 2 * y) < 0.01));
    }

    [Fact]
    public void PickupGivesItsColourAfterPointFourSecondsOnce()
    {
        Play();
        GameObject pickup = All<ChangeProp>()[0];
        // Sets the pickup's field to 1 before the touch; the run then expects colours[1], Red.
        Engine.Set(pickup.GetComponent<ChangeProp>(), "arryNum", 1);
        Program.Run("touch pickup");
        Assert.Contains("sound: pickup", Sounds());
        float distance = Math.Abs(pickup.transform.position.y - Player.transform.position.y);
        // A second touch 0.3 s later plays no sound and leaves the colour green. The pickup has
        // moved closer to the player, and at 0.4 s the colour turns red and the pickup is gone.
        Program.Run("wait 0.3");
        Program.Run("touch pickup");
        Assert.True(Math.Abs(pickup.transform.position.y - Player.transform.position.y) < distance);
        Assert.Equal("Green", Colour);
        Program.Run("wait 0.1");
        Assert.Equal("Red", Colour);
        Assert.True(pickup == null);
        Assert.Empty(Sounds());
        Assert.All(All<Circle>().SelectMany(r => r.GetComponent<Circle>().Colliders), c => Assert.Equal(c.tag != "Red", c.enabled));
    }

    [Fact]
    public void StarScoresOnceAndGoesAfterPointEightSeconds()
    {
        Play();
        GameObject star = All<RewardProp>()[0];
        Collider2D collider = star.GetComponent<Collider2D>();
        Program.Run("touch star");
        Assert.Contains("sound: pickup", Sounds());
        Assert.Equal("1", Label("Score").text);
        Assert.False(star.GetComponent<SpriteRenderer>().enabled);
        // A direct touch without a frame, to show a second contact adds nothing to the score.
        Engine.Touch(Player.GetComponent<Collider2D>(), collider);
        Assert.Equal("1", Label("Score").text);
        // At 0.7 s the star still exists; by 0.8 s its delayed destroy has run.
        Program.Run("wait 0.7");
        Assert.True(star != null);
        Program.Run("wait 0.1");
        Assert.True(star == null);
    }

    [Fact]
    public void RingOfAnotherColourEndsTheRunButOwnColourDoesNot()
    {
        Play();
        Program.Run("touch star");
        Program.Run("touch ring Green");
        Assert.DoesNotContain("crash", Sounds());
        Program.Run("touch ring Red");
        // The camera's x leaves 0 and the ball drops at 3 less one gravity step. The score of 1 is
        // saved and shown red as a record.
        Assert.NotEqual(0, Camera.main.transform.position.x);
        Assert.Equal(-3 - gravityStep, Speed, 3);
        Assert.Contains("sound: crash", Sounds());
        Assert.Equal(1, PlayerPrefs.GetInt("MaxScore"));
        Assert.Equal(("1", Color.red, "1"), (Label("Now").text, Label("Now").color, Label("Best").text));
        // After the crash a click no longer jumps.
        Program.Run("click");
        Assert.Equal(-3 - 2 * gravityStep, Speed, 3);
        Assert.False(PanelShows);
        // Half a second after the crash, the panel shows and rings, props, score and player are
        // all cleared.
        Program.Run("wait 0.5");
        Assert.True(PanelShows);
        Assert.Empty(All<Circle>());
        Assert.Equal(0, GameObject.Find("Props").transform.childCount);
        Assert.Equal("0", Label("Score").text);
        Assert.Null(Player);
        Transform camera = Camera.main.transform;
        // The camera stops moving within 0.3 s of the panel showing.
        Program.Run("wait 0.3");
        float y = camera.position.y;
        Program.Run("wait 1");
        Assert.Equal(y, camera.position.y);
    }

    [Fact]
    public void BorderBouncesTheBallUpAndEndsTheRun()
    {
        Play();
        Program.Run("touch border");
        Assert.Equal(3 - gravityStep, Speed, 3);
        Program.Run("wait 0.5");
        Assert.True(PanelShows);
    }

    [Fact]
    public void BestScoreIsKeptAcrossStartsAndOnlyARecordShowsRed()
    {
        // Three runs in one test. The preferences file survives Start, so best scores of 1 then 2
        // are kept. The third run's 1 is no record: grey, best 2.
        foreach (var (stars, shown) in new[] { (1, "now 1 red, best 1"), (2, "now 2 red, best 2"), (1, "now 1 grey, best 2") })
        {
            Program.Start();
            Play();
            for (int i = 0; i < stars; i++)
            {
                Program.Run("touch star");
            }
            Program.Run("touch ring Red");
            Assert.Contains(shown, Program.Run("wait 0.5"));
        }
        Assert.Equal(2, PlayerPrefs.GetInt("MaxScore"));
    }

    [Fact]
    public void ReplayDropsAnEggThatBecomesAGreenPlayer()
    {
        Play();
        Engine.Set(All<ChangeProp>()[0].GetComponent<ChangeProp>(), "arryNum", 1);
        Program.Run("touch pickup");
        Program.Run("click");
        Program.Run("click");
        Program.Run("wait 0.5");
        Program.Run("touch ring Blue");
        Program.Run("wait 0.5");
        GameObject button = GameObject.Find("AgainGame");
        // The button's pixel position converted to world height: camera y + (400 − 480) / 60.
        float height = Camera.main.ScreenToWorldPoint(button.transform.position).y;
        Vector3 panel = button.transform.parent.position;
        Collider2D border = Camera.main.GetComponent<CameraFlw>().m_Collider;
        Sounds();
        Program.Run("press AgainGame");
        Assert.Contains("sound: replay", Sounds());
        Assert.False(button.GetComponent<Image>().enabled);
        Assert.Equal(height, All<Egg>()[0].transform.position.y, 0.1);
        // The border is off while the egg falls.
        Assert.False(border.enabled);
        Program.Run("wait 0.5");
        Assert.Contains("sound: fall", Sounds());
        Assert.True(button.transform.parent.position.y > panel.y);
        // By 0.5 s the fall sound has played, the panel has moved up and the camera is back near
        // 10.
        Assert.Equal(10, Camera.main.transform.position.y, 2);
        Program.Run("wait 0.6");
        Assert.False(PanelShows);
        Assert.Equal(panel, button.transform.parent.position);
        Assert.True(button.GetComponent<Image>().enabled);
        Assert.Equal(1, Engine.objects.Count(g => g.name == "Sky"));
        Program.Run("wait 1.3");
        Assert.Contains("sound stops: fall", Sounds());
        Assert.Equal("Green", Colour);
        // At 2.4 s in total a green player stands at −2.5. The camera and border are restored, no
        // sky tile remains and the first ring is again at 8.
        Assert.Equal(-2.5, Player.transform.position.y, 0.1);
        Assert.Equal(new Vector3(0, 10, -10), Camera.main.transform.position);
        Assert.True(border.enabled);
        Assert.Equal(0, Engine.objects.Count(g => g.name == "Sky"));
        Assert.Equal(8, All<Circle>()[0].transform.position.y);
        Assert.All(All<Circle>()[0].GetComponent<Circle>().Colliders, c => Assert.Equal(c.tag != "Green", c.enabled));
        Program.Run("click");
        Program.Run("click");
        Program.Run("wait 0.5");
        Assert.Equal(64, Engine.objects.Single(g => g.name == "Sky").transform.position.y);
    }

    [Fact]
    public void CameraFollowsTheHighestHeightAndNeverScrollsDown()
    {
        Play();
        Assert.Equal(10, Camera.main.transform.position.y);
        float top = Climb(100, 120);
        for (int i = 0; i < 180; i++)
        {
            float y = Camera.main.transform.position.y;
            Engine.Frame();
            top = Math.Max(top, Player.transform.position.y);
            Assert.True(Camera.main.transform.position.y >= y);
        }
        // Climb and fall over 300 frames; the camera ends 5 above the highest player height,
        // within 0.1.
        Assert.Equal(top + 5, Camera.main.transform.position.y, 0.1);
    }

    [Fact]
    public void SkyTileIsPlaced64HigherEachTimeThePointIsPassed()
    {
        Play();
        Program.Run("click");
        Program.Run("click");
        Program.Run("wait 0.5");
        Assert.Equal(64, Engine.objects.Single(g => g.name == "Sky").transform.position.y);
    }

    [Fact]
    public void RingOlderThanFiveSecondsAndTwentyBelowIsRemoved()
    {
        Play();
        GameObject first = All<Circle>()[0];
        // 330 frames (5.5 s) below height 19 keep the first ring. Climbing 60 more frames then
        // removes it.
        Climb(19, 330);
        Assert.True(first != null);
        Climb(100, 60);
        Assert.True(first == null);
        Program.Start();
        Play();
        first = All<Circle>()[0];
        // In the second run, 4 s of climbing takes the player over 28, more than 20 above the ring
        // at 8. The ring stays because it is not yet five seconds old.
        Climb(100, 240);
        Assert.True(Player.transform.position.y > 28);
        Assert.True(first != null);
    }

    [Fact]
    public void SoundsZeroToTwoAreMutedUntilTheNextPlayer()
    {
        Play();
        Program.Run("touch ring Red");
        Sounds();
        GameController gc = GameObject.Find("GameController").GetComponent<GameController>();
        // After a crash, sources 0–2 print nothing while 3 and 4 still do, until CreatePlayer
        // makes a new player.
        gc.PlayAudioSound(0);
        gc.PlayAudioSound(1);
        gc.StopAudioSound(2);
        Assert.Empty(Sounds());
        gc.PlayAudioSound(3);
        gc.StopAudioSound(4);
        Assert.Equal("sound: replay\nsound stops: fall\n", Sounds());
        gc.CreatePlayer(new Vector3(0, -2.5f, 0));
        gc.PlayAudioSound(0);
        Assert.Equal("sound: jump\n", Sounds());
    }

    [Fact]
    public void ButtonLabelTurnsRedWhilePressed()
    {
        ButtonPress press = GameObject.Find("StartGame").GetComponent<ButtonPress>();
        // Null event data is passed, so the handler must not depend on it.
        press.OnPointerDown(null);
        Assert.Equal(Color.red, Label("StartGame").color);
        press.OnPointerUp(null);
        Assert.Equal(Color.black, Label("StartGame").color);
    }
}
