/*
 * Wakes a group of jelly enemies when the player enters the zone. Start gathers every
 * JellyMovement below this object, including inactive ones, and the trigger enables them all. When
 * the player leaves, this object's box collider is switched off.
 */
using UnityEngine;

public class JellyActivate : MonoBehaviour
{
    [SerializeField] private JellyMovement[] jelly;
    [SerializeField] private BoxCollider2D box;

    private void Start()
    {
        jelly = GetComponentsInChildren<JellyMovement>(true);
        box = GetComponent<BoxCollider2D>();    
    }

    private void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            foreach(JellyMovement slime in jelly)
            {
                slime.enabled = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            box.enabled = false; 
        }
    }
}
