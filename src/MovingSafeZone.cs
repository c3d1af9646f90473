using UnityEngine;

/// <summary>
/// On level 5 only, moves the safe band back and forth along a sine wave by writing safeMin and
/// safeMax into the current LevelData.
/// </summary>
public class MovingSafeZone : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveSpeed = 25f;      // скорость движения (рад/сек)
    public float amplitude = 120f;      // амплитуда по скорости
    public bool useFixedCenter = false;
    
    [Header("Zone Size")]
    public float zoneWidth = 100f;

    public float centerOffset = 300f;

    private float time;
    private float initialCenter;
    private bool isMoving = false;

    void Start()
    {
        TryInitialize();
    }

    void Update()
    {
        // Keeps retrying until a level is loaded, since the menu usually comes before the first
        // level.
        if (!isMoving)
        {
            // Пытаемся проверить уровень ещё раз (на случай, если Start не сработал)
            TryInitialize();
            return;
        }

        if (GameManager.Instance == null || GameManager.Instance.currentLevel == null)
            return;

        // Another level was loaded: stop until level 5 is loaded again.
        if (GameManager.Instance.currentLevel.levelNumber != 5)
        {
            isMoving = false;
            return;
        }

        if (!GameManager.Instance.isPlaying || GameManager.Instance.isGameOver)
            return;

        time += Time.deltaTime * moveSpeed;
        float offset = Mathf.Sin(time) * amplitude;
        float rawCenter = initialCenter + offset;
        float maxSpeed = GameManager.Instance.currentLevel.maxSpeed;
        float halfWidth = zoneWidth / 2f;
        // The center is clamped so the band stays inside 0..maxSpeed; with zoneWidth above
        // maxSpeed the clamp bounds cross.
        float clampedCenter = Mathf.Clamp(rawCenter, halfWidth, maxSpeed - halfWidth);
        float newMin = clampedCenter - halfWidth;
        float newMax = clampedCenter + halfWidth;

        // currentLevel is GameManager's runtime copy, so the asset keeps its authored band.
        GameManager.Instance.currentLevel.safeMin = newMin;
        GameManager.Instance.currentLevel.safeMax = newMax;
    }

    private void TryInitialize()
    {
        if (GameManager.Instance == null || GameManager.Instance.currentLevel == null)
            return;

        if (GameManager.Instance.currentLevel.levelNumber == 5)
        {
            if (useFixedCenter)
            {
                initialCenter = centerOffset;
            }
            else
            {
                // The center is taken from the loaded level's band at activation.
                initialCenter = (GameManager.Instance.currentLevel.safeMin + GameManager.Instance.currentLevel.safeMax) / 2f;
            }
            isMoving = true;
            Debug.Log($"MovingSafeZone activated for level 5. Center={initialCenter}, Width={zoneWidth}");
        }
        else
        {
            isMoving = false;
        }
    }
}
