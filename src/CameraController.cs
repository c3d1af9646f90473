/*
 * Tilts and shakes the camera each frame in proportion to GameManager's current speed, always
 * offsetting from the position captured at start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float rotationFollow = 0.15f;
    public float shakeAmount = 0.05f;

    private Vector3 startPos;

    void Start()
    {
        startPos = transform.position;
    }

    void LateUpdate()
    {
        if (GameManager.Instance == null) return;

        float speed = GameManager.Instance.currentSpeed;

        // Поворот
        transform.rotation = Quaternion.Euler(0, 0, speed * rotationFollow * Time.deltaTime);
        
        // Тряска
        float x = Random.Range(-1f, 1f) * shakeAmount * speed * 0.001f;
        // At speed 500 with shakeAmount 0.05, each axis jitters by up to 0.025 units.
        float y = Random.Range(-1f, 1f) * shakeAmount * speed * 0.001f;
        transform.position = startPos + new Vector3(x, y, 0);
    }
}
