/*
 * Runs the player's physics each FixedUpdate, using InputSystem state and PlayerCollision queries.
 * Wall sliding is decided first, and running is skipped while sliding or wall jumping. Ladder
 * climbing then sets vertical speed and gravity, and jumps are handled last. Nothing moves after
 * death, and other code can set isMovementLocked to hold the player still horizontally. Wall jumps
 * push away from the faced wall and cannot repeat with the same facing until the player lands.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(InputSystem), typeof(PlayerCollision))]
public class PlayerMovement : MonoBehaviour
{
    public bool IsWallJumping { get {return isWallJumping;}}
    
    private Rigidbody2D rb;
    private InputSystem input;
    private PlayerCollision collision;
    private PlayerHealth health;
    
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private float jumpSpeed = 13f;
    
    [SerializeField] private float fallMultiplier = 2.5f; 
    [SerializeField] private float lowJumpMultiplier = 2f; 
    
    [SerializeField] private float climbSpeed = 15f;
    [SerializeField] private float wallSlidingSpeed = 2f;
    [SerializeField] private Vector2 wallJumpForce;
    [SerializeField] private float wallJumpDuration = 0.5f;

    private bool isSliding; 
    private bool isWallJumping;
    private bool isTouchingLadder;
    /// <summary>
    /// Public so the camera sequences in KeyCollect and PuzzleButton can freeze the player.
    /// </summary>
    public bool isMovementLocked = false;
    /// <summary>
    /// Saved so ladder climbing can zero gravity and restore it afterwards.
    /// </summary>
    private float startingGravity;

    private bool isJumping;
    /// <summary>
    /// Facing sign of the last wall jump; 0 allows either side, and landing resets it to 0.
    /// </summary>
    private int lastWallJumpDirection = 0;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        input = GetComponent<InputSystem>();
        collision = GetComponent<PlayerCollision>();
        health = GetComponent<PlayerHealth>();
        startingGravity = rb.gravityScale;
    }

    private void FixedUpdate()
    {
        if (health != null && !health.IsAlive)
            return;
        if (isMovementLocked)
        {
            // Vertical speed is kept so the player still falls while locked.
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
            return; 
        }
        
        if(collision.IsGrounded())
        {
            lastWallJumpDirection = 0;
        }
        
        HandleWallJump();
        // Cached for IsTouchingLadder, which InputSystem calls to mute the jump sound on ladders.
        isTouchingLadder = collision.IsTouchingLadder();
        if (!isSliding && !isWallJumping)
        {
            Run();
        }
        HandleClimb(isTouchingLadder);
        HandleJumpPhysics();
    }
    
    private void Run() 
    {
        rb.linearVelocity = new Vector2(input.MoveInput.x * moveSpeed, rb.linearVelocity.y);
    }
    
    private void HandleWallJump()
    {
        // Sliding needs a wall, horizontal input and downward speed. Example: falling at -8 is
        // clamped to -2 with the default wallSlidingSpeed.
        if (collision.IsTouchingWall() && input.MoveInput.x != 0f && rb.linearVelocity.y < 0f)
        {
            isSliding = true;
            // Only the lower bound applies, so upward speed is never reduced here.
            float slideY = Mathf.Clamp(rb.linearVelocity.y, -wallSlidingSpeed, float.MaxValue);
            rb.linearVelocity = new Vector2(input.MoveInput.x * moveSpeed, slideY);
        }
        else
        {
            isSliding = false;
        }
    }

    private void StopWallJump()
    {
        isWallJumping = false;
    }
    
    public bool IsTouchingLadder()
    {
        return isTouchingLadder;
    }

    private void HandleJumpPhysics()
    {
        if (input.CheckAndConsumeJumpRequest())
        {
            if (collision.IsTouchingWall() && !collision.IsGrounded())
            {
                // Facing comes from the scale that PlayerAnimation sets, so the push goes away
                // from the wall being faced.
                int direction = (int)Mathf.Sign(transform.localScale.x);
                
                // Example: after a wall jump while facing right (1), another right-facing wall
                // jump is refused until landing resets the value to 0. A left-facing one is
                // allowed.
                if(direction != lastWallJumpDirection)
                {
                    isWallJumping = true;
                    lastWallJumpDirection = direction;
                
                    rb.linearVelocity = new Vector2(-direction * wallJumpForce.x, wallJumpForce.y);
                    // Cleared so the release cut below never shortens a wall jump.
                    isJumping = false;
                    // Cancels any pending end, so back-to-back wall jumps each last the full
                    // wallJumpDuration.
                    CancelInvoke(nameof(StopWallJump));
                    Invoke(nameof(StopWallJump), wallJumpDuration);
                }
            }
            else if (collision.IsGrounded()) 
            {
                // A request made in the air away from walls is consumed here and dropped.
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpSpeed);
                isJumping = true;
            }
        }
        
        // Releasing jump while rising halves upward speed once, so 13 becomes 6.5 and the hop is
        // shorter.
        if (isJumping && rb.linearVelocity.y > 0 && !input.IsJumpHeld)
        {
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, rb.linearVelocity.y * 0.5f);
            isJumping = false;
        }

        // Once rising stops, the release cut can no longer apply.
        if (rb.linearVelocity.y <= 0)
        {
            isJumping = false;
        }
    }

    public float GetJumpSpeed()
    {
        return jumpSpeed;
    }
    public void ExecuteBounce()
    {
        // A bounce uses jumpSpeed, raised by 10% while jump is held, so 13 becomes 14.3.
        float finalJumpSpeed = jumpSpeed;
        if (input.IsJumpHeld)
        {
            finalJumpSpeed *= 1.1f;
        }
        // isJumping is not set, so releasing jump does not cut a bounce short.
        rb.linearVelocity = new Vector2(rb.linearVelocity.x, finalJumpSpeed);
    }
   
    private void HandleClimb(bool isTouchingLadder) 
    {
        if (!isTouchingLadder) 
        { 
            rb.gravityScale = startingGravity;
            return; 
        }
        
        // On a ladder, vertical speed follows vertical input directly; full up input gives 15.
        // Gravity is zeroed, so with no input the player holds still.
        rb.linearVelocity = new Vector2(rb.linearVelocity.x, input.MoveInput.y * climbSpeed);
        rb.gravityScale = 0f;
    }
}
