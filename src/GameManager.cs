/*
 * Singleton that drives each round. LoadLevel makes a runtime copy of a LevelData asset, caches
 * its tuning values and pushes the sprite and thresholds to the carousel and emotion bubble. While
 * a round is playing, Update applies Space pushes and deceleration, changes progress by where the
 * speed sits against the safe band, and counts the sick-zone and round timers. Those checks end
 * the round through Victory or Defeat, which hand off to UIManager. Menu and screen buttons call
 * StartGame, RestartLevel, LoadNextLevel and ShowMainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Other scripts return early while it is null, and a later instance would
    /// replace it.
    /// </summary>
    public static GameManager Instance;

    [Header("Levels")]
    public LevelData[] levels;
    
    [SerializeField] private int startLevelIndex = 0;
    /// <summary>
    /// Index into levels of the level in play. RestartLevel and LoadNextLevel both work from it.
    /// </summary>
    private int currentLevelIndex = 0;

    [Header("Current Level")]
    public LevelData currentLevel;
    
    [Header("Game State")]
    public float currentSpeed = 0f;
    public float targetProgress = 100f;
    public bool isPlaying = false;
    public bool isGameOver = false;
    public bool isVictory = false;
    
    [Header("Timer")]
    public float timeRemaining = 60f;
    
    [Header("Progress")]
    public float currentProgress = 0f;
    
    [Header("UI")]
    public GameObject gameUI;
    public MainMenu mainMenu;
    
    [Header("Audio")]
    public AudioClip jumpSound;
    private AudioSource audioSource;
    
    /// <summary>
    /// Copied from the level in LoadLevel. Update reads these cached values, but it reads the safe
    /// band from currentLevel.
    /// </summary>
    private float deceleration;
    private float maxSpeed;
    private float pushForce;
    private float progressGainRate;
    private float progressLossLow;
    private float progressLossHigh;
    private float sickSpeedThreshold;
    private float maxTimeSick;
    /// <summary>
    /// Seconds spent without a break at or above sickSpeedThreshold. It resets when the speed drops
    /// below that threshold or a level loads.
    /// </summary>
    private float timeInSickZone = 0f;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        // spatialBlend 0 plays the jump sound as 2D, so the listener's position does not change
        // its volume.
        audioSource.spatialBlend = 0f;
    }

    void Start()
    {
        if (gameUI != null)
            gameUI.SetActive(false);
    }

    public void StartGame()
    {
        if (levels.Length == 0)
        {
            Debug.LogError("No levels assigned!");
            return;
        }
        // This overwrites the serialized field, so a bad start index stays at 0 for later calls
        // too.
        if (startLevelIndex < 0 || startLevelIndex >= levels.Length)
        {
            Debug.LogError($"startLevelIndex ({startLevelIndex}) out of range! Falling back to 0.");
            startLevelIndex = 0;
        }

        if (gameUI != null)
            gameUI.SetActive(true);
        currentLevelIndex = startLevelIndex;
        LoadLevel(levels[currentLevelIndex]);
    }
    
    public void StartGame(int levelIndex)
    {
        if (levels.Length == 0)
        {
            Debug.LogError("No levels assigned!");
            return;
        }
        // Unlike the parameterless overload, a bad index here aborts instead of falling back to 0.
        if (levelIndex < 0 || levelIndex >= levels.Length)
        {
            Debug.LogError($"Invalid level index: {levelIndex}");
            return;
        }
        
        if (gameUI != null)
            gameUI.SetActive(true);
        currentLevelIndex = levelIndex;
        LoadLevel(levels[currentLevelIndex]);
    }

    public void LoadLevel(LevelData level)
    {
        // A runtime copy, so MovingSafeZone's moving band never changes the shared asset.
        currentLevel = Instantiate(level);
        
        // Reads from the passed asset. The copy holds the same values at this point.
        deceleration = level.deceleration;
        maxSpeed = level.maxSpeed;
        pushForce = level.pushForce;
        targetProgress = level.targetProgress;
        timeRemaining = level.levelDuration;
        
        progressLossLow = level.progressLossLow;
        progressLossHigh = level.progressLossHigh;
        sickSpeedThreshold = level.sickSpeedThreshold;
        maxTimeSick = level.maxTimeSick;
        timeInSickZone = 0f;

        // The gain rate fills the whole target in requiredTimeInZone seconds inside the band. With
        // the defaults that is 100/45 ≈ 2.22 per second, so from the half-full start it takes
        // about 22.5 s. A time of zero or less fills the whole bar in one second.
        if (level.requiredTimeInZone > 0)
            progressGainRate = targetProgress / level.requiredTimeInZone;
        else
            progressGainRate = targetProgress;

        currentSpeed = 0f;
        // Each level starts half full, so the player can either win by gaining or lose by draining
        // to zero.
        currentProgress = targetProgress * 0.5f;
        isPlaying = true;
        isGameOver = false;
        isVictory = false;

        // These run after currentLevel is assigned because both read from the copy.
        ApplyCarouselSprite();
        ApplyLevelParametersToEmotions();
        
        // Обновляем название уровня
        UIManager.Instance?.UpdateLevelName(currentLevel.levelName);
        
        // Инициализируем прогресс-бар сразу
        UIManager.Instance?.UpdateProgress(currentProgress, targetProgress);


        
        // Clears any victory, defeat or cutscene screen left over from a restart or next-level
        // call.
        UIManager.Instance?.HideAllScreens(); // на случай, если экраны ещё открыты
    }

    private void ApplyCarouselSprite()
    {
        // Searches the scene on each load. With no carousel or no level sprite, the carousel keeps
        // its sprite.
        CarouselController carousel = FindObjectOfType<CarouselController>();
        if (carousel != null && currentLevel.levelSprite != null)
        {
            carousel.SetCarouselSprite(currentLevel.levelSprite);
        }
    }
    private void ApplyLevelParametersToEmotions()
    {
        EmotionBubbleController emotionController = FindObjectOfType<EmotionBubbleController>();
        if (emotionController != null)
        {
            emotionController.safeMin = currentLevel.safeMin;
            emotionController.safeMax = currentLevel.safeMax;
            // The bubble's sick threshold comes from sickSpeedThreshold, which is the same value
            // that starts the defeat timer.
            emotionController.sickThreshold = currentLevel.sickSpeedThreshold;
            // Принудительно обновим статус
            emotionController.ForceUpdate();
        }
    }
    
    void Update()
    {
        // Обработка ESC
        if (Input.GetKeyDown(KeyCode.Escape) && gameUI != null && gameUI.activeSelf)
        {
            // Escape returns to the menu whenever the game UI is active, including mid-round and
            // on end screens.
            ShowMainMenu();
            return;
        }

        // After Victory, Defeat or ShowMainMenu, none of the round logic below runs.
        if (!isPlaying || isGameOver)
            return;

        // Нажатие пробела – добавляем скорость
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The push is applied before this frame's deceleration, so a push that hits maxSpeed
            // still loses deceleration × deltaTime right away.
            currentSpeed += pushForce;
            if (currentSpeed > maxSpeed)
                currentSpeed = maxSpeed;

            if (jumpSound != null && audioSource != null)
                audioSource.PlayOneShot(jumpSound);
        }

        // Физика
        currentSpeed -= deceleration * Time.deltaTime;
        if (currentSpeed < 0f) currentSpeed = 0f;

        // Прогресс
        if (currentSpeed >= currentLevel.safeMin && currentSpeed <= currentLevel.safeMax)
        {
            // The band is read from currentLevel each frame, so a band moved at runtime takes
            // effect at once. Both edges count as inside.
            currentProgress += progressGainRate * Time.deltaTime;
        }
        else if (currentSpeed < currentLevel.safeMin)
        {
            // Below the band the loss is progressLossLow per second. Above it the loss is
            // progressLossHigh, including the sick range.
            currentProgress -= progressLossLow * Time.deltaTime;
        }
        else
        {
            currentProgress -= progressLossHigh * Time.deltaTime;
        }
        // Clamping stops progress from overshooting the target and keeps the checks below exact.
        currentProgress = Mathf.Clamp(currentProgress, 0, targetProgress);

        // Обновляем прогресс-бар
        UIManager.Instance?.UpdateProgress(currentProgress, targetProgress);

        // Укачивание
        if (maxTimeSick > 0 && currentSpeed >= sickSpeedThreshold)
        {
            // With the defaults, 5 s straight at 500 or more ends the round. A maxTimeSick of 0
            // turns this check off.
            timeInSickZone += Time.deltaTime;
            if (timeInSickZone >= maxTimeSick)
            {
                Defeat("Too dizzy! Speed too high!");
                // Returns at once, so the timer and the progress checks are skipped on the frame
                // of this defeat.
                return;
            }
        }
        else
        {
            timeInSickZone = 0f;
        }

        // Таймер
        timeRemaining -= Time.deltaTime;
        // At timeout a full bar wins and anything less loses. Because of the clamp, the check
        // below usually catches a full bar earlier.
        if (timeRemaining <= 0)
        {
            timeRemaining = 0;
            if (currentProgress >= targetProgress)
                Victory();
            else
                Defeat("Time's up!");
        }

        // The isGameOver guards stop a second outcome when the timer already ended the round this
        // frame.
        if (currentProgress >= targetProgress && !isGameOver)
        {
            Victory();
        }
        else if (currentProgress <= 0 && !isGameOver)
        {
            Defeat("Progress dropped to zero!");
        }
    }

    void Victory()
{
    // Repeated calls do nothing, so only the first outcome of a round is shown.
    if (isGameOver) return;

    isGameOver = true;
    isVictory = true;
    isPlaying = false;

    // Level number 5 ends with a 5-second cutscene instead of the victory screen, passing a null
    // callback.
    if (currentLevel != null && currentLevel.levelNumber == 5)
    {
        // Показываем катсцену на экране победы (5 сек)
        string dialogue = currentLevel.cutsceneDialogue;
        if (string.IsNullOrEmpty(dialogue))
            dialogue = "Спасибо, мне давно не было так весело!";
        // Used whenever the level has an empty or null dialogue.
        UIManager.Instance?.ShowCutsceneWithAutoReturn(dialogue, 5f, null);
    }
    else
    {
        UIManager.Instance?.ShowVictoryScreen();
    }
}

    void Defeat(string reason)
    {
        if (isGameOver)
            return;
            
        isGameOver = true;
        isVictory = false;
        isPlaying = false;
        // The reason is only logged. Every defeat shows the same screen.
        Debug.Log($"Defeat: {reason}");
        UIManager.Instance?.ShowDefeatScreen();
    }

    // ========== Методы для кнопок перезапуска и перехода ==========
    
    public void RestartLevel()
    {
        // Reloads the whole scene when levels is null or the index is past the end.
        if (levels != null && currentLevelIndex < levels.Length)
        {
            LoadLevel(levels[currentLevelIndex]);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void LoadNextLevel()
    {
        // After the last level the index is left at levels.Length, so a later RestartLevel reloads
        // the scene.
        currentLevelIndex++;
        if (currentLevelIndex < levels.Length)
            LoadLevel(levels[currentLevelIndex]);
        else
        {
            Debug.Log("Все уровни пройдены!");
            ShowMainMenu();
        }
    }
    
    public void ShowMainMenu()
    {
        // Clearing isPlaying makes Update idle until a new level loads.
        isPlaying = false;
        isGameOver = false;
        isVictory = false;

        if (gameUI != null)
            gameUI.SetActive(false);

        if (mainMenu != null)
        {
            mainMenu.ShowMenu();
        }
        else
        {
            Debug.LogError("MainMenu reference not set in GameManager!");
        }
        
        // Скрываем все экраны
        UIManager.Instance?.HideAllScreens();
        UIManager.Instance?.SetLevelNameVisible(false);
        // Puts game time back to normal speed whenever the menu opens.
        Time.timeScale = 1f;
    }

    [ContextMenu("Force Load Level")]
    public void ForceLoadLevel()
    {
        // Loads from the runtime copy, so any band changes made to it carry into the new copy.
        if (currentLevel != null)
            LoadLevel(currentLevel);
    }
}
