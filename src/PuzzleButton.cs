/*
 * A one-time button that the player presses by colliding with it. It reveals the target key,
 * removes the spike and hides its own sprite and collider. It then plays a camera animation that
 * locks player movement for animationDuration, and finally deactivates the button object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PuzzleButton : MonoBehaviour
{
    [SerializeField] private GameObject targetKey;
    [SerializeField] private GameObject spike;
    
    [SerializeField] private Animator keyCameraAnimator;
    [SerializeField] private string animatorBoolName;
    [SerializeField] private float animationDuration = 3.5f;

    private bool isPressed = false;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // isPressed blocks repeat collisions that arrive before the collider is disabled.
        if (!isPressed && collision.gameObject.CompareTag("Player")) 
        {
            isPressed = true;
            targetKey.SetActive(true);
            spike.SetActive(false);
            
            // Only the collider and sprite are disabled, and the object stays active, because
            // deactivating it would stop the coroutine started below.
            if (TryGetComponent<Collider2D>(out var col))
                col.enabled = false;
            
            if (TryGetComponent<SpriteRenderer>(out var sprite))
                sprite.enabled = false; 

            StartCoroutine(PlayCameraSequence());
        }
    }

    private IEnumerator PlayCameraSequence()
    {
        // Without an animator or bool name, the camera step is skipped and the button is
        // deactivated at once.
        if (!string.IsNullOrEmpty(animatorBoolName) && keyCameraAnimator != null)
        {
            keyCameraAnimator.gameObject.SetActive(true);
            keyCameraAnimator.SetBool(animatorBoolName, true);
            
            FindFirstObjectByType<PlayerMovement>().isMovementLocked = true;

            yield return new WaitForSeconds(animationDuration);
            
            keyCameraAnimator.SetBool(animatorBoolName, false);
            keyCameraAnimator.gameObject.SetActive(false);
            
            FindFirstObjectByType<PlayerMovement>().isMovementLocked = false;
        }
        
        // Deactivated last, after player movement has been unlocked.
        gameObject.SetActive(false);
    }
}
