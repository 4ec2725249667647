/*
 * Moves a spawned projectile sideways at a fixed speed. The spawner calls Initialize with a
 * direction sign, and FixedUpdate applies that velocity. The object removes itself after one
 * second, or when it hits anything not tagged Player.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Bullet : MonoBehaviour
{
    [SerializeField] private float bulletSpeed = 10f;

    private Rigidbody2D rb;
    private float xSpeed;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        Destroy(gameObject, 1f);
    }

    public void Initialize(float direction)
    {
        xSpeed = direction * bulletSpeed;
    }

    private void FixedUpdate()
    {
        rb.linearVelocity = new Vector2(xSpeed, 0f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            return;
        }

        Destroy(gameObject);
    }
}
