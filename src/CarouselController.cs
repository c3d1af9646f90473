using UnityEngine;

/// <summary>
/// Spins the carousel sprite at the manager's current speed in degrees per second and keeps it
/// pinned to its start position.
/// </summary>
public class CarouselController : MonoBehaviour
{
    [Header("Size Settings")]
    [SerializeField] private float desiredWidth = 2f; // Ширина в юнитах Unity (мировых единицах)
    
    private SpriteRenderer spriteRenderer;
    private Vector3 startPosition;

    public float DesiredWidth 
    { 
        get => desiredWidth; 
        // Setting the width rescales at once, so runtime changes take effect without a new sprite.
        set { desiredWidth = value; ApplySize(); }
    }

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        startPosition = transform.position;
        
        // With no sprite the size is left alone; ApplySize would return early anyway.
        if (spriteRenderer.sprite != null)
            ApplySize();
    }

    void Update()
    {
        if (GameManager.Instance == null) return;

        float speed = GameManager.Instance.currentSpeed;

        // Вращение
        transform.Rotate(0, 0, speed * Time.deltaTime);

        // Фиксация позиции
        transform.position = startPosition;
    }

    // Устанавливаем спрайт и автоматически подгоняем размер под заданную ширину
    public void SetCarouselSprite(Sprite sprite)
    {
        if (spriteRenderer == null || sprite == null) return;

        spriteRenderer.sprite = sprite;
        ApplySize(); // подгоняем масштаб под desiredWidth
        
        Debug.Log($"Carousel sprite set to: {sprite.name}, scale: {transform.localScale}");
    }

    // Высчитываем масштаб, чтобы ширина спрайта в Unity = desiredWidth
    private void ApplySize()
    {
        if (spriteRenderer == null || spriteRenderer.sprite == null) return;

        // Получаем ширину спрайта в пикселях
        float spritePixelWidth = spriteRenderer.sprite.rect.width;
        // Переводим в юниты Unity (делим на PPU)
        float spriteUnityWidth = spritePixelWidth / spriteRenderer.sprite.pixelsPerUnit;

        // A zero-width sprite would make the scale factor infinite, so the scale is left
        // unchanged.
        if (spriteUnityWidth <= 0) return;

        // Вычисляем, во сколько раз нужно увеличить спрайт
        float scaleFactor = desiredWidth / spriteUnityWidth;
        // Применяем одинаковый масштаб по X и Y
        transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
        
        Debug.Log($"ApplySize: scale set to {scaleFactor}, desiredWidth={desiredWidth}");
    }

    // Для отладки в редакторе: можно автоматически подгонять при изменении спрайта в инспекторе
    private void OnValidate()
    {
        // OnValidate can run in the editor before Start, so the renderer may not be cached yet.
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null && spriteRenderer.sprite != null)
            ApplySize();
    }
}
