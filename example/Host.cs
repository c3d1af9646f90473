/*
 * Plays Unity's part at run time. The constructor registers the scene builder and listens for
 * quitting, and Load builds the scene and steps one frame. Run turns one typed command into a
 * button click, a key held for the next frame, a run of 0.02-second frames, a level start or a
 * dropdown pick. Screen prints the state of the current scene's objects. Program and the tests
 * drive it, and Quit becomes true once anything calls Application.Quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity would play: loads the scene, runs typed commands as clicks, key
/// presses and frames, and prints what is on screen.
/// </summary>
public class Host
{
    public const float Frame = 0.02f;

    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["space"] = KeyCode.Space,
        ["escape"] = KeyCode.Escape,
    };

    public GameScene Scene { get; private set; }
    public bool Quit { get; private set; }

    public Host()
    {
        // The lambda sets Scene on every load of the scene, so a reload started by game code also
        // swaps in the new build.
        SceneManager.AddScene(GameScene.Name, () => Scene = GameScene.Build());
        Application.quitting += () => Quit = true;
    }

    /// <summary>Loads the scene and runs its first, empty frame, so every script has started.</summary>
    public void Load()
    {
        SceneManager.LoadScene(GameScene.Name);
        // A zero-length step: Time.deltaTime is 0, so every behaviour's Start and one Update run
        // with no game time passing.
        EngineLoop.Step(0f);
    }

    /// <summary>
    /// Built on each call, so the names point at the current Scene's buttons even after a reload.
    /// </summary>
    private Dictionary<string, Button> Buttons() => new Dictionary<string, Button>
    {
        ["play"] = Scene.Menu.playButton,
        ["exit"] = Scene.Menu.exitButton,
        ["next"] = Scene.Screens.nextLevelButton,
        ["retry"] = Scene.Screens.retryButton,
        ["continue"] = Scene.Screens.cutsceneContinueButton,
        ["dropdown"] = Scene.DropdownButton,
    };

    public void Run(string line)
    {
        // Missing words become empty strings, so no guard below matches and the default reports an
        // unknown command.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string word = words.Length > 1 ? words[1] : "";
        switch (verb)
        {
            case "click" when Buttons().TryGetValue(word, out Button button):
                // A button can be clicked only while the panel it sits on is shown.
                if (button.gameObject.activeSelf)
                    button.onClick.Invoke();
                else
                    Console.WriteLine($"{word} is not on screen");
                break;
            // Only holds the key; the game sees it on the next step, so a press needs a wait after
            // it.
            case "press" when keys.TryGetValue(word, out KeyCode key):
                EngineLoop.Press(key);
                break;
            // Invariant culture parses 0.5 the same in every locale; the frame count is seconds
            // over Frame, rounded, so wait 4.9 runs 245 frames and a negative wait runs none.
            case "wait" when float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int frame = (int)Math.Round(seconds / Frame); frame > 0; frame--)
                    EngineLoop.Step(Frame);
                break;
            // The index is passed through unchecked; the tests expect StartGame itself to log an
            // error for one out of range.
            case "start" when int.TryParse(word, out int index):
                GameManager.Instance.StartGame(index);
                break;
            case "pick" when words.Length == 3 && int.TryParse(words[1], out int first) && int.TryParse(words[2], out int second):
                Scene.FirstDropdown.value = first;
                Scene.SecondDropdown.value = second;
                break;
            default:
                Console.WriteLine($"unknown command: {line}");
                break;
        }
    }

    public string Screen()
    {
        GameManager game = Scene.Manager;
        UIManager screens = Scene.Screens;
        var text = new StringBuilder();
        if (Scene.Menu.menuRoot.activeSelf)
            text.AppendLine("Main menu: [play] [exit]");
        if (game.gameUI.activeSelf)
        {
            string level = screens.levelNameText.gameObject.activeSelf ? screens.levelNameText.text : "";
            text.AppendLine(Format("HUD: {0} | speed {1:0.0} | progress {2} | time left {3:0.0}",
                level, game.currentSpeed, screens.progressText.text, game.timeRemaining));
            text.AppendLine(Format("bar: marker x {0:0.0} | safe zone x {1:0.0}, width {2:0.0}",
                Scene.Bar.marker.anchoredPosition.x, Scene.Bar.safeZone.anchoredPosition.x, Scene.Bar.safeZone.sizeDelta.x));
        }
        if (screens.darkPanel.activeSelf)
            text.AppendLine("(dark panel)");
        if (screens.victoryScreen.activeSelf)
            text.AppendLine("Victory! [next]");
        if (screens.defeatScreen.activeSelf)
            text.AppendLine("Defeat [retry]");
        if (screens.cutscenePanel.activeSelf)
            text.AppendLine($"Cutscene, {screens.cutsceneImage.sprite?.name}: \"{screens.cutsceneText.text}\" [continue]");
        SpriteRenderer bubble = Scene.Bubble.bubbleRenderer;
        Transform carousel = Scene.Carousel.transform, camera = Scene.Camera.transform;
        text.AppendLine(Format("bubble {0}, alpha {1:0.00} | carousel angle {2:0.0}, scale {3:0.00} | kid y {4:0.00}",
            bubble.sprite?.name ?? "none", bubble.color.a, carousel.rotation.eulerAngles.z % 360f, carousel.localScale.x,
            Scene.Kid.transform.localPosition.y));
        text.AppendLine(Format("camera tilt {0:0.00}, offset ({1:0.000}, {2:0.000})",
            camera.rotation.eulerAngles.z, camera.position.x, camera.position.y));
        text.Append("dropdown sample: ").Append(Scene.DropdownText.text);
        return text.ToString();
    }

    /// <summary>
    /// Invariant culture keeps a dot as the decimal separator, so printed numbers do not depend on
    /// the machine's locale.
    /// </summary>
    private static string Format(string format, params object[] values) =>
        string.Format(CultureInfo.InvariantCulture, format, values);
}
