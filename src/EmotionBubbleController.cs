/*
 * Picks one of four emotion sprites by comparing the current speed with three thresholds, and
 * cross-fades the bubble to that sprite in a coroutine. GameManager copies the level's thresholds
 * into the public fields when a level loads, then calls ForceUpdate to set the sprite at once.
 * Update starts a fade only when none is running, so only one fade runs at a time.
 */
using System.Collections;
using UnityEngine;

public class EmotionBubbleController : MonoBehaviour
{
    [Header("Emotion Sprites")]
    public Sprite boredSprite;    // < safeMin
    public Sprite happySprite;     // safeMin - safeMax
    public Sprite sickSprite;      // safeMax - sickThreshold
    public Sprite nauseaSprite;    // >= sickThreshold

    [Header("References")]
    public SpriteRenderer bubbleRenderer;

    [Header("Transition Settings")]
    public float transitionDuration = 0.3f; // общая длительность перехода

    /// <summary>
    /// Non-null while a fade runs. Update checks it so it won't start a second fade, and both the
    /// coroutine and ForceUpdate clear it.
    /// </summary>
    private Coroutine transitionCoroutine;
    /// <summary>
    /// GameManager overwrites these three fields from the loaded level.
    /// </summary>
    public float safeMin = 150f;
    public float safeMax = 350f;
    public float sickThreshold = 500f;

    void Start()
    {
        if (bubbleRenderer == null)
            bubbleRenderer = GetComponent<SpriteRenderer>();
        if (bubbleRenderer == null)
            Debug.LogError("EmotionBubbleController: No SpriteRenderer found!");
        
        ForceUpdate();
    }

    void Update()
    {
        if (GameManager.Instance == null || GameManager.Instance.currentLevel == null) return;

        float speed = GameManager.Instance.currentSpeed;
        Sprite targetSprite = null;

        // Speeds from safeMin to safeMax, ends included, count as happy, and a speed equal to
        // sickThreshold counts as nausea. With the defaults, 150 and 350 are happy and 500 is
        // nausea.
        if (speed < safeMin)
            targetSprite = boredSprite;
        else if (speed >= safeMin && speed <= safeMax)
            targetSprite = happySprite;
        else if (speed > safeMax && speed < sickThreshold)
            targetSprite = sickSprite;
        else
            targetSprite = nauseaSprite;

        // If the current band has no sprite assigned, this logs a warning every frame and leaves
        // the bubble unchanged.
        if (targetSprite == null)
        {
            Debug.LogWarning("EmotionBubbleController: targetSprite is null! Check assigned sprites.");
            return;
        }

        // Проверяем, нужно ли менять спрайт
        if (bubbleRenderer.sprite != targetSprite && transitionCoroutine == null)
        {
            Debug.Log($"Emotion change: {bubbleRenderer.sprite?.name} -> {targetSprite.name}");
            // A speed change during a fade is not queued. The first Update after the fade ends
            // compares the sprites again.
            transitionCoroutine = StartCoroutine(SmoothTransition(targetSprite));
        }
    }

    /// <summary>
    /// Fades out over half of transitionDuration and back in over the other half, 0.15 s each with
    /// the default. On the last frame t can go past 1, and Lerp clamps it.
    /// </summary>
    private IEnumerator SmoothTransition(Sprite newSprite)
    {
        // 1. Плавное затухание старого спрайта
        Color col = bubbleRenderer.color;
        float startAlpha = col.a;
        float halfDuration = transitionDuration / 2f;
        float elapsed = 0f;

        while (elapsed < halfDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / halfDuration;
            col.a = Mathf.Lerp(startAlpha, 0f, t);
            bubbleRenderer.color = col;
            yield return null;
        }

        // Моментальная смена спрайта
        col.a = 0f;
        bubbleRenderer.color = col;
        // The sprite is swapped only while alpha is 0, so the switch itself is never visible.
        bubbleRenderer.sprite = newSprite;

        // 2. Плавное появление нового спрайта
        elapsed = 0f;
        while (elapsed < halfDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / halfDuration;
            // Fades in to full opacity, whatever alpha the fade-out started from.
            col.a = Mathf.Lerp(0f, 1f, t);
            bubbleRenderer.color = col;
            yield return null;
        }
        // Убеждаемся, что альфа = 1
        col.a = 1f;
        bubbleRenderer.color = col;

        // Cleared only after the fade-in ends, so Update can begin the next change only then.
        transitionCoroutine = null;
        Debug.Log($"Transition complete: {newSprite.name}");
    }

    // Принудительное обновление (если нужно мгновенное изменение, например при загрузке уровня)
        public void ForceUpdate()
    {
        if (bubbleRenderer == null || GameManager.Instance == null || GameManager.Instance.currentLevel == null)
            return;

        if (transitionCoroutine != null)
        {
            // Stopping the running fade keeps it from overwriting the sprite and alpha set below.
            StopCoroutine(transitionCoroutine);
            transitionCoroutine = null;
        }

        float speed = GameManager.Instance.currentSpeed;
        Sprite targetSprite = null;
        
        if (speed < safeMin) targetSprite = boredSprite;
        else if (speed >= safeMin && speed <= safeMax) targetSprite = happySprite;
        else if (speed > safeMax && speed < sickThreshold) targetSprite = sickSprite;
        else targetSprite = nauseaSprite;
        
        // If no sprite is assigned for the band, the bubble keeps its current sprite and alpha.
        if (targetSprite != null)
        {
            bubbleRenderer.sprite = targetSprite;
            Color col = bubbleRenderer.color;
            col.a = 1f;
            bubbleRenderer.color = col;
        }
    }
}
