/*
 * Drives the player's sprite facing and animator each frame while the player is alive. Facing
 * follows the sign of horizontal velocity. The running and climbing bools come from velocity and
 * ladder contact, and climbing overrides running.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SpriteRenderer))]
public class PlayerAnimation : MonoBehaviour
{
    
    private Animator animator;
    private Rigidbody2D rb;
    private PlayerMovement movement;
    private PlayerCollision collision;
    private PlayerHealth health; 

    private int isRunningHash;
    private int isClimbingHash;
    
    private void Start()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        movement = GetComponent<PlayerMovement>();
        collision = GetComponent<PlayerCollision>();
        health = GetComponent<PlayerHealth>();
        
        // Hashed once, so each frame's SetBool calls avoid string lookups.
        isRunningHash = Animator.StringToHash("isRunning");
        isClimbingHash = Animator.StringToHash("isClimbing");
    }
    
    private void Update()
    {
        if (health != null && !health.IsAlive)
        return;
        FlipSprite();
        UpdateAnimatorParams();
    }
    
    private void FlipSprite()
    { 
        // The 0.1 threshold keeps the last facing when the player stands still or drifts slowly.
        if (Mathf.Abs(rb.linearVelocity.x) > 0.1f) 
        {
            // Replaces the whole scale with magnitude 1. BulletBehavior and PlayerMovement read
            // the sign of this x scale as the facing direction.
            transform.localScale = new Vector2(Mathf.Sign(rb.linearVelocity.x), 1f);
        }
    }
    
    private void UpdateAnimatorParams()
    {
        bool runParameter = Mathf.Abs(rb.linearVelocity.x) > 0.1f;
        bool isClimbing = collision.IsTouchingLadder();

        // Example: moving at speed 2 on a ladder sets climbing true and running false.
        animator.SetBool(isRunningHash, runParameter && !isClimbing);
        animator.SetBool(isClimbingHash, isClimbing);
    }
}
