/*
 * Collects player input messages for the movement code. OnMove stores the stick vector. OnJump
 * records whether jump is held, sets a one-shot request on press or a cancel on release, and
 * starts a countdown buffer. PlayerMovement consumes the flags in FixedUpdate, and EnemyBehavior
 * checks the buffer to decide whether a stomp bounces.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputSystem : MonoBehaviour
{
    private Vector2 moveInput;
    
    public Vector2 MoveInput { get { return moveInput; } }
    public bool IsJumpHeld { get { return isJumpHeld; } }
    
    private bool isJumpHeld;
    
    private bool jumpRequested;
    private bool jumpCanceled;

    [SerializeField] private PlayerCollision collision;
    [SerializeField] private PlayerHealth ph;
    [SerializeField] private AudioClip jumpSound;
    [SerializeField] private PlayerMovement player;
    
    private bool isTouchingLadder;
    private float jumpBufferCounter;
    [SerializeField] private float jumpBufferTime = 1f;

   /// <summary>
   /// Returns true at most once per press, so a press made between physics steps is neither lost
   /// nor applied twice.
   /// </summary>
   public bool CheckAndConsumeJumpRequest()
    {
        if (jumpRequested)
        {
            jumpRequested = false; 
            return true;
        }

        return false;
    }

    public bool CheckAndConsumeJumpCancel()
    {
        if (jumpCanceled)
        {
            jumpCanceled = false; 
            return true;
        }

        return false;
    }

    private void Update()
    {
        // Counts down in frame time; with jumpBufferTime 1, a press stays usable for a bounce for
        // about one second.
        if (jumpBufferCounter > 0f)
        {
            jumpBufferCounter -= Time.deltaTime;
        }
    }
    private void OnMove(InputValue value)
    {
        moveInput = value.Get<Vector2>();
    }

    private void OnJump(InputValue value)
    {
        // After death input is ignored, so the held state and the flags keep their last values.
        if (!ph.Live())
        return;
        
        isJumpHeld = value.isPressed;
        
        // The sound plays only for a press made while grounded and off a ladder, so presses in the
        // air are silent.
        if (value.isPressed && !player.IsTouchingLadder() && collision.IsGrounded())
        {
            AudioSource.PlayClipAtPoint(jumpSound, transform.position);
        }
        
        if (value.isPressed)
        {           
            jumpBufferCounter = jumpBufferTime;
            jumpRequested = true; 
        }
        else
        {
            jumpCanceled = true; 
        }
    }
    public bool HasTimedJump()
    {
        return jumpBufferCounter > 0f;
    }
    
    /// <summary>
    /// Called after a bounce so that one press cannot trigger a second bounce.
    /// </summary>
    public void UseJumpBuffer()
    {
        jumpBufferCounter = 0f;
    }
}
