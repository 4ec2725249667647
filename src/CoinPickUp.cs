/*
 * Plays a sound and removes the coin when the player enters its trigger. The flag stops a second
 * trigger entry, before destruction, from repeating the pickup.
 */
using UnityEngine;

public class CoinPickUp : MonoBehaviour
{
    [SerializeField] private AudioClip pickUp;
    private bool wasCollected;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !wasCollected)
        {
            wasCollected = true;
            AudioSource.PlayClipAtPoint(pickUp, transform.position);
            Destroy(gameObject);
        }
    }
}
