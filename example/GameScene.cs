/*
 * Assembles the game's single scene in code: it creates each object, adds its components, assigns
 * each script's public fields, fills the dropdown sample's private fields by reflection, and
 * returns a GameScene of handles that Host and the tests read. Host registers Build under Name, so
 * every load of the scene makes new objects and a new GameScene. AddComponent on an active object
 * runs Awake at once, so a script's Awake runs before the fields assigned after it here. Start
 * waits for the first frame that Host steps.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the one scene the game's Unity scene would hold, every script wired as its fields
/// expect. Pictures are blank placeholders of a name and a size.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Key under which Host registers Build with SceneManager; a test compares the active scene's
    /// name with it after a reload.
    /// </summary>
    public const string Name = "Carousel";

    public GameManager Manager;
    public MainMenu Menu;
    public UIManager Screens;
    public UIController Bar;
    public CarouselController Carousel;
    public KidController Kid;
    public EmotionBubbleController Bubble;
    public CameraController Camera;
    public TMP_Dropdown FirstDropdown, SecondDropdown;
    public TextMeshProUGUI DropdownText;
    public Button DropdownButton;

    /// <summary>Sets a private [SerializeField] field, as Unity's serializer would.</summary>
    public static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    private static Sprite Blank(string name, float width = 256f) => new Sprite(name, width);

    /// <summary>
    /// Objects join the live list in the order they are made here, and each frame runs behaviours
    /// in that order, so the game manager's Update comes before the other scripts' in every frame.
    /// </summary>
    public static GameScene Build()
    {
        var scene = new GameScene();

        var manager = new GameObject("Game Manager");
        scene.Manager = manager.AddComponent<GameManager>();
        scene.Manager.levels = new LevelData[5];
        for (int i = 0; i < 5; i++)
        {
            var level = ScriptableObject.CreateInstance<LevelData>();
            level.levelNumber = i + 1;
            level.levelName = $"Level {i + 1}";
            // Widths rise by 100 pixels a level, from 500 for level 1 up to 900 for level 5; the
            // carousel test expects a scale of 2/5 from the 500.
            level.levelSprite = Blank($"carousel {i + 1}", 500f + 100f * i);
            scene.Manager.levels[i] = level;
        }
        scene.Manager.jumpSound = new AudioClip { name = "jump" };

        var menu = new GameObject("Main Menu");
        scene.Menu = menu.AddComponent<MainMenu>();
        // The menu object is its own root and both buttons sit on it, so Host's click check finds
        // them clickable only while the menu is shown.
        scene.Menu.menuRoot = menu;
        scene.Menu.playButton = menu.AddComponent<Button>();
        scene.Menu.exitButton = menu.AddComponent<Button>();
        scene.Manager.mainMenu = scene.Menu;

        // Each result screen carries its own button, so Host lets a button be clicked only while
        // its screen object is active.
        var screens = scene.Screens = new GameObject("UI Manager").AddComponent<UIManager>();
        screens.victoryScreen = new GameObject("Victory Screen");
        screens.nextLevelButton = screens.victoryScreen.AddComponent<Button>();
        screens.defeatScreen = new GameObject("Defeat Screen");
        screens.retryButton = screens.defeatScreen.AddComponent<Button>();
        screens.darkPanel = new GameObject("Dark Panel");
        screens.cutscenePanel = new GameObject("Cutscene Panel");
        screens.cutsceneText = screens.cutscenePanel.AddComponent<TextMeshProUGUI>();
        screens.cutsceneImage = screens.cutscenePanel.AddComponent<Image>();
        screens.cutsceneContinueButton = screens.cutscenePanel.AddComponent<Button>();
        screens.oldManPortrait = Blank("old man");
        screens.levelNameText = new GameObject("Level Name").AddComponent<TextMeshProUGUI>();

        var hud = new GameObject("HUD");
        scene.Manager.gameUI = hud;
        screens.progressText = hud.AddComponent<TextMeshProUGUI>();
        scene.Bar = hud.AddComponent<UIController>();
        scene.Bar.bar = new GameObject("Speed Bar").AddComponent<RectTransform>();
        scene.Bar.bar.sizeDelta = new Vector2(400f, 20f);
        scene.Bar.marker = new GameObject("Marker").AddComponent<RectTransform>();
        scene.Bar.safeZone = new GameObject("Safe Zone").AddComponent<RectTransform>();

        var carousel = new GameObject("Carousel");
        carousel.AddComponent<SpriteRenderer>().sprite = Blank("carousel");
        scene.Carousel = carousel.AddComponent<CarouselController>();

        var kid = new GameObject("Kid");
        kid.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        kid.AddComponent<SpriteRenderer>().sprite = Blank("kid");
        scene.Kid = kid.AddComponent<KidController>();

        var bubble = new GameObject("Emotion Bubble");
        scene.Bubble = bubble.AddComponent<EmotionBubbleController>();
        scene.Bubble.bubbleRenderer = bubble.AddComponent<SpriteRenderer>();
        scene.Bubble.boredSprite = Blank("bored");
        scene.Bubble.happySprite = Blank("happy");
        scene.Bubble.sickSprite = Blank("sick");
        scene.Bubble.nauseaSprite = Blank("nausea");

        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        scene.Camera = camera.AddComponent<CameraController>();

        new GameObject("Moving Safe Zone").AddComponent<MovingSafeZone>();

        var sample = new GameObject("Dropdown Sample");
        var dropdowns = sample.AddComponent<DropdownSample>();
        scene.FirstDropdown = sample.AddComponent<TMP_Dropdown>();
        scene.SecondDropdown = sample.AddComponent<TMP_Dropdown>();
        scene.SecondDropdown.value = -1; // the placeholder: nothing picked yet
        scene.DropdownText = sample.AddComponent<TextMeshProUGUI>();
        // Field names must match the private fields exactly: GetField returns null for any other
        // name, and the SetValue call then throws NullReferenceException.
        Serialize(dropdowns, "text", scene.DropdownText);
        Serialize(dropdowns, "dropdownWithoutPlaceholder", scene.FirstDropdown);
        Serialize(dropdowns, "dropdownWithPlaceholder", scene.SecondDropdown);
        scene.DropdownButton = sample.AddComponent<Button>();
        scene.DropdownButton.onClick.AddListener(dropdowns.OnButtonClick);
        return scene;
    }
}
