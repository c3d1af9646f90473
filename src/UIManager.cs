/*
 * Drives the result screens, cutscene panel and level HUD through a single static instance set in
 * Awake. Showing victory, defeat or a cutscene pauses the game by setting Time.timeScale to 0 and
 * turning on the dark panel. Hiding a cutscene or hiding all screens sets the time scale back to
 * 1. A cutscene ends either through its continue button, which leads to the victory screen, or
 * through a realtime timer that returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so a later UIManager replaces an earlier one.
    /// </summary>
    public static UIManager Instance;

    [Header("Result Screens")]
    public GameObject victoryScreen;
    public GameObject defeatScreen;
    public Button nextLevelButton;
    public Button retryButton;

    [Header("Darkening")]
    public GameObject darkPanel;

    [Header("Cutscene")]
    public GameObject cutscenePanel;
    public TMP_Text cutsceneText;
    public Image cutsceneImage;
    public Button cutsceneContinueButton;
    public Sprite oldManPortrait;

    [Header("Level Info")]
    public TMP_Text levelNameText;
    
    [Header("Progress Indicator")]
    public TMP_Text progressText;
    
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Also sets Time.timeScale to 1, so the level starts unpaused.
        HideAllScreens();
        
        if (nextLevelButton != null)
        {
            // GameManager.Instance must already be set here whenever either result button is
            // assigned.
            nextLevelButton.onClick.AddListener(GameManager.Instance.LoadNextLevel);
        }
        
        if (retryButton != null)
        {
            retryButton.onClick.AddListener(GameManager.Instance.RestartLevel);
        }

        if (cutsceneContinueButton != null)
        {
            cutsceneContinueButton.onClick.AddListener(OnCutsceneContinue);
        }
    }

    public void ShowVictoryScreen()
    {
        victoryScreen.SetActive(true);
        defeatScreen.SetActive(false);
        
        if (darkPanel != null)
        {
            darkPanel.SetActive(true);
        }
        
        // At 0, scaled time and physics stop, but UI clicks still arrive.
        Time.timeScale = 0f;
    }

    public void ShowDefeatScreen()
    {
        defeatScreen.SetActive(true);
        victoryScreen.SetActive(false);
        
        if (darkPanel != null)
        {
            darkPanel.SetActive(true);
        }
        
        Time.timeScale = 0f;
    }

    public void ShowCutscene(string text, Sprite image = null)
    {
        if (cutscenePanel != null)
        {
            cutscenePanel.SetActive(true);
        }
        
        if (cutsceneText != null)
        {
            cutsceneText.text = text;
        }
        
        // A passed sprite takes priority. Otherwise oldManPortrait is used if it is set. If
        // neither is available, the image keeps its previous sprite.
        if (cutsceneImage != null && image != null)
        {
            cutsceneImage.sprite = image;
        }
        else if (cutsceneImage != null && oldManPortrait != null)
        {
            cutsceneImage.sprite = oldManPortrait;
        }
        
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        
        if (darkPanel != null)
        {
            darkPanel.SetActive(true);
        }
        
        Time.timeScale = 0f;
    }

    public void ShowCutsceneWithAutoReturn(string text, float delay = 5f, Sprite image = null)
    {
        ShowCutscene(text, image);
        StartCoroutine(AutoReturnToMenu(delay));
    }

    private System.Collections.IEnumerator AutoReturnToMenu(float delay)
    {
        // Uses realtime because the cutscene set timeScale to 0, which would stall a scaled wait
        // forever.
        yield return new WaitForSecondsRealtime(delay);
        
        HideCutscene();
        
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ShowMainMenu();
        }
    }

    public void HideCutscene()
    {
        if (cutscenePanel != null)
        {
            cutscenePanel.SetActive(false);
        }
        
        if (darkPanel != null)
        {
            darkPanel.SetActive(false);
        }
        
        Time.timeScale = 1f;
    }

    private void OnCutsceneContinue()
    {
        StopAllCoroutines(); // Continue replaces the automatic return to the menu.
        HideCutscene();
        // HideCutscene unpauses the game, then ShowVictoryScreen darkens the screen and pauses it
        // again.
        ShowVictoryScreen();
    }

    public void HideAllScreens()
    {
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        
        if (darkPanel != null)
        {
            darkPanel.SetActive(false);
        }

        if (cutscenePanel != null)
        {
            cutscenePanel.SetActive(false);
        }
        
        Time.timeScale = 1f;
    }

    public void UpdateLevelName(string levelName)
    {
        if (levelNameText != null)
        {
            levelNameText.text = levelName;
            // Setting a name also reveals the label, undoing SetLevelNameVisible(false).
            levelNameText.gameObject.SetActive(true);
        }
    }

    public void SetLevelNameVisible(bool visible)
    {
        if (levelNameText != null)
        {
            levelNameText.gameObject.SetActive(visible);
        }
    }
    
    public void UpdateProgress(float current, float target)
    {
        if (progressText == null)
        {
            return;
        }
        
        // For example, current 1 and target 3 give 33.33, which rounds to 33 and is shown as
        // "33%".
        int percentage = Mathf.RoundToInt((current / target) * 100);
        progressText.text = $"{percentage}%";
    }
}
