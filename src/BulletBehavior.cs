/*
 * Fires a projectile when the input system sends an attack action, unless the attached health
 * component reports the player dead. The bullet spawns at the gun point and travels the way the
 * player faces, which is read from the sign of the horizontal scale.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class BulletBehavior : MonoBehaviour
{
    [SerializeField] private Transform gun;
    [SerializeField] private GameObject bullet;
    [SerializeField] private AudioClip bulletSound;

    private PlayerHealth player;

    private void Start()
    {
        player = GetComponent<PlayerHealth>();
    }

    private void OnAttack(InputValue value)
    {
        if (player != null && !player.IsAlive) return;

        GameObject newBullet = Instantiate(bullet, gun.position, transform.rotation);
        Bullet bulletComponent = newBullet.GetComponent<Bullet>();

        if (bulletComponent != null)
        {
            // Mathf.Sign returns 1 for zero, so a scale of 1 or 0 fires right and -1 fires left.
            float direction = Mathf.Sign(transform.localScale.x);
            bulletComponent.Initialize(direction);
            AudioSource.PlayClipAtPoint(bulletSound, transform.position);
        }
    }
}
