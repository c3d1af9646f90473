/*
 * Lifts the kid sprite by jumpOffset for jumpDuration on a Space press while a round is playing,
 * then blocks jumps for a cooldown. This is visual only; GameManager handles the speed push from
 * the same key.
 */
using UnityEngine;
using System.Collections;

public class KidController : MonoBehaviour
{
    [Header("Visual Jump")]
    public float jumpOffset = 0.1f;
    public float jumpDuration = 0.1f;
    public float cooldown = 0.5f;
    /// <summary>
    /// False for jumpDuration plus cooldown, 0.6 s with the defaults. Presses in that window still
    /// push speed but don't animate.
    /// </summary>
    private bool canJump = true;

    private SpriteRenderer spriteRenderer;
    private Vector3 startLocalPos;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        startLocalPos = transform.localPosition;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && canJump)
        {
            if (GameManager.Instance != null && GameManager.Instance.isPlaying)
            {
                StartCoroutine(JumpRoutine());
            }
        }
    }

    IEnumerator JumpRoutine()
    {
        canJump = false;
        transform.localPosition = startLocalPos + new Vector3(0, jumpOffset, 0);
        yield return new WaitForSeconds(jumpDuration);
        transform.localPosition = startLocalPos;
        yield return new WaitForSeconds(cooldown);
        canJump = true;
    }

    public void SetKidSprite(Sprite sprite)
    {
        if (spriteRenderer != null && sprite != null)
        {
            spriteRenderer.sprite = sprite;
        }
    }
}
