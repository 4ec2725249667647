/*
 * Handles an enemy being stomped. JumpDetect forwards trigger contacts here, and a contact counts
 * only when the player's collider bottom is at or above the enemy collider's center. A stomp marks
 * the enemy destroyed, bounces the player if jump was pressed recently, plays the destroyed
 * animation, disables the collider and removes the object after 0.1 seconds.
 */
using UnityEngine;

public class EnemyBehavior : MonoBehaviour
{
    private PlayerMovement player;
    private InputSystem input;
    
    [SerializeField] private bool isDestroyed;
    [SerializeField] private Animator enemyAnimation;
    private Collider2D enemyCollider;

    private void Start()
    {
        player = FindFirstObjectByType<PlayerMovement>();
        enemyCollider = GetComponent<Collider2D>();
        input = FindFirstObjectByType<InputSystem>();
    }

    public void HandlePlayerTrigger(Collider2D collision)
    {
        if (isDestroyed || !collision.CompareTag("Player")) return;

        // Example: with the enemy center at y 2.0, player feet at 2.1 count as a stomp, while feet
        // at 1.9 are a side contact and do nothing here.
        if (collision.bounds.min.y >= enemyCollider.bounds.center.y)
        {
            BouncePlayer();
        }
    }

    private void BouncePlayer()
    {
        // Set first so that any further triggers during the 0.1 second delay are rejected by the
        // check in HandlePlayerTrigger.
        isDestroyed = true;

        if (player != null && input.HasTimedJump())
        {
            player.ExecuteBounce(); 
            input.UseJumpBuffer();
        }

        if (enemyAnimation != null) enemyAnimation.SetBool("isDestroyed", true);

        if (enemyCollider != null) enemyCollider.enabled = false;

        Destroy(gameObject, 0.1f);
    }
}
