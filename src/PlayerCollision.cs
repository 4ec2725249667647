/*
 * Answers contact questions for the player, using the capsule collider and the layer masks built
 * in Start. Ground is an overlap box just below the feet, walls are a fixed box at the wall check
 * point, and ladder, enemy and spike contact are touching tests.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    [SerializeField] private CapsuleCollider2D playerCollider;
    [SerializeField] private Transform wallCheck;

    private int groundLayer;
    private int enemyLayer;
    private int climbLayer;
    private int spikeLayer;

    private void Start()
    {
        groundLayer = LayerMask.GetMask("Ground");
        enemyLayer = LayerMask.GetMask("Enemy");
        climbLayer = LayerMask.GetMask("Climbing");
        spikeLayer = LayerMask.GetMask("Spike");
    }
    
    public bool IsGrounded() 
    {
        // The centre sits 0.05 below the collider bottom and the box is 0.1 tall, so it spans from
        // the bottom edge down to 0.1 below it.
        Vector2 feetPosition = new Vector2(playerCollider.bounds.center.x, playerCollider.bounds.min.y - 0.05f);
        // At 80% of the collider width, the box stays inside the player's sides.
        Vector2 checkSize = new Vector2(playerCollider.bounds.size.x * 0.8f, 0.1f);

        return Physics2D.OverlapBox(feetPosition, checkSize, 0f, groundLayer);
    }

    public bool IsTouchingLadder()
    {
        return playerCollider.IsTouchingLayers(climbLayer);
    }

    public bool IsTouchingEnemy()
    {
        return playerCollider.IsTouchingLayers(enemyLayer);
    }
    
    public bool IsTouchingSpike()
    {
        return playerCollider.IsTouchingLayers(spikeLayer);
    }

    public bool IsTouchingWall() 
    {
        // A 0.5 by 1 box at the wallCheck point; any Ground-layer collider inside it counts as a
        // wall.
        return Physics2D.OverlapBox(wallCheck.position, new Vector2(.5f, 1f), 0f, groundLayer);
    }
}
