/*
 * Editor-created asset holding one level's tuning. GameManager copies it when a level loads and
 * reads the copy during play.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelData", menuName = "Game/Level Data")]
public class LevelData : ScriptableObject
{
    [Header("Level Info")]
    public int levelNumber;
    public string levelName;
    public Sprite levelSprite;

    [Header("Cutscene")]
    public string cutsceneDialogue; // текст диалога для этого уровня
    
    [Header("Gameplay Parameters")]
    public float levelDuration = 90f;      // секунд
    public float deceleration = 60f;
    public float maxSpeed = 600f;
    public float pushForce = 80f;
    
    [Header("Safe Zone")]
    public float safeMin = 150f;           // минимальная безопасная скорость
    public float safeMax = 350f;           // максимальная безопасная скорость
    
    [Header("Progress")]
    public float targetProgress = 100f;
    /// <summary>
    /// Seconds inside the band needed to go from zero to targetProgress. GameManager derives the
    /// gain rate from it.
    /// </summary>
    public float requiredTimeInZone = 45f;
    public float progressLossLow = 3f;
    public float progressLossHigh = 4f;
    
    [Header("Sick Zone")]
    public float sickSpeedThreshold = 500f;
    public float maxTimeSick = 5f;
}
