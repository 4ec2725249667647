/*
 * Tracks whether the player is alive and runs the death sequence. Each frame while alive, it
 * checks for spike or enemy contact. On death it plays the dying animation, tints the sprite,
 * kicks the body with deathKick and stops the music. After two real seconds it reports to
 * GameSession, which spends a life or ends the game.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PlayerCollision))]
public class PlayerHealth : MonoBehaviour
{
    [SerializeField] private bool isAlive = true;
    [SerializeField] private Vector2 deathKick = new Vector2(10, 15);
    
    private PlayerCollision collision;
    private Rigidbody2D rb;
    private Animator playerAnimation;
    private SpriteRenderer sprite;
    
    private GameSession gameSession;
    [SerializeField] private GameObject Music;
    [SerializeField] private AudioClip deathSound;

    public bool IsAlive { get { return isAlive; } }

    private void Start()
    {
        collision = GetComponent<PlayerCollision>();
        rb = GetComponent<Rigidbody2D>();
        playerAnimation = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
        
        gameSession = FindAnyObjectByType<GameSession>();
    }

    private void Update()
    {
        if (!isAlive) return;
        
        // Contact from any side counts. On a stomp, EnemyBehavior disables the enemy collider.
        if (collision.IsTouchingSpike() || collision.IsTouchingEnemy())
        {
            Die();
        }
    }

    private void Die()
    {
        // Cleared first so that Update stops checking and the coroutine starts only once.
        // Movement, animation and input also stop on this flag.
        isAlive = false; 
        StartCoroutine(PlayerDeathCoroutine());
    }

    public bool Live()
    {
        return isAlive;
    }

    private IEnumerator PlayerDeathCoroutine()
    {
        playerAnimation.SetTrigger("Dying");
        sprite.color = new Color(255, 0, 0, 255);
        // Replaces the velocity outright, so with (10, 15) the body flies up and to the right
        // whatever its facing.
        rb.linearVelocity = deathKick;
        Music.SetActive(false); 

        AudioSource.PlayClipAtPoint(deathSound, transform.position);
        // A realtime wait, so changes to time scale do not affect it.
        yield return new WaitForSecondsRealtime(2f);
        GameSession.Instance.ProcessPlayerDeath();
    }
}
