/*
 * Plays the game end to end through Program.Run and checks three things: the text it prints, what
 * Engine.screen drew and the scripts' static fields. Each test's constructor resets the statics
 * the scripts read and the screen size. It also deletes the prefs file, captures the console and
 * boots the main scene. Play then clears the captured text, so each call returns only what its own
 * lines printed. Drawn and Cards read the engine's state after the last frame run.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Plays the game through the example's scenes and commands. The scripts keep static state, so the tests
// of this one class run one at a time, and each starts a new run.
public class GameTests
{
    /// <summary>
    /// These are tap points on the 1920 by 1080 screen the constructor sets. For example, easy at
    /// (486, 490) falls inside the drawn bgEasy rect (320, 367, 333, 446), since 320 ≤ 486 &lt; 653
    /// and 367 ≤ 490 &lt; 813.
    /// </summary>
    const string easy = "486 490", medium = "806 490", hard = "1126 490", credits = "1446 490", exit = "1794 109";
    const string sound = "250 107", back = "1744 1009", barLeft = "480 100", barRight = "1440 100";
    /// <summary>
    /// A straight swipe of 400 pixels in y, long enough to throw at the default screen height.
    /// </summary>
    const string throwUp = "swipe 960 200 960 600";
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Settings.splashOn = true;
        Settings.soundEnabled = true;
        Screen.width = 1920;
        Screen.height = 1080;
        // With no file, every PlayerPrefs.GetInt starts at 0, so no best score leaks between
        // tests.
        File.Delete(PlayerPrefs.file);
        // The console is redirected before Start, so the boot's "scene main loaded" line is
        // captured too.
        Console.SetOut(output);
        Program.Start();
    }

    // Runs the lines and returns what they printed.
    string Play(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
            Program.Run(line);
        return output.ToString();
    }

    static string Drawn => string.Join("\n", Engine.screen);
    static Card[] Cards => Object.FindObjectsOfType<Card>();

    [Fact]
    public void SplashHoldsOffTapsThenTheMenuDimsAHeldButton()
    {
        // A tap during the splash leaves the main scene loaded; after three seconds the menu's
        // buttons are drawn.
        Play("tap " + easy);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains("splash", Drawn);
        Play("wait 3");
        Assert.Contains("bgEasy (320, 367, 333, 446)", Drawn);

        // Called directly so that no trailing empty frame follows, which leaves Drawn showing the
        // frame where the touch is held.
        Engine.Frame(null, new Touch(TouchPhase.Stationary, new Vector2(806, 490)));
        Assert.Contains("bgMedium (640, 367, 333, 446) alpha 0.5", Drawn);
        Assert.DoesNotContain("bgEasy (320, 367, 333, 446) alpha", Drawn);

        Play("tap " + easy, "tap " + back);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Single(Object.FindObjectsOfType<Settings>());
    }

    [Fact]
    public void SoundButtonTogglesTheMusicAndItsIcon()
    {
        // The first two seconds pass without music; the loop starts within the next two.
        Assert.DoesNotContain("soundLoop plays", Play("wait 2"));
        Assert.Contains("sound: soundLoop plays", Play("wait 2"));
        Assert.Contains("sound: soundLoop stops", Play("tap " + sound));
        Assert.False(Settings.soundEnabled);
        Assert.Contains("bgSoundOff", Drawn);
        Assert.Contains("sound: soundLoop plays", Play("tap " + sound));
        Assert.True(Settings.soundEnabled);
        Assert.Contains("bgSoundOn", Drawn);
    }

    [Theory]
    [InlineData(easy, 1, 300f, -1.5f)]
    [InlineData(medium, 2, 400f, 1.33511f)]
    [InlineData(hard, 3, 545f, 7.966128f)]
    public void EachDifficultyLoadsLevel1WithItsForceHatAndBest(string button, int level, float force, float hatZ)
    {
        // Best scores 11, 12 and 13 are stored before loading, so the label must show 10 plus the
        // chosen level.
        for (int i = 1; i <= 3; i++)
            PlayerPrefs.SetInt("bestLevel" + i, 10 + i);
        Play("wait 3", "tap " + button);
        Assert.Equal(level, Settings.level);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(force, Object.FindObjectsOfType<PlayerController>()[0].force);
        Assert.Equal(hatZ, GameObject.Find("topHat").transform.position.z);
        Assert.Contains("\"" + (10 + level) + "\" (140, 430, 185, 60)", Drawn);
    }

    [Fact]
    public void SwipeThrowsTheCardAgainstTheWindAndTheNextComesLater()
    {
        // No card exists two seconds into the level, and one appears within the next second.
        Play("wait 3", "tap " + easy, "wait 2");
        Assert.Empty(Cards);
        Play("wait 1");
        Card card = Assert.Single(Cards);
        Renderer top = card.transform.Find("top").renderer;
        Assert.Contains(top.material, card.materials);
        Assert.Contains(top.material.mainTexture, card.textures);

        // A 10-pixel swipe leaves the card held, while the 300-by-400 swipe throws it. The
        // expected 323.13 is 360 − 36.87, and 36.87 degrees is the angle whose tangent is 300/400.
        Play("swipe 960 200 960 210");
        Assert.True(card.rigidbody.isKinematic);
        Play("swipe 960 200 1260 600");
        Rigidbody body = card.rigidbody;
        Assert.False(body.isKinematic);
        Assert.True(body.velocity.x > 0 && body.velocity.y > 0 && body.velocity.z > 0);
        Assert.Equal(323.13f, GameObject.Find("arrow").transform.rotation.eulerAngles.z, 0.01f);

        float wind = PlayerController.wind, speed = body.velocity.x;
        Assert.InRange(wind, -10, 10);
        Assert.Contains((wind >= 0 ? "right" : "left") + " (775, 755, 165, 63)", Drawn);
        Assert.Contains("\"" + Mathf.Abs(wind).ToString("F2") + "\"", Drawn);
        Play("wait 2");
        // Two seconds later, the x velocity has changed in the same direction as the wind's sign.
        Assert.Equal(Math.Sign(wind), Math.Sign(body.velocity.x - speed));
        Assert.Single(Cards);
        Play("wait 1");
        Assert.Equal(2, Cards.Length);
    }

    [Fact]
    public void LandingInTheHatScoresTheFloorResetsAndTheBestIsKept()
    {
        Play("wait 3", "tap " + easy, "wait 3", throwUp);
        Assert.Contains("sound: scoreSound plays", Play("hit InnerHat"));
        Assert.Equal(1, Score.score);
        Assert.Contains("\"1\" (140, 430, 185, 60)", Drawn);
        Assert.Empty(Cards);

        Play("wait 3", throwUp);
        Card thrown = Assert.Single(Cards);
        Play("hit Floor");
        Assert.Equal(0, Score.score);
        // After a floor hit, the thrown card is still there nine seconds later and gone within the
        // tenth.
        Play("wait 9");
        Assert.Contains(thrown, Cards);
        Play("wait 1");
        Assert.DoesNotContain(thrown, Cards);
        Assert.Single(Cards);

        Settings.soundEnabled = false;
        Play(throwUp);
        Assert.DoesNotContain("scoreSound", Play("hit InnerHat"));
        Assert.Equal(1, Score.score);
        Assert.Equal(1, PlayerPrefs.GetInt("bestLevel1"));

        // Rebooting keeps the prefs file, so the best score of 1 shows again on level 1.
        Settings.splashOn = true;
        Program.Start();
        Play("wait 3", "tap " + easy);
        Assert.Contains("\"1\" (140, 430, 185, 60)", Drawn);
    }

    [Fact]
    public void InGameMenuTogglesSoundAndBothWaysBackLoadMain()
    {
        Assert.Contains("ad banner shown at TOP CENTER", Play("wait 3", "tap " + easy, "key Menu"));
        Assert.Contains("menuBarBg", Drawn);
        Assert.Contains("sound: soundLoop stops", Play("tap " + barLeft));
        Assert.False(Settings.soundEnabled);
        // The order matters: the banner is hidden, then main loads, then the main menu shows the
        // banner at the bottom.
        Assert.Matches(@"ad banner hidden\s+scene main loaded\s+ad banner shown at BOTTOM CENTER", Play("tap " + barRight));
        Assert.Equal(0, Application.loadedLevel);

        Play("tap " + easy, "tap " + back);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void OpenMenuBarBlocksThrowing()
    {
        Play("wait 3", "tap " + easy, "wait 3", "key Menu", throwUp);
        Assert.True(Cards[0].rigidbody.isKinematic);
        Play("key Menu", throwUp);
        Assert.False(Cards[0].rigidbody.isKinematic);
    }

    [Fact]
    public void SwipeThresholdScalesWithTheScreenHeight()
    {
        Play("wait 3", "tap " + easy, "wait 3");
        // At a height of 720, a 10-pixel swipe still leaves the card held but 20 pixels throws it.
        Screen.width = 1280;
        Screen.height = 720;
        Play("swipe 600 300 610 300");
        Assert.True(Cards[0].rigidbody.isKinematic);
        Play("swipe 600 300 620 300");
        Assert.False(Cards[0].rigidbody.isKinematic);
    }

    [Fact]
    public void CreditsOpenTheStudioAddressAndEscapeGoesBack()
    {
        Play("wait 3", "tap " + credits);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Contains("open http://www.studio.example/", Play("tap 960 540"));
        // A tap away from the centre of the screen opens nothing.
        Assert.DoesNotContain("open", Play("tap 100 540"));
        Play("key Escape");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void ExitHidesTheAdsAndQuits()
    {
        Assert.Matches(@"ad banner hidden\s+quit", Play("wait 3", "tap " + exit));
        Assert.True(Engine.quit);
    }
}
