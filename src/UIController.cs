/*
 * Maps the current speed and the level's safe band onto a horizontal bar. A marker eases toward
 * the speed's position, and a rectangle spans the band. X positions are measured from the bar's
 * center, so speed 0 sits at the left edge and the level's maxSpeed at the right.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    [Header("UI Elements")]
    public RectTransform bar;
    public RectTransform marker;
    public RectTransform safeZone;
    
    [Header("Smooth Damping")]
    public float smoothTime = 0.15f; // чем меньше, тем быстрее реакция
    private float currentMarkerX;
    private float velocity; // для SmoothDamp

    private float lastBarWidth;

    void Start()
    {
        if (bar != null)
        {
            lastBarWidth = bar.rect.width;
            // The marker starts at the left edge, which is speed 0.
            currentMarkerX = -0.5f * lastBarWidth;
            marker.anchoredPosition = new Vector2(currentMarkerX, marker.anchoredPosition.y);
        }
    }

    void Update()
    {
        if (GameManager.Instance == null || GameManager.Instance.currentLevel == null)
            return;

        float barWidth = bar.rect.width;
        if (barWidth <= 0.01f)
            return;

        // Корректируем currentMarkerX при изменении ширины бара
        if (!Mathf.Approximately(barWidth, lastBarWidth) && lastBarWidth > 0)
        {
            // Rescaling keeps the marker at the same fraction of the bar after a resize. For
            // example, x −100 on a 400-wide bar becomes −150 on a 600-wide bar.
            float scale = barWidth / lastBarWidth;
            currentMarkerX *= scale;
            lastBarWidth = barWidth;
        }
        else if (lastBarWidth == 0)
        {
            lastBarWidth = barWidth;
        }

        // Получаем данные из текущего уровня (используем только currentLevel)
        float currentSpeed = GameManager.Instance.currentSpeed;
        float minSpeed = 0f;
        float maxSpeed = GameManager.Instance.currentLevel.maxSpeed;
        float safeMin = GameManager.Instance.currentLevel.safeMin;
        float safeMax = GameManager.Instance.currentLevel.safeMax;

        UpdateMarker(currentSpeed, barWidth, minSpeed, maxSpeed);
        UpdateSafeZone(barWidth, minSpeed, maxSpeed, safeMin, safeMax);
    }

    private void UpdateMarker(float speed, float barWidth, float minSpeed, float maxSpeed)
    {
        float normalizedValue = Mathf.InverseLerp(minSpeed, maxSpeed, speed);
        // Maps the 0..1 fraction onto −half..+half width. For example, speed 300 of a 600 max
        // gives 0.5, which is x 0.
        float targetX = (normalizedValue - 0.5f) * barWidth;
        // velocity persists between frames, so the marker eases toward the target over about
        // smoothTime instead of jumping.
        currentMarkerX = Mathf.SmoothDamp(currentMarkerX, targetX, ref velocity, smoothTime);
        marker.anchoredPosition = new Vector2(currentMarkerX, marker.anchoredPosition.y);
    }

    private void UpdateSafeZone(float barWidth, float minSpeed, float maxSpeed, float safeMin, float safeMax)
    {
        float normalizedMin = Mathf.InverseLerp(minSpeed, maxSpeed, safeMin);
        float normalizedMax = Mathf.InverseLerp(minSpeed, maxSpeed, safeMax);
        // With a 150..350 band, a max of 600 and a 600-wide bar, xLeft is −150 and xRight is 50,
        // giving a width of 200 centered at −50.
        float xLeft = (normalizedMin - 0.5f) * barWidth;
        float xRight = (normalizedMax - 0.5f) * barWidth;
        float width = xRight - xLeft;
        float centerX = (xLeft + xRight) * 0.5f;
        safeZone.anchoredPosition = new Vector2(centerX, safeZone.anchoredPosition.y);
        // Abs keeps the rectangle's width positive even if safeMax is below safeMin.
        safeZone.sizeDelta = new Vector2(Mathf.Abs(width), safeZone.sizeDelta.y);
    }
}
