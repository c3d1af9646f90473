/*
 * Drives the game through scripted commands and held speeds from the GameTest base, checking rules
 * at their boundary values: mood bands, the reset of the sick-speed counter, timer expiry together
 * with a full bar, Escape before the HUD appears, and the cutscene-to-victory-to-menu flow after
 * the last level.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on, at their edges.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void BubbleBandsMeetAtTheirEdges()
    {
        Run("click play");
        // Each pair straddles a cutoff, so 150 and 500 open their bands while 350 still counts as
        // happy.
        foreach (var (speed, mood) in new[] { (149.9f, "bored"), (150f, "happy"), (350f, "happy"), (350.1f, "sick"), (499.9f, "sick"), (500f, "nausea") })
        {
            game.currentSpeed = speed;
            scene.Bubble.ForceUpdate();
            Assert.Equal(mood, scene.Bubble.bubbleRenderer.sprite.name);
        }
    }

    [Fact]
    public void SickCounterStartsOverWhenTheSpeedDropsBelowTheThreshold()
    {
        Run("click play");
        // 4 s at 560, a one-frame dip to 400, then 4 s more still leaves the game running; only
        // 1.2 s further, 5.2 s unbroken, ends in defeat.
        Hold(560f, 4f);
        Hold(400f, Host.Frame);
        Hold(560f, 4f);
        Assert.True(game.isPlaying);
        Hold(560f, 1.2f);
        Assert.Contains("Defeat: Too dizzy! Speed too high!", log.ToString());
    }

    [Fact]
    public void TimerRunningOutWithTheBarFullIsAVictory()
    {
        Run("click play");
        game.timeRemaining = 0.01f;
        game.currentProgress = 99.99f;
        // Timer expiry and a full bar land in the same frame, and the result must be a victory,
        // not a defeat.
        Hold(200f, Host.Frame);
        Assert.True(game.isVictory && screens.victoryScreen.activeSelf);
        Assert.DoesNotContain("Defeat", log.ToString());
    }

    [Fact]
    public void EscapeIsIgnoredWhileTheHudIsOff()
    {
        Run("press escape", "wait 0.02");
        // A single match shows Escape did not show the menu a second time.
        Assert.Single(Regex.Matches(log.ToString(), "MainMenu shown"));
    }

    [Fact]
    public void CutsceneContinueKeepsTheVictoryScreenAndNextAfterTheLastLevelShowsTheMenu()
    {
        Run("click play", "start 4");
        game.currentLevel.cutsceneDialogue = "Again tomorrow?";
        game.currentProgress = 99.99f;
        Hold(200f, Host.Frame);
        Assert.Equal("Again tomorrow?", screens.cutsceneText.text);
        Run("click continue", "wait 6");
        Assert.False(screens.cutscenePanel.activeSelf || scene.Menu.menuRoot.activeSelf);
        Assert.True(screens.victoryScreen.activeSelf);
        // Time stays frozen while the victory screen is up.
        Assert.Equal(0f, Time.timeScale);
        Run("click next");
        Assert.Contains("Все уровни пройдены!", log.ToString());
        Assert.True(scene.Menu.menuRoot.activeSelf);
        Assert.False(game.gameUI.activeSelf || screens.victoryScreen.activeSelf);
    }
}
