/*
 * Patrols a jelly enemy back and forth and handles its damage. Each physics step it sets
 * horizontal speed from moveSpeed, then casts boxes for floor ahead and for a wall in front. A
 * missing floor or a hit wall negates moveSpeed and flips the sprite to match. Each bullet takes
 * 25 health and flashes the sprite red, and the enemy is removed once health reaches zero.
 */
using System.Collections;
using UnityEngine;

public class JellyMovement : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 1f; 
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private float enemyhealth = 100f;
    [SerializeField] private SpriteRenderer enemySprite; 
    [SerializeField] private Color originalColor; 
    
    private Rigidbody2D myRb;
    private BoxCollider2D myFeet;

    private void Start()
    {
        myRb = GetComponent<Rigidbody2D>();
        myFeet = GetComponent<BoxCollider2D>(); 
        
        originalColor = enemySprite.color; 
        // Replaces any mask set in the inspector with the Ground layer.
        groundLayer = LayerMask.GetMask("Ground"); 
    }

    private void FixedUpdate()
    {
        // Vertical speed is kept so gravity still acts on the enemy.
        myRb.linearVelocity = new Vector2(moveSpeed, myRb.linearVelocity.y);

        // Taken from the current speed, so after a turn this points the other way.
        Vector2 direction = new Vector2(Mathf.Sign(moveSpeed), 0f);

        // A thin box cast 0.1 below the collider's leading edge finds floor ahead of the enemy, so it turns at a ledge.
        Vector2 front = new Vector2(myFeet.bounds.center.x + direction.x * myFeet.bounds.size.x / 2f, myFeet.bounds.center.y);
        RaycastHit2D groundCheck = Physics2D.BoxCast(front, new Vector2(0.1f, myFeet.bounds.size.y), 0f, Vector2.down, 0.1f, groundLayer);

        // Casts the whole collider 0.1 forward; any ground-layer geometry it touches counts as a
        // wall.
        RaycastHit2D wallCheck = Physics2D.BoxCast(myFeet.bounds.center, myFeet.bounds.size, 0f, direction, 0.1f, groundLayer);

        // The reversed speed takes effect from the next FixedUpdate, because velocity was already
        // set this step.
        if (groundCheck.collider == null || wallCheck.collider != null)
        {
            moveSpeed = -moveSpeed;
            FlipFacing();
        }
    }

    private void FlipFacing()
    {
        Vector3 scale = transform.localScale;
        // Keeps the scale's magnitude and changes only its sign, so 1.5 becomes -1.5 when moving
        // left.
        scale.x = Mathf.Sign(moveSpeed) * Mathf.Abs(scale.x); 
        transform.localScale = scale;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("bullet"))
        {
            enemyhealth -= 25f;

            // With the default 100 health, the fourth bullet removes the enemy and the first three
            // only flash.
            if (enemyhealth <= 0f)
            {
                Destroy(gameObject);
            }
            else
            {
                StartCoroutine(DamageFlashRoutine());
            }
        }
    }

    private IEnumerator DamageFlashRoutine()
    {
        // Opaque red for 0.1 seconds, then the color saved in Start is restored.
        enemySprite.color = new Color(1f, 0f, 0f, 1f); 
        yield return new WaitForSeconds(0.1f); 
        enemySprite.color = originalColor; 
    }
}
