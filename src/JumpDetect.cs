/*
 * Forwards trigger contacts to the EnemyBehavior on this object or a parent. On every trigger
 * entry it plays the bounce clip and logs, whatever collider entered; the player check happens in
 * EnemyBehavior.
 */
using UnityEngine;

public class JumpDetect : MonoBehaviour
{
    private EnemyBehavior enemyBehavior;
    [SerializeField] private AudioClip jumpBounce;

    private void Start()
    {
        enemyBehavior = GetComponentInParent<EnemyBehavior>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        AudioSource.PlayClipAtPoint(jumpBounce, transform.position);
        Debug.Log("Triggered");
        if (enemyBehavior != null)
        {
            enemyBehavior.HandlePlayerTrigger(collision);
        }
    }
}
