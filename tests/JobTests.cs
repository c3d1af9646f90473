/*
 * xUnit tests that each get a freshly loaded scene and a captured console from GameTest. They
 * drive the game with Host commands or with Hold, which forces the speed before each frame. They
 * then check fields, displayed texts, Time.timeScale and how often a message was logged. Expected
 * numbers follow from the 0.02-second frame: a duration is a count of frames, and a per-second
 * rate moves a value by a fiftieth of that rate each frame.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each job the game offers, through the start's scene.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Counts literal occurrences in everything logged so far; Regex.Escape keeps characters such
    /// as '(' and '!' in the messages from acting as pattern syntax.
    /// </summary>
    private int Count(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void PlayStartsTheStartLevelAndExitEndsTheProgram()
    {
        Assert.True(scene.Menu.menuRoot.activeSelf);
        Assert.False(game.gameUI.activeSelf);
        Run("click play");
        Assert.False(scene.Menu.menuRoot.activeSelf);
        Assert.True(game.gameUI.activeSelf && game.isPlaying);
        Assert.Equal(("Level 1", "50%"), (screens.levelNameText.text, screens.progressText.text));

        // Program.Main makes its own Host and reloads the scene; "click exit" quits before "click
        // play" is read, and no screen is printed after the quit, so the log never shows a HUD.
        Console.SetIn(new StringReader("click exit\nclick play\n"));
        Program.Main();
        Assert.DoesNotContain("HUD:", log.ToString());
    }

    [Fact]
    public void SpacePushesWithItsSoundUpToMaxSpeedAndFrictionStopsAtZero()
    {
        Run("click play", "press space", "wait 0.02");
        // One push and one frame give 78.8: a push of 80, less a fall of 60 a second over one
        // frame, which is 1.2.
        Assert.Equal(80f - 60f * Host.Frame, game.currentSpeed, 3);
        Assert.Equal(1, Count("Sound: jump"));
        Run("wait 2");
        Assert.Equal(0f, game.currentSpeed);
        for (int push = 0; push < 9; push++)
            Run("press space", "wait 0.02");
        // Nine pushes could reach 720 less friction, yet 598.8 is expected: the speed stops at
        // 600, then one frame's friction applies.
        Assert.Equal(600f - 60f * Host.Frame, game.currentSpeed, 3);
    }

    [Fact]
    public void ProgressRisesInTheBandAndFallsBelowAndAboveIt()
    {
        Run("click play");
        Hold(200f, 1f);
        // One second at 200, inside the band, adds 100/45 to the starting 50, about 52.22.
        Assert.Equal(50f + 100f / 45f, game.currentProgress, 1);
        Hold(0f, 1f);
        // A second at speed 0, below the band, takes 3 off; a second at 400, above it, then takes
        // 4, giving 45.22, shown as 45%.
        Assert.Equal(49.22f, game.currentProgress, 1);
        Hold(400f, 1f);
        Assert.Equal(45.22f, game.currentProgress, 1);
        Assert.Equal("45%", screens.progressText.text);
    }

    [Fact]
    public void FullBarWinsAndNextLevelLoadsTheNextOne()
    {
        Run("click play");
        game.currentProgress = 99.99f;
        Hold(200f, Host.Frame);
        Assert.Equal((100f, "100%"), (game.currentProgress, screens.progressText.text));
        Assert.True(game.isVictory && screens.victoryScreen.activeSelf && screens.darkPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click next");
        Assert.Equal(("Level 2", 1f), (screens.levelNameText.text, Time.timeScale));
        Assert.False(screens.victoryScreen.activeSelf || screens.darkPanel.activeSelf);
    }

    [Fact]
    public void EachDefeatShowsItsScreenAndRetryStartsTheLevelOver()
    {
        // Index 1 is Level 2, which retry is expected to restart at progress 50 with 90 seconds
        // left.
        Run("start 1");
        game.currentProgress = 0.01f;
        Hold(0f, Host.Frame);
        Assert.Equal((0f, "0%"), (game.currentProgress, screens.progressText.text));
        Assert.Equal(1, Count("Defeat: Progress dropped to zero!"));
        Assert.True(screens.defeatScreen.activeSelf && !game.isVictory);
        Assert.Equal(0f, Time.timeScale);
        Run("click retry");
        Assert.Equal(("Level 2", 50f, 90f, 1f), (screens.levelNameText.text, game.currentProgress, game.timeRemaining, Time.timeScale));
        Assert.False(screens.defeatScreen.activeSelf);

        game.timeRemaining = 0.01f;
        Hold(0f, Host.Frame);
        Assert.Equal(1, Count("Defeat: Time's up!"));

        Run("click retry");
        // 245 frames at 560 still leave the game running, and 10 more end it, so the dizzy defeat
        // falls between 4.9 and 5.1 seconds at this speed.
        Hold(560f, 4.9f);
        Assert.True(game.isPlaying);
        Hold(560f, 0.2f);
        Assert.Equal(1, Count("Defeat: Too dizzy! Speed too high!"));
        Assert.True(screens.defeatScreen.activeSelf);
    }

    [Fact]
    public void EscapeGoesBackToTheMenuAndTimeRunsAgain()
    {
        Run("click play");
        game.currentProgress = 0.01f;
        Hold(0f, Host.Frame);
        Run("press escape", "wait 0.02");
        Assert.True(scene.Menu.menuRoot.activeSelf);
        Assert.False(game.gameUI.activeSelf || game.isPlaying || screens.defeatScreen.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LevelFiveEndsInACutsceneThatReturnsToTheMenuAfterFiveSeconds()
    {
        Run("click play", "start 4");
        game.currentProgress = 99.99f;
        Hold(200f, Host.Frame);
        Assert.True(screens.cutscenePanel.activeSelf && !screens.victoryScreen.activeSelf);
        Assert.Equal("Спасибо, мне давно не было так весело!", screens.cutsceneText.text);
        Assert.Equal(0f, Time.timeScale);
        // With Time.timeScale at 0, each step's scaled delta is 0, so only a real-time wait can
        // advance during these frames; 4.9 seconds keep the panel open and 5.1 close it.
        Run("wait 4.9");
        Assert.True(screens.cutscenePanel.activeSelf);
        Run("wait 0.2");
        Assert.False(screens.cutscenePanel.activeSelf);
        Assert.True(scene.Menu.menuRoot.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OnlyLevelFiveMovesTheSafeBandAlongASineWaveInsideTheSpeedRange()
    {
        Run("start 0", "wait 1");
        Assert.Equal((150f, 350f), (game.currentLevel.safeMin, game.currentLevel.safeMax));
        Run("start 4", "wait 1");
        LevelData level = game.currentLevel;
        // It starts on the first frame and moves on the next 49, 25 radians a second.
        Assert.Equal(250f + 120f * MathF.Sin(24.5f), (level.safeMin + level.safeMax) / 2f, 1);
        Assert.Equal(100f, level.safeMax - level.safeMin, 3);
        // An amplitude of 1000 would swing the centre far past the speed range, so the checks
        // below expect the band to stay clamped inside 0 to 600.
        UnityEngine.Object.FindObjectOfType<MovingSafeZone>().amplitude = 1000f;
        for (int frame = 0; frame < 20; frame++)
        {
            Run("wait 0.02");
            Assert.InRange(level.safeMin, 0f, 500f);
            Assert.InRange(level.safeMax, 100f, 600f);
        }
        // The level asset keeps its band, and a level loaded after level 5 stands still.
        Assert.Equal((150f, 350f), (game.levels[4].safeMin, game.levels[4].safeMax));
        Run("start 0", "wait 1");
        Assert.Equal((150f, 350f), (game.currentLevel.safeMin, game.currentLevel.safeMax));
    }

    [Fact]
    public void CarouselSpinsInPlaceAndTakesTheLevelSpriteAtItsWidth()
    {
        Run("click play");
        CarouselController carousel = scene.Carousel;
        Assert.Equal("carousel 1", carousel.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(2f / 5f, carousel.transform.localScale.x, 4); // 500 pixels at 100 a unit
        // Setting the width rescales at once: 4 units over the sprite's 5 units (500 pixels) is
        // 4/5.
        carousel.DesiredWidth = 4f;
        Assert.Equal(4f / 5f, carousel.transform.localScale.x, 4);
        carousel.transform.position = new Vector3(1f, 1f, 0f);
        Hold(200f, 1f);
        // A second at speed 200 turns about 200 degrees; the range allows a little either side.
        Assert.InRange(carousel.transform.rotation.eulerAngles.z, 198f, 201f);
        Assert.Equal((0f, 0f), (carousel.transform.position.x, carousel.transform.position.y));
    }

    [Fact]
    public void CameraTiltsWithSpeedAndShakesMoreAtHigherSpeedAroundItsStart()
    {
        Run("click play");
        Transform camera = scene.Camera.transform;
        Hold(0f, Host.Frame);
        Assert.Equal((0f, 0f, 0f), (camera.rotation.eulerAngles.z, camera.position.x, camera.position.y));
        float Shake(float speed)
        {
            float most = 0f;
            for (int frame = 0; frame < 50; frame++)
            {
                Hold(speed, Host.Frame);
                most = Math.Max(most, Math.Max(Math.Abs(camera.position.x), Math.Abs(camera.position.y)));
            }
            return most;
        }
        // Fifty frames at each speed; the larger shake range at 500 shows that shaking grows with
        // speed.
        Assert.InRange(Shake(100f), 0.0001f, 0.005f);
        Assert.InRange(Shake(500f), 0.005f, 0.025f);
        Assert.Equal(498.8f * 0.15f * Host.Frame, camera.rotation.eulerAngles.z, 3);
        Assert.Equal(-10f, camera.position.z);
    }

    [Fact]
    public void BubbleIsSetAtOnceOnLoadAndFadesToTheNextMood()
    {
        Run("click play");
        SpriteRenderer bubble = scene.Bubble.bubbleRenderer;
        // Right after loading, the bubble already shows its mood at full alpha, with no fade.
        Assert.Equal(("bored", 1f), (bubble.sprite.name, bubble.color.a));
        Hold(200f, 0.1f);
        Assert.Equal("bored", bubble.sprite.name);
        Assert.InRange(bubble.color.a, 0.01f, 0.99f);
        Hold(200f, 0.3f);
        Assert.Equal(("happy", 1f), (bubble.sprite.name, bubble.color.a));
        Hold(0f, 0.1f);
        // Starting a level mid-fade sets the bubble back to bored at full alpha within one frame.
        Run("start 0", "wait 0.02");
        Assert.Equal(("bored", 1f), (bubble.sprite.name, bubble.color.a));
    }

    [Fact]
    public void KidHopsOnSpaceWhilePlayingThenWaitsOutTheCooldown()
    {
        Transform kid = scene.Kid.transform;
        Run("press space", "wait 0.02");
        Assert.Equal(0.5f, kid.localPosition.y, 3);
        Run("click play", "press space", "wait 0.02");
        Assert.Equal(0.6f, kid.localPosition.y, 3);
        Run("wait 0.2");
        // Ten frames later the hop is over; a press right after it is ignored, and one after 25
        // further frames works again.
        Assert.Equal(0.5f, kid.localPosition.y, 3);
        Run("press space", "wait 0.02");
        Assert.Equal(0.5f, kid.localPosition.y, 3);
        Run("wait 0.5", "press space", "wait 0.02");
        Assert.Equal(0.6f, kid.localPosition.y, 3);
        var cheering = new Sprite("kid cheering", 64f);
        scene.Kid.SetKidSprite(cheering);
        Assert.Same(cheering, scene.Kid.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void SpeedBarMarkerGlidesToTheSpeedAndTheSafeZoneCoversTheBand()
    {
        Run("click play");
        Hold(300f, Host.Frame);
        Assert.InRange(scene.Bar.marker.anchoredPosition.x, -199f, -1f);
        Hold(300f, 2f);
        // At 298.8 over a range of 600, the marker sits at (0.498 - 0.5) × 400 = -0.8.
        Assert.Equal((298.8f / 600f - 0.5f) * 400f, scene.Bar.marker.anchoredPosition.x, 1);
        // The band 150 to 350 has its centre at 250: (250/600 - 0.5) × 400 = -33.33, and its width
        // is 200/600 × 400 = 133.33.
        Assert.Equal(-33.33f, scene.Bar.safeZone.anchoredPosition.x, 1);
        Assert.Equal(133.33f, scene.Bar.safeZone.sizeDelta.x, 1);
    }

    [Fact]
    public void StartGameChecksItsIndexAndTheLevels()
    {
        GameScene.Serialize(game, "startLevelIndex", 7);
        Run("click play");
        Assert.Equal(1, Count("startLevelIndex (7) out of range! Falling back to 0."));
        Assert.Equal("Level 1", screens.levelNameText.text);
        Run("start 2");
        Assert.Equal("Level 3", screens.levelNameText.text);
        Run("start 9");
        Assert.Equal(1, Count("Error: Invalid level index: 9"));
        Assert.Equal(3, game.currentLevel.levelNumber);
        // With no levels, both overloads log the error, hence a count of 2.
        game.levels = new LevelData[0];
        game.StartGame();
        game.StartGame(0);
        Assert.Equal(2, Count("Error: No levels assigned!"));
    }

    [Fact]
    public void RestartPastTheLastLevelReloadsTheSceneAndForceLoadStartsTheLevelOver()
    {
        Run("start 1");
        Hold(200f, 1f);
        // Forcing a load restarts the current level, level 2, with progress, speed and time back
        // to 50, 0 and 90.
        game.ForceLoadLevel();
        Assert.Equal((2, 50f, 0f, 90f), (game.currentLevel.levelNumber, game.currentProgress, game.currentSpeed, game.timeRemaining));
        Run("start 4");
        GameManager before = game;
        before.LoadNextLevel();
        before.RestartLevel();
        // After loading the next level from the last one, restart is expected to reload the scene,
        // which gives a new GameManager singleton.
        Assert.NotSame(before, GameManager.Instance);
        Assert.Equal(GameScene.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DropdownSampleShowsThePickOrAsksForOne()
    {
        Run("click dropdown");
        Assert.Equal("Error: Please make a selection", scene.DropdownText.text);
        Run("pick 2 1", "click dropdown");
        Assert.Equal("Selected values:\n2 - 1", scene.DropdownText.text);
    }
}
