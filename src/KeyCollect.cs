/*
 * Counts the keys the player picks up and triggers the level's win state. Touching a Key-tagged
 * trigger destroys the key and adds one. Once the count is 4, Update shows the win object, hides
 * the hazards and, the first time, runs a camera animation that freezes player movement while it
 * plays. GameSession reads the count to show progress.
 */
using System.Collections;
using UnityEngine;

public class KeyCollect : MonoBehaviour
{
    [SerializeField] private int keyCounter;
    [SerializeField] private GameObject win;
    [SerializeField] private GameObject hazards;
    
    [SerializeField] private Animator keyCameraAnimator;
    [SerializeField] private string animatorBoolName;
    [SerializeField] private bool isActivated = false;
    [SerializeField] private float animationDuration = 3.5f;

    private void Update()
    {
        // The count must equal 4 exactly, the same total GameSession displays. While it holds, the
        // win and hazard objects are set again every frame.
        if (keyCounter == 4)
        {
            win.gameObject.SetActive(true);
            hazards.SetActive(false);

            // isActivated is set only when both the animator and the bool name are present.
            // Otherwise each frame starts a coroutine that ends at once.
            if (!isActivated)
            {
                StartCoroutine(PlayCameraSequence());
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Key"))
        {
            Destroy(collision.gameObject);
            keyCounter++;
        }
    }

    private IEnumerator PlayCameraSequence()
    {
        if (!string.IsNullOrEmpty(animatorBoolName) && keyCameraAnimator != null)
        {
            isActivated = true;
            keyCameraAnimator.gameObject.SetActive(true);
            keyCameraAnimator.SetBool(animatorBoolName, true);
            
            // While locked, PlayerMovement zeroes horizontal speed every physics step; the lock is
            // released after animationDuration.
            FindFirstObjectByType<PlayerMovement>().isMovementLocked = true;

            yield return new WaitForSeconds(animationDuration);
            
            keyCameraAnimator.SetBool(animatorBoolName, false);
            keyCameraAnimator.gameObject.SetActive(false);
            
            FindFirstObjectByType<PlayerMovement>().isMovementLocked = false;
        }

    }

    public int GetKeyCounter()
    {
        return keyCounter;
    }
}
